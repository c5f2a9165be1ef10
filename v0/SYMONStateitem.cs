/*
 * Builds a state item whose one group has twelve parameters with two values each, filled from the
 * CNT01 list. It also holds two list readers that work over the shared dll buffers. GetCNT1Execute
 * reads up to twelve records with GetList. For each requested value it parses record ParameterID
 * through CNTStateItem.ParseCntValue into a number and a date-time string. GetListPLC and GetList
 * both send requests through dll and take replies from dll.groupValues or dll.valuesArr, stopping
 * at the first reply item containing ERR.
 */
using System;
using System.Collections.Generic;

using ZALTETRA;
using ZALTETRA.State;
using ZALTETRA.Config;
using static ce308.Prot;

namespace v0
{
    partial class SYMONStateItem
    {
        public unsafe static StateItem GetStateItem(int idItem)
        {
            // 0x1333 serves as both the item caption and, below, the group caption.
            StateItem lStateItem = new StateItem(idItem, 0x1333, true);

            // Two string viewers with the limits 0 and 30, at indexes 0 and 1. Each parameter
            // binds value 0 to the first viewer and value 1 to the second.
            ConfigStringEditor pSectionDefault = new ConfigStringEditor(0, 30);
            ConfigStringEditor pSectionSec = new ConfigStringEditor(0, 30);

            lStateItem.AddViewer(pSectionDefault);
            lStateItem.AddViewer(pSectionSec);
            StateGroup lStateGroup = new StateGroup(0x1333);

            lStateGroup.AddValue(0x1334);
            lStateGroup.AddValue(0x1335);

            lStateGroup.OnGetGroupValue +=
                new StateGroup.GetGroupValueExecute(GetCNT1Execute);

            for (int i = 0; i < 12; i++)
            {
                // Captions 0x803..0x80E, one per record.
                StateParametr lStateParametr = 
                    new StateParametr(0x803  + i, 0);
                lStateGroup.AddParametr(lStateParametr);
                lStateParametr.AddViewer(0);
                lStateParametr.AddViewer(1);
            }
            lStateItem.AddGroup(lStateGroup);
            return lStateItem;
        }

        /// <summary>
        /// Reads paramName in windows of ten, starting at index 1. For example, maxLength 25 asks
        /// for (1,10) and (11,10), then (21,5), because curLen+10 exceeds 25 and readLen has
        /// dropped to 5. Replies come from dll.groupValues under paramName: a missing entry ends
        /// the loop, and an item containing ERR returns what was collected so far.
        /// </summary>
        public static List<string> GetListPLC(SESSION Session, string paramName, int maxLength)
        {
            List<string> valList = new List<string>();
            int curLen = 0;
            int readLen = maxLength;
            while (curLen < maxLength)
            {
                int len;
                if (curLen + 10 <= maxLength)
                    len = 10;
                else
                    len = readLen;

                dll.ReadFastWithERR(Session, string.Format("{0}({1},{2})", paramName, curLen + 1, len));
                string[] valArr = null;
                if (dll.groupValues.TryGetValue(paramName, out valArr))
                {
                    for (int i = 0; i < valArr.Length; i++)
                    {
                        if (valArr[i].Contains("ERR"))
                            return valList;

                        valList.Add(valArr[i]);
                    }
                    // Advances by a full window even when fewer items came back, so the next
                    // request always starts ten further on.
                    curLen += 10;
                    readLen -= 10;
                }
                else
                {
                    break;
                }
            }
            return valList;
        }
        /// <summary>
        /// Reads the whole list with paramName() first. While a reply contains ERR22, it asks again
        /// from the next index. index counts kept items plus one, so with maxLength 12, five good
        /// items followed by ERR22 lead to the request paramName(6,7).
        /// </summary>
        public static List<string> GetList(SESSION Session, string paramName, int maxLength)
        {
            List<string> valList = new List<string>();
            // dll.valuesArr is shared state; it is cleared here once, before the first request.
            dll.valuesArr.Clear();
            int index = 1;
            while (true)
            {
                bool isNextRead = false;
                int len = maxLength - index + 1;
                if (index == 1)
                {
                    dll.ReadGroup(Session, paramName + "()");
                }
                else
                {
                    dll.ReadGroup(Session, string.Format("{0}({1},{2})", paramName, index, len));
                }
                for (int i = 0; i < dll.valuesArr.Count; i++)
                {
                    // ERR22 only marks that another request is needed, and the rest of this reply
                    // is still processed. Any other ERR ends the read and returns the items
                    // collected so far.
                    if (dll.valuesArr[i].Contains("ERR22"))
                    {
                        isNextRead = true;
                    }
                    else if (dll.valuesArr[i].Contains("ERR"))
                        return valList;
                    else
                    {
                        valList.Add(dll.valuesArr[i]);
                        index++;
                    }
                }
                if (!isNextRead)
                    break;
            }
            return valList;
        }

        //чтение значений группы состояния: счётчики CNT01 (12 записей "число,дата,время"), параметр n - запись n;
        //значение 0 - число, значение 1 - дата и время
        private static unsafe void GetCNT1Execute(object sender, SESSION Session, System.Collections.Generic.List<System.IntPtr> values, void* pProcessCallBack, bool* IsOpenSes)
        {
            StateValue.Open(Session, IsOpenSes);
            // Twelve is the list length; when fewer records arrive, the higher parameters stay
            // unset.
            List<string> cnt = GetList(Session, "CNT01", 12);
            foreach (IntPtr ptr in values)
            {
                STATE_VALUE* sv = StateValue.Get(ptr);
                if (sv->ParameterID < 0 || sv->ParameterID >= cnt.Count)
                    continue;
                Int64 ev;
                string valDT;
                CNTStateItem.ParseCntValue(cnt[sv->ParameterID], &ev, &valDT);
                // Value 0 gets the parsed number as decimal text; any other value index gets the
                // date-time string.
                StateValue.Set(ptr, sv->ValueID == 0 ? ev.ToString() : valDT);
            }
        }
    }
}
