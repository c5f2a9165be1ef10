using System;
using System.Collections.Generic;
using System.Diagnostics;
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
    /// Заглушка счётчика (stubs/meter, собрана для Mono в meter/ рядом с тестами), запущенная отдельным процессом на свободном
    /// порту с копией meter.txt во временной папке, и прибор ce308 программы, связанный с ней: сеть, протокол и канал, запросы,
    /// как их выполняет ExecuteRequest. Dispose - сброс общего (статического) состояния программы и остановка счётчика
    /// </summary>
    public sealed class MeterStandIn : IDisposable
    {
        /// <summary>Временная папка копии meter.txt</summary>
        public readonly string Folder;
        /// <summary>Порт счётчика (или другого устройства на стенде), на который программа настраивает канал TcpChannel</summary>
        public int Port;
        /// <summary>
        /// Both stdout and stderr of the meter go here. Output events arrive on other threads, so
        /// every read and write locks Log. The log is never cleared, so offsets from LogLength stay
        /// valid for the life of the instance.
        /// </summary>
        private readonly StringBuilder Log = new StringBuilder();
        private Process Meter;

        public MeterStandIn(string Prefix = "meter-")
        {
            Folder = Path.Combine(Path.GetTempPath(), Prefix + Guid.NewGuid().ToString("N"));
        }

        /// <summary>Состояние счётчика - копия meter.txt</summary>
        public string State { get { return Path.Combine(Folder, "meter.txt"); } }

        #region Счётчик
        /// <summary>Счётчик с копией meter.txt, изменённой Change (см. ниже)</summary>
        public void Start(params string[] Change)
        {
            Start(Change, Enumerable.Empty<string>());
        }

        /// <summary>
        /// Счётчик с копией meter.txt: Change - "ключ=значение" заменяет строку ключа (последнюю - его значение) или добавляется,
        /// "ключ" удаляет строки ключа; Added - строки, дописанные в конец копии (последняя строка ключа - его значение)
        /// </summary>
        public void Start(string[] Change, IEnumerable<string> Added)
        {
            // The meter build and its meter.txt are looked up in a meter folder beside the test
            // assembly.
            string Dir = Path.Combine(Path.GetDirectoryName(typeof(MeterStandIn).Assembly.Location), "meter");
            List<string> Lines = File.ReadAllLines(Path.Combine(Dir, "meter.txt")).ToList();
            foreach (string c in Change)
            {
                // The "=" is part of the key, so "model" never matches a line such as
                // "modelX=...". An entry without "=" is the whole string, and it gets "="
                // appended.
                string Key = c.Split('=')[0] + "=";
                // The meter takes the last line of a key as its value, so only the last line is
                // replaced and earlier duplicates stay.
                int i = Lines.FindLastIndex(l => l.StartsWith(Key));
                // An entry without "=" removes every line of that key; the index found above is
                // not used.
                if (!c.Contains("=")) Lines.RemoveAll(l => l.StartsWith(Key));
                else if (i >= 0) Lines[i] = c;
                else Lines.Add(c);
            }
            // Added lines go after all changes, so Change never touches them, and they win over
            // earlier lines of the same key.
            Lines.AddRange(Added);
            Directory.CreateDirectory(Folder);
            File.WriteAllLines(State, Lines);

            // Port 0 makes the OS pick a free loopback port. The listener is stopped so the meter
            // process can bind that port itself.
            TcpListener Free = new TcpListener(IPAddress.Loopback, 0);
            Free.Start();
            Port = ((IPEndPoint)Free.LocalEndpoint).Port;
            Free.Stop();
            string Exe = Path.Combine(Dir, "Meter.exe");
            // Under Mono the exe is run through mono with its path as the first argument.
            // Otherwise it is started directly.
            bool Mono = Type.GetType("Mono.Runtime") != null;
            Meter = new Process();
            // The meter takes the port and then the state path, which is quoted because the temp
            // path may contain spaces.
            Meter.StartInfo = new ProcessStartInfo(Mono ? "mono" : Exe, (Mono ? "\"" + Exe + "\" " : "") + Port + " \"" + State + "\"")
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, CreateNoWindow = true
            };
            ManualResetEvent Ready = new ManualResetEvent(false);
            DataReceivedEventHandler Output = (s, e) =>
            {
                // Null Data marks the end of the stream.
                if (e.Data == null) return;
                lock (Log) Log.AppendLine(e.Data);
                // Start waits only for a line beginning with "listening", whichever stream it
                // comes from.
                if (e.Data.StartsWith("listening")) Ready.Set();
            };
            Meter.OutputDataReceived += Output;
            Meter.ErrorDataReceived += Output;
            Meter.Start();
            Meter.BeginOutputReadLine();
            Meter.BeginErrorReadLine();
            // On timeout the failure message carries everything the meter printed so far.
            Assert.True(Ready.WaitOne(30000), "the meter did not start: " + Log);
        }

        /// <summary>Строка в выводе счётчика (он пишет каждый запрос и ответ) - уже есть</summary>
        public bool Logged(string Text)
        {
            lock (Log) return Log.ToString().Contains(Text);
        }

        /// <summary>Строка в выводе счётчика - есть или появляется за 2 секунды</summary>
        public void WaitLog(string Text)
        {
            // 40 polls of 50 ms give the 2 seconds.
            for (int i = 0; i < 40 && !Logged(Text); i++) Thread.Sleep(50);
            // The lock is re-entrant, so Logged can run inside it, and the message shows the same
            // log that was checked.
            lock (Log) Assert.True(Logged(Text), "'" + Text + "' not in the meter's log:\n" + Log);
        }

        /// <summary>Длина вывода счётчика (начало для LogSince)</summary>
        public int LogLength
        {
            get { lock (Log) return Log.Length; }
        }

        /// <summary>Вывод счётчика от Start (значения LogLength)</summary>
        public string LogSince(int Start)
        {
            lock (Log) return Log.ToString().Substring(Start);
        }

        /// <summary>Значение ключа в состоянии счётчика (что он сохранил)</summary>
        public string Stored(string Key)
        {
            // The last line of the key is taken, as the meter reads it. This throws if the key has
            // no line at all.
            return File.ReadAllLines(State).Last(l => l.StartsWith(Key + "=")).Substring(Key.Length + 1);
        }

        /// <summary>Сброс общего состояния программы и остановка счётчика; после этого счётчик можно запустить снова</summary>
        public void Dispose()
        {
            // Reset runs first and always, even when Start was never called, because the program
            // state is static and shared between tests.
            Reset();
            // Meter is null when Start was never called.
            if (Meter != null && !Meter.HasExited)
            {
                Meter.Kill();
                // The wait lets the process release meter.txt before its folder is deleted.
                Meter.WaitForExit(5000);
            }
            if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
        }
        #endregion

        #region Программа
        /// <summary>Общее состояние программы после теста: протокол, канал и прибор не выбраны, модели прибора и разделов сброшены</summary>
        public static void Reset()
        {
            cMain.CheckCount = 0;
            cSetting.FreeDll(cConst.DLL_COMM, cSetting.MAIN_DLL);
            cSetting.FreeDll(cConst.DLL_PROTOCOL, cSetting.MAIN_DLL);
            cGroup.ActiveModule.ProtocolID = -1;
            cGroup.ActiveModule.CommChanID = -1;
            cGroup.ActiveModule.SettingSet = false;
            // No device is active after this, and then the device, journal and command models are
            // reinitialised.
            cMain.ChangeActiveDevice(cConst.NOTHING, cGroup.ActiveModule.ModuleIdx);
            cMain.DeviceStructInit();
            cMain.ClearDeviceParameters();
            cMain.JournalStructInit();
            cMain.CommandStructInit();
        }

        /// <summary>
        /// Программа: прибор ce308 в объекте сети (Checked - отмеченный) с паролем сеанса UserPass, протокол Protocol и канал
        /// TcpChannel на порт Port (справочники сети); результат - номера протокола и канала в справочниках
        /// </summary>
        public (int Protocol, int CommChan) AddDevice(string Protocol = "IEC61107", string UserPass = "777777", bool Checked = false)
        {
            Fresh.Start();
            int Module = Array.FindIndex(cSetting.DeviceDllList, m => m.ModuleName == "ce308");
            // Module is -1 when no ce308 module is loaded.
            Assert.True(cMain.ChangeActiveDevice(Module, cGroup.ActiveModule.ModuleIdx));
            cGroup.ActiveModule.VersionIdx = 0;
            Assert.True(cGroup.AddNewObject("ТП-1"));
            // The device goes into the object just added, the last in the network, as device 0.
            // This is why Dev and Run use the last object.
            Assert.True(cGroup.AddNewDevice(cGroup.Network.Objects.Length - 1, "ce308", cSetting.DeviceDllList[Module].Device[0].Desc, "Счётчик"));
            Dev.UseSessionParam = true;
            Dev.UserPass = UserPass;
            if (Checked) Assert.True(cGroup.SetDeviceChecked(cGroup.Network.Objects.Length - 1, 0, true));
            // The protocol DLL has to be present and visible before it can be added to the
            // directory.
            Assert.Contains(cSetting.ProtocolDllList, d => d.Visible && d.DllPath.EndsWith(Protocol + ".dll"));
            Assert.True(cGroup.AddNewDirectoryItem(0, Protocol, "Протокол счётчика", Protocol, new byte[0]));
            Assert.True(cGroup.AddNewDirectoryItem(1, TcpChannel.NAME, "Счётчик на стенде", "TCP", Encoding.ASCII.GetBytes("127.0.0.1:" + Port)));
            // The IDs of the items just added are the last entries of each directory.
            return (cGroup.Network.Protocol.Last().ID, cGroup.Network.CommChan.Last().ID);
        }

        /// <summary>
        /// Программа (AddDevice): протокол и канал выбраны и переданы модулю устройств, как их выбирает ExecuteRequest,
        /// канал подключён
        /// </summary>
        public void Connect(string Protocol = "IEC61107", string UserPass = "777777", bool Checked = false)
        {
            (int P, int C) = AddDevice(Protocol, UserPass, Checked);
            // A code of 0 means success. The order is: make the protocol active, then the channel,
            // then hand both to the device module, then activate the connection.
            Assert.Equal(0, cMain.ChangeActiveProtocol(P, -1).Code);
            Assert.Equal(0, cMain.ChangeActiveCommChan(C, -1).Code);
            Assert.Equal(0, cSetting.SetProtocolAndCommChan(P, C, false));
            Assert.Equal(0, cSetting.SetConnection(cConst.CONNECTION_ACTIVATE, cConst.DLL_COMM, false, false, IntPtr.Zero));
        }

        /// <summary>Счётчик с копией meter.txt, изменённой Change, программа, связанная с ним (Connect), и открытый сеанс (запрос 2)</summary>
        public void Open(params string[] Change)
        {
            Start(Change);
            Connect();
            // Request 2 opens the session on the meter.
            Assert.Equal(0, Run(2));
        }

        /// <summary>Прибор сети</summary>
        public static ref cGroup.DEVICE Dev
        {
            // The ref return lets assignments through Dev, such as UserPass, change the device
            // stored in the network.
            get { return ref cGroup.Network.Objects[cGroup.Network.Objects.Length - 1].Devices[0]; }
        }

        /// <summary>Запрос ReqType к прибору, как его выполняет ExecuteRequest: сессия из параметров прибора, связь канала с устройством</summary>
        public static int Run(int ReqType)
        {
            int Obj = cGroup.Network.Objects.Length - 1;
            // The device description is copied into cMain.DeviceDesc before the request, because
            // the request works from it.
            cMain.DeviceDesc.UniqueKey = Dev.UniqueKey;
            cMain.DeviceDesc.Identifier = Dev.Identifier;
            cMain.DeviceDesc.SerialNumber = Dev.SerialNumber;
            cMain.DeviceDesc.VersionDesc = Dev.VersionDesc;
            cMain.DeviceDesc.SessionState = Dev.SessionState;
            cSetting.SESSION Session = NewSession();
            try
            {
                // The device link is set up with 1 and taken down with 0 after the request. The
                // disconnect result is ignored, and the disconnect is skipped if the request
                // throws.
                Assert.Equal(0, cSetting.CommConnectToDevice(1, Session, IntPtr.Zero));
                int Result = cMain.ExecuteDeviceRequest(ReqType, Session, Obj, 0, true, false);
                cSetting.CommConnectToDevice(0, Session, IntPtr.Zero);
                return Result;
            }
            finally
            {
                // The BSTRs allocated by NewSession are freed here even when an assert fails.
                Marshal.FreeBSTR(Session.Identifier);
                Marshal.FreeBSTR(Session.UserName);
                Marshal.FreeBSTR(Session.UserPass);
            }
        }

        /// <summary>Сессия прибора сети, как её составляет ExecuteRequest</summary>
        public static cSetting.SESSION NewSession()
        {
            cSetting.SESSION Session = new cSetting.SESSION();
            Session.dNetAddress = cGroup.Network.Objects[cGroup.Network.Objects.Length - 1].Address;
            Session.dAddress = Dev.Address;
            // These strings are unmanaged BSTRs that the caller must free with Marshal.FreeBSTR,
            // as Run does.
            Session.Identifier = Marshal.StringToBSTR(Dev.Identifier);
            Session.UserName = Marshal.StringToBSTR(Dev.UserName);
            Session.UserPass = Marshal.StringToBSTR(Dev.UserPass);
            Session.TimeOut = Dev.SessionTimeOut;
            return Session;
        }
        #endregion
    }
}
