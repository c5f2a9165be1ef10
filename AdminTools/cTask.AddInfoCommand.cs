/*
 * Appends one new info action or one new command action to the shared ActiveTask by growing its
 * action array by one slot. Each method first has cMain load the device's info page or command
 * into cMain's static state, and continues only when that load returns 0. It then copies every
 * existing action into a temporary array, replaces the task array with one that is one element
 * longer, copies the actions back, and fills the last element from the arguments and the loaded
 * cMain data. After a successful call, the matching count in ActiveTask.Desc is set to the new
 * array length, so the count and the array agree.
 */
using System;

namespace AdminTools
{
    public partial class cTask
    {
        /// <summary>
        /// Add info task acction into array
        /// </summary>
        /// <param name="Caption">Action caption</param>
        /// <param name="Queue">Execute queue</param>
        /// <param name="DeviceID">Device ID</param>
        /// <param name="ActionPath">Action path</param>
        private static Boolean AddNewInfoTaskAction(String Caption, UInt32 Queue, Int32 DeviceID, String ActionPath)
        {
            // i walks the existing actions and later the new action's items, while j walks the
            // items of one existing action.
            Int32 i;
            Int32 j;
            TASK_INFO_ACTION[] TempActions;
            // Status returned by LoadInfoStruct; only 0 lets the append go ahead.
            Int32 Result = 0;
            // Stays false when loading fails, so the caller can tell that no action was added.
            Boolean ReturnVal = false;

            // Init structures
            cMain.InfoStructInit();
            // Load selected page info
            Result = cMain.LoadInfoStruct(DeviceID);

            // Any nonzero status skips the whole append and returns false, leaving ActiveTask
            // untouched, although InfoStructInit and LoadInfoStruct have still run on cMain.
            // DeviceID is used only for this load and is not stored in the new action.
            if (Result == 0)
            {
                // ResetInfoStruct runs before cMain.InfoPage and cMain.Info.Items are read further
                // down, so the new action takes their values as they stand after this call; keep
                // this order when moving steps.
                cMain.ResetInfoStruct();

                // Create a new array
                TempActions = new TASK_INFO_ACTION[ActiveTask.Desc.InfoActionCount];

                // Copy task actions to tmp array
                for (i = 0; i < ActiveTask.Desc.InfoActionCount; i++)
                {
                    // Looping up to InfoActionCount requires Actions.Info to hold at least that
                    // many elements, each with a non-null Items array. Fields are written straight
                    // into array elements that were never constructed, which relies on the action
                    // and its nested parts being structs.
                    TempActions[i].ActionDesc.Caption = ActiveTask.Actions.Info[i].ActionDesc.Caption;
                    TempActions[i].ActionDesc.Queue = ActiveTask.Actions.Info[i].ActionDesc.Queue;
                    TempActions[i].ActionDesc.Path = ActiveTask.Actions.Info[i].ActionDesc.Path;
                    TempActions[i].ActionDesc.ExecuteType = ActiveTask.Actions.Info[i].ActionDesc.ExecuteType;
                    TempActions[i].ActionDesc.WaitTimer = ActiveTask.Actions.Info[i].ActionDesc.WaitTimer;
                    TempActions[i].Desc.NumberCheck = ActiveTask.Actions.Info[i].Desc.NumberCheck;
                    TempActions[i].Desc.NumberStr = ActiveTask.Actions.Info[i].Desc.NumberStr;

                    // Each copied action gets its own new Items array, so the temporary copy
                    // shares no item array with the array it was copied from.
                    TempActions[i].Desc.Items = new TASK_INFO_ITEM[ActiveTask.Actions.Info[i].Desc.Items.Length];
                    for (j = 0; j < TempActions[i].Desc.Items.Length; j++)
                    {
                        TempActions[i].Desc.Items[j].CaptionID = ActiveTask.Actions.Info[i].Desc.Items[j].CaptionID;
                        TempActions[i].Desc.Items[j].State = ActiveTask.Actions.Info[i].Desc.Items[j].State;
                    }
                }

                // Create new task info action array
                ActiveTask.Actions.Info = new TASK_INFO_ACTION[ActiveTask.Desc.InfoActionCount + 1];

                // Copy all data
                for (i = 0; i < ActiveTask.Desc.InfoActionCount; i++)
                {
                    // Action desc
                    ActiveTask.Actions.Info[i].ActionDesc.Caption = TempActions[i].ActionDesc.Caption;
                    ActiveTask.Actions.Info[i].ActionDesc.Queue = TempActions[i].ActionDesc.Queue;
                    ActiveTask.Actions.Info[i].ActionDesc.Path = TempActions[i].ActionDesc.Path;
                    ActiveTask.Actions.Info[i].ActionDesc.ExecuteType = TempActions[i].ActionDesc.ExecuteType;
                    ActiveTask.Actions.Info[i].ActionDesc.WaitTimer = TempActions[i].ActionDesc.WaitTimer;
                    // Info desc
                    ActiveTask.Actions.Info[i].Desc.NumberCheck = TempActions[i].Desc.NumberCheck;
                    ActiveTask.Actions.Info[i].Desc.NumberStr = TempActions[i].Desc.NumberStr;

                    // The rebuilt actions again get fresh Items arrays sized from the temporary
                    // copy, and index i keeps pointing to the same action as before. With an
                    // InfoActionCount of 2, slots 0 and 1 are restored and slot 2 is left for the
                    // new action.
                    ActiveTask.Actions.Info[i].Desc.Items = new TASK_INFO_ITEM[TempActions[i].Desc.Items.Length];
                    for (j = 0; j < ActiveTask.Actions.Info[i].Desc.Items.Length; j++)
                    {
                        ActiveTask.Actions.Info[i].Desc.Items[j].CaptionID = TempActions[i].Desc.Items[j].CaptionID;
                        ActiveTask.Actions.Info[i].Desc.Items[j].State = TempActions[i].Desc.Items[j].State;
                    }
                }

                // Add new action
                ActiveTask.Actions.Info[ActiveTask.Actions.Info.Length - 1].ActionDesc.Caption = Caption;
                // Length - 1 is the one slot the copy loop did not touch; with a starting count of
                // 0 the new array has length 1 and this is slot 0. Queue and ActionPath come from
                // the caller, while ExecuteType and WaitTimer always start at 0.
                ActiveTask.Actions.Info[ActiveTask.Actions.Info.Length - 1].ActionDesc.Queue = Queue;
                ActiveTask.Actions.Info[ActiveTask.Actions.Info.Length - 1].ActionDesc.Path = ActionPath;
                ActiveTask.Actions.Info[ActiveTask.Actions.Info.Length - 1].ActionDesc.ExecuteType = 0;
                ActiveTask.Actions.Info[ActiveTask.Actions.Info.Length - 1].ActionDesc.WaitTimer = 0;
                // NumberCheck and NumberStr are taken from the loaded page in cMain.InfoPage, not
                // from any argument.
                ActiveTask.Actions.Info[ActiveTask.Actions.Info.Length - 1].Desc.NumberCheck = cMain.InfoPage.NumberCheck;
                ActiveTask.Actions.Info[ActiveTask.Actions.Info.Length - 1].Desc.NumberStr = cMain.InfoPage.NumberStr;

                // The item list is sized from cMain.Info.Items and copied element by element into
                // a new array, so the action does not hold cMain's own array.
                ActiveTask.Actions.Info[ActiveTask.Actions.Info.Length - 1].Desc.Items = new TASK_INFO_ITEM[cMain.Info.Items.Length];
                for (i = 0; i < ActiveTask.Actions.Info[ActiveTask.Actions.Info.Length - 1].Desc.Items.Length; i++)
                {
                    ActiveTask.Actions.Info[ActiveTask.Actions.Info.Length - 1].Desc.Items[i].CaptionID = cMain.Info.Items[i].CaptionID;
                    ActiveTask.Actions.Info[ActiveTask.Actions.Info.Length - 1].Desc.Items[i].State = cMain.Info.Items[i].State;
                }

                // Increment info actions count
                ActiveTask.Desc.InfoActionCount = ActiveTask.Actions.Info.Length;
                // Reached only after both the array and the count are updated, so a true result
                // means InfoActionCount equals Actions.Info.Length.
                ReturnVal = true;
            }

            return ReturnVal;
        }

        /// <summary>
        /// Add command task acction into array
        /// </summary>
        /// <param name="Caption">Action caption</param>
        /// <param name="Queue">Execute queue</param>
        /// <param name="DeviceID">Device ID</param>
        /// <param name="ActionID">Command ID</param>
        /// <param name="ActionPath">Action path</param>
        private static Boolean AddNewCommandTaskAction(String Caption, UInt32 Queue, Int32 DeviceID, Int32 ActionID, String ActionPath)
        {
            // i walks actions, j walks the editors or values of one action, and k walks the items
            // of one editor.
            Int32 i;
            Int32 j;
            Int32 k;
            TASK_COMMAND_ACTION[] TempActions;
            // Status returned by LoadCommandStruct; as in the info method, only 0 allows the
            // append.
            Int32 Result = 0;
            Boolean ReturnVal = false;

            // Init structures
            cMain.CommandStructInit();
            // Load selected command
            Result = cMain.LoadCommandStruct(DeviceID, ActionID);

            // On a nonzero status nothing in ActiveTask changes and false is returned, although
            // CommandStructInit and LoadCommandStruct have still run on cMain.
            if (Result == 0)
            {
                // ResetCommandStruct runs before cMain.Command and cMain.CommandEditor are read
                // for the new action, so their values after this call are the ones stored.
                cMain.ResetCommandStruct();

                // Create a new array
                TempActions = new TASK_COMMAND_ACTION[ActiveTask.Desc.CommandActionCount];

                // Copy task actions to tmp array
                for (i = 0; i < ActiveTask.Desc.CommandActionCount; i++)
                {
                    // The loop bound is CommandActionCount, so Actions.Command must hold at least
                    // that many elements. Each element needs non-null Editor and Value arrays, and
                    // every editor needs a non-null Item array.
                    TempActions[i].ActionDesc.Caption = ActiveTask.Actions.Command[i].ActionDesc.Caption;
                    TempActions[i].ActionDesc.Queue = ActiveTask.Actions.Command[i].ActionDesc.Queue;
                    TempActions[i].ActionDesc.Path = ActiveTask.Actions.Command[i].ActionDesc.Path;
                    TempActions[i].ActionDesc.ExecuteType = ActiveTask.Actions.Command[i].ActionDesc.ExecuteType;
                    TempActions[i].ActionDesc.WaitTimer = ActiveTask.Actions.Command[i].ActionDesc.WaitTimer;
                    TempActions[i].Desc.ID = ActiveTask.Actions.Command[i].Desc.ID;

                    // The copy goes three levels deep: each action's editors, each editor's items,
                    // and separately each action's values, all into new arrays.
                    TempActions[i].Desc.Editor = new cMain.EDITOR[ActiveTask.Actions.Command[i].Desc.Editor.Length];
                    for (j = 0; j < TempActions[i].Desc.Editor.Length; j++)
                    {
                        TempActions[i].Desc.Editor[j].EditorType = ActiveTask.Actions.Command[i].Desc.Editor[j].EditorType;
                        TempActions[i].Desc.Editor[j].Format = ActiveTask.Actions.Command[i].Desc.Editor[j].Format;
                        TempActions[i].Desc.Editor[j].MinLimit = ActiveTask.Actions.Command[i].Desc.Editor[j].MinLimit;
                        TempActions[i].Desc.Editor[j].MaxLimit = ActiveTask.Actions.Command[i].Desc.Editor[j].MaxLimit;

                        // Item arrays are allocated per editor with the source length, so editors
                        // with different item counts keep their own sizes.
                        TempActions[i].Desc.Editor[j].Item = new cMain.EDITOR_ITEM_DESC[ActiveTask.Actions.Command[i].Desc.Editor[j].Item.Length];
                        for (k = 0; k < TempActions[i].Desc.Editor[j].Item.Length; k++)
                        {
                            TempActions[i].Desc.Editor[j].Item[k].CaptionID = ActiveTask.Actions.Command[i].Desc.Editor[j].Item[k].CaptionID;
                            TempActions[i].Desc.Editor[j].Item[k].Value = ActiveTask.Actions.Command[i].Desc.Editor[j].Item[k].Value;
                        }
                    }

                    // Values are copied after the editors and independently of them; each keeps
                    // its CaptionID, EditorID and Value.
                    TempActions[i].Desc.Value = new TASK_COMMAND_VALUE[ActiveTask.Actions.Command[i].Desc.Value.Length];
                    for (j = 0; j < TempActions[i].Desc.Value.Length; j++)
                    {
                        TempActions[i].Desc.Value[j].CaptionID = ActiveTask.Actions.Command[i].Desc.Value[j].CaptionID;
                        TempActions[i].Desc.Value[j].EditorID = ActiveTask.Actions.Command[i].Desc.Value[j].EditorID;
                        TempActions[i].Desc.Value[j].Value = ActiveTask.Actions.Command[i].Desc.Value[j].Value;
                    }
                }

                // Create new task action
                ActiveTask.Actions.Command = new TASK_COMMAND_ACTION[ActiveTask.Desc.CommandActionCount + 1];

                // Copy all data
                for (i = 0; i < ActiveTask.Desc.CommandActionCount; i++)
                {
                    // Action desc
                    ActiveTask.Actions.Command[i].ActionDesc.Caption = TempActions[i].ActionDesc.Caption;
                    ActiveTask.Actions.Command[i].ActionDesc.Queue = TempActions[i].ActionDesc.Queue;
                    ActiveTask.Actions.Command[i].ActionDesc.Path = TempActions[i].ActionDesc.Path;
                    ActiveTask.Actions.Command[i].ActionDesc.ExecuteType = TempActions[i].ActionDesc.ExecuteType;
                    ActiveTask.Actions.Command[i].ActionDesc.WaitTimer = TempActions[i].ActionDesc.WaitTimer;
                    ActiveTask.Actions.Command[i].Desc.ID = TempActions[i].Desc.ID;

                    // The rebuild mirrors the temporary copy level by level. After this loop,
                    // slots 0 to CommandActionCount - 1 match the old actions and only the last
                    // slot is still empty.
                    ActiveTask.Actions.Command[i].Desc.Editor = new cMain.EDITOR[TempActions[i].Desc.Editor.Length];
                    for (j = 0; j < ActiveTask.Actions.Command[i].Desc.Editor.Length; j++)
                    {
                        ActiveTask.Actions.Command[i].Desc.Editor[j].EditorType = TempActions[i].Desc.Editor[j].EditorType;
                        ActiveTask.Actions.Command[i].Desc.Editor[j].Format = TempActions[i].Desc.Editor[j].Format;
                        ActiveTask.Actions.Command[i].Desc.Editor[j].MinLimit = TempActions[i].Desc.Editor[j].MinLimit;
                        ActiveTask.Actions.Command[i].Desc.Editor[j].MaxLimit = TempActions[i].Desc.Editor[j].MaxLimit;

                        ActiveTask.Actions.Command[i].Desc.Editor[j].Item = new cMain.EDITOR_ITEM_DESC[TempActions[i].Desc.Editor[j].Item.Length];
                        for (k = 0; k < ActiveTask.Actions.Command[i].Desc.Editor[j].Item.Length; k++)
                        {
                            ActiveTask.Actions.Command[i].Desc.Editor[j].Item[k].CaptionID = TempActions[i].Desc.Editor[j].Item[k].CaptionID;
                            ActiveTask.Actions.Command[i].Desc.Editor[j].Item[k].Value = TempActions[i].Desc.Editor[j].Item[k].Value;
                        }
                    }

                    ActiveTask.Actions.Command[i].Desc.Value = new TASK_COMMAND_VALUE[TempActions[i].Desc.Value.Length];
                    for (j = 0; j < ActiveTask.Actions.Command[i].Desc.Value.Length; j++)
                    {
                        ActiveTask.Actions.Command[i].Desc.Value[j].CaptionID = TempActions[i].Desc.Value[j].CaptionID;
                        ActiveTask.Actions.Command[i].Desc.Value[j].EditorID = TempActions[i].Desc.Value[j].EditorID;
                        ActiveTask.Actions.Command[i].Desc.Value[j].Value = TempActions[i].Desc.Value[j].Value;
                    }
                }

                // Add new action
                ActiveTask.Actions.Command[ActiveTask.Actions.Command.Length - 1].ActionDesc.Caption = Caption;
                // The last slot gets the caller's Queue and ActionPath, with ExecuteType and
                // WaitTimer set to 0. With 3 existing commands, for example, the array has length
                // 4 and this writes slot 3.
                ActiveTask.Actions.Command[ActiveTask.Actions.Command.Length - 1].ActionDesc.Queue = Queue;
                ActiveTask.Actions.Command[ActiveTask.Actions.Command.Length - 1].ActionDesc.Path = ActionPath;
                ActiveTask.Actions.Command[ActiveTask.Actions.Command.Length - 1].ActionDesc.ExecuteType = 0;
                ActiveTask.Actions.Command[ActiveTask.Actions.Command.Length - 1].ActionDesc.WaitTimer = 0;
                // The stored ID is cMain.Command.ID from the load; the ActionID argument only
                // selects what gets loaded.
                ActiveTask.Actions.Command[ActiveTask.Actions.Command.Length - 1].Desc.ID = cMain.Command.ID;

                // Editors come from cMain.CommandEditor, and each gets a new Item array sized from
                // that editor's items.
                ActiveTask.Actions.Command[ActiveTask.Actions.Command.Length - 1].Desc.Editor = new cMain.EDITOR[cMain.CommandEditor.Length];
                for (i = 0; i < ActiveTask.Actions.Command[ActiveTask.Actions.Command.Length - 1].Desc.Editor.Length; i++)
                {
                    ActiveTask.Actions.Command[ActiveTask.Actions.Command.Length - 1].Desc.Editor[i].EditorType = cMain.CommandEditor[i].EditorType;
                    ActiveTask.Actions.Command[ActiveTask.Actions.Command.Length - 1].Desc.Editor[i].Format = cMain.CommandEditor[i].Format;
                    ActiveTask.Actions.Command[ActiveTask.Actions.Command.Length - 1].Desc.Editor[i].MinLimit = cMain.CommandEditor[i].MinLimit;
                    ActiveTask.Actions.Command[ActiveTask.Actions.Command.Length - 1].Desc.Editor[i].MaxLimit = cMain.CommandEditor[i].MaxLimit;

                    ActiveTask.Actions.Command[ActiveTask.Actions.Command.Length - 1].Desc.Editor[i].Item = new cMain.EDITOR_ITEM_DESC[cMain.CommandEditor[i].Item.Length];
                    for (j = 0; j < ActiveTask.Actions.Command[ActiveTask.Actions.Command.Length - 1].Desc.Editor[i].Item.Length; j++)
                    {
                        ActiveTask.Actions.Command[ActiveTask.Actions.Command.Length - 1].Desc.Editor[i].Item[j].CaptionID = cMain.CommandEditor[i].Item[j].CaptionID;
                        ActiveTask.Actions.Command[ActiveTask.Actions.Command.Length - 1].Desc.Editor[i].Item[j].Value = cMain.CommandEditor[i].Item[j].Value;
                    }
                }

                // Values are copied from cMain.Command.Value into a new array of the same length.
                ActiveTask.Actions.Command[ActiveTask.Actions.Command.Length - 1].Desc.Value = new TASK_COMMAND_VALUE[cMain.Command.Value.Length];
                for (i = 0; i < ActiveTask.Actions.Command[ActiveTask.Actions.Command.Length - 1].Desc.Value.Length; i++)
                {
                    ActiveTask.Actions.Command[ActiveTask.Actions.Command.Length - 1].Desc.Value[i].CaptionID = cMain.Command.Value[i].CaptionID;
                    ActiveTask.Actions.Command[ActiveTask.Actions.Command.Length - 1].Desc.Value[i].EditorID = cMain.Command.Value[i].EditorID;
                    ActiveTask.Actions.Command[ActiveTask.Actions.Command.Length - 1].Desc.Value[i].Value = cMain.Command.Value[i].Value;
                }

                // Increment command actions count
                ActiveTask.Desc.CommandActionCount = ActiveTask.Actions.Command.Length;
                // The count now equals Actions.Command.Length, which keeps the next call's copy
                // loops within the array.
                ReturnVal = true;
            }

            return ReturnVal;
        }
    }
}
