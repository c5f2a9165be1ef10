/*
 * Collects journal events into eventsList through three AddEvent overloads, each building a
 * JournalEvent from its arguments. The first appends every event; the other two append only when
 * InInterval accepts the StartDT and EndDT range, and otherwise discard it. The bool result tells
 * the caller whether the event was stored.
 */
using System.Collections.Generic;

using System;
using System.Runtime.InteropServices;

namespace ZALTETRA.Journal
{
    /// <summary>
    /// Список событий журнала
    /// </summary>
    partial class JournalEventList
    {
        /// <summary>
        /// Marshalled as a one-byte bool for native callers, like the other overloads.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddEvent(DateTime dt, int numbVal, DateTime dtEnd, double maxValue, int timeelapsed)
        {
            // No interval check here, so this overload returns true every time.
            eventsList.Add(new JournalEvent(dt, numbVal, dtEnd, maxValue, timeelapsed));
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddEvent(DateTime dt, int numbVal, DateTime dtEnd, double maxValue, int timeelapsed, DateTime StartDT, DateTime EndDT)
        {
            // The event is built before the check because InInterval is a member of JournalEvent;
            // when it fails, the object is dropped and false means nothing was added.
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
            // This constructor takes dtEnd before numbVal, unlike the one used above, and it sets
            // maxValue to 0 and timeelapsed to -1.
            JournalEvent ev = new JournalEvent(dt, dtEnd, numbVal, identification, event_or_content, switch_reason);
            if (ev.InInterval(StartDT, EndDT))
            {
                eventsList.Add(ev);
                return true;
            }
            else
                return false;
        }

    }
}
