using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using AdminTools;
using Xunit;
using static AdminTools.Tests.MeterStandIn;

namespace AdminTools.Tests
{
    /// <summary>
    /// Журналы (запрос 23: cMain.ExecuteJournal -> DeviceGetJournalEvents, DeviceGetJournalEventDesc) и команды
    /// (запрос 10: cMain.ExecuteCommand -> DeviceExecuteCommand) модуля ce308 через cMain.ExecuteDeviceRequest
    /// против заглушки счётчика (MeterStandIn, копия meter.txt во временной папке), как в MeterLinkTests
    /// </summary>
    public class JournalsCommandsTests : IDisposable
    {
        private readonly MeterStandIn Meter = new MeterStandIn();

        public void Dispose()
        {
            Meter.Dispose();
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
            // The journal structure must load before the Source table below is read.
            Assert.Equal(0, cMain.LoadJournalStruct(0, JournalID));
            // Every source of the journal is set, so ticks left from an earlier call never carry
            // over; only IDs listed in Sources stay checked.
            for (int i = 0; i < cMain.Journal.Source.Length; i++)
                cMain.Journal.Source[i].Checked = Sources.Contains(cMain.Journal.Source[i].ID);
            // A null From selects depth mode, in which To is not used. The interval is derived
            // from Deep days by SetJournalIntervalFromDeep.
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
            // The settings are saved under the device key before request 23 runs.
            cMain.SaveJournalToFile(Dev.UniqueKey);
            Assert.Equal(0, Run(23));
            Assert.Equal(cConst.REQ_OK_CAP, Dev.ErrorDescription);

            // The result file is named from the hash of UniqueKey + "J" + JournalID, in the ce308
            // subfolder of TMP_FOLDER.
            string[] L = File.ReadAllLines(cMain.TMP_FOLDER + "ce308\\" + cMain.CreateHashString(Dev.UniqueKey + "J" + JournalID) + ".dss");
            List<Ev> Events = new List<Ev>();
            // Each record is laid out as source, time and value count n, then n pairs of type and
            // value. Only the values are kept. With n = 2, the types sit at p+3 and p+5, the
            // values at p+4 and p+6, and the next record starts at p+7. A truncated record throws.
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

        /// <summary>
        /// The meter writes a two-digit year and a comma between date and time, always in the
        /// invariant culture.
        /// </summary>
        private static string MeterDT(DateTime dt)
        {
            return dt.ToString("dd.MM.yy,HH:mm:ss", CultureInfo.InvariantCulture);
        }

        [Fact]
        public void JournalsJRNOfTheMeterGiveTheRecordsOfTheIntervalOrDepthWithTheirDescriptions()
        {
            DateTime Hour = DateTime.Now.AddHours(-1), Days = DateTime.Now.AddDays(-3);
            // The time is cut to whole seconds because the meter text has no fractions, so the
            // comparison with the shown DT can be exact.
            Hour = Hour.AddTicks(-(Hour.Ticks % TimeSpan.TicksPerSecond));
            // There are two JRN1D records, one an hour old and one three days old. Depth 1 returns
            // only the first, and depth 5 returns both.
            Meter.Open("JRN1D=(" + MeterDT(Hour) + ",7,03,0000002A)(" + MeterDT(Days) + ",6,01,00000000)");

            //журнал записи (69): источники 0 (JRN01, Journal_Write) и 2 (JRN03); номер, признаки (порт, доступ) - биты кода, текст - данные
            List<Ev> Events = ReadJournal(69, new[] { 0, 2 }, new DateTime(2026, 12, 1), new DateTime(2026, 12, 9, 23, 59, 59));
            // Source 0 records come before source 2, in the order the file holds them.
            Assert.Equal(new[] { "0 01.12.2026 09:02:41", "0 08.12.2026 10:15:00", "2 05.12.2026 11:20:00" }, Events.Select(e => e.Source + " " + e.DT));
            Assert.Equal(new[] { "2", "+-----", "----", "00000000" }, Events[0].Values);
            Assert.Equal(new[] { "1", "--+---", "----", "0000001E" }, Events[2].Values);
            Assert.True(Meter.Logged("R1 JRN01()"));

            //другой интервал: нет записей
            Assert.Empty(ReadJournal(69, new[] { 0, 2 }, new DateTime(2026, 1, 1), new DateTime(2026, 1, 2)));

            //электропитание (100): источник 0x39 (JRN1D) на глубину 1 сутки - только запись последнего часа
            Events = ReadJournal(100, new[] { 0x39 }, null, DateTime.Now, 1);
            Assert.Single(Events);
            Assert.Equal(Hour.ToString("dd.MM.yyyy HH:mm:ss"), Events[0].DT);
            // The hex data 0000002A is shown as decimal 42. Code 03 sets the two lowest bits,
            // which gives "++---".
            Assert.Equal(new[] { "7", "++---", "42" }, Events[0].Values);
            Assert.Equal(2, ReadJournal(100, new[] { 0x39 }, null, DateTime.Now, 5).Count);

            //состояние реле (64): источник 0 (JRN18); текст - данные записи, столбец со своим заголовком (не "Неделя" перехода лето/зима)
            Events = ReadJournal(64, new[] { 0 }, new DateTime(2026, 12, 1), new DateTime(2026, 12, 9));
            Assert.Equal(new[] { "2", "00000001" }, Events[0].Values);
            // The second value column must keep its own caption, not the one for the summer/winter
            // week.
            Assert.Equal("Состояние реле", cSetting.GetCaption(2, 0, cMain.Journal.EventValue[1].CaptionID));

            //журнал, которого нет в счётчике (JRN05): событий нет
            Assert.Empty(ReadJournal(106, new[] { 1 }, new DateTime(2020, 1, 1), DateTime.Now));
        }

        [Fact]
        public void JournalsByObisCodeGiveTheRecordsOfTheIntervalWithTheirDescriptions()
        {
            Meter.Open();

            //коррекция времени (81, 0.0.99.98.1.255): код - число со знаком
            List<Ev> Events = ReadJournal(81, new[] { 81 }, new DateTime(2026, 12, 1), new DateTime(2026, 12, 10));
            Assert.Equal(new[] { "08.12.2026 10:00:00" }, Events.Select(e => e.DT));
            Assert.Equal(new[] { "-2" }, Events[0].Values);
            Assert.True(Meter.Logged("R1 0.0.99.98.1.255()"));

            //состояние (85, 0.0.99.98.5.255): два набора признаков - младший и старший байт кода
            Events = ReadJournal(85, new[] { 85 }, new DateTime(2026, 12, 1), new DateTime(2026, 12, 10));
            Assert.Equal(new[] { "+-------", "-+------" }, Single(Events).Values);

            //реле (89, 0.0.99.98.8.255): признаки - биты кода
            Events = ReadJournal(89, new[] { 89 }, new DateTime(2026, 12, 1), new DateTime(2026, 12, 10));
            Assert.Equal("+-+-", Single(Events).Values[0]);

            //отказ доступа (80, 0.0.99.98.0.255): интервал с одной записью из двух, затем пустой интервал
            Events = ReadJournal(80, new[] { 80 }, new DateTime(2026, 12, 5), new DateTime(2026, 12, 10));
            Assert.Equal(new[] { "09.12.2026 06:00:00" }, Events.Select(e => e.DT));
            // The text comes from setting caption 2466, so it follows the chosen language.
            Assert.Equal(cSetting.GetCaption(2, 0, 2466), Events[0].Values[0]);
            Assert.Empty(ReadJournal(80, new[] { 80 }, new DateTime(2026, 11, 1), new DateTime(2026, 11, 30)));
        }

        [Fact]
        public void JournalsOfTheCE208GiveTheDLT645EventRecordsOfTheIntervalWithTheirDescriptions()
        {
            Meter.Start("model=CE208");
            Meter.Connect("DLT645", "02123456");
            // The session has to be open (request 2) before the DLT645 journals can be read.
            Assert.Equal(0, Run(2));

            //отключения питания (59, записи 03.11.00.nn): записи 1-9 декабря - номер записи, признаки отключения и включения
            List<Ev> Events = ReadJournal(59, new[] { 0 }, new DateTime(2026, 12, 1), new DateTime(2026, 12, 9));
            Assert.Equal(new[] { "08.12.2026 10:15:00", "01.12.2026 09:02:41" }, Events.Select(e => e.DT));
            Assert.Equal(new[] { "2", "++" }, Events[1].Values);
            Assert.True(Meter.Logged("DLT645 68103254769800681104343344366A16"));     //чтение записи 1: DI 01 00 11 03 (+33)
            Assert.Equal(3, ReadJournal(59, new[] { 0 }, new DateTime(2026, 1, 1), new DateTime(2026, 12, 31)).Count);   //записи 4 нет

            //вскрытие клеммной крышки (60, 03.30.0E.nn): последняя запись без окончания - крышка не закрыта
            Events = ReadJournal(60, new[] { 0 }, new DateTime(2026, 12, 1), new DateTime(2026, 12, 9));
            Assert.Equal(new[] { "1", "+-", "" }, Events[0].Values);
            Assert.Equal(new[] { "2", "++", "04.12.2026 23:10:00" }, Events[1].Values);

            //установка времени (53, 03.30.04.nn): время до установки - время события, установленное - значение
            Events = ReadJournal(53, new[] { 0 }, new DateTime(2026, 12, 1), new DateTime(2026, 12, 10));
            Assert.Equal(("09.12.2026 11:55:42", "09.12.2026 12:00:00"), (Events[0].DT, Events[0].Values[1]));

            //реле (63): источники отключения (1D.00.01.nn) и включения (1E.00.01.nn); записи самодиагностики (51) нет
            Assert.Equal(new[] { "0 03.12.2026 08:00:00", "1 03.12.2026 08:30:00" }, ReadJournal(63, new[] { 0, 1 }, new DateTime(2026, 12, 1), new DateTime(2026, 12, 9)).Select(e => e.Source + " " + e.DT));
            Assert.Empty(ReadJournal(51, new[] { 0 }, new DateTime(2020, 1, 1), DateTime.Now));
        }

        /// <summary>
        /// This fails the test unless there is exactly one event.
        /// </summary>
        private static Ev Single(List<Ev> Events)
        {
            Assert.Single(Events);
            return Events[0];
        }

        /// <summary>Команда CommandID (запрос 10) со значениями редакторов Values</summary>
        private static int Command(int CommandID, params string[] Values)
        {
            // The editor count must equal the number of Values, so every editor gets a value. The
            // raw result of request 10 is returned so callers can check error codes.
            Assert.Equal(0, cMain.LoadCommandStruct(0, CommandID));
            Assert.Equal(Values.Length, cMain.Command.Value.Length);
            for (int i = 0; i < Values.Length; i++) cMain.Command.Value[i].Value = Values[i];
            return Run(10);
        }

        [Fact]
        public void TariffSwitchCommandWritesTheTariffOfItsListItem()
        {
            Meter.Open();
            Assert.Equal("1", Meter.Stored("TRCUR"));
            Assert.Equal(0, Command(0, "0"));                    //пункт 0 редактора (3506) - значение 0
            Assert.Equal("0", Meter.Stored("TRCUR"));
            Assert.True(Meter.Logged("W1 TRCUR(0)"));
            Assert.Equal(0, Command(0, "1"));
            Assert.Equal("1", Meter.Stored("TRCUR"));
        }

        [Fact]
        public void MacCommandWritesTwelveHexDigitsAndRefusesOthers()
        {
            Meter.Open();
            // Lower-case hex input is stored in upper case.
            Assert.Equal(0, Command(5, "a1b2c3d4e5f6"));
            Assert.Equal("A1B2C3D4E5F6", Meter.Stored("MAC__"));
            Assert.True(Meter.Logged("W1 MAC__(A1B2C3D4E5F6)"));

            // A non-hex digit is refused with ERR_DEVICE. The error text carries the value, and
            // the stored MAC stays as it was.
            Assert.Equal(cSetting.ERR_DEVICE, Command(5, "A1B2C3D4E5FZ"));
            Assert.Contains("A1B2C3D4E5FZ", Dev.ErrorDescription);
            Assert.Equal("A1B2C3D4E5F6", Meter.Stored("MAC__"));
        }

        [Fact]
        public void SerialNumberCommandWritesTheNumberThatTheSearchThenReads()
        {
            Meter.Open();
            Assert.Equal(0, Command(10, "123456789012"));
            Assert.Equal("123456789012", Meter.Stored("SNUMB"));
            Assert.Equal(0, Run(1));                             //поиск читает SNUMB()
            Assert.Equal("123456789012", Dev.SerialNumber);

            // Parentheses delimit values in the meter frames, as in W1 TRCUR(0). A value
            // containing them is refused, and the stored number is kept.
            Assert.Equal(cSetting.ERR_DEVICE, Command(10, "12(34)"));
            Assert.Equal("123456789012", Meter.Stored("SNUMB"));
        }

        [Fact]
        public void RelayCommandsSwitchTheirRelay()
        {
            Meter.Open();
            // Commands 15 and 16 leave 1 and 2 in CMDCT respectively.
            Assert.Equal(0, Command(15, "+"));
            Assert.Equal("1", Meter.Stored("CMDCT"));
            Assert.Equal(0, Command(16, "+"));
            Assert.Equal("2", Meter.Stored("CMDCT"));
            Meter.WaitLog("W1 CMDCT(2)");
        }
    }
}
