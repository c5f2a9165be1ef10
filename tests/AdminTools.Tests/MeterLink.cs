using System;
using System.Collections.Generic;
using System.Diagnostics;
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

namespace AdminTools.Tests
{
    /// <summary>
    /// Связь со счётчиком: поиск, сеанс, дата и время, информация через cMain.ExecuteDeviceRequest, как их выполняет
    /// ExecuteRequest, против заглушки счётчика (stubs/meter, собрана для Mono в meter/ рядом с тестами), запущенной
    /// отдельным процессом на свободном порту с копией meter.txt во временной папке
    /// </summary>
    public class MeterLinkTests : IDisposable
    {
        private readonly string Folder = Path.Combine(Path.GetTempPath(), "meter-" + Guid.NewGuid().ToString("N"));
        private readonly StringBuilder Log = new StringBuilder();
        private Process Meter;
        private int Port;

        /// <summary>Заглушка счётчика с копией meter.txt; Change: "ключ=значение" заменяет строку ключа, "ключ" её удаляет</summary>
        private void StartMeter(params string[] Change)
        {
            string Dir = Path.Combine(Path.GetDirectoryName(typeof(MeterLinkTests).Assembly.Location), "meter");
            List<string> Lines = File.ReadAllLines(Path.Combine(Dir, "meter.txt")).ToList();
            foreach (string c in Change)
            {
                int i = Lines.FindIndex(l => l.StartsWith(c.Split('=')[0] + "="));
                if (c.Contains("=")) Lines[i] = c; else Lines.RemoveAt(i);
            }
            Directory.CreateDirectory(Folder);
            string State = Path.Combine(Folder, "meter.txt");
            File.WriteAllLines(State, Lines);

            TcpListener Free = new TcpListener(IPAddress.Loopback, 0);
            Free.Start();
            Port = ((IPEndPoint)Free.LocalEndpoint).Port;
            Free.Stop();
            string Exe = Path.Combine(Dir, "Meter.exe");
            bool Mono = Type.GetType("Mono.Runtime") != null;
            Meter = new Process();
            Meter.StartInfo = new ProcessStartInfo(Mono ? "mono" : Exe, (Mono ? "\"" + Exe + "\" " : "") + Port + " \"" + State + "\"")
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, CreateNoWindow = true
            };
            ManualResetEvent Ready = new ManualResetEvent(false);
            DataReceivedEventHandler Output = (s, e) =>
            {
                if (e.Data == null) return;
                lock (Log) Log.AppendLine(e.Data);
                if (e.Data.StartsWith("listening")) Ready.Set();
            };
            Meter.OutputDataReceived += Output;
            Meter.ErrorDataReceived += Output;
            Meter.Start();
            Meter.BeginOutputReadLine();
            Meter.BeginErrorReadLine();
            Assert.True(Ready.WaitOne(30000), "the meter did not start: " + Log);
        }

        /// <summary>Строка в выводе счётчика (он пишет каждый запрос и ответ)</summary>
        private void WaitLog(string Text)
        {
            for (int i = 0; i < 40 && !Logged(Text); i++) Thread.Sleep(50);
            Assert.True(Logged(Text), "'" + Text + "' not in the meter's log:\n" + Log);
        }

        private bool Logged(string Text)
        {
            lock (Log) return Log.ToString().Contains(Text);
        }

        public void Dispose()
        {
            cSetting.FreeDll(cConst.DLL_COMM, cSetting.MAIN_DLL);
            cSetting.FreeDll(cConst.DLL_PROTOCOL, cSetting.MAIN_DLL);
            cGroup.ActiveModule.ProtocolID = -1;
            cGroup.ActiveModule.CommChanID = -1;
            cGroup.ActiveModule.SettingSet = false;
            cMain.ChangeActiveDevice(cConst.NOTHING, cGroup.ActiveModule.ModuleIdx);
            cMain.DeviceStructInit();
            cMain.ClearDeviceParameters();
            if (Meter != null && !Meter.HasExited)
            {
                Meter.Kill();
                Meter.WaitForExit(5000);
            }
            if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
        }

        /// <summary>
        /// Программа: прибор ce308 в объекте сети, протокол Protocol и канал TcpChannel на порт счётчика (справочники сети),
        /// выбранные и переданные модулю устройств, как их выбирает ExecuteRequest, и подключённый канал
        /// </summary>
        private void Start(string Protocol = "IEC61107", string UserPass = "777777")
        {
            Fresh.Start();
            int Module = Array.FindIndex(cSetting.DeviceDllList, m => m.ModuleName == "ce308");
            Assert.True(cMain.ChangeActiveDevice(Module, cGroup.ActiveModule.ModuleIdx));
            cGroup.ActiveModule.VersionIdx = 0;
            Assert.True(cGroup.AddNewObject("ТП-1"));
            Assert.True(cGroup.AddNewDevice(cGroup.Network.Objects.Length - 1, "ce308", cSetting.DeviceDllList[Module].Device[0].Desc, "Счётчик"));
            Dev.UseSessionParam = true;
            Dev.UserPass = UserPass;
            Assert.Contains(cSetting.ProtocolDllList, d => d.Visible && d.DllPath.EndsWith(Protocol + ".dll"));
            Assert.True(cGroup.AddNewDirectoryItem(0, Protocol, "Протокол счётчика", Protocol, new byte[0]));
            Assert.True(cGroup.AddNewDirectoryItem(1, TcpChannel.NAME, "Счётчик на стенде", "TCP", Encoding.ASCII.GetBytes("127.0.0.1:" + Port)));
            int P = cGroup.Network.Protocol.Last().ID, C = cGroup.Network.CommChan.Last().ID;
            Assert.Equal(0, cMain.ChangeActiveProtocol(P, -1).Code);
            Assert.Equal(0, cMain.ChangeActiveCommChan(C, -1).Code);
            Assert.Equal(0, cSetting.SetProtocolAndCommChan(P, C, false));
            Assert.Equal(0, cSetting.SetConnection(cConst.CONNECTION_ACTIVATE, cConst.DLL_COMM, false, false, IntPtr.Zero));
        }

        /// <summary>Прибор сети</summary>
        private static ref cGroup.DEVICE Dev
        {
            get { return ref cGroup.Network.Objects[cGroup.Network.Objects.Length - 1].Devices[0]; }
        }

        /// <summary>Запрос ReqType к прибору, как его выполняет ExecuteRequest: сессия из параметров прибора, связь канала с устройством</summary>
        private static int Run(int ReqType)
        {
            int Obj = cGroup.Network.Objects.Length - 1;
            cMain.DeviceDesc.UniqueKey = Dev.UniqueKey;
            cMain.DeviceDesc.Identifier = Dev.Identifier;
            cMain.DeviceDesc.SerialNumber = Dev.SerialNumber;
            cMain.DeviceDesc.VersionDesc = Dev.VersionDesc;
            cMain.DeviceDesc.SessionState = Dev.SessionState;
            cSetting.SESSION Session = NewSession();
            try
            {
                Assert.Equal(0, cSetting.CommConnectToDevice(1, Session, IntPtr.Zero));
                int Result = cMain.ExecuteDeviceRequest(ReqType, Session, Obj, 0, true, false);
                cSetting.CommConnectToDevice(0, Session, IntPtr.Zero);
                return Result;
            }
            finally
            {
                Marshal.FreeBSTR(Session.Identifier);
                Marshal.FreeBSTR(Session.UserName);
                Marshal.FreeBSTR(Session.UserPass);
            }
        }

        /// <summary>Сессия прибора сети, как её составляет ExecuteRequest</summary>
        private static cSetting.SESSION NewSession()
        {
            cSetting.SESSION Session = new cSetting.SESSION();
            Session.dNetAddress = cGroup.Network.Objects[cGroup.Network.Objects.Length - 1].Address;
            Session.dAddress = Dev.Address;
            Session.Identifier = Marshal.StringToBSTR(Dev.Identifier);
            Session.UserName = Marshal.StringToBSTR(Dev.UserName);
            Session.UserPass = Marshal.StringToBSTR(Dev.UserPass);
            Session.TimeOut = Dev.SessionTimeOut;
            return Session;
        }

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
            StartMeter();
            Start();
            string Version = Dev.VersionDesc;
            Dev.VersionDesc = "__________";            //версия неизвестна - поиск с описанием (SearchEx)
            Assert.Equal(0, Run(1));
            Assert.Equal(("009876543210", Version, cConst.REQ_OK_CAP), (Dev.SerialNumber, Dev.VersionDesc, Dev.ErrorDescription));
            WaitLog("R1 SNUMB()");

            cGroup.SetSerialNumber(cGroup.Network.Objects.Length - 1, 0, "");
            Assert.Equal(0, Run(1));                   //версия известна - поиск по номеру (Search)
            Assert.Equal("009876543210", Dev.SerialNumber);

            //поиск в сети (cReport): канал протокола и версия устройства по ответу на идентификацию
            cSetting.SESSION Session = NewSession();
            IntPtr Comm = Marshal.StringToBSTR(cMain.GetDllPathByName(cConst.DLL_COMM, TcpChannel.NAME));
            IntPtr Desc = Marshal.StringToBSTR(cConst.MAX_STRING);
            Assert.Equal(0, cSetting.ProtocolSetCommunications(Comm));
            Assert.Equal(0, cSetting.ProtocolDeviceDetermination(Session, Desc));
            Assert.Equal(Version, Marshal.PtrToStringUni(Desc));
            Marshal.FreeBSTR(Session.UserPass);
            Session.UserPass = Marshal.StringToBSTR("");
            Marshal.FreeBSTR(Session.Identifier);
            Session.Identifier = Marshal.StringToBSTR("000000000001");
            Assert.Equal(cSetting.ERR_TIMEOUT, cSetting.ProtocolDeviceDetermination(Session, Desc));
        }

        [Fact]
        public void ConnectOpensTheSessionWithThePasswordAndDisconnectClosesIt()
        {
            StartMeter();
            Start();
            Assert.Equal(0, Run(2));
            Assert.Equal((byte)1, (byte)Dev.SessionState);
            Assert.Equal("009876543210", Dev.SerialNumber);
            WaitLog("programming mode");
            WaitLog("password right");
            Assert.Equal(0, Run(3));
            Assert.Equal((byte)0, (byte)Dev.SessionState);
            WaitLog("IEC B0");
        }

        [Fact]
        public void WrongPasswordLeavesTheSessionClosedWithAnErrorTextOfTheProgram()
        {
            StartMeter();
            Start(UserPass: "123456");
            Assert.Equal(cSetting.ERR_CONNECT, Run(2));
            Assert.Equal((byte)0, (byte)Dev.SessionState);
            Assert.Equal(cSetting.GetError(cSetting.ERR_CONNECT), Dev.ErrorDescription);
            Assert.Equal("Не удалось установить соединение", Dev.ErrorDescription);
            WaitLog("password wrong");
        }

        [Fact]
        public void DateTimeOfTheMeterIsReadWithItsSeasonSwitchAndZone()
        {
            StartMeter("clock.offset=3600");
            Start();
            Assert.Equal(0, Run(2));                   //сеанс открыт: запросы к прибору
            Assert.Equal(0, Run(4));
            Near(DateTime.Now.AddHours(1), Shown(cMain.DT.stDevDT));
            Assert.InRange(int.Parse(cMain.DT.stDiff.Split(' ')[0]), 3590, 3610);
            Assert.Equal(2, cMain.DT.DevDlt);             //переход по датам TSUWI
            Assert.Equal(12 + TimeZoneInfo.Local.BaseUtcOffset.Hours, cMain.DT.DevTZ);
            DateTime Local = Shown(cMain.DT.stDevDT);
            bool Summer = Local >= new DateTime(2026, 3, 29, 2, 0, 0) && Local < new DateTime(2026, 10, 25, 3, 0, 0);
            Near(Local - TimeZoneInfo.Local.BaseUtcOffset - TimeSpan.FromHours(Summer ? 1 : 0), Shown(cMain.DT.stDevGmt));
            WaitLog("R1 TSUWI()");
        }

        [Fact]
        public void SetFromThePCWritesDateAndTimeAndReadsThemBack()
        {
            StartMeter("clock.offset=-86400");
            Start();
            Assert.Equal(0, Run(2));                   //сеанс открыт: запросы к прибору
            Assert.Equal(0, Run(5));
            Near(DateTime.Now, Shown(cMain.DT.stDevDT));
            WaitLog("W1 DATE_(");
            WaitLog("W1 TIME_(");
            string Offset = File.ReadAllLines(Path.Combine(Folder, "meter.txt")).Single(l => l.StartsWith("clock.offset="));
            Assert.InRange(int.Parse(Offset.Substring(13)), -5, 5);
        }

        [Fact]
        public void CorrectionSetsTheTimeOfTheMeterByThePC()
        {
            StartMeter("clock.offset=-40");
            Start();
            Assert.Equal(0, Run(2));                   //сеанс открыт: запросы к прибору
            Assert.Equal(0, Run(6));
            Near(DateTime.Now, Shown(cMain.DT.stDevDT));
            WaitLog("W1 TIME_(");
            Assert.False(Logged("W1 DATE_("));
        }

        [Fact]
        public void InformationGivesTheSerialNumberAndTheModelWithItsVersion()
        {
            StartMeter();
            Start();
            Assert.Equal(0, Run(2));                   //сеанс открыт: запросы к прибору
            cMain.DeviceDesc.UniqueKey = Dev.UniqueKey;
            Assert.Equal(0, cMain.LoadInfoStruct(0));
            Assert.Equal(new[] { 1607, 6052 }, cMain.Info.Items.Select(i => i.CaptionID));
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
            StartMeter("clock.offset=-600");
            Start("DLT645", "02123456");
            Dev.VersionDesc = "__________";
            Assert.Equal(0, Run(1));
            Assert.Equal("009876543210", Dev.SerialNumber);
            Assert.Equal(0, Run(2));
            Assert.Equal(0, Run(5));
            Near(DateTime.Now, Shown(cMain.DT.stDevDT));
            Assert.Equal(2, cMain.DT.DevDlt);             //правила перехода 04.00.05.B0/B1
            WaitLog("DLT645 681032547698006814");

            Dev.UserPass = "02000000";                  //неверный пароль записи: ответ D4 04
            Assert.Equal(cSetting.ERR_DEVICE, Run(5));
            Assert.Equal(cConst.SESSION_ERR_CAP, Dev.ErrorDescription);
        }

        [Fact]
        public void ErrAnswerOfTheMeterIsAnError()
        {
            StartMeter("DATE_");
            Start();
            Assert.Equal(0, Run(2));                   //сеанс открыт: запросы к прибору
            Assert.Equal(cSetting.ERR_DEVICE, Run(4));
            Assert.EndsWith("DATE_(ERR12)", Dev.ErrorDescription);
            Assert.Equal((byte)cGroup.EXCH_STATE.esError, Dev.ExchangeState);
        }

        [Fact]
        public void UnknownDeviceGivesNoAnswerAndTimesOut()
        {
            StartMeter();
            Start();
            Dev.Identifier = "000000000001";            //другой счётчик: заглушка молчит
            Assert.Equal(cSetting.ERR_TIMEOUT, Run(2));
            Assert.Equal("Нет ответа (время ожидания истекло)", Dev.ErrorDescription);
            WaitLog("other address, no answer");
        }

        [Fact]
        public void BadChecksumIsAskedAgainAndThenAnExchangeError()
        {
            //устройство, которое отвечает на идентификацию, а блок P0 шлёт с неверным BCC
            TcpListener Device = new TcpListener(IPAddress.Loopback, 0);
            Device.Start();
            Port = ((IPEndPoint)Device.LocalEndpoint).Port;
            int Naks = 0;
            Thread Answer = new Thread(() =>
            {
                using (TcpClient Client = Device.AcceptTcpClient())
                {
                    NetworkStream S = Client.GetStream();
                    S.ReadTimeout = 10000;
                    try
                    {
                        for (int b; (b = S.ReadByte()) >= 0; )
                        {
                            byte[] Reply = null;
                            if (b == '!') Reply = Encoding.ASCII.GetBytes("/EKT5CE308v1.2\r\n");
                            if (b == '1') Reply = new byte[] { 1, (byte)'P', (byte)'0', 2, (byte)'(', (byte)'1', (byte)')', 3, 0x55 };
                            if (b == 0x15) { Naks++; Reply = new byte[] { 1, (byte)'P', (byte)'0', 2, (byte)'(', (byte)'1', (byte)')', 3, 0x55 }; }
                            if (Reply != null) S.Write(Reply, 0, Reply.Length);
                        }
                    }
                    catch (IOException) { }
                }
            });
            Answer.IsBackground = true;
            Answer.Start();
            try
            {
                Start();
                Assert.Equal(cSetting.ERR_EXCHANGE, Run(2));
                Assert.Equal("Ошибка обмена по каналу связи", Dev.ErrorDescription);
                Assert.Equal(2, Naks);
            }
            finally
            {
                cSetting.FreeDll(cConst.DLL_COMM, cSetting.MAIN_DLL);
                Answer.Join(5000);
                Device.Stop();
            }
        }
    }
}
