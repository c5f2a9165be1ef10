using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ZALTETRA.Journal
{
    class JJournal:TreeItem, IDisposable
    {
        private List<JSource> sourses;
        private List<JEventValue> eventValues;
        /// <summary>
        /// Maps a source's own ID (GetID) to its position in sourses. AddJSource fills both
        /// together.
        /// </summary>
        private Dictionary<int, int> soursesID;

        

        public JJournal(int ID, int CaptionID, byte Visible, int ParentID, byte ItemType, byte sectionType)
            :base()
        {
            Init(ID, CaptionID, Visible, ParentID, ItemType, sectionType);

            sourses = new List<JSource>();
            sourses.Clear();
            // 500 is only an initial capacity.
            soursesID = new Dictionary<int, int>(500);
            soursesID.Clear();
            eventValues = new List<JEventValue>();
            eventValues.Clear();
        }

        public JJournal(int ID, int CaptionID, bool Visible)
            : this(ID, CaptionID, (byte)(Visible ? 1 : 0), -1, (byte)ItemType.PAGE, (byte)SectionType.JOURNAL)
        {
        }

        public JJournal(int ID, int CaptionID)
            : this(ID, CaptionID, true)
        {
        }

        /// <summary>
        /// Only empties the collections. The sources and event values themselves are not disposed.
        /// </summary>
        private void OnDelete()
        {
            sourses.Clear();
            soursesID.Clear();
            eventValues.Clear();
        }

        public void AddJSource(JSource source)
        {
            sourses.Add(source);
            // SourceIDs must be unique. A duplicate makes Add throw after the source has already
            // been appended to sourses.
            soursesID.Add(source.GetID(), sourses.Count - 1);
        }

        public void AddJEventValue(JEventValue eventValue)
        {
            eventValues.Add(eventValue);
        }

        /// <summary>
        /// Метод возвращает количество источников журнала с индексом JournalID
        /// </summary>
        /// <param name="pCount">Количество источников журнала с индексом JournalID</param>
        public unsafe void GetJournalSourceCount(int* pCount)
        {
            *pCount = sourses.Count;
        }

        /// <summary>
        /// Метод возвращает описание источника журнала с индексом JournalID и Index
        /// </summary>
        /// <param name="Index">Индекс источника журнала</param>
        /// <param name="pDesc">Указатель на структуру описания источника журнала</param>
        public unsafe void GetJournalSourceDesc(int Index, JOURNAL_SOURCE_DESC* pDesc)
        {
            // An Index at or past the end leaves *pDesc unfilled. A negative Index throws.
            if (Index<sourses.Count)
                sourses[Index].GetJournalSourceDesc(pDesc);
        }

        /// <summary>
        /// Метод возвращает количество значений события для журнала с индексом JournalID
        /// </summary>
        /// <param name="pCount">Количество значений события для журнала</param>
        public unsafe void GetEventValueCount(int* pCount)
        {
            *pCount = eventValues.Count;
        }

        /// <summary>
        /// Метод возвращает описание значений события для журнала с индексом JournalID и индексом значения ValueID
        /// </summary>
        /// <param name="ValueID">Индекс значения события</param>
        /// <param name="pDesc">Указатель на структуру описания значения события</param>
        public unsafe void GetEventValueDesc(int ValueID, EVENT_VALUE_DESC* pDesc)
        {
            // No bounds check here: a ValueID outside eventValues throws
            // ArgumentOutOfRangeException.
            eventValues[ValueID].GetEventValueDesc(pDesc);
        }

        /// <summary>
        /// Метод возвращает значение ItemID который указывает на описание
        /// значения события для журнала с индексом JournalID и индексом 
        /// события для журнала ValueID
        /// </summary>
        /// <param name="ValueID">Индекс события</param>
        /// <param name="ItemID">Индекс значения события</param>
        /// <param name="pCaptionID">Указатель на идентификатор Caption</param>
        public unsafe void GetEventValueItemDesc(int ValueID, int ItemID, int* pCaptionID)
        {
            // No bounds check on ValueID. The ItemID range is handled inside JEventValue.
            eventValues[ValueID].GetEventValueItemDesc(ItemID, pCaptionID);
        }

        /// <summary>
        /// Метод возвращает количество событий источника. 
        /// Заполняется значение поля report в структуре Session, прогресс отчета
        /// </summary>
        /// <param name="SourceID">Идентификатор источника событий</param>
        /// <param name="StartDT">Time of the first journal record sample</param>
        /// <param name="EndDT">Time of the last journal record sample</param>
        /// <param name="pCount">Pointer to the number of events</param>
        /// <param name="pProcessCallBack">Pointer to the method of journal events processing</param>
        public unsafe void GetJournalEvents(SESSION Session, int SourceID, DATETIME StartDT, DATETIME EndDT, uint* pCount, void* pProcessCallBack)
        {
            // SourceID is the source's own ID, not its position. An ID that was never added throws
            // KeyNotFoundException.
            int ind = soursesID[SourceID];            
            sourses[ind].GetJournalEvents(Session, StartDT, EndDT, pCount, pProcessCallBack);
        }

        /// <summary>
        /// Метод отдает описание события, на основе полученных при опросе данных
        /// </summary>
        /// <param name="SourceID">Идентификатор источника событий</param>
        /// <param name="EventID">Идентификатор события</param>
        /// <param name="pEventDT">Указатель на описание временной метки события</param>
        /// <param name="pValue">Указатель на структуру состоящую из описания значений события,
        /// где каждый значения соответствует, 
        /// все значения представлены типом Int64 и приведены с учетом vs.multiplier и vs.dpoint</param>
        /// <param name="Count">Количество значений события</param>
        public unsafe void GetJournalEventDesc(int SourceID, int EventID, DATETIME* pEventDT, EVENT_VALUE* pValue, uint Count)
        {
            // Looks up position by source ID, the same as GetJournalEvents.
            int ind = soursesID[SourceID];
            sourses[ind].GetJournalEventDesc(EventID, pEventDT, pValue, Count);
        }

        public unsafe void GetJournalEventCode(int SourceID, int EventID, DATETIME* pEventDT, long* pCode)
        {
            // Looks up position by source ID. An unknown ID throws KeyNotFoundException.
            int ind = soursesID[SourceID];
            sourses[ind].GetJournalEventCode(EventID, pEventDT, pCode);
        }

        /// <summary>
        /// Метод возвращает количество событий источника для приборов серии 40
        /// Заполняется значение поля report в структуре Session, прогресс отчета
        /// </summary>
        /// <param name="Session"></param>
        /// <param name="pCount">Указатель на количество событий</param>
        /// <param name="pIndex">Указатель на массив индексов в котором сохраняется индексы событий</param>
        /// <param name="pProcessCallBack">Указатель метода обработки событий журнала</param>
        public unsafe void GetJournalEvents40(SESSION Session, int SourceID, uint* pCount, uint* pIndex, void* pProcessCallBack)
        {
            // Looks up position by source ID. What pIndex receives is left to the source's
            // override.
            int ind = soursesID[SourceID];
            sourses[ind].GetJournalEvents40(Session, pCount, pIndex, pProcessCallBack);
        }


        /// <summary>
        /// метод отдает описание события, на основе полученных при опросе данных
        /// </summary>
        /// <param name="SourceID">Идентификатор источника событий</param>
        /// <param name="EventIndex">Индекс события</param>
        /// <param name="pEventDT">Указатель на описание временной метки события</param>
        /// <param name="pValue">Указатель на структуру состоящую из описания значений события, 
        /// где каждый значения соответствует, 
        /// вс¸ значения представлены типом Int64 и приведены с учетом vs.multiplier и vs.dpoint</param>
        /// <param name="Count">Количество значений события</param>
        public unsafe void GetJournalEventDesc40(int SourceID, uint EventIndex, 
            DATETIME* pEventDT, EVENT_VALUE* pValue, uint Count)
        {
            // Looks up position by source ID. EventIndex is passed through unchecked.
            int ind = soursesID[SourceID];
            sourses[ind].GetJournalEventDesc40(EventIndex, pEventDT, pValue, Count);
        }

        /// <summary>
        /// Collections are cleared only on the disposing path.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            if (A_0)
            {
                OnDelete();
            }
        }
        
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
