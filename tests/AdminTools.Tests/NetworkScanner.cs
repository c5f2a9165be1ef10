using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using AdminTools;
using Xunit;

namespace AdminTools.Tests
{
    /// <summary>
    /// Сканер сети WM-RNet: SNReader с модулем модема (заглушка CE831wmrnet) и заглушками счётчиков за модулями сети,
    /// файл Excel сканирования и его чтение ExcelParse
    /// </summary>
    public class NetworkScannerTests : IDisposable
    {
        /// <summary>
        /// Each meter runs as its own process, on its own port and with its own copy of meter.txt.
        /// </summary>
        private readonly MeterStandIn Ce303 = new MeterStandIn(), Ce208 = new MeterStandIn();
        /// <summary>
        /// Each test instance gets its own settings folder, which Dispose deletes.
        /// </summary>
        private readonly string Settings = Path.Combine(Path.GetTempPath(), "scanwrm-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Ce303.Dispose();
            Ce208.Dispose();
            if (Directory.Exists(Settings)) Directory.Delete(Settings, true);
        }

        private static object Call(object Target, string Name, params object[] Args)
        {
            // Non-public members are included. A wrong name makes GetMethod return null, and the
            // call then throws NullReferenceException.
            return Target.GetType().GetMethod(Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(Target, Args);
        }

        private static object Get(object Target, string Name)
        {
            return Target.GetType().GetProperty(Name).GetValue(Target);
        }

        private static Type Scan(string Name)
        {
            // The scanner types are looked up by name in the program assembly. A wrong name gives
            // null.
            return typeof(cMain).Assembly.GetType("ScanWRMNet." + Name);
        }

        /// <summary>SNReader запущенной программы, как его загружает ScanWRMUserControl.LoadDLL: модуль модема из папки каналов связи, настройки из Settings</summary>
        private object Reader()
        {
            Fresh.Start();
            object Reader = Activator.CreateInstance(Scan("SNReader"), true);
            // Both folders must be set before Init, which loads the modem module and reads the
            // settings.
            Scan("SNReader").GetProperty("ProtocolsDir").SetValue(Reader, cMain.PROG_FOLDER + "\\COMM");
            Scan("SNReader").GetProperty("SettingsDir").SetValue(Reader, Settings);
            Call(Reader, "Init");
            return Reader;
        }

        [Fact]
        public void ScanOfTheModemNetworkGivesSerialNumbersAndMeterTypesAndNoAnswerForAModuleWithoutMeter()
        {
            Ce303.Start();
            // The second meter reports as a CE208 with its own address and serial number.
            Ce208.Start("model=CE208", "dlt645.address=000000000202", "DI.04.00.04.02=000000054321");
            TcpListener Free = new TcpListener(IPAddress.Loopback, 0);
            Free.Start();
            // This port is released and nobody listens on it, so the module 000000000303 never
            // answers.
            int Silent = ((IPEndPoint)Free.LocalEndpoint).Port;
            Free.Stop();
            //радиосеть модема и настройки протокола - файлы, которые сканер сохраняет (SaveSetting, SaveProtSett)
            Directory.CreateDirectory(Settings);
            // Every entry maps a module ID to a meter endpoint. A1B2 points at a working meter but
            // is not 12 digits, so it must be dropped.
            File.WriteAllText(Path.Combine(Settings, "CE831wmrnet_dll.dss"), "000000000101=127.0.0.1:" + Ce303.Port
                + ";000000000202=127.0.0.1:" + Ce208.Port + ";000000000303=127.0.0.1:" + Silent + ";A1B2=127.0.0.1:" + Ce303.Port);
            // The first line becomes Exchange.Time, which is asserted to be 1000.
            File.WriteAllText(Path.Combine(Settings, "scanWRM_dll.dss"), "1000\n1\n");

            object Reader = this.Reader();
            Assert.Equal(1000, Scan("Exchange").GetField("Time").GetValue(null));
            Assert.Equal("", Call(Reader, "GetNetConfig"));
            IList IDs = (IList)Scan("SNReader").GetField("IDs").GetValue(Reader);
            Assert.Equal(3, IDs.Count);                 //идентификатор не из 12 цифр - не счётчик

            string[] Result = new string[3];
            for (int i = 0; i < 3; i++)
            {
                object Info = Call(Reader, "GetSerialNumber", Get(IDs[i], "ID"));
                // Each field is joined with a single space, so empty SN and MeterType values leave
                // runs of spaces.
                Result[i] = Get(Info, "ID") + " " + Get(Info, "SN") + " " + Get(Info, "MeterType") + " " + Get(Info, "State");
            }
            ((IDisposable)Reader).Dispose();
            // The silent module has empty SN and type, which gives three spaces before its state
            // text.
            Assert.Equal(new[] { "000000000101 009876543210 CE303 OK", "000000000202 000000054321 CE208 OK", "000000000303   Cчетчик не отвечает" }, Result);
        }

        [Fact]
        public void SavedScanFileGivesTheIdAndTypeOfASerialNumberBack()
        {
            string File = Path.Combine(Settings, "net.xlsx");
            object Reader = this.Reader();
            IList IDs = (IList)Scan("SNReader").GetField("IDs").GetValue(Reader);
            // The rows are put straight into IDs, so Save is tested without a scan.
            foreach (string[] Row in new[] { new[] { "000000000101", "009876543210", "CE303" }, new[] { "000000000202", "000000054321", "CE208" } })
            {
                object Info = Activator.CreateInstance(Scan("IDInfo"), true);
                Scan("IDInfo").GetProperty("ID").SetValue(Info, Row[0]);
                Scan("IDInfo").GetProperty("SN").SetValue(Info, Row[1]);
                Scan("IDInfo").GetProperty("MeterType").SetValue(Info, Row[2]);
                IDs.Add(Info);
            }
            Call(Reader, "Save", File, true);
            ((IDisposable)Reader).Dispose();

            excelparse.ExcelParse.SetPathFile(File);
            string Name = "000000054321";
            // Parity is an output. The expected values, 0 for the second row and 1 for the first,
            // come from the saved file.
            int Parity = -1;
            Assert.Equal(0u, excelparse.ExcelParse.GetIDbySerialNumber(ref Name, ref Parity));
            Assert.Equal(("000000000202", 0), (Name, Parity));
            Name = "009876543210";
            Assert.Equal(0u, excelparse.ExcelParse.GetIDbySerialNumber(ref Name, ref Parity));
            Assert.Equal(("000000000101", 1), (Name, Parity));
        }
    }
}
