using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using AdminTools;
using Xunit;
using static AdminTools.Tests.MeterStandIn;

namespace AdminTools.Tests
{
    /// <summary>
    /// Конфигурация модуля ce308 (v1.Sections.Config_v1): чтение (запрос 11) и запись (запрос 12) через cMain.ExecuteRequest
    /// -> cMain.ExecuteConfiguration -> DeviceExecuteValue (Action 0/1) -> обработчики параметров, против заглушки счётчика
    /// (MeterStandIn, копия meter.txt во временной папке); IEC 61107 для элементов ce308, DL/T 645 для элементов ce208
    /// </summary>
    public class ConfigurationTests : IDisposable
    {
        private readonly MeterStandIn Meter = new MeterStandIn();
        /// <summary>
        /// Window given to cMain.ParentControl; null until StartSession runs, so Dispose checks it
        /// before closing.
        /// </summary>
        private Form Host;

        /// <summary>
        /// Undoes StartSession in reverse: closes the window, detaches it from cMain, then disposes
        /// the meter. EveryGroupOfEveryItemIsReadFromTheMetersState calls it directly to end the
        /// IEC session before opening a DL/T 645 one.
        /// </summary>
        public void Dispose()
        {
            if (Host != null) Host.Close();
            cMain.ParentControl = null;
            Meter.Dispose();
        }

        /// <summary>
        /// Счётчик с копией meter.txt, изменённой Change; программа: прибор ce308 в сети, отмеченный, протокол Protocol и канал
        /// TcpChannel на порт счётчика (справочники) - протокол и канал прибора; сеанс открыт запросом программы
        /// </summary>
        private void StartSession(string Protocol, string UserPass, string[] Change)
        {
            // Change entries are "key=value" overrides of meter.txt, e.g. "WEN01=05". They are
            // applied before the device is registered, so the first read already sees them.
            Meter.Start(Change);
            (int P, int C) = Meter.AddDevice(Protocol, UserPass, true);
            // The protocol and channel IDs returned by AddDevice must be set on the device before
            // the session request, which uses them to reach the meter's port.
            Dev.ProtocolID = P;                                        //протокол и канал прибора (справочники сети)
            Dev.CommChanID = C;
            // Points cMain's current device at the one just configured, so later config loads and
            // saves use its UniqueKey.
            cMain.DeviceDesc.UniqueKey = Dev.UniqueKey;
            Host = new Form();                                         //окно программы (cMain.ParentControl): связь и ход запроса
            Host.Show();
            cMain.ParentControl = Host;
            // Request 2 runs with the window in place. Configuration requests 11 and 12 are issued
            // inside this session, so every test calls Start or StartDLT645 first.
            cMain.ExecuteRequest(2, true);                             //сеанс связи с прибором (запросы конфигурации - в нём)
            // Session state 1 is taken as "open"; if the connection failed, the test stops here
            // rather than in a confusing later assert.
            Assert.Equal((byte)1, (byte)Dev.SessionState);
        }

        /// <summary>StartSession с IEC 61107 (элементы ce308)</summary>
        private void Start(params string[] Change)
        {
            StartSession("IEC61107", "777777", Change);
        }

        /// <summary>StartSession с DL/T 645 и meter.txt без изменений (элементы ce208)</summary>
        private void StartDLT645()
        {
            StartSession("DLT645", "02123456", new string[0]);
        }

        /// <summary>
        /// Запрос ReqType (11 - чтение, 12 - запись) элемента конфигурации ID, как его выполняет страница конфигурации:
        /// отмеченные параметры (группа, параметр), значения для записи Values ("группа,параметр,значение" -> текст ячейки);
        /// результат - модель cMain.Config, сохранённая запросом; Message - текст окна сообщения программы, если оно было
        /// </summary>
        private int Execute(int ReqType, int ID, int[][] Params, Dictionary<string, string> Values, out string Message)
        {
            // A non-zero return means the element's structure could not be loaded into
            // cMain.Config, and the indexing below would be meaningless.
            Assert.Equal(0, cMain.LoadConfigStruct(0, ID));
            foreach (int[] p in Params)
                cMain.Config.Group[p[0]].Parameter[p[1]].State = 1;
            if (Values != null)
                foreach (KeyValuePair<string, string> v in Values)
                {
                    // A key such as "0,1,0" becomes [0,1,0]: group, parameter, value index.
                    int[] k = v.Key.Split(',').Select(int.Parse).ToArray();
                    cMain.Config.Group[k[0]].Parameter[k[1]].Value[k[2]].Value = v.Value;
                }
            // The request's return value is passed back unchecked; callers judge success by
            // Message and by the parameters' State.
            int Result = Dialog.Execute(ReqType, out string Shown);
            Message = Shown;
            // Reloads from the file the request saved, so callers see what the request stored
            // rather than the in-memory edits made above.
            cMain.LoadConfigFromFile(0, Dev.UniqueKey);
            return Result;
        }

        private Dictionary<string, string> Read(int ID, params int[][] Params)
        {
            string Message;
            // The integer result is ignored; a read counts as good when no message was shown and
            // every parameter reached State 2.
            Execute(11, ID, Params, null, out Message);
            Assert.Null(Message);
            Dictionary<string, string> r = new Dictionary<string, string>();
            foreach (int[] p in Params)
            {
                Assert.Equal(2, cMain.Config.Group[p[0]].Parameter[p[1]].State);   //прочитан весь параметр
                // Copies every value of each read parameter, so multi-value parameters such as
                // three-phase LGAIN give keys "1,0,0" to "1,0,2".
                for (int v = 0; v < cMain.Config.Group[p[0]].Parameter[p[1]].Value.Length; v++)
                    r[p[0] + "," + p[1] + "," + v] = cMain.Config.Group[p[0]].Parameter[p[1]].Value[v].Value;
            }
            return r;
        }

        private void Write(int ID, Dictionary<string, string> Values)
        {
            string Message;
            // Keys name single values, but parameters are marked whole. "3,0,0" and "3,0,1" both
            // reduce to [3,0], and Same collapses them into one pair.
            int[][] Params = Values.Keys.Select(k => k.Split(',').Take(2).Select(int.Parse).ToArray()).Distinct(new Same()).ToArray();
            Execute(12, ID, Params, Values, out Message);
            Assert.Null(Message);
            foreach (int[] p in Params)
                Assert.Equal(2, cMain.Config.Group[p[0]].Parameter[p[1]].State);   //записан
        }

        /// <summary>
        /// Compares parameter pairs by content, because int[] by default compares references and
        /// Distinct would keep every duplicate.
        /// </summary>
        private class Same : IEqualityComparer<int[]>
        {
            public bool Equals(int[] a, int[] b) { return a.SequenceEqual(b); }
            /// <summary>
            /// Equal pairs give equal hashes, e.g. [2,6] gives 2006; distinct pairs that collide
            /// are still separated by Equals.
            /// </summary>
            public int GetHashCode(int[] a) { return a[0] * 1000 + a[1]; }
        }

        private static int[] P(int Group, int Param) { return new[] { Group, Param }; }

        private static Dictionary<string, string> V(params string[] KeyValue)
        {
            // Splits at the last '=', so "0,0,0=12,5" gives key "0,0,0" and value "12,5". A
            // repeated key makes ToDictionary throw.
            return KeyValue.ToDictionary(s => s.Substring(0, s.LastIndexOf('=')), s => s.Substring(s.LastIndexOf('=') + 1));
        }

        [Fact]
        public void NumericParametersAreReadAndWrittenAsTheirEditorsWant()
        {
            Start();
            //CMigLimItem (21): LIMMP - дробное, TIMMP - шестнадцатеричное; групповое чтение одним запросом
            Dictionary<string, string> r = Read(21, P(0, 0), P(0, 1));
            // Cells show LIMMP with three decimals and a comma, and TIMMP as decimal.
            Assert.Equal(("15,000", "30"), (r["0,0,0"], r["0,1,0"]));
            // Both parameters are asked for in one IEC read, not one request each.
            Assert.True(Meter.Logged("IEC R1 LIMMP(),TIMMP()"));
            Write(21, V("0,0,0=12,5", "0,1,0=20"));
            // "12,5" is stored with a point and three decimals in LIMMP's first field. TIMMP 20 is
            // stored as hex "14".
            Assert.Equal(("(12.500)(1E)", "14"), (Meter.Stored("LIMMP"), Meter.Stored("TIMMP")));
            r = Read(21, P(0, 0), P(0, 1));
            // Reading back turns hex "14" into 20 and restores the comma form "12,500".
            Assert.Equal(("12,500", "20"), (r["0,0,0"], r["0,1,0"]));

            //CCENItem (35): CTEnn - дробное с делителем, TechnolItem (24): LGAIN - три фазы
            r = Read(35, P(0, 0), P(0, 2), P(1, 1));
            Assert.Equal(("5,430", "2,100", "0,00"), (r["0,0,0"], r["0,2,0"], r["1,1,0"]));
            Write(35, V("0,1,0=4,75"));
            // Writing "4,75" to CTE02 pads it to three decimals and uses a point.
            Assert.Equal("4.750", Meter.Stored("CTE02"));
            Assert.Equal("4,750", Read(35, P(0, 1))["0,1,0"]);
            r = Read(24, P(1, 0));
            Assert.Equal(new[] { "1,000", "1,000", "1,000" }, new[] { r["1,0,0"], r["1,0,1"], r["1,0,2"] });
        }

        [Fact]
        public void DLT645NumbersAreBCDWithTheirDecimalPointAndLength()
        {
            StartDLT645();
            //CGeneralItem (0): время усреднения 06.80.00.04 - список; CLimitItem (3): обрыв фазы U, I (Pointpos, Maxlength), задержка
            Assert.Equal("5", Read(0, P(0, 0))["0,0,0"]);                //30 минут - элемент 5 списка
            Dictionary<string, string> r = Read(3, P(1, 0), P(1, 1), P(1, 2), P(3, 0));
            // Each value appears with the decimals its parameter keeps on screen, e.g. "176,0"
            // with one and "0,500" with three.
            Assert.Equal(new[] { "176,0", "0,500", "60", "60,000", "60" }, new[] { r["1,0,0"], r["1,1,0"], r["1,2,0"], r["3,0,0"], r["3,0,1"] });
            Write(3, V("1,0,0=220,5", "1,2,0=45", "3,0,0=12,345", "3,0,1=30"));
            // BCD digits with no point: 12,345 becomes 012345 in six digits, and 45 becomes 0045
            // in four. 220,5 is stored as 022050, i.e. with two decimals in the meter although the
            // cell shows one.
            Assert.Equal(("022050", "0045", "012345", "30"), (Meter.Stored("DI.04.09.04.01"), Meter.Stored("DI.04.09.04.03"), Meter.Stored("DI.04.09.08.01"), Meter.Stored("DI.04.09.08.02")));
            r = Read(3, P(1, 0), P(1, 2), P(3, 0));
            Assert.Equal(new[] { "220,5", "45", "12,345", "30" }, new[] { r["1,0,0"], r["1,2,0"], r["3,0,0"], r["3,0,1"] });
            Write(0, V("0,0,0=2"));                                      //5 минут
            // List index 2 is written as its stored value "05", not as the index.
            Assert.Equal("05", Meter.Stored("DI.06.80.00.04"));
            //CRFItem (8): номер сети (целое), частота (список дробных)
            r = Read(8, P(0, 0), P(0, 1));
            Assert.Equal(("1234", "1"), (r["0,0,0"], r["0,1,0"]));
            Write(8, V("0,0,0=4321", "0,1,0=7"));
            // Network number 4321 is padded to ten BCD digits; frequency list index 7 is stored as
            // the list entry's value text.
            Assert.Equal(("0000004321", "43460000"), (Meter.Stored("DI.04.CC.19.00"), Meter.Stored("DI.04.CC.19.01")));
        }

        [Fact]
        public void DatesAndSeasonSwitchAreReadAndWrittenByTheirDateOperation()
        {
            StartDLT645();
            //CTimeItem (2): переход лето/зима YY MM WD hh mm - каждый год, март, 5-я неделя, воскресенье, 02:00
            Dictionary<string, string> r = Read(2, P(1, 0), P(1, 1));
            // Date-only fields get a fixed 01.01.2000 base, and time-only fields get 01.12.2000 as
            // their date part.
            Assert.Equal(new[] { "1", "01.01.2000 00:00:00", "2", "4", "6", "01.12.2000 02:00:00" }, Enumerable.Range(0, 6).Select(v => r["1,0," + v]));
            Assert.Equal("01.12.2000 03:00:00", r["1,1,5"]);
            Write(2, V("1,0,0=0", "1,0,1=01.01.2027 00:00:00", "1,0,2=2", "1,0,3=3", "1,0,4=0", "1,0,5=01.12.2000 03:30:00"));
            // Year 2027 becomes "27", month list index 2 becomes "03", and time 03:30 becomes the
            // trailing "0330".
            Assert.Equal("2703410330", Meter.Stored("DI.04.00.05.B0"));
            r = Read(2, P(1, 0));
            Assert.Equal(new[] { "0", "01.01.2027 00:00:00", "2", "3", "0", "01.12.2000 03:30:00" }, Enumerable.Range(0, 6).Select(v => r["1,0," + v]));

            //CTarifPereclItem (10): дата перехода YYMMDDhhmm; число зон, таблиц... (только чтение)
            r = Read(10, P(0, 0), P(1, 0), P(1, 3));
            Assert.Equal(("01.07.2026 00:00:00", "2", "4"), (r["0,0,0"], r["1,0,0"], r["1,3,0"]));
            Write(10, V("0,0,0=15.08.2027 12:30:00"));
            // 15.08.2027 12:30 is stored as YYMMDDhhmm: 27 08 15 12 30.
            Assert.Equal("2708151230", Meter.Stored("DI.04.00.01.06"));
            Assert.Equal("15.08.2027 12:30:00", Read(10, P(0, 0))["0,0,0"]);
        }

        [Fact]
        public void DateOfActivationIsAnIECDate()
        {
            Start();
            //CActiveItem (34): DATCF() - режим и дата активации
            Dictionary<string, string> r = Read(34, P(0, 0));
            Assert.Equal(("1", "01.01.2026 00:00:00"), (r["0,0,0"], r["0,0,1"]));
            Write(34, V("0,0,0=1", "0,0,1=20.03.2027 00:00:00"));
            // The new date goes into the first field as dd.mm.yy; the second field keeps its
            // previous text.
            Assert.Equal("(20.03.27)(01.07.26)", Meter.Stored("DATCF"));
            Assert.Equal("20.03.2027 00:00:00", Read(34, P(0, 0))["0,0,1"]);
        }

        [Fact]
        public void TariffTablesAreReadAndWrittenEntryByEntry()
        {
            StartDLT645();
            //CTarifItem (11): суточная таблица 1 (время, тариф), неделя 1, сезоны 1 и 2, особый день 1
            Dictionary<string, string> r = Read(11, P(0, 0), P(1, 0), P(2, 0), P(2, 1), P(3, 0));
            Assert.Equal(new[] { "01.01.2000 00:00:00", "1", "01.01.2000 07:00:00", "1", "01.01.2000 17:00:00", "2", "01.01.2000 22:00:00", "1", "01.01.2000 00:00:00", "0" },
                Enumerable.Range(0, 10).Select(v => r["0,0," + v]));
            Assert.Equal(new[] { "1", "1", "1", "1", "1", "2", "2" }, Enumerable.Range(0, 7).Select(v => r["1,0," + v]));
            Assert.Equal(("01.01.2000 00:00:00", "1", "01.04.2000 00:00:00", "2"), (r["2,0,0"], r["2,0,1"], r["2,1,0"], r["2,1,1"]));
            Assert.Equal(("01.01.2026 00:00:00", "+", "2"), (r["3,0,0"], r["3,0,1"], r["3,0,2"]));

            //запись: точка графика, день недели, сезон 2, особый день 2
            Dictionary<string, string> w = V("2,1,0=01.05.2000 00:00:00", "2,1,1=3", "3,1,0=09.05.2026 00:00:00", "3,1,1=+", "3,1,2=4");
            // Week cells 0 to 4 get day table 2, and cells 5 and 6 get table 3.
            for (int v = 0; v < 7; v++) w["1,0," + v] = v < 5 ? "2" : "3";
            // Even cells hold the hour of entry v/2 and odd cells its tariff (v/2 % 4) + 1. Cell
            // 46 is 23:00 and cell 47 is 23 % 4 + 1 = 4.
            for (int v = 0; v < 48; v++) w["0,0," + v] = v % 2 == 0 ? "01.01.2000 " + (v / 2).ToString("00") + ":00:00" : (v / 2 % 4 + 1).ToString();
            Write(12, w);                                               //второй набор: первый (11) только для чтения
            // Entries are stored as hhmm plus a two-digit tariff, last entry first: 23:00 tariff
            // 4, then 22:00 tariff 3.
            Assert.StartsWith("230004220003", Meter.Stored("DI.04.02.00.01"));
            // The tail holds the first entries: 01:00 tariff 2, then 00:00 tariff 1.
            Assert.EndsWith("010002000001", Meter.Stored("DI.04.02.00.01"));
            Assert.Equal("03020202020203", Meter.Stored("DI.04.02.01.01"));
            // Seasons are stored as MMDD plus a table number, last first: season 2 is 01.05 with
            // table 3, then season 1 is 01.01 with table 1.
            Assert.EndsWith("050103010101", Meter.Stored("DI.04.02.00.00"));
            // Special day 09.05.2026 with table 4 is stored as YYMMDD plus the table number.
            Assert.Equal("26050904", Meter.Stored("DI.04.03.01.02"));
            r = Read(12, P(0, 0), P(1, 0), P(2, 1), P(3, 1));
            Assert.Equal(("01.01.2000 23:00:00", "4"), (r["0,0,46"], r["0,0,47"]));
            Assert.Equal(new[] { "2", "2", "2", "2", "2", "3", "3" }, Enumerable.Range(0, 7).Select(v => r["1,0," + v]));
            Assert.Equal(("01.05.2000 00:00:00", "3"), (r["2,1,0"], r["2,1,1"]));
            Assert.Equal(("09.05.2026 00:00:00", "+", "4"), (r["3,1,0"], r["3,1,1"], r["3,1,2"]));
        }

        [Fact]
        public void StringAndHexParametersAreReadAndWritten()
        {
            Start();
            //CJKIItem (9): DEPnn - шестнадцатеричные целые; CProtItem (30): IDPAS - строкой счётчика, ADLMS - hex, пароль PSW0n - запись
            Dictionary<string, string> r = Read(9, P(1, 0), P(2, 0), P(0, 0), P(0, 1));
            Assert.Equal(new[] { "0", "30", "1", "0" }, new[] { r["1,0,0"], r["2,0,0"], r["0,0,0"], r["0,1,0"] });
            Write(9, V("1,0,0=42", "2,0,0=25", "0,0,0=600"));
            // DEP01 42 is stored as hex "2A" and WTI01 25 as "19". CDWIN 600 goes into the first
            // field as hex 258.
            Assert.Equal(("2A", "19", "(258)(0)"), (Meter.Stored("DEP01"), Meter.Stored("WTI01"), Meter.Stored("CDWIN")));
            r = Read(9, P(1, 0), P(2, 0), P(0, 0));
            Assert.Equal(new[] { "42", "25", "600" }, new[] { r["1,0,0"], r["2,0,0"], r["0,0,0"] });

            r = Read(30, P(0, 0), P(0, 1));
            Assert.Equal(("777777", "1"), (r["0,0,0"], r["0,1,0"]));
            Write(30, V("0,0,0=12", "0,1,0=32", "0,2,0=5"));
            // IDPAS is stored as the typed string, ADLMS 32 as eight hex digits "00000020", and
            // password 5 as "05".
            Assert.Equal(("12", "00000020", "05"), (Meter.Stored("IDPAS"), Meter.Stored("ADLMS"), Meter.Stored("PSW01")));
            Assert.Equal("32", Read(30, P(0, 1))["0,1,0"]);
        }

        [Fact]
        public void PasswordIsAStringOfItsLength()
        {
            StartDLT645();
            //CGeneralItem (0): пароль - строка из 6 символов (только запись)
            Write(0, V("3,0,0=654321"));
            // The six-character password is padded on the left to eight digits.
            Assert.Equal("00654321", Meter.Stored("DI.04.00.0C.01"));
        }

        [Fact]
        public void FlagsAndListsAreBitsOfTheMetersWords()
        {
            // The overrides give the flag and list words known starting bits for the reads below.
            Start("WEN01=05", "EVM02=03000102", "CDUSE=05");
            //CJKIItem (9): WEN - флажки входов; CEventItem (27): EVMnn - флажки и два списка; CControlGenItem (25): MDENR - списки
            Dictionary<string, string> r = Read(9, P(3, 0));
            // WEN01 05 has bits 0 and 2 set; flags are shown bit 0 first, so it reads "+-+-".
            Assert.Equal("+-+-", r["3,0,0"]);
            Write(9, V("3,0,0=-++-"));
            // "-++-" sets bits 1 and 2, which is 06.
            Assert.Equal("06", Meter.Stored("WEN01"));
            Assert.Equal("-++-", Read(9, P(3, 0))["3,0,0"]);

            r = Read(27, P(0, 1));
            Assert.Equal(("-+------+", "0", "3"), (r["0,1,0"], r["0,1,1"], r["0,1,2"]));
            Write(27, V("0,1,0=+-------+", "0,1,1=4", "0,1,2=7"));
            Assert.Equal("07040101", Meter.Stored("EVM02"));
            r = Read(27, P(0, 1));
            Assert.Equal(("+-------+", "4", "7"), (r["0,1,0"], r["0,1,1"], r["0,1,2"]));

            r = Read(37, P(2, 0), P(2, 1), P(2, 6));
            Assert.Equal(("1", "0", "0"), (r["2,0,0"], r["2,1,0"], r["2,6,0"]));
            Write(37, V("2,0,0=0", "2,1,0=1", "2,6,0=10"));
            Assert.Equal("(A02)(0)(0)(0)", Meter.Stored("MDENR"));
            r = Read(37, P(2, 0), P(2, 1), P(2, 6));
            Assert.Equal(("0", "1", "10"), (r["2,0,0"], r["2,1,0"], r["2,6,0"]));

            //CUCHETItem (32): CDUSE - режим, вариант, значение учёта - биты 0, 1, 2
            r = Read(32, P(0, 0), P(0, 1), P(0, 2));
            Assert.Equal(("1", "0", "1"), (r["0,0,0"], r["0,1,0"], r["0,2,0"]));
            Write(32, V("0,1,0=1"));
            // CDUSE 05 has bits 0 and 2, matching mode 1 and value 1 above. Setting the variant
            // adds bit 1, giving 07.
            Assert.Equal("07", Meter.Stored("CDUSE"));

            //CReleItemByIndex (29): RCO01 - режим, событие, флажки подтверждения (EditorType 10); CHCLItem (33): HCL - да/нет
            Write(29, V("0,0,0=2", "0,1,0=5", "0,2,0=+-"));
            Assert.Equal("36", Meter.Stored("RCO01"));
            r = Read(29, P(0, 0), P(0, 1), P(0, 2));
            Assert.Equal(("2", "5", "+-"), (r["0,0,0"], r["0,1,0"], r["0,2,0"]));
            Write(33, V("0,3,0=+"));
            // The fourth flag, index 3, set to "+" gives 08, i.e. bit 3.
            Assert.Equal("08", Meter.Stored("HCL02"));
            Assert.Equal("+", Read(33, P(0, 3))["0,3,0"]);
        }

        [Fact]
        public void DLT645FlagsAndListsAreFieldsOfTheStatusWords()
        {
            StartDLT645();
            //CGeneralItem (0): часы реактивной энергии, импульсный выход - поля слова 04.00.06.FF; CReleItem (7): слово реле, автовозврат
            Dictionary<string, string> r = Read(0, P(1, 0), P(2, 0));
            // Reads fields of one status word, so the write below must keep the word's other
            // fields.
            Assert.Equal(("1", "0"), (r["1,0,0"], r["2,0,0"]));          //часы 1; выход 1 - элемент 0 списка (1, 0)
            Write(0, V("1,0,0=3", "2,0,0=1"));
            Assert.Equal("144103", Meter.Stored("DI.04.00.06.FF"));
            r = Read(7, P(0, 0), P(1, 0), P(1, 1), P(2, 0));
            Assert.Equal(new[] { "1", "1", "0", "1", "30", "3" }, new[] { r["0,0,0"], r["1,0,0"], r["1,1,0"], r["2,0,0"], r["2,0,1"], r["2,0,2"] });
            Write(7, V("1,1,0=1", "2,0,0=0", "2,0,1=120", "2,0,2=5"));
            Assert.Equal(("8003", "0001200005"), (Meter.Stored("DI.04.CC.1B.00"), Meter.Stored("DI.04.CC.1B.01")));
        }

        [Fact]
        public void ValuesTheEditorsRefuseAreRefusedWithTheProgramsMessageBeforeAnythingIsSent()
        {
            Start();
            // Log position after the session opened; LogSince below then covers only the refused
            // attempts.
            int Sent = Meter.LogLength;                               //вывод счётчика после открытия сеанса
            string Message;
            //целое выше границы (TIMMP: 0..255), дробное выше границы (LIMMP: 0..65535), строка не той длины (пароль: 6..6), неверная дата
            Refused(21, V("0,1,0=300"), out Message);
            // The message ends with the caption and the limit: TIMMP allows at most 255, so 300 is
            // refused.
            Assert.EndsWith(cConst.VALUE_MAX_ERR_CAP + " 255", Message);
            Refused(21, V("0,0,0=70000"), out Message);
            Assert.EndsWith(cConst.VALUE_MAX_ERR_CAP + " 65535", Message);
            Refused(0, V("3,0,0=12345"), out Message);
            Assert.Contains(cConst.VALUE_LENGTH_ERR_CAP + " 6 ", Message);
            // The season-switch time 00:30 is below its allowed minimum of 01:00, so only the date
            // check refuses this otherwise valid set.
            Refused(2, V("1,0,0=1", "1,0,1=01.01.2027 00:00:00", "1,0,2=2", "1,0,3=4", "1,0,4=6", "1,0,5=01.12.2000 00:30:00"), out Message);
            Assert.EndsWith(cConst.VALUE_MIN_ERR_CAP + " 01.12.2000 01:00:00", Message);
            Refused(10, V("0,0,0=завтра"), out Message);
            Assert.EndsWith(cConst.EDITOR_FILL_ERR_CAP, Message);
            // Refusals happen in the editors' checks, so no IEC request may appear in the meter's
            // log.
            Assert.DoesNotContain("IEC ", Meter.LogSince(Sent));      //к счётчику ничего не отправлено
            // TIMMP still holds 30 as hex "1E", so no refused write reached the meter.
            Assert.Equal("1E", Meter.Stored("TIMMP"));
        }

        /// <summary>Параметры, которые читаются (не только для записи), всех групп элементов; Skip - (элемент, группа, параметр) без чтения</summary>
        private void ReadsEveryGroup(int[] Items, params int[][] Skip)
        {
            // Each element's structure is loaded here only to list its parameters; Read loads it
            // again before the request.
            foreach (int ID in Items)
            {
                Assert.Equal(0, cMain.LoadConfigStruct(0, ID));
                List<int[]> Params = new List<int[]>();
                for (int g = 0; g < cMain.Config.Group.Length; g++)
                    for (int p = 0; p < cMain.Config.Group[g].Parameter.Length; p++)
                        if (cMain.Config.Group[g].Parameter[p].ParamType != 1 && !Skip.Any(s => s[0] == ID && s[1] == g && s[2] == p))
                            Params.Add(P(g, p));
                Dictionary<string, string> r = Read(ID, Params.ToArray());
                // Joins every empty cell as "ID:key", so a failure names each value that came back
                // blank instead of only failing.
                Assert.Equal("", string.Join(" ", r.Where(v => v.Value == "").Select(v => ID + ":" + v.Key)));   //значение показано
            }
        }

        [Fact]
        public void EveryGroupOfEveryItemIsReadFromTheMetersState()
        {
            Start();
            //элементы ce308 (IEC 61107); CProtItem (30): пароли PSW0n - только запись
            ReadsEveryGroup(new[] { 9, 20, 21, 22, 23, 24, 25, 26, 27, 28, 29, 30, 31, 32, 33, 34, 35, 36, 37, 40, 41, 42 }, new[] { 30, 0, 2 }, new[] { 30, 0, 3 });
            // Ends the IEC session and closes its window, so the DL/T 645 session opens on a fresh
            // start of the same meter.
            Dispose();
            StartDLT645();
            //элементы ce208 (DL/T 645); CLimitItem (3): группа доступа IDPAS/PSW - параметры IEC 61107
            ReadsEveryGroup(new[] { 0, 2, 10, 11, 12, 3, 7, 8 }, new[] { 3, 4, 0 });
        }

        [Fact]
        public void PortAndTimeCorrectionItemsAreReadAndWritten()
        {
            Start();
            //CPortItem (40, интерфейс 1): CDP01 - параметр n - значение n (списки, целые, флажки портов), SIZ01 - два значения, HID01 - биты
            Dictionary<string, string> r = Read(40, P(0, 0), P(0, 2), P(0, 3), P(0, 4), P(1, 0), P(2, 0), P(2, 1), P(2, 2));
            Assert.Equal(new[] { "2", "5", "50", "+---", "1", "500", "1", "0", "1" },
                new[] { r["0,0,0"], r["0,2,0"], r["0,3,0"], r["0,4,0"], r["1,0,0"], r["1,0,1"], r["2,0,0"], r["2,1,0"], r["2,2,0"] });
            Write(40, V("0,2,0=6", "0,4,0=+-+-", "1,0,0=0", "1,0,1=1000", "2,1,0=1"));
            // CDP01 value 6 is "(06)", 50 is hex "(32)", and "+-+-" is "(05)". SIZ01 1000 is
            // "(03E8)". HID01 becomes 0007 because bits 0 and 2 were already set.
            Assert.Equal(("(3)(0A)(06)(32)(05)", "(00)(03E8)", "0007"), (Meter.Stored("CDP01"), Meter.Stored("SIZ01"), Meter.Stored("HID01")));
            r = Read(40, P(0, 2), P(0, 4), P(1, 0), P(2, 0), P(2, 1));
            Assert.Equal(new[] { "6", "+-+-", "0", "1000", "1", "1" }, new[] { r["0,2,0"], r["0,4,0"], r["1,0,0"], r["1,0,1"], r["2,0,0"], r["2,1,0"] });
            // Element 41 reads the same value because its reads follow the write to CDP01's
            // second-interface counterpart, as checked here.
            Assert.Equal("6", Read(41, P(0, 2))["0,2,0"]);                //интерфейс 2 - CDP02

            //CDTItem (42): CORTI - дробное с точкой
            Assert.Equal("1,5", Read(42, P(0, 0))["0,0,0"]);
            Write(42, V("0,0,0=-2,5"));
            // A signed value with one decimal keeps that form, with a point and no padding.
            Assert.Equal("-2.5", Meter.Stored("CORTI"));
            Assert.Equal("-2,5", Read(42, P(0, 0))["0,0,0"]);
        }

        private void Refused(int ID, Dictionary<string, string> Values, out string Message)
        {
            // Parameters are derived as in Write, but State is not checked, because a refused
            // write must leave nothing written.
            int[][] Params = Values.Keys.Select(k => k.Split(',').Take(2).Select(int.Parse).ToArray()).Distinct(new Same()).ToArray();
            Execute(12, ID, Params, Values, out Message);
            Assert.NotNull(Message);
        }

        [Fact]
        public void ProfilePeriodAndLimitZoneModesAreReadAndWritten()
        {
            Start();
            //все значения всех групп CPrfItem (38) и CLimZoneItem_ (39)
            ReadsEveryGroup(new[] { 38, 39 });

            //CPrfItem (38): PROFI - период (минуты, hex), каналы 1..6 - имя (код), фаза, условие; список каналов - имя канала
            Dictionary<string, string> r = Read(38, P(0, 0), P(1, 4), P(2, 3));
            Assert.Equal(new[] { "30", "1", "1", "0", "4" }, new[] { r["0,0,0"], r["1,4,0"], r["1,4,1"], r["1,4,2"], r["2,3,0"] });
            Write(38, V("0,0,0=15", "1,5,0=10", "1,5,1=3", "1,5,2=255", "2,0,0=5"));
            // Period 15 becomes "(0F)". Channel 6's name, phase and condition become
            // "(0A)(03)(FF)". Channel-list entry 0 and channel 1's name share the first channel
            // field, now "(05)".
            Assert.Equal("(0F)(05)(0)(00)(02)(0)(00)(03)(0)(00)(04)(0)(00)(01)(1)(00)(0A)(03)(FF)", Meter.Stored("PROFI"));
            r = Read(38, P(0, 0), P(1, 5), P(1, 0), P(2, 0));
            // Channel 1's name reads 5 after writing only list entry 0, which confirms the shared
            // field.
            Assert.Equal(new[] { "15", "10", "3", "255", "5", "5" }, new[] { r["0,0,0"], r["1,5,0"], r["1,5,1"], r["1,5,2"], r["1,0,0"], r["2,0,0"] });

            //CLimZoneItem_ (39): MDENR(0) - биты 0 и 1 (списки), DATCF() - режим и дата активизации, TAVER
            r = Read(39, P(0, 0), P(0, 1), P(1, 0), P(3, 0));
            Assert.Equal(new[] { "1", "0", "1", "01.01.2026 00:00:00", "30" }, new[] { r["0,0,0"], r["0,1,0"], r["1,0,0"], r["1,0,1"], r["3,0,0"] });
            Write(39, V("0,0,0=0", "0,1,0=1", "1,0,0=1", "1,0,1=20.03.2027 00:00:00"));
            // Clearing bit 0 and setting bit 1 makes MDENR's first field "(02)".
            Assert.Equal(("(02)(0)(0)(0)", "(20.03.27)(01.07.26)"), (Meter.Stored("MDENR"), Meter.Stored("DATCF")));
            r = Read(39, P(0, 0), P(0, 1), P(1, 0));
            Assert.Equal(new[] { "0", "1", "20.03.2027 00:00:00" }, new[] { r["0,0,0"], r["0,1,0"], r["1,0,1"] });

            //DATZN() - режим и дата, LZNnn - три предела, TAVER - hex (бит 0 слова MDENR не меняется), DZNnn - списки, дата и время
            //зон, пределы - из LZNnn
            r = Read(39, P(1, 1), P(2, 0), P(4, 1));
            Assert.Equal(new[] { "1", "01.01.2026 00:00:00", "11,000", "21,500", "31,250" }, new[] { r["1,1,0"], r["1,1,1"], r["2,0,0"], r["2,0,1"], r["2,0,2"] });
            // Zone limits 12,000 to 32,250 come from LZN02 for zone 2, not from the zone's own
            // word.
            Assert.Equal(new[] { "1", "1", "1", "0", "12,000", "22,500", "32,250" }, new[] { r["4,1,0"], r["4,1,2"], r["4,1,6"], r["4,1,10"], r["4,1,5"], r["4,1,9"], r["4,1,13"] });
            Assert.StartsWith("01.02.", r["4,1,1"]);
            Assert.Equal(new[] { "00:00:00", "07:00:00", "23:00:00" }, new[] { r["4,1,3"], r["4,1,4"], r["4,1,11"] }.Select(t => t.Substring(t.Length - 8)));
            Write(39, V("1,1,0=1", "1,1,1=15.04.2027 00:00:00", "2,0,0=15,5", "2,0,1=25", "2,0,2=35,125", "3,0,0=21"));
            // TAVER 21 is stored as hex "15", and MDENR stays "(02)…", so writing TAVER leaves
            // MDENR's bit 0 alone.
            Assert.Equal(new[] { "(15.04.27)(01.07.26)", "(15.500)(25.000)(35.125)", "15", "(02)(0)(0)(0)" },
                new[] { Meter.Stored("DATZN"), Meter.Stored("LZN01"), Meter.Stored("TAVER"), Meter.Stored("MDENR") });
            Dictionary<string, string> w = V("4,1,0=0", "4,1,1=15.03.2027 00:00:00", "4,1,2=1", "4,1,3=01.01.2000 06:30:00", "4,1,4=01.01.2000 08:00:00", "4,1,5=5,5",
                "4,1,6=0", "4,1,7=01.01.2000 08:00:00", "4,1,8=01.01.2000 20:00:00", "4,1,9=6", "4,1,10=1", "4,1,11=01.01.2000 20:00:00", "4,1,12=01.01.2000 06:30:00", "4,1,13=7,25");
            Write(39, w);
            // DZN02 gets the zone flags, dd.mm and hh:mm fields, while the three limits go to
            // LZN02 with three decimals, e.g. 6 becomes "6.000".
            Assert.Equal(("(00)(15.03)(01)(06:30)(08:00)(00)(08:00)(20:00)(01)(20:00)(06:30)", "(5.500)(6.000)(7.250)"), (Meter.Stored("DZN02"), Meter.Stored("LZN02")));
            r = Read(39, P(1, 1), P(2, 0), P(3, 0), P(4, 1));
            Assert.Equal(new[] { "15.04.2027 00:00:00", "15,500", "25,000", "35,125", "21" }, new[] { r["1,1,1"], r["2,0,0"], r["2,0,1"], r["2,0,2"], r["3,0,0"] });
            Assert.Equal(new[] { "0", "1", "5,500", "0", "6,000", "1", "7,250" }, new[] { r["4,1,0"], r["4,1,2"], r["4,1,5"], r["4,1,6"], r["4,1,9"], r["4,1,10"], r["4,1,13"] });
            // Only the day and month are checked, since DZN02 stores the date without a year.
            Assert.StartsWith("15.03.", r["4,1,1"]);
            Assert.EndsWith(" 06:30:00", r["4,1,3"]);
        }
    }
}
