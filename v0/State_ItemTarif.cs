/*
 * Builds a status state item like State_Item, but with caption 0x7d8 and only the first 13 flags
 * of the same caption range, 0xea7..0xeb3. It reads through State_Item.GetSTAT_EventExecute, so
 * its single value receives the first element of the STAT_() reply.
 */
using ZALTETRA;
using ZALTETRA.State;
using ZALTETRA.Config;

namespace v0
{
    partial class State_ItemTarif
    {
        public unsafe static StateItem GetState_Item(int idItem)
        {
            StateItem lStateItem = new StateItem(idItem, 0x7d8, true);
            ConfigCheckEditor 
                lEditor = new ConfigCheckEditor();

            // The same caption start as State_Item, so these flags share captions with its first
            // 13.
            for (int i = 0; i < 13; i++)
                lEditor.AddItem(0xea7 + i, 1);
            lStateItem.AddViewer(lEditor);

            StateGroup lStateGroup = new StateGroup(0x7d8);
            lStateGroup.AddValue(6002);

            StateParametr lStateParametr = new StateParametr(0x7d8, -1);
            lStateParametr.AddViewer(0);
            lStateGroup.AddParametr(lStateParametr);

            lStateGroup.OnGetGroupValue +=
                new StateGroup.GetGroupValueExecute(GetSTAT_EventExecute);

            lStateItem.AddGroup(lStateGroup);


            return lStateItem;
        }

        private static ConfigEditor CreateStringEditor()
        {
            return new ConfigStringEditor(0, 0);
        }

        //чтение значений группы состояния: слово состояния STAT_, как у State_Item (первые 13 флажков)
        private static unsafe void GetSTAT_EventExecute(object sender, SESSION Session, System.Collections.Generic.List<System.IntPtr> values, void* pProcessCallBack, bool* IsOpenSes)
        {
            // State_Item's handler is internal, so this class calls it directly instead of
            // repeating the STAT_() read.
            State_Item.GetSTAT_EventExecute(sender, Session, values, pProcessCallBack, IsOpenSes);
        }
    }
}
