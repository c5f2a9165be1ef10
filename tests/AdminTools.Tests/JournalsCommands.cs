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
    /// Журналы (запрос 23: cMain.ExecuteJournal -> DeviceGetJournalEvents, DeviceGetJournalEventDesc) и команды
    /// (запрос 10: cMain.ExecuteCommand -> DeviceExecuteCommand) модуля ce308 через cMain.ExecuteDeviceRequest
    /// против заглушки счётчика (stubs/meter, копия meter.txt во временной папке), как в MeterLinkTests
    /// </summary>
    public class JournalsCommandsTests : IDisposable
    {
        private readonly string Folder = Path.Combine(Path.GetTempPath(), "meter-" + Guid.NewGuid().ToString("N"));
        private readonly StringBuilder Log = new StringBuilder();
        private Process Meter;
        private int Port;

        private string State { get { return Path.Combine(Folder, "meter.txt"); } }

        /// <summary>Заглушка счётчика с копией meter.txt; Change: "ключ=значение" заменяет строку ключа или добавляется</summary>
        private void StartMeter(params string[] Change)
        {
            string Dir = Path.Combine(Path.GetDirectoryName(typeof(JournalsCommandsTests).Assembly.Location), "meter");
            List<string> Lines = File.ReadAllLines(Path.Combine(Dir, "meter.txt")).ToList();
            foreach (string c in Change)
            {
                int i = Lines.FindIndex(l => l.StartsWith(c.Split('=')[0] + "="));
                if (i >= 0) Lines[i] = c; else Lines.Add(c);
            }
            Directory.CreateDirectory(Folder);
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

        private bool Logged(string Text)
        {
            lock (Log) return Log.ToString().Contains(Text);
        }

        /// <summary>Значение ключа в состоянии счётчика (что он сохранил)</summary>
        private string Stored(string Key)
        {
            return File.ReadAllLines(State).Last(l => l.StartsWith(Key + "=")).Substring(Key.Length + 1);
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
            cMain.JournalStructInit();
            cMain.CommandStructInit();
            if (Meter != null && !Meter.HasExited)
            {
                Meter.Kill();
                Meter.WaitForExit(5000);
            }
            if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
        }

        /// <summary>Программа: прибор ce308 в сети, протокол IEC61107 и канал TcpChannel на порт счётчика, сеанс открыт (запрос 2)</summary>
        private void Start()
        {
            Fresh.Start();
            int Module = Array.FindIndex(cSetting.DeviceDllList, m => m.ModuleName == "ce308");
            Assert.True(cMain.ChangeActiveDevice(Module, cGroup.ActiveModule.ModuleIdx));
            cGroup.ActiveModule.VersionIdx = 0;
            Assert.True(cGroup.AddNewObject("ТП-1"));
            Assert.True(cGroup.AddNewDevice(cGroup.Network.Objects.Length - 1, "ce308", cSetting.DeviceDllList[Module].Device[0].Desc, "Счётчик"));
            Dev.UseSessionParam = true;
            Dev.UserPass = "777777";
            Assert.True(cGroup.AddNewDirectoryItem(0, "IEC61107", "Протокол счётчика", "IEC61107", new byte[0]));
            Assert.True(cGroup.AddNewDirectoryItem(1, TcpChannel.NAME, "Счётчик на стенде", "TCP", Encoding.ASCII.GetBytes("127.0.0.1:" + Port)));
            int P = cGroup.Network.Protocol.Last().ID, C = cGroup.Network.CommChan.Last().ID;
            Assert.Equal(0, cMain.ChangeActiveProtocol(P, -1).Code);
            Assert.Equal(0, cMain.ChangeActiveCommChan(C, -1).Code);
            Assert.Equal(0, cSetting.SetProtocolAndCommChan(P, C, false));
            Assert.Equal(0, cSetting.SetConnection(cConst.CONNECTION_ACTIVATE, cConst.DLL_COMM, false, false, IntPtr.Zero));
            Assert.Equal(0, Run(2));
        }

        private static ref cGroup.DEVICE Dev
        {
            get { return ref cGroup.Network.Objects[cGroup.Network.Objects.Length - 1].Devices[0]; }
        }

        /// <summary>Запрос ReqType к прибору, как его выполняет ExecuteRequest</summary>
        private static int Run(int ReqType)
        {
            int Obj = cGroup.Network.Objects.Length - 1;
            cMain.DeviceDesc.UniqueKey = Dev.UniqueKey;
            cMain.DeviceDesc.Identifier = Dev.Identifier;
            cMain.DeviceDesc.SerialNumber = Dev.SerialNumber;
            cMain.DeviceDesc.VersionDesc = Dev.VersionDesc;
            cMain.DeviceDesc.SessionState = Dev.SessionState;
            cSetting.SESSION Session = new cSetting.SESSION();
            Session.dNetAddress = cGroup.Network.Objects[Obj].Address;
            Session.dAddress = Dev.Address;
            Session.Identifier = Marshal.StringToBSTR(Dev.Identifier);
            Session.UserName = Marshal.StringToBSTR(Dev.UserName);
            Session.UserPass = Marshal.StringToBSTR(Dev.UserPass);
            Session.TimeOut = Dev.SessionTimeOut;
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

        /// <summary>Событие из файла журнала, который пишет cMain.ExecuteJournal</summary>
        private class Ev
        {
            public int Source;
            public string DT;
            public string[] Values;
        }

        /// <summary>
        /// Чтение журнала JournalID (запрос 23) по источникам Sources: за интервал From..To, или на глубину Deep суток (From = null);
        /// события - из файла, который записал cMain.ExecuteJournal: источник, время, число значений, по каждому тип и значение
        /// </summary>
        private List<Ev> ReadJournal(int JournalID, int[] Sources, DateTime? From, DateTime To, ushort Deep = 0)
        {
            Assert.Equal(0, cMain.LoadJournalStruct(0, JournalID));
            for (int i = 0; i < cMain.Journal.Source.Length; i++)
                cMain.Journal.Source[i].Checked = Sources.Contains(cMain.Journal.Source[i].ID);
            if (From == null)
            {
                cMain.Journal.ExecuteType = 1;
                cMain.Journal.DeepPeriodType = (byte)cMain.DEEP_PERIOD_TYPE.DOTE_DAY;
                cMain.Journal.DeepPeriodCount = Deep;
                cMain.SetJournalIntervalFromDeep();
            }
            else
            {
                cMain.Journal.ExecuteType = 0;
                cMain.Journal.StartDT = From.Value;
                cMain.Journal.EndDT = To;
            }
            cMain.SaveJournalToFile(Dev.UniqueKey);
            Assert.Equal(0, Run(23));
            Assert.Equal(cConst.REQ_OK_CAP, Dev.ErrorDescription);

            string[] L = File.ReadAllLines(cMain.TMP_FOLDER + "ce308\\" + cMain.CreateHashString(Dev.UniqueKey + "J" + JournalID) + ".dss");
            List<Ev> Events = new List<Ev>();
            for (int p = 0; p < L.Length; )
            {
                Ev e = new Ev { Source = int.Parse(L[p]), DT = L[p + 1] };
                int n = int.Parse(L[p + 2]);
                e.Values = Enumerable.Range(0, n).Select(k => L[p + 4 + 2 * k]).ToArray();
                Events.Add(e);
                p += 3 + 2 * n;
            }
            return Events;
        }

        private static string MeterDT(DateTime dt)
        {
            return dt.ToString("dd.MM.yy,HH:mm:ss", CultureInfo.InvariantCulture);
        }

        [Fact]
        public void JournalsJRNOfTheMeterGiveTheRecordsOfTheIntervalOrDepthWithTheirDescriptions()
        {
            DateTime Hour = DateTime.Now.AddHours(-1), Days = DateTime.Now.AddDays(-3);
            Hour = Hour.AddTicks(-(Hour.Ticks % TimeSpan.TicksPerSecond));
            StartMeter("JRN1D=(" + MeterDT(Hour) + ",7,03,0000002A)(" + MeterDT(Days) + ",6,01,00000000)");
            Start();

            //журнал записи (69): источники 0 (JRN01, Journal_Write) и 2 (JRN03); номер, признаки (порт, доступ) - биты кода, текст - данные
            List<Ev> Events = ReadJournal(69, new[] { 0, 2 }, new DateTime(2026, 12, 1), new DateTime(2026, 12, 9, 23, 59, 59));
            Assert.Equal(new[] { "0 01.12.2026 09:02:41", "0 08.12.2026 10:15:00", "2 05.12.2026 11:20:00" }, Events.Select(e => e.Source + " " + e.DT));
            Assert.Equal(new[] { "2", "+-----", "----", "00000000" }, Events[0].Values);
            Assert.Equal(new[] { "1", "--+---", "----", "0000001E" }, Events[2].Values);
            Assert.True(Logged("R1 JRN01()"));

            //другой интервал: нет записей
            Assert.Empty(ReadJournal(69, new[] { 0, 2 }, new DateTime(2026, 1, 1), new DateTime(2026, 1, 2)));

            //электропитание (50): источник 0x39 (JRN1D) на глубину 1 сутки - только запись последнего часа
            Events = ReadJournal(50, new[] { 0x39 }, null, DateTime.Now, 1);
            Assert.Single(Events);
            Assert.Equal(Hour.ToString("dd.MM.yyyy HH:mm:ss"), Events[0].DT);
            Assert.Equal(new[] { "7", "++---", "42" }, Events[0].Values);
            Assert.Equal(2, ReadJournal(50, new[] { 0x39 }, null, DateTime.Now, 5).Count);

            //журнал, которого нет в счётчике (JRN05): событий нет
            Assert.Empty(ReadJournal(56, new[] { 1 }, new DateTime(2020, 1, 1), DateTime.Now));
        }

        [Fact]
        public void JournalsByObisCodeGiveTheRecordsOfTheIntervalWithTheirDescriptions()
        {
            StartMeter();
            Start();

            //коррекция времени (81, 0.0.99.98.1.255): код - число со знаком
            List<Ev> Events = ReadJournal(81, new[] { 81 }, new DateTime(2026, 12, 1), new DateTime(2026, 12, 10));
            Assert.Equal(new[] { "08.12.2026 10:00:00" }, Events.Select(e => e.DT));
            Assert.Equal(new[] { "-2" }, Events[0].Values);
            Assert.True(Logged("R1 0.0.99.98.1.255()"));

            //состояние (85, 0.0.99.98.5.255): два набора признаков - младший и старший байт кода
            Events = ReadJournal(85, new[] { 85 }, new DateTime(2026, 12, 1), new DateTime(2026, 12, 10));
            Assert.Equal(new[] { "+-------", "-+------" }, Single(Events).Values);

            //реле (89, 0.0.99.98.8.255): признаки - биты кода
            Events = ReadJournal(89, new[] { 89 }, new DateTime(2026, 12, 1), new DateTime(2026, 12, 10));
            Assert.Equal("+-+-", Single(Events).Values[0]);

            //отказ доступа (80, 0.0.99.98.0.255): интервал с одной записью из двух, затем пустой интервал
            Events = ReadJournal(80, new[] { 80 }, new DateTime(2026, 12, 5), new DateTime(2026, 12, 10));
            Assert.Equal(new[] { "09.12.2026 06:00:00" }, Events.Select(e => e.DT));
            Assert.Equal(cSetting.GetCaption(2, 0, 2466), Events[0].Values[0]);
            Assert.Empty(ReadJournal(80, new[] { 80 }, new DateTime(2026, 11, 1), new DateTime(2026, 11, 30)));
        }

        private static Ev Single(List<Ev> Events)
        {
            Assert.Single(Events);
            return Events[0];
        }

        /// <summary>Команда CommandID (запрос 10) со значениями редакторов Values</summary>
        private static int Command(int CommandID, params string[] Values)
        {
            Assert.Equal(0, cMain.LoadCommandStruct(0, CommandID));
            Assert.Equal(Values.Length, cMain.Command.Value.Length);
            for (int i = 0; i < Values.Length; i++) cMain.Command.Value[i].Value = Values[i];
            return Run(10);
        }

        [Fact]
        public void TariffSwitchCommandWritesTheTariffOfItsListItem()
        {
            StartMeter();
            Start();
            Assert.Equal("1", Stored("TRCUR"));
            Assert.Equal(0, Command(0, "0"));                    //пункт 0 редактора (3506) - значение 0
            Assert.Equal("0", Stored("TRCUR"));
            Assert.True(Logged("W1 TRCUR(0)"));
            Assert.Equal(0, Command(0, "1"));
            Assert.Equal("1", Stored("TRCUR"));
        }

        [Fact]
        public void MacCommandWritesTwelveHexDigitsAndRefusesOthers()
        {
            StartMeter();
            Start();
            Assert.Equal(0, Command(5, "a1b2c3d4e5f6"));
            Assert.Equal("A1B2C3D4E5F6", Stored("MAC__"));
            Assert.True(Logged("W1 MAC__(A1B2C3D4E5F6)"));

            Assert.Equal(cSetting.ERR_DEVICE, Command(5, "A1B2C3D4E5FZ"));
            Assert.Contains("A1B2C3D4E5FZ", Dev.ErrorDescription);
            Assert.Equal("A1B2C3D4E5F6", Stored("MAC__"));
        }

        [Fact]
        public void SerialNumberCommandWritesTheNumberThatTheSearchThenReads()
        {
            StartMeter();
            Start();
            Assert.Equal(0, Command(10, "123456789012"));
            Assert.Equal("123456789012", Stored("SNUMB"));
            Assert.Equal(0, Run(1));                             //поиск читает SNUMB()
            Assert.Equal("123456789012", Dev.SerialNumber);

            Assert.Equal(cSetting.ERR_DEVICE, Command(10, "12(34)"));
            Assert.Equal("123456789012", Stored("SNUMB"));
        }

        [Fact]
        public void RelayCommandsSwitchTheirRelay()
        {
            StartMeter();
            Start();
            Assert.Equal(0, Command(15, "+"));
            Assert.Equal("1", Stored("CMDCT"));
            Assert.Equal(0, Command(16, "+"));
            Assert.Equal("2", Stored("CMDCT"));
            Assert.True(Logged("W1 CMDCT(2)"));
        }
    }
}
