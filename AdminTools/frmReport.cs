using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace AdminTools
{
    /// <summary>Отчёты по сети (cReport): поиск приборов, отчёт по текущим показаниям, структура сети</summary>
    public class frmReport : Form
    {
        public cReport Report = new cReport();
        private bool Running;
        public RadioButton rbSearch = new RadioButton { Checked = true, AutoSize = true }, rbState = new RadioButton { AutoSize = true }, rbStruct = new RadioButton { AutoSize = true };
        /// <summary>
        /// The range covers every uint address, and Execute casts both values to uint.
        /// </summary>
        public NumericUpDown nudFirst = new NumericUpDown { Maximum = uint.MaxValue, Value = 1, Width = 90 }, nudLast = new NumericUpDown { Maximum = uint.MaxValue, Value = 1, Width = 90 };
        public CheckedListBox clbDeviceType = new CheckedListBox(), clbProtocol = new CheckedListBox(), clbCommChan = new CheckedListBox();
        /// <summary>Ход отчёта по приборам (cReport.SetProgress) и обмена с прибором (cMain.fnNetReport*)</summary>
        public ProgressBar pbReport = new ProgressBar { Dock = DockStyle.Bottom }, pbExchange = new ProgressBar { Dock = DockStyle.Bottom };
        public DataGridView dgvDevices = new DataGridView(), dgvStruct = new DataGridView();

        public frmReport()
        {
            Text = cConst.REPORT_VIEWER_CAP;
            Size = new Size(1000, 600);
            StartPosition = FormStartPosition.CenterParent;
            rbSearch.Text = cConst.REPORT_SEARCH_CAP;
            rbState.Text = cConst.REPORT_CE_CAP;
            rbStruct.Text = cConst.REPORT_NETWORK_STRUCT_CAP;

            FlowLayoutPanel Run = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            Button btnRun = new Button { Text = cConst.REQUEST_DESC[25], AutoSize = true };
            Button btnStop = new Button { Text = cConst.STOP_CAP, AutoSize = true };
            Button btnSave = new Button { Text = cConst.ITM_SAVE_TO_FILE_CAP, AutoSize = true };
            btnRun.Click += (s, e) => Execute(rbSearch.Checked ? cReport.NETWORK_SEARCH : (rbState.Checked ? cReport.NETWORK_STATE_REPORT : cReport.NETWORK_STRUCT_REPORT));
            // Stop clears RequestType, after which SetProgress returns false to the running
            // report.
            btnStop.Click += (s, e) => cMain.RequestType = 0;
            btnSave.Click += (s, e) =>
            {
                using (SaveFileDialog Dialog = new SaveFileDialog { Filter = cConst.NETWORK_FILE_FILTER_CAP })
                    if (Dialog.ShowDialog(this) == DialogResult.OK && !Report.SaveNetworkToFile(Dialog.FileName))
                        MessageBox.Show(cConst.REPORT_SAVE_ERR_CAP, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error);
            };
            Run.Controls.AddRange(new Control[] { rbSearch,
                new Label { Text = cConst.REPORT_FIRST_DEVICE_ADDRESS_CAP, AutoSize = true }, nudFirst,
                new Label { Text = cConst.REPORT_LAST_DEVICE_ADDRESS_CAP, AutoSize = true }, nudLast,
                rbState, rbStruct, btnRun, btnStop, btnSave });

            // настройки соединения: типы приборов, протоколы и каналы связи сети
            FlowLayoutPanel Setting = new FlowLayoutPanel { Dock = DockStyle.Left, Width = 240, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
            Setting.Controls.AddRange(new Control[] {
                new Label { Text = cConst.DEVICE_TYPE_CAP, AutoSize = true }, clbDeviceType,
                new Label { Text = cConst.PROTOCOL_TYPE_CAP, AutoSize = true }, clbProtocol,
                new Label { Text = cConst.COMM_TYPE_CAP, AutoSize = true }, clbCommChan });
            foreach (CheckedListBox List in new[] { clbDeviceType, clbProtocol, clbCommChan }) List.Width = 220;
            foreach (cSetting.DEV_DLL_DESC Module in cSetting.DeviceDllList) clbDeviceType.Items.Add(Module.DevCaption, true);
            foreach (cGroup.MODULE_SETTING Protocol in cGroup.Network.Protocol) clbProtocol.Items.Add(Protocol.Caption, true);
            foreach (cGroup.MODULE_SETTING CommChan in cGroup.Network.CommChan) clbCommChan.Items.Add(CommChan.Caption, true);

            ucDataPage.SetColumns(dgvDevices, cConst.DEVICE_CAP, cConst.REPORT_DEVICE_TYPE_NAME_CAP, cConst.REPORT_DEVICE_ADDRESS_CAP, cConst.REPORT_DEVICE_SERIAL_CAP, cConst.DT_CAP,
                cConst.REPORT_DEVICE_CE_S_CAP, cConst.REPORT_DEVICE_CE_T1_CAP, cConst.REPORT_DEVICE_CE_T2_CAP, cConst.REPORT_DEVICE_CE_T3_CAP, cConst.REPORT_DEVICE_CE_T4_CAP,
                cConst.REPORT_DEVICE_TD_T1_CAP, cConst.REPORT_DEVICE_TD_T2_CAP, cConst.REPORT_DEVICE_TD_T3_CAP, cConst.REPORT_DEVICE_TD_T4_CAP, cConst.DEVICE_CONNECTION_STATE_CAP);
            ucDataPage.SetColumns(dgvStruct, cConst.DEVICE_CAP, cConst.ITEM_DATA_CAP, cConst.MC_CAP, cConst.REPORT_MC_DEVICE_NUMBER_CAP,
                cConst.REPORT_MC_DEVICE_OBJECT_ADDRESS_CAP, cConst.REPORT_MC_DEVICE_ADDRESS_CAP, cConst.REPORT_MC_DEVICE_IDENTIFIER_CAP);
            SplitContainer Result = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            Result.Panel1.Controls.Add(dgvDevices);
            Result.Panel2.Controls.Add(dgvStruct);

            Controls.Add(Result);
            Controls.Add(Setting);
            Controls.Add(pbExchange);
            Controls.Add(pbReport);
            Controls.Add(Run);
            // временный объект поиска удаляется из сети вместе с окном
            FormClosing += (s, e) => { if (Running) { e.Cancel = true; cMain.RequestType = 0; } };
            FormClosed += (s, e) => cGroup.DeleteTempObjectsForReport();
        }

        /// <summary>Выполнить отчёт ReportType (cReport.NETWORK_*) и показать его приборы</summary>
        public int Execute(byte ReportType)
        {
            // SetProgress calls DoEvents, so Run can be clicked again during a report. The repeat
            // is refused here.
            if (Running) return cConst.ERROR_OTHER;
            int ObjectIndex = -1;
            if (ReportType == cReport.NETWORK_SEARCH)
            {
                // A first address above the last is rejected. Equal addresses search a single
                // address.
                if (nudFirst.Value > nudLast.Value)
                {
                    MessageBox.Show(cConst.REPORT_ADDRESS_ERROR_CAP, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return cConst.ERROR_OTHER;
                }
                // поиск - по временному объекту с приборами заданных адресов
                ObjectIndex = cGroup.CreateTempObjectForReport(cConst.REPORT_SEARCH_CAP, 0, "", 0, "", "", 100, (uint)nudFirst.Value, (uint)nudLast.Value);
            }
            // Flags follow the order of DeviceDllList, which is where clbDeviceType's items come
            // from.
            bool[] DeviceType = new bool[clbDeviceType.Items.Count];
            for (int i = 0; i < DeviceType.Length; i++) DeviceType[i] = clbDeviceType.GetItemChecked(i);
            List<cReport.CONNECT_SETTING> ConnectSetting = new List<cReport.CONNECT_SETTING>();
            // Every checked protocol is paired with every checked channel: 2 protocols and 3
            // channels give 6 settings, and nothing checked gives none.
            foreach (int p in clbProtocol.CheckedIndices)
                foreach (int c in clbCommChan.CheckedIndices)
                    ConnectSetting.Add(new cReport.CONNECT_SETTING { ProtocolID = cGroup.Network.Protocol[p].ID, CommChanID = cGroup.Network.CommChan[c].ID });

            int PrevModuleIdx = cGroup.ActiveModule.ModuleIdx, PrevVersionIdx = cGroup.ActiveModule.VersionIdx;
            // Maximum is raised to at least Start, because setting a ProgressBar value above
            // Maximum throws.
            cMain.fnNetReportInitProgres = (Start, Max) => { pbExchange.Maximum = Math.Max(Max, Start); pbExchange.Value = Start; };
            // Increments are clamped at Maximum.
            cMain.fnNetReportProgresAddValue = Value => pbExchange.Value = Math.Min(pbExchange.Maximum, pbExchange.Value + Value);
            // DoEvents keeps the window responsive and lets Stop be clicked. The return value
            // becomes false once RequestType is 0.
            Report.SetProgress = Percent => { pbReport.Value = Percent; Application.DoEvents(); return cMain.RequestType != 0; };
            // Old results are cleared before the run.
            Report.Devices = new cReport.REPORT_DEVICE[0];
            int Result;
            Running = true;
            try
            {
                Result = Report.ExecuteReport(ObjectIndex, DeviceType, ConnectSetting.ToArray(), ReportType);
            }
            finally
            {
                // The callbacks and the running flag are reset even if the report throws. Later
                // exchanges then no longer reach these bars, and the window can close.
                cMain.fnNetReportInitProgres = null;
                cMain.fnNetReportProgresAddValue = null;
                Running = false;
            }
            // отчёт сбрасывает активный тип прибора - вернуть тип главного окна
            if (PrevModuleIdx >= 0 && cMain.ChangeActiveDevice(PrevModuleIdx, -1)) cGroup.ActiveModule.VersionIdx = PrevVersionIdx;
            ShowResult();
            return Result;
        }

        /// <summary>Приборы отчёта: найденные и прочитанные значения, структура (показатели и их приборы)</summary>
        public void ShowResult()
        {
            dgvDevices.Rows.Clear();
            dgvStruct.Rows.Clear();
            foreach (cReport.REPORT_DEVICE Device in Report.Devices)
            {
                // номер, прочитанный поиском, - у прибора сети (cGroup.SetSerialNumber); отчёт по показаниям читает свой
                string Serial = Device.RequestDone && Device.SerialNumber == "" ? cGroup.Network.Objects[Device.ObjectIdx].Devices[Device.DeviceIdx].SerialNumber : Device.SerialNumber;
                List<object> Row = new List<object> { Device.Caption, Device.TypeName, Device.Address, Serial, Device.DT };
                // Row layout is 5 fixed values, then CE values, tariff values and the status. The
                // 15 columns expect 5 CE and 4 tariff values: 5 + 5 + 4 + 1.
                Row.AddRange(Device.CE);
                Row.AddRange(Device.TariffDesc);
                Row.Add(Device.RequestDone ? cConst.REQ_OK_CAP : cConst.REPORT_EMPTY_VALUE);
                dgvDevices.Rows.Add(Row.ToArray());
                foreach (cReport.DATA_INFO Data in Device.DataInfo)
                    foreach (cReport.MC_INFO MC in Data.MC)
                        dgvStruct.Rows.Add(Device.Caption, Data.Caption, MC.Caption, MC.DeviceID, MC.DeviceNetAddress, MC.DeviceAddress, MC.DeviceIdentifier);
            }
        }
    }
}
