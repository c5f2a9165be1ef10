using System;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using AdminTools;
using Xunit;
using static AdminTools.Tests.MeterStandIn;

namespace AdminTools.Tests
{
    /// <summary>Окно отчётов (frmReport → cReport.ExecuteReport) против заглушки счётчика: поиск в сети и отчёт по текущим показаниям</summary>
    public class ReportTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test and calls Dispose after it, so every test
        /// gets its own Meter.
        /// </summary>
        private readonly MeterStandIn Meter = new MeterStandIn("meter-rep-");

        public void Dispose()
        {
            Meter.Dispose();
        }

        /// <summary>Счётчик с изменениями Change; прибор ce308 в сети (выбранный), протокол IEC61107 и канал TcpChannel активны для ce308 (справочники, "Активировать")</summary>
        private void Start(params string[] Change)
        {
            Meter.Start(Change);
            (int P, int C) = Meter.AddDevice(Checked: true);
            // Code 0 means the change was accepted. ProtocolID is updated only afterwards because
            // the call takes the old ID as its second argument.
            Assert.Equal(0, cMain.ChangeActiveProtocol(P, cGroup.ActiveModule.ProtocolID).Code);
            cGroup.ActiveModule.ProtocolID = P;
            // The channel is changed the same way: old ID passed in, ID stored after Code 0.
            Assert.Equal(0, cMain.ChangeActiveCommChan(C, cGroup.ActiveModule.CommChanID).Code);
            cGroup.ActiveModule.CommChanID = C;
            // Persists the protocol and channel chosen above.
            cMain.SaveDeviceParameters();
        }

        private static object[] Row(frmReport Form, int Index)
        {
            return Form.dgvDevices.Rows[Index].Cells.Cast<DataGridViewCell>().Select(c => c.Value).ToArray();
        }

        [Fact]
        public void SearchShowsTheSerialNumberItReadInTheRowOfTheFoundDevice()
        {
            Start("address=7", "SNUMB=007700770077");
            frmMain Main = new frmMain();
            Main.Show();
            frmReport Form = new frmReport();
            Form.Show();
            // The range 7..7 covers only the address=7 given to the meter in Start.
            Form.nudFirst.Value = 7;
            Form.nudLast.Value = 7;
            Assert.Equal(0, Form.Execute(cReport.NETWORK_SEARCH));
            object[] Found = Row(Form, 0);
            // Cells 2, 3 and 14 hold the address, the serial that was read, and the result text.
            Assert.Equal(("7", "007700770077", cConst.REQ_OK_CAP), (Found[2], Found[3], Found[14]));
            // Confirms the meter's log shows the serial number line.
            Meter.WaitLog("SNUMB(007700770077)");
            Form.Close();
            Main.Close();
        }

        [Fact]
        public void StateReportShowsTypeSerialClockAndEnergyOfTheMeterFromItsModule()
        {
            Start();
            cSetting.TREE_DEVICE_DESC Device = cSetting.DeviceDllList.Single(m => m.ModuleName == "ce308").Device[0];
            // Item 10000 of the state section is not visible in the module's tree.
            Assert.False(Device.Section[cConst.ITEM_STATE].Item.Single(i => i.ID == 10000).Visible);
            frmMain Main = new frmMain();
            Main.Show();
            frmReport Form = new frmReport();
            Form.Show();
            Form.rbState.Checked = true;
            Assert.Equal(0, Form.Execute(cReport.NETWORK_STATE_REPORT));
            object[] Read = Row(Form, 0);
            // Cell 1 holds type and version; cell 3 holds the serial.
            Assert.Equal(new object[] { "CE308 v1.2", "009876543210" }, Read.Skip(1).Take(1).Concat(Read.Skip(3).Take(1)));
            // Cell 4 is the meter clock, expected within 10 seconds of the PC clock.
            Assert.InRange((DateTime.ParseExact((string)Read[4], "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture) - DateTime.Now).TotalSeconds, -10, 10);
            // From cell 5: five energy values, four columns of dashes, then the result text. T1
            // 8000.10 plus T2 4345.57 gives the sum 12345.67.
            Assert.Equal(new object[] { "12345.67", "8000.10", "4345.57", "0.00", "0.00", "---------------", "---------------", "---------------", "---------------", cConst.REQ_OK_CAP },
                Read.Skip(5));
            Meter.WaitLog("R1 ET0PE()");
            Form.Close();
            Main.Close();
        }
    }
}
