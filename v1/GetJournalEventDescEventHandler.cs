/*
 * Delegate taking a journal event, date-time and event-value pointers, and a count.
 */
using System;

namespace v1
{
    internal unsafe delegate void GetJournalEventDescEventHandler(ZALTETRA.Journal.JournalEvent ev, DATETIME* pEventDT,
                                                                EVENT_VALUE* pValue, UInt32 Count);
}
