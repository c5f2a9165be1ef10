/*
 * Builds a state item with two parameters and fills its values from journal records. GetELPLState
 * sets up two viewers on the item: a flags editor with four flags (captions 5113..5116) and an
 * integer editor from 1 to 100. It adds one group with two values and two parameters, binds each
 * parameter to both viewers, and hooks GetELPLState_EventExecute as the group's read handler. The
 * handler maps parameter 0 or 1 to a journal name in jrnNames and fills each value from the first
 * record returned.
 */
using ZALTETRA;
using ZALTETRA.State;
using ZALTETRA.Config;

namespace v0
{
    partial class ElPlStateitem
    {
        public unsafe static StateItem GetELPLState(int idItem)
        {
            StateItem lStateItem = new StateItem(idItem, 5122, true);

            ConfigFlagsEditor lEditor = new ConfigFlagsEditor();
            for (int i = 0; i < 4; i++)
                lEditor.AddItem(5113 + i, 1);
            lStateItem.AddViewer(lEditor);

            ConfigIntEditor lIntEditor = new ConfigIntEditor(1, 100);
            lStateItem.AddViewer(lIntEditor);

            StateGroup lStateGroup = new StateGroup(5122);
            lStateGroup.AddValue(5123);
            lStateGroup.AddValue(5121);

            StateParametr lFirstParametr = new StateParametr(5111, -1);
            // Indexes 0 and 1 are the positions of the two viewers added to lStateItem above: the
            // flags editor first, the integer editor second.
            lFirstParametr.AddViewer(0);
            lFirstParametr.AddViewer(1);

            StateParametr lSecondParametr = new StateParametr(5112, -1);
            lSecondParametr.AddViewer(0);
            lSecondParametr.AddViewer(1);

            lStateGroup.AddParametr(lFirstParametr);
            lStateGroup.AddParametr(lSecondParametr);

            lStateGroup.OnGetGroupValue +=
                new StateGroup.GetGroupValueExecute(GetELPLState_EventExecute);

            lStateItem.AddGroup(lStateGroup);

            return lStateItem;
        }

        private static ConfigEditor CreateStringEditor()
        {
            return new ConfigStringEditor(0, 0);
        }

        //чтение значений группы состояния: параметр 0 - пломба клеммной крышки, параметр 1 - пломба корпуса, как в журнале
        //электронных пломб (JJournalsInits.CreateJournalElPl: JRN1C, JRN1D); последняя запись журнала "дата,время,номер,код hex8,
        //данные hex32" (первая в ответе): значение 0 - состояние пломбы (флажки - биты кода), значение 1 - количество вскрытий (данные)
        private static readonly string[] jrnNames = { "JRN1C", "JRN1D" };

        internal static unsafe void GetELPLState_EventExecute(object sender, SESSION Session, System.Collections.Generic.List<System.IntPtr> values, void* pProcessCallBack, bool* IsOpenSes)
        {
            // The session is opened before any read, and IsOpenSes is passed through to
            // StateValue.Open.
            StateValue.Open(Session, IsOpenSes);
            foreach (System.IntPtr ptr in values)
            {
                STATE_VALUE* sv = StateValue.Get(ptr);
                // Values whose parameter is outside jrnNames, or whose value index is above 1, are
                // left untouched.
                if (sv->ParameterID < 0 || sv->ParameterID >= jrnNames.Length || sv->ValueID > 1)
                    continue;
                // Read is called once per requested value, even when both values of one parameter
                // use the same journal name.
                string[] val = StateValue.Read(Session, jrnNames[sv->ParameterID] + "()");
                // An empty reply gives no fields. A record is split on commas, e.g.
                // "d,t,7,0000000A,0000001A" gives f[3]="0000000A" and f[4]="0000001A".
                string[] f = val.Length > 0 ? val[0].Split(',') : new string[0];
                // Records with fewer than five fields are skipped. Value 0 takes field 3 as is.
                // Value 1 takes field 4, parses it as hex and writes it as decimal, e.g.
                // "0000001A" becomes "26"; a field 4 that is not hex throws FormatException from
                // Convert.ToInt64.
                if (f.Length > 4)
                    StateValue.Set(ptr, sv->ValueID == 0 ? f[3] : System.Convert.ToInt64(f[4], 16).ToString());
            }
        }
    }
}
