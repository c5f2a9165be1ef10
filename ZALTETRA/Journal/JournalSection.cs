using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace ZALTETRA.Journal
{
    class JournalSection:ZALTETRA.Section
    {
        //костыль для хитрых приборов, которые не очищают журнал при сохранении конфигурации
        public static bool isOpenSes = false;

        /// <summary>
        /// Конструктор
        /// </summary>
        public JournalSection():
            base()
        {
            // flag stays false unless Init returns normally, so the finally block can tell success
            // from an exception without catching it.
            bool flag = false;
            try
            {
                Init();
                flag = true;
            }
            finally
            {
                // Init threw, so release what base() already set up; the exception still
                // propagates to whoever called the constructor.
                if (!flag)
                    base.Dispose(true);
            }
        }

        private void OnDelete()
        {
            base.OnDelete();
        }

        #region public

        /// <summary>
        /// Метод возвращает количество источников журнала с индексом JournalID
        /// </summary>
        /// <param name="JournalID">Индекс журнала</param>
        /// <param name="pCount">Количество источников журнала с индексом JournalID</param>
        public unsafe void GetJournalSourceCount(int JournalID, int* pCount)
        {
            // The cast throws InvalidCastException when the item stored under JournalID is not a
            // JJournal. pCount is forwarded unchanged and must point to memory the caller owns.
            JJournal item = (JJournal)GetItem(JournalID);
            item.GetJournalSourceCount(pCount);
        }

        /// <summary>
        /// Метод возвращает описание источника журнала с индексом JournalID и Index
        /// </summary>
        /// <param name="JournalID">Индекс журнала</param>
        /// <param name="Index">Индекс источника журнала</param>
        /// <param name="pDesc">Указатель на структуру описания источника журнала</param>
        public unsafe void GetJournalSourceDesc(int JournalID, int Index, JOURNAL_SOURCE_DESC* pDesc)
        {
            JJournal item = (JJournal)GetItem(JournalID);
            item.GetJournalSourceDesc(Index, pDesc);
        }

        /// <summary>
        /// Метод возвращает количество значений события для журнала с индексом JournalID
        /// </summary>
        /// <param name="JournalID">Индекс журнала</param>
        /// <param name="pCount">Количество значений события для журнала</param>
        public unsafe void GetEventValueCount(int JournalID, int* pCount)
        {
            JJournal item = (JJournal)GetItem(JournalID);
            item.GetEventValueCount(pCount);
        }

        /// <summary>
        /// Метод возвращает описание значений события для журнала с индексом JournalID и индексом значения ValueID
        /// </summary>
        /// <param name="JournalID">Индекс журнала</param>
        /// <param name="ValueID">Индекс значения события</param>
        /// <param name="pDesc">Указатель на структуру описания значения события</param>
        public unsafe void GetEventValueDesc(int JournalID, int ValueID, EVENT_VALUE_DESC* pDesc)
        {
            JJournal item = (JJournal)GetItem(JournalID);
            item.GetEventValueDesc(ValueID, pDesc);
        }

        /// <summary>
        /// Метод возвращает значение ItemID который указывает на описание
        /// значения события для журнала с индексом JournalID и индексом 
        /// события для журнала ValueID
        /// </summary>
        /// <param name="JournalID">Индекс журнала</param>
        /// <param name="ValueID">Индекс события</param>
        /// <param name="ItemID">Индекс значения события</param>
        /// <param name="pCaptionID">Указатель на идентификатор Caption</param>
        public unsafe void GetEventValueItemDesc(int JournalID, int ValueID, int ItemID, int* pCaptionID)
        {
            JJournal item = (JJournal)GetItem(JournalID);
            item.GetEventValueItemDesc(ValueID, ItemID, pCaptionID);
        }

        /// <summary>
        /// Метод возвращает количество событий источника.
        /// Заполняется значение поля report в структуре Session, прогресс отчета
        /// </summary>
        /// <param name="JournalID">Идентификатор журнала</param>
        /// <param name="SourceID">Идентификатор источника событий</param>
        /// <param name="StartDT">Time of the first journal record sample</param>
        /// <param name="EndDT">Time of the last journal record sample</param>
        /// <param name="pCount">Pointer to the number of events</param>
        /// <param name="pProcessCallBack">Pointer to the method of journal events processing</param>
        public unsafe void GetJournalEvents(SESSION Session, int JournalID, int SourceID, DATETIME StartDT, DATETIME EndDT, uint* pCount, void* pProcessCallBack)
        {
            // Cleared before the journal lookup, so the flag is reset even when GetItem or the
            // cast throws.
            isOpenSes = false;
            JJournal item = (JJournal)GetItem(JournalID);
            item.GetJournalEvents(Session, SourceID, StartDT, EndDT, pCount, pProcessCallBack);
        }

        /// <summary>
        /// Метод отдает описание события, на основе полученных при опросе данных
        /// </summary>
        /// <param name="JournalID">Идентификатор журнала</param>
        /// <param name="SourceID">Идентификатор источника событий</param>
        /// <param name="EventID">Идентификатор события</param>
        /// <param name="pEventDT">Указатель на описание временной метки события</param>
        /// <param name="pValue">Указатель на структуру состоящую из описания значений события, 
        /// где каждый значения соответствует,
        /// вс¸ значения представлены типом Int64 и приведены с учетом vs.multiplier и vs.dpoint</param>
        /// <param name="Count">Количество значений события</param>
        public unsafe void GetJournalEventDesc(int JournalID, int SourceID, int EventID, 
            DATETIME* pEventDT, EVENT_VALUE* pValue, uint Count)
        {
            // Count tells the journal how many EVENT_VALUE entries pValue provides, and both are
            // forwarded unchanged. Each value is an Int64 already scaled by vs.multiplier and
            // vs.dpoint.
            JJournal item = (JJournal)GetItem(JournalID);
            item.GetJournalEventDesc(SourceID, EventID, pEventDT, pValue, Count);
        }

        /// <summary>
        /// Resolves the journal the same way as the other accessors, then lets it write the event
        /// time to pEventDT and the code to pCode.
        /// </summary>
        public unsafe void GetJournalEventCode(int JournalID, int SourceID, int EventID,
            DATETIME* pEventDT, long* pCode)
        {
            JJournal item = (JJournal)GetItem(JournalID);
            item.GetJournalEventCode(SourceID, EventID, pEventDT, pCode);
        }

        /// <summary>
        /// Метод возвращает количество событий источника.
        /// Заполняется значение поля report в структуре Session, прогресс отчета
        /// </summary>
        /// <param name="Session"></param>
        /// <param name="JournalID">Идентификатор журнала</param>
        /// <param name="SourceID">Идентификатор источника событий</param>
        /// <param name="pCount">Указатель на количество событий</param>
        /// <param name="pIndex">Указатель на массив индексов в котором сохраняется индексы событий</param>
        /// <param name="pProcessCallBack">Указатель метода обработки событий журнала</param>
        public unsafe void GetJournalEvents40(SESSION Session, int JournalID, int SourceID, uint* pCount, uint* pIndex, void* pProcessCallBack)
        {
            // Same reset as in GetJournalEvents, also done before the lookup, so it happens even
            // if the lookup fails.
            isOpenSes = false;
            JJournal item = (JJournal)GetItem(JournalID);
            // pCount and pIndex are passed through untouched, and the journal fills the caller's
            // index array through pIndex.
            item.GetJournalEvents40(Session, SourceID, pCount, pIndex, pProcessCallBack);
        }

        /// <summary>
        /// метод отдает описание события, на основе полученных при опросе данных
        /// </summary>
        /// <param name="JournalID">Идентификатор журнала</param>
        /// <param name="SourceID">Идентификатор источника событий</param>
        /// <param name="EventIndex">Индекс события</param>
        /// <param name="pEventDT">Указатель на описание временной метки события</param>
        /// <param name="pValue">Указатель на структуру состоящую из описания значений события, 
        /// где каждый значения соответствует, 
        /// вс¸ значения представлены типом Int64 и приведены с учетом vs.multiplier и vs.dpoint</param>
        /// <param name="Count">Количество значений события</param>
        public unsafe void GetJournalEventDesc40(int JournalID, int SourceID, uint EventIndex, DATETIME* pEventDT, EVENT_VALUE* pValue, uint Count)
        {
            JJournal item = (JJournal)GetItem(JournalID);
            item.GetJournalEventDesc40(SourceID, EventIndex, pEventDT, pValue, Count);
        }


        #endregion

        /// <summary>
        /// Получение журнала через метод GetItem() интерфейса ITree
        /// </summary>
        /// <param name="ID">Идентификатор элемента Journal c интерфейсом ITree, хранящемся в секции</param>
        /// <returns>JJournal приведенный к интерфейсу ITree</returns>
        private JJournal GetJournal(int ID)
        {
            return ((JJournal)GetItem(ID));
        }

        /// <summary>
        /// Деструктор машинно-независимой части
        /// </summary>
        /// <param name="A_0"></param>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            // A_0 true is the explicit dispose path. OnDelete runs first, then the base releases
            // its own part.
            if (A_0)
            {
                try
                {
                    this.OnDelete();
                }
                finally
                {
                    // Placed in finally so the base cleanup still runs when OnDelete throws.
                    base.Dispose(true);
                }
            }
            else
            {
                 // The false path skips OnDelete and releases only the base part.
                 base.Dispose(false);
            }
            
            return;
        }
    }
}
