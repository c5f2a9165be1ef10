using System;
using System.Linq;
using System.Windows.Forms;

namespace AdminTools
{
    /// <summary>Страница команды: выполнение со значениями</summary>
    public class ucCommandPage : ucPage
    {
        // значения команды (cMain.Command.Value): заголовок и редактор значения (cMain.CommandEditor)
        public TableLayoutPanel tlpValues = new TableLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true, ColumnCount = 2 };
        /// <summary>
        /// Editors[i] edits cMain.Command.Value[i]. ReadControls depends on that pairing and on
        /// ShowModel having run for the current command.
        /// </summary>
        public Control[] Editors = new Control[0];

        public ucCommandPage() : base(3, 10)
        {
            Controls.Add(tlpValues);
        }

        /// <summary>Значения и редакторы команды ItemID версии прибора, сохранённые значения прибора</summary>
        public override int LoadPage(int DeviceID, int ItemID)
        {
            int Result = cMain.LoadCommandStruct(DeviceID, ItemID);
            if (Result != 0)
            {
                MessageBox.Show(cConst.COMMAND_PARAM_LOAD_ERROR + "\n" + cSetting.GetError(Result), cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error);
                cMain.CommandStructInit();  // значения без редакторов не показываются
            }
            // Saved values are loaded even after a failed structure load, once the structure has
            // been reset.
            cMain.LoadCommandFromFile(cMain.DeviceDesc.UniqueKey);
            return Result;
        }

        /// <summary>Значения редакторов - в модель; проверка границ - cMain.CheckCommand при выполнении</summary>
        public override bool ReadControls()
        {
            for (int i = 0; i < Editors.Length; i++)
            {
                switch (Editors[i])
                {
                    // False is written as an en dash, while sets below use ASCII '-'. CreateEditor
                    // only tests for "+", so anything else reads as unchecked.
                    case CheckBox Box: cMain.Command.Value[i].Value = Box.Checked ? "+" : "–"; break;
                    // A list stores the item index as text, and "" when nothing is chosen.
                    case ComboBox List: cMain.Command.Value[i].Value = List.SelectedIndex < 0 ? "" : List.SelectedIndex.ToString(); break;
                    case DateTimePicker Picker: cMain.Command.Value[i].Value = Picker.Value.ToString(Picker.CustomFormat); break;
                    // One mark per item, in item order. Three items with the first and third
                    // checked give "+-+".
                    case CheckedListBox Checks: cMain.Command.Value[i].Value = string.Concat(Enumerable.Range(0, Checks.Items.Count).Select(j => Checks.GetItemChecked(j) ? '+' : '-')); break;
                    default: cMain.Command.Value[i].Value = Editors[i].Text; break;
                }
            }
            // Always true; bounds are checked only when the command runs.
            return true;
        }

        public override void ShowModel()
        {
            tlpValues.SuspendLayout();
            tlpValues.Controls.Clear();
            Editors = new Control[cMain.Command.Value.Length];
            for (int i = 0; i < Editors.Length; i++)
            {
                string Caption = cSetting.GetCaption(2, 0, cMain.Command.Value[i].CaptionID);
                // With two columns, each label and editor pair fills one row. An empty caption
                // becomes "VALUE_CAP n", counting from 1.
                tlpValues.Controls.Add(new Label { Text = Caption == "" ? cConst.VALUE_CAP + " " + (i + 1) : Caption, AutoSize = true, Anchor = AnchorStyles.Left });
                tlpValues.Controls.Add(Editors[i] = CreateEditor(cMain.CommandEditor[cMain.Command.Value[i].EditorID], cMain.Command.Value[i].Value ?? ""));
            }
            tlpValues.Controls.Add(new Label());    // последняя строка таблицы забирает свободное место
            tlpValues.ResumeLayout();
        }

        /// <summary>Редактор значения по типу (cSetting.EDITORTYPE)</summary>
        private static Control CreateEditor(cMain.EDITOR Editor, string Value)
        {
            // A missing item list acts as empty, so lists and sets get no entries.
            string[] Items = (Editor.Item ?? new cMain.EDITOR_ITEM_DESC[0]).Select(Item => cSetting.GetCaption(2, 0, Item.CaptionID)).ToArray();
            switch ((cSetting.EDITORTYPE)Editor.EditorType)
            {
                case cSetting.EDITORTYPE.YESNO:
                    return new CheckBox { Checked = Value == "+", AutoSize = true };
                case cSetting.EDITORTYPE.LIST_INT:
                case cSetting.EDITORTYPE.LIST_FLOAT:
                case cSetting.EDITORTYPE.LIST_STRING:
                case cSetting.EDITORTYPE.LIST_DATETIME:
                    ComboBox List = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 300 };
                    List.Items.AddRange(Items);
                    // A value that is not a valid index leaves nothing selected, which
                    // ReadControls writes back as "".
                    List.SelectedIndex = int.TryParse(Value, out int Index) && Index >= 0 && Index < Items.Length ? Index : -1;
                    return List;
                case cSetting.EDITORTYPE.DATETIME:
                    DateTimePicker Picker = new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = string.IsNullOrEmpty(Editor.Format) ? "dd.MM.yyyy HH:mm:ss" : Editor.Format, Width = 300 };
                    // If the value doesn't parse, the picker keeps its own default value.
                    if (DateTime.TryParse(Value, out DateTime DT)) Picker.Value = DT;
                    return Picker;
                case cSetting.EDITORTYPE.CUSTOM:
                case cSetting.EDITORTYPE.LIST_CUSTOM_INT:
                case cSetting.EDITORTYPE.LIST_CUSTOM_FLOAT:
                case cSetting.EDITORTYPE.LIST_CUSTOM_DATETIME:
                    // Height grows 18 px per item up to ten items: four items give 20 + 72 = 92.
                    // Past ten it stays at 200 and scrolls.
                    CheckedListBox Checks = new CheckedListBox { CheckOnClick = true, Width = 300, Height = 20 + 18 * Math.Min(Items.Length, 10) };
                    // Items past the end of the stored string start unchecked.
                    for (int j = 0; j < Items.Length; j++) Checks.Items.Add(Items[j], j < Value.Length && Value[j] == '+');
                    return Checks;
                default:    // целое, дробное, строка, путь: границы и длину проверяет cMain.CheckCommand
                    return new TextBox { Text = Value, Width = 300 };
            }
        }

        /// <summary>Значения команды прибора сохраняются при уходе со страницы</summary>
        public override void SavePage()
        {
            // Reads the screen first so the file gets what the user sees.
            ReadControls();
            cMain.SaveCommandToFile(cMain.DeviceDesc.UniqueKey);
        }
    }
}
