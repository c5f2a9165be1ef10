using System;

namespace ZALTETRA.Journal
{
    /// <summary>
    /// Base source: every query method is an empty virtual, so a plain JSource writes nothing to
    /// pCount, pIndex, pEventDT, pValue or pCode. Derived sources must override these to report
    /// events.
    /// </summary>
    class JSource
    {
        /// <summary>
        /// Идентификатор заголовка Caption для этого источника
        /// </summary>
        protected int CaptionID;

        /// <summary>
        /// Идентификатор источника
        /// </summary>
        protected int SourceID;

        /// <summary>
        /// SourceID is the key JJournal uses in soursesID, so it must be unique within one journal.
        /// </summary>
        public JSource(int CaptionID, int SourceID)
        {
            this.CaptionID = CaptionID;
            this.SourceID = SourceID;
        }

        /// <summary>
        /// Конструктор без параметров, то есть пустой, необходим для использования потоков
        /// </summary>
        public JSource()
        {
        }
        /// <summary>
        /// Получение идентификатора источника
        /// </summary>
        /// <returns>Идентификатор источника</returns>
        public int GetID()
        {
            // The journal reads this once, in AddJSource. Changing SourceID later through Init
            // does not update that mapping.
            return SourceID;
        }

        /// <summary>
        /// Fills in the fields after the parameterless constructor, where both start at 0. Call
        /// this before the source is added to a journal.
        /// </summary>
        public void Init(int CaptionID, int SourceID)
        {
            this.CaptionID = CaptionID;
            this.SourceID = SourceID;
        }

        /// <summary>
        /// Метод возвращающий описание источника журнала
        /// </summary>
        /// <param name="pDesc">Описание источника журнала</param>
        public unsafe void GetJournalSourceDesc(JOURNAL_SOURCE_DESC* pDesc)
        {
            // Only these two fields are written. The rest of the structure stays as the caller set
            // it.
            pDesc->CaptionID = CaptionID;
            pDesc->SourceID = SourceID;
        }

        /// <summary>
        /// Метод возвращает количество событий источника.
        /// Заполняется значение поля report в структуре Session, прогресс отчета
        /// </summary>
        /// <param name="StartDT">Time of the first journal record sample</param>
        /// <param name="EndDT">Time of the last journal record sample</param>
        /// <param name="pCount">Pointer to the number of events</param>
        /// <param name="pProcessCallBack">Pointer to the method of journal events processing</param>
        public unsafe virtual void GetJournalEvents(SESSION Session, DATETIME StartDT, DATETIME EndDT, uint* pCount, void* pProcessCallBack)
        {
        }

        /// <summary>
        /// Метод отдает описание события, на основе полученных при опросе данных 
        /// </summary>
        /// <param name="EventID">Идентификатор события</param>
        /// <param name="pEventDT">Указатель на описание временной метки события</param>
        /// <param name="pValue">Указатель на структуру состоящую из описания значений события, 
        /// где каждый значения соответствует, 
        /// вс¸ значения представлены типом Int64 и приведены с учетом vs.multiplier и vs.dpoint</param>
        /// <param name="Count">Количество значений события</param>
        public unsafe virtual void GetJournalEventDesc(int EventID, DATETIME* pEventDT, EVENT_VALUE* pValue, uint Count)
        {
        }

        /// <summary>
        /// The base leaves *pEventDT and *pCode unwritten.
        /// </summary>
        public unsafe virtual void GetJournalEventCode(int EventID, DATETIME* pEventDT, long* pCode)
        {

        }

        /// <summary>
        /// Метод для приборов серии 40
        /// Метод возвращает количество событий источника.
        /// Заполняется значение поля report в структуре Session, прогресс отчета
        /// </summary>
        /// <param name="Session"></param>
        /// <param name="pCount">Указатель на количество событий</param>
        /// <param name="pIndex">Указатель на массив индексов в котором сохраняется индексы событий</param>
        /// <param name="pProcessCallBack">Указатель метода обработки событий журнала</param>
        public unsafe virtual void GetJournalEvents40(SESSION Session, uint* pCount, uint* pIndex, void* pProcessCallBack)
        {

        }

        /// <summary>
        /// метод отдает описание события, на основе полученных при опросе данных
        /// </summary>
        /// <param name="EventIndex">Индекс события</param>
        /// <param name="pEventDT">Указатель на описание временной метки события</param>
        /// <param name="pValue">Указатель на структуру состоящую из описания значений события, 
        /// где каждый значения соответствует, 
        /// вс¸ значения представлены типом Int64 и приведены с учетом vs.multiplier и vs.dpoint</param>
        /// <param name="Count">Количество значений события</param>
        public unsafe virtual void GetJournalEventDesc40(uint EventIndex, DATETIME* pEventDT, EVENT_VALUE* pValue, uint Count)
        {
        }
    }
}
