/*
 * Builds the state item for the transmitter operating mode: one group with a check-box viewer of
 * five mode captions, 7844 to 7848, filled by a reader that sends QUALM(). The reply is a hex mode
 * number, and the reader stores it either as a one-bit hex mask or as the plain number, depending
 * on each value's VType.
 */
using System;
using ZALTETRA.State;
using ZALTETRA.Config;

namespace v0
{
    partial class PKEStateItem
    {
        public static unsafe StateItem GetPKEStateItem(Int32 idItem)
        {
            StateItem rkitem = new StateItem(idItem, 5821, true);
            {
                StateGroup rkitem_1 = new StateGroup(5821); //Режим работы передатчика ПКЭ
                rkitem_1.AddValue(6002);

                ConfigCheckEditor modeViewer = new ConfigCheckEditor();
                for (int i = 7844; i < 7844 + 5; i++)
                    modeViewer.AddItem(i, 1);

                rkitem_1.OnGetGroupValue += new StateGroup.GetGroupValueExecute(GetFixedEventExecute);
                rkitem.AddViewer(modeViewer);

                {
                    StateParametr stateParametr = new StateParametr(5822, 1);
                    rkitem_1.AddParametr(stateParametr);
                    stateParametr.AddViewer(0);
                }

                rkitem.AddGroup(rkitem_1);
            }

            return rkitem;
        }

        private static ConfigEditor CreateStringEditor()
        {
            return new NumericEditor(0, 20);
        }

        //чтение значений группы состояния: режим работы передатчика ПКЭ QUALM (номер режима 0..4 - флажок просмотрщика)
        private static unsafe void GetFixedEventExecute(object sender, SESSION Session, System.Collections.Generic.List<System.IntPtr> values, void* pProcessCallBack, bool* IsOpenSes)
        {
            StateValue.Open(Session, IsOpenSes);
            string[] val = StateValue.Read(Session, "QUALM()");
            // An empty reply returns before any value is set, so all values keep their previous
            // contents.
            if (val.Length == 0)
                return;
            // For a reply "3", values of VType 4 get 1 << 3 = 8, written "8", and all other values
            // get "3".
            int mode = int.Parse(val[0], System.Globalization.NumberStyles.HexNumber);
            foreach (IntPtr ptr in values)
                StateValue.Set(ptr, StateValue.Get(ptr)->VType == 4 ? (1UL << mode).ToString("X") : mode.ToString());
        }
    }
}
