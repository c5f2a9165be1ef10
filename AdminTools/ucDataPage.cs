using System;
using System.IO;
using System.Windows.Forms;

namespace AdminTools
{
    /// <summary>Страница данных: архив, настройки данных, из хранилища, в хранилище</summary>
    public class ucDataPage : ucPage
    {
        /// <summary>Код набора данных (элемент раздела данных)</summary>
        public int DataID = -1;
        public Panel pnlChoice = new Panel { Dock = DockStyle.Left, Width = 260 };
        public CheckedListBox clbAP = new CheckedListBox(), clbMC = new CheckedListBox(), clbTariff = new CheckedListBox();
        public ComboBox cbValType = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        public NumericUpDown nudPeriodType = new NumericUpDown { Maximum = 255 }, nudPeriodCount = new NumericUpDown { Maximum = ushort.MaxValue };
        public RadioButton rbInterval = new RadioButton(), rbDeep = new RadioButton();
        public DateTimePicker dtpStart = new DateTimePicker(), dtpEnd = new DateTimePicker();
        public NumericUpDown nudDeepType = new NumericUpDown { Maximum = cConst.YEAR }, nudDeepCount = new NumericUpDown { Maximum = ushort.MaxValue };
        public CheckBox chkShowState = new CheckBox();
        /// <summary>Архив: дата и время, показатель, тариф, значение, состояние</summary>
        public DataGridView dgvArchive = new DataGridView();
        /// <summary>Сведения о показателях из настроек данных</summary>
        public DataGridView dgvInfo = new DataGridView();

        /// <summary>
        /// Page 6 with four actions: RequestTypes[i] is sent by the toolbar button captioned
        /// cConst.ACTION_DESC[6, i], so reordering the codes swaps what the buttons request.
        /// </summary>
        public ucDataPage() : base(6, 19, 20, 21, 22)
        {
            FlowLayoutPanel Choice = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
            foreach (DateTimePicker Picker in new[] { dtpStart, dtpEnd })
            {
                Picker.Format = DateTimePickerFormat.Custom;
                Picker.CustomFormat = "dd.MM.yyyy HH:mm:ss";
            }
            foreach (string Caption in cConst.DATA_VT_CAP) cbValType.Items.Add(Caption);
            rbInterval.Text = cConst.REQUEST_INTERVAL_CAP;
            rbDeep.Text = cConst.REQUEST_DEEP_CAP;
            chkShowState.Text = cConst.DATA_SHOW_STATE_CAP;
            // Column 4 is the state column, the fifth caption given to SetColumns below. The
            // handler is attached before the columns exist, so it must not fire until construction
            // is finished.
            chkShowState.CheckedChanged += (s, e) => dgvArchive.Columns[4].Visible = chkShowState.Checked;
            Choice.Controls.AddRange(new Control[] {
                new Label { Text = cConst.AP_CAP, AutoSize = true }, clbAP,
                new Label { Text = cConst.MC_CAP, AutoSize = true }, clbMC, clbTariff,
                new Label { Text = cConst.DATA_PERIOD_CAP, AutoSize = true }, cbValType,
                new Label { Text = cConst.PERIOD_TYPE_CAP, AutoSize = true }, nudPeriodType,
                new Label { Text = cConst.PERIOD_COUNT_CAP, AutoSize = true }, nudPeriodCount,
                rbInterval, dtpStart, dtpEnd,
                rbDeep, new Label { Text = cConst.PERIOD_TYPE_CAP, AutoSize = true }, nudDeepType,
                new Label { Text = cConst.PERIOD_COUNT_CAP, AutoSize = true }, nudDeepCount, chkShowState });
            // Labels keep their automatic width. Every other control gets a fixed width narrower
            // than the 260-wide pnlChoice.
            foreach (Control Item in Choice.Controls)
                if (!(Item is Label)) Item.Width = 230;
            pnlChoice.Controls.Add(Choice);

            // Column order must match the cells ShowArchive adds: date and time, indicator, tariff
            // (no caption), value, state.
            SetColumns(dgvArchive, cConst.DT_CAP, cConst.MC_CAP, "", cConst.VALUE_CAP, cConst.DATA_STATE_CAP);
            SetColumns(dgvInfo, cConst.MC_CAP, cConst.PQ_GROUP_CAP, cConst.PQ_TYPE_CAP, cConst.PQ_MSU_CAP, cConst.REPORT_MC_DEVICE_NUMBER_CAP,
                cConst.REPORT_MC_DEVICE_OBJECT_ADDRESS_CAP, cConst.REPORT_MC_DEVICE_ADDRESS_CAP, cConst.REPORT_MC_DEVICE_IDENTIFIER_CAP);
            SplitContainer Views = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            Views.Panel1.Controls.Add(dgvArchive);
            Views.Panel2.Controls.Add(dgvInfo);

            // Docking works from the last-added control backwards. pnlChoice and the Splitter
            // therefore take the left edge first, and Views fills what is left. Adding Views last
            // would let it lie under the panel.
            Controls.Add(Views);
            Controls.Add(new Splitter { Dock = DockStyle.Left });
            Controls.Add(pnlChoice);
        }

        /// <summary>Таблица только для чтения с заданными заголовками столбцов</summary>
        public static void SetColumns(DataGridView Grid, params string[] Captions)
        {
            Grid.Dock = DockStyle.Fill;
            Grid.ReadOnly = true;
            Grid.AllowUserToAddRows = false;
            Grid.RowHeadersVisible = false;
            Grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            foreach (string Caption in Captions) Grid.Columns.Add("", Caption);
        }

        private static string Caption(int CaptionID)
        {
            return cSetting.GetCaption(2, 0, CaptionID);
        }

        /// <summary>Наименование показателя или тарифа по его коду</summary>
        private static string ItemCaption(cMain.DATA_ITEM[] Items, int ID)
        {
            // The first item with a matching ID wins. An ID not in the list is shown as its
            // number.
            foreach (cMain.DATA_ITEM Item in Items)
                if (Item.ID == ID) return Caption(Item.CaptionID);
            return ID.ToString();
        }

        private static void FillList(CheckedListBox List, int[] CaptionIDs, bool[] Checked)
        {
            List.Items.Clear();
            // Checked must have at least as many entries as CaptionIDs. ShowModel builds both from
            // the same array.
            for (int i = 0; i < CaptionIDs.Length; i++) List.Items.Add(Caption(CaptionIDs[i]), Checked[i]);
        }

        private static DateTime PickerValue(DateTimePicker Picker, DateTime Value)
        {
            // Clamped into the picker's range because assigning a Value outside MinDate..MaxDate
            // throws ArgumentOutOfRangeException.
            return Value < Picker.MinDate ? Picker.MinDate : (Value > Picker.MaxDate ? Picker.MaxDate : Value);
        }

        public override int LoadPage(int DeviceID, int ItemID)
        {
            // Kept for SavePage, which writes the page view under this ID.
            DataID = ItemID;
            // The file loads below run even when this returns an error, and that error is what the
            // page reports.
            int Result = cMain.LoadDataStruct(DeviceID, ItemID);
            cMain.LoadDataPageFromFile(ItemID);
            cMain.LoadDataFromFile(0, cMain.DeviceDesc.UniqueKey);
            return Result;
        }

        public override void ShowModel()
        {
            cMain.DATA Data = cMain.Data;
            FillList(clbAP, Array.ConvertAll(Data.AP, i => i.CaptionID), Array.ConvertAll(Data.AP, i => i.Checked));
            FillList(clbMC, Array.ConvertAll(Data.MC, i => i.CaptionID), Array.ConvertAll(Data.MC, i => i.Checked));
            FillList(clbTariff, Array.ConvertAll(Data.Tariff, i => i.CaptionID), Array.ConvertAll(Data.Tariff, i => i.Checked));
            // показатели выбираются точками учёта, если они есть
            clbAP.Enabled = Data.APCount > 0;
            // The indicator list is editable only when the structure has no accounting points.
            clbMC.Enabled = Data.APCount == 0;

            // A ValType beyond the caption list leaves nothing selected. ReadControls then keeps
            // the model's value.
            cbValType.SelectedIndex = Data.ValType < cbValType.Items.Count ? Data.ValType : -1;
            // The Maximum values 255 and ushort.MaxValue match the byte and ushort casts in
            // ReadControls. A value above Maximum would throw here.
            nudPeriodType.Value = Data.PeriodType;
            nudPeriodCount.Value = Data.PeriodCount;
            cbValType.Enabled = nudPeriodType.Enabled = nudPeriodCount.Enabled = !Data.FixedTypes;

            rbDeep.Checked = Data.ExecuteType == cConst.EXE_DEEP;
            rbInterval.Checked = !rbDeep.Checked;
            dtpStart.Value = PickerValue(dtpStart, Data.StartDT);
            dtpEnd.Value = PickerValue(dtpEnd, Data.EndDT);
            // Clamped to cConst.YEAR, the picker's Maximum, because a larger stored value would
            // throw on assignment.
            nudDeepType.Value = Math.Min(Data.DeepPeriodType, nudDeepType.Maximum);
            nudDeepCount.Value = Data.DeepPeriodCount;

            if (cMain.DataPage.APListWidth > 0) pnlChoice.Width = cMain.DataPage.APListWidth;
            if (cMain.DataPage.MCListHeight > 0) clbMC.Height = cMain.DataPage.MCListHeight;
            chkShowState.Checked = cMain.DataPage.ShowState;
            // Set explicitly because CheckedChanged does not fire when the loaded value equals the
            // current one.
            dgvArchive.Columns[4].Visible = chkShowState.Checked;

            ShowArchive();
            dgvInfo.Rows.Clear();
            // Rows stop at the shortest of MCCount, MCInfo and MCDevice. For example, MCCount 5
            // with 3 info entries gives 3 rows.
            for (int i = 0; i < Data.MCCount && i < Data.MCInfo.Length && i < Data.MCDevice.Length; i++)
            {
                cMain.MC_INFO Info = Data.MCInfo[i];
                cMain.MC_DEVICE Device = Data.MCDevice[i];
                // A group, type or unit code outside its name table is shown as the bare number
                // instead of throwing.
                dgvInfo.Rows.Add(Caption(Data.MC[i].CaptionID),
                    Info.PQGroup >= 0 && Info.PQGroup < cConst.PQ_GROUP_NAME.Length ? cConst.PQ_GROUP_NAME[Info.PQGroup] : Info.PQGroup.ToString(),
                    Info.PQGroup >= 0 && Info.PQGroup < cConst.PQ_TYPE_NAME.GetLength(0) && Info.PQType >= 0 && Info.PQType < cConst.PQ_TYPE_NAME.GetLength(1) ? cConst.PQ_TYPE_NAME[Info.PQGroup, Info.PQType] : Info.PQType.ToString(),
                    Info.PQMSU >= 0 && Info.PQMSU < cConst.PQ_MSU_NAME.Length ? cConst.PQ_MSU_NAME[Info.PQMSU] : Info.PQMSU.ToString(),
                    Device.ID, Device.NetAddress, Device.Address, Device.Identifier);
            }
        }

        /// <summary>Архив прибора: двоичный файл записей cSetting.FILE_DATA, записанный cMain.ExecuteData</summary>
        public unsafe void ShowArchive()
        {
            dgvArchive.Rows.Clear();
            // "D" plus the data ID keeps this name apart from the journal file, which hashes "J"
            // plus the journal ID with the same device key.
            string FilePath = cMain.TMP_FOLDER + cGroup.ActiveModule.ModuleName + "\\" + cMain.CreateHashString(cMain.DeviceDesc.UniqueKey + "D" + cMain.Data.ID) + ".dss";
            if (!File.Exists(FilePath)) return;
            byte[] Buffer = File.ReadAllBytes(FilePath);
            // Only whole records are read and a trailing partial record is ignored. With a 20-byte
            // record, a 50-byte file gives 2 rows.
            for (int Pos = 0; Pos + sizeof(cSetting.FILE_DATA) <= Buffer.Length; Pos += sizeof(cSetting.FILE_DATA))
            {
                cSetting.FILE_DATA Rec;
                // The buffer is pinned while the record is copied out in its in-memory field
                // layout. The file must use that exact layout.
                fixed (byte* p = &Buffer[Pos]) Rec = *(cSetting.FILE_DATA*)p;
                dgvArchive.Rows.Add(string.Format("{0:00}.{1:00}.{2:0000} {3:00}:{4:00}:{5:00}", Rec.DDay, Rec.DMonth, Rec.DYear, Rec.DHour, Rec.DMin, Rec.DSec),
                    ItemCaption(cMain.Data.MC, Rec.MCID), ItemCaption(cMain.Data.Tariff, Rec.TariffID),
                    Rec.Value.ToString(cMain.DataPage.ValueFormat ?? ""), Rec.State);
            }
        }

        public override bool ReadControls()
        {
            // Each loop is bounded by both the model and the list. A shorter list leaves the
            // remaining model flags unchanged.
            for (int i = 0; i < cMain.Data.AP.Length && i < clbAP.Items.Count; i++) cMain.Data.AP[i].Checked = clbAP.GetItemChecked(i);
            for (int i = 0; i < cMain.Data.MC.Length && i < clbMC.Items.Count; i++) cMain.Data.MC[i].Checked = clbMC.GetItemChecked(i);
            for (int i = 0; i < cMain.Data.Tariff.Length && i < clbTariff.Items.Count; i++) cMain.Data.Tariff[i].Checked = clbTariff.GetItemChecked(i);
            if (!cMain.Data.FixedTypes)
            {
                // With no selection the previous ValType is kept.
                if (cbValType.SelectedIndex >= 0) cMain.Data.ValType = (byte)cbValType.SelectedIndex;
                cMain.Data.PeriodType = (byte)nudPeriodType.Value;
                cMain.Data.PeriodCount = (ushort)nudPeriodCount.Value;
            }
            // Anything other than deep request is stored as 0.
            cMain.Data.ExecuteType = rbDeep.Checked ? cConst.EXE_DEEP : (byte)0;
            cMain.Data.StartDT = dtpStart.Value;
            cMain.Data.EndDT = dtpEnd.Value;
            cMain.Data.DeepPeriodType = (byte)nudDeepType.Value;
            cMain.Data.DeepPeriodCount = (ushort)nudDeepCount.Value;

            // интервал проверяется, как в cMain.CheckData
            if (cMain.Data.ExecuteType != cConst.EXE_DEEP && DateTime.Compare(cMain.Data.StartDT, cMain.Data.EndDT) > 0)
            {
                MessageBox.Show(cConst.INTERVAL_ERR_CAP, cConst.ERROR_SET_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                return false;
            }
            return true;
        }

        public override void SavePage()
        {
            cMain.DataPage.APListWidth = pnlChoice.Width;
            cMain.DataPage.MCListHeight = clbMC.Height;
            cMain.DataPage.ShowState = chkShowState.Checked;
            if (cMain.DataPage.GraphicColor != null) cMain.SaveDataPageToFile(DataID);
        }
    }
}
