using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using AdminTools;
using AdminTools.Stubs;
using Xunit;
using static AdminTools.Tests.MeterStandIn;

namespace AdminTools.Tests
{
    /// <summary>
    /// Хранилище (заглушка FileStorage, хост - cSetting.Storage*) и печать (TextPrint) из главного окна: cMain.ExecuteRequest
    /// читает значения из заглушки счётчика (11, 16, 19 с 20, 23), пишет их в хранилище (14, 18, 22, 25), модель очищается,
    /// значения читаются обратно из хранилища (13, 17, 21) и сравниваются с прочитанными из счётчика; 15 печатает конфигурацию в файл
    /// </summary>
    public class StorageTests : IDisposable
    {
        private readonly MeterStandIn Meter = new MeterStandIn("meter-st-");
        private Form Host;

        /// <summary>
        /// Taken once per test class, so the archive dates and request intervals agree even if a
        /// run crosses midnight.
        /// </summary>
        private static readonly DateTime T = DateTime.Today;

        private static string Root { get { return Path.Combine(cMain.PROG_FOLDER, FileStorage.FOLDER); } }
        private static string Printed { get { return Path.Combine(cMain.PROG_FOLDER, TextPrint.FOLDER); } }

        public void Dispose()
        {
            cSetting.FreeDll(cConst.DLL_STORAGE, cSetting.MAIN_DLL);
            // -1 leaves no active storage, so the next test's ChangeActiveStorage starts from
            // none.
            cGroup.ActiveModule.StorageID = -1;
            if (Host != null) Host.Close();
            cMain.ParentControl = null;
            Meter.Dispose();
            Clean();
        }

        private static void Clean()
        {
            foreach (string Folder in new[] { Root, Printed })
                if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
        }

        #region Счётчик, хранилище и запросы
        /// <summary>
        /// Счётчик с копией meter.txt и дописанными строками Added; программа: прибор ce308 в сети, отмеченный, протокол IEC61107 и
        /// канал TcpChannel (справочники) - протокол и канал прибора; хранилище FileStorage, активированное, как его активирует
        /// справочник хранилищ (frmDirectory.Activate); сеанс открыт запросом программы
        /// </summary>
        private void Start(params string[] Added)
        {
            // Stale storage or print files from another test would break the Single() lookups.
            Clean();
            Meter.Start(new string[0], Added);
            (int P, int C) = Meter.AddDevice("IEC61107", "777777", true);
            Dev.ProtocolID = P;
            Dev.CommChanID = C;
            cMain.DeviceDesc.UniqueKey = Dev.UniqueKey;
            Host = new Form();
            Host.Show();
            cMain.ParentControl = Host;
            Assert.True(cGroup.AddNewDirectoryItem(2, FileStorage.NAME, "Архив", "Файлы", new byte[0]));
            int ID = cGroup.Network.Storage.Last().ID;
            // The new and the previous storage ID are passed before the module's StorageID is
            // updated.
            Assert.Equal(0, cMain.ChangeActiveStorage(ID, cGroup.ActiveModule.StorageID).Code);
            cGroup.ActiveModule.StorageID = ID;
            Request(2);
            Assert.Equal((byte)1, (byte)Dev.SessionState);
        }

        /// <summary>Запрос ReqType главного окна (cMain.ExecuteRequest); он выполнен, окна сообщения не было</summary>
        private static void Request(int ReqType)
        {
            // Reset so the REQ_OK_CAP check reflects only this request.
            Dev.ErrorDescription = "";
            int Result = Dialog.Execute(ReqType, out string Shown);
            // The message text and error description are included only to explain a failure.
            Assert.True(Result == 0 && Shown == null, ReqType + ": " + Result + " " + Shown + " " + Dev.ErrorDescription);
            Assert.Equal(cConst.REQ_OK_CAP, Dev.ErrorDescription);
        }

        /// <summary>Файл вида Kind хранилища (строки "ключ=значение")</summary>
        private static string[] Stored(string Kind)
        {
            // Single() fails unless exactly one file of this kind exists anywhere under Root.
            // Start clears Root so only this test's files count.
            return File.ReadAllLines(Directory.GetFiles(Root, Kind + ".txt", SearchOption.AllDirectories).Single(), Encoding.Unicode);
        }
        #endregion

        #region Конфигурация
        private static int[] P(int Group, int Param) { return new[] { Group, Param }; }

        /// <summary>
        /// Запрос ReqType конфигурации ID с отмеченными параметрами Params: модель - новая (Empty) или та, что оставил прошлый запрос;
        /// результат - значения параметров ("группа,параметр,значение"), каждый параметр выполнен
        /// </summary>
        private static Dictionary<string, string> Config(int ReqType, int ID, bool Empty, params int[][] Params)
        {
            // Without Empty the model keeps the previous request's selection and values, which is
            // how request 14 writes what request 11 read.
            if (Empty) Assert.Equal(0, cMain.LoadConfigStruct(0, ID));
            Assert.Equal(ID, cMain.Config.ID);
            foreach (int[] p in Params) cMain.Config.Group[p[0]].Parameter[p[1]].State = 1;
            Request(ReqType);
            // The request leaves its result in the file, not in the in-memory model.
            cMain.LoadConfigFromFile(0, Dev.UniqueKey);                //модель страницы конфигурации после запроса
            Dictionary<string, string> r = new Dictionary<string, string>();
            foreach (int[] p in Params)
            {
                // 2 means the parameter was executed. 1, set above, only marks it for the request.
                Assert.Equal(2, cMain.Config.Group[p[0]].Parameter[p[1]].State);
                // Every value of a parameter is keyed by group, parameter and value index, so
                // multi-value parameters compare element by element.
                for (int v = 0; v < cMain.Config.Group[p[0]].Parameter[p[1]].Value.Length; v++)
                    r[p[0] + "," + p[1] + "," + v] = cMain.Config.Group[p[0]].Parameter[p[1]].Value[v].Value;
            }
            return r;
        }

        [Fact]
        public void ConfigurationReadFromTheMeterIsWrittenToTheStorageAndReadBack()
        {
            Start();
            //CMigLimItem (21): дробное, шестнадцатеричное; CJKIItem (9): целые, флажки входов; CActiveItem (34): список, дата;
            //CCENItem (35): дробные с делителем; CControlGenItem (37): списки MDENR
            var Items = new[] {
                new { ID = 21, Params = new[] { P(0, 0), P(0, 1) } }, new { ID = 9, Params = new[] { P(0, 0), P(1, 0), P(2, 0), P(3, 0) } },
                new { ID = 34, Params = new[] { P(0, 0) } }, new { ID = 35, Params = new[] { P(0, 0), P(0, 2), P(1, 1) } },
                new { ID = 37, Params = new[] { P(2, 0), P(2, 1), P(2, 6) } } };
            foreach (var i in Items)
            {
                Dictionary<string, string> Read = Config(11, i.ID, true, i.Params);
                // An empty value would make the round-trip comparison below prove nothing.
                Assert.DoesNotContain("", Read.Values);
                Config(14, i.ID, false, i.Params);                     //в хранилище: значения, прочитанные из счётчика
                Dictionary<string, string> Back = Config(13, i.ID, true, i.Params);
                Assert.Equal(Read.OrderBy(v => v.Key), Back.OrderBy(v => v.Key));
            }
            Dictionary<string, string> r = Config(13, 21, true, P(0, 0), P(0, 1));
            // The storage returns the fraction with a comma separator and three decimals.
            Assert.Equal(("15,000", "30"), (r["0,0,0"], r["0,1,0"]));
            Assert.Contains(Stored("device"), l => l == "SerialNumber=" + Dev.SerialNumber);
        }

        [Fact]
        public void PrintWritesTheConfigurationReadFromTheMeterToAFile()
        {
            Start();
            Config(11, 21, true, P(0, 0), P(0, 1));
            Config(15, 21, false, P(0, 0), P(0, 1));
            //запрос 15: сведения о приборе и значения, прочитанные из счётчика (LIMMP 15,000, TIMMP 1E), - в файле PRINT\<прибор>_<дата>.txt
            string[] Text = File.ReadAllLines(Directory.GetFiles(Printed, "*.txt").Single());
            Assert.StartsWith("Устройство: ce308, версия ", Text[0]);
            Assert.Contains("Заводской номер: " + Dev.SerialNumber, Text);
            Assert.Contains("Конфигурация 21, группа 0, параметр 0, значение 0: 15", Text);
            Assert.Contains("Конфигурация 21, группа 0, параметр 1, значение 0: 30", Text);
        }
        #endregion

        #region Состояние
        /// <summary>Запрос ReqType состояния ID, все параметры отмечены; модель - новая (Empty) или та, что оставил прошлый запрос</summary>
        private static string[][][] State(int ReqType, int ID, bool Empty)
        {
            if (Empty) Assert.Equal(0, cMain.LoadStateStruct(0, ID));
            Assert.Equal(ID, cMain.State.ID);
            foreach (cMain.STATE_GROUP g in cMain.State.Group)
                for (int p = 0; p < g.Parameter.Length; p++) g.Parameter[p].Checked = true;
            Request(ReqType);
            cMain.LoadStateFromFile(0, Dev.UniqueKey);
            return cMain.State.Group.Select(g => g.Parameter.Select(p => p.Value.Select(v => v.Value).ToArray()).ToArray()).ToArray();
        }

        [Fact]
        public void StateReadFromTheMeterIsWrittenToTheStorageAndReadBack()
        {
            Start("STAT_=0000000000000005", "JRN1D=(07.12.26,03:40:51,3,03,0000000C)", "RELAY=(1)(2)");
            //слово состояния (0), электронные пломбы (2), реле (10), время и конец лимита (11); пустые значения (счётчики 6) запрос 18 не пишет
            foreach (int ID in new[] { 0, 2, 10, 11 })
            {
                string[][][] Read = State(16, ID, true);
                // At least one non-empty value is required so the round trip is not trivially
                // equal.
                Assert.Contains(Read.SelectMany(g => g).SelectMany(p => p), v => v != "");
                State(18, ID, false);
                Assert.Equal(Read, State(17, ID, true));
            }
            // Group 0, parameter 1 of state 2 comes back as the '+'/'-' pattern and a second
            // value.
            Assert.Equal(new[] { "++--", "12" }, State(17, 2, true)[0][1]);
        }
        #endregion

        #region Данные
        /// <summary>
        /// A fixed culture keeps the meter's date text the same on any machine locale.
        /// </summary>
        private static string D(DateTime d) { return d.ToString("dd.MM.yy", CultureInfo.InvariantCulture); }

        /// <summary>Суточный архив энергии счётчика за трое суток до сегодняшних (сумма, T1, T2, T3, T4)</summary>
        private static string[] Days()
        {
            // Dates are listed newest first, matching the EMD entries added below.
            List<string> l = new List<string> { "LST01=(" + D(T.AddDays(-1)) + ")(" + D(T.AddDays(-2)) + ")(" + D(T.AddDays(-3)) + ")" };
            // For d = 1 this gives "EMD(<yesterday>)=(11.25)(8.00)(3.25)(0.00)(0.00)".
            for (int d = 1; d <= 3; d++) l.Add("EMD(" + D(T.AddDays(-d)) + ")=(" + (10 + d) + ".25)(" + (7 + d) + ".00)(3.25)(0.00)(0.00)");
            return l.ToArray();
        }

        private static string DataFile(int DataID)
        {
            // The path is built with '\' and then converted to the platform separator.
            return (cMain.TMP_FOLDER + cGroup.ActiveModule.ModuleName + "\\" + cMain.CreateHashString(Dev.UniqueKey + "D" + DataID) + ".dss").Replace('\\', Path.DirectorySeparatorChar);
        }

        /// <summary>Новая модель данных DataID (файл значений удалён) со всеми показателями и тарифами за интервал Start..End</summary>
        private static void SelectData(int DataID, DateTime Start, DateTime End)
        {
            // The old file is deleted so DataValues reads only this request's records.
            if (File.Exists(DataFile(DataID))) File.Delete(DataFile(DataID));
            Assert.Equal(0, cMain.LoadDataStruct(0, DataID));
            for (int i = 0; i < cMain.Data.MCCount; i++) cMain.Data.MC[i].Checked = true;
            for (int i = 0; i < cMain.Data.TariffCount; i++) cMain.Data.Tariff[i].Checked = true;
            cMain.Data.ExecuteType = 0;
            cMain.Data.StartDT = Start;
            cMain.Data.EndDT = End;
        }

        /// <summary>
        /// Записи файла значений данных DataID: показатель, тариф, время периода (Date - время значения), значение, состояние
        /// </summary>
        private static unsafe List<(int MC, int Tariff, DateTime DT, double Value, int State)> DataValues(int DataID, bool Date = false)
        {
            byte[] b = File.ReadAllBytes(DataFile(DataID));
            List<(int, int, DateTime, double, int)> Res = new List<(int, int, DateTime, double, int)>();
            fixed (byte* p = b)
                for (int i = 0; i < b.Length / sizeof(cSetting.FILE_DATA); i++)
                {
                    cSetting.FILE_DATA d = ((cSetting.FILE_DATA*)p)[i];
                    Res.Add((d.MCID, d.TariffID, Date ? new DateTime(d.DYear, d.DMonth, d.DDay, d.DHour, d.DMin, d.DSec) : new DateTime(d.CYear, d.CMonth, d.CDay, d.CHour, d.CMin, d.CSec), d.Value, d.State));
                }
            // Sorting by indicator, tariff and time makes comparisons independent of record order
            // in the file.
            return Res.OrderBy(r => r.Item1).ThenBy(r => r.Item2).ThenBy(r => r.Item3).ToList();
        }

        [Fact]
        public void DataReadFromTheMeterIsWrittenToTheStorageAndReadBack()
        {
            Start(Days());
            //суточный архив (10) за четверо суток; текущая энергия (5, период 6) и средняя мощность (21, тип значений 7, настройки - из
            //счётчика): их программа спрашивает с текущим временем, хранилище отвечает значением и временем, когда его прочитали из счётчика
            var Items = new[] {
                new { ID = 10, Start = T.AddDays(-4), End = T, Count = 9, Current = false }, new { ID = 5, Start = T, End = T, Count = 3, Current = true },
                new { ID = 21, Start = T, End = T, Count = 1, Current = true } };
            foreach (var i in Items)
            {
                SelectData(i.ID, i.Start, i.End);
                Request(19);
                var Read = DataValues(i.ID);
                Assert.Equal(i.Count, Read.Count);
                Assert.All(Read, r => Assert.Equal(0, r.State));
                Request(22);
                // The model is rebuilt and its file deleted, so values can only come back from
                // storage.
                SelectData(i.ID, i.Start, i.End);                     //модель очищена, файла значений нет
                // Times have one-second resolution. Waiting over a second makes request 21's
                // current time differ from the stored read time, so the comparison below can tell
                // them apart.
                Thread.Sleep(1100);                                   //текущее время запроса 21 - не то, что у записей хранилища
                Request(21);
                // For current values the period time is the request time, so the value time (Date)
                // is compared instead. Archive data compares period times.
                Assert.Equal(Read, DataValues(i.ID, i.Current));
            }
            // Only the key prefix and the start of the value are checked.
            Assert.Contains(Stored("data"), l => l.StartsWith("10;0;1;" + T.AddDays(-1).ToString("yyyy-MM-dd") + " 00:00:00=0;9"));
            Assert.Contains(Stored("datainfo"), l => l.StartsWith("21=7;"));
        }
        #endregion

        #region Журналы
        /// <summary>События файла журнала JournalID, который пишет cMain.ExecuteJournal: источник, время, значения</summary>
        private static List<(int Source, string DT, string Values)> JournalFile(int JournalID)
        {
            string[] L = File.ReadAllLines(cMain.TMP_FOLDER + "ce308\\" + cMain.CreateHashString(Dev.UniqueKey + "J" + JournalID) + ".dss");
            List<(int, string, string)> Events = new List<(int, string, string)>();
            // Each event takes 3 + 2·n lines: source, time, value count n, then two lines per
            // value, of which the second holds the text. With n = 4 an event spans 11 lines, so
            // the next one starts at p + 11.
            for (int p = 0; p < L.Length; p += 3 + 2 * int.Parse(L[p + 2]))
                Events.Add((int.Parse(L[p]), L[p + 1], string.Join(" ", Enumerable.Range(0, int.Parse(L[p + 2])).Select(k => L[p + 4 + 2 * k]))));
            return Events;
        }

        /// <summary>Значение события из записи хранилища "VType;байты (hex)" по типу просмотрщика значения журнала</summary>
        private static string EventValue(int ValueID, string Stored)
        {
            string Hex = Stored.Substring(Stored.IndexOf(';') + 1);
            // Two hex characters per byte; an odd trailing character is dropped.
            byte[] b = Enumerable.Range(0, Hex.Length / 2).Select(k => Convert.ToByte(Hex.Substring(k * 2, 2), 16)).ToArray();
            switch (cMain.Journal.EventValue[ValueID].ViewerType)
            {
                case 0: return BitConverter.ToInt64(b, 0).ToString();
                case 2: return Encoding.Unicode.GetString(b).TrimEnd('\0');
                // Each byte becomes '+' if nonzero and '-' if zero, so bytes 01 01 00 00 give
                // "++--".
                case 4: return new string(b.Select(x => x == 0 ? '-' : '+').ToArray());
                default: return Hex;
            }
        }

        [Fact]
        public void JournalReadFromTheMeterIsWrittenToTheStorage()
        {
            Start();
            //журнал записи (69): источники 0 (JRN01) и 2 (JRN03) за 1-9 декабря 2026 - три события по четыре значения
            Assert.Equal(0, cMain.LoadJournalStruct(0, 69));
            // Only sources with ID 0 and 2 are selected. All others are cleared explicitly.
            for (int i = 0; i < cMain.Journal.Source.Length; i++) cMain.Journal.Source[i].Checked = cMain.Journal.Source[i].ID == 0 || cMain.Journal.Source[i].ID == 2;
            cMain.Journal.ExecuteType = 0;
            cMain.Journal.StartDT = new DateTime(2026, 12, 1);
            // The end includes the whole last day up to 23:59:59.
            cMain.Journal.EndDT = new DateTime(2026, 12, 9, 23, 59, 59);
            Request(23);
            var Read = JournalFile(69);
            Assert.Equal(3, Read.Count);

            //запрос 25: события - в журнале хранилища, "журнал;номер источника;время;значение=VType;байты"
            Request(25);
            // The split limit of 5 keeps "VType;bytes" as one last field for EventValue. f[1] is
            // an index into Source, not the source ID.
            var Written = Stored("journal").Select(l => l.Split(new[] { ';', '=' }, 5))
                .GroupBy(f => (Source: cMain.Journal.Source[int.Parse(f[1])].ID, DT: f[2]))
                .Select(g => (g.Key.Source, DateTime.ParseExact(g.Key.DT, "yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture).ToString("dd.MM.yyyy HH:mm:ss"),
                    string.Join(" ", g.OrderBy(f => int.Parse(f[3])).Select(f => EventValue(int.Parse(f[3]), f[4])))));
            Assert.All(Stored("journal"), l => Assert.StartsWith("69;", l));
            // Both sides are sorted because storage order need not match read order.
            Assert.Equal(Read.OrderBy(e => e.Source).ThenBy(e => e.DT), Written.OrderBy(e => e.Item1).ThenBy(e => e.Item2));

            //запрос 24: у программы нет чтения событий из хранилища (модуль хранилища только пишет их) - журнал пуст
            Request(24);
            // Request 24 rewrites the journal file with no events.
            Assert.Empty(JournalFile(69));
        }
        #endregion
    }
}
