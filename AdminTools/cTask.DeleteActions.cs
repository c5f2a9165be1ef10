/*
 * Removes one action, chosen by its position, from one of the four action lists held in
 * ActiveTask: command, config, state and data actions. Each helper reads the list up to the count
 * stored in ActiveTask.Desc and deep-copies every entry except the one at Index into a buffer one
 * slot shorter. It then allocates a fresh list of that size, deep-copies the buffer back into it,
 * and rebuilds every nested array on both passes. Only after the buffer is complete does a helper
 * replace its list and lower the matching count in ActiveTask.Desc, so the stored count and the
 * list length agree again. Each helper touches only its own list and count, and each assumes that
 * the count matches the list and that Index names an existing entry.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;


namespace AdminTools
{
    public partial class cTask
    {
        /// <summary>
        /// Deletes the command action at Index and keeps the survivors in their original order. For
        /// example, with a stored count of 4 and Index 1, the buffer has 3 slots: entry 0 goes to
        /// slot 0, entry 1 is skipped, and entries 2 and 3 go to slots 1 and 2. The final list
        /// holds 3 actions and CommandActionCount becomes 3. Index must lie in 0..count-1, and
        /// every nested array of every kept entry must be non-null, because each array's Length is
        /// read.
        /// </summary>
        private static Boolean DeleteCommandTaskAction(int Index)
        {
            // Temp is the next free slot in the buffer and advances only when an entry is kept,
            // which is what closes the gap left by the deleted entry.
            Int32 i, j, Temp = 0;
            // The buffer size comes from the stored count, not from the array. With a count of 1
            // the buffer is empty and the list ends up empty. With a count of 0 the size is -1 and
            // the allocation throws before ActiveTask is touched.
            TASK_COMMAND_ACTION[] CopyBuffer = new TASK_COMMAND_ACTION[ActiveTask.Desc.CommandActionCount - 1];
            // The loop runs to the stored count rather than Command.Length, so that count must not
            // exceed the array. If Index matches no position, nothing is skipped, count entries
            // are written into count-1 slots, and the last write throws while the original list is
            // still intact.
            for (i = 0; i < ActiveTask.Desc.CommandActionCount; i++)
                if (i != Index)
                {
                    // The elements of a freshly allocated array are written field by field without
                    // being constructed, so these action types behave as value types that start at
                    // their defaults. Only the fields named in these assignments survive a
                    // deletion. A field added to the action, editor, item or value types must be
                    // added to both copy passes, or it comes back as its default.
                    CopyBuffer[Temp].ActionDesc.Caption = ActiveTask.Actions.Command[i].ActionDesc.Caption;
                    CopyBuffer[Temp].ActionDesc.Queue = ActiveTask.Actions.Command[i].ActionDesc.Queue;
                    CopyBuffer[Temp].ActionDesc.Path = ActiveTask.Actions.Command[i].ActionDesc.Path;
                    CopyBuffer[Temp].ActionDesc.ExecuteType = ActiveTask.Actions.Command[i].ActionDesc.ExecuteType;
                    CopyBuffer[Temp].ActionDesc.WaitTimer = ActiveTask.Actions.Command[i].ActionDesc.WaitTimer;
                    CopyBuffer[Temp].Desc.ID = ActiveTask.Actions.Command[i].Desc.ID;
                    // Each kept action gets its own new Editor array of the same length instead of
                    // sharing the source array; the same is done for Item and Value below.
                    CopyBuffer[Temp].Desc.Editor = new cMain.EDITOR[ActiveTask.Actions.Command[i].Desc.Editor.Length];
                    for (j = 0; j < CopyBuffer[Temp].Desc.Editor.Length; j++)
                    {
                        CopyBuffer[Temp].Desc.Editor[j].EditorType = ActiveTask.Actions.Command[i].Desc.Editor[j].EditorType;
                        CopyBuffer[Temp].Desc.Editor[j].Format = ActiveTask.Actions.Command[i].Desc.Editor[j].Format;
                        CopyBuffer[Temp].Desc.Editor[j].MinLimit = ActiveTask.Actions.Command[i].Desc.Editor[j].MinLimit;
                        CopyBuffer[Temp].Desc.Editor[j].MaxLimit = ActiveTask.Actions.Command[i].Desc.Editor[j].MaxLimit;
                        // Item arrays are rebuilt per editor, so editors of different lengths keep
                        // their own sizes; a null Item array on any kept editor throws here.
                        CopyBuffer[Temp].Desc.Editor[j].Item = new cMain.EDITOR_ITEM_DESC[ActiveTask.Actions.Command[i].Desc.Editor[j].Item.Length];
                        for (Int32 x = 0; x < CopyBuffer[Temp].Desc.Editor[j].Item.Length; x++)
                        {
                            CopyBuffer[Temp].Desc.Editor[j].Item[x].CaptionID = ActiveTask.Actions.Command[i].Desc.Editor[j].Item[x].CaptionID;
                            CopyBuffer[Temp].Desc.Editor[j].Item[x].Value = ActiveTask.Actions.Command[i].Desc.Editor[j].Item[x].Value;
                        }
                    }
                    // The Value list is sized from the source action, independently of how many
                    // editors it has.
                    CopyBuffer[Temp].Desc.Value = new TASK_COMMAND_VALUE[ActiveTask.Actions.Command[i].Desc.Value.Length];
                    for (j = 0; j < CopyBuffer[Temp].Desc.Value.Length; j++)
                    {
                        CopyBuffer[Temp].Desc.Value[j].CaptionID = ActiveTask.Actions.Command[i].Desc.Value[j].CaptionID;
                        CopyBuffer[Temp].Desc.Value[j].EditorID = ActiveTask.Actions.Command[i].Desc.Value[j].EditorID;
                        CopyBuffer[Temp].Desc.Value[j].Value = ActiveTask.Actions.Command[i].Desc.Value[j].Value;
                    }
                    // Reached only for kept entries, so after the loop Temp equals the buffer
                    // length whenever Index was valid.
                    Temp++;
                }
            // Replacing the list is the first change made to ActiveTask. Any exception raised
            // earlier leaves the task's command list and count exactly as they were.
            ActiveTask.Actions.Command = new TASK_COMMAND_ACTION[CopyBuffer.Length];
            // The second pass copies the buffer back into the new list with the same field set and
            // fresh nested arrays, so the stored actions do not share arrays with the discarded
            // buffer.
            for (i = 0; i < ActiveTask.Actions.Command.Length; i++)
            {
                ActiveTask.Actions.Command[i].ActionDesc.Caption = CopyBuffer[i].ActionDesc.Caption;
                ActiveTask.Actions.Command[i].ActionDesc.Queue = CopyBuffer[i].ActionDesc.Queue;
                ActiveTask.Actions.Command[i].ActionDesc.Path = CopyBuffer[i].ActionDesc.Path;
                ActiveTask.Actions.Command[i].ActionDesc.ExecuteType = CopyBuffer[i].ActionDesc.ExecuteType;
                ActiveTask.Actions.Command[i].ActionDesc.WaitTimer = CopyBuffer[i].ActionDesc.WaitTimer;
                ActiveTask.Actions.Command[i].Desc.ID = CopyBuffer[i].Desc.ID;
                // Editor arrays are rebuilt again here, sized from the buffer copy, which already
                // has the source's lengths.
                ActiveTask.Actions.Command[i].Desc.Editor = new cMain.EDITOR[CopyBuffer[i].Desc.Editor.Length];
                for (j = 0; j < ActiveTask.Actions.Command[i].Desc.Editor.Length; j++)
                {
                    ActiveTask.Actions.Command[i].Desc.Editor[j].EditorType = CopyBuffer[i].Desc.Editor[j].EditorType;
                    ActiveTask.Actions.Command[i].Desc.Editor[j].Format = CopyBuffer[i].Desc.Editor[j].Format;
                    ActiveTask.Actions.Command[i].Desc.Editor[j].MinLimit = CopyBuffer[i].Desc.Editor[j].MinLimit;
                    ActiveTask.Actions.Command[i].Desc.Editor[j].MaxLimit = CopyBuffer[i].Desc.Editor[j].MaxLimit;
                    ActiveTask.Actions.Command[i].Desc.Editor[j].Item = new cMain.EDITOR_ITEM_DESC[CopyBuffer[i].Desc.Editor[j].Item.Length];
                    for (Int32 x = 0; x < ActiveTask.Actions.Command[i].Desc.Editor[j].Item.Length; x++)
                    {
                        ActiveTask.Actions.Command[i].Desc.Editor[j].Item[x].CaptionID = CopyBuffer[i].Desc.Editor[j].Item[x].CaptionID;
                        ActiveTask.Actions.Command[i].Desc.Editor[j].Item[x].Value = CopyBuffer[i].Desc.Editor[j].Item[x].Value;
                    }
                }
                // The Value entries keep their order, so positions referenced by EditorID or
                // CaptionID are not shifted by the deletion.
                ActiveTask.Actions.Command[i].Desc.Value = new TASK_COMMAND_VALUE[CopyBuffer[i].Desc.Value.Length];
                for (j = 0; j < ActiveTask.Actions.Command[i].Desc.Value.Length; j++)
                {
                    ActiveTask.Actions.Command[i].Desc.Value[j].CaptionID = CopyBuffer[i].Desc.Value[j].CaptionID;
                    ActiveTask.Actions.Command[i].Desc.Value[j].EditorID = CopyBuffer[i].Desc.Value[j].EditorID;
                    ActiveTask.Actions.Command[i].Desc.Value[j].Value = CopyBuffer[i].Desc.Value[j].Value;
                }
            }
            // The count is re-synced from the new array length, and later deletions and loops over
            // this list rely on it matching.
            ActiveTask.Desc.CommandActionCount = ActiveTask.Actions.Command.Length;
            // This helper returns true on every path that finishes; problems with Index or the
            // stored data surface as exceptions rather than as a false result.
            return true;
        }
        /// <summary>
        /// Deletes the config action at Index in the same two-pass way as the command helper. It
        /// also deep-copies a deeper tree: each action holds editors with items, and groups whose
        /// parameters carry their own value lists, plus a per-group ValueCaptionID list of
        /// integers. Every one of these arrays must be non-null on the kept actions.
        /// </summary>
        private static Boolean DeleteConfigTaskAction(int Index)
        {
            Int32 i, j, k, z, Temp = 0;
            // A stored ConfigActionCount of 0 gives a buffer size of -1 and throws; a count of 1
            // with Index 0 gives an empty buffer and an empty list.
            TASK_CONFIG_ACTION[] CopyBuffer = new TASK_CONFIG_ACTION[ActiveTask.Desc.ConfigActionCount - 1];
            // As in the command helper, an Index outside 0..count-1 makes the last buffer write go
            // out of range and throw before the list is replaced.
            for (i = 0; i < ActiveTask.Desc.ConfigActionCount; i++)
                if (i != Index)
                {
                    CopyBuffer[Temp].ActionDesc.Caption = ActiveTask.Actions.Config[i].ActionDesc.Caption;
                    CopyBuffer[Temp].ActionDesc.Queue = ActiveTask.Actions.Config[i].ActionDesc.Queue;
                    CopyBuffer[Temp].ActionDesc.Path = ActiveTask.Actions.Config[i].ActionDesc.Path;
                    CopyBuffer[Temp].ActionDesc.ExecuteType = ActiveTask.Actions.Config[i].ActionDesc.ExecuteType;
                    CopyBuffer[Temp].ActionDesc.WaitTimer = ActiveTask.Actions.Config[i].ActionDesc.WaitTimer;
                    CopyBuffer[Temp].Desc.ID = ActiveTask.Actions.Config[i].Desc.ID;
                    // Editors and their items are copied exactly as in the command helper.
                    CopyBuffer[Temp].Desc.Editor = new cMain.EDITOR[ActiveTask.Actions.Config[i].Desc.Editor.Length];
                    for (j = 0; j < CopyBuffer[Temp].Desc.Editor.Length; j++)
                    {
                        CopyBuffer[Temp].Desc.Editor[j].EditorType = ActiveTask.Actions.Config[i].Desc.Editor[j].EditorType;
                        CopyBuffer[Temp].Desc.Editor[j].Format = ActiveTask.Actions.Config[i].Desc.Editor[j].Format;
                        CopyBuffer[Temp].Desc.Editor[j].MinLimit = ActiveTask.Actions.Config[i].Desc.Editor[j].MinLimit;
                        CopyBuffer[Temp].Desc.Editor[j].MaxLimit = ActiveTask.Actions.Config[i].Desc.Editor[j].MaxLimit;
                        CopyBuffer[Temp].Desc.Editor[j].Item = new cMain.EDITOR_ITEM_DESC[ActiveTask.Actions.Config[i].Desc.Editor[j].Item.Length];
                        for (Int32 x = 0; x < CopyBuffer[Temp].Desc.Editor[j].Item.Length; x++)
                        {
                            CopyBuffer[Temp].Desc.Editor[j].Item[x].CaptionID = ActiveTask.Actions.Config[i].Desc.Editor[j].Item[x].CaptionID;
                            CopyBuffer[Temp].Desc.Editor[j].Item[x].Value = ActiveTask.Actions.Config[i].Desc.Editor[j].Item[x].Value;
                        }
                    }
                    // ActiveGroup and ValueCount are copied as stored and are not recomputed,
                    // since they describe this action's own groups, which the deletion does not
                    // change.
                    CopyBuffer[Temp].Desc.ActiveGroup = ActiveTask.Actions.Config[i].Desc.ActiveGroup;
                    CopyBuffer[Temp].Desc.ValueCount = ActiveTask.Actions.Config[i].Desc.ValueCount;
                    // A new Group array is built per kept action; its length, not ValueCount,
                    // decides how many groups are copied.
                    CopyBuffer[Temp].Desc.Group = new TASK_CONFIG_GROUP[ActiveTask.Actions.Config[i].Desc.Group.Length];
                    for (j = 0; j < CopyBuffer[Temp].Desc.Group.Length; j++)
                    {
                        CopyBuffer[Temp].Desc.Group[j].CaptionID = ActiveTask.Actions.Config[i].Desc.Group[j].CaptionID;
                        CopyBuffer[Temp].Desc.Group[j].ParamNumChecked = ActiveTask.Actions.Config[i].Desc.Group[j].ParamNumChecked;
                        CopyBuffer[Temp].Desc.Group[j].ParamNum = ActiveTask.Actions.Config[i].Desc.Group[j].ParamNum;
                        // Each group's Parameter array is rebuilt at its own length, so groups
                        // with different parameter counts keep them.
                        CopyBuffer[Temp].Desc.Group[j].Parameter = new TASK_CONFIG_PARAM[ActiveTask.Actions.Config[i].Desc.Group[j].Parameter.Length];
                        for (k = 0; k < CopyBuffer[Temp].Desc.Group[j].Parameter.Length; k++)
                        {
                            CopyBuffer[Temp].Desc.Group[j].Parameter[k].CaptionID = ActiveTask.Actions.Config[i].Desc.Group[j].Parameter[k].CaptionID;
                            CopyBuffer[Temp].Desc.Group[j].Parameter[k].SubGroup = ActiveTask.Actions.Config[i].Desc.Group[j].Parameter[k].SubGroup;
                            CopyBuffer[Temp].Desc.Group[j].Parameter[k].ParamType = ActiveTask.Actions.Config[i].Desc.Group[j].Parameter[k].ParamType;
                            CopyBuffer[Temp].Desc.Group[j].Parameter[k].State = ActiveTask.Actions.Config[i].Desc.Group[j].Parameter[k].State;
                            // The innermost Value list of each parameter is also rebuilt, giving
                            // four nesting levels: action, group, parameter, value.
                            CopyBuffer[Temp].Desc.Group[j].Parameter[k].Value = new TASK_CONFIG_VALUE[ActiveTask.Actions.Config[i].Desc.Group[j].Parameter[k].Value.Length];
                            for (z = 0; z < CopyBuffer[Temp].Desc.Group[j].Parameter[k].Value.Length; z++)
                            {
                                CopyBuffer[Temp].Desc.Group[j].Parameter[k].Value[z].EditorID = ActiveTask.Actions.Config[i].Desc.Group[j].Parameter[k].Value[z].EditorID;
                                CopyBuffer[Temp].Desc.Group[j].Parameter[k].Value[z].Value = ActiveTask.Actions.Config[i].Desc.Group[j].Parameter[k].Value[z].Value;
                            }
                        }
                        // ValueCaptionID is an array of Int32 that is copied element by element
                        // into a new array of the same length.
                        CopyBuffer[Temp].Desc.Group[j].ValueCaptionID = new Int32[ActiveTask.Actions.Config[i].Desc.Group[j].ValueCaptionID.Length];
                        for (k = 0; k < CopyBuffer[Temp].Desc.Group[j].ValueCaptionID.Length; k++)
                        {
                            CopyBuffer[Temp].Desc.Group[j].ValueCaptionID[k] = ActiveTask.Actions.Config[i].Desc.Group[j].ValueCaptionID[k];
                        }
                    }
                    // Advances only for kept entries, exactly as in the command helper.
                    Temp++;
                }
            // The first change to ActiveTask; everything before this works on the buffer only.
            ActiveTask.Actions.Config = new TASK_CONFIG_ACTION[CopyBuffer.Length];
            // The copy-back mirrors the first pass field for field, so any field added to the
            // config types must appear in both passes.
            for (i = 0; i < ActiveTask.Actions.Config.Length; i++)
            {
                ActiveTask.Actions.Config[i].ActionDesc.Caption = CopyBuffer[i].ActionDesc.Caption;
                ActiveTask.Actions.Config[i].ActionDesc.Queue = CopyBuffer[i].ActionDesc.Queue;
                ActiveTask.Actions.Config[i].ActionDesc.Path = CopyBuffer[i].ActionDesc.Path;
                ActiveTask.Actions.Config[i].ActionDesc.ExecuteType = CopyBuffer[i].ActionDesc.ExecuteType;
                ActiveTask.Actions.Config[i].ActionDesc.WaitTimer = CopyBuffer[i].ActionDesc.WaitTimer;
                ActiveTask.Actions.Config[i].Desc.ID = CopyBuffer[i].Desc.ID;
                ActiveTask.Actions.Config[i].Desc.Editor = new cMain.EDITOR[CopyBuffer[i].Desc.Editor.Length];
                for (j = 0; j < ActiveTask.Actions.Config[i].Desc.Editor.Length; j++)
                {
                    ActiveTask.Actions.Config[i].Desc.Editor[j].EditorType = CopyBuffer[i].Desc.Editor[j].EditorType;
                    ActiveTask.Actions.Config[i].Desc.Editor[j].Format = CopyBuffer[i].Desc.Editor[j].Format;
                    ActiveTask.Actions.Config[i].Desc.Editor[j].MinLimit = CopyBuffer[i].Desc.Editor[j].MinLimit;
                    ActiveTask.Actions.Config[i].Desc.Editor[j].MaxLimit = CopyBuffer[i].Desc.Editor[j].MaxLimit;
                    ActiveTask.Actions.Config[i].Desc.Editor[j].Item = new cMain.EDITOR_ITEM_DESC[CopyBuffer[i].Desc.Editor[j].Item.Length];
                    for (Int32 x = 0; x < ActiveTask.Actions.Config[i].Desc.Editor[j].Item.Length; x++)
                    {
                        ActiveTask.Actions.Config[i].Desc.Editor[j].Item[x].CaptionID = CopyBuffer[i].Desc.Editor[j].Item[x].CaptionID;
                        ActiveTask.Actions.Config[i].Desc.Editor[j].Item[x].Value = CopyBuffer[i].Desc.Editor[j].Item[x].Value;
                    }
                }
                ActiveTask.Actions.Config[i].Desc.ActiveGroup = CopyBuffer[i].Desc.ActiveGroup;
                ActiveTask.Actions.Config[i].Desc.ValueCount = CopyBuffer[i].Desc.ValueCount;
                // The groups, parameters, values and caption lists are rebuilt from the buffer
                // with the lengths taken from the buffer copy.
                ActiveTask.Actions.Config[i].Desc.Group = new TASK_CONFIG_GROUP[CopyBuffer[i].Desc.Group.Length];
                for (j = 0; j < ActiveTask.Actions.Config[i].Desc.Group.Length; j++)
                {
                    ActiveTask.Actions.Config[i].Desc.Group[j].CaptionID = CopyBuffer[i].Desc.Group[j].CaptionID;
                    ActiveTask.Actions.Config[i].Desc.Group[j].ParamNumChecked = CopyBuffer[i].Desc.Group[j].ParamNumChecked;
                    ActiveTask.Actions.Config[i].Desc.Group[j].ParamNum = CopyBuffer[i].Desc.Group[j].ParamNum;
                    ActiveTask.Actions.Config[i].Desc.Group[j].Parameter = new TASK_CONFIG_PARAM[CopyBuffer[i].Desc.Group[j].Parameter.Length];
                    for (k = 0; k < ActiveTask.Actions.Config[i].Desc.Group[j].Parameter.Length; k++)
                    {
                        ActiveTask.Actions.Config[i].Desc.Group[j].Parameter[k].CaptionID = CopyBuffer[i].Desc.Group[j].Parameter[k].CaptionID;
                        ActiveTask.Actions.Config[i].Desc.Group[j].Parameter[k].SubGroup = CopyBuffer[i].Desc.Group[j].Parameter[k].SubGroup;
                        ActiveTask.Actions.Config[i].Desc.Group[j].Parameter[k].ParamType = CopyBuffer[i].Desc.Group[j].Parameter[k].ParamType;
                        ActiveTask.Actions.Config[i].Desc.Group[j].Parameter[k].State = CopyBuffer[i].Desc.Group[j].Parameter[k].State;
                        // Parameter value lists are sized from the buffer, which already has the
                        // source lengths.
                        ActiveTask.Actions.Config[i].Desc.Group[j].Parameter[k].Value = new TASK_CONFIG_VALUE[CopyBuffer[i].Desc.Group[j].Parameter[k].Value.Length];
                        for (z = 0; z < ActiveTask.Actions.Config[i].Desc.Group[j].Parameter[k].Value.Length; z++)
                        {
                            ActiveTask.Actions.Config[i].Desc.Group[j].Parameter[k].Value[z].EditorID = CopyBuffer[i].Desc.Group[j].Parameter[k].Value[z].EditorID;
                            ActiveTask.Actions.Config[i].Desc.Group[j].Parameter[k].Value[z].Value = CopyBuffer[i].Desc.Group[j].Parameter[k].Value[z].Value;
                        }
                    }
                    // Caption IDs are plain integers, so copying them element by element gives a
                    // fully independent array.
                    ActiveTask.Actions.Config[i].Desc.Group[j].ValueCaptionID = new Int32[CopyBuffer[i].Desc.Group[j].ValueCaptionID.Length];
                    for (k = 0; k < ActiveTask.Actions.Config[i].Desc.Group[j].ValueCaptionID.Length; k++)
                    {
                        ActiveTask.Actions.Config[i].Desc.Group[j].ValueCaptionID[k] = CopyBuffer[i].Desc.Group[j].ValueCaptionID[k];
                    }
                }
            }
            // ConfigActionCount now equals the new list length.
            ActiveTask.Desc.ConfigActionCount = ActiveTask.Actions.Config.Length;
            // It always returns true once it finishes; errors come out as exceptions.
            return true;
        }
        /// <summary>
        /// Deletes the state action at Index using the same buffer-and-copy-back steps. State
        /// actions have no editors: each holds groups whose parameters carry only a caption, a
        /// subgroup and a checked flag.
        /// </summary>
        private static Boolean DeleteStateTaskAction(int Index)
        {
            Int32 i, j, k, Temp = 0;
            // A StateActionCount of 0 makes the buffer size -1 and throws; a count of 1 with Index
            // 0 gives an empty list.
            TASK_STATE_ACTION[] CopyBuffer = new TASK_STATE_ACTION[ActiveTask.Desc.StateActionCount - 1];
            // It loops to the stored count, so an Index outside 0..count-1 leads to an
            // out-of-range write into the buffer and leaves the list unchanged.
            for (i = 0; i < ActiveTask.Desc.StateActionCount; i++)
                if (i != Index)
                {
                    CopyBuffer[Temp].ActionDesc.Caption = ActiveTask.Actions.State[i].ActionDesc.Caption;
                    CopyBuffer[Temp].ActionDesc.Queue = ActiveTask.Actions.State[i].ActionDesc.Queue;
                    CopyBuffer[Temp].ActionDesc.Path = ActiveTask.Actions.State[i].ActionDesc.Path;
                    CopyBuffer[Temp].ActionDesc.ExecuteType = ActiveTask.Actions.State[i].ActionDesc.ExecuteType;
                    CopyBuffer[Temp].ActionDesc.WaitTimer = ActiveTask.Actions.State[i].ActionDesc.WaitTimer;
                    CopyBuffer[Temp].Desc.ID = ActiveTask.Actions.State[i].Desc.ID;
                    // ActiveGroup is copied as stored; it refers to this action's own groups,
                    // which keep their order.
                    CopyBuffer[Temp].Desc.ActiveGroup = ActiveTask.Actions.State[i].Desc.ActiveGroup;
                    // Group arrays are rebuilt per kept action, and a null Group array throws on
                    // its Length.
                    CopyBuffer[Temp].Desc.Group = new TASK_STATE_GROUP[ActiveTask.Actions.State[i].Desc.Group.Length];
                    for (j = 0; j < CopyBuffer[Temp].Desc.Group.Length; j++)
                    {
                        CopyBuffer[Temp].Desc.Group[j].CaptionID = ActiveTask.Actions.State[i].Desc.Group[j].CaptionID;
                        CopyBuffer[Temp].Desc.Group[j].ParamNumChecked = ActiveTask.Actions.State[i].Desc.Group[j].ParamNumChecked;
                        CopyBuffer[Temp].Desc.Group[j].ParamNum = ActiveTask.Actions.State[i].Desc.Group[j].ParamNum;
                        // Parameter arrays are rebuilt per group at the source length.
                        CopyBuffer[Temp].Desc.Group[j].Parameter = new TASK_STATE_PARAM[ActiveTask.Actions.State[i].Desc.Group[j].Parameter.Length];
                        for (k = 0; k < CopyBuffer[Temp].Desc.Group[j].Parameter.Length; k++)
                        {
                            CopyBuffer[Temp].Desc.Group[j].Parameter[k].CaptionID = ActiveTask.Actions.State[i].Desc.Group[j].Parameter[k].CaptionID;
                            CopyBuffer[Temp].Desc.Group[j].Parameter[k].SubGroup = ActiveTask.Actions.State[i].Desc.Group[j].Parameter[k].SubGroup;
                            CopyBuffer[Temp].Desc.Group[j].Parameter[k].Checked = ActiveTask.Actions.State[i].Desc.Group[j].Parameter[k].Checked;
                        }
                    }
                    // Advances only for kept entries.
                    Temp++;
                }
            // ActiveTask's state list is first replaced here, after the buffer is complete.
            ActiveTask.Actions.State = new TASK_STATE_ACTION[CopyBuffer.Length];
            for (i = 0; i < ActiveTask.Actions.State.Length; i++)
            {
                ActiveTask.Actions.State[i].ActionDesc.Caption = CopyBuffer[i].ActionDesc.Caption;
                ActiveTask.Actions.State[i].ActionDesc.Queue = CopyBuffer[i].ActionDesc.Queue;
                ActiveTask.Actions.State[i].ActionDesc.Path = CopyBuffer[i].ActionDesc.Path;
                ActiveTask.Actions.State[i].ActionDesc.ExecuteType = CopyBuffer[i].ActionDesc.ExecuteType;
                ActiveTask.Actions.State[i].ActionDesc.WaitTimer = CopyBuffer[i].ActionDesc.WaitTimer;
                ActiveTask.Actions.State[i].Desc.ID = CopyBuffer[i].Desc.ID;
                ActiveTask.Actions.State[i].Desc.ActiveGroup = CopyBuffer[i].Desc.ActiveGroup;
                // The copy-back rebuilds groups and parameters with fresh arrays, carrying the
                // same fields as the first pass.
                ActiveTask.Actions.State[i].Desc.Group = new TASK_STATE_GROUP[CopyBuffer[i].Desc.Group.Length];
                for (j = 0; j < ActiveTask.Actions.State[i].Desc.Group.Length; j++)
                {
                    ActiveTask.Actions.State[i].Desc.Group[j].CaptionID = CopyBuffer[i].Desc.Group[j].CaptionID;
                    ActiveTask.Actions.State[i].Desc.Group[j].ParamNumChecked = CopyBuffer[i].Desc.Group[j].ParamNumChecked;
                    ActiveTask.Actions.State[i].Desc.Group[j].ParamNum = CopyBuffer[i].Desc.Group[j].ParamNum;
                    // Parameters keep their positions within each group, so ParamNum and
                    // ParamNumChecked still describe the same entries.
                    ActiveTask.Actions.State[i].Desc.Group[j].Parameter = new TASK_STATE_PARAM[CopyBuffer[i].Desc.Group[j].Parameter.Length];
                    for (k = 0; k < ActiveTask.Actions.State[i].Desc.Group[j].Parameter.Length; k++)
                    {
                        ActiveTask.Actions.State[i].Desc.Group[j].Parameter[k].CaptionID = CopyBuffer[i].Desc.Group[j].Parameter[k].CaptionID;
                        ActiveTask.Actions.State[i].Desc.Group[j].Parameter[k].SubGroup = CopyBuffer[i].Desc.Group[j].Parameter[k].SubGroup;
                        ActiveTask.Actions.State[i].Desc.Group[j].Parameter[k].Checked = CopyBuffer[i].Desc.Group[j].Parameter[k].Checked;
                    }
                }
            }
            // StateActionCount is re-synced to the new length.
            ActiveTask.Desc.StateActionCount = ActiveTask.Actions.State.Length;
            // It always returns true on completion.
            return true;
        }
        /// <summary>
        /// Deletes the data action at Index with the same two passes. A data action is mostly flat
        /// settings plus three item lists, AP, MC and Tariff, each of whose entries holds a checked
        /// flag, a caption ID and an ID. All three lists must be non-null on every kept action.
        /// </summary>
        private static Boolean DeleteDataTaskAction(int Index)
        {
            Int32 i, j, Temp = 0;
            // A DataActionCount of 0 gives a buffer size of -1 and throws; a count of 1 with Index
            // 0 leaves an empty list.
            TASK_DATA_ACTION[] CopyBuffer = new TASK_DATA_ACTION[ActiveTask.Desc.DataActionCount - 1];
            // An Index outside 0..count-1 is never skipped, so the last buffer write goes out of
            // range and the list is left as it was.
            for (i = 0; i < ActiveTask.Desc.DataActionCount; i++)
                if (i != Index)
                {
                    CopyBuffer[Temp].ActionDesc.Caption = ActiveTask.Actions.Data[i].ActionDesc.Caption;
                    CopyBuffer[Temp].ActionDesc.Queue = ActiveTask.Actions.Data[i].ActionDesc.Queue;
                    CopyBuffer[Temp].ActionDesc.Path = ActiveTask.Actions.Data[i].ActionDesc.Path;
                    CopyBuffer[Temp].ActionDesc.ExecuteType = ActiveTask.Actions.Data[i].ActionDesc.ExecuteType;
                    CopyBuffer[Temp].ActionDesc.WaitTimer = ActiveTask.Actions.Data[i].ActionDesc.WaitTimer;
                    CopyBuffer[Temp].Desc.ID = ActiveTask.Actions.Data[i].Desc.ID;
                    // The flat settings are copied as single assignments; only these named fields
                    // survive the deletion.
                    CopyBuffer[Temp].Desc.FixedTypes = ActiveTask.Actions.Data[i].Desc.FixedTypes;
                    CopyBuffer[Temp].Desc.ValType = ActiveTask.Actions.Data[i].Desc.ValType;
                    CopyBuffer[Temp].Desc.PeriodType = ActiveTask.Actions.Data[i].Desc.PeriodType;
                    CopyBuffer[Temp].Desc.PeriodCount = ActiveTask.Actions.Data[i].Desc.PeriodCount;
                    CopyBuffer[Temp].Desc.DeepPeriodType = ActiveTask.Actions.Data[i].Desc.DeepPeriodType;
                    CopyBuffer[Temp].Desc.DeepPeriodCount = ActiveTask.Actions.Data[i].Desc.DeepPeriodCount;
                    CopyBuffer[Temp].Desc.ExecuteSetting = ActiveTask.Actions.Data[i].Desc.ExecuteSetting;
                    // Each of the three item lists gets its own new array of the source length and
                    // is copied entry by entry.
                    CopyBuffer[Temp].Desc.AP = new TASK_DATA_ITEM[ActiveTask.Actions.Data[i].Desc.AP.Length];
                    for (j = 0; j < CopyBuffer[Temp].Desc.AP.Length; j++)
                    {
                        CopyBuffer[Temp].Desc.AP[j].Checked = ActiveTask.Actions.Data[i].Desc.AP[j].Checked;
                        CopyBuffer[Temp].Desc.AP[j].CaptionID = ActiveTask.Actions.Data[i].Desc.AP[j].CaptionID;
                        CopyBuffer[Temp].Desc.AP[j].ID = ActiveTask.Actions.Data[i].Desc.AP[j].ID;
                    }
                    // The MC list is copied like AP; its length is independent of the other two
                    // lists.
                    CopyBuffer[Temp].Desc.MC = new TASK_DATA_ITEM[ActiveTask.Actions.Data[i].Desc.MC.Length];
                    for (j = 0; j < CopyBuffer[Temp].Desc.MC.Length; j++)
                    {
                        CopyBuffer[Temp].Desc.MC[j].Checked = ActiveTask.Actions.Data[i].Desc.MC[j].Checked;
                        CopyBuffer[Temp].Desc.MC[j].CaptionID = ActiveTask.Actions.Data[i].Desc.MC[j].CaptionID;
                        CopyBuffer[Temp].Desc.MC[j].ID = ActiveTask.Actions.Data[i].Desc.MC[j].ID;
                    }
                    // The Tariff list follows the same pattern.
                    CopyBuffer[Temp].Desc.Tariff = new TASK_DATA_ITEM[ActiveTask.Actions.Data[i].Desc.Tariff.Length];
                    for (j = 0; j < CopyBuffer[Temp].Desc.Tariff.Length; j++)
                    {
                        CopyBuffer[Temp].Desc.Tariff[j].Checked = ActiveTask.Actions.Data[i].Desc.Tariff[j].Checked;
                        CopyBuffer[Temp].Desc.Tariff[j].CaptionID = ActiveTask.Actions.Data[i].Desc.Tariff[j].CaptionID;
                        CopyBuffer[Temp].Desc.Tariff[j].ID = ActiveTask.Actions.Data[i].Desc.Tariff[j].ID;
                    }
                    // Advances only for kept entries, so survivors keep their relative order.
                    Temp++;
                }
            // This is the first change to ActiveTask's data list.
            ActiveTask.Actions.Data = new TASK_DATA_ACTION[CopyBuffer.Length];
            for (i = 0; i < ActiveTask.Actions.Data.Length; i++)
            {
                ActiveTask.Actions.Data[i].ActionDesc.Caption = CopyBuffer[i].ActionDesc.Caption;
                ActiveTask.Actions.Data[i].ActionDesc.Queue = CopyBuffer[i].ActionDesc.Queue;
                ActiveTask.Actions.Data[i].ActionDesc.Path = CopyBuffer[i].ActionDesc.Path;
                ActiveTask.Actions.Data[i].ActionDesc.ExecuteType = CopyBuffer[i].ActionDesc.ExecuteType;
                ActiveTask.Actions.Data[i].ActionDesc.WaitTimer = CopyBuffer[i].ActionDesc.WaitTimer;
                ActiveTask.Actions.Data[i].Desc.ID = CopyBuffer[i].Desc.ID;
                ActiveTask.Actions.Data[i].Desc.FixedTypes = CopyBuffer[i].Desc.FixedTypes;
                ActiveTask.Actions.Data[i].Desc.ValType = CopyBuffer[i].Desc.ValType;
                ActiveTask.Actions.Data[i].Desc.PeriodType = CopyBuffer[i].Desc.PeriodType;
                ActiveTask.Actions.Data[i].Desc.PeriodCount = CopyBuffer[i].Desc.PeriodCount;
                ActiveTask.Actions.Data[i].Desc.DeepPeriodType = CopyBuffer[i].Desc.DeepPeriodType;
                ActiveTask.Actions.Data[i].Desc.DeepPeriodCount = CopyBuffer[i].Desc.DeepPeriodCount;
                ActiveTask.Actions.Data[i].Desc.ExecuteSetting = CopyBuffer[i].Desc.ExecuteSetting;
                // The copy-back rebuilds all three item lists from the buffer with fresh arrays.
                ActiveTask.Actions.Data[i].Desc.AP = new TASK_DATA_ITEM[CopyBuffer[i].Desc.AP.Length];
                for (j = 0; j < ActiveTask.Actions.Data[i].Desc.AP.Length; j++)
                {
                    ActiveTask.Actions.Data[i].Desc.AP[j].Checked = CopyBuffer[i].Desc.AP[j].Checked;
                    ActiveTask.Actions.Data[i].Desc.AP[j].CaptionID = CopyBuffer[i].Desc.AP[j].CaptionID;
                    ActiveTask.Actions.Data[i].Desc.AP[j].ID = CopyBuffer[i].Desc.AP[j].ID;
                }
                ActiveTask.Actions.Data[i].Desc.MC = new TASK_DATA_ITEM[CopyBuffer[i].Desc.MC.Length];
                for (j = 0; j < ActiveTask.Actions.Data[i].Desc.MC.Length; j++)
                {
                    ActiveTask.Actions.Data[i].Desc.MC[j].Checked = CopyBuffer[i].Desc.MC[j].Checked;
                    ActiveTask.Actions.Data[i].Desc.MC[j].CaptionID = CopyBuffer[i].Desc.MC[j].CaptionID;
                    ActiveTask.Actions.Data[i].Desc.MC[j].ID = CopyBuffer[i].Desc.MC[j].ID;
                }
                // Tariff is rebuilt last, matching the order of the first pass.
                ActiveTask.Actions.Data[i].Desc.Tariff = new TASK_DATA_ITEM[CopyBuffer[i].Desc.Tariff.Length];
                for (j = 0; j < ActiveTask.Actions.Data[i].Desc.Tariff.Length; j++)
                {
                    ActiveTask.Actions.Data[i].Desc.Tariff[j].Checked = CopyBuffer[i].Desc.Tariff[j].Checked;
                    ActiveTask.Actions.Data[i].Desc.Tariff[j].CaptionID = CopyBuffer[i].Desc.Tariff[j].CaptionID;
                    ActiveTask.Actions.Data[i].Desc.Tariff[j].ID = CopyBuffer[i].Desc.Tariff[j].ID;
                }

            }
            // DataActionCount now matches the list again.
            ActiveTask.Desc.DataActionCount = ActiveTask.Actions.Data.Length;
            // It always returns true once finished; bad input surfaces as an exception.
            return true;
        }
    }
}
