/*
 * Builds the state section from v0 factory methods for items 0 to 15, then adds a report item
 * numbered 10000. The report item has one group of twelve values. When that group's values are
 * requested, GetReportValues reads everything in one pass and writes each string into the value
 * whose ValueID matches its position in the report.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZALTETRA.Config;
using ZALTETRA.State;

namespace v1
{
    class State_v1
    {
        public ZALTETRA.State.StateSection sSection;
        public State_v1()
        {
            sSection = new ZALTETRA.State.StateSection();

            sSection.AddItem(v0.StateItemsV0.GetState_Item(0, 2));
            sSection.AddItem(v0.StateItemsV0.GetFixedStateItem(1, 2));
            sSection.AddItem(v0.StateItemsV0.GetELPLState(2, 2));
            sSection.AddItem(v0.DateStateItem.GetDATEMItem(3));
            sSection.AddItem(v0.ElPlStateitem.GetELPLState(4));
            sSection.AddItem(v0.EventStateItem.GetEventStateItem(5));
            sSection.AddItem(v0.SYMONStateItem.GetStateItem(6));
            sSection.AddItem(v0.State_Item.GetState_Item(7));
            sSection.AddItem(v0.State_ItemTarif.GetState_Item(8));
            sSection.AddItem(v0.StateRele_Item.StateGetStat_ReleItem(9));
            sSection.AddItem(v0.StateReleSMP_Item.GetItem(10));
            sSection.AddItem(v0.PURStateItem.GetPURStateItem(11));
            sSection.AddItem(v0.PKEStateItem.GetPKEStateItem(12));
            sSection.AddItem(v0.EventHandStateItem.GetEventStateItem(13));
            sSection.AddItem(v0.EventHandStateItem.GetPeredItem(14));
            sSection.AddItem(v0.EventHandStateItem.GetDATEMItem(15));
            sSection.AddItem(GetReportItem(10000));
        }

        //отчёт по текущим показаниям (cReport): одна группа, один параметр из 12 значений - тип, заводской номер, дата и время,
        //энергия (сумма, T1-T4), описания тарифов T1-T4; в списке состояний не виден
        private static unsafe StateItem GetReportItem(int idItem)
        {
            StateItem item = new StateItem(idItem, 6052, false);
            item.AddViewer(new ConfigStringEditor(0, 0));
            item.AddViewer(new DateViewer(0, 50));
            StateGroup group = new StateGroup(6052);
            StateParametr parameter = new StateParametr(6052, -1);
            // GetReportValues fills its array in the same order as this list: model and version at
            // 0, serial number at 1, clock at 2, and energy from 3 on.
            foreach (int captionID in new[] { 6052, 1607, 451, 1320, 1201, 1202, 1203, 1204, 2100, 2101, 2102, 2103 })
            {
                group.AddValue(captionID);
                // Caption 451, third in the list, is the only value given viewer 1; all the others
                // get 0.
                parameter.AddViewer(captionID == 451 ? 1 : 0);
            }
            group.AddParametr(parameter);
            group.OnGetGroupValue += GetReportValues;
            item.AddGroup(group);
            return item;
        }

        //значения отчёта - теми же запросами, что информация (модель и версия, SNUMB), часы и текущая энергия ET0PE;
        //чего счётчик не даёт (DL/T 645 - модель и энергия, описания тарифов), остаётся пустым
        private static unsafe void GetReportValues(object sender, SESSION Session, List<IntPtr> values, void* pProcessCallBack, bool* IsOpenSes)
        {
            // Opens the session through v0.StateValue before any value is read.
            v0.StateValue.Open(Session, IsOpenSes);
            string[] report = new string[12];
            report[0] = Module1.ModelVersion();
            report[1] = Module1.SerialNumber();
            report[2] = Module1.ReadClock().ToString("dd.MM.yy HH:mm:ss");
            // When IsDLT is set, no energy request is made and the empty array copies nothing.
            // Otherwise at most five ET0PE() strings go to positions 3 to 7; for example, three
            // returned strings fill 3, 4 and 5 and leave 6 and 7 null. Positions 8 to 11 are never
            // filled here.
            string[] energy = ce308.Prot.dll.IsDLT ? new string[0] : v0.StateValue.Read(Session, "ET0PE()");
            Array.Copy(energy, 0, report, 3, Math.Min(5, energy.Length));
            foreach (IntPtr ptr in values)
            {
                int valueID = v0.StateValue.Get(ptr)->ValueID;
                // IDs outside 0 to 11 are skipped. A position with no data passes null to Set.
                if (valueID >= 0 && valueID < report.Length)
                    v0.StateValue.Set(ptr, report[valueID]);
            }
        }
    }
}
