/*
 * Read event journals from a meter by OBIS code, then turn each stored event into the time, code
 * and value buffers that a journal viewer requests. Journal_IEC.GetJournalEvents fills a
 * JournalEventList and reports its count. GetJournalEventDesc and GetJournalEventCode then look
 * events up by EventID in that same list, so they depend on an earlier read. The subclasses differ
 * only in how they write the event's Gethex8 value into EVENT_VALUE buffers, or they inherit the
 * base form. JJournalsInitsIEC builds each journal from a JJournal, value views with consecutive
 * caption items, and one source with its own OBIS code.
 */
using System;
using ce308;
using ZALTETRA;
using ZALTETRA.Journal;

namespace v2
{
    /// <summary>
    /// Класс событий журнала НАСТРОЙКИ
    /// </summary>
    class Journal_IEC : ZALTETRA.Journal.JSource
    {
        /// <summary>
        /// Passed to ReadFromMeter; the factory methods use 0.0.99.98.N.255, with a different N for
        /// each journal.
        /// </summary>
        protected string obis; //!< OBIS код 
        protected UInt32 lastIndex;
        /// <summary>
        /// Holds the events from the last meter read; EventID in the Desc and Code methods indexes
        /// into this list.
        /// </summary>
        protected ZALTETRA.Journal.JournalEventList list;
        protected int valCnt;

        /// <summary>
        /// Caption ID whose text the base GetJournalEventDesc writes when VType is not 4; only the
        /// five-argument constructor sets it.
        /// </summary>
        protected int codeCaption;

        public Journal_IEC()
        {
        }

        /// <summary>
        /// Creates the list and clears it before any read, records the OBIS code, and passes
        /// CaptionID and SourceID to the base Init.
        /// </summary>
        public Journal_IEC(int CaptionID, int SourceID, string obis, int valCnt, int codeCaption)
        {
            this.Init(CaptionID, SourceID);
            this.list = new JournalEventList();
            this.list.ClearList();
            this.obis = obis;
            this.valCnt = valCnt;
            this.codeCaption = codeCaption;
        }

        /// <summary>
        /// Upper bound passed to ReadFromMeter; GetJournalEvents returns the number actually read
        /// through pCount, with the DATETIME bounds converted by Tools.ToDateTime.
        /// </summary>
        protected const int maxCount = 100; //!< записей журнала, не больше

        /// <summary>
        /// читает из счётчика записи журнала по его OBIS коду за интервал
        /// </summary>
        public override unsafe void GetJournalEvents(SESSION Session, DATETIME StartDT, DATETIME EndDT, UInt32* pCount, void* pProcessCallBack)
        {
            *pCount = (UInt32)list.ReadFromMeter(Session, obis, maxCount, Tools.ToDateTime(StartDT), Tools.ToDateTime(EndDT));
        }

        /// <summary>
        /// определяет содержимое окошка журнала Комментарии (окно-список - признаки кода события)
        /// </summary>
        public override unsafe void GetJournalEventDesc(Int32 EventID, DATETIME* pEventDT, EVENT_VALUE* pValue, UInt32 Count)
        {
            // EventID comes from the caller and must refer to an event in the list filled by the
            // last GetJournalEvents.
            JournalEvent ev = list.GetEvent(EventID);
            // время события
            Tools.SetDateToBuffer(pEventDT, ev.GetDT());
            // For VType 4, Tools.IntToBin spreads the event code over VSize positions of VBuffer.
            // Any other type receives the caption text of codeCaption as a wide string, so the
            // code itself is not shown there.
            if (pValue->VType == 4)
                Tools.IntToBin(ev.Gethex8(), (byte*)pValue->VBuffer, (int)pValue->VSize);
            else
                Tools.StrToWchar((Service.GetCaption(codeCaption)), pValue->VBuffer);
        }

        /// <summary>
        /// Places SourceID above the low byte: Gethex8 = 5 with SourceID = 3 gives 5 + 3 * 0x100 =
        /// 773 (0x305). The sum is cast to uint and stored in the 64-bit slot with a zero upper
        /// half.
        /// </summary>
        public override unsafe void GetJournalEventCode(Int32 EventID, DATETIME* pEventDT, Int64* pCode)
        {
            JournalEvent ev = list.GetEvent(EventID);
            // время события
            Tools.SetDateToBuffer(pEventDT, ev.GetDT());
            *((UInt64*)pCode) = (uint)((int)ev.Gethex8() + SourceID * 0x100);
        }
    }

    /// <summary>
    /// Класс событий журнала НАСТРОЙКИ
    /// </summary>
    class Journal_IEC_CORTI : Journal_IEC
    {
        /// <summary>
        /// Leaves codeCaption at 0 because this class's GetJournalEventDesc does not read it.
        /// </summary>
        public Journal_IEC_CORTI(int CaptionID, int SourceID, string obis, int valCnt)
        {
            this.Init(CaptionID, SourceID);
            this.list = new JournalEventList();
            this.list.ClearList();
            this.obis = obis;
            this.valCnt = valCnt;
        }

        /// <summary>
        /// Creates and clears the list without calling Init or setting obis.
        /// </summary>
        public Journal_IEC_CORTI()
        {
            this.list = new JournalEventList();
            this.list.ClearList();
        }

        /// <summary>
        /// определяет содержимое окошка журнала Комментарии
        /// </summary>
        public override unsafe void GetJournalEventDesc(Int32 EventID, DATETIME* pEventDT, EVENT_VALUE* pValue, UInt32 Count)
        {
            JournalEvent ev = list.GetEvent(EventID);
            // время события
            Tools.SetDateToBuffer(pEventDT, ev.GetDT());
            // Treats the low byte as signed and writes it in decimal: Gethex8 = 0xFE becomes
            // (sbyte)-2, shown as "-2", and 0x05 is shown as "5".
            Tools.StrToWchar(((sbyte)(ev.Gethex8())).ToString(), pValue->VBuffer);
        }
    }


    /// <summary>
    /// Класс событий журнала НАСТРОЙКИ
    /// </summary>
    class Journal_IEC_Write : Journal_IEC
    {
        /// <summary>
        /// Same setup as the base five-argument constructor except codeCaption, which the override
        /// below does not use.
        /// </summary>
        public Journal_IEC_Write(int CaptionID, int SourceID, string obis, int valCnt)
        {
            this.Init(CaptionID, SourceID);
            this.list = new JournalEventList();
            this.list.ClearList();
            this.obis = obis;
            this.valCnt = valCnt;
        }

        public Journal_IEC_Write()
        {
            this.list = new JournalEventList();
            this.list.ClearList();
        }

        /// <summary>
        /// определяет содержимое окошка журнала Комментарии
        /// </summary>
        public override unsafe void GetJournalEventDesc(Int32 EventID, DATETIME* pEventDT, EVENT_VALUE* pValue, UInt32 Count)
        {
            JournalEvent ev = list.GetEvent(EventID);
            // время события
            Tools.SetDateToBuffer(pEventDT, ev.GetDT());
            byte* buf = (byte*)(pValue->VBuffer);
            // Spreads the event code over VSize positions of the single ListBox view, whose eight
            // items CreateJournalWrite adds.
            Tools.IntToBin((uint)ev.Gethex8(), buf, (int)pValue->VSize);
        }
    }

    /// <summary>
    /// Класс событий журнала НАСТРОЙКИ
    /// </summary>
    class Journal_IEC_Phase : Journal_IEC
    {
        /// <summary>
        /// Has no GetJournalEventDesc override, so descriptions follow the base Journal_IEC branch
        /// on VType.
        /// </summary>
        public Journal_IEC_Phase(int CaptionID, int SourceID, string obis, int valCnt)
        {
            this.Init(CaptionID, SourceID);
            this.list = new JournalEventList();
            this.list.ClearList();
            this.obis = obis;
            this.valCnt = valCnt;
        }

        public Journal_IEC_Phase()
        {
            this.list = new JournalEventList();
            this.list.ClearList();
        }
    }

    /// <summary>
    /// Класс событий журнала НАСТРОЙКИ
    /// </summary>
    class Journal_IEC_Jover : Journal_IEC
    {
        /// <summary>
        /// Like Journal_IEC_Phase, it adds only constructors and relies on the base description and
        /// code logic.
        /// </summary>
        public Journal_IEC_Jover(int CaptionID, int SourceID, string obis, int valCnt)
        {
            this.Init(CaptionID, SourceID);
            this.list = new JournalEventList();
            this.list.ClearList();
            this.obis = obis;
            this.valCnt = valCnt;
        }

        public Journal_IEC_Jover()
        {
            this.list = new JournalEventList();
            this.list.ClearList();
        }
    }

    /// <summary>
    /// Класс событий журнала НАСТРОЙКИ
    /// </summary>
    class Journal_IEC_Stat : Journal_IEC
    {
        /// <summary>
        /// Splits one event code across two views: its low byte goes to one and its next byte to
        /// the other.
        /// </summary>
        public Journal_IEC_Stat(int CaptionID, int SourceID, string obis, int valCnt)
        {
            this.Init(CaptionID, SourceID);
            this.list = new JournalEventList();
            this.list.ClearList();
            this.obis = obis;
            this.valCnt = valCnt;
        }

        public Journal_IEC_Stat()
        {
            this.list = new JournalEventList();
            this.list.ClearList();
        }

        /// <summary>
        /// определяет содержимое окошка журнала Комментарии
        /// </summary>
        public override unsafe void GetJournalEventDesc(Int32 EventID, DATETIME* pEventDT, EVENT_VALUE* pValue, UInt32 Count)
        {
            JournalEvent ev = list.GetEvent(EventID);
            // время события
            Tools.SetDateToBuffer(pEventDT, ev.GetDT());
            // pValue is indexed as an array; entries 0 and 1 correspond to the two ListBox views,
            // jev and jev1, that CreateJournalStat adds.
            byte* buf1 = (byte*)(pValue->VBuffer);
            byte* buf0 = (byte*)(pValue[1].VBuffer);
            // Eight positions go to each view: for 0x0305, 0x05 fills the first and (0x0305 >> 8)
            // & 0xff = 0x03 fills the second.
            Tools.IntToBin((uint)(ev.Gethex8() & 0xff), buf1, 8);
            Tools.IntToBin((uint)(ev.Gethex8() >> 8 & 0xff), buf0, 8);
        }
    }

    /// <summary>
    /// Класс событий журнала НАСТРОЙКИ
    /// </summary>
    class Journal_IEC_Elock2 : Journal_IEC
    {
        /// <summary>
        /// Writes the code the same way as Journal_IEC_Write; CreateJournalElock2 pairs it with a
        /// five-item ListBox view.
        /// </summary>
        public Journal_IEC_Elock2(int CaptionID, int SourceID, string obis, int valCnt)
        {
            this.Init(CaptionID, SourceID);
            this.list = new JournalEventList();
            this.list.ClearList();
            this.obis = obis;
            this.valCnt = valCnt;
        }

        public Journal_IEC_Elock2()
        {
            this.list = new JournalEventList();
            this.list.ClearList();
        }

        /// <summary>
        /// определяет содержимое окошка журнала Комментарии
        /// </summary>
        public override unsafe void GetJournalEventDesc(Int32 EventID, DATETIME* pEventDT, EVENT_VALUE* pValue, UInt32 Count)
        {
            JournalEvent ev = list.GetEvent(EventID);
            // время события
            Tools.SetDateToBuffer(pEventDT, ev.GetDT());
            byte* buf = (byte*)(pValue->VBuffer);
            Tools.IntToBin((uint)ev.Gethex8(), buf, (int)pValue->VSize);
        }
    }

    /// <summary>
    /// Класс событий журнала НАСТРОЙКИ
    /// </summary>
    class Journal_IEC_Iover : Journal_IEC
    {
        public Journal_IEC_Iover(int CaptionID, int SourceID, string obis, int valCnt)
        {
            this.Init(CaptionID, SourceID);
            this.list = new JournalEventList();
            this.list.ClearList();
            this.obis = obis;
            this.valCnt = valCnt;
        }

        public Journal_IEC_Iover()
        {
            this.list = new JournalEventList();
            this.list.ClearList();
        }

        /// <summary>
        /// определяет содержимое окошка журнала Комментарии
        /// </summary>
        public override unsafe void GetJournalEventDesc(Int32 EventID, DATETIME* pEventDT, EVENT_VALUE* pValue, UInt32 Count)
        {
            JournalEvent ev = list.GetEvent(EventID);
            // время события
            Tools.SetDateToBuffer(pEventDT, ev.GetDT());
            byte* buf = (byte*)(pValue->VBuffer);
            // Only the three lowest positions come from the code; the fourth byte is set
            // separately below.
            Tools.IntToBin((uint)ev.Gethex8(), buf, 3);
            // The fourth position is 1 only when the whole code is zero: 0 gives 1 and 0x02 gives
            // 0. This matches the four items that CreateJournalIover adds.
            byte v = (byte)((ev.Gethex8() == 0) ? 1 : 0);
            *(byte*)(buf + 3) = v;
        }
    }

    /// <summary>
    /// Класс событий журнала НАСТРОЙКИ
    /// </summary>
    class Journal_IEC_Rele : Journal_IEC
    {
        /// <summary>
        /// Adds no override, so the base GetJournalEventDesc handles its events.
        /// </summary>
        public Journal_IEC_Rele(int CaptionID, int SourceID, string obis, int valCnt)
        {
            this.Init(CaptionID, SourceID);
            this.list = new JournalEventList();
            this.list.ClearList();
            this.obis = obis;
            this.valCnt = valCnt;
        }

        public Journal_IEC_Rele()
        {
            this.list = new JournalEventList();
            this.list.ClearList();
        }
    }

    /// <summary>
    /// Static factories that each build one configured journal for item idItem. Each passes the
    /// journal's caption ID to both JJournal and its source, and passes idItem as the SourceID.
    /// </summary>
    class JJournalsInitsIEC 
    {
        /// <summary>
        /// Инициализирует Journal Комментарии
        /// </summary>
        /// <param name="idItem"></param>
        public static ZALTETRA.Journal.JJournal CreateJournalDenia(int idItem)
        {
            ZALTETRA.Journal.JJournal jj = new ZALTETRA.Journal.JJournal(idItem, 2455, true);

            // Добавляем окошко в журнал
            ZALTETRA.Journal.JEventValue jev = new ZALTETRA.Journal.JEventValue(8159, "", ZALTETRA.Journal.JEventValue.ViewerTypes.StringTextBox);
            // A single StringTextBox view matches the base Journal_IEC source built with valCnt 1,
            // whose description writes one value.
            jj.AddJEventValue(jev);

            // Добавляем источник в журнал
            jj.AddJSource(new Journal_IEC(2455, idItem, "0.0.99.98.0.255", 1, 2466));

            return jj;
        }

        /// <summary>
        /// Инициализирует Journal Комментарии
        /// </summary>
        /// <param name="idItem"></param>
        public static ZALTETRA.Journal.JJournal CreateJournalCorti(Int32 idItem)
        {
            ZALTETRA.Journal.JJournal jj = new ZALTETRA.Journal.JJournal(idItem, 2456, true);

            // Добавляем окошко в журнал
            ZALTETRA.Journal.JEventValue jev = new ZALTETRA.Journal.JEventValue(2465/*Код*/, "", ZALTETRA.Journal.JEventValue.ViewerTypes.StringTextBox);
            // Paired with Journal_IEC_CORTI, whose description writes the signed decimal code into
            // this text view.
            jj.AddJEventValue(jev);

            // Добавляем источник в журнал
            jj.AddJSource(new Journal_IEC_CORTI(2456, idItem, "0.0.99.98.1.255", 2));

            return jj;
        }

        /// <summary>
        /// Инициализирует Journal Запись
        /// </summary>
        /// <param name="idItem"></param>
        public static ZALTETRA.Journal.JJournal CreateJournalWrite(int idItem)
        {
            ZALTETRA.Journal.JJournal jj = new ZALTETRA.Journal.JJournal(idItem, 2457, true);

            // Добавляем окошко в журнал
            ZALTETRA.Journal.JEventValue jev = new ZALTETRA.Journal.JEventValue(398/*Время и дата*/, "", ZALTETRA.Journal.JEventValue.ViewerTypes.ListBox);
            // Adds eight consecutive caption IDs, 390 through 397.
            for (int i = 0; i < 8; i++)
                jev.AddItem(390/*Запись секции №*/ + i);
            jj.AddJEventValue(jev);

            // Добавляем источник в журнал
            jj.AddJSource(new Journal_IEC_Write(2457, idItem, "0.0.99.98.2.255", 2));

            return jj;
        }

        /// <summary>
        /// Инициализирует Journal Фаза
        /// </summary>
        /// <param name="idItem"></param>
        public static ZALTETRA.Journal.JJournal CreateJournalPhase(int idItem)
        {
            ZALTETRA.Journal.JJournal jj = new ZALTETRA.Journal.JJournal(idItem, 2458, true);

            // Добавляем окошко в журнал
            ZALTETRA.Journal.JEventValue jev = new ZALTETRA.Journal.JEventValue(398/*Время и дата*/, "", ZALTETRA.Journal.JEventValue.ViewerTypes.ListBox);
            // Adds twelve items, 458 through 469.
            for (int i = 0; i < 12; i++)
                jev.AddItem(458/*Фаза А: начало сбоя*/ + i);
            jj.AddJEventValue(jev);

            // Добавляем источник в журнал
            jj.AddJSource(new Journal_IEC_Phase(2458, idItem, "0.0.99.98.3.255", 2));

            return jj;
        }

        /// <summary>
        /// Инициализирует Journal Перепад
        /// </summary>
        /// <param name="idItem"></param>
        public static ZALTETRA.Journal.JJournal CreateJournalJover(int idItem)
        {
            ZALTETRA.Journal.JJournal jj = new ZALTETRA.Journal.JJournal(idItem, 2459, true);

            // Добавляем окошко в журнал
            ZALTETRA.Journal.JEventValue jev = new ZALTETRA.Journal.JEventValue(400, "", ZALTETRA.Journal.JEventValue.ViewerTypes.ListBox);
            // Adds seven items, 481 through 487; this view's own caption is 400.
            for (int i = 0; i < 7; i++)
                jev.AddItem(481/*Перепад V1*/ + i);
            jj.AddJEventValue(jev);

            // Добавляем источник в журнал
            jj.AddJSource(new Journal_IEC_Jover(2459, idItem, "0.0.99.98.4.255", 2));

            return jj;
        }

        /// <summary>
        /// Инициализирует Journal Стат
        /// </summary>
        /// <param name="idItem"></param>
        public static ZALTETRA.Journal.JJournal CreateJournalStat(int idItem)
        {
            ZALTETRA.Journal.JJournal jj = new ZALTETRA.Journal.JJournal(idItem, 2460, true);

            // Добавляем окошко в журнал
            ZALTETRA.Journal.JEventValue jev = new ZALTETRA.Journal.JEventValue(398/*Время и дата*/, "", ZALTETRA.Journal.JEventValue.ViewerTypes.ListBox);
            ZALTETRA.Journal.JEventValue jev1 = new ZALTETRA.Journal.JEventValue(399/*Признак*/, "", ZALTETRA.Journal.JEventValue.ViewerTypes.ListBox);
            {
                // The do-while runs eight times and adds 430 through 437 to both views, one item
                // per position of the low and high code bytes that Journal_IEC_Stat writes.
                UInt32 i = 0;
                Int32 j = 430/*T01*/;
                do
                {
                    jev.AddItem(j);
                    jev1.AddItem(j);
                    j++; i++;
                } while (i < 8);
            }
            jj.AddJEventValue(jev);
            jj.AddJEventValue(jev1);

            // Добавляем источник в журнал
            jj.AddJSource(new Journal_IEC_Stat(2460, idItem, "0.0.99.98.5.255", 2));

            return jj;
        }

        /// <summary>
        /// Инициализирует Journal Отсекатель
        /// </summary>
        /// <param name="idItem"></param>
        public static ZALTETRA.Journal.JJournal CreateJournalElock(int idItem)
        {
            ZALTETRA.Journal.JJournal jj = new ZALTETRA.Journal.JJournal(idItem, 2461, true);

            // Добавляем окошко в журнал
            ZALTETRA.Journal.JEventValue jev = new ZALTETRA.Journal.JEventValue(8159, "", ZALTETRA.Journal.JEventValue.ViewerTypes.StringTextBox);
            // Same shape as CreateJournalDenia, with 401 passed as codeCaption for the text value.
            jj.AddJEventValue(jev);

            // Добавляем источник в журнал
            jj.AddJSource(new Journal_IEC(2461, idItem, "0.0.99.98.6.255", 1, 401/*Работа и перезагрузка отсекателя*/));

            return jj;
        }

        /// <summary>
        /// Инициализирует Journal Отсекатель-2
        /// </summary>
        /// <param name="idItem"></param>
        public static ZALTETRA.Journal.JJournal CreateJournalElock2(int idItem)
        {
            ZALTETRA.Journal.JJournal jj = new ZALTETRA.Journal.JJournal(idItem, 2462, true);

            // Добавляем окошко в журнал
            ZALTETRA.Journal.JEventValue jev = new ZALTETRA.Journal.JEventValue(398/*Время и дата*/, "", ZALTETRA.Journal.JEventValue.ViewerTypes.ListBox);
            // Adds five items, 2200 through 2204.
            for (int i = 0; i < 5; i++)
                jev.AddItem(2200 + i);
            jj.AddJEventValue(jev);

            // Добавляем источник в журнал
            jj.AddJSource(new Journal_IEC_Elock2(2462, idItem, "0.0.99.98.7.255", 2));

            return jj;
        }

        /// <summary>
        /// Инициализирует Journal Перегруз
        /// </summary>
        /// <param name="idItem"></param>
        public static ZALTETRA.Journal.JJournal CreateJournalIover(int idItem)
        {
            ZALTETRA.Journal.JJournal jj = new ZALTETRA.Journal.JJournal(idItem, 2464, true);

            // Добавляем окошко в журнал
            ZALTETRA.Journal.JEventValue jev = new ZALTETRA.Journal.JEventValue(2220/*Начало*/, "", ZALTETRA.Journal.JEventValue.ViewerTypes.ListBox);
            // Adds four items, 2200 through 2203: three for the code positions and one for the
            // zero-code flag written by Journal_IEC_Iover.
            for (int i = 0; i < 4; i++)
                jev.AddItem(2200 + i);
            jj.AddJEventValue(jev);

            // Добавляем источник в журнал
            jj.AddJSource(new Journal_IEC_Iover(2464, idItem, "0.0.99.98.9.255", 2));

            return jj;
        }

        /// <summary>
        /// Инициализирует Журнал Реле
        /// </summary>
        /// <param name="idItem"></param>
        public static ZALTETRA.Journal.JJournal CreateJournalRele(int idItem)
        {
            // Caption 2463 is paired with OBIS group 8 here, while CreateJournalIover pairs 2464
            // with group 9.
            ZALTETRA.Journal.JJournal jj = new ZALTETRA.Journal.JJournal(idItem, 2463, true);

            // Добавляем окошко в журнал
            ZALTETRA.Journal.JEventValue jev = new ZALTETRA.Journal.JEventValue(4010/*Включение/отключение*/, "", ZALTETRA.Journal.JEventValue.ViewerTypes.ListBox);
            ZALTETRA.Journal.JEventValue jev1 = new ZALTETRA.Journal.JEventValue(4011/*От высокого напряжения*/, "", ZALTETRA.Journal.JEventValue.ViewerTypes.ListBox);
            ZALTETRA.Journal.JEventValue jev2 = new ZALTETRA.Journal.JEventValue(4012/*От низкого напряжения*/, "", ZALTETRA.Journal.JEventValue.ViewerTypes.ListBox);
            {
                // Each do-while runs its body at least once and here exactly up to its bound; for
                // jev that is 4002 to 4005.
                Int32 i = 0;
                do
                {
                    jev.AddItem(4002 + i);
                    i++;
                } while (i < 4);
            }
            {
                // Eight items, 4030 to 4037, for jev1.
                Int32 i = 0;
                do
                {
                    jev1.AddItem(4030 + i);
                    i++;
                } while (i < 8);
            }
            {
                // Twenty-two items, 1730 to 1751, for jev2.
                Int32 i = 0;
                do
                {
                    jev2.AddItem(1730/*Перегрев Сим-VI*/ + i);
                    i++;
                } while (i < 22);
            }
            jj.AddJEventValue(jev);
            jj.AddJEventValue(jev1);
            jj.AddJEventValue(jev2);

            // Добавляем источник в журнал
            jj.AddJSource(new Journal_IEC_Rele(2463, idItem, "0.0.99.98.8.255", 2));

            return jj;
        }
    }
}
