using System;
using ZALTETRA;
using ZALTETRA.Journal;

namespace v1
{
    partial class JJournalsInits
    {



        public JJournalsInits()
        {
           
            
        }

        

        unsafe void SetDTEndToOneGetEventDesc(ZALTETRA.Journal.JournalEvent ev, DATETIME* pEventDT, EVENT_VALUE* pValue, uint Count)
        {
            DateTime dt = ev.GetDTEnd();
            Tools.SetDateToBuffer((DATETIME*)pValue[1].VBuffer, dt);
        }

        unsafe void NullGetEventDesc(ZALTETRA.Journal.JournalEvent ev, DATETIME* pEventDT, EVENT_VALUE* pValue, uint Count)
        {

        }

        unsafe void Journal_PowerOffGetEventDesc(ZALTETRA.Journal.JournalEvent ev, DATETIME* pEventDT, EVENT_VALUE* pValue, uint Count)
        {
            byte* pData;
            int ce = ev.GetEvent_or_content();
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

            DateTime dt = ev.GetDTEnd();
            Tools.SetDateToBuffer((DATETIME*)pValue[2].VBuffer, dt);


        }

    }
}
