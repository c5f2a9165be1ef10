/*
 * Builds the state items for event control, the energy-difference state and the archive-date
 * lists. Each item is a StateGroup of caption values, one StateParametr with a viewer per column,
 * and a read callback attached through OnGetGroupValue. When the group is read, the callback gets
 * the session and the list of value pointers and fills each value from a device reply. Event masks
 * come from EVMnn() requests and the energy-difference state from PERED(). Archive dates are read
 * by the DateStateItem routines that the last two callbacks forward to.
 */
using System;
using System.Collections.Generic;
using ZALTETRA.State;
using ZALTETRA.Config;
using static ce308.Prot;

namespace v0
{
    partial class EventHandStateItem
    {
        public static unsafe StateItem GetEventStateItem(Int32 idItem)
        {
            StateItem shelkItem = new StateItem(idItem, 7490, true);
            {
                StateGroup stateGroup7490 = new StateGroup(7490); //Контроль от события
                stateGroup7490.AddValue(7491);
                stateGroup7490.AddValue(7492);

                // The reader fills both values of this group, one EVMnn() request per value.
                stateGroup7490.OnGetGroupValue += new StateGroup.GetGroupValueExecute(GetFixedEventExecute);

                ConfigListEditor eventViewer = new ConfigListEditor();
                // Thirty-two list entries with captions 5601 to 5632, each given item value 1.
                for (int i = 0; i < 32; i++)
                    eventViewer.AddItem(5601 + i, 1);
                shelkItem.AddViewer(eventViewer);
                {
                    // Two viewers, matching the two values 7491 and 7492 added to the group above.
                    StateParametr stateParametr5 = new StateParametr(7490, -1);
                    stateParametr5.AddViewer((Int32)0);
                    stateParametr5.AddViewer((Int32)0);
                    stateGroup7490.AddParametr(stateParametr5);
                }
                shelkItem.AddGroup(stateGroup7490);
            }
            return shelkItem;
        }

        public static unsafe StateItem GetPeredItem(Int32 idItem)
        {
            StateItem shelkItem = new StateItem(idItem, 453, true);

            {
                StateGroup Cshelk = new StateGroup(453);
                Cshelk.AddValue(6002); //Состояние перепада эл. энергии

                Cshelk.OnGetGroupValue += new StateGroup.GetGroupValueExecute(GetPeredEventExecute);

                shelkItem.AddViewer(new NumericEditor(0, 50));
                {
                    // Four parameters with ids 454 to 457, each with a single viewer.
                    for (Int32 i = 454; i < 454 + 4; i++)
                    {
                        StateParametr shelk_1 = new StateParametr(i, -1);
                        shelk_1.AddViewer((Int32)0);
                        Cshelk.AddParametr(shelk_1);
                    }
                }
                shelkItem.AddGroup(Cshelk);
            }
            return shelkItem;
        }



        public static unsafe StateItem GetDATEMItem(Int32 idItem)
        {
            StateItem seductionItem = new StateItem(idItem, 2000, true);
            {
                seductionItem.AddViewer(new NumericEditor(0, 50));

                {
                    StateGroup forwardEnergyGroup567 = new StateGroup(2001); //Дата и время записи 40 последних событий
                    forwardEnergyGroup567.OnGetGroupValue += new StateGroup.GetGroupValueExecute(GetDatemEventExecute);
                    StateParametr parametr5678 = new StateParametr(2001, -1);
                    // Forty columns: captions 6100 to 6139 and one viewer each on the single
                    // parameter.
                    for (int i = 0; i < 40; i++)
                    {
                        forwardEnergyGroup567.AddValue(6100 + i);
                        parametr5678.AddViewer(0);
                    }
                    forwardEnergyGroup567.AddParametr(parametr5678);
                    seductionItem.AddGroup(forwardEnergyGroup567);
                }
                {
                    StateGroup Viewers = new StateGroup(2002); //Дата и время записи 16 дней
                    Viewers.OnGetGroupValue += new StateGroup.GetGroupValueExecute(GetDatedEventExecute);
                    StateParametr DateTimeViewers = new StateParametr(2002, -1);

                    // 8 * 16 = 128 columns with captions 6100 to 6227, so the first 40 captions
                    // are the same ids the monthly group uses.
                    for (int i = 0; i < 8 * 16; i++)
                    {
                        Viewers.AddValue(6100 + i);
                        DateTimeViewers.AddViewer((Int32)0);
                    }
                    Viewers.AddParametr(DateTimeViewers);
                    seductionItem.AddGroup(Viewers);
                }
            }

            return seductionItem;
        }
        unsafe private static void SetVECTValue(List<IntPtr> values, void* pProcessCallBack, bool* IsOpenSes)
        {
            if (values.Count >= 28)
            {
                if (dll.groupValues.ContainsKey("SNUMB"))
                {
                    STATE_VALUE* sv = ZALTETRA.State.StateSection.GetValue(values[1]);
                    dll.Read("SNUMB()");
                    ZALTETRA.Tools.StrToWchar(dll.valuesArr[0], sv->VBuffer);
                    sv->IsRead = 1;
                }
            }
        }

        //чтение значений группы состояния: контроль от события - маски событий реле 1 и 2 (EVM01, EVM02, hex), бит i - флажок i
        private static unsafe void GetFixedEventExecute(object sender, SESSION Session, System.Collections.Generic.List<System.IntPtr> values, void* pProcessCallBack, bool* IsOpenSes)
        {
            // The session is opened through the IsOpenSes flag before the first request, so the
            // EVM reads below run on an open session.
            StateValue.Open(Session, IsOpenSes);
            foreach (IntPtr ptr in values)
            {
                // ValueID is zero-based, so value 0 sends EVM01() and value 1 sends EVM02().
                string[] val = StateValue.Read(Session, string.Format("EVM{0:D2}()", StateValue.Get(ptr)->ValueID + 1));
                // An empty reply leaves that value untouched.
                if (val.Length > 0)
                    StateValue.Set(ptr, val[0]);
            }
        }

        //чтение значений группы состояния: состояние перепада эл. энергии PERED, значение n - параметр n
        private static unsafe void GetPeredEventExecute(object sender, SESSION Session, System.Collections.Generic.List<System.IntPtr> values, void* pProcessCallBack, bool* IsOpenSes)
        {
            // The whole group is read with one PERED() request, handed to ReadByParameter together
            // with the value list and the session-open flag.
            StateValue.ReadByParameter(Session, "PERED()", values, IsOpenSes);
        }

        //даты месячных архивов (LST02), как у DateStateItem
        private static unsafe void GetDatemEventExecute(object sender, SESSION Session, System.Collections.Generic.List<System.IntPtr> values, void* pProcessCallBack, bool* IsOpenSes)
        {
            // Forwarding keeps this item's monthly archive dates read exactly as DateStateItem
            // reads them.
            DateStateItem.GetDatemEventExecute(sender, Session, values, pProcessCallBack, IsOpenSes);
        }

        //даты суточных архивов (LST01), как у DateStateItem
        private static unsafe void GetDatedEventExecute(object sender, SESSION Session, System.Collections.Generic.List<System.IntPtr> values, void* pProcessCallBack, bool* IsOpenSes)
        {
            // Daily archive dates are forwarded the same way.
            DateStateItem.GetDatedEventExecute(sender, Session, values, pProcessCallBack, IsOpenSes);
        }
    }
}
