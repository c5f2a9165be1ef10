using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using AdminTools;
using Xunit;

namespace AdminTools.Tests
{
    /// <summary>Страницы данных и журналов, задания и отчёты</summary>
    public class PagesDataJournalTests
    {
        /// <summary>Программа с одной версией прибора (ce308, v1, ID 7), активной, и выбранным прибором сети KEY1</summary>
        static void Setup()
        {
            Fresh.Start();
            // Version ID 7 is the one that LoadPage(7, ...) expects.
            cSetting.DeviceDllList = new[] { new cSetting.DEV_DLL_DESC { ModuleName = "ce308", Device = new[] { new cSetting.TREE_DEVICE_DESC { Desc = "v1", ID = 7, Caption = "СЕ308" } } } };
            cGroup.ActiveModule.ModuleIdx = 0;
            cGroup.ActiveModule.VersionIdx = 0;
            cGroup.ActiveModule.ModuleName = "ce308";
            // KEY1 is part of the hashed file names: KEY1 plus "D" plus data ID 3, or KEY1 plus
            // "J" plus journal ID 5.
            cMain.DeviceDesc.UniqueKey = "KEY1";
        }

        static string Cap(int CaptionID) { return cSetting.GetCaption(2, 0, CaptionID); }

        /// <summary>Интервал с началом позже конца: страница (ReadControls) его не принимает, её сообщение - Expected</summary>
        static void IntervalIsRefused(RadioButton rbInterval, DateTimePicker dtpStart, DateTimePicker dtpEnd, Func<bool> ReadControls, string Expected)
        {
            rbInterval.Checked = true;
            // The start is a day after the end.
            dtpStart.Value = new DateTime(2026, 5, 2);
            dtpEnd.Value = new DateTime(2026, 5, 1);
            bool Accepted = true;
            // Dialog.Message returns the text of the message shown while the action runs.
            Assert.Equal(Expected, Dialog.Message(() => Accepted = ReadControls()));
            Assert.False(Accepted);
        }

        /// <summary>Модель данных, как её заполняет LoadDataStruct: 2 показателя (10, 11), 2 тарифа (0, 1)</summary>
        static void FillData()
        {
            cMain.Data.ID = 3;
            cMain.Data.APCount = 0;
            cMain.Data.AP = new cMain.AP_ITEM[0];
            cMain.Data.MCCount = 2;
            cMain.Data.MC = new[] { new cMain.DATA_ITEM { CaptionID = 101, ID = 10 }, new cMain.DATA_ITEM { CaptionID = 102, ID = 11 } };
            cMain.Data.MCInfo = new cMain.MC_INFO[2];
            cMain.Data.MCDevice = new cMain.MC_DEVICE[2];
            cMain.Data.TariffCount = 2;
            cMain.Data.Tariff = new[] { new cMain.DATA_ITEM { CaptionID = 201, ID = 0 }, new cMain.DATA_ITEM { CaptionID = 202, ID = 1 } };
            cMain.Data.PeriodType = cConst.HOUR;
            cMain.Data.PeriodCount = 1;
            // The tariff and indicator arrays are filled first, because ResetDataStruct(0) works
            // on them.
            cMain.ResetDataStruct(0);
        }

        [Fact]
        public void DataChoiceGoesToTheModelAndAStartAfterTheEndIsRefused()
        {
            Setup();
            ucDataPage Page = new ucDataPage();
            Page.LoadPage(7, 3);
            // The model is filled after LoadPage and before ShowModel, the same order the program
            // uses.
            FillData();
            Page.ShowModel();
            Assert.Equal(new[] { Cap(101), Cap(102) }, Page.clbMC.Items.Cast<string>());

            Page.clbMC.SetItemChecked(1, true);
            Page.clbTariff.SetItemChecked(0, true);
            Page.cbValType.SelectedIndex = 1;
            Page.rbDeep.Checked = true;
            Page.nudDeepType.Value = cConst.DAY;
            Page.nudDeepCount.Value = 3;
            Assert.True(Page.ReadControls());
            // Only the second indicator and the first tariff were checked.
            Assert.Equal((false, true, true, false), (cMain.Data.MC[0].Checked, cMain.Data.MC[1].Checked, cMain.Data.Tariff[0].Checked, cMain.Data.Tariff[1].Checked));
            // Value type index 1 becomes ValType 1, and the deep choice becomes EXE_DEEP with a
            // day count of 3.
            Assert.Equal((cConst.EXE_DEEP, cConst.DAY, (ushort)3, (byte)1), (cMain.Data.ExecuteType, cMain.Data.DeepPeriodType, cMain.Data.DeepPeriodCount, cMain.Data.ValType));

            IntervalIsRefused(Page.rbInterval, Page.dtpStart, Page.dtpEnd, Page.ReadControls, cConst.INTERVAL_ERR_CAP);
            // DeviceDesc is static, so it is cleared for the tests that follow.
            cMain.DeviceDesc = new cMain.DEVICE_DESC();
        }

        [Fact]
        public unsafe void ArchiveFileIsShownAsRowsAndDataSettingsAsMCInfo()
        {
            Setup();
            ucDataPage Page = new ucDataPage();
            Page.LoadPage(7, 3);
            FillData();
            // Only indicator 1 gets settings, and they show up as row 1 of dgvInfo.
            cMain.Data.MCInfo[1] = new cMain.MC_INFO { PQGroup = 0, PQType = 0, PQMSU = 0 };
            cMain.Data.MCDevice[1] = new cMain.MC_DEVICE { ID = 5, NetAddress = 1, Address = 12, Identifier = "0012" };

            // архив, как его пишет cMain.ExecuteData: записи cSetting.FILE_DATA подряд
            cSetting.FILE_DATA[] Records = {
                new cSetting.FILE_DATA { MCID = 11, TariffID = 0, DYear = 2026, DMonth = 5, DDay = 1, DHour = 12, Value = 123.4567, State = 0 },
                new cSetting.FILE_DATA { MCID = 10, TariffID = 1, DYear = 2026, DMonth = 5, DDay = 1, DHour = 13, Value = 2.5, State = 4 } };
            // The records are copied as raw memory, one sizeof(FILE_DATA) block each, which is the
            // layout the archive file has.
            byte[] Buffer = new byte[Records.Length * sizeof(cSetting.FILE_DATA)];
            fixed (cSetting.FILE_DATA* p = Records) System.Runtime.InteropServices.Marshal.Copy((IntPtr)p, Buffer, 0, Buffer.Length);
            Directory.CreateDirectory(cMain.TMP_FOLDER + "ce308\\");
            File.WriteAllBytes(cMain.TMP_FOLDER + "ce308\\" + cMain.CreateHashString("KEY1D3") + ".dss", Buffer);

            Page.ShowModel();
            Assert.Equal(2, Page.dgvArchive.Rows.Count);
            // MCID 11 is the second indicator (caption 102) and TariffID 0 the first tariff
            // (caption 201). The value is shown with four decimals.
            Assert.Equal(new object[] { "01.05.2026 12:00:00", Cap(102), Cap(201), 123.4567.ToString("F4"), 0 }, Page.dgvArchive.Rows[0].Cells.Cast<DataGridViewCell>().Select(c => c.Value));
            Assert.Equal(new object[] { "01.05.2026 13:00:00", Cap(101), Cap(202), 2.5.ToString("F4"), 4 }, Page.dgvArchive.Rows[1].Cells.Cast<DataGridViewCell>().Select(c => c.Value));

            Assert.Equal(2, Page.dgvInfo.Rows.Count);
            // The device fields are unsigned, so 5u, 1u and 12u are expected and not ints.
            Assert.Equal(new object[] { Cap(102), cConst.PQ_GROUP_NAME[0], cConst.PQ_TYPE_NAME[0, 0], cConst.PQ_MSU_NAME[0], 5u, 1u, 12u, "0012" },
                Page.dgvInfo.Rows[1].Cells.Cast<DataGridViewCell>().Select(c => c.Value));

            // вид страницы сохраняется при уходе с неё
            Page.pnlChoice.Width = 333;
            // The panel width is stored when leaving the page, and a new page picks it up.
            Page.SavePage();
            ucDataPage Next = new ucDataPage();
            Next.LoadPage(7, 3);
            FillData();
            Next.ShowModel();
            Assert.Equal(333, Next.pnlChoice.Width);
            cMain.DeviceDesc = new cMain.DEVICE_DESC();
        }

        [Fact]
        public void JournalChoiceGoesToTheModelAndReadEventsAreShownWithTheirDescriptions()
        {
            Setup();
            ucJournalPage Page = new ucJournalPage();
            Page.LoadPage(7, 5);
            // модель, как её заполняет LoadJournalStruct: 2 источника, значения события - число и набор признаков
            cMain.Journal.ID = 5;
            cMain.Journal.Source = new[] { new cMain.JOURNAL_SOURCE { CaptionID = 301, ID = 1 }, new cMain.JOURNAL_SOURCE { CaptionID = 302, ID = 2 } };
            cMain.Journal.EventValue = new[] {
                new cMain.EVENT_VALUE { CaptionID = 401, ViewerType = 0, Format = "", ItemCaptionID = new int[0] },
                new cMain.EVENT_VALUE { CaptionID = 402, ViewerType = 4, Format = "", ItemCaptionID = new[] { 501, 502, 503 } } };
            // The journal structure is reset after its sources and values are set.
            cMain.ResetJournalStruct();
            // события, как их пишет cMain.ExecuteJournal: источник, время, число значений, по каждому тип и значение
            Directory.CreateDirectory(cMain.TMP_FOLDER + "ce308\\");
            // The layout is: source ID 2, time, 2 values, type 0 with value 42, then type 4 with
            // "+-+". Source 2 is shown as Cap(302), and "+-+" as items 501 and 503.
            File.WriteAllLines(cMain.TMP_FOLDER + "ce308\\" + cMain.CreateHashString("KEY1J5") + ".dss",
                new[] { "2", "01.05.2026 10:00:00", "2", "0", "42", "4", "+-+" });

            Page.ShowModel();
            Assert.Equal(new[] { Cap(301), Cap(302) }, Page.clbSource.Items.Cast<string>());
            Assert.Equal(new[] { cConst.SOURCE_CAP, cConst.DT_CAP, Cap(401), Cap(402) }, Page.dgvEvents.Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText));
            Assert.Equal(new object[] { Cap(302), "01.05.2026 10:00:00", "42", Cap(501) + ", " + Cap(503) }, Page.dgvEvents.Rows[0].Cells.Cast<DataGridViewCell>().Select(c => c.Value));

            Page.clbSource.SetItemChecked(1, true);
            Page.rbDeep.Checked = true;
            Page.nudDeepType.Value = cConst.MON;
            Page.nudDeepCount.Value = 2;
            Assert.True(Page.ReadControls());
            // The deep choice sets ExecuteType to 1, with a month count of 2.
            Assert.Equal((false, true, (byte)1, cConst.MON, (ushort)2),
                (cMain.Journal.Source[0].Checked, cMain.Journal.Source[1].Checked, cMain.Journal.ExecuteType, cMain.Journal.DeepPeriodType, cMain.Journal.DeepPeriodCount));

            IntervalIsRefused(Page.rbInterval, Page.dtpStart, Page.dtpEnd, Page.ReadControls, cConst.STARTDT_GREATER_ENDDT_CAP);
            cMain.DeviceDesc = new cMain.DEVICE_DESC();
        }

        [Fact]
        public void TaskIsMadeFromPagesSavedLoadedAndExecutedInQueueOrderAfterItsWaitTimer()
        {
            Setup();
            frmMain Main = new frmMain();
            Main.Show();
            Application.DoEvents();
            Assert.True(cGroup.AddNewObject("Подстанция"));
            Assert.True(cGroup.AddNewDevice(0, "ce308", "v1", "Счётчик"));
            cGroup.SetDeviceChecked(0, 0, true);
            // The identifier picks this device's lines out of the shared audit log.
            cGroup.Network.Objects[0].Devices[0].Identifier = "TASK-TEST";

            frmTask Form = new frmTask(Main);
            Form.Show();
            Form.NewTask();
            Assert.Equal(new[] { cConst.TASK_CAPTION }, Form.lbTasks.Items.Cast<string>());
            Form.txtName.Text = "Опрос";

            // действия из текущих страниц: дата и время, затем сеанс
            Main.Page = new ucPage(1, 4, 5, 6);
            Form.AddAction();
            Main.Page = new ucPage(0, 1, 2, 3);
            Form.AddAction();
            Assert.Equal(new[] { cConst.PAGE_NAME[1], cConst.PAGE_NAME[0] }, Form.lvActions.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text));

            // сеанс - вверх очереди, открыть через 1 с; дата и время - чтение
            Form.lvActions.Items[1].Selected = true;
            // This moves the session action to the top, so it runs first.
            Form.MoveUpAction(1);
            Form.SetAction(cConst.TASK_ACTION_EXECUTE_OPEN, 1);
            Form.lvActions.Items[1].Selected = true;
            Form.SetAction(cConst.TASK_ACTION_EXECUTE_READ, 0);
            // With nothing selected, the change of execution type below must leave both actions as
            // they are.
            Form.lvActions.SelectedIndices.Clear();                   //без выбранного действия выбор типа выполнения ничего не меняет
            Form.cbExecute.SelectedIndex = 2;
            Form.SaveTask(cTask.ActiveTask.Desc.FileName);

            // The active task is cleared, so the selection below has to load it back from the
            // saved file.
            cTask.ResetActiveTaskSetting();
            Form.SelectTask(0);
            Assert.Equal(new[] { "Опрос" }, Form.lbTasks.Items.Cast<string>());
            Assert.Equal(new[] { cConst.PAGE_NAME[0], cConst.PAGE_NAME[1] }, Form.lvActions.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text));
            Assert.Equal(new[] { cConst.TASK_ACTION_EXECUTE_CAP[1, cConst.TASK_ACTION_EXECUTE_OPEN], cConst.TASK_ACTION_EXECUTE_CAP[2, cConst.TASK_ACTION_EXECUTE_READ] },
                Form.lvActions.Items.Cast<ListViewItem>().Select(i => i.SubItems[2].Text));

            // выполнение: запросы в порядке очереди (аудит), первый - после ожидания 1 с
            string AuditPath = cMain.SETTING_FOLDER + "audit.log";
            if (File.Exists(AuditPath)) File.Delete(AuditPath);
            // Master mode with errors hidden keeps the run free of dialogs. These are static, so
            // the finally block restores them.
            cMain.MasterWork = true;
            cMain.MasterWorkShowErrors = false;
            try
            {
                Stopwatch Watch = Stopwatch.StartNew();
                Assert.Equal(2, Form.ExecuteTask());
                // At least 1000 ms must pass, which comes from the wait before opening.
                Assert.True(Watch.ElapsedMilliseconds >= 1000);
            }
            finally
            {
                cMain.MasterWork = false;
                cMain.MasterWorkShowErrors = true;
            }
            // The audit log is UTF-16 and tab-separated: field 6 is the device identifier and
            // field 9 the request description.
            string[] Audit = File.ReadAllLines(AuditPath, Encoding.Unicode);
            Assert.Equal(new[] { cConst.REQUEST_DESC[1], cConst.REQUEST_DESC[3] }, Audit.Select(l => l.Split('\t')).Where(f => f[6] == "TASK-TEST").Select(f => f[9]));
            Form.Close();
            Main.Close();
            cMain.DeviceDesc = new cMain.DEVICE_DESC();
        }

        [Fact]
        public void SearchWithNoDeviceAnsweringListsEachSearchedAddressUnanswered()
        {
            Fresh.Start();
            frmMain Main = new frmMain();
            Main.Show();
            Application.DoEvents();
            // протокол и канал связи сети: TCP на порт, который никто не слушает
            string Protocol = cSetting.ProtocolDllList.Select(d => cMain.GetDllNameFromPath(d.DllPath)).FirstOrDefault() ?? "protocol";
            Assert.True(cGroup.AddNewDirectoryItem(0, Protocol, "Протокол", "Протокол", new byte[0]));
            Assert.True(cGroup.AddNewDirectoryItem(1, AdminTools.Stubs.TcpChannel.NAME, "Стенд", "TCP", Encoding.ASCII.GetBytes("127.0.0.1:1")));

            frmReport Form = new frmReport();
            Form.Show();
            Assert.Equal((1, 1), (Form.clbProtocol.CheckedItems.Count, Form.clbCommChan.CheckedItems.Count));
            Form.nudFirst.Value = 9;
            // A first address above the last one is refused.
            Form.nudLast.Value = 7;
            Assert.Equal(cConst.REPORT_ADDRESS_ERROR_CAP, Dialog.Message(() => Form.Execute(cReport.NETWORK_SEARCH)));

            Form.nudFirst.Value = 5;
            // The search reports a non-zero result when no device answers.
            Assert.NotEqual(0, Form.Execute(cReport.NETWORK_SEARCH));
            // Addresses 5 to 7 inclusive give three rows, one per searched address.
            Assert.Equal(new[] { "5", "6", "7" }, Form.dgvDevices.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[2].Value));
            Assert.All(Form.dgvDevices.Rows.Cast<DataGridViewRow>(), r => Assert.Equal(cConst.REPORT_EMPTY_VALUE, r.Cells[14].Value));
            Assert.All(Form.Report.Devices, d => Assert.False(d.RequestDone));
            // Progress reaches 100 even though nothing answered.
            Assert.Equal(100, Form.pbReport.Value);
            Assert.Equal(0, Form.dgvStruct.Rows.Count);

            string ReportPath = Path.Combine(Path.GetTempPath(), "report-" + Guid.NewGuid().ToString("N") + ".dnw");
            Assert.True(Form.Report.SaveNetworkToFile(ReportPath));
            // The report file must begin with the line "3.3".
            Assert.Equal("3.3", File.ReadLines(ReportPath).First());
            File.Delete(ReportPath);

            // временный объект поиска уходит из сети вместе с окном
            Form.Close();
            // Closing the window removes the temporary search object from the network.
            Assert.DoesNotContain(cGroup.Network.Objects, o => o.CommChanID == cGroup.TMP_OBJECT_MODULE_ID);
            Main.Close();
        }
    }
}
