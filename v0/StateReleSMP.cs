/*
 * Builds a relay state item with one group, one value and one parameter (caption 3853, second
 * argument 0), shown through a two-item check viewer with captions 8103 and 8104. It reads through
 * StateRele_Item's RELAY() handler, so parameter IDs are handled exactly as in that four-parameter
 * item.
 */
using ZALTETRA;
using ZALTETRA.State;
using ZALTETRA.Config;

namespace v0
{
    partial class StateReleSMP_Item
    {
        public unsafe static StateItem GetItem(int idItem)
        {
            StateItem lStateItem =
                new StateItem(idItem, 3853, true);

            ConfigCheckEditor lEditor =
                new ConfigCheckEditor();

            lEditor.AddItem(8103, 1);
            lEditor.AddItem(8104, 1);
            lStateItem.AddViewer(lEditor);

            StateGroup lStateGroup =
                new StateGroup(3850);
            lStateGroup.AddValue(6002);

            StateParametr lStateParametr
                       = new StateParametr(3853, 0);
            lStateParametr.AddViewer(0);
            lStateGroup.AddParametr(lStateParametr);

            lStateGroup.OnGetGroupValue +=
                new StateGroup.GetGroupValueExecute(GetReleSMP_EventExecute);

            lStateItem.AddGroup(lStateGroup);

            return lStateItem;
        }

        //чтение значений группы состояния: состояние реле 1 (RELAY), как у StateRele_Item
        private static unsafe void GetReleSMP_EventExecute(object sender, SESSION Session, System.Collections.Generic.List<System.IntPtr> values, void* pProcessCallBack, bool* IsOpenSes)
        {
            // Delegates completely: the sender, session, value list, callback pointer and
            // IsOpenSes flag pass through unchanged.
            StateRele_Item.GetRele_EventExecute(sender, Session, values, pProcessCallBack, IsOpenSes);
        }
    }
}
