using System.Windows.Forms;

namespace AdminTools
{
    /// <summary>Страница информации: чтение, из хранилища, в хранилище</summary>
    public class ucInfoPage : ucPage
    {
        // параметры информации (cMain.Info.Items): отметка - запросить (State 1)
        public ListView lvInfo = new ListView { Dock = DockStyle.Fill, View = View.Details, CheckBoxes = true, FullRowSelect = true };
        // выбор параметров по номерам (cMain.InfoPage)
        public CheckBox cbNumbers = new CheckBox { Text = cConst.NUMBERS_CAP, AutoSize = true };
        public TextBox tbNumbers = new TextBox { Width = 200 };

        /// <summary>
        /// Page 2 with three actions, paired in order with cConst.ACTION_DESC[2, 0..2].
        /// </summary>
        public ucInfoPage() : base(2, 7, 8, 9)
        {
            FlowLayoutPanel Numbers = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            Numbers.Controls.AddRange(new Control[] { cbNumbers, tbNumbers, new Label { Text = cConst.NUM_EX_CAP, AutoSize = true } });
            foreach (string Caption in new[] { "№", cConst.NAME_CAP, cConst.VALUE_CAP, cConst.STATE_CAP })
                lvInfo.Columns.Add(Caption, Caption == "№" ? 60 : 250);
            // Numbers is added after lvInfo, so it docks to the top first and the list fills below
            // it.
            Controls.Add(lvInfo);
            Controls.Add(Numbers);
        }

        /// <summary>Параметры информации версии прибора, вид страницы и сохранённые значения прибора</summary>
        public override int LoadPage(int DeviceID, int ItemID)
        {
            int Result = cMain.LoadInfoStruct(DeviceID);
            // The error is shown here, yet the page and value files are still loaded and the
            // result is returned.
            if (Result != 0) MessageBox.Show(cConst.INFO_PARAM_LOAD_ERROR + "\n" + cSetting.GetError(Result), cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error);
            cMain.LoadInfoPageFromFile();
            cMain.LoadInfoFromFile(cMain.DeviceDesc.UniqueKey);
            return Result;
        }

        /// <summary>Отметки параметров; при выборе по номерам - отмечаются параметры с этими номерами</summary>
        public override bool ReadControls()
        {
            if (cbNumbers.Checked)
            {
                // Invalid text stops the request. Otherwise the number selection replaces any
                // checks set by hand.
                if (!cMain.CheckSelItems(tbNumbers.Text, lvInfo.Items.Count)) return false;
                // Relies on cMain.SelItem having an entry for every list item.
                for (int i = 0; i < lvInfo.Items.Count; i++) lvInfo.Items[i].Checked = cMain.SelItem[i];
            }
            CopyToModel();
            return true;
        }

        private void CopyToModel()
        {
            cMain.InfoPage.NumberCheck = cbNumbers.Checked;
            cMain.InfoPage.NumberStr = tbNumbers.Text;
            // Item i of the list is Info.Items[i], as ShowModel builds them. The model must have
            // at least as many items as the list.
            for (int i = 0; i < lvInfo.Items.Count; i++)
            {
                // снятая отметка не трогает уже прочитанный параметр (State 2)
                if (lvInfo.Items[i].Checked) cMain.Info.Items[i].State = 1;
                else if (cMain.Info.Items[i].State == 1) cMain.Info.Items[i].State = 0;
            }
        }

        public override void ShowModel()
        {
            cbNumbers.Checked = cMain.InfoPage.NumberCheck;
            tbNumbers.Text = cMain.InfoPage.NumberStr;
            // Redraw is suspended while the whole list is rebuilt.
            lvInfo.BeginUpdate();
            lvInfo.Items.Clear();
            for (int i = 0; i < cMain.Info.Items.Length; i++)
            {
                cMain.INFO_ITEM Item = cMain.Info.Items[i];
                // Only State 1 is checked. State 2 shows the "read" caption and stays unchecked.
                lvInfo.Items.Add(new ListViewItem(new[] { (i + 1).ToString(), cSetting.GetCaption(2, 0, Item.CaptionID), Item.Description, Item.State == 2 ? cConst.REQ_OK_CAP : "" }) { Checked = Item.State == 1 });
            }
            lvInfo.EndUpdate();
        }

        /// <summary>Вид страницы - для версии прибора, отметки и значения - для прибора</summary>
        public override void SavePage()
        {
            // The current checks and number text go into the model before it is marked for saving
            // and written.
            CopyToModel();
            cMain.Info.Save = true;
            cMain.SaveInfoPageToFile();
            cMain.SaveInfoToFile(cMain.DeviceDesc.UniqueKey);
        }
    }
}
