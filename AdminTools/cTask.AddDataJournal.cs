/*
 * Adds one data or journal action to the shared ActiveTask, and removes session, DT or info
 * actions from it. Each change rebuilds the per-type action array instead of resizing it in place.
 * An add first loads a description for the chosen device and action into cMain.Data or
 * cMain.Journal. It then copies the existing actions into a temporary array, reallocates the task
 * array one slot longer, copies them back, and fills the last slot from the arguments and the
 * loaded description. DeleteTaskAction picks the per-type delete by action type; each delete
 * copies every other entry into an array one shorter, and a successful delete passes the removed
 * action's queue value to MoveUpTaskActionQueue. Loops run to the ActiveTask.Desc count for their
 * type, so each count must equal its array's length on entry, and each method sets the count back
 * to the new length at its end.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace AdminTools
{
    public partial class cTask
    {
        /// <summary>
        /// Appends a data action built from Caption, Queue, ActionPath and the description that
        /// cMain.LoadDataStruct loads for DeviceID and ActionID. Returns true only when the load
        /// status is 0; otherwise ActiveTask is left as it was and false is returned. For example,
        /// with DataActionCount 3 the array becomes length 4, entries 0 to 2 hold the old actions,
        /// entry 3 holds the new one, and the count becomes 4.
        /// </summary>
        private static bool AddNewDataTaskAction(string Caption, uint Queue, int DeviceID, int ActionID, string ActionPath)
        {
            int Index, i;
            TASK_DATA_ACTION[] DataAction;
            int LoadStatus = 0;
            bool Result = false;

            // cMain.Data is initialised and then loaded for the device and action; the new
            // action's Desc fields below are read from it only after this pair of calls and the
            // reset that follows.
            cMain.DataStructInit();
            LoadStatus = cMain.LoadDataStruct(DeviceID, ActionID);

            // Any status other than 0 skips every change below, so a failed load leaves the data
            // action array and its count untouched and the method returns false.
            if (LoadStatus == 0)
            {
                // The reset runs after a successful load and before cMain.Data is read, so
                // whatever it changes in cMain.Data is what the new action receives.
                cMain.ResetDataStruct(0);

                // Копируем массив действий
                DataAction = new TASK_DATA_ACTION[ActiveTask.Desc.DataActionCount];
                // Every field is copied one by one, and each saved action gets new AP, MC and
                // Tariff arrays, so the saved copy shares no item array with the array about to be
                // replaced. The loop bound is DataActionCount, not the array length, so the count
                // must not exceed the current array length.
                for (Index = 0; Index < ActiveTask.Desc.DataActionCount; Index++)
                {
                    DataAction[Index].ActionDesc.Caption = ActiveTask.Actions.Data[Index].ActionDesc.Caption;
                    DataAction[Index].ActionDesc.Queue = ActiveTask.Actions.Data[Index].ActionDesc.Queue;
                    DataAction[Index].ActionDesc.Path = ActiveTask.Actions.Data[Index].ActionDesc.Path;
                    DataAction[Index].ActionDesc.ExecuteType = ActiveTask.Actions.Data[Index].ActionDesc.ExecuteType;
                    DataAction[Index].ActionDesc.WaitTimer = ActiveTask.Actions.Data[Index].ActionDesc.WaitTimer;

                    DataAction[Index].Desc.ID = ActiveTask.Actions.Data[Index].Desc.ID;
                    DataAction[Index].Desc.FixedTypes = ActiveTask.Actions.Data[Index].Desc.FixedTypes;
                    DataAction[Index].Desc.ValType = ActiveTask.Actions.Data[Index].Desc.ValType;
                    DataAction[Index].Desc.PeriodType = ActiveTask.Actions.Data[Index].Desc.PeriodType;
                    DataAction[Index].Desc.PeriodCount = ActiveTask.Actions.Data[Index].Desc.PeriodCount;
                    DataAction[Index].Desc.DeepPeriodType = ActiveTask.Actions.Data[Index].Desc.DeepPeriodType;
                    DataAction[Index].Desc.DeepPeriodCount = ActiveTask.Actions.Data[Index].Desc.DeepPeriodCount;
                    DataAction[Index].Desc.ExecuteSetting = ActiveTask.Actions.Data[Index].Desc.ExecuteSetting;
                    // Each item array is allocated at the source's length and filled item by item
                    // with Checked, CaptionID and ID; the MC and Tariff blocks below repeat the
                    // same pattern.
                    DataAction[Index].Desc.AP = new TASK_DATA_ITEM[ActiveTask.Actions.Data[Index].Desc.AP.Length];
                    for (i = 0; i < DataAction[Index].Desc.AP.Length; i++)
                    {
                        DataAction[Index].Desc.AP[i].Checked = ActiveTask.Actions.Data[Index].Desc.AP[i].Checked;
                        DataAction[Index].Desc.AP[i].CaptionID = ActiveTask.Actions.Data[Index].Desc.AP[i].CaptionID;
                        DataAction[Index].Desc.AP[i].ID = ActiveTask.Actions.Data[Index].Desc.AP[i].ID;
                    }

                    DataAction[Index].Desc.MC = new TASK_DATA_ITEM[ActiveTask.Actions.Data[Index].Desc.MC.Length];
                    for (i = 0; i < DataAction[Index].Desc.MC.Length; i++)
                    {
                        DataAction[Index].Desc.MC[i].Checked = ActiveTask.Actions.Data[Index].Desc.MC[i].Checked;
                        DataAction[Index].Desc.MC[i].CaptionID = ActiveTask.Actions.Data[Index].Desc.MC[i].CaptionID;
                        DataAction[Index].Desc.MC[i].ID = ActiveTask.Actions.Data[Index].Desc.MC[i].ID;
                    }

                    DataAction[Index].Desc.Tariff = new TASK_DATA_ITEM[ActiveTask.Actions.Data[Index].Desc.Tariff.Length];
                    for (i = 0; i < DataAction[Index].Desc.Tariff.Length; i++)
                    {
                        DataAction[Index].Desc.Tariff[i].Checked = ActiveTask.Actions.Data[Index].Desc.Tariff[i].Checked;
                        DataAction[Index].Desc.Tariff[i].CaptionID = ActiveTask.Actions.Data[Index].Desc.Tariff[i].CaptionID;
                        DataAction[Index].Desc.Tariff[i].ID = ActiveTask.Actions.Data[Index].Desc.Tariff[i].ID;
                    }
                }

                // Заполняем новый массив действий
                ActiveTask.Actions.Data = new TASK_DATA_ACTION[ActiveTask.Desc.DataActionCount + 1];
                // The array was just reallocated with one slot more than DataActionCount; this
                // loop refills slots 0 to count-1 from the saved copy, leaving only the last slot
                // for the new action. The elements are value types, so the new slots hold default
                // field values until they are assigned.
                for (Index = 0; Index < ActiveTask.Desc.DataActionCount; Index++)
                {
                    ActiveTask.Actions.Data[Index].ActionDesc.Caption = DataAction[Index].ActionDesc.Caption;
                    ActiveTask.Actions.Data[Index].ActionDesc.Queue = DataAction[Index].ActionDesc.Queue;
                    ActiveTask.Actions.Data[Index].ActionDesc.Path = DataAction[Index].ActionDesc.Path;
                    ActiveTask.Actions.Data[Index].ActionDesc.ExecuteType = DataAction[Index].ActionDesc.ExecuteType;
                    ActiveTask.Actions.Data[Index].ActionDesc.WaitTimer = DataAction[Index].ActionDesc.WaitTimer;

                    ActiveTask.Actions.Data[Index].Desc.ID = DataAction[Index].Desc.ID;
                    ActiveTask.Actions.Data[Index].Desc.FixedTypes = DataAction[Index].Desc.FixedTypes;
                    ActiveTask.Actions.Data[Index].Desc.ValType = DataAction[Index].Desc.ValType;
                    ActiveTask.Actions.Data[Index].Desc.PeriodType = DataAction[Index].Desc.PeriodType;
                    ActiveTask.Actions.Data[Index].Desc.PeriodCount = DataAction[Index].Desc.PeriodCount;
                    ActiveTask.Actions.Data[Index].Desc.DeepPeriodType = DataAction[Index].Desc.DeepPeriodType;
                    ActiveTask.Actions.Data[Index].Desc.DeepPeriodCount = DataAction[Index].Desc.DeepPeriodCount;
                    ActiveTask.Actions.Data[Index].Desc.ExecuteSetting = DataAction[Index].Desc.ExecuteSetting;
                    // Each restored action again gets its own AP, MC and Tariff arrays, allocated
                    // at the saved copy's lengths.
                    ActiveTask.Actions.Data[Index].Desc.AP = new TASK_DATA_ITEM[DataAction[Index].Desc.AP.Length];
                    for (i = 0; i < ActiveTask.Actions.Data[Index].Desc.AP.Length; i++)
                    {
                        ActiveTask.Actions.Data[Index].Desc.AP[i].Checked = DataAction[Index].Desc.AP[i].Checked;
                        ActiveTask.Actions.Data[Index].Desc.AP[i].CaptionID = DataAction[Index].Desc.AP[i].CaptionID;
                        ActiveTask.Actions.Data[Index].Desc.AP[i].ID = DataAction[Index].Desc.AP[i].ID;
                    }

                    ActiveTask.Actions.Data[Index].Desc.MC = new TASK_DATA_ITEM[DataAction[Index].Desc.MC.Length];
                    for (i = 0; i < ActiveTask.Actions.Data[Index].Desc.MC.Length; i++)
                    {
                        ActiveTask.Actions.Data[Index].Desc.MC[i].Checked = DataAction[Index].Desc.MC[i].Checked;
                        ActiveTask.Actions.Data[Index].Desc.MC[i].CaptionID = DataAction[Index].Desc.MC[i].CaptionID;
                        ActiveTask.Actions.Data[Index].Desc.MC[i].ID = DataAction[Index].Desc.MC[i].ID;
                    }

                    ActiveTask.Actions.Data[Index].Desc.Tariff = new TASK_DATA_ITEM[DataAction[Index].Desc.Tariff.Length];
                    for (i = 0; i < ActiveTask.Actions.Data[Index].Desc.Tariff.Length; i++)
                    {
                        ActiveTask.Actions.Data[Index].Desc.Tariff[i].Checked = DataAction[Index].Desc.Tariff[i].Checked;
                        ActiveTask.Actions.Data[Index].Desc.Tariff[i].CaptionID = DataAction[Index].Desc.Tariff[i].CaptionID;
                        ActiveTask.Actions.Data[Index].Desc.Tariff[i].ID = DataAction[Index].Desc.Tariff[i].ID;
                    }
                }

                // Заполняем последнее действие
                ActiveTask.Actions.Data[ActiveTask.Actions.Data.Length - 1].ActionDesc.Caption = Caption;
                // The last slot takes its caption, queue and path straight from the arguments, and
                // Queue is stored exactly as given.
                ActiveTask.Actions.Data[ActiveTask.Actions.Data.Length - 1].ActionDesc.Queue = Queue;
                ActiveTask.Actions.Data[ActiveTask.Actions.Data.Length - 1].ActionDesc.Path = ActionPath;
                // ExecuteType and WaitTimer are set to 0 for every newly added data action,
                // whatever the loaded description holds.
                ActiveTask.Actions.Data[ActiveTask.Actions.Data.Length - 1].ActionDesc.ExecuteType = 0;
                ActiveTask.Actions.Data[ActiveTask.Actions.Data.Length - 1].ActionDesc.WaitTimer = 0;

                // These Desc fields come from the cMain.Data loaded above for DeviceID and
                // ActionID, not from any existing action.
                ActiveTask.Actions.Data[ActiveTask.Actions.Data.Length - 1].Desc.ID = cMain.Data.ID;
                ActiveTask.Actions.Data[ActiveTask.Actions.Data.Length - 1].Desc.FixedTypes = cMain.Data.FixedTypes;
                ActiveTask.Actions.Data[ActiveTask.Actions.Data.Length - 1].Desc.ValType = cMain.Data.ValType;
                ActiveTask.Actions.Data[ActiveTask.Actions.Data.Length - 1].Desc.PeriodType = cMain.Data.PeriodType;
                ActiveTask.Actions.Data[ActiveTask.Actions.Data.Length - 1].Desc.PeriodCount = cMain.Data.PeriodCount;
                ActiveTask.Actions.Data[ActiveTask.Actions.Data.Length - 1].Desc.DeepPeriodType = cMain.Data.DeepPeriodType;
                ActiveTask.Actions.Data[ActiveTask.Actions.Data.Length - 1].Desc.DeepPeriodCount = cMain.Data.DeepPeriodCount;
                ActiveTask.Actions.Data[ActiveTask.Actions.Data.Length - 1].Desc.ExecuteSetting = cMain.Data.ExecuteSetting;
                // The loaded AP, MC and Tariff items are copied one by one into arrays sized from
                // cMain.Data, so the new action owns its item arrays apart from those in
                // cMain.Data.
                ActiveTask.Actions.Data[ActiveTask.Actions.Data.Length - 1].Desc.AP = new TASK_DATA_ITEM[cMain.Data.AP.Length];
                for (Index = 0; Index < ActiveTask.Actions.Data[ActiveTask.Actions.Data.Length - 1].Desc.AP.Length; Index++)
                {
                    ActiveTask.Actions.Data[ActiveTask.Actions.Data.Length - 1].Desc.AP[Index].Checked = cMain.Data.AP[Index].Checked;
                    ActiveTask.Actions.Data[ActiveTask.Actions.Data.Length - 1].Desc.AP[Index].CaptionID = cMain.Data.AP[Index].CaptionID;
                    ActiveTask.Actions.Data[ActiveTask.Actions.Data.Length - 1].Desc.AP[Index].ID = cMain.Data.AP[Index].ID;
                }

                ActiveTask.Actions.Data[ActiveTask.Actions.Data.Length - 1].Desc.MC=new TASK_DATA_ITEM[cMain.Data.MC.Length];
                for (Index = 0; Index < ActiveTask.Actions.Data[ActiveTask.Actions.Data.Length - 1].Desc.MC.Length; Index++)
                {
                    ActiveTask.Actions.Data[ActiveTask.Actions.Data.Length - 1].Desc.MC[Index].Checked = cMain.Data.MC[Index].Checked;
                    ActiveTask.Actions.Data[ActiveTask.Actions.Data.Length - 1].Desc.MC[Index].CaptionID = cMain.Data.MC[Index].CaptionID;
                    ActiveTask.Actions.Data[ActiveTask.Actions.Data.Length - 1].Desc.MC[Index].ID = cMain.Data.MC[Index].ID;
                }

                ActiveTask.Actions.Data[ActiveTask.Actions.Data.Length - 1].Desc.Tariff = new TASK_DATA_ITEM[cMain.Data.Tariff.Length];
                for (Index = 0; Index < ActiveTask.Actions.Data[ActiveTask.Actions.Data.Length - 1].Desc.Tariff.Length; Index++)
                {
                    ActiveTask.Actions.Data[ActiveTask.Actions.Data.Length - 1].Desc.Tariff[Index].Checked = cMain.Data.Tariff[Index].Checked;
                    ActiveTask.Actions.Data[ActiveTask.Actions.Data.Length - 1].Desc.Tariff[Index].CaptionID = cMain.Data.Tariff[Index].CaptionID;
                    ActiveTask.Actions.Data[ActiveTask.Actions.Data.Length - 1].Desc.Tariff[Index].ID = cMain.Data.Tariff[Index].ID;
                }

                // Setting the count from the array length keeps DataActionCount equal to the array
                // length, which the next add or delete uses as its loop bound.
                ActiveTask.Desc.DataActionCount = ActiveTask.Actions.Data.Length;

                Result = true;
            }

            // Result is still false here unless the load returned 0 and the new action was stored.
            return Result;
        }

        /// <summary>
        /// Appends a journal action in the same way as the data version, with
        /// cMain.LoadJournalStruct supplying the description and a single Source item array in
        /// place of AP, MC and Tariff. Returns false, with ActiveTask unchanged, when the load
        /// status is not 0.
        /// </summary>
        private static bool AddNewJournalTaskAction(string Caption, uint Queue, int DeviceID, int ActionID, string ActionPath)
        {
            int Index, i;
            TASK_JOURNAL_ACTION[] JournalAction;
            int LoadStatus = 0;
            bool Result = false;

            // cMain.Journal is initialised and loaded for the device and action; the new action's
            // Desc fields are read from it only after ResetJournalStruct below has run.
            cMain.JournalStructInit();
            LoadStatus = cMain.LoadJournalStruct(DeviceID, ActionID);

            // A nonzero status skips every change, so JournalActionCount and the journal array
            // stay as they were.
            if (LoadStatus == 0)
            {
                cMain.ResetJournalStruct();

                // Копируем массив действий
                JournalAction = new TASK_JOURNAL_ACTION[ActiveTask.Desc.JournalActionCount];
                // Each saved journal action gets its own Source array filled field by field, so
                // the copy shares no item array with the array about to be replaced. The loop runs
                // to JournalActionCount, which must not exceed the current array length.
                for (Index = 0; Index < ActiveTask.Desc.JournalActionCount; Index++)
                {
                    JournalAction[Index].ActionDesc.Caption = ActiveTask.Actions.Journal[Index].ActionDesc.Caption;
                    JournalAction[Index].ActionDesc.Queue = ActiveTask.Actions.Journal[Index].ActionDesc.Queue;
                    JournalAction[Index].ActionDesc.Path = ActiveTask.Actions.Journal[Index].ActionDesc.Path;
                    JournalAction[Index].ActionDesc.ExecuteType = ActiveTask.Actions.Journal[Index].ActionDesc.ExecuteType;
                    JournalAction[Index].ActionDesc.WaitTimer = ActiveTask.Actions.Journal[Index].ActionDesc.WaitTimer;

                    JournalAction[Index].Desc.ID = ActiveTask.Actions.Journal[Index].Desc.ID;
                    JournalAction[Index].Desc.DeepPeriodType = ActiveTask.Actions.Journal[Index].Desc.DeepPeriodType;
                    JournalAction[Index].Desc.DeepPeriodCount = ActiveTask.Actions.Journal[Index].Desc.DeepPeriodCount;
                    JournalAction[Index].Desc.Source = new TASK_JOURNAL_SOURCE[ActiveTask.Actions.Journal[Index].Desc.Source.Length];
                    for (i = 0; i < JournalAction[Index].Desc.Source.Length; i++)
                    {
                        JournalAction[Index].Desc.Source[i].Checked = ActiveTask.Actions.Journal[Index].Desc.Source[i].Checked;
                        JournalAction[Index].Desc.Source[i].CaptionID = ActiveTask.Actions.Journal[Index].Desc.Source[i].CaptionID;
                        JournalAction[Index].Desc.Source[i].ID = ActiveTask.Actions.Journal[Index].Desc.Source[i].ID;
                    }
                }

                // Заполняем новый массив действий
                ActiveTask.Actions.Journal = new TASK_JOURNAL_ACTION[ActiveTask.Desc.JournalActionCount + 1];
                // Slots 0 to JournalActionCount-1 of the longer array are refilled from the saved
                // copy; for example, with 2 journal actions the array becomes length 3 and only
                // slot 2 remains for the new action.
                for (Index = 0; Index < ActiveTask.Desc.JournalActionCount; Index++)
                {
                    ActiveTask.Actions.Journal[Index].ActionDesc.Caption = JournalAction[Index].ActionDesc.Caption;
                    ActiveTask.Actions.Journal[Index].ActionDesc.Queue = JournalAction[Index].ActionDesc.Queue;
                    ActiveTask.Actions.Journal[Index].ActionDesc.Path = JournalAction[Index].ActionDesc.Path;
                    ActiveTask.Actions.Journal[Index].ActionDesc.ExecuteType = JournalAction[Index].ActionDesc.ExecuteType;
                    ActiveTask.Actions.Journal[Index].ActionDesc.WaitTimer = JournalAction[Index].ActionDesc.WaitTimer;

                    ActiveTask.Actions.Journal[Index].Desc.ID = JournalAction[Index].Desc.ID;
                    ActiveTask.Actions.Journal[Index].Desc.DeepPeriodType = JournalAction[Index].Desc.DeepPeriodType;
                    ActiveTask.Actions.Journal[Index].Desc.DeepPeriodCount = JournalAction[Index].Desc.DeepPeriodCount;
                    // Restored actions again receive fresh Source arrays at the saved copy's
                    // lengths.
                    ActiveTask.Actions.Journal[Index].Desc.Source = new TASK_JOURNAL_SOURCE[JournalAction[Index].Desc.Source.Length];
                    for (i = 0; i < ActiveTask.Actions.Journal[Index].Desc.Source.Length; i++)
                    {
                        ActiveTask.Actions.Journal[Index].Desc.Source[i].Checked = JournalAction[Index].Desc.Source[i].Checked;
                        ActiveTask.Actions.Journal[Index].Desc.Source[i].CaptionID = JournalAction[Index].Desc.Source[i].CaptionID;
                        ActiveTask.Actions.Journal[Index].Desc.Source[i].ID = JournalAction[Index].Desc.Source[i].ID;
                    }
                }

                // Заполняем последнее действие
                ActiveTask.Actions.Journal[ActiveTask.Actions.Journal.Length - 1].ActionDesc.Caption = Caption;
                // The new journal action takes caption, queue and path from the arguments, and
                // ExecuteType and WaitTimer are set to 0, as for a new data action.
                ActiveTask.Actions.Journal[ActiveTask.Actions.Journal.Length - 1].ActionDesc.Queue = Queue;
                ActiveTask.Actions.Journal[ActiveTask.Actions.Journal.Length - 1].ActionDesc.Path = ActionPath;
                ActiveTask.Actions.Journal[ActiveTask.Actions.Journal.Length - 1].ActionDesc.ExecuteType = 0;
                ActiveTask.Actions.Journal[ActiveTask.Actions.Journal.Length - 1].ActionDesc.WaitTimer = 0;

                // ID, the deep period values and the Source items come from the loaded
                // cMain.Journal, with Source copied into a new array sized from
                // cMain.Journal.Source.
                ActiveTask.Actions.Journal[ActiveTask.Actions.Journal.Length - 1].Desc.ID = cMain.Journal.ID;
                ActiveTask.Actions.Journal[ActiveTask.Actions.Journal.Length - 1].Desc.DeepPeriodType = cMain.Journal.DeepPeriodType;
                ActiveTask.Actions.Journal[ActiveTask.Actions.Journal.Length - 1].Desc.DeepPeriodCount = cMain.Journal.DeepPeriodCount;
                ActiveTask.Actions.Journal[ActiveTask.Actions.Journal.Length - 1].Desc.Source = new TASK_JOURNAL_SOURCE[cMain.Journal.Source.Length];
                for (Index = 0; Index < ActiveTask.Actions.Journal[ActiveTask.Actions.Journal.Length - 1].Desc.Source.Length; Index++)
                {
                    ActiveTask.Actions.Journal[ActiveTask.Actions.Journal.Length - 1].Desc.Source[Index].Checked = cMain.Journal.Source[Index].Checked;
                    ActiveTask.Actions.Journal[ActiveTask.Actions.Journal.Length - 1].Desc.Source[Index].CaptionID = cMain.Journal.Source[Index].CaptionID;
                    ActiveTask.Actions.Journal[ActiveTask.Actions.Journal.Length - 1].Desc.Source[Index].ID = cMain.Journal.Source[Index].ID;
                }

                // The count is set from the new length so that it again matches the array for the
                // next add or delete.
                ActiveTask.Desc.JournalActionCount = ActiveTask.Actions.Journal.Length;

                Result = true;
            }

            return Result;
        }

        /// <summary>
        /// Removes the action at Index from the array selected by ActionType, where 1 to 8 select
        /// the Session, DT, Info, Command, Config, State, Data and Journal arrays in that order.
        /// Each case runs its delete only when Index is below that array's length, and any other
        /// ActionType leaves Result false. After a successful delete, the removed action's queue
        /// value is passed to MoveUpTaskActionQueue.
        /// </summary>
        public static bool DeleteTaskAction(byte ActionType, int Index)
        {
            // uint.MaxValue is only a starting value. It never reaches MoveUpTaskActionQueue,
            // because Result becomes true only inside a case that first replaces it with the
            // action's queue.
            uint Queue = uint.MaxValue;
            bool Result = false;

            // The wait cursor shows while the delete and the queue update run, and Cursor.Current
            // is set back to Default just before returning.
            Cursor.Current = Cursors.WaitCursor;

            switch (ActionType)
            {
                case 1:
                    // Index is checked against the array's length, while the per-type delete loops
                    // over the Desc count, so the two must agree.
                    if (Index < ActiveTask.Actions.Session.Length)
                    {
                        // The queue value is read before the delete, because the delete replaces
                        // the array and this entry is gone afterwards.
                        Queue = ActiveTask.Actions.Session[Index].ActionDesc.Queue;
                        Result = DeleteSessionTaskAction(Index);
                    }
                    break;

                case 2:
                    if (Index < ActiveTask.Actions.DT.Length)
                    {
                        Queue = ActiveTask.Actions.DT[Index].ActionDesc.Queue;
                        Result = DeleteDTTaskAction(Index);
                    }
                    break;

                case 3:
                    if (Index < ActiveTask.Actions.Info.Length)
                    {
                        Queue = ActiveTask.Actions.Info[Index].ActionDesc.Queue;
                        Result = DeleteInfoTaskAction(Index);
                    }
                    break;

                case 4:
                    if (Index < ActiveTask.Actions.Command.Length)
                    {
                        Queue = ActiveTask.Actions.Command[Index].ActionDesc.Queue;
                        Result = DeleteCommandTaskAction(Index);
                    }
                    break;

                case 5:
                    if (Index < ActiveTask.Actions.Config.Length)
                    {
                        Queue = ActiveTask.Actions.Config[Index].ActionDesc.Queue;
                        Result = DeleteConfigTaskAction(Index);
                    }
                    break;

                case 6:
                    if (Index < ActiveTask.Actions.State.Length)
                    {
                        Queue = ActiveTask.Actions.State[Index].ActionDesc.Queue;
                        Result = DeleteStateTaskAction(Index);
                    }
                    break;

                // Data and journal actions, the two kinds this code also adds, are removed through
                // DeleteDataTaskAction and DeleteJournalTaskAction with the same bounds check.
                case 7:
                    if (Index < ActiveTask.Actions.Data.Length)
                    {
                        Queue = ActiveTask.Actions.Data[Index].ActionDesc.Queue;
                        Result = DeleteDataTaskAction(Index);
                    }
                    break;

                case 8:
                    if (Index < ActiveTask.Actions.Journal.Length)
                    {
                        Queue = ActiveTask.Actions.Journal[Index].ActionDesc.Queue;
                        Result = DeleteJournalTaskAction(Index);
                    }
                    break;
            }

            // A false Result leaves the queue order untouched. This happens for an unknown
            // ActionType, an index at or past the array end, or a delete that returns false.
            if (Result)
            {
                // MoveUpTaskActionQueue receives the queue value of the action just removed, read
                // before the delete.
                MoveUpTaskActionQueue(Queue);
            }

            Cursor.Current = Cursors.Default;

            return Result;
        }

        /// <summary>
        /// Removes the session action at Index by copying every other entry, in order, into an
        /// array one shorter, then copying that into a newly allocated Session array. For example,
        /// with 4 actions and Index 1, entries 0, 2 and 3 land in slots 0, 1 and 2, and
        /// SessionActionCount becomes 3. Always returns true; DeleteTaskAction has already checked
        /// Index against the array length.
        /// </summary>
        private static bool DeleteSessionTaskAction(int Index)
        {
            int Ind, i;
            // The temporary array is sized SessionActionCount - 1, so exactly one entry must be
            // skipped; Index must lie in the range 0 to count-1 for the loop to fill it without
            // running past its end.
            TASK_SESSION_ACTION[] SessionAction = new TASK_SESSION_ACTION[ActiveTask.Desc.SessionActionCount - 1];

            i = 0;
            // Ind walks the old array and i walks the new one; i advances only when an entry is
            // kept, which closes the gap left by the skipped entry.
            for (Ind = 0; Ind < ActiveTask.Desc.SessionActionCount; Ind++)
            {
                if (Ind != Index)
                {
                    SessionAction[i].ActionDesc.Caption = ActiveTask.Actions.Session[Ind].ActionDesc.Caption;
                    SessionAction[i].ActionDesc.Queue = ActiveTask.Actions.Session[Ind].ActionDesc.Queue;
                    SessionAction[i].ActionDesc.Path = ActiveTask.Actions.Session[Ind].ActionDesc.Path;
                    SessionAction[i].ActionDesc.ExecuteType = ActiveTask.Actions.Session[Ind].ActionDesc.ExecuteType;
                    SessionAction[i].ActionDesc.WaitTimer = ActiveTask.Actions.Session[Ind].ActionDesc.WaitTimer;
                    SessionAction[i].Desc.UserType = ActiveTask.Actions.Session[Ind].Desc.UserType;
                    SessionAction[i].Desc.UserName = ActiveTask.Actions.Session[Ind].Desc.UserName;
                    SessionAction[i].Desc.UserPass = ActiveTask.Actions.Session[Ind].Desc.UserPass;
                    SessionAction[i].Desc.TimeOut = ActiveTask.Actions.Session[Ind].Desc.TimeOut;

                    i++;
                }
            }

            // The second pass allocates a fresh Session array and copies each field across,
            // including each session action's user type, name, password and timeout.
            ActiveTask.Actions.Session = new TASK_SESSION_ACTION[SessionAction.Length];
            for (Ind = 0; Ind < ActiveTask.Actions.Session.Length; Ind++)
            {
                ActiveTask.Actions.Session[Ind].ActionDesc.Caption = SessionAction[Ind].ActionDesc.Caption;
                ActiveTask.Actions.Session[Ind].ActionDesc.Queue = SessionAction[Ind].ActionDesc.Queue;
                ActiveTask.Actions.Session[Ind].ActionDesc.Path = SessionAction[Ind].ActionDesc.Path;
                ActiveTask.Actions.Session[Ind].ActionDesc.ExecuteType = SessionAction[Ind].ActionDesc.ExecuteType;
                ActiveTask.Actions.Session[Ind].ActionDesc.WaitTimer = SessionAction[Ind].ActionDesc.WaitTimer;
                ActiveTask.Actions.Session[Ind].Desc.UserType = SessionAction[Ind].Desc.UserType;
                ActiveTask.Actions.Session[Ind].Desc.UserName = SessionAction[Ind].Desc.UserName;
                ActiveTask.Actions.Session[Ind].Desc.UserPass = SessionAction[Ind].Desc.UserPass;
                ActiveTask.Actions.Session[Ind].Desc.TimeOut = SessionAction[Ind].Desc.TimeOut;
            }

            // Setting the count from the new length keeps SessionActionCount equal to the array
            // length for later loops.
            ActiveTask.Desc.SessionActionCount = ActiveTask.Actions.Session.Length;

            return true;
        }

        /// <summary>
        /// Removes the DT action at Index with the same skip-and-copy pattern as the session
        /// delete, copying only the ActionDesc fields: caption, queue, path, execute type and wait
        /// timer. Always returns true.
        /// </summary>
        private static bool DeleteDTTaskAction(int Index)
        {
            int Ind, i;
            // The array is sized DTActionCount - 1, so Index must be within the current count for
            // exactly one entry to be skipped and for i to stay inside the temporary array.
            TASK_DT_ACTION[] DTAction = new TASK_DT_ACTION[ActiveTask.Desc.DTActionCount - 1];

            i = 0;
            for (Ind = 0; Ind < ActiveTask.Desc.DTActionCount; Ind++)
            {
                if (Ind != Index)
                {
                    DTAction[i].ActionDesc.Caption = ActiveTask.Actions.DT[Ind].ActionDesc.Caption;
                    DTAction[i].ActionDesc.Queue = ActiveTask.Actions.DT[Ind].ActionDesc.Queue;
                    DTAction[i].ActionDesc.Path = ActiveTask.Actions.DT[Ind].ActionDesc.Path;
                    DTAction[i].ActionDesc.ExecuteType = ActiveTask.Actions.DT[Ind].ActionDesc.ExecuteType;
                    DTAction[i].ActionDesc.WaitTimer = ActiveTask.Actions.DT[Ind].ActionDesc.WaitTimer;

                    i++;
                }
            }

            // A fresh DT array of the shorter length is filled from the temporary copy, and
            // DTActionCount is then set to match it.
            ActiveTask.Actions.DT = new TASK_DT_ACTION[DTAction.Length];
            for (Ind = 0; Ind < ActiveTask.Actions.DT.Length; Ind++)
            {
                ActiveTask.Actions.DT[Ind].ActionDesc.Caption = DTAction[Ind].ActionDesc.Caption;
                ActiveTask.Actions.DT[Ind].ActionDesc.Queue = DTAction[Ind].ActionDesc.Queue;
                ActiveTask.Actions.DT[Ind].ActionDesc.Path = DTAction[Ind].ActionDesc.Path;
                ActiveTask.Actions.DT[Ind].ActionDesc.ExecuteType = DTAction[Ind].ActionDesc.ExecuteType;
                ActiveTask.Actions.DT[Ind].ActionDesc.WaitTimer = DTAction[Ind].ActionDesc.WaitTimer;
            }

            ActiveTask.Desc.DTActionCount = ActiveTask.Actions.DT.Length;

            return true;
        }

        /// <summary>
        /// Removes the info action at Index with the same skip-and-copy pattern, using ih as the
        /// write position. Each kept action also gets a new Items array, copied item by item with
        /// CaptionID and State. Always returns true.
        /// </summary>
        private static bool DeleteInfoTaskAction(int Index)
        {
            int Ind, i;
            // ih counts the entries kept so far, so it is also the slot in InfoAction for the next
            // kept entry.
            int ih = 0;
            TASK_INFO_ACTION[] InfoAction = new TASK_INFO_ACTION[ActiveTask.Desc.InfoActionCount - 1];

            for (Ind = 0; Ind < ActiveTask.Desc.InfoActionCount; Ind++)
            {
                if (Ind != Index)
                {
                    InfoAction[ih].ActionDesc.Caption = ActiveTask.Actions.Info[Ind].ActionDesc.Caption;
                    InfoAction[ih].ActionDesc.Queue = ActiveTask.Actions.Info[Ind].ActionDesc.Queue;
                    InfoAction[ih].ActionDesc.Path = ActiveTask.Actions.Info[Ind].ActionDesc.Path;
                    InfoAction[ih].ActionDesc.ExecuteType = ActiveTask.Actions.Info[Ind].ActionDesc.ExecuteType;
                    InfoAction[ih].ActionDesc.WaitTimer = ActiveTask.Actions.Info[Ind].ActionDesc.WaitTimer;
                    InfoAction[ih].Desc.NumberCheck = ActiveTask.Actions.Info[Ind].Desc.NumberCheck;
                    InfoAction[ih].Desc.NumberStr = ActiveTask.Actions.Info[Ind].Desc.NumberStr;
                    // Items is copied into a new array of the same length instead of assigning the
                    // old array, which gives each kept action its own item array.
                    InfoAction[ih].Desc.Items = new TASK_INFO_ITEM[ActiveTask.Actions.Info[Ind].Desc.Items.Length];
                    for (i = 0; i < InfoAction[ih].Desc.Items.Length; i++)
                    {
                        InfoAction[ih].Desc.Items[i].CaptionID = ActiveTask.Actions.Info[Ind].Desc.Items[i].CaptionID;
                        InfoAction[ih].Desc.Items[i].State = ActiveTask.Actions.Info[Ind].Desc.Items[i].State;
                    }

                    ih++;
                }
            }

            // The second pass repeats the item-by-item copy into a freshly allocated Info array,
            // so the final actions' Items arrays are new again rather than those of the temporary
            // copy.
            ActiveTask.Actions.Info = new TASK_INFO_ACTION[InfoAction.Length];
            for (Ind = 0; Ind < ActiveTask.Actions.Info.Length; Ind++)
            {
                ActiveTask.Actions.Info[Ind].ActionDesc.Caption = InfoAction[Ind].ActionDesc.Caption;
                ActiveTask.Actions.Info[Ind].ActionDesc.Queue = InfoAction[Ind].ActionDesc.Queue;
                ActiveTask.Actions.Info[Ind].ActionDesc.Path = InfoAction[Ind].ActionDesc.Path;
                ActiveTask.Actions.Info[Ind].ActionDesc.ExecuteType = InfoAction[Ind].ActionDesc.ExecuteType;
                ActiveTask.Actions.Info[Ind].ActionDesc.WaitTimer = InfoAction[Ind].ActionDesc.WaitTimer;
                ActiveTask.Actions.Info[Ind].Desc.NumberCheck = InfoAction[Ind].Desc.NumberCheck;
                ActiveTask.Actions.Info[Ind].Desc.NumberStr = InfoAction[Ind].Desc.NumberStr;
                ActiveTask.Actions.Info[Ind].Desc.Items = new TASK_INFO_ITEM[InfoAction[Ind].Desc.Items.Length];
                for (i = 0; i < ActiveTask.Actions.Info[Ind].Desc.Items.Length; i++)
                {
                    ActiveTask.Actions.Info[Ind].Desc.Items[i].CaptionID = InfoAction[Ind].Desc.Items[i].CaptionID;
                    ActiveTask.Actions.Info[Ind].Desc.Items[i].State = InfoAction[Ind].Desc.Items[i].State;
                }
            }

            // InfoActionCount is set from the new length, keeping it equal to the array length
            // that later adds and deletes use as their bound.
            ActiveTask.Desc.InfoActionCount = ActiveTask.Actions.Info.Length;

            return true;
        }

    }
}
