/*
 * Keeps the action lists of the active task in order and moves values between a task action and
 * the shared structures held in cMain. The Check methods compare the layout stored in an action
 * (item counts, caption IDs, editor IDs, group and parameter shapes) with the layout cMain
 * currently holds, and can first load that layout for a device. FillMainStruct and FillTaskAction
 * run that check and, only on a match, copy values in one direction or the other: task into cMain,
 * or cMain back into the task. The queue helpers renumber or swap the Queue positions that order
 * actions across all eight action arrays. All of this works on static state, so ActiveTask and
 * cMain must be set up before any of these calls.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace AdminTools
{
    public partial class cTask
    {
        /// <summary>
        /// Removes the journal action at Index by building a compacted copy without it and then
        /// copying that back into a freshly allocated Journal array. It returns true on every path
        /// that completes. It does not touch Queue numbers, so a caller that also wants the gap in
        /// the ordering closed has to call MoveUpTaskActionQueue itself.
        /// </summary>
        private static bool DeleteJournalTaskAction(int Index)
        {
            int i, j;
            int num = 0;

            // The temporary array is one shorter than JournalActionCount, so Index must name an
            // existing entry and the count must match the Journal array. For example, with a count
            // of 4 and Index 1, the kept entries 0, 2 and 3 land in slots 0, 1 and 2.
            TASK_JOURNAL_ACTION [] ja = new TASK_JOURNAL_ACTION[ActiveTask.Desc.JournalActionCount - 1];

            for (i = 0; i < ActiveTask.Desc.JournalActionCount; i++)
            {
                // num counts only the entries that are kept, so it is the next free slot in ja.
                // That keeps the survivors packed and in their old order.
                if (i != Index)
                {
                    ja[num].ActionDesc.Caption = ActiveTask.Actions.Journal[i].ActionDesc.Caption;
                    ja[num].ActionDesc.Queue = ActiveTask.Actions.Journal[i].ActionDesc.Queue;
                    ja[num].ActionDesc.Path = ActiveTask.Actions.Journal[i].ActionDesc.Path;
                    ja[num].ActionDesc.ExecuteType = ActiveTask.Actions.Journal[i].ActionDesc.ExecuteType;
                    ja[num].ActionDesc.WaitTimer = ActiveTask.Actions.Journal[i].ActionDesc.WaitTimer;
                    ja[num].Desc.ID = ActiveTask.Actions.Journal[i].Desc.ID;
                    ja[num].Desc.DeepPeriodType = ActiveTask.Actions.Journal[i].Desc.DeepPeriodType;
                    ja[num].Desc.DeepPeriodCount = ActiveTask.Actions.Journal[i].Desc.DeepPeriodCount;
                    // A new Source array is allocated for each kept entry and filled field by
                    // field. The copy therefore does not reuse the Source array object of the
                    // entry it came from.
                    ja[num].Desc.Source = new TASK_JOURNAL_SOURCE[ActiveTask.Actions.Journal[i].Desc.Source.Length];
                    for (j = 0; j < ja[num].Desc.Source.Length; j++)
                    {
                        ja[num].Desc.Source[j].Checked = ActiveTask.Actions.Journal[i].Desc.Source[j].Checked;
                        ja[num].Desc.Source[j].CaptionID = ActiveTask.Actions.Journal[i].Desc.Source[j].CaptionID;
                        ja[num].Desc.Source[j].ID = ActiveTask.Actions.Journal[i].Desc.Source[j].ID;
                    }
                    num++;
                }
            }

            // The live array is replaced rather than shrunk in place. The second pass allocates
            // new Source arrays again, so the final entries share no Source array object with ja.
            ActiveTask.Actions.Journal = new TASK_JOURNAL_ACTION[ja.Length];
            for (i = 0; i < ActiveTask.Actions.Journal.Length; i++)
            {
                ActiveTask.Actions.Journal[i].ActionDesc.Caption = ja[i].ActionDesc.Caption;
                ActiveTask.Actions.Journal[i].ActionDesc.Queue = ja[i].ActionDesc.Queue;
                ActiveTask.Actions.Journal[i].ActionDesc.Path = ja[i].ActionDesc.Path;
                ActiveTask.Actions.Journal[i].ActionDesc.ExecuteType = ja[i].ActionDesc.ExecuteType;
                ActiveTask.Actions.Journal[i].ActionDesc.WaitTimer = ja[i].ActionDesc.WaitTimer;
                ActiveTask.Actions.Journal[i].Desc.ID = ja[i].Desc.ID;
                ActiveTask.Actions.Journal[i].Desc.DeepPeriodType = ja[i].Desc.DeepPeriodType;
                ActiveTask.Actions.Journal[i].Desc.DeepPeriodCount = ja[i].Desc.DeepPeriodCount;
                ActiveTask.Actions.Journal[i].Desc.Source = new TASK_JOURNAL_SOURCE[ja[i].Desc.Source.Length];
                for (j = 0; j < ActiveTask.Actions.Journal[i].Desc.Source.Length; j++)
                {
                    ActiveTask.Actions.Journal[i].Desc.Source[j].Checked = ja[i].Desc.Source[j].Checked;
                    ActiveTask.Actions.Journal[i].Desc.Source[j].CaptionID = ja[i].Desc.Source[j].CaptionID;
                    ActiveTask.Actions.Journal[i].Desc.Source[j].ID = ja[i].Desc.Source[j].ID;
                }
            }

            // JournalActionCount is reset from the new array length, so the count and the array
            // agree for the next call, which sizes ja from this count.
            ActiveTask.Desc.JournalActionCount = ActiveTask.Actions.Journal.Length;
            return true;
        }

        /// <summary>
        /// Shifts every action, of any type, whose Queue is strictly greater than StartQueue down
        /// by one. An action whose Queue equals StartQueue is left alone. For example, queues 1, 3
        /// and 4 with StartQueue 2 become 1, 2 and 3. The eight loops are identical apart from the
        /// array they walk, so a new action type needs its own loop here.
        /// </summary>
        public static void MoveUpTaskActionQueue(uint StartQueue)
        {
            int i = 0;

            for (i = 0; i < ActiveTask.Actions.Session.Length; i++)
            {
                if (ActiveTask.Actions.Session[i].ActionDesc.Queue > StartQueue)
                    ActiveTask.Actions.Session[i].ActionDesc.Queue--;
            }
            for (i = 0; i < ActiveTask.Actions.DT.Length; i++)
            {
                if (ActiveTask.Actions.DT[i].ActionDesc.Queue > StartQueue)
                    ActiveTask.Actions.DT[i].ActionDesc.Queue--;
            }
            for (i = 0; i < ActiveTask.Actions.Info.Length; i++)
            {
                if (ActiveTask.Actions.Info[i].ActionDesc.Queue > StartQueue)
                    ActiveTask.Actions.Info[i].ActionDesc.Queue--;
            }
            for (i = 0; i < ActiveTask.Actions.Command.Length; i++)
            {
                if (ActiveTask.Actions.Command[i].ActionDesc.Queue > StartQueue)
                    ActiveTask.Actions.Command[i].ActionDesc.Queue--;
            }
            for (i = 0; i < ActiveTask.Actions.Config.Length; i++)
            {
                if (ActiveTask.Actions.Config[i].ActionDesc.Queue > StartQueue)
                    ActiveTask.Actions.Config[i].ActionDesc.Queue--;
            }
            for (i = 0; i < ActiveTask.Actions.State.Length; i++)
            {
                if (ActiveTask.Actions.State[i].ActionDesc.Queue > StartQueue)
                    ActiveTask.Actions.State[i].ActionDesc.Queue--;
            }
            for (i = 0; i < ActiveTask.Actions.Data.Length; i++)
            {
                if (ActiveTask.Actions.Data[i].ActionDesc.Queue > StartQueue)
                    ActiveTask.Actions.Data[i].ActionDesc.Queue--;
            }
            for (i = 0; i < ActiveTask.Actions.Journal.Length; i++)
            {
                if (ActiveTask.Actions.Journal[i].ActionDesc.Queue > StartQueue)
                    ActiveTask.Actions.Journal[i].ActionDesc.Queue--;
            }
        }

        /// <summary>
        /// Swaps the queue positions of two actions, which may be of different types. Each side's
        /// Reserved value is taken as the queue to hand to the other side. For example, if
        /// SourceAction.Reserved is 3 and DestAction.Reserved is 5, the source action gets Queue 5
        /// and the destination gets Queue 3. ActionIndex is used as given, with no range check
        /// here.
        /// </summary>
        public static void ChangeActionQueue(cTask.QUEUE_ACTION_DESC SourceAction, cTask.QUEUE_ACTION_DESC DestAction)
        {
            // An ActionType that matches none of the cases leaves that side unchanged and raises
            // no error, so only one half of the swap would happen.
            switch (SourceAction.ActionType)
            {
                case (byte)TASK_ACTION.TA_SESSION: ActiveTask.Actions.Session[SourceAction.ActionIndex].ActionDesc.Queue = DestAction.Reserved; break;
                case (byte)TASK_ACTION.TA_DT: ActiveTask.Actions.DT[SourceAction.ActionIndex].ActionDesc.Queue = DestAction.Reserved; break;
                case (byte)TASK_ACTION.TA_INFO: ActiveTask.Actions.Info[SourceAction.ActionIndex].ActionDesc.Queue = DestAction.Reserved; break;
                case (byte)TASK_ACTION.TA_COMMAND: ActiveTask.Actions.Command[SourceAction.ActionIndex].ActionDesc.Queue = DestAction.Reserved; break;
                case (byte)TASK_ACTION.TA_CONFIG: ActiveTask.Actions.Config[SourceAction.ActionIndex].ActionDesc.Queue = DestAction.Reserved; break;
                case (byte)TASK_ACTION.TA_STATE: ActiveTask.Actions.State[SourceAction.ActionIndex].ActionDesc.Queue = DestAction.Reserved; break;
                case (byte)TASK_ACTION.TA_DATA: ActiveTask.Actions.Data[SourceAction.ActionIndex].ActionDesc.Queue = DestAction.Reserved; break;
                case (byte)TASK_ACTION.TA_JOURNAL: ActiveTask.Actions.Journal[SourceAction.ActionIndex].ActionDesc.Queue = DestAction.Reserved; break;
            }
            
            // This second switch reads only the Reserved values passed in, not the Queue just
            // written. Because of that, the two assignments do not depend on which side is written
            // first.
            switch (DestAction.ActionType)
            {
                case (byte)TASK_ACTION.TA_SESSION: ActiveTask.Actions.Session[DestAction.ActionIndex].ActionDesc.Queue = SourceAction.Reserved; break;
                case (byte)TASK_ACTION.TA_DT: ActiveTask.Actions.DT[DestAction.ActionIndex].ActionDesc.Queue = SourceAction.Reserved; break;
                case (byte)TASK_ACTION.TA_INFO: ActiveTask.Actions.Info[DestAction.ActionIndex].ActionDesc.Queue = SourceAction.Reserved; break;
                case (byte)TASK_ACTION.TA_COMMAND: ActiveTask.Actions.Command[DestAction.ActionIndex].ActionDesc.Queue = SourceAction.Reserved; break;
                case (byte)TASK_ACTION.TA_CONFIG: ActiveTask.Actions.Config[DestAction.ActionIndex].ActionDesc.Queue = SourceAction.Reserved; break;
                case (byte)TASK_ACTION.TA_STATE: ActiveTask.Actions.State[DestAction.ActionIndex].ActionDesc.Queue = SourceAction.Reserved; break;
                case (byte)TASK_ACTION.TA_DATA: ActiveTask.Actions.Data[DestAction.ActionIndex].ActionDesc.Queue = SourceAction.Reserved; break;
                case (byte)TASK_ACTION.TA_JOURNAL: ActiveTask.Actions.Journal[DestAction.ActionIndex].ActionDesc.Queue = SourceAction.Reserved; break;
            }
        }

        //Check TaskAction ActionType - TASK_ACTION, Index of Struct, FillMain - need to fill Main Struct, DeviceID
        public static bool CheckTaskAction(byte ActionType, int Index, bool FillMain, int DeviceID)
        {
            // res stays false when ActionType matches no case or when Index is not below the
            // length of the chosen array, so either of those cases reports a mismatch.
            bool res = false;

            // The wait cursor covers the device load that the per-type checks perform when
            // FillMain is true. It is set back to Default after the switch.
            Cursor.Current = Cursors.WaitCursor;

            // Session and DT take no DeviceID because their checks compare nothing. Every other
            // type passes DeviceID on, but uses it only when FillMain asks for a load.
            switch (ActionType)
            {
                case (byte)TASK_ACTION.TA_SESSION: if (Index < ActiveTask.Actions.Session.Length) { res = CheckSessionTaskAction(Index, FillMain); } break;
                case (byte)TASK_ACTION.TA_DT: if (Index < ActiveTask.Actions.DT.Length) { res = CheckDTTaskAction(Index, FillMain); } break;
                case (byte)TASK_ACTION.TA_INFO: if (Index < ActiveTask.Actions.Info.Length) { res = CheckInfoTaskAction(Index, FillMain, DeviceID); } break;
                case (byte)TASK_ACTION.TA_COMMAND: if (Index < ActiveTask.Actions.Command.Length) { res = CheckCommandTaskAction(Index, FillMain, DeviceID); } break;
                case (byte)TASK_ACTION.TA_CONFIG: if (Index < ActiveTask.Actions.Config.Length) { res = CheckConfigTaskAction(Index, FillMain, DeviceID); } break;
                case (byte)TASK_ACTION.TA_STATE: if (Index < ActiveTask.Actions.State.Length) { res = CheckStateTaskAction(Index, FillMain, DeviceID); } break;
                case (byte)TASK_ACTION.TA_DATA: if (Index < ActiveTask.Actions.Data.Length) { res = CheckDataTaskAction(Index, FillMain, DeviceID); } break;
                case (byte)TASK_ACTION.TA_JOURNAL: if (Index < ActiveTask.Actions.Journal.Length) { res = CheckJournalTaskAction(Index, FillMain, DeviceID); } break;
            }
            
            Cursor.Current = Cursors.Default;
            return res;
        }

        /// <summary>
        /// Session and DT actions store no layout to compare, so these checks always pass.
        /// </summary>
        private static bool CheckSessionTaskAction(int Index, bool FillMain)
        {
            return true;
        }
        private static bool CheckDTTaskAction(int Index, bool FillMain)
        {
            return true;
        }
        /// <summary>
        /// Passes when the stored Info items match cMain.Info.Items in count and in CaptionID at
        /// each position. For example, 3 stored items against 4 loaded ones fail on the length test
        /// before any caption is compared.
        /// </summary>
        private static bool CheckInfoTaskAction(int Index, bool FillMain, int DeviceID)
        {
            int i;
            int res = 0;

            // With FillMain set, the Info structure is initialised and loaded for DeviceID. Any
            // nonzero result from the load makes the check fail.
            if (FillMain)
            {
                cMain.InfoStructInit();
                res = cMain.LoadInfoStruct(DeviceID);
            }

            // When FillMain is false, res stays 0 and the comparison runs against whatever
            // cMain.Info already holds.
            if (res == 0)
            {
                // The reset runs only after a successful load, before the comparison, so it is
                // skipped when comparing against existing cMain contents.
                if (FillMain)
                    cMain.ResetInfoStruct();

                if (ActiveTask.Actions.Info[Index].Desc.Items.Length != cMain.Info.Items.Length)
                    return false;

                for (i = 0; i < ActiveTask.Actions.Info[Index].Desc.Items.Length; i++)
                {
                    if (ActiveTask.Actions.Info[Index].Desc.Items[i].CaptionID != cMain.Info.Items[i].CaptionID)
                        return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Passes when the stored command matches cMain in three ways: the editor list must be the
        /// same length with each pair accepted by cMain.CheckEditor, and the value list must be the
        /// same length with equal CaptionID and EditorID at each position. The load is keyed by the
        /// action's own Desc.ID as well as DeviceID.
        /// </summary>
        private static bool CheckCommandTaskAction(int Index, bool FillMain, int DeviceID)
        {
            int i;
            int res = 0;

            if (FillMain)
            {
                cMain.CommandStructInit();
                res = cMain.LoadCommandStruct(DeviceID, ActiveTask.Actions.Command[Index].Desc.ID);
            }

            if (res == 0)
            {
                if (FillMain)
                    cMain.ResetCommandStruct();

                // Lengths are compared before each loop so the loop can index both arrays with the
                // same i without running past the shorter one.
                if (ActiveTask.Actions.Command[Index].Desc.Editor.Length != cMain.CommandEditor.Length)
                    return false;

                for (i = 0; i < ActiveTask.Actions.Command[Index].Desc.Editor.Length; i++)
                {
                    // Editors are paired strictly by position, so the same editors in a different
                    // order count as a mismatch.
                    if (!cMain.CheckEditor(ActiveTask.Actions.Command[Index].Desc.Editor[i], cMain.CommandEditor[i]))
                        return false;
                }

                if (ActiveTask.Actions.Command[Index].Desc.Value.Length != cMain.Command.Value.Length)
                    return false;

                for (i = 0; i < ActiveTask.Actions.Command[Index].Desc.Value.Length; i++)
                {
                    if (ActiveTask.Actions.Command[Index].Desc.Value[i].CaptionID != cMain.Command.Value[i].CaptionID)
                        return false;
                    if (ActiveTask.Actions.Command[Index].Desc.Value[i].EditorID != cMain.Command.Value[i].EditorID)
                        return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Compares the stored configuration layout with cMain in this order: editor list,
        /// ValueCount, group count, then per group its caption, its parameters and its
        /// ValueCaptionID list. The first difference returns false.
        /// </summary>
        private static bool CheckConfigTaskAction(int Index, bool FillMain, int DeviceID)
        {
            int i, j, k;
            int res = 0;

            if (FillMain)
            {
                cMain.ConfigStructInit();
                res = cMain.LoadConfigStruct(DeviceID, ActiveTask.Actions.Config[Index].Desc.ID);
            }

            if (res == 0)
            {
                // ResetConfigStruct is called with 0, as the State and Data resets are. Like the
                // other resets, it runs only after a load that FillMain requested.
                if (FillMain)
                    cMain.ResetConfigStruct(0);

                if (ActiveTask.Actions.Config[Index].Desc.Editor.Length != cMain.Editor.Length)
                    return false;

                for (i = 0; i < ActiveTask.Actions.Config[Index].Desc.Editor.Length; i++)
                {
                    if (!cMain.CheckEditor(ActiveTask.Actions.Config[Index].Desc.Editor[i], cMain.Editor[i]))
                        return false;
                }

                // ValueCount is compared as a single number, separately from the per-parameter
                // Value arrays checked further down.
                if (ActiveTask.Actions.Config[Index].Desc.ValueCount != cMain.Config.ValueCount)
                    return false;

                if (ActiveTask.Actions.Config[Index].Desc.Group.Length != cMain.Config.Group.Length)
                    return false;

                // For each group, the CaptionID must match and the Parameter arrays must have
                // equal length before the parameters are compared pairwise.
                for (i = 0; i < ActiveTask.Actions.Config[Index].Desc.Group.Length; i++)
                {
                    if (ActiveTask.Actions.Config[Index].Desc.Group[i].CaptionID != cMain.Config.Group[i].CaptionID)
                        return false;
                    if (ActiveTask.Actions.Config[Index].Desc.Group[i].Parameter.Length != cMain.Config.Group[i].Parameter.Length)
                        return false;

                    for (j = 0; j < ActiveTask.Actions.Config[Index].Desc.Group[i].Parameter.Length; j++)
                    {
                        // Each parameter must agree in CaptionID, SubGroup and ParamType, and must
                        // have the same number of values.
                        if (ActiveTask.Actions.Config[Index].Desc.Group[i].Parameter[j].CaptionID != cMain.Config.Group[i].Parameter[j].CaptionID)
                            return false;
                        if (ActiveTask.Actions.Config[Index].Desc.Group[i].Parameter[j].SubGroup != cMain.Config.Group[i].Parameter[j].SubGroup)
                            return false;
                        if (ActiveTask.Actions.Config[Index].Desc.Group[i].Parameter[j].ParamType != cMain.Config.Group[i].Parameter[j].ParamType)
                            return false;
                        if (ActiveTask.Actions.Config[Index].Desc.Group[i].Parameter[j].Value.Length != cMain.Config.Group[i].Parameter[j].Value.Length)
                            return false;
                        // Within a parameter only EditorID is compared per value. Stored values
                        // may differ from cMain's, since FillMainConfigStruct later overwrites
                        // them.
                        for (k = 0; k < ActiveTask.Actions.Config[Index].Desc.Group[i].Parameter[j].Value.Length; k++)
                        {
                            if (ActiveTask.Actions.Config[Index].Desc.Group[i].Parameter[j].Value[k].EditorID != cMain.Config.Group[i].Parameter[j].Value[k].EditorID)
                                return false;
                        }
                    }
                    // The group's ValueCaptionID list must match element for element, in the same
                    // order.
                    if (ActiveTask.Actions.Config[Index].Desc.Group[i].ValueCaptionID.Length != cMain.Config.Group[i].ValueCaptionID.Length)
                        return false;
                    for (j = 0; j < ActiveTask.Actions.Config[Index].Desc.Group[i].ValueCaptionID.Length; j++)
                    {
                        if (ActiveTask.Actions.Config[Index].Desc.Group[i].ValueCaptionID[j] != cMain.Config.Group[i].ValueCaptionID[j])
                            return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Compares only the shape of the State layout: group count and caption, then per parameter
        /// the CaptionID and SubGroup. The Checked flags are not compared, because they are what
        /// FillMainStateStruct copies.
        /// </summary>
        private static bool CheckStateTaskAction(int Index, bool FillMain, int DeviceID)
        {
            int i, j;
            int res = 0;

            if (FillMain)
            {
                cMain.StateStructInit();
                res = cMain.LoadStateStruct(DeviceID, ActiveTask.Actions.State[Index].Desc.ID);
            }

            if (res == 0)
            {
                if (FillMain)
                    cMain.ResetStateStruct(0);

                if (ActiveTask.Actions.State[Index].Desc.Group.Length != cMain.State.Group.Length)
                    return false;

                for (i = 0; i < ActiveTask.Actions.State[Index].Desc.Group.Length; i++)
                {
                    if (ActiveTask.Actions.State[Index].Desc.Group[i].CaptionID != cMain.State.Group[i].CaptionID)
                        return false;
                    if (ActiveTask.Actions.State[Index].Desc.Group[i].Parameter.Length != cMain.State.Group[i].Parameter.Length)
                        return false;

                    for (j = 0; j < ActiveTask.Actions.State[Index].Desc.Group[i].Parameter.Length; j++)
                    {
                        if (ActiveTask.Actions.State[Index].Desc.Group[i].Parameter[j].CaptionID != cMain.State.Group[i].Parameter[j].CaptionID)
                            return false;

                        if (ActiveTask.Actions.State[Index].Desc.Group[i].Parameter[j].SubGroup != cMain.State.Group[i].Parameter[j].SubGroup)
                            return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks a Data action against cMain.Data. The fixed-type fields are compared first when
        /// they apply, then the AP, MC and Tariff lists, each by count and then by CaptionID and ID
        /// at every position.
        /// </summary>
        private static bool CheckDataTaskAction(int Index, bool FillMain, int DeviceID)
        {
            int i;
            int res = 0;

            if (FillMain)
            {
                cMain.DataStructInit();
                res = cMain.LoadDataStruct(DeviceID, ActiveTask.Actions.Data[Index].Desc.ID);
            }

            if (res == 0)
            {
                if (FillMain)
                    cMain.ResetDataStruct(0);

                // The four fixed-type fields are compared only when the structure in cMain has
                // FixedTypes set. A stored action with FixedTypes true therefore passes this part
                // against a cMain whose FixedTypes is false.
                if (cMain.Data.FixedTypes)
                {
                    if (ActiveTask.Actions.Data[Index].Desc.FixedTypes != cMain.Data.FixedTypes)
                    return false;
                    if (ActiveTask.Actions.Data[Index].Desc.ValType != cMain.Data.ValType)
                        return false;
                    if (ActiveTask.Actions.Data[Index].Desc.PeriodType != cMain.Data.PeriodType)
                        return false;
                    if (ActiveTask.Actions.Data[Index].Desc.PeriodCount != cMain.Data.PeriodCount)
                        return false;
                }

                // AP, MC and Tariff are checked the same way, and the first difference in any of
                // them returns false. Their Checked flags are not compared.
                if (ActiveTask.Actions.Data[Index].Desc.AP.Length != cMain.Data.AP.Length)
                    return false;

                for (i = 0; i < ActiveTask.Actions.Data[Index].Desc.AP.Length; i++)
                {
                    if (ActiveTask.Actions.Data[Index].Desc.AP[i].CaptionID != cMain.Data.AP[i].CaptionID)
                        return false;
                    if (ActiveTask.Actions.Data[Index].Desc.AP[i].ID != cMain.Data.AP[i].ID)
                        return false;
                }

                if (ActiveTask.Actions.Data[Index].Desc.MC.Length != cMain.Data.MC.Length)
                    return false;

                for (i = 0; i < ActiveTask.Actions.Data[Index].Desc.MC.Length; i++)
                {
                    if (ActiveTask.Actions.Data[Index].Desc.MC[i].CaptionID != cMain.Data.MC[i].CaptionID)
                        return false;
                    if (ActiveTask.Actions.Data[Index].Desc.MC[i].ID != cMain.Data.MC[i].ID)
                        return false;
                }

                if (ActiveTask.Actions.Data[Index].Desc.Tariff.Length != cMain.Data.Tariff.Length)
                    return false;

                for (i = 0; i < ActiveTask.Actions.Data[Index].Desc.Tariff.Length; i++)
                {
                    if (ActiveTask.Actions.Data[Index].Desc.Tariff[i].CaptionID != cMain.Data.Tariff[i].CaptionID)
                        return false;
                    if (ActiveTask.Actions.Data[Index].Desc.Tariff[i].ID != cMain.Data.Tariff[i].ID)
                        return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Passes when the Journal Source list matches cMain.Journal.Source in count and, position
        /// by position, in CaptionID and ID. When FillMain is set, the load is keyed by the
        /// action's Desc.ID.
        /// </summary>
        private static bool CheckJournalTaskAction(int Index, bool FillMain, int DeviceID)
        {
            int i;
            int res = 0;

            if (FillMain)
            {
                cMain.JournalStructInit();
                res = cMain.LoadJournalStruct(DeviceID, ActiveTask.Actions.Journal[Index].Desc.ID);
            }

            if (res == 0)
            {
                if (FillMain)
                    cMain.ResetJournalStruct();

                if (ActiveTask.Actions.Journal[Index].Desc.Source.Length != cMain.Journal.Source.Length)
                    return false;

                for (i = 0; i < ActiveTask.Actions.Journal[Index].Desc.Source.Length; i++)
                {
                    if (ActiveTask.Actions.Journal[Index].Desc.Source[i].CaptionID != cMain.Journal.Source[i].CaptionID)
                        return false;
                    if (ActiveTask.Actions.Journal[Index].Desc.Source[i].ID != cMain.Journal.Source[i].ID)
                        return false;
                }
                return true;
            }
            return false;
        }

        //Функция заполняет глобальную структуру данных значениями, в соответствии с индексом элемента задания в задании (ActionIndex)
        //ActionType - тип элемента в задании, Index - Номер элемента в задании.
        public static bool FillMainStruct(int DeviceID, byte ActionType, int Index)
        {
            bool res = false;

            // The check runs with FillMain true, so cMain is first loaded for DeviceID and must
            // match the stored layout. Only then are the task's values copied into cMain;
            // otherwise the result stays false.
            if (CheckTaskAction(ActionType, Index, true, DeviceID))
            {
                // CheckTaskAction has already set the cursor back to Default, so the wait cursor
                // is set again for the copy.
                Cursor.Current = Cursors.WaitCursor;

                // The Index bound test repeats the one inside CheckTaskAction. It has no effect on
                // a path that got here, since the check would already have failed.
                switch (ActionType)
                {
                    case (byte)TASK_ACTION.TA_SESSION: if (Index < ActiveTask.Actions.Session.Length) { res = FillMainSessionStruct(Index); } break;
                    case (byte)TASK_ACTION.TA_DT: if (Index < ActiveTask.Actions.DT.Length) { res = FillMainDTStruct(Index); } break;
                    case (byte)TASK_ACTION.TA_INFO: if (Index < ActiveTask.Actions.Info.Length) { res = FillMainInfoStruct(Index); } break;
                    case (byte)TASK_ACTION.TA_COMMAND: if (Index < ActiveTask.Actions.Command.Length) { res = FillMainCommandStruct(Index); } break;
                    case (byte)TASK_ACTION.TA_CONFIG: if (Index < ActiveTask.Actions.Config.Length) { res = FillMainConfigStruct(Index); } break;
                    case (byte)TASK_ACTION.TA_STATE: if (Index < ActiveTask.Actions.State.Length) { res = FillMainStateStruct(Index); } break;
                    case (byte)TASK_ACTION.TA_DATA: if (Index < ActiveTask.Actions.Data.Length) { res = FillMainDataStruct(Index); } break;
                    case (byte)TASK_ACTION.TA_JOURNAL: if (Index < ActiveTask.Actions.Journal.Length) { res = FillMainJournalStruct(Index); } break;
                }

                Cursor.Current = Cursors.Default;
            }

            return res;
        }

        /// <summary>
        /// Copies all four session fields into cMain.SessionParam, UserType included.
        /// FillSessionTaskAction writes back only three of them, leaving UserType out.
        /// </summary>
        private static bool FillMainSessionStruct(int Index)
        {
            cMain.SessionParam.UserType = ActiveTask.Actions.Session[Index].Desc.UserType;
            cMain.SessionParam.UserName = ActiveTask.Actions.Session[Index].Desc.UserName;
            cMain.SessionParam.UserPass = ActiveTask.Actions.Session[Index].Desc.UserPass;
            cMain.SessionParam.TimeOut = ActiveTask.Actions.Session[Index].Desc.TimeOut;
            return true;
        }
        /// <summary>
        /// A DT action has nothing to copy, so this always reports success.
        /// </summary>
        private static bool FillMainDTStruct(int Index)
        {
            return true;
        }

        /// <summary>
        /// The Info page file is loaded before the copy, so the State values copied from the task
        /// are the last ones written into cMain.Info.Items.
        /// </summary>
        private static bool FillMainInfoStruct(int Index)
        {
            int i;

            cMain.LoadInfoPageFromFile();

            // Indexing cMain.Info.Items by i relies on the equal item counts that the preceding
            // check confirmed.
            for (i = 0; i < ActiveTask.Actions.Info[Index].Desc.Items.Length; i++)
            {
                cMain.Info.Items[i].State = ActiveTask.Actions.Info[Index].Desc.Items[i].State;
            }
            return true;
        }
        /// <summary>
        /// Unlike the other types, Command loads no page file. It copies only each value's Value,
        /// by position, into the structure the check just loaded.
        /// </summary>
        private static bool FillMainCommandStruct(int Index)
        {
            int i;

            for (i = 0; i < ActiveTask.Actions.Command[Index].Desc.Value.Length; i++)
            {
                cMain.Command.Value[i].Value = ActiveTask.Actions.Command[Index].Desc.Value[i].Value;
            }
            return true;
        }
        /// <summary>
        /// Copies, per parameter, the State flag and every value's Value into cMain.Config. This
        /// uses the group, parameter and value counts that CheckConfigTaskAction has just shown to
        /// be equal.
        /// </summary>
        private static bool FillMainConfigStruct(int Index)
        {
            int i, j;

            // The page file is chosen by the action's Desc.ID and read before the copy, so the
            // task's values overwrite whatever the file supplied.
            cMain.LoadConfigPageFromFile(ActiveTask.Actions.Config[Index].Desc.ID);

            for (i = 0; i < ActiveTask.Actions.Config[Index].Desc.Group.Length; i++)
            {
                for (j = 0; j < ActiveTask.Actions.Config[Index].Desc.Group[i].Parameter.Length; j++)
                {
                    cMain.Config.Group[i].Parameter[j].State = ActiveTask.Actions.Config[Index].Desc.Group[i].Parameter[j].State;
                    // Values are matched by position k within each parameter, the same pairing
                    // that the check used for EditorID.
                    for (int k = 0; k < ActiveTask.Actions.Config[Index].Desc.Group[i].Parameter[j].Value.Length; k++)
                    {
                        cMain.Config.Group[i].Parameter[j].Value[k].Value = ActiveTask.Actions.Config[Index].Desc.Group[i].Parameter[j].Value[k].Value;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Loads the State page for the action's ID, then copies only each parameter's Checked flag
        /// into cMain.State.
        /// </summary>
        private static bool FillMainStateStruct(int Index)
        {
            int i, j;

            cMain.LoadStatePageFromFile(ActiveTask.Actions.State[Index].Desc.ID);

            for (i = 0; i < ActiveTask.Actions.State[Index].Desc.Group.Length; i++)
            {
                for (j = 0; j < ActiveTask.Actions.State[Index].Desc.Group[i].Parameter.Length; j++)
                {
                    cMain.State.Group[i].Parameter[j].Checked = ActiveTask.Actions.State[Index].Desc.Group[i].Parameter[j].Checked;
                }
            }
            return true;
        }

        /// <summary>
        /// Loads the Data page for the action's ID, then copies the deep-period settings and
        /// ExecuteSetting into cMain. After that it copies the Checked flag of each AP, MC and
        /// Tariff entry, by position.
        /// </summary>
        private static bool FillMainDataStruct(int Index)
        {
            int i;

            cMain.LoadDataPageFromFile(ActiveTask.Actions.Data[Index].Desc.ID);

            // These three fields are not part of the layout check, so they are copied without
            // being compared.
            cMain.Data.DeepPeriodType = ActiveTask.Actions.Data[Index].Desc.DeepPeriodType;
            cMain.Data.DeepPeriodCount = ActiveTask.Actions.Data[Index].Desc.DeepPeriodCount;
            cMain.Data.ExecuteSetting = ActiveTask.Actions.Data[Index].Desc.ExecuteSetting;

            for (i = 0; i < ActiveTask.Actions.Data[Index].Desc.AP.Length; i++)
            {
                cMain.Data.AP[i].Checked = ActiveTask.Actions.Data[Index].Desc.AP[i].Checked;
            }
            for (i = 0; i < ActiveTask.Actions.Data[Index].Desc.MC.Length; i++)
            {
                cMain.Data.MC[i].Checked = ActiveTask.Actions.Data[Index].Desc.MC[i].Checked;
            }
            for (i = 0; i < ActiveTask.Actions.Data[Index].Desc.Tariff.Length; i++)
            {
                cMain.Data.Tariff[i].Checked = ActiveTask.Actions.Data[Index].Desc.Tariff[i].Checked;
            }
            return true;
        }
        /// <summary>
        /// Same pattern as Data: load the Journal page by ID, copy the deep-period type and count,
        /// then copy each Source entry's Checked flag by position.
        /// </summary>
        private static bool FillMainJournalStruct(int Index)
        {
            int i;

            cMain.LoadJournalPageFromFile(ActiveTask.Actions.Journal[Index].Desc.ID);
            cMain.Journal.DeepPeriodType = ActiveTask.Actions.Journal[Index].Desc.DeepPeriodType;
            cMain.Journal.DeepPeriodCount = ActiveTask.Actions.Journal[Index].Desc.DeepPeriodCount;

            for (i = 0; i < ActiveTask.Actions.Journal[Index].Desc.Source.Length; i++)
            {
                cMain.Journal.Source[i].Checked = ActiveTask.Actions.Journal[Index].Desc.Source[i].Checked;
            }
            return true;
        }

        //Функция перезаполняет запись задания значениями глобальной структуры данных, в соответствии с индексом элемента задания в задании (ActionIndex)
        //ActionType - тип элемента в задании, Index - Номер элемента в задании.
        //Загрузка идет не файла
        public static bool FillTaskAction(int DeviceID, byte ActionType, int Index)
        {
            bool res = false;

            // The check runs with FillMain false, so nothing is loaded. cMain's current contents
            // must still match the stored layout before any values are copied back into the task
            // action.
            if (CheckTaskAction(ActionType, Index, false, DeviceID))
            {
                // The cursor is set to wait again because CheckTaskAction restores Default before
                // returning.
                Cursor.Current = Cursors.WaitCursor;

                switch (ActionType)
                {
                    case (byte)TASK_ACTION.TA_SESSION: if (Index < ActiveTask.Actions.Session.Length) { res = FillSessionTaskAction(Index); } break;
                    case (byte)TASK_ACTION.TA_DT: if (Index < ActiveTask.Actions.DT.Length) { res = FillDTTaskAction(Index); } break;
                    case (byte)TASK_ACTION.TA_INFO: if (Index < ActiveTask.Actions.Info.Length) { res = FillInfoTaskAction(Index); } break;
                    case (byte)TASK_ACTION.TA_COMMAND: if (Index < ActiveTask.Actions.Command.Length) { res = FillCommandTaskAction(Index); } break;
                    case (byte)TASK_ACTION.TA_CONFIG: if (Index < ActiveTask.Actions.Config.Length) { res = FillConfigTaskAction(Index); } break;
                    case (byte)TASK_ACTION.TA_STATE: if (Index < ActiveTask.Actions.State.Length) { res = FillStateTaskAction(Index); } break;
                    case (byte)TASK_ACTION.TA_DATA: if (Index < ActiveTask.Actions.Data.Length) { res = FillDataTaskAction(Index); } break;
                    case (byte)TASK_ACTION.TA_JOURNAL: if (Index < ActiveTask.Actions.Journal.Length) { res = FillJournalTaskAction(Index); } break;
                }

                Cursor.Current = Cursors.Default;
            }

            return res;
        }

        /// <summary>
        /// Writes UserName, UserPass and TimeOut from cMain.SessionParam back into the session
        /// action. UserType is not written back.
        /// </summary>
        private static bool FillSessionTaskAction(int Index)
        {
            ActiveTask.Actions.Session[Index].Desc.UserName = cMain.SessionParam.UserName;
            ActiveTask.Actions.Session[Index].Desc.UserPass = cMain.SessionParam.UserPass;
            ActiveTask.Actions.Session[Index].Desc.TimeOut = cMain.SessionParam.TimeOut;
            return true;
        }

        /// <summary>
        /// A DT action holds nothing to refresh, so this always reports success.
        /// </summary>
        private static bool FillDTTaskAction(int Index)
        {
            return true;
        }

        /// <summary>
        /// Writes the Info page number fields and each item's State back into the Info action.
        /// Items are matched by position, relying on the counts the check compared.
        /// </summary>
        private static bool FillInfoTaskAction(int Index)
        {
            int i;

            // NumberCheck and NumberStr come from cMain.InfoPage, not from cMain.Info, and
            // FillMainInfoStruct never copies them the other way.
            ActiveTask.Actions.Info[Index].Desc.NumberCheck = cMain.InfoPage.NumberCheck;
            ActiveTask.Actions.Info[Index].Desc.NumberStr = cMain.InfoPage.NumberStr;

            for (i = 0; i < ActiveTask.Actions.Info[Index].Desc.Items.Length; i++)
            {
                ActiveTask.Actions.Info[Index].Desc.Items[i].State = cMain.Info.Items[i].State;
            }
            return true;
        }

        /// <summary>
        /// The reverse of FillMainCommandStruct: each value's Value is taken from cMain.Command by
        /// position. Captions and editor IDs are left as stored, since the check has already
        /// required them to match.
        /// </summary>
        private static bool FillCommandTaskAction(int Index)
        {
            int i;

            for (i = 0; i < ActiveTask.Actions.Command[Index].Desc.Value.Length; i++)
            {
                ActiveTask.Actions.Command[Index].Desc.Value[i].Value = cMain.Command.Value[i].Value;
            }
            return true;
        }
    }
}
