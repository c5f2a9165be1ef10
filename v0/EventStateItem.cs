/*
 * Builds a state item of four groups, each holding twenty parameters with sixteen values, and
 * fills them from one EVFIX request per group. GetEventStateItem creates groups with captions
 * 3022..3025 and adds one string viewer per group. Every parameter binds all its values to viewer
 * 0. GetFixedEventExecute is hooked on every group, and BegoreExecute runs before the item is
 * read. BegoreExecute resets maxEvent, which the read handler uses as a cap on the parameter
 * index.
 */
using System;
using System.Collections.Generic;

using ZALTETRA;
using ZALTETRA.State;
using ZALTETRA.Config;

namespace v0
{
    partial class EventStateItem
    {
        /// <summary>
        /// Shared by all groups; the read handler skips parameters at or beyond this value.
        /// </summary>
        private static int maxEvent = 20;

        public unsafe static StateItem GetEventStateItem(int idItem)
        {
            StateItem lStateItem = new StateItem(idItem, 3001, true);

            for (int g = 0; g < 4; g++)
            {
                StateGroup lStateGroup = new StateGroup(3022 + g);
                // Values 3050..3062 followed by 1211..1213 make sixteen values, so value index v
                // reads field v of the event record.
                for (int i = 0; i < 13; i++)
                    lStateGroup.AddValue(3050 + i);
                lStateGroup.AddValue(1211);
                lStateGroup.AddValue(1212);
                lStateGroup.AddValue(1213);

                lStateGroup.OnGetGroupValue +=
                    new StateGroup.GetGroupValueExecute(GetFixedEventExecute);

                // One viewer is added per group, so the item ends up with four identical string
                // viewers, while parameters only refer to index 0.
                lStateItem.AddViewer(new ConfigStringEditor(0, 0));

                // Twenty parameters per group, with captions 3002..3021. The sixteen AddViewer(0)
                // calls per parameter match the sixteen group values.
                for (int i = 0; i < 20; i++)
                {
                    StateParametr lStateParametr = new StateParametr(3002 + i, -1);
                    for (int j = 0; j < 13; j++)
                        lStateParametr.AddViewer(0);
                    lStateParametr.AddViewer(0);
                    lStateParametr.AddViewer(0);
                    lStateParametr.AddViewer(0);
                    lStateGroup.AddParametr(lStateParametr);
                }
                lStateItem.AddGroup(lStateGroup);
            }

            lStateItem.OnBefoRead +=
                new StateItem.StateValueExecute(BegoreExecute);

            return lStateItem;
        }

        private static ConfigEditor CreateStringEditor()
        {
            return new ConfigStringEditor(0, 0);
        }

        private unsafe static void BegoreExecute(SESSION Session, List<IntPtr> values, void* pProcessCallBack)
        {
            // Reset to 20 before every read of the item, so any other value lasts only until the
            // next read.
            maxEvent = 20;
        }

        //чтение значений группы состояния: зафиксированные события группы g - EVFIX(g+1), по записи на событие (не больше maxEvent);
        //параметр - номер события, значение - поле записи (поля через запятую)
        internal static unsafe void GetFixedEventExecute(object sender, SESSION Session, System.Collections.Generic.List<System.IntPtr> values, void* pProcessCallBack, bool* IsOpenSes)
        {
            StateValue.Open(Session, IsOpenSes);
            // One request per group call: GroupID 0 asks for EVFIX(1), GroupID 3 for EVFIX(4).
            string[] events = StateValue.Read(Session, string.Format("EVFIX({0})", ((StateGroup)sender).GroupID + 1));
            foreach (IntPtr ptr in values)
            {
                STATE_VALUE* sv = StateValue.Get(ptr);
                // A parameter past the returned records or past maxEvent is left unset; e.g. with
                // 5 records, parameter 7 gets nothing.
                if (sv->ParameterID < 0 || sv->ParameterID >= events.Length || sv->ParameterID >= maxEvent)
                    continue;
                string[] fields = events[sv->ParameterID].Split(',');
                // A value index beyond the record's comma-separated field count is left unset.
                if (sv->ValueID >= 0 && sv->ValueID < fields.Length)
                    StateValue.Set(ptr, fields[sv->ValueID]);
            }
        }
    }
}
