using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AdminTools;
using Xunit;
using static AdminTools.Tests.MeterStandIn;

namespace AdminTools.Tests
{
    /// <summary>
    /// Состояние и данные прибора ce308 через cMain.ExecuteDeviceRequest (16 - состояние, 20 - настройки данных, 19 - архив),
    /// как их выполняет ExecuteRequest, против заглушки счётчика (MeterStandIn) с копией meter.txt, в которую дописаны
    /// архивы, профиль и максимумы с датами от сегодняшнего дня (часы счётчика - часы ПК)
    /// </summary>
    public class StateDataTests : IDisposable
    {
        private readonly MeterStandIn Meter = new MeterStandIn("meter-sd-");

        /// <summary>
        /// Today, the first of this month and the first of this year. Archive dates follow the real
        /// calendar: on 15 March, T-1 is 14 March and M-1 is 1 February.
        /// </summary>
        private static readonly DateTime T = DateTime.Today;
        private static readonly DateTime M = new DateTime(T.Year, T.Month, 1);
        private static readonly DateTime Y = new DateTime(T.Year, 1, 1);

        /// <summary>
        /// Two-digit year as in the meter's lines: 5 March 2026 gives "05.03.26".
        /// </summary>
        private static string D(DateTime d) { return d.ToString("dd.MM.yy", CultureInfo.InvariantCulture); }

        //архивы энергии (сумма, T1, T2, T3, T4) по дате начала периода
        private static readonly Dictionary<DateTime, double[]> Days = new Dictionary<DateTime, double[]>
        {
            { T.AddDays(-1), new[] { 10.5, 7.5, 3.0, 0, 0 } }, { T.AddDays(-2), new[] { 11.25, 8.0, 3.25, 0, 0 } }, { T.AddDays(-3), new[] { 12.75, 9.0, 3.75, 0, 0 } }
        };
        /// <summary>
        /// Months start on the 1st of each of the three previous months.
        /// </summary>
        private static readonly Dictionary<DateTime, double[]> Months = new Dictionary<DateTime, double[]>
        {
            { M.AddMonths(-1), new[] { 301.0, 200.0, 101.0, 0, 0 } }, { M.AddMonths(-2), new[] { 322.5, 210.5, 112.0, 0, 0 } }, { M.AddMonths(-3), new[] { 340.0, 230.0, 110.0, 0, 0 } }
        };
        /// <summary>
        /// Only last year is in the meter.
        /// </summary>
        private static readonly Dictionary<DateTime, double[]> Years = new Dictionary<DateTime, double[]>
        {
            { Y.AddYears(-1), new[] { 4000.0, 3000.0, 1000.0, 0, 0 } }
        };
        /// <summary>
        /// Half-hour i of today is 1+i; on any other day it is 101+i. Yesterday 00:30–01:00 gives
        /// 102. The test at 702 recovers i from a record's time.
        /// </summary>
        private static double Grape(DateTime Day, int i) { return (Day == T ? 1 : 101) + i; }

        /// <summary>
        /// Days at T-1 gives "(10.50)(7.50)(3.00)(0.00)(0.00)".
        /// </summary>
        private static string Values(double[] v) { return string.Concat(v.Select(x => "(" + x.ToString("0.00", CultureInfo.InvariantCulture) + ")")); }

        //состояние счётчика для этих тестов: дописывается в копию meter.txt (последняя строка ключа - его значение)
        private static string[] TestState()
        {
            List<string> l = new List<string>();
            // Each LST list gives the archive dates; one dated line per date follows it.
            l.Add("LST01=" + string.Concat(Days.Keys.Select(d => "(" + D(d) + ")")));
            l.AddRange(Days.Select(d => "EMD(" + D(d.Key) + ")=" + Values(d.Value)));
            l.Add("LST02=" + string.Concat(Months.Keys.Select(d => "(" + D(d) + ")")));
            l.AddRange(Months.Select(d => "EMM(" + D(d.Key) + ")=" + Values(d.Value)));
            l.Add("LST03=" + string.Concat(Years.Keys.Select(d => "(" + D(d) + ")")));
            l.AddRange(Years.Select(d => "EMY(" + D(d.Key) + ")=" + Values(d.Value)));
            // A profile exists for today and yesterday only.
            l.Add("LST04=(" + D(T) + ")(" + D(T.AddDays(-1)) + ")");
            foreach (DateTime Day in new[] { T, T.AddDays(-1) })
            {
                // 48 half-hours per day. GRAPI is GRAPE divided by 1000 with three decimals, so
                // yesterday at i=1 gives 0.102.
                l.Add("GRAPE(" + D(Day) + ")=" + string.Concat(Enumerable.Range(0, 48).Select(i => "(" + Grape(Day, i).ToString("0.000", CultureInfo.InvariantCulture) + ")")));
                l.Add("GRAPI(" + D(Day) + ")=" + string.Concat(Enumerable.Range(0, 48).Select(i => "(" + (Grape(Day, i) / 1000).ToString("0.000", CultureInfo.InvariantCulture) + ")")));
            }
            l.Add("LST05=(" + D(M.AddMonths(-1)) + ")");
            // Last month's maximum is 3.500 at 18:30 on day 5 (the 1st plus 4 days).
            l.Add("MAXPE(" + D(M.AddMonths(-1)) + ")=(3.500)(" + D(M.AddMonths(-1).AddDays(4)) + ",18:30)");
            // 5 sets bits 0 and 2, which the assert at 484 reads back.
            l.Add("STAT_=0000000000000005");
            l.Add("RELAY=(1)(2)");
            l.Add("JRN1D=(07.12.26,03:40:51,3,03,0000000C)(04.12.26,23:05:10,2,02,00000000)");
            l.Add("EVM01=00000003");
            return l.ToArray();
        }

        #region Счётчик и программа
        public void Dispose()
        {
            Meter.Dispose();
        }

        /// <summary>Счётчик с состоянием этих тестов; прибор ce308 в сети (выбранный), протокол IEC61107 и канал TcpChannel на порт счётчика; сеанс открыт (запрос 2)</summary>
        private void Start()
        {
            Meter.Start(Change: new string[0], Added: TestState());
            Meter.Connect(Checked: true);
            cMain.DeviceDesc.UniqueKey = Dev.UniqueKey;
            // Exactly one selected ce308 device is expected.
            cMain.CheckCount = cGroup.GetSelectedDeviceCount("ce308", Dev.VersionDesc);
            Assert.Equal(1, cMain.CheckCount);
            Assert.Equal(0, Run(2));
        }

        /// <summary>Запрос ReqType к прибору, как его выполняет ExecuteRequest; он выполнен</summary>
        private static int Run(int ReqType)
        {
            int Res = MeterStandIn.Run(ReqType);
            // A failure message carries the request type, the result and the device's error text.
            Assert.True(Res == 0, ReqType + ": " + Res + " " + Dev.ErrorDescription);
            return Res;
        }
        #endregion

        #region Состояние
        /// <summary>Значения состояния StateID (все параметры выбраны), прочитанные запросом 16: [группа][параметр][значение]</summary>
        private static string[][][] ReadState(int StateID)
        {
            Assert.Equal(0, cMain.LoadStateStruct(0, StateID));
            // Checks are set in both State and tmpState, so every parameter of every group is
            // requested.
            for (int g = 0; g < cMain.tmpState.Group.Length; g++)
                for (int p = 0; p < cMain.tmpState.Group[g].Parameter.Length; p++)
                    cMain.State.Group[g].Parameter[p].Checked = cMain.tmpState.Group[g].Parameter[p].Checked = true;
            cMain.SaveStateToFile(1, Dev.UniqueKey);
            // Calls MeterStandIn.Run directly, so a failure names the state instead of the request
            // number.
            Assert.True(MeterStandIn.Run(16) == 0, "state " + StateID + ": " + Dev.ErrorDescription);
            // Indexed as [group][parameter][value].
            return cMain.tmpState.Group.Select(g => g.Parameter.Select(p => p.Value.Select(v => v.Value).ToArray()).ToArray()).ToArray();
        }

        /// <summary>Строки страницы состояния StateID после ReadState: параметр и значения, как их показывает ucStatePage</summary>
        private static string[][] OnPage(int StateID)
        {
            ReadState(StateID);
            // Reloads what request 16 saved, so the page shows the values from file.
            cMain.LoadStateFromFile(0, Dev.UniqueKey);
            using (Form Host = new Form())
            {
                ucStatePage Page = new ucStatePage();
                Host.Controls.Add(Page);
                Host.Show();
                Page.ShowModel();
                // Cell 0 is skipped; the remaining cells are read as strings.
                return Page.dgValues.Rows.Cast<DataGridViewRow>().Select(r => r.Cells.Cast<DataGridViewCell>().Skip(1).Select(c => (string)c.Value).ToArray()).ToArray();
            }
        }

        /// <summary>
        /// Flags(5, 1) gives "-+---".
        /// </summary>
        private static string Flags(int Count, params int[] Set)
        {
            return new string(Enumerable.Range(0, Count).Select(i => Set.Contains(i) ? '+' : '-').ToArray());
        }

        /// <summary>
        /// Archive dates are shown with a four-digit year and a time.
        /// </summary>
        private static string Shown(DateTime d) { return d.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture); }

        [Fact]
        public void EveryStateGroupGetsItsValuesFromTheMetersState()
        {
            Start();
            string[][][] S;

            S = ReadState(0);                                          //слово состояния STAT_ = 5: флажки 0 и 2
            Assert.Equal(Flags(50, 0, 2), S[0][0][0]);
            // The same word as 52 flags for state 7 and 13 flags for state 8.
            Assert.Equal(Flags(52, 0, 2), ReadState(7)[0][0][0]);
            Assert.Equal(Flags(13, 0, 2), ReadState(8)[0][0][0]);

            S = ReadState(1);                                          //зафиксированные события EVFIX(1): событие - параметр, поле - значение
            // The 13 fields of the first EVFIX entry, in order.
            Assert.Equal(new[] { "08.12.26", "10:15:00", "1", "01", "00000000", "230.1", "2.345", "1.645", "0.98", "50.01", "0", "0", "0" }, S[0][0]);
            Assert.Equal("01.12.26", S[0][1][0]);
            // Parameters beyond the two events the meter holds are empty.
            Assert.All(S[0].Skip(2), p => Assert.All(p, v => Assert.Equal("", v)));
            S = ReadState(5);                                          //4 группы: EVFIX(1)..EVFIX(4)
            Assert.Equal("08.12.26", S[0][0][0]);
            Assert.Equal("", S[0][0][13]);
            Assert.Equal(new[] { "07.12.26", "03:12:05" }, S[1][0].Take(2));
            Assert.Equal("", S[1][1][0]);

            //электронные пломбы: последняя запись журналов JRN1C, JRN1D - состояние (биты кода) и количество вскрытий (данные hex32)
            Assert.Equal(new[] { new[] { "+---", "0" }, new[] { "++--", "12" } }, ReadState(2)[0]);
            // The page shows the set bits' captions joined with ", ", and the count in decimal:
            // 0000000C becomes 12. Code 03 sets bits 0 and 1 ("++--").
            Assert.Equal(new[] { new[] { "Пломба клеммной крышки", "Состояние пломбы 1", "0" },
                new[] { "Пломба корпуса", "Состояние пломбы 1, Состояние пломбы 2", "12" } }, OnPage(4));

            S = ReadState(3);                                          //даты архивов: LST02 (2 параметра), LST01, LST03, LST04, LST05
            Assert.Equal(Shown(M.AddMonths(-1)), S[0][0][0]);
            // Value 2 of parameter 1 is M-3. Value 3 is empty because only three months are
            // listed.
            Assert.Equal(Shown(M.AddMonths(-3)), S[0][1][2]);
            Assert.Equal("", S[0][0][3]);
            // LST01 order T-1, T-2, T-3 is kept.
            Assert.Equal(Days.Keys.Select(Shown), S[1][0].Take(3));
            Assert.Equal("", S[1][0][3]);
            Assert.Equal(Shown(Y.AddYears(-1)), S[2][0][0]);
            Assert.Equal(new[] { Shown(T), Shown(T.AddDays(-1)), "" }, S[3][0].Take(3));
            Assert.Equal(Shown(M.AddMonths(-1)), S[4][0][0]);

            S = ReadState(15);                                         //те же даты у числового просмотрщика: ггггММддччммсс
            // A date such as 1 February 2026 reads "20260201000000".
            Assert.Equal(M.AddMonths(-1).ToString("yyyyMMdd") + "000000", S[0][0][0]);
            Assert.Equal(T.AddDays(-1).ToString("yyyyMMdd") + "000000", S[1][0][0]);

            S = ReadState(6);                                          //счётчики CNT01: число, дата и время
            Assert.Equal(new[] { "3", "08.12.26 10:15:00" }, S[0][0]);
            Assert.Equal(new[] { "0", "01.01.26 00:00:00" }, S[0][2]);
            Assert.Equal(new[] { "", "" }, S[0][3]);

            //реле RELAY = (1)(2): реле 1 отключено, реле 2 включено
            Assert.Equal(new[] { "Отключено", "Включено", "", "" }, OnPage(9).Select(p => p[1]));
            // The same relays as flags: only relay 1 is flagged.
            Assert.Equal(Flags(2, 0), ReadState(10)[0][0][0]);

            S = ReadState(11);                                         //текущее время и конец лимита PURTM
            DateTime Now = DateTime.ParseExact(S[0][0][0], "dd.MM.yy,HH:mm:ss", CultureInfo.InvariantCulture);
            // The meter clock is the PC clock, within 30 seconds.
            Assert.InRange((Now - DateTime.Now).TotalSeconds, -30, 30);
            Assert.Equal("31.12.26,23:59:59", S[0][1][0]);

            Assert.Equal(Flags(5, 1), ReadState(12)[0][0][0]);         //режим передатчика ПКЭ QUALM = 1
            Assert.Equal(new[] { Flags(32, 0, 1), Flags(32) }, ReadState(13)[0][0]);  //маски событий реле EVM01, EVM02
            Assert.Equal(new[] { "0", "1", "0", "0" }, ReadState(14)[0].Select(p => p[0]));   //PERED
            // Confirms the STAT_ read reached the meter.
            Meter.WaitLog("R1 STAT_()");
        }
        #endregion

        #region Данные
        /// <summary>Данные DataID со всеми показателями и тарифами, как их выбирает страница данных</summary>
        private static void SelectData(int DataID)
        {
            Assert.Equal(0, cMain.LoadDataStruct(0, DataID));
            // Every MC and tariff is checked, as the data page would do.
            for (int i = 0; i < cMain.Data.MCCount; i++) cMain.Data.MC[i].Checked = true;
            for (int i = 0; i < cMain.Data.TariffCount; i++) cMain.Data.Tariff[i].Checked = true;
        }

        /// <summary>Архив DataID за интервал (Start, End) или глубину (DeepType, DeepCount) запросом 19; записи файла архива</summary>
        private static cSetting.FILE_DATA[] ReadData(int DataID, DateTime Start, DateTime End, byte DeepType = 0, ushort DeepCount = 0)
        {
            SelectData(DataID);
            // A nonzero depth selects EXE_DEEP; otherwise StartDT and EndDT define the interval.
            cMain.Data.ExecuteType = DeepCount > 0 ? cConst.EXE_DEEP : (byte)0;
            cMain.Data.StartDT = Start;
            cMain.Data.EndDT = End;
            cMain.Data.DeepPeriodType = DeepType;
            cMain.Data.DeepPeriodCount = DeepCount;
            cMain.SaveDataToFile(0, Dev.UniqueKey);
            // CheckData(1, 0, 1) must accept the saved settings before request 19.
            Assert.True(cMain.CheckData(1, 0, 1));
            Assert.Equal(0, Run(19));
            return DataFile(DataID);
        }

        private static unsafe cSetting.FILE_DATA[] DataFile(int DataID)
        {
            // The path is TMP_FOLDER, then the module folder, then a hash of key + "D" + DataID,
            // with ".dss". Backslashes are swapped so the path works on any OS.
            string Name = (cMain.TMP_FOLDER + cGroup.ActiveModule.ModuleName + "\\" + cMain.CreateHashString(Dev.UniqueKey + "D" + DataID) + ".dss").Replace('\\', Path.DirectorySeparatorChar);
            byte[] b = File.ReadAllBytes(Name);
            // The file is read as an array of FILE_DATA records. Integer division drops any
            // partial trailing record.
            cSetting.FILE_DATA[] Res = new cSetting.FILE_DATA[b.Length / sizeof(cSetting.FILE_DATA)];
            // The bytes are reinterpreted through a pointer, which needs unsafe code and an
            // unmanaged FILE_DATA.
            fixed (byte* p = b)
                for (int i = 0; i < Res.Length; i++)
                    Res[i] = ((cSetting.FILE_DATA*)p)[i];
            return Res;
        }

        /// <summary>
        /// C builds a date from the C* fields and Dt from the D* fields. At 674, Dt holds the
        /// maximum's time.
        /// </summary>
        private static DateTime C(cSetting.FILE_DATA d) { return new DateTime(d.CYear, d.CMonth, d.CDay, d.CHour, d.CMin, d.CSec); }
        private static DateTime Dt(cSetting.FILE_DATA d) { return new DateTime(d.DYear, d.DMonth, d.DDay, d.DHour, d.DMin, d.DSec); }

        /// <summary>Записи архива энергии: периоды, кончающиеся в Ends, по 3 тарифа (сумма, T1, T2), значения архива начала периода</summary>
        private static void AssertArchive(cSetting.FILE_DATA[] Got, Dictionary<DateTime, double[]> Archive, Func<DateTime, DateTime> PeriodStart, params DateTime[] Ends)
        {
            // Each end e gives tariffs 0..2, MC 0, State 0, with values from the archive entry one
            // period before e. Day end T-1 takes Days[T-2]: 11.25, 8.0, 3.25.
            var Expected = Ends.SelectMany(e => Enumerable.Range(0, 3).Select(t => new { MC = 0, T = t, DT = e, V = Archive[PeriodStart(e)][t] })).ToList();
            // Both sides are sorted by time and tariff, so the record order in the file does not
            // matter.
            Assert.Equal(Expected.Select(e => (e.MC, e.T, e.DT, e.V, 0)).OrderBy(e => e.DT).ThenBy(e => e.T),
                Got.Select(g => (g.MCID, g.TariffID, C(g), g.Value, g.State)).OrderBy(e => e.Item3).ThenBy(e => e.TariffID));
        }

        [Fact]
        public void DataSettingsGiveTheItemsTheirMCsTariffsAndPeriods()
        {
            Start();
            var Items = new[] {
                new { ID = 5, MC = 1, Tariff = 3, Fixed = true, Val = 4, Period = 6 }, new { ID = 10, MC = 1, Tariff = 3, Fixed = true, Val = 4, Period = 3 },
                new { ID = 11, MC = 1, Tariff = 3, Fixed = true, Val = 5, Period = 3 }, new { ID = 12, MC = 1, Tariff = 3, Fixed = true, Val = 4, Period = 4 },
                new { ID = 13, MC = 1, Tariff = 3, Fixed = true, Val = 5, Period = 4 }, new { ID = 14, MC = 1, Tariff = 3, Fixed = true, Val = 4, Period = 5 },
                new { ID = 15, MC = 1, Tariff = 3, Fixed = true, Val = 5, Period = 5 }, new { ID = 16, MC = 1, Tariff = 3, Fixed = true, Val = 2, Period = 4 },
                new { ID = 20, MC = 46, Tariff = 1, Fixed = true, Val = 0, Period = 6 }, new { ID = 51, MC = 4, Tariff = 1, Fixed = true, Val = 0, Period = 6 },
                new { ID = 21, MC = 1, Tariff = 1, Fixed = false, Val = 7, Period = 1 }, new { ID = 25, MC = 6, Tariff = 1, Fixed = false, Val = 1, Period = 1 },
                new { ID = 26, MC = 6, Tariff = 1, Fixed = false, Val = 1, Period = 1 } };
            foreach (var i in Items)
            {
                Assert.Equal(0, cMain.LoadDataStruct(0, i.ID));
                // Expected MC count, tariff count, fixed types, value type and period type for
                // each data ID.
                Assert.Equal((i.MC, i.Tariff, i.Fixed, i.Val, i.Period), (cMain.Data.MCCount, cMain.Data.TariffCount, cMain.Data.FixedTypes, (int)cMain.Data.ValType, (int)cMain.Data.PeriodType));
            }

            //профиль: период из PROFI(1), показатели - по кодам каналов профиля (1 - A+, 2 - A-, 3 - R+, 4 - R-)
            SelectData(25);
            cMain.SaveDataToFile(0, Dev.UniqueKey);
            Assert.True(cMain.CheckDataSetting(1, 0, 1));
            Assert.Equal(0, Run(20));
            // Request 20 sets the profile to 30-minute periods read from PROFI(1).
            Assert.Equal((5, 1, 30), ((int)cMain.tmpData.ValType, (int)cMain.tmpData.PeriodType, (int)cMain.tmpData.PeriodCount));
            // Six MC slots: four channel codes, the rest 0.
            Assert.Equal(new[] { 1, 2, 3, 4, 0, 0 }, cMain.tmpData.MCInfo.Select(m => m.PQType));
            Assert.All(cMain.tmpData.MCInfo, m => Assert.Equal((3, 10), (m.PQGroup, m.PQMSU)));
            Meter.WaitLog("R1 PROFI(1)");

            //средняя мощность: период усреднения TAVER
            SelectData(21);
            cMain.SaveDataToFile(0, Dev.UniqueKey);
            Assert.True(cMain.CheckDataSetting(1, 0, 1));
            Assert.Equal(0, Run(20));
            Assert.Equal((7, 1, 30), ((int)cMain.tmpData.ValType, (int)cMain.tmpData.PeriodType, (int)cMain.tmpData.PeriodCount));
            Assert.Equal((3, 57, 10), (cMain.tmpData.MCInfo[0].PQGroup, cMain.tmpData.MCInfo[0].PQType, cMain.tmpData.MCInfo[0].PQMSU));

            //качество: показатели таблицы
            SelectData(20);
            cMain.SaveDataToFile(0, Dev.UniqueKey);
            Assert.True(cMain.CheckDataSetting(1, 0, 1));
            Assert.Equal(0, Run(20));
            Assert.Equal(new[] { 27, 28, 29, 34 }, cMain.tmpData.MCInfo.Take(4).Select(m => m.PQType));
            Assert.Equal((5, 10), (cMain.tmpData.MCInfo[45].PQGroup, cMain.tmpData.MCInfo[45].PQType));
            //прибор показателя: у ce308 его нет - идентификатор пуст, без заполнения буфера хоста
            Assert.All(cMain.tmpData.MCDevice, d => Assert.Equal("", d.Identifier));
        }

        [Fact]
        public void CurrentEnergyIsTheMetersReadingOfEachTariff()
        {
            Start();
            cSetting.FILE_DATA[] Got = ReadData(5, T, T);
            // Each tariff's reading under MC 0. T1 plus T2 equals the sum.
            Assert.Equal(new[] { (0, 0, 12345.67), (0, 1, 8000.10), (0, 2, 4345.57) }, Got.Select(g => (g.MCID, g.TariffID, g.Value)).OrderBy(g => g.TariffID));
            Assert.All(Got, g => Assert.Equal(0, g.State));
            Meter.WaitLog("R1 ET0PE()");
        }

        [Fact]
        public void DayMonthAndYearArchivesGiveExactlyThePeriodsAskedOverAnIntervalAndADepth()
        {
            Start();
            // A period starts one day, month or year before its end.
            Func<DateTime, DateTime> Day = e => e.AddDays(-1), Month = e => e.AddMonths(-1), Year = e => e.AddYears(-1);
            // A four-day interval gives only ends T-2..T, because T-4 is not in the meter. A depth
            // of 2 days gives ends T-1 and T.
            foreach (int ID in new[] { 10, 11 })
            {
                //интервал 4 суток: сутки T-4 в счётчике нет, T-3..T-1 есть; запись суток - в их конце
                AssertArchive(ReadData(ID, T.AddDays(-4), T), Days, Day, T.AddDays(-2), T.AddDays(-1), T);
                //глубина 2 суток от текущего момента
                AssertArchive(ReadData(ID, T, T, cConst.DAY, 2), Days, Day, T.AddDays(-1), T);
            }
            foreach (int ID in new[] { 12, 13 })
            {
                // The interval M-3..M-1 gives the months ending M-2 and M-1.
                AssertArchive(ReadData(ID, M.AddMonths(-3), M.AddMonths(-1)), Months, Month, M.AddMonths(-2), M.AddMonths(-1));
                // A depth of 3 months gives three months, starting M-3, M-2 and M-1.
                AssertArchive(ReadData(ID, T, T, cConst.MON, 3), Months, Month, M.AddMonths(-2), M.AddMonths(-1), M);
            }
            foreach (int ID in new[] { 14, 15 })
            {
                // Only Y-1 is in the meter, so both the interval and the depth yield just the year
                // ending Y.
                AssertArchive(ReadData(ID, Y.AddYears(-3), Y), Years, Year, Y);
                AssertArchive(ReadData(ID, T, T, cConst.YEAR, 2), Years, Year, Y);
            }
            Meter.WaitLog("R1 EMD(" + D(T.AddDays(-1)) + ")");
            Meter.WaitLog("R1 LST02()");
        }

        [Fact]
        public void MaximumPowerOfAMonthComesWithItsTime()
        {
            Start();
            cSetting.FILE_DATA[] Got = ReadData(16, M.AddMonths(-3), M);
            cSetting.FILE_DATA g = Assert.Single(Got);
            // The maximum is recorded at the end of its month, M, with value 3.5.
            Assert.Equal((0, 0, M, 3.5, 0), (g.MCID, g.TariffID, C(g), g.Value, g.State));
            Assert.Equal(M.AddMonths(-1).AddDays(4).AddHours(18).AddMinutes(30), Dt(g));
        }

        [Fact]
        public void AveragePowerIsTheLastAveragingPeriod()
        {
            Start();
            cSetting.FILE_DATA g = Assert.Single(ReadData(21, T, T));
            Assert.Equal((0, 0, 1.582, 0), (g.MCID, g.TariffID, g.Value, g.State));
            Meter.WaitLog("R1 TAVER(1)");
        }

        [Fact]
        public void LoadProfileGivesEachIntervalOfItsChannelsOverAnIntervalAndADepth()
        {
            Start();
            foreach (int ID in new[] { 25, 26 })
            {
                //интервал 00:00..02:00 вчера: 4 получаса, каналы A+ (GRAPE) и A- (GRAPI); каналов R+/R- в счётчике нет
                DateTime Day = T.AddDays(-1);
                cSetting.FILE_DATA[] Got = ReadData(ID, Day, Day.AddHours(2));
                // Half-hour i is recorded at its end, Day + 30·(i+1) minutes. Yesterday
                // 00:00–00:30 gives 00:30 and 101; A- is divided by 1000.
                var Expected = new[] { 0, 1 }.SelectMany(mc => Enumerable.Range(0, 4).Select(i => (mc, Day.AddMinutes(30 * (i + 1)), mc == 0 ? Grape(Day, i) : Grape(Day, i) / 1000)));
                // Rounded to three decimals, as the meter's lines have.
                Assert.Equal(Expected.OrderBy(e => e.mc).ThenBy(e => e.Item2), Got.Select(g => (g.MCID, C(g), Math.Round(g.Value, 3))).OrderBy(e => e.MCID).ThenBy(e => e.Item2));
                Assert.All(Got, g => Assert.Equal(0, g.State));

                //глубина 2 часа: получасы от начала часа двумя часами раньше
                DateTime Now = DateTime.Now;
                // Now is taken before the request, so the range at 704 covers the whole read.
                Got = ReadData(ID, T, T, cConst.HOUR, 2);
                // The half-hour starting 30 minutes before each record gives day and index. A
                // record at 10:30 today gives index 20, so value 21 (divided by 1000 for A-).
                Assert.All(Got, g => Assert.Equal(Grape(C(g).AddMinutes(-30).Date, (int)(C(g).AddMinutes(-30) - C(g).AddMinutes(-30).Date).TotalMinutes / 30) / (g.MCID == 0 ? 1 : 1000), g.Value, 3));
                // Four or five half-hours of MC 0, depending on whether the current one is
                // included.
                Assert.InRange(Got.Count(g => g.MCID == 0), 4, 5);
                Assert.All(Got, g => Assert.InRange(C(g), Now.AddHours(-2), Now.AddMinutes(31)));
            }
            Meter.WaitLog("R1 GRAPE(" + D(T.AddDays(-1)) + ")");
        }

        [Fact]
        public void PowerQualityAndVoltageAsymmetryAreTheMetersValuesUnderTheirCaptions()
        {
            Start();
            ReadData(20, T, T);
            ucDataPage Page = new ucDataPage();
            Page.ShowArchive();
            //показатель, как его называет страница, - значение счётчика; показателей, которых счётчик не даёт, нет
            var Expected = new Dictionary<string, double> { { "Частота сети", 50.01 }, { "Активная мощность суммарная", 1.6453 }, { "Реактивная мощность суммарная", 0.2450 },
                { "Несимметрия напряжений по обратной последовательности", 0.52 }, { "Несимметрия напряжений по нулевой последовательности", 0.48 },
                { "Несимметрия напряжений 3", 0.50 }, { "Несимметрия напряжений 4", 0.50 } };
            foreach (var (Name, V) in new[] { ("Напряжение", new[] { 230.12, 229.87, 231.05 }), ("Ток", new[] { 2.345, 1.870, 3.012 }),
                ("Активная мощность", new[] { 0.5310, 0.4130, 0.7013 }), ("Реактивная мощность", new[] { 0.0810, 0.0650, 0.0990 }), ("Коэффициент мощности", new[] { 0.98, 0.99, 0.97 }) })
                for (int i = 0; i < 3; i++) Expected[Name + " фазы " + "ABC"[i]] = V[i];
            // Values are formatted with the page's ValueFormat, or the default when it is null.
            Assert.Equal(Expected.Select(e => (e.Key, e.Value.ToString(cMain.DataPage.ValueFormat ?? ""))).OrderBy(e => e.Key),
                Page.dgvArchive.Rows.Cast<DataGridViewRow>().Select(r => ((string)r.Cells[1].Value, (string)r.Cells[3].Value)).OrderBy(e => e.Item1));

            cSetting.FILE_DATA[] Got = ReadData(51, T, T);
            // Sorted by MC, the four asymmetry values come out in the order shown.
            Assert.Equal(new[] { 0.52, 0.48, 0.50, 0.50 }, Got.OrderBy(g => g.MCID).Select(g => g.Value));
        }

        [Fact]
        public void IntervalWithItsStartAfterItsEndIsRefusedWithTheProgramsMessage()
        {
            Start();
            SelectData(10);
            cMain.Data.ExecuteType = 0;
            cMain.Data.StartDT = T;
            cMain.Data.EndDT = T.AddDays(-2);
            string Message = null;
            Dialog.Answer(f => { Message = Dialog.Text(f); f.Close(); });
            Assert.False(cMain.CheckData(1, 0, 1));
            Assert.Equal(cConst.INTERVAL_ERR_CAP, Message);
            // Also pins the message text itself.
            Assert.Equal("Неверно задан интервал: начало должно быть раньше конца", Message);
        }
        #endregion

        #region Счёт периодов
        private static object Tools(string Name, params object[] Args)
        {
            // ReadDataTools is found by name in the program's assembly and invoked by reflection
            // with a null target, so it may be non-public and must be static.
            Type t = typeof(cMain).Assembly.GetType("v1.ReadDataTools");
            return t.GetMethod(Name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, Args);
        }

        [Fact]
        public void PeriodArithmeticOfIntervalDepthBoundariesAndBillingDay()
        {
            DateTime dt = new DateTime(2026, 3, 4, 10, 20, 30);
            //начало текущих суток, месяца учёта (с расчётного дня) и года учёта
            Assert.Equal(new DateTime(2026, 3, 4), Tools("GetCurrentDate", dt));
            // Billing day 0 and day 1 both give the 1st.
            Assert.Equal(new DateTime(2026, 3, 1), Tools("GetCurrentMonth", dt, 1));
            Assert.Equal(new DateTime(2026, 3, 1), Tools("GetCurrentMonth", dt, 0));
            // A date before the billing day falls in the previous month, across the year too: 9
            // January with day 10 gives 10 December.
            Assert.Equal(new DateTime(2026, 2, 5), Tools("GetCurrentMonth", dt, 5));       //до расчётного дня - предыдущий месяц
            Assert.Equal(new DateTime(2026, 3, 4), Tools("GetCurrentMonth", dt, 4));
            Assert.Equal(new DateTime(2025, 12, 10), Tools("GetCurrentMonth", new DateTime(2026, 1, 9), 10));
            Assert.Equal(new DateTime(2026, 1, 1), Tools("GetCurrentYear", dt, 1));
            // The year likewise starts at January's billing day of the previous year when the date
            // is earlier.
            Assert.Equal(new DateTime(2025, 1, 10), Tools("GetCurrentYear", new DateTime(2026, 1, 9), 10));

            //запись кончается в DT: её период начинается сутками, месяцем, годом раньше (через границы месяца и года)
            Assert.Equal(new DateTime(2026, 2, 28), Tools("GetPeriodStart", new DateTime(2026, 3, 1), 0));
            // From ends 1 March and 1 January, type 0 goes back a day, 1 a month and 2 a year.
            Assert.Equal(new DateTime(2025, 12, 31), Tools("GetPeriodStart", new DateTime(2026, 1, 1), 0));
            Assert.Equal(new DateTime(2025, 12, 1), Tools("GetPeriodStart", new DateTime(2026, 1, 1), 1));
            Assert.Equal(new DateTime(2025, 1, 1), Tools("GetPeriodStart", new DateTime(2026, 1, 1), 2));

            //интервал хоста: периоды между началом и концом, каждый - своим концом
            Assert.Equal(3, cMain.CountDataPeriods(new DateTime(2026, 2, 27), new DateTime(2026, 3, 2), cConst.DAY, 1));
            // Days ending 28 February, 1 March and 2 March. The start is rounded down to its day,
            // and RaundDTAndAddPeriod gives the first end.
            Assert.Equal(3, cMain.CountDataPeriods(new DateTime(2026, 2, 27, 13, 0, 30), new DateTime(2026, 3, 2), cConst.DAY, 1)); //начало - с начала суток, и секунды
            Assert.Equal(new DateTime(2026, 2, 28), cMain.RaundDTAndAddPeriod(new DateTime(2026, 2, 27, 13, 0, 0), cConst.DAY, 1));
            Assert.Equal(2, cMain.CountDataPeriods(new DateTime(2025, 11, 1), new DateTime(2026, 1, 1), cConst.MON, 1));
            Assert.Equal(new DateTime(2026, 1, 1), cMain.RaundDTAndAddPeriod(new DateTime(2025, 12, 1), cConst.MON, 1));
            Assert.Equal(1, cMain.CountDataPeriods(new DateTime(2025, 1, 1), new DateTime(2026, 1, 1), cConst.YEAR, 1));
            // 00:00..02:00 in 30-minute steps gives 4 periods.
            Assert.Equal(4, cMain.CountDataPeriods(new DateTime(2026, 3, 4), new DateTime(2026, 3, 4, 2, 0, 0), cConst.MIN, 30));
            // A start after the end gives 0.
            Assert.Equal(0, cMain.CountDataPeriods(new DateTime(2026, 3, 4), new DateTime(2026, 3, 3), cConst.DAY, 1));

            //глубина: от текущего момента назад
            cMain.Data.DeepPeriodType = cConst.MON;
            cMain.Data.DeepPeriodCount = 2;
            // Before bounds EndDT from below; the depth counts back from now.
            DateTime Before = DateTime.Now;
            cMain.SetDataIntervalFromDeep();
            Assert.InRange(cMain.Data.EndDT, Before, DateTime.Now);
            Assert.Equal(cMain.Data.EndDT.AddMonths(-2), cMain.Data.StartDT);
        }
        #endregion
    }
}
