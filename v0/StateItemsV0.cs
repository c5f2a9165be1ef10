using ZALTETRA;
using ZALTETRA.Config;
using ZALTETRA.State;


namespace v0
{
    internal partial class StateItemsV0
    {
        /// <summary>
        /// Builds the fixed-event state item: one group with 13 values and 20 parameters, each with
        /// 13 viewer entries. Reading goes to EventStateItem through GetFixedEventExecute.
        /// </summary>
        public static unsafe ZALTETRA.State.StateItem GetFixedStateItem(int idItem, byte sectionType)
        {
            int index;
            int index2;
            ZALTETRA.State.StateGroup group;
            uint num;
            StateItem item = new StateItem(idItem, 0xbb9, 1, -1, 1, sectionType);
                group = new StateGroup(0xbb9);
                // Value ids run from 0xbea to 0xbf6. The bound is constant, so the do-while
                // running its body before the test changes nothing.
                index2 = 0;
                do
                {
                    group.AddValue(index2 + 0xbea);
                    index2++;
                }
                while (index2 < 13);
                group.OnGetGroupValue += new StateGroup.GetGroupValueExecute(GetFixedEventExecute);
                item.AddViewer(new ConfigStringEditor(0L, 0L));
                // Parameter ids run from 0xbba to 0xbcd, one per pass.
                index = 0;
                do
                {
                    StateParametr parameter = new StateParametr(index + 0xbba, -1);
                    // Counts down from 13 to 1. Each parameter gets as many viewer entries, all
                    // index 0, as the group has values.
                    num = 13;
                    do
                    {
                        parameter.AddViewer(0);
                        num--;
                    }
                    while(num > 0);
                    group.AddParametr(parameter);
                    index++;
                }
                while (index < 20);
                item.AddGroup(group);
                return item;
        }
        private static string[] evList = new string[]
        {
            "превышение мощности интервала лимита любой зоны",
            "превышение мощности интервала % лимита любой зоны",
            "превышение прогноз мощности лимита любой зоны",
            "превышение прогноз мощности % лимита любой зоны",
            "любая зона контроля мощности",
            "превышение мгновенной мощности",
            "напряжение любой фазы выше верхней границы (перенапряж)",
            "напряжение любой фазы ниже нижней границы (провал)",
            "обрыв любой фазы (нет напряжения)",
            "ток любой фазы выше верхней границы (перегрузка)",
            "ток любой фазы ниже нижней границы (недогрузка)",
            "частота сети вне диапазона",
            "нештатная ситуация сети",
            "конец суточного кредита",
            "конец кредита",
            "конец предоплаты",
            "превышение процента лимита энергии 1",
            "конец предоплаты",
            "конец кредита",
            "конец суточного кредита",
            "низкое потребление",
            "взлом пломбы зажимов",
            "взлом пломбы корпуса",
            "наличие магнита",
            "неправильный пароль",
            "блокировка по 3-м подряд неправильным паролям",
            "превышен суточный лимит синхронизации времени (29 сек)",
            "превышен месячный лимит синхронизации времени",
            "29",
            "30",
            "31",
            "очистка ретроспективы накоплений"
        };
      /// <summary>
      /// State item with a list editor of four entries (ids 0x13f9 to 0x13fc, all with value 1) and
      /// a numeric editor limited to 1..100. Both parameters get viewers 0 and 1.
      /// </summary>
      public static unsafe ZALTETRA.State.StateItem GetELPLState(int idItem, byte sectionType)
      {
        int num;
        StateItem item = new StateItem(idItem, 0x1402, 1, -1, 1, sectionType);
          ConfigListEditor viewer = new ConfigListEditor();
          num = 0;
          do
          {
            viewer.AddItem(num + 0x13f9, 1L);
            num++;
          }
          while (num < 4);
          item.AddViewer(viewer);
          item.AddViewer(new NumericEditor(1L, 100L));
          ZALTETRA.State.StateGroup group = new StateGroup(0x1402);
          group.AddValue(0x1403);
          group.AddValue(0x1401);
          StateParametr parameter = new StateParametr(0x13f7, -1);
          parameter.AddViewer(0);
          parameter.AddViewer(1);
          StateParametr parameter2 = new StateParametr(0x13f8, -1);
          parameter2.AddViewer(0);
          parameter2.AddViewer(1);
          group.AddParametr(parameter);
          group.AddParametr(parameter2);
          // The read handler is attached after both parameters are added, and reading goes to
          // ElPlStateitem.
          group.OnGetGroupValue += new StateGroup.GetGroupValueExecute(GetELPLState_EventExecute);
            item.AddGroup(group);
            return item;
      }
        private static ConfigEditor CreateStringEditor()
        {
            return new ConfigStringEditor(0L, 0L);
        }
        /// <summary>
        /// Item, group and the single parameter all use id 0xed8. The list editor gets 50 entries,
        /// ids 0xed9 to 0xf0a, each with value 1.
        /// </summary>
        public static unsafe StateItem GetState_Item(int idItem, byte sectionType)
        {
            int num;
            StateItem item = new StateItem(idItem, 0xed8, 1, -1, 1, sectionType);
                ConfigListEditor viewer = new ConfigListEditor();
                num = 0;
                do
                {
                    viewer.AddItem(num + 0xed9, 1L);
                    num++;
                }
                while (num < 50);
                item.AddViewer(viewer);
                StateGroup group = new StateGroup(0xed8);
                group.AddValue(0x1772);
                StateParametr parameter = new StateParametr(0xed8, -1);
                parameter.AddViewer(0);
                group.AddParametr(parameter);
                group.OnGetGroupValue += new StateGroup.GetGroupValueExecute(GetSTAT_EventExecute);
                item.AddGroup(group);
                return item;
        }

        //чтение значений группы состояния - задача чтения состояния
        private static unsafe void GetELPLState_EventExecute(object sender, SESSION Session, System.Collections.Generic.List<System.IntPtr> values, void* pProcessCallBack, bool* IsOpenSes)
        {
            // Each forwarder keeps the StateGroup.GetGroupValueExecute signature so it can be
            // attached as a handler, and it passes every argument on unchanged.
            ElPlStateitem.GetELPLState_EventExecute(sender, Session, values, pProcessCallBack, IsOpenSes);
        }

        //чтение значений группы состояния - задача чтения состояния
        private static unsafe void GetSTAT_EventExecute(object sender, SESSION Session, System.Collections.Generic.List<System.IntPtr> values, void* pProcessCallBack, bool* IsOpenSes)
        {
            State_Item.GetSTAT_EventExecute(sender, Session, values, pProcessCallBack, IsOpenSes);
        }

        //чтение значений группы состояния - задача чтения состояния
        private static unsafe void GetFixedEventExecute(object sender, SESSION Session, System.Collections.Generic.List<System.IntPtr> values, void* pProcessCallBack, bool* IsOpenSes)
        {
            EventStateItem.GetFixedEventExecute(sender, Session, values, pProcessCallBack, IsOpenSes);
        }
    }
}
