/*
 * Builds the ce208 event journals from DL/T 645-2007 event records and defines Journal_DLT645, the
 * source that reads them. Each Create method calls NewJournal with one Journal_DLT645 source; the
 * relay journal adds a second one. The source is given the record's DI bytes, the offsets of the
 * start and end times, and a callback that fills the journal's extra columns. GetJournalEvents
 * collects up to ten records into a list, and GetJournalEventDesc later fills one listed event's
 * buffers. Column 0 holds the record number, and the callback fills the rest in the order
 * NewJournal added them.
 */
using System;
using ZALTETRA;
using ZALTETRA.Journal;

namespace v1
{
    unsafe partial class JJournalsInits
    {



        public JJournalsInits()
        {
           
            
        }

        // Журналы ce208: записи событий счётчика DL/T 645-2007 (источник Journal_DLT645), раздел sectionType.
        // Значения события: номер записи в счётчике (1 - последняя), затем значения, которые заполняет описание события.

        public JJournal CreateJournalOverLimits(int id, byte sectionType)
        {
            //превышение мощности (нагрузки)
            return NewJournal(id, sectionType, 0x1C00, new Journal_DLT645(0x1C00, 0, 0x03, 0x12, 0x01, 0, 6, SetDTEndToOneGetEventDesc), DTEnd(0x1C12));
        }

        public JJournal CreateJournalsSelfChecking(int id, byte sectionType)
        {
            //такой записи в DL/T 645-2007 нет (как и коррекции времени, калибровки, ошибок пароля, блокировки записи): DI2 CC - изготовителя, как у 04 CC ..
            return NewJournal(id, sectionType, 0x1C01, new Journal_DLT645(0x1C01, 0, 0x03, 0xCC, 0x01, 0, 6, SetDTEndToOneGetEventDesc), DTEnd(0x1C12));
        }

        /// <summary>
        /// Journals built with end offset -1 get no extra columns and use NullGetEventDesc, so only
        /// the event time and the record number are filled.
        /// </summary>
        public JJournal CreateJJournalsMeterinitialization(int id, byte sectionType)
        {
            //очистка счётчика
            return NewJournal(id, sectionType, 0x1C02, new Journal_DLT645(0x1C02, 0, 0x03, 0x30, 0x01, 0, -1, NullGetEventDesc));
        }

        /// <summary>
        /// Start offset 4 skips four leading record bytes, and end offset 10 reads the six bytes
        /// right after the start time. SetDTEndToOneGetEventDesc copies that end time into column
        /// 1.
        /// </summary>
        public JJournal CreateJJournalsTimeWrite(int id, byte sectionType)
        {
            //установка времени: оператор, время до и после
            return NewJournal(id, sectionType, 0x1C03, new Journal_DLT645(0x1C03, 0, 0x03, 0x30, 0x04, 4, 10, SetDTEndToOneGetEventDesc), DTEnd(0x1C13));
        }

        public JJournal CreateJJournalsTimeCorrection(int id, byte sectionType)
        {
            //широковещательная коррекция (08): время до и после
            return NewJournal(id, sectionType, 0x1C04, new Journal_DLT645(0x1C04, 0, 0x03, 0xCC, 0x02, 0, 6, SetDTEndToOneGetEventDesc), DTEnd(0x1C13));
        }

        public JJournal CreateJJournalsCalibrationParameter(int id, byte sectionType)
        {
            return NewJournal(id, sectionType, 0x1C05, new Journal_DLT645(0x1C05, 0, 0x03, 0xCC, 0x03, 0, -1, NullGetEventDesc));
        }

        public JJournal CreateJJournalsLossZeroLine(int id, byte sectionType)
        {
            //потеря напряжения при токе нагрузки
            return NewJournal(id, sectionType, 0x1C06, new Journal_DLT645(0x1C06, 0, 0x03, 0x01, 0x01, 0, -1, NullGetEventDesc));
        }

        public JJournal CreateJJournalsPasswordError(int id, byte sectionType)
        {
            return NewJournal(id, sectionType, 0x1C07, new Journal_DLT645(0x1C07, 0, 0x03, 0xCC, 0x04, 0, -1, NullGetEventDesc));
        }

        public JJournal CreateJJournalsWriteLocking(int id, byte sectionType)
        {
            return NewJournal(id, sectionType, 0x1C08, new Journal_DLT645(0x1C08, 0, 0x03, 0xCC, 0x05, 0, 6, SetDTEndToOneGetEventDesc), DTEnd(0x1C12));
        }

        public JJournal CreateJJournalsPoweroff(int id, byte sectionType)
        {
            // Here column 1 is a Flags list box instead of an end time;
            // Journal_PowerOffGetEventDesc writes its two bytes.
            return NewJournal(id, sectionType, 0x1C09, new Journal_DLT645(0x1C09, 0, 0x03, 0x11, 0x00, 0, 6, Journal_PowerOffGetEventDesc), Flags(0x1C14, 0x1C15, 0x1C16));
        }

        public JJournal CreateJJournalsTOpenTerminalCover(int id, byte sectionType)
        {
            // Flags becomes column 1 and DTEnd column 2, which matches the pValue indices 1 and 2
            // used by Journal_OpenTerminalCoverGetEventDesc.
            return NewJournal(id, sectionType, 0x1C0A, new Journal_DLT645(0x1C0A, 0, 0x03, 0x30, 0x0E, 0, 6, Journal_OpenTerminalCoverGetEventDesc), Flags(0x1C17, 0x1C18, 0x1C19), DTEnd(0x1C12));
        }

        public JJournal CreateJJournalsMagnetic(int id, byte sectionType)
        {
            //постоянное магнитное поле
            return NewJournal(id, sectionType, 0x1C0B, new Journal_DLT645(0x1C0B, 0, 0x03, 0x35, 0x00, 0, 6, SetDTEndToOneGetEventDesc), DTEnd(0x1C12));
        }

        public JJournal CreateJJournalsVoltageNegative(int id, byte sectionType)
        {
            //пониженное напряжение
            return NewJournal(id, sectionType, 0x1C0C, new Journal_DLT645(0x1C0C, 0, 0x03, 0x02, 0x01, 0, -1, NullGetEventDesc));
        }

        public JJournal CreateJJournalsRelayEvent(int id, byte sectionType)
        {
            // Two sources with SourceID 0 and 1 read records under different DI3 bytes, 0x1D and
            // 0x1E, and both feed this one journal.
            JJournal journal = NewJournal(id, sectionType, 0x1C0D, new Journal_DLT645(0x1C0F, 0, 0x1D, 0x00, 0x01, 0, -1, NullGetEventDesc)); //отключение
            journal.AddJSource(new Journal_DLT645(0x1C10, 1, 0x1E, 0x00, 0x01, 0, -1, NullGetEventDesc)); //включение
            return journal;
        }

        public JJournal CreateJJournalsWrite(int id, byte sectionType)
        {
            //программирование: оператор и идентификаторы
            return NewJournal(id, sectionType, 0x1C0E, new Journal_DLT645(0x1C0E, 0, 0x03, 0x30, 0x00, 0, -1, NullGetEventDesc));
        }

        /// <summary>
        /// Column 0, the Int64 record number, is filled by GetJournalEventDesc itself. The values
        /// passed here become columns 1, 2 and so on, so the callbacks' pValue indices depend on
        /// this argument order.
        /// </summary>
        private static JJournal NewJournal(int id, byte sectionType, int captionID, JSource source, params JEventValue[] values)
        {
            JJournal journal = new JJournal(id, captionID, 1, -1, (byte)ItemType.PAGE, sectionType);
            journal.AddJSource(source);
            journal.AddJEventValue(new JEventValue(0x1C11, "", JEventValue.ViewerTypes.Int64TextBox));
            foreach (JEventValue value in values)
                journal.AddJEventValue(value);
            return journal;
        }

        //время окончания события
        private static JEventValue DTEnd(int captionID)
        {
            return new JEventValue(captionID, "", JEventValue.ViewerTypes.DateTimePicker);
        }

        //признаки события: начало и окончание (биты 0 и 1 Event_or_content)
        private static JEventValue Flags(int captionID, int startCaptionID, int endCaptionID)
        {
            // Start is added before end, matching the byte order the flag callbacks write: bit 0
            // goes to the first byte and bit 1 to the second.
            JEventValue value = new JEventValue(captionID, "", JEventValue.ViewerTypes.ListBox);
            value.AddItem(startCaptionID);
            value.AddItem(endCaptionID);
            return value;
        }

        

        /// <summary>
        /// Copies the event's end time into column 1; the time and Count parameters are not used.
        /// GetJournalEventDesc runs its cleanup after this call, blanking date columns whose year
        /// reads 1.
        /// </summary>
        unsafe void SetDTEndToOneGetEventDesc(ZALTETRA.Journal.JournalEvent ev, DATETIME* pEventDT, EVENT_VALUE* pValue, uint Count)
        {
            DateTime dt = ev.GetDTEnd();
            Tools.SetDateToBuffer((DATETIME*)pValue[1].VBuffer, dt);
        }

        /// <summary>
        /// Used for journals whose only column is the record number, which GetJournalEventDesc sets
        /// without help.
        /// </summary>
        unsafe void NullGetEventDesc(ZALTETRA.Journal.JournalEvent ev, DATETIME* pEventDT, EVENT_VALUE* pValue, uint Count)
        {

        }

        unsafe void Journal_PowerOffGetEventDesc(ZALTETRA.Journal.JournalEvent ev, DATETIME* pEventDT, EVENT_VALUE* pValue, uint Count)
        {
            byte* pData;
            int ce = ev.GetEvent_or_content();
            // Writes two bytes into the Flags column buffer. For example, ce = 2 stores 0 then 1,
            // and ce = 3 stores 1 then 1.
            pData = (byte*)pValue[1].VBuffer;
            *pData = (byte)(ce & 0x1);
            *(pData+1) = (byte)((ce >> 1) & 0x1);
            
        }

        unsafe void Journal_OpenTerminalCoverGetEventDesc(ZALTETRA.Journal.JournalEvent ev, DATETIME* pEventDT, EVENT_VALUE* pValue, uint Count)
        {
            byte* pData;
            int ce = ev.GetEvent_or_content();
            pData = (byte*)pValue[1].VBuffer;
            *pData = (byte)(ce & 0x1);
            *(pData + 1) = (byte)((ce >> 1) & 0x1);

            // Column 2 is the DTEnd value that NewJournal added after Flags.
            DateTime dt = ev.GetDTEnd();
            Tools.SetDateToBuffer((DATETIME*)pValue[2].VBuffer, dt);


        }

    }

    /// <summary>
    /// Источник журнала ce208: записи события DL/T 645-2007 DI3 DI2 DI1 nn (nn - номер записи, 01 - последняя) протоколом DLT645.
    /// Поля записи - в порядке кадра, каждое младшим байтом первым; время начала и окончания - 6 байт ss mm hh DD MM YY (BCD)
    /// со сдвигов start и end (-1 - времени окончания в записи нет)
    /// </summary>
    unsafe class Journal_DLT645 : JSource
    {
        private const int maxCount = 10; //счётчик хранит последние 10 записей события

        /// <summary>
        /// DI bytes built from di3, di2, di1 and 0. Index 3 is overwritten with the record number
        /// before each read, so the one array is reused for every record.
        /// </summary>
        private byte[] di;
        private int start, end;
        private GetJournalEventDescEventHandler OnGetEventDesc;
        /// <summary>
        /// Filled by GetJournalEvents and indexed by EventID in GetJournalEventDesc, so description
        /// calls read the result of the last events call on this source.
        /// </summary>
        private JournalEventList list = new JournalEventList();

        public Journal_DLT645(int CaptionID, int SourceID, int di3, int di2, int di1, int start, int end, GetJournalEventDescEventHandler desc)
        {
            Init(CaptionID, SourceID);
            di = ZALTETRA.Config.ConfigValue.DI(di3, di2, di1, 0);
            this.start = start;
            this.end = end;
            OnGetEventDesc = desc;
        }

        //читает записи 1..maxCount до первой, которой нет; в список - записи интервала
        public override void GetJournalEvents(SESSION Session, DATETIME StartDT, DATETIME EndDT, uint* pCount, void* pProcessCallBack)
        {
            // Clearing first keeps events from an earlier call out of the new count.
            list.ClearList();
            // JournalSection.isOpenSes is shared through the class, so only the first source to
            // read opens the session and later sources skip the call.
            if (!JournalSection.isOpenSes)
            {
                ce308.Prot.dll.OpenSesWhithIdentif(Session, true);
                JournalSection.isOpenSes = true;
            }
            // Stops early at the first missing record (null from ReadDI) or the first empty one,
            // so later record numbers are never read.
            for (int n = 1; n <= maxCount; n++)
            {
                di[3] = (byte)n;
                byte[] rec;
                // fixed pins di so ReadDI gets a stable pointer during the call.
                fixed (byte* p = di) rec = ZALTETRA.Config.ConfigValue.ReadDI(Session, p);
                if (rec == null)
                    break;
                // The start and end offsets count from the first byte after this reversal.
                Array.Reverse(rec); //в порядке кадра
                DateTime dt = RecordDT(rec, start), dtEnd = RecordDT(rec, end);
                // A start time that RecordDT rejects, such as all-zero BCD with month 0, marks the
                // record empty and ends the scan.
                if (dt == DateTime.MinValue)
                    break; //пустая запись
                // The record number n is stored as the event number. The argument is 3 when an end
                // time was decoded and 1 when dtEnd is DateTime.MinValue.
                list.AddEvent(dt, n, dtEnd, 0, dtEnd == DateTime.MinValue ? 1 : 3, 0, Tools.ToDateTime(StartDT), Tools.ToDateTime(EndDT));
            }
            *pCount = (uint)list.GetCount();
        }

        //время события, номер записи, значения описания события
        public override void GetJournalEventDesc(int EventID, DATETIME* pEventDT, EVENT_VALUE* pValue, uint Count)
        {
            // EventID indexes the list built by the most recent GetJournalEvents call.
            JournalEvent ev = list.GetEvent(EventID);
            Tools.SetDateToBuffer(pEventDT, ev.GetDT());
            *(long*)pValue[0].VBuffer = ev.GetEvNumb();
            // The callback fills the columns from index 1 on, using the event kept in the list.
            OnGetEventDesc(ev, pEventDT, pValue, Count);
            // A column with VType 3 is handled as a DATETIME buffer here. Any such buffer still
            // holding year 1 after the callback is reset to an empty DATETIME.
            for (uint i = 1; i < Count; i++) //времени окончания в записи нет - время пустое
                if (pValue[i].VType == 3 && ((DATETIME*)pValue[i].VBuffer)->Year == 1)
                    *(DATETIME*)pValue[i].VBuffer = new DATETIME();
        }

        //время ss mm hh DD MM YY (BCD) со сдвига offset; нет или нули - DateTime.MinValue
        private static DateTime RecordDT(byte[] rec, int offset)
        {
            // Needs six bytes starting at offset; offset 10 needs a record of at least 16 bytes,
            // and a negative offset means no time.
            if (offset < 0 || rec.Length < offset + 6)
                return DateTime.MinValue;
            int[] v = new int[6];
            for (int i = 0; i < 6; i++)
                v[i] = (rec[offset + i] >> 4) * 10 + (rec[offset + i] & 0x0F);
            try
            {
                // Byte 5 gives the year within 2000..2099 and byte 0 the seconds, so the field
                // order is reversed from the byte order.
                return new DateTime(2000 + v[5], v[4], v[3], v[2], v[1], v[0]);
            }
            catch (ArgumentOutOfRangeException)
            {
                // Any out-of-range field, including month 0 or hour 24, yields DateTime.MinValue
                // instead of an exception.
                return DateTime.MinValue;
            }
        }
    }
}
