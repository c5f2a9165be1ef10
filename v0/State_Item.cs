/*
 * Builds a state item with one parameter whose value is the STAT_ status word, shown through a
 * check viewer of 52 flags with captions starting at 0xea7. GetSTAT_EventExecute sends one STAT_()
 * read and writes the first reply element to every requested value. State_ItemTarif reuses this
 * handler with a 13-flag viewer.
 */
using ZALTETRA;
using ZALTETRA.State;
using ZALTETRA.Config;

namespace v0
{
    partial class State_Item
    {
        public unsafe static StateItem GetState_Item(int idItem)
        {
            StateItem lStateItem = new StateItem(idItem, 0xea6, true);
            ConfigCheckEditor
                lEditor = new ConfigCheckEditor();

            // Captions 0xea7..0xeda, each flag with value 1.
            for (int i = 0; i < 52; i++)
                lEditor.AddItem(0xea7 + i, 1);
            lStateItem.AddViewer(lEditor);

            StateGroup lStateGroup = new StateGroup(0xea6);
            lStateGroup.AddValue(6002);

                // -1 is the parameter's second constructor argument, as in State_ItemTarif; the
                // relay items pass 0 there.
                StateParametr lStateParametr = new StateParametr(0xea6, -1);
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

        //чтение значений группы состояния: слово состояния STAT_ (hex), бит i - флажок i просмотрщика
        internal static unsafe void GetSTAT_EventExecute(object sender, SESSION Session, System.Collections.Generic.List<System.IntPtr> values, void* pProcessCallBack, bool* IsOpenSes)
        {
            StateValue.Open(Session, IsOpenSes);
            string[] val = StateValue.Read(Session, "STAT_()");
            // On an empty reply no value is set. Otherwise every value gets the same raw text,
            // whatever its parameter or value index.
            if (val.Length > 0)
                foreach (System.IntPtr ptr in values)
                    StateValue.Set(ptr, val[0]);
        }
    }
}
