using System.Collections.Generic;

using System;
using System.Runtime.InteropServices;

namespace ZALTETRA.Journal
{
    /// <summary>
    /// Список событий журнала
    /// </summary>
    class JournalEventList
    {
        private List<JournalEvent> eventsList;

        private static UInt32 valID = UInt32.MaxValue;

        public JournalEventList()
        {
            eventsList = new List<JournalEvent>();
        }

        public void ClearList()
        {
            eventsList.Clear();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddEvent(DateTime dt, int numbVal, DateTime dtEnd, double maxValue, int timeelapsed)
        {
            eventsList.Add(new JournalEvent(dt, numbVal, dtEnd, maxValue, timeelapsed));
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddEvent(DateTime dt, int numbVal, DateTime dtEnd, double maxValue, int timeelapsed, DateTime StartDT, DateTime EndDT)
        {
            JournalEvent ev = new JournalEvent(dt, numbVal, dtEnd, maxValue, timeelapsed);
            if (ev.InInterval(StartDT, EndDT))
            {
                eventsList.Add(ev);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Добавить событие с идентификацией и причиной переключения
        /// </summary>
        /// <param name="dt">время события</param>
        /// <param name="numbVal">номер события</param>
        /// <param name="dtEnd">время окончания события</param>
        /// <param name="identification">идентификация</param>
        /// <param name="event_or_content">событие или содержимое</param>
        /// <param name="switch_reason">причина переключения</param>
        /// <returns></returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddEvent(DateTime dt, int numbVal, DateTime dtEnd, int identification, int event_or_content, int switch_reason,
            DateTime StartDT, DateTime EndDT)
        {
            JournalEvent ev = new JournalEvent(dt, dtEnd, numbVal, identification, event_or_content, switch_reason);
            if (ev.InInterval(StartDT, EndDT))
            {
                eventsList.Add(ev);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Проверить есть ли событие в списке
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        [return: MarshalAs(UnmanagedType.U1)]
            private static bool FindByID(JournalEvent entity)
        {
            return entity.GetEvNumb() == valID ? true : false;
        }


        /// <summary>
        /// Добавить событие
        /// </summary>
        /// <param name="ev"></param>
        /// <param name="StartDT"></param>
        /// <param name="EndDT"></param>
        /// <returns></returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddEvent(JournalEvent ev, DateTime StartDT, DateTime EndDT)
        {
            if (ev.InInterval(StartDT, EndDT))
            {
                eventsList.Add(ev);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Возвращает количество событий
        /// </summary>
        /// <returns></returns>
        public int GetCount()
        {
            return eventsList.Count;
        }

        /// <summary>
        /// Возвращает событие по индексу
        /// </summary>
        /// <param name="indexEvent"></param>
        /// <returns></returns>
        public JournalEvent GetEvent(int indexEvent)
        {
            if (indexEvent >= eventsList.Count)
                return null;
            return eventsList[indexEvent];
        }
    }
}
