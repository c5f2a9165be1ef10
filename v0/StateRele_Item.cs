/*
 * Builds a relay state item and reads it with a single RELAY() request. StateGetStat_ReleItem adds
 * a check viewer with two flags (captions 3851 and 3852) and one group with one value. The group
 * has four parameters, captions 3101..3104, each bound to viewer 0, and GetRele_EventExecute is
 * hooked as its read handler. StateReleSMP_Item calls the same handler for its one-parameter item.
 */
using ZALTETRA;
using ZALTETRA.State;
using ZALTETRA.Config;

namespace v0
{
    partial class StateRele_Item
    {
        public unsafe static StateItem StateGetStat_ReleItem(int idItem)
        {
            StateItem lStateItem = new StateItem(idItem, 3850, true);

            ConfigCheckEditor lEditor =
                new ConfigCheckEditor();

            for (int i = 0; i < 2; i++)
                lEditor.AddItem(3851 + i, 1);
            lStateItem.AddViewer(lEditor);

            StateGroup lStateGroup = new StateGroup(3850);
            lStateGroup.AddValue(6002);

            // Parameters are added in order, so parameter n of the group is the n-th parameter
            // created here, 0 to 3.
            for (int i = 0; i < 4; i++)
            {
                StateParametr lStateParametr = new StateParametr(3101 + i, 0);
                lStateParametr.AddViewer(0);
                lStateGroup.AddParametr(lStateParametr);
            }

            lStateGroup.OnGetGroupValue +=
                new StateGroup.GetGroupValueExecute(GetRele_EventExecute);

            lStateItem.AddGroup(lStateGroup);


            return lStateItem;
        }

        private static ConfigEditor CreateStringEditor()
        {
            return new ConfigStringEditor(0, 0);
        }

        //чтение значений группы состояния: состояние реле RELAY, параметр n - реле n (флажки - биты состояния)
        internal static unsafe void GetRele_EventExecute(object sender, SESSION Session, System.Collections.Generic.List<System.IntPtr> values, void* pProcessCallBack, bool* IsOpenSes)
        {
            // All the work is done in StateValue.ReadByParameter, which receives the request text,
            // the requested values and the IsOpenSes flag.
            StateValue.ReadByParameter(Session, "RELAY()", values, IsOpenSes);
        }
    }
}
