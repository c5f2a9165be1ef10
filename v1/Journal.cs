/*
 * Adapts the meter's event logs to JSource. GetJournalEvents reads the log named JRN plus the log
 * number in two hex digits (logNumber 10 gives "JRN0A") into the shared JournalEventList for the
 * requested interval and reports the count. GetJournalEventCode and GetJournalEventDesc then read
 * events by index from that list. The list is cleared on each read, so the per-index calls must
 * follow the read they belong to, and an index past the end yields a placeholder event with the
 * text "----". Subclasses differ in their constructors and added fields and, for some, in
 * GetEventText, which shows caption capt_V0 when the event code is 0.
 */
using System;
using ZALTETRA.Colncts;
using ZALTETRA.Journal;

namespace v1
{
    // ---Класс, формирующий подключение журнала к формату
    class Journal_ElPL : JSource
    {
        /// <summary>
        /// номер журнала 
        /// </summary>
        public int logNumber;
        /// <summary>
        /// разрешение журнала 
        /// </summary>
        public bool isWriteJournal;
        /// <summary>
        /// максимум число записей 
        /// </summary>
        public int maxCount;

        public uint IndexXX = 0xFFFFFFFF;
        public uint COUNTXX = 0xFFFFFFFF;
        protected uint lastIndex;
        /// <summary>
        /// Filled by GetJournalEvents and read by both per-index getters, so its contents always
        /// belong to the last read.
        /// </summary>
        protected JournalEventList list;

        public Journal_ElPL()
        {
        }

        public Journal_ElPL(int CaptionID, int SourceID, int logNumber, bool isWriteJournal, int maxCount)
        {
            Init(CaptionID, SourceID);
            list = new JournalEventList();
            list.ClearList();
            this.logNumber = logNumber;
            this.isWriteJournal = isWriteJournal;
            this.maxCount = maxCount;
        }

        //-----возвращает часть строки ответа после четвёртой запятой
        public String GetA32(String readVal)
        {
            // Starting from pos 0, each pass finds the next comma after pos, and once IndexOf
            // returns −1 the guard keeps pos at −1. The first search starts at index 1, so a comma
            // at position 0 is not counted. For example, "a,b,c,d,e" finds commas at 1, 3, 5 and 7
            // and returns "e", while "a,b" ends at −1 and returns "".
            int pos = 0;
            for (int k = 0; k < 4; k++)
            {
                if (pos >= 0)
                    pos = readVal.IndexOf(',', pos + 1);
            }
            if (pos > 0)
                return readVal.Substring(pos + 1);
            return "";
        }

        //-----записывает дату и код события по его индексу
        unsafe public override void GetJournalEventCode(int EventID, DATETIME* pEventDT, long* pCode)
        {
            // An EventID at or past the list count gives the placeholder event rather than an
            // exception.
            JournalEvent ev = list.GetEvent(EventID);
            DateTime dt = ev.GetDT();
            // After the date is written, pCode is set to hex8 plus SourceID × 256; hex8 0x12 with
            // SourceID 3 gives 0x312.
            ZALTETRA.Tools.SetDateToBuffer(pEventDT, dt);
            *(UInt64*)pCode = ev.Gethex8() + ((uint)this.SourceID) * 256; // Значение события для подтверждения
        }

        //-----читает из счётчика записи журнала JRNxx (xx - номер журнала, hex) за интервал
        unsafe public override void GetJournalEvents(SESSION Session, DATETIME StartDT, DATETIME EndDT, uint* pCount, void* pProcessCallBack)
        {
            *pCount = (uint)list.ReadFromMeter(Session, String.Format("JRN{0:X2}", logNumber), maxCount,
                ZALTETRA.Tools.ToDateTime(StartDT), ZALTETRA.Tools.ToDateTime(EndDT));
        }

        //-----текст события (окно строкой): данные hex32
        protected virtual String GetEventText(JournalEvent ev)
        {
            // The default text is the event's hex32 field; several subclasses override this for
            // code 0.
            return ev.Gethex32();
        }

        //-----записывает дату и значения события по его индексу: первое число - номер события,
        //-----признаки (список) - биты кода hex8 по порядку, строка - текст события, другое число - данные hex32
        unsafe public override void GetJournalEventDesc(int EventID, DATETIME* pEventDT, EVENT_VALUE* pValue, uint Count)
        {
            JournalEvent ev = list.GetEvent(EventID);
            ZALTETRA.Tools.SetDateToBuffer(pEventDT, ev.GetDT());
            // A working copy of hex8 from which each STRUCT slot takes its bits in turn.
            uint bits = ev.Gethex8();
            // Count slots are filled in order, and pValue advances with i, so each pass handles
            // the next slot.
            for (uint i = 0; i < Count; i++, pValue++)
            {
                // Slot types other than 0, 2 and 4 are skipped, and their buffers are left as they
                // are.
                switch (pValue->VType)
                {
                    case 0: //INT64
                        // An INT64 slot at position 0 gets the event number; one at any later
                        // position gets hex32 parsed as hex, or 0 if it does not parse, so "1F"
                        // gives 31.
                        ulong data;
                        *(long*)pValue->VBuffer = i == 0 ? ev.GetEvNumb() : (long)(UInt64.TryParse(ev.Gethex32(), System.Globalization.NumberStyles.HexNumber, null, out data) ? data : 0);
                        break;
                    case 2: //STRING
                        // The text comes from GetEventText, so subclass overrides apply here.
                        ZALTETRA.Tools.StrToWchar(GetEventText(ev), pValue->VBuffer);
                        break;
                    case 4: //STRUCT - признаки списка
                        ZALTETRA.Tools.IntToBin(bits, (byte*)pValue->VBuffer, (int)pValue->VSize);
                        // Shifting by VSize moves the next slot's bits into place, so bits 0b1011
                        // with VSize 2 leave 0b10. For a size of 32 or more the shift is not used,
                        // because C# masks a uint shift count to five bits and would not clear the
                        // value; 0 is stored instead.
                        bits = pValue->VSize < 32 ? bits >> (int)pValue->VSize : 0;
                        break;
                }
            }
        }
    }
    //
    // ------Журнал Запись------
    //
    class Journal_Write : Journal_ElPL
    {
        public bool ignorPort; //игнорируем порт в установленном времени - временно не разбирает отказы для этого порта
        /// <summary>
        /// The implicit base call runs the empty Journal_ElPL() constructor, so every field the
        /// other base constructor sets has to be set again here, as each subclass below also does.
        /// </summary>
        public Journal_Write(int CaptionID, int SourceID, int logNumber, bool isWriteJournal, int maxCount)
        {
            Init(CaptionID, SourceID);
            list = new JournalEventList();
            list.ClearList();

            this.logNumber = logNumber;
            this.isWriteJournal = isWriteJournal;
            this.maxCount = maxCount;
            ignorPort = false;
        }

        /// <summary>
        /// Same as the constructor above, but takes ignorPort instead of defaulting it to false.
        /// </summary>
        public Journal_Write(int CaptionID, int SourceID,
            int logNumber, bool isWriteJournal, int maxCount, bool ignorPort)
        {
            Init(CaptionID, SourceID);
            list = new JournalEventList();
            list.ClearList();

            this.logNumber = logNumber;
            this.isWriteJournal = isWriteJournal;
            this.maxCount = maxCount;
            this.ignorPort = ignorPort;
        }
    }

    //
    // ------Журнал платежей------
    //
    class Journal_PayMent : Journal_ElPL
    {
        public Journal_PayMent(int CaptionID, int SourceID, int logNumber, bool isWriteJournal, int maxCount)
        {
            Init(CaptionID, SourceID);
            list = new JournalEventList();
            list.ClearList();

            this.logNumber = logNumber;
            this.isWriteJournal = isWriteJournal;
            this.maxCount = maxCount;
        }
    }

    //
    // ------Журнал Паролей------
    //
    class Journal_PSW : Journal_ElPL
    {
        public Journal_PSW(int CaptionID, int SourceID, int logNumber, bool isWriteJournal, int maxCount)
        {
            Init(CaptionID, SourceID);
            list = new JournalEventList();
            list.ClearList();

            this.logNumber = logNumber;
            this.isWriteJournal = isWriteJournal;
            this.maxCount = maxCount;
        }
    }

    //
    //Журнал корректировки Нуль-часов
    //
    class LOG_SyncWatch : Journal_ElPL
    {
        public LOG_SyncWatch(int CaptionID, int SourceID, int logNumber, bool isWriteJournal, int maxCount)
        {
            Init(CaptionID, SourceID);
            list = new JournalEventList();
            list.ClearList();

            this.logNumber = logNumber;
            this.isWriteJournal = isWriteJournal;
            this.maxCount = maxCount;
        }
    }

    //
    //	Журнал СХЕМЫ
    //
    class LOG_StatReleAlrm : Journal_ElPL
    {
        public LOG_StatReleAlrm(int CaptionID, int SourceID, int logNumber, bool isWriteJournal,
            int maxCount)
        {
            Init(CaptionID, SourceID);
            list = new JournalEventList();
            list.ClearList();

            this.logNumber = logNumber;
            this.isWriteJournal = isWriteJournal;
            this.maxCount = maxCount;
        }
    }

    //
    // - Журнал теста	<LogEvent>
    //
    class LOG_EVNUM : Journal_ElPL
    {
        /// <summary>
        /// Caption id that GetEventText uses in place of hex32 when the event code is 0.
        /// </summary>
        private int capt_V0; //текст при отсутствии события, по умолчанию - "Норма"]

        public LOG_EVNUM(int CaptionID, int SourceID, int logNumber,
            int capt_V0, bool isWriteJournal, int maxCount)
        {
            Init(CaptionID, SourceID);
            list = new JournalEventList();
            list.ClearList();

            this.logNumber = logNumber;
            this.capt_V0 = capt_V0;
            this.isWriteJournal = isWriteJournal;
            this.maxCount = maxCount;
        }

        //-----нет события (код 0) - текст capt_V0
        protected override String GetEventText(JournalEvent ev)
        {
            // GetCaption(capt_V0) replaces the text only for code 0; any nonzero code shows hex32
            // unchanged.
            return ev.Gethex8() == 0 ? ZALTETRA.Service.GetCaption(capt_V0) : ev.Gethex32();
        }
    }


    //
    // ---- Журнал применения коэффициентов трансформации
    //
    class LOG_ChangMetrol : Journal_ElPL
    {
        private int capt_V0; //текст при отсутствии события, по умолчанию - "Норма"]
        public bool ignorPort; //игнорируем порт в установленном времени - временно не разбирает отказы для этого порта

        public LOG_ChangMetrol(int CaptionID, int SourceID,
            int logNumber, int capt_V0, bool isWriteJournal, int maxCount)
        {
            Init(CaptionID, SourceID);
            list = new JournalEventList();
            list.ClearList();

            this.logNumber = logNumber;
            this.capt_V0 = capt_V0;
            this.isWriteJournal = isWriteJournal;
            this.maxCount = maxCount;
            ignorPort = false;
        }

        public LOG_ChangMetrol(int CaptionID, int SourceID,
            int logNumber, int capt_V0, bool isWriteJournal, int maxCount, bool ignorPort)
        {
            Init(CaptionID, SourceID);
            list = new JournalEventList();
            list.ClearList();

            this.logNumber = logNumber;
            this.capt_V0 = capt_V0;
            this.isWriteJournal = isWriteJournal;
            this.maxCount = maxCount;
            this.ignorPort = ignorPort;
        }

        //-----нет события (код 0) - текст capt_V0
        protected override String GetEventText(JournalEvent ev)
        {
            // Same rule as in LOG_EVNUM: code 0 shows caption capt_V0, and any other code shows
            // hex32.
            return ev.Gethex8() == 0 ? ZALTETRA.Service.GetCaption(capt_V0) : ev.Gethex32();
        }
    }

    //
    // ---- Журнал  (действий оператора)
    //
    class LOG_EventsDo : Journal_ElPL
    {
        private int capt_V0; //текст при отсутствии события, по умолчанию - "Норма"]

        public LOG_EventsDo(int CaptionID, int SourceID, int logNumber,
            int capt_V0, bool isWriteJournal, int maxCount)
        {
            Init(CaptionID, SourceID);
            list = new JournalEventList();
            list.ClearList();

            this.logNumber = logNumber;
            this.capt_V0 = capt_V0;
            this.isWriteJournal = isWriteJournal;
            this.maxCount = maxCount;
        }

        //-----нет события (код 0) - текст capt_V0
        protected override String GetEventText(JournalEvent ev)
        {
            // Code 0 shows caption capt_V0; any other code shows hex32.
            return ev.Gethex8() == 0 ? ZALTETRA.Service.GetCaption(capt_V0) : ev.Gethex32();
        }
    }

    //
    // ---- Журнал "СОБЫТИЙ"
    //

    class LOG_Events : Journal_ElPL
    {
        private int capt_V0; //текст при отсутствии события, по умолчанию - "Норма"]
        /// <summary>
        /// Set by both constructors; the shorter one fixes it at 5341 instead of taking it as an
        /// argument.
        /// </summary>
        private int capt_none; //текст при отсутствии события, по умолчанию - "-----"]

        //стандартная версия
        public LOG_Events(int CaptionID, int SourceID, int logNumber,
            int capt_V0, bool isWriteJournal, int capt_none, int maxCount)
        {
            Init(CaptionID, SourceID);
            list = new JournalEventList();
            list.ClearList();

            this.logNumber = logNumber;
            this.capt_V0 = capt_V0;
            this.isWriteJournal = isWriteJournal;
            this.capt_none = capt_none;
            this.maxCount = maxCount;
        }

        //вариант сигналов b входах РЗА (устарел)
        public LOG_Events(int CaptionID, int SourceID, int logNumber,
            int capt_V0, bool isWriteJournal, int maxCount)
        {
            Init(CaptionID, SourceID);
            list = new JournalEventList();
            list.ClearList();

            this.logNumber = logNumber;
            this.capt_V0 = capt_V0;
            this.isWriteJournal = isWriteJournal;
            this.capt_none = 5341;
            this.maxCount = maxCount;
        }

        //-----нет события (код 0) - текст capt_V0
        protected override String GetEventText(JournalEvent ev)
        {
            return ev.Gethex8() == 0 ? ZALTETRA.Service.GetCaption(capt_V0) : ev.Gethex32();
        }
    }

    //
    // ---- Журнал "ТЕКСТОВЫЙ"
    //
    class LOG_TEXT : Journal_ElPL
    {
        int capt_V0;	
        /// <summary>
        /// Stored by the constructor alongside capt_V0; GetEventText uses only capt_V0.
        /// </summary>
        int capt_Info;

        public LOG_TEXT(int CaptionID, int SourceID, int logNumber,
            int capt_V0, int capt_Info, bool isWriteJournal, int maxCount)
        {
            Init(CaptionID, SourceID);
            list = new JournalEventList();
            list.ClearList();

            this.logNumber = logNumber;
            this.capt_V0 = capt_V0;
            this.capt_Info = capt_Info;
            this.isWriteJournal = isWriteJournal;
            this.maxCount  = maxCount;
        }

        //-----нет события (код 0) - текст capt_V0
        protected override String GetEventText(JournalEvent ev)
        {
            return ev.Gethex8() == 0 ? ZALTETRA.Service.GetCaption(capt_V0) : ev.Gethex32();
        }
    }

    
    //
    // ---- Журнал "BreakVoltaQ"
    //
    class LOG_BreakVoltaQ : Journal_ElPL
    {
        /// <summary>
        /// Keeps the base behaviour unchanged, with hex32 as the text for every code.
        /// </summary>
        public LOG_BreakVoltaQ(int CaptionID, int SourceID, int logNumber, bool isWriteJournal, int maxCount)
        {
            Init(CaptionID, SourceID);
            list = new JournalEventList();
            list.ClearList();

            this.logNumber = logNumber;
            this.isWriteJournal = isWriteJournal;
            this.maxCount = maxCount;
        }
    }
}
