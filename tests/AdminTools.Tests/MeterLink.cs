using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using AdminTools;
using AdminTools.Stubs;
using Xunit;
using static AdminTools.Tests.MeterStandIn;

namespace AdminTools.Tests
{
    /// <summary>
    /// Связь со счётчиком: поиск, сеанс, дата и время, информация через cMain.ExecuteDeviceRequest, как их выполняет
    /// ExecuteRequest, против заглушки счётчика (MeterStandIn: stubs/meter отдельным процессом на свободном порту
    /// с копией meter.txt во временной папке)
    /// </summary>
    public class MeterLinkTests : IDisposable
    {
        private readonly MeterStandIn Meter = new MeterStandIn();

        public void Dispose()
        {
            Meter.Dispose();
        }

        /// <summary>
        /// This is the format of the date strings shown in cMain.DT.
        /// </summary>
        private static DateTime Shown(string Text)
        {
            return DateTime.ParseExact(Text, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
        }

        private static void Near(DateTime Expected, DateTime Actual)
        {
            Assert.InRange((Actual - Expected).TotalSeconds, -5, 5);
        }

        [Fact]
        public void SearchPutsTheSerialNumberAndTheVersionOfTheMeterIntoTheNetwork()
        {
            Meter.Start();
            Meter.Connect();
            string Version = Dev.VersionDesc;
            Dev.VersionDesc = "__________";            //версия неизвестна - поиск с описанием (SearchEx)
            Assert.Equal(0, Run(1));
            Assert.Equal(("009876543210", Version, cConst.REQ_OK_CAP), (Dev.SerialNumber, Dev.VersionDesc, Dev.ErrorDescription));
            Meter.WaitLog("R1 SNUMB()");

            // The serial number is cleared so the second search has to read it again.
            cGroup.SetSerialNumber(cGroup.Network.Objects.Length - 1, 0, "");
            Assert.Equal(0, Run(1));                   //версия известна - поиск по номеру (Search)
            Assert.Equal("009876543210", Dev.SerialNumber);

            //поиск в сети (cReport): канал протокола и версия устройства по ответу на идентификацию
            cSetting.SESSION Session = NewSession();
            IntPtr Comm = Marshal.StringToBSTR(cMain.GetDllPathByName(cConst.DLL_COMM, TcpChannel.NAME));
            // Desc is a BSTR sized by MAX_STRING, which ProtocolDeviceDetermination fills with the
            // version that is then compared.
            IntPtr Desc = Marshal.StringToBSTR(cConst.MAX_STRING);
            Assert.Equal(0, cSetting.ProtocolSetCommunications(Comm));
            Assert.Equal(0, cSetting.ProtocolDeviceDetermination(Session, Desc));
            Assert.Equal(Version, Marshal.PtrToStringUni(Desc));
            // The old BSTR is freed before its field is replaced.
            Marshal.FreeBSTR(Session.UserPass);
            Session.UserPass = Marshal.StringToBSTR("");
            Marshal.FreeBSTR(Session.Identifier);
            Session.Identifier = Marshal.StringToBSTR("000000000001");
            Assert.Equal(cSetting.ERR_TIMEOUT, cSetting.ProtocolDeviceDetermination(Session, Desc));
        }

        [Fact]
        public void ConnectOpensTheSessionWithThePasswordAndDisconnectClosesIt()
        {
            Meter.Start();
            Meter.Connect();
            Assert.Equal(0, Run(2));
            Assert.Equal((byte)1, (byte)Dev.SessionState);
            Assert.Equal("009876543210", Dev.SerialNumber);
            Meter.WaitLog("programming mode");
            Meter.WaitLog("password right");
            Assert.Equal(0, Run(3));
            Assert.Equal((byte)0, (byte)Dev.SessionState);
            Meter.WaitLog("IEC B0");
        }

        [Fact]
        public void WrongPasswordLeavesTheSessionClosedWithAnErrorTextOfTheProgram()
        {
            Meter.Start();
            Meter.Connect(UserPass: "123456");
            Assert.Equal(cSetting.ERR_CONNECT, Run(2));
            Assert.Equal((byte)0, (byte)Dev.SessionState);
            Assert.Equal(cSetting.GetError(cSetting.ERR_CONNECT), Dev.ErrorDescription);
            Assert.Equal("Не удалось установить соединение", Dev.ErrorDescription);
            Meter.WaitLog("password wrong");
        }

        [Fact]
        public void DateTimeOfTheMeterIsReadWithItsSeasonSwitchAndZone()
        {
            Meter.Open("clock.offset=3600");           //сеанс открыт: запросы к прибору
            Assert.Equal(0, Run(4));
            Near(DateTime.Now.AddHours(1), Shown(cMain.DT.stDevDT));
            // The first token of stDiff is in seconds, and an hour's offset gives about 3600.
            Assert.InRange(int.Parse(cMain.DT.stDiff.Split(' ')[0]), 3590, 3610);
            Assert.Equal(2, cMain.DT.DevDlt);             //переход по датам TSUWI
            // For example, with a base offset of UTC+3 the expected zone is 15.
            Assert.Equal(12 + TimeZoneInfo.Local.BaseUtcOffset.Hours, cMain.DT.DevTZ);
            DateTime Local = Shown(cMain.DT.stDevDT);
            bool Summer = Local >= new DateTime(2026, 3, 29, 2, 0, 0) && Local < new DateTime(2026, 10, 25, 3, 0, 0);
            // The expected GMT is local time minus the base offset, minus one more hour inside the
            // summer interval. For example, 12:00 in summer at UTC+3 gives 08:00.
            Near(Local - TimeZoneInfo.Local.BaseUtcOffset - TimeSpan.FromHours(Summer ? 1 : 0), Shown(cMain.DT.stDevGmt));
            Meter.WaitLog("R1 TSUWI()");
        }

        /// <summary>Часы счётчика смещены на Offset секунд, сеанс открыт; запрос ReqType ставит их по ПК (пишет TIME_) и читает</summary>
        private void SetsTheClockByThePC(string Offset, int ReqType)
        {
            Meter.Open("clock.offset=" + Offset);
            Assert.Equal(0, Run(ReqType));
            Near(DateTime.Now, Shown(cMain.DT.stDevDT));
            Meter.WaitLog("W1 TIME_(");
        }

        [Fact]
        public void SetFromThePCWritesDateAndTimeAndReadsThemBack()
        {
            // The clock is a day behind, so the date must be written too. At -40 seconds only the
            // time is written.
            SetsTheClockByThePC("-86400", 5);
            Meter.WaitLog("W1 DATE_(");
            Assert.InRange(int.Parse(Meter.Stored("clock.offset")), -5, 5);
        }

        [Fact]
        public void CorrectionSetsTheTimeOfTheMeterByThePC()
        {
            SetsTheClockByThePC("-40", 6);
            Assert.False(Meter.Logged("W1 DATE_("));
        }

        [Fact]
        public void InformationGivesTheSerialNumberAndTheModelWithItsVersion()
        {
            Meter.Open();                              //сеанс открыт: запросы к прибору
            // The device key is set before the info structure is loaded and saved for it.
            cMain.DeviceDesc.UniqueKey = Dev.UniqueKey;
            Assert.Equal(0, cMain.LoadInfoStruct(0));
            Assert.Equal(new[] { 1607, 1608 }, cMain.Info.Items.Select(i => i.CaptionID));
            for (int i = 0; i < cMain.Info.Items.Length; i++) cMain.Info.Items[i].State = 1;
            cMain.Info.Save = true;
            cMain.SaveInfoToFile(Dev.UniqueKey);
            Assert.Equal(0, Run(7));
            Assert.Equal(new[] { "009876543210", "CE308 v1.2" }, cMain.Info.Items.Select(i => i.Description));
            Assert.All(cMain.Info.Items, i => Assert.Equal(2, i.State));
        }

        [Fact]
        public void DLT645FramesSearchReadAndSetTheClockWithTheWritePassword()
        {
            Meter.Start("clock.offset=-600");
            Meter.Connect("DLT645", "02123456");
            Dev.VersionDesc = "__________";
            Assert.Equal(0, Run(1));
            Assert.Equal("009876543210", Dev.SerialNumber);
            Assert.Equal(0, Run(2));
            Assert.Equal(0, Run(5));
            Near(DateTime.Now, Shown(cMain.DT.stDevDT));
            Assert.Equal(2, cMain.DT.DevDlt);             //правила перехода 04.00.05.B0/B1
            Meter.WaitLog("DLT645 681032547698006814");

            Dev.UserPass = "02000000";                  //неверный пароль записи: ответ D4 04
            Assert.Equal(cSetting.ERR_DEVICE, Run(5));
            Assert.Equal(cConst.SESSION_ERR_CAP, Dev.ErrorDescription);
        }

        [Fact]
        public void ErrAnswerOfTheMeterIsAnError()
        {
            Meter.Open("DATE_");                       //сеанс открыт: запросы к прибору
            Assert.Equal(cSetting.ERR_DEVICE, Run(4));
            Assert.EndsWith("DATE_(ERR12)", Dev.ErrorDescription);
            Assert.Equal((byte)cGroup.EXCH_STATE.esError, Dev.ExchangeState);
        }

        [Fact]
        public void UnknownDeviceGivesNoAnswerAndTimesOut()
        {
            Meter.Start();
            Meter.Connect();
            Dev.Identifier = "000000000001";            //другой счётчик: заглушка молчит
            Assert.Equal(cSetting.ERR_TIMEOUT, Run(2));
            Assert.Equal("Нет ответа (время ожидания истекло)", Dev.ErrorDescription);
            Meter.WaitLog("other address, no answer");
        }

        [Fact]
        public void BadChecksumIsAskedAgainAndThenAnExchangeError()
        {
            //устройство, которое отвечает на идентификацию, а блок P0 шлёт с неверным BCC
            TcpListener Device = new TcpListener(IPAddress.Loopback, 0);
            Device.Start();
            Meter.Port = ((IPEndPoint)Device.LocalEndpoint).Port;
            int Naks = 0;
            Thread Answer = new Thread(() =>
            {
                using (TcpClient Client = Device.AcceptTcpClient())
                {
                    NetworkStream S = Client.GetStream();
                    // If the client stays silent for 10 seconds the read throws IOException, which
                    // ends the loop.
                    S.ReadTimeout = 10000;
                    try
                    {
                        for (int b; (b = S.ReadByte()) >= 0; )
                        {
                            byte[] Reply = null;
                            if (b == '!') Reply = Encoding.ASCII.GetBytes("/EKT5CE308v1.2\r\n");
                            if (b == '1') Reply = new byte[] { 1, (byte)'P', (byte)'0', 2, (byte)'(', (byte)'1', (byte)')', 3, 0x55 };
                            // Every NAK gets the same bad block. The two NAKs counted below show
                            // the program asks again twice before ERR_EXCHANGE.
                            if (b == 0x15) { Naks++; Reply = new byte[] { 1, (byte)'P', (byte)'0', 2, (byte)'(', (byte)'1', (byte)')', 3, 0x55 }; }
                            if (Reply != null) S.Write(Reply, 0, Reply.Length);
                        }
                    }
                    catch (IOException) { }
                }
            });
            // As a background thread it cannot keep the test process alive.
            Answer.IsBackground = true;
            Answer.Start();
            try
            {
                Meter.Connect();
                Assert.Equal(cSetting.ERR_EXCHANGE, Run(2));
                Assert.Equal("Ошибка обмена по каналу связи", Dev.ErrorDescription);
                Assert.Equal(2, Naks);
            }
            finally
            {
                // This runs in finally, so the channel is freed even after a failed assert. The
                // thread then gets up to five seconds to end before the listener stops.
                cSetting.FreeDll(cConst.DLL_COMM, cSetting.MAIN_DLL);
                Answer.Join(5000);
                Device.Stop();
            }
        }
    }
}
