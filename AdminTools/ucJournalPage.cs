using System;
using System.IO;
using System.Windows.Forms;

namespace AdminTools
{
    /// <summary>Страница журналов: чтение, из хранилища, в хранилище</summary>
    public class ucJournalPage : ucPage
    {
        /// <summary>Код журнала (элемент раздела журналов)</summary>
        public int JournalID = -1;
        public Panel pnlChoice = new Panel { Dock = DockStyle.Left, Width = 260 };
        public CheckedListBox clbSource = new CheckedListBox();
        public RadioButton rbInterval = new RadioButton(), rbDeep = new RadioButton();
        public DateTimePicker dtpStart = new DateTimePicker(), dtpEnd = new DateTimePicker();
        public NumericUpDown nudDeepType = new NumericUpDown { Maximum = cConst.YEAR }, nudDeepCount = new NumericUpDown { Maximum = ushort.MaxValue };
        /// <summary>События: источник, дата и время, значения параметров события</summary>
        public DataGridView dgvEvents = new DataGridView();

        /// <summary>
        /// Page 7 with three actions, paired in order with cConst.ACTION_DESC[7, 0..2].
        /// </summary>
        public ucJournalPage() : base(7, 23, 24, 25)
        {
            FlowLayoutPanel Choice = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
            foreach (DateTimePicker Picker in new[] { dtpStart, dtpEnd })
            {
                Picker.Format = DateTimePickerFormat.Custom;
                Picker.CustomFormat = "dd.MM.yyyy HH:mm:ss";
            }
            rbInterval.Text = cConst.REQUEST_INTERVAL_CAP;
            rbDeep.Text = cConst.JOURNAL_REQ_DEEP_CAP;
            Choice.Controls.AddRange(new Control[] {
                new Label { Text = cConst.SOURCE_CAP, AutoSize = true }, clbSource,
                rbInterval, dtpStart, dtpEnd,
                rbDeep, new Label { Text = cConst.PERIOD_TYPE_CAP, AutoSize = true }, nudDeepType,
                new Label { Text = cConst.PERIOD_COUNT_CAP, AutoSize = true }, nudDeepCount });
            foreach (Control Item in Choice.Controls)
                if (!(Item is Label)) Item.Width = 230;
            pnlChoice.Controls.Add(Choice);
            // With no captions this only styles the grid. ShowEvents builds the columns on every
            // show.
            ucDataPage.SetColumns(dgvEvents);

            Controls.Add(dgvEvents);
            Controls.Add(new Splitter { Dock = DockStyle.Left });
            Controls.Add(pnlChoice);
        }

        private static string Caption(int CaptionID)
        {
            return cSetting.GetCaption(2, 0, CaptionID);
        }

        public override int LoadPage(int DeviceID, int ItemID)
        {
            JournalID = ItemID;
            int Result = cMain.LoadJournalStruct(DeviceID, ItemID);
            cMain.LoadJournalPageFromFile(ItemID);
            cMain.LoadJournalFromFile(cMain.DeviceDesc.UniqueKey);
            return Result;
        }

        public override void ShowModel()
        {
            clbSource.Items.Clear();
            foreach (cMain.JOURNAL_SOURCE Source in cMain.Journal.Source) clbSource.Items.Add(Caption(Source.CaptionID), Source.Checked);
            // ExecuteType 1 means deep request. ReadControls writes only 0 or 1.
            rbDeep.Checked = cMain.Journal.ExecuteType == 1;
            rbInterval.Checked = !rbDeep.Checked;
            // Only the lower bound is clamped, because an earlier date would throw on assignment.
            dtpStart.Value = cMain.Journal.StartDT < dtpStart.MinDate ? dtpStart.MinDate : cMain.Journal.StartDT;
            dtpEnd.Value = cMain.Journal.EndDT < dtpEnd.MinDate ? dtpEnd.MinDate : cMain.Journal.EndDT;
            // Clamped to the picker's Maximum, cConst.YEAR.
            nudDeepType.Value = Math.Min(cMain.Journal.DeepPeriodType, nudDeepType.Maximum);
            nudDeepCount.Value = cMain.Journal.DeepPeriodCount;
            if (cMain.JournalPage.SourceWidth > 0) pnlChoice.Width = cMain.JournalPage.SourceWidth;
            if (cMain.JournalPage.SourceHeight > 0) clbSource.Height = cMain.JournalPage.SourceHeight;
            ShowEvents();
        }

        /// <summary>События прибора из файла, записанного cMain.ExecuteJournal: источник, время, число значений, по каждому тип и значение</summary>
        public void ShowEvents()
        {
            dgvEvents.Rows.Clear();
            // Columns are rebuilt because the EventValue set depends on the loaded journal.
            dgvEvents.Columns.Clear();
            dgvEvents.Columns.Add("", cConst.SOURCE_CAP);
            dgvEvents.Columns.Add("", cConst.DT_CAP);
            foreach (cMain.EVENT_VALUE Value in cMain.Journal.EventValue) dgvEvents.Columns.Add("", Caption(Value.CaptionID));

            // "J" plus the journal ID keeps this name apart from the data archive file ("D").
            string FilePath = cMain.TMP_FOLDER + cGroup.ActiveModule.ModuleName + "\\" + cMain.CreateHashString(cMain.DeviceDesc.UniqueKey + "J" + cMain.Journal.ID) + ".dss";
            if (!File.Exists(FilePath)) return;
            using (StreamReader Reader = File.OpenText(FilePath))
            {
                // Each event is: source ID line, date-time line, value count line, then per value
                // a type line and a value line. A truncated or non-numeric line makes Parse throw,
                // and nothing here catches it.
                while (!Reader.EndOfStream)
                {
                    int SourceID = int.Parse(Reader.ReadLine());
                    string EventDT = Reader.ReadLine();
                    int Count = int.Parse(Reader.ReadLine());
                    string SourceCaption = SourceID.ToString();
                    // There is no break, so the last source with this ID gives the caption. An
                    // unknown source stays as its number.
                    foreach (cMain.JOURNAL_SOURCE Source in cMain.Journal.Source)
                        if (Source.ID == SourceID) SourceCaption = Caption(Source.CaptionID);
                    // Two leading cells plus enough for both the declared columns and the values
                    // read. For example, 3 declared and 5 read gives 7 cells.
                    object[] Row = new object[Math.Max(Count, cMain.Journal.EventValue.Length) + 2];
                    Row[0] = SourceCaption;
                    Row[1] = EventDT;
                    for (int n = 0; n < Count; n++)
                    {
                        byte ViewerType = byte.Parse(Reader.ReadLine());
                        string Value = Reader.ReadLine();
                        // набор признаков: описания отмеченных ("+") признаков
                        if (ViewerType == 4 && n < cMain.Journal.EventValue.Length)
                        {
                            // Each character position i of a type 4 value maps to
                            // ItemCaptionID[i]. For example, "+-+" gives the captions of items 0
                            // and 2 joined by ", ".
                            string Desc = "";
                            for (int i = 0; i < Value.Length && i < cMain.Journal.EventValue[n].ItemCaptionID.Length; i++)
                                if (Value[i] == '+') Desc += (Desc == "" ? "" : ", ") + Caption(cMain.Journal.EventValue[n].ItemCaptionID[i]);
                            Value = Desc;
                        }
                        Row[n + 2] = Value;
                    }
                    while (dgvEvents.Columns.Count < Row.Length) dgvEvents.Columns.Add("", cConst.VALUE_CAP);
                    // The columns were widened just above because Rows.Add throws when a row has
                    // more cells than the grid has columns.
                    dgvEvents.Rows.Add(Row);
                }
            }
        }

        public override bool ReadControls()
        {
            for (int i = 0; i < cMain.Journal.Source.Length && i < clbSource.Items.Count; i++) cMain.Journal.Source[i].Checked = clbSource.GetItemChecked(i);
            // Stored as 1 or 0, matching the check in ShowModel.
            cMain.Journal.ExecuteType = (byte)(rbDeep.Checked ? 1 : 0);
            cMain.Journal.StartDT = dtpStart.Value;
            cMain.Journal.EndDT = dtpEnd.Value;
            cMain.Journal.DeepPeriodType = (byte)nudDeepType.Value;
            cMain.Journal.DeepPeriodCount = (ushort)nudDeepCount.Value;

            // интервал проверяется, как в cMain.CheckJournal
            if (cMain.Journal.ExecuteType == 0 && DateTime.Compare(cMain.Journal.StartDT, cMain.Journal.EndDT) > 0)
            {
                MessageBox.Show(cConst.STARTDT_GREATER_ENDDT_CAP, cConst.ERROR_SET_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                return false;
            }
            return true;
        }

        public override void SavePage()
        {
            cMain.JournalPage.SourceWidth = pnlChoice.Width;
            cMain.JournalPage.SourceHeight = clbSource.Height;
            cMain.SaveJournalPageToFile(JournalID);
        }
    }
}
