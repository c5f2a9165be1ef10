using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace AdminTools
{
    /// <summary>Страница конфигурации: чтение, запись, из хранилища, в хранилище, печать</summary>
    public class ucConfigPage : ucGroupPage
    {
        public ToolStrip tsPage = new ToolStrip(); // файл пользователя и выбор группы

        public ucConfigPage() : base(4, 11, 12, 13, 14, 15)
        {
            tsPage.Items.Add(new ToolStripButton(cConst.ITM_SAVE_TO_FILE_CAP, null, (s, e) =>
            {
                SaveFileDialog Dlg = new SaveFileDialog { Filter = cConst.CONFIG_FILE_FILTER_CAP };
                if (Dlg.ShowDialog() == DialogResult.OK) SaveToFile(Dlg.FileName);
            }));
            tsPage.Items.Add(new ToolStripButton(cConst.ITM_LOAD_FROM_FILE_CAP, null, (s, e) =>
            {
                OpenFileDialog Dlg = new OpenFileDialog { Filter = cConst.CONFIG_FILE_FILTER_CAP };
                if (Dlg.ShowDialog() == DialogResult.OK) LoadFromFile(Dlg.FileName);
            }));
            AddGroupSelector(tsPage);
            // Column 0 is read-only, so the grid does not toggle it. A click goes through
            // CheckParameter instead.
            dgValues.CellClick += (s, e) => { if (e.ColumnIndex == 0 && e.RowIndex >= 0) CheckParameter(e.RowIndex); };
            // Column 1 holds the parameter caption, so value n is in column n + 2.
            dgValues.CellDoubleClick += (s, e) => { if (e.ColumnIndex >= 2 && e.RowIndex >= 0) EditValue(e.RowIndex, e.ColumnIndex - 2); };
            // Check box and combo cells commit at once, so CellValueChanged fires on the click
            // instead of when the cell loses focus.
            dgValues.CurrentCellDirtyStateChanged += (s, e) => { if (!(dgValues.CurrentCell is DataGridViewTextBoxCell)) dgValues.CommitEdit(DataGridViewDataErrorContexts.Commit); };
            // Showing keeps values set from code out of the model.
            dgValues.CellValueChanged += (s, e) => { if (!Showing && e.ColumnIndex >= 2 && e.RowIndex >= 0) ReadValue(e.RowIndex, e.ColumnIndex - 2); };
            Controls.Add(tsPage);
            Controls.Add(dgValues);
            dgValues.BringToFront(); // таблица - под панелями
        }

        public override int LoadPage(int DeviceID, int ItemID)
        {
            // The structure must exist before page settings and stored values are loaded onto it.
            int Result = Loaded(cMain.LoadConfigStruct(DeviceID, ItemID), cMain.ConfigStructInit, cConst.CONFIG_PARAM_LOAD_ERROR);
            cMain.LoadConfigPageFromFile(ItemID);
            cMain.LoadConfigFromFile(0, cMain.DeviceDesc.UniqueKey);
            return Result;
        }

        public override void SavePage()
        {
            // Reads the screen first so the saved files hold what the user sees.
            ReadControls();
            cMain.SaveConfigPageToFile(cMain.Config.ID);
            cMain.SaveConfigToFile(0, cMain.DeviceDesc.UniqueKey);
        }

        /// <summary>
        /// Writing through this ref changes cMain.ConfigPage.ActiveGroup itself, and SavePage
        /// stores that with the page.
        /// </summary>
        protected override ref int ActiveGroup { get { return ref cMain.ConfigPage.ActiveGroup; } }

        protected override IEnumerable<int> GroupCaptionIDs { get { return cMain.Config.Group.Select(g => g.CaptionID); } }

        /// <summary>Группа: отметка (State 0 - нет, 1 - запросить, 2 - выполнено), параметр, значения</summary>
        protected override void ShowGroup(int GroupIndex)
        {
            cMain.CONFIG_GROUP Group = cMain.Config.Group[GroupIndex];
            // The three-state column maps State 0, 1 and 2 to Unchecked, Checked and
            // Indeterminate, so a completed parameter shows as indeterminate.
            AddColumns(new DataGridViewCheckBoxColumn { ThreeState = true, ReadOnly = true }, Group.ValueCaptionID, false);
            for (int k = 0; k < Group.Parameter.Length; k++)
            {
                DataGridViewRow Row = dgValues.Rows[dgValues.Rows.Add((CheckState)Group.Parameter[k].State, cSetting.GetCaption(2, 0, Group.Parameter[k].CaptionID))];
                for (int l = 0; l < Group.Parameter[k].Value.Length; l++)
                {
                    // Replaces the column's default cell, so each value gets its own editor type.
                    Row.Cells[l + 2] = ValueCell(cMain.Editor[Group.Parameter[k].Value[l].EditorID], Group.Parameter[k].Value[l].Value);
                    // |= keeps the read-only flag ValueCell set for set-type cells.
                    Row.Cells[l + 2].ReadOnly |= Group.Parameter[k].ParamType == 0; // только чтение
                }
            }
        }

        /// <summary>Ячейка значения с редактором его типа</summary>
        private static DataGridViewCell ValueCell(cMain.EDITOR Editor, string Value)
        {
            switch ((cSetting.EDITORTYPE)Editor.EditorType)
            {
                case cSetting.EDITORTYPE.YESNO:
                    return new DataGridViewCheckBoxCell { Value = Value == "+" };
                case cSetting.EDITORTYPE.LIST_INT:
                case cSetting.EDITORTYPE.LIST_FLOAT:
                case cSetting.EDITORTYPE.LIST_STRING:
                case cSetting.EDITORTYPE.LIST_DATETIME:
                    DataGridViewComboBoxCell Cell = new DataGridViewComboBoxCell();
                    Cell.Items.AddRange(Editor.Item.Select(i => (object)cSetting.GetCaption(2, 0, i.CaptionID)).ToArray());
                    int Idx;
                    // An index outside the items leaves the cell empty.
                    if (int.TryParse(Value, out Idx) && Idx >= 0 && Idx < Cell.Items.Count) Cell.Value = Cell.Items[Idx];
                    return Cell;
                case cSetting.EDITORTYPE.CUSTOM:
                case cSetting.EDITORTYPE.LIST_CUSTOM_INT:
                case cSetting.EDITORTYPE.LIST_CUSTOM_FLOAT:
                case cSetting.EDITORTYPE.LIST_CUSTOM_DATETIME:
                    // набор: "+" / "-" для каждого элемента редактора, выбор - двойным щелчком
                    return new DataGridViewTextBoxCell { Value = string.Join(", ", Editor.Item.Where((i, n) => n < Value.Length && Value[n] == '+').Select(i => cSetting.GetCaption(2, 0, i.CaptionID))), ReadOnly = true };
                default:
                    return new DataGridViewTextBoxCell { Value = Value };
            }
        }

        /// <summary>Отметка параметра для запроса (вместе с параметрами его подгруппы) или снятие отметки</summary>
        public void CheckParameter(int Row)
        {
            cMain.CONFIG_PARAMETER[] Parameter = cMain.Config.Group[cMain.ConfigPage.ActiveGroup].Parameter;
            // Only a requested parameter (1) is cleared. 0 and 2 both become requested again.
            byte State = (byte)(Parameter[Row].State == 1 ? 0 : 1);
            for (int k = 0; k < Parameter.Length; k++)
                if (k == Row || (Parameter[Row].SubGroup != -1 && Parameter[k].SubGroup == Parameter[Row].SubGroup))
                {
                    Parameter[k].State = State;
                    Showing = true;
                    dgValues[0, k].Value = (CheckState)State;
                    Showing = false;
                }
        }

        /// <summary>Перенос значения из ячейки в модель (для списка - номер элемента редактора)</summary>
        private void ReadValue(int Row, int ValueID)
        {
            ref cMain.CONFIG_VALUE Value = ref cMain.Config.Group[cMain.ConfigPage.ActiveGroup].Parameter[Row].Value[ValueID];
            DataGridViewCell Cell = dgValues[ValueID + 2, Row];
            // The same "+" and en dash marks as the command page. true.Equals also covers a null
            // cell value.
            if (Cell is DataGridViewCheckBoxCell) Value.Value = true.Equals(Cell.Value) ? "+" : "–";
            else if (Cell is DataGridViewComboBoxCell) Value.Value = ((DataGridViewComboBoxCell)Cell).Items.IndexOf(Cell.Value).ToString();
            else if (!Cell.ReadOnly) Value.Value = (Cell.Value ?? "").ToString();
        }

        /// <summary>Выбор папки (DIR) или элементов набора (CUSTOM, LIST_CUSTOM_*)</summary>
        public void EditValue(int Row, int ValueID)
        {
            cMain.CONFIG_PARAMETER Parameter = cMain.Config.Group[cMain.ConfigPage.ActiveGroup].Parameter[Row];
            cMain.EDITOR Editor = cMain.Editor[Parameter.Value[ValueID].EditorID];
            string Value = Parameter.Value[ValueID].Value;
            // Read-only parameters (ParamType 0) open no editor.
            if (Parameter.ParamType == 0) return;
            if (Editor.EditorType == (byte)cSetting.EDITORTYPE.DIR)
            {
                FolderBrowserDialog Dlg = new FolderBrowserDialog { SelectedPath = Value };
                // Writing the cell raises CellValueChanged, and ReadValue then stores the path.
                if (Dlg.ShowDialog() == DialogResult.OK) dgValues[ValueID + 2, Row].Value = Dlg.SelectedPath;
            }
            // Every editor type numbered at or after CUSTOM is edited as a set of check marks.
            if (Editor.EditorType >= (byte)cSetting.EDITORTYPE.CUSTOM)
            {
                Form Dlg = new Form { Text = dgValues.Columns[ValueID + 2].HeaderText, StartPosition = FormStartPosition.CenterParent, MinimizeBox = false, MaximizeBox = false };
                CheckedListBox lbItems = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
                for (int i = 0; i < Editor.Item.Length; i++) lbItems.Items.Add(cSetting.GetCaption(2, 0, Editor.Item[i].CaptionID), i < Value.Length && Value[i] == '+');
                Button btnOK = new Button { Text = cConst.BTN_OK_CAP, Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
                Dlg.Controls.Add(lbItems);
                Dlg.Controls.Add(btnOK);
                Dlg.AcceptButton = btnOK;
                // Closing without OK leaves the value unchanged.
                if (Dlg.ShowDialog(this) == DialogResult.OK)
                {
                    // One mark per editor item. The grid is redrawn because the read-only cell
                    // only shows captions derived from this string.
                    Parameter.Value[ValueID].Value = string.Concat(Enumerable.Range(0, Editor.Item.Length).Select(i => lbItems.GetItemChecked(i) ? "+" : "-"));
                    ShowModel();
                }
            }
        }

        /// <summary>Сохранение конфигурации в файл пользователя</summary>
        public bool SaveToFile(string FileName)
        {
            ReadControls();
            if (cMain.SaveUserConfigToFile(FileName)) return true;
            MessageBox.Show(cConst.FILE_SAVE_CONFIG_ERR_CAP, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return false;
        }

        /// <summary>Загрузка конфигурации из файла пользователя</summary>
        public bool LoadFromFile(string FileName)
        {
            bool Result = cMain.LoadUserConfigFromFile(FileName);
            // Redrawn even when loading fails, so the grid shows whatever the model now holds.
            ShowModel();
            if (!Result) MessageBox.Show(cConst.FILE_LOAD_CONFIG_ERR_CAP, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return Result;
        }
    }
}
