/*
 * Appends one new configuration action and one new state action to the shared ActiveTask, one
 * method for each kind. Each method first has cMain load the description for a device and action
 * ID, and continues only when that load returns 0. It then copies every existing action of that
 * kind, with all nested arrays, into a temporary array. Next it replaces the task's array with one
 * that is a slot longer and copies the entries back. It fills the last slot from cMain's loaded
 * structures and the caller's caption, queue and path, and updates the task's action count to
 * match the new length.
 */
using System;

using audit;

namespace AdminTools
{
    public partial class cTask
    {
        /// <summary>
        /// Returns true only when cMain.LoadConfigStruct returns 0 and the new entry has been
        /// appended. On a non-zero load result it returns false and leaves
        /// ActiveTask.Actions.Config and ConfigActionCount as they were. DeviceID and ActionID are
        /// used only for the load. Caption, Queue and ActionPath go straight into the new entry.
        /// </summary>
        private static bool AddNewConfigTaskAction(String Caption, uint Queue, int DeviceID, int ActionID, String ActionPath) 
        {
            // The loop indices are reused at several depths. lCE indexes both editors and groups,
            // and lCAS indexes editor items, parameters and value captions, so each loop must
            // finish before the next one reuses its index.
            int lCA = default(int);
            int lCE = default(int);
            int lCAS = default(int);
            int lCAW = default(int);
            TASK_CONFIG_ACTION[] lLC = default(TASK_CONFIG_ACTION[]);
            int lR = 0;
            // Stays false unless the whole append path runs, so any failed load reports false.
            bool functionReturnValue = false;

            // Called before every load, including loads that later fail. Its effect on the shared
            // cMain structures happens whatever the outcome.
            cMain.ConfigStructInit();

            // A return value of 0 means success. Any other value skips the whole body, and the
            // method returns false.
            lR = cMain.LoadConfigStruct(DeviceID, ActionID);
            if (lR == 0)
            {
                // Runs only after a successful load and before the task copy. The new entry is
                // built afterwards from cMain.Config, cMain.ConfigPage and cMain.Editor, so those
                // structures must still hold the loaded description at that point.
                cMain.ResetConfigStruct(0);

                // The snapshot is sized by ConfigActionCount rather than by the array length. The
                // loop below therefore requires Actions.Config to have at least that many
                // elements. With a count of 0 the snapshot is empty and no copy happens.
                lLC = new TASK_CONFIG_ACTION[ActiveTask.Desc.ConfigActionCount];
                // Copies each existing action field by field. Writing into a freshly allocated
                // array slot this way works because the element and its ActionDesc and Desc
                // members are value types.
                for (lCA = 0; lCA < ActiveTask.Desc.ConfigActionCount; lCA++)
                {
                    lLC[lCA].ActionDesc.Caption = ActiveTask.Actions.Config[lCA].ActionDesc.Caption;
                    lLC[lCA].ActionDesc.Queue = ActiveTask.Actions.Config[lCA].ActionDesc.Queue;
                    lLC[lCA].ActionDesc.Path = ActiveTask.Actions.Config[lCA].ActionDesc.Path;

                    // ExecuteType and WaitTimer are kept for existing actions, but the new entry
                    // appended later always gets 0 for both.
                    lLC[lCA].ActionDesc.ExecuteType = ActiveTask.Actions.Config[lCA].ActionDesc.ExecuteType;
                    lLC[lCA].ActionDesc.WaitTimer = ActiveTask.Actions.Config[lCA].ActionDesc.WaitTimer;

                    // Every nested array below is newly allocated at its source length, so the
                    // snapshot shares no arrays with the old action. Each source array must be
                    // non-null, because its Length is read.
                    lLC[lCA].Desc.ID = ActiveTask.Actions.Config[lCA].Desc.ID;
                    //Editor
                    lLC[lCA].Desc.Editor = new cMain.EDITOR[ActiveTask.Actions.Config[lCA].Desc.Editor.Length];
                    // The loop bound is the destination length just set from the source, so the
                    // two arrays always have the same size.
                    for (lCE = 0; lCE < lLC[lCA].Desc.Editor.Length; lCE++)
                    {
                        lLC[lCA].Desc.Editor[lCE].EditorType = ActiveTask.Actions.Config[lCA].Desc.Editor[lCE].EditorType;
                        lLC[lCA].Desc.Editor[lCE].Format = ActiveTask.Actions.Config[lCA].Desc.Editor[lCE].Format;
                        lLC[lCA].Desc.Editor[lCE].MinLimit = ActiveTask.Actions.Config[lCA].Desc.Editor[lCE].MinLimit;
                        lLC[lCA].Desc.Editor[lCE].MaxLimit = ActiveTask.Actions.Config[lCA].Desc.Editor[lCE].MaxLimit;

                        // Editor items are copied as CaptionID and Value pairs, keeping their
                        // order.
                        lLC[lCA].Desc.Editor[lCE].Item = new cMain.EDITOR_ITEM_DESC[ActiveTask.Actions.Config[lCA].Desc.Editor[lCE].Item.Length];
                        for (lCAS = 0; lCAS < lLC[lCA].Desc.Editor[lCE].Item.Length; lCAS++)
                        {
                            lLC[lCA].Desc.Editor[lCE].Item[lCAS].CaptionID = ActiveTask.Actions.Config[lCA].Desc.Editor[lCE].Item[lCAS].CaptionID;
                            lLC[lCA].Desc.Editor[lCE].Item[lCAS].Value = ActiveTask.Actions.Config[lCA].Desc.Editor[lCE].Item[lCAS].Value;
                        }
                    }
                    //Config
                    lLC[lCA].Desc.ActiveGroup = ActiveTask.Actions.Config[lCA].Desc.ActiveGroup;
                    // ValueCount is copied as a plain number. It is not checked against the
                    // lengths of the Value arrays below.
                    lLC[lCA].Desc.ValueCount = ActiveTask.Actions.Config[lCA].Desc.ValueCount;
                    //Config - Group
                    lLC[lCA].Desc.Group = new cTask.TASK_CONFIG_GROUP[ActiveTask.Actions.Config[lCA].Desc.Group.Length];
                    // Each group carries its parameters and a separate ValueCaptionID array, and
                    // both are rebuilt at their own source lengths.
                    for (lCE = 0; lCE < lLC[lCA].Desc.Group.Length; lCE++)
                    {
                        lLC[lCA].Desc.Group[lCE].CaptionID = ActiveTask.Actions.Config[lCA].Desc.Group[lCE].CaptionID;
                        lLC[lCA].Desc.Group[lCE].ParamNumChecked = ActiveTask.Actions.Config[lCA].Desc.Group[lCE].ParamNumChecked;
                        lLC[lCA].Desc.Group[lCE].ParamNum = ActiveTask.Actions.Config[lCA].Desc.Group[lCE].ParamNum;
                        // Parameters are copied at the group's own Parameter length, so groups may
                        // hold different numbers of parameters.
                        lLC[lCA].Desc.Group[lCE].Parameter = new cTask.TASK_CONFIG_PARAM[ActiveTask.Actions.Config[lCA].Desc.Group[lCE].Parameter.Length];
                        //Config - Param
                        for (lCAS = 0; lCAS < lLC[lCA].Desc.Group[lCE].Parameter.Length; lCAS++)
                        {
                            lLC[lCA].Desc.Group[lCE].Parameter[lCAS].CaptionID = ActiveTask.Actions.Config[lCA].Desc.Group[lCE].Parameter[lCAS].CaptionID;
                            lLC[lCA].Desc.Group[lCE].Parameter[lCAS].SubGroup = ActiveTask.Actions.Config[lCA].Desc.Group[lCE].Parameter[lCAS].SubGroup;
                            lLC[lCA].Desc.Group[lCE].Parameter[lCAS].ParamType = ActiveTask.Actions.Config[lCA].Desc.Group[lCE].Parameter[lCAS].ParamType;
                            lLC[lCA].Desc.Group[lCE].Parameter[lCAS].State = ActiveTask.Actions.Config[lCA].Desc.Group[lCE].Parameter[lCAS].State;
                            // The Value array of each parameter is copied element by element as
                            // EditorID and Value, keeping its length.
                            lLC[lCA].Desc.Group[lCE].Parameter[lCAS].Value = new cTask.TASK_CONFIG_VALUE[ActiveTask.Actions.Config[lCA].Desc.Group[lCE].Parameter[lCAS].Value.Length];
                            //Config - Value
                            for (lCAW = 0; lCAW < lLC[lCA].Desc.Group[lCE].Parameter[lCAS].Value.Length; lCAW++)
                            {
                                lLC[lCA].Desc.Group[lCE].Parameter[lCAS].Value[lCAW].EditorID = ActiveTask.Actions.Config[lCA].Desc.Group[lCE].Parameter[lCAS].Value[lCAW].EditorID;
                                lLC[lCA].Desc.Group[lCE].Parameter[lCAS].Value[lCAW].Value = ActiveTask.Actions.Config[lCA].Desc.Group[lCE].Parameter[lCAS].Value[lCAW].Value;
                            }
                        }
                        //Config - Param - Caption
                        lLC[lCA].Desc.Group[lCE].ValueCaptionID = new int[ActiveTask.Actions.Config[lCA].Desc.Group[lCE].ValueCaptionID.Length];
                        // ValueCaptionID is a plain int array, and each element is copied by
                        // index.
                        for (lCAS = 0; lCAS < lLC[lCA].Desc.Group[lCE].ValueCaptionID.Length; lCAS++)
                        {
                            lLC[lCA].Desc.Group[lCE].ValueCaptionID[lCAS] = ActiveTask.Actions.Config[lCA].Desc.Group[lCE].ValueCaptionID[lCAS];
                        }
                    }
                }
                // Replaces the task's array with one extra slot. Example: with a count of 2, the
                // snapshot has 2 entries, the new array has 3, slots 0 and 1 are restored below,
                // and slot 2 receives the new action.
                ActiveTask.Actions.Config = new TASK_CONFIG_ACTION[ActiveTask.Desc.ConfigActionCount + 1];
                // Restores the old entries from the snapshot with the same nested-array rebuild
                // used above, so the final array holds copies of the original data.
                for (lCA = 0; lCA < ActiveTask.Desc.ConfigActionCount; lCA++)
                {
                    ActiveTask.Actions.Config[lCA].ActionDesc.Caption = lLC[lCA].ActionDesc.Caption;
                    ActiveTask.Actions.Config[lCA].ActionDesc.Queue = lLC[lCA].ActionDesc.Queue;
                    ActiveTask.Actions.Config[lCA].ActionDesc.Path = lLC[lCA].ActionDesc.Path;

                    ActiveTask.Actions.Config[lCA].ActionDesc.ExecuteType = lLC[lCA].ActionDesc.ExecuteType;
                    ActiveTask.Actions.Config[lCA].ActionDesc.WaitTimer = lLC[lCA].ActionDesc.WaitTimer;

                    ActiveTask.Actions.Config[lCA].Desc.ID = lLC[lCA].Desc.ID;
                    //Editor
                    ActiveTask.Actions.Config[lCA].Desc.Editor = new cMain.EDITOR[lLC[lCA].Desc.Editor.Length];
                    // Editor arrays are rebuilt again from the snapshot, so each editor keeps its
                    // own Item array.
                    for (lCE = 0; lCE < ActiveTask.Actions.Config[lCA].Desc.Editor.Length; lCE++)
                    {
                        ActiveTask.Actions.Config[lCA].Desc.Editor[lCE].EditorType = lLC[lCA].Desc.Editor[lCE].EditorType;
                        ActiveTask.Actions.Config[lCA].Desc.Editor[lCE].Format = lLC[lCA].Desc.Editor[lCE].Format;
                        ActiveTask.Actions.Config[lCA].Desc.Editor[lCE].MinLimit = lLC[lCA].Desc.Editor[lCE].MinLimit;
                        ActiveTask.Actions.Config[lCA].Desc.Editor[lCE].MaxLimit = lLC[lCA].Desc.Editor[lCE].MaxLimit;

                        ActiveTask.Actions.Config[lCA].Desc.Editor[lCE].Item = new cMain.EDITOR_ITEM_DESC[lLC[lCA].Desc.Editor[lCE].Item.Length];
                        for (lCAS = 0; lCAS < ActiveTask.Actions.Config[lCA].Desc.Editor[lCE].Item.Length; lCAS++)
                        {
                            ActiveTask.Actions.Config[lCA].Desc.Editor[lCE].Item[lCAS].CaptionID = lLC[lCA].Desc.Editor[lCE].Item[lCAS].CaptionID;
                            ActiveTask.Actions.Config[lCA].Desc.Editor[lCE].Item[lCAS].Value = lLC[lCA].Desc.Editor[lCE].Item[lCAS].Value;
                        }
                    }
                    //Config
                    ActiveTask.Actions.Config[lCA].Desc.ActiveGroup = lLC[lCA].Desc.ActiveGroup;
                    ActiveTask.Actions.Config[lCA].Desc.ValueCount = lLC[lCA].Desc.ValueCount;
                    //Config - Group
                    ActiveTask.Actions.Config[lCA].Desc.Group = new cTask.TASK_CONFIG_GROUP[lLC[lCA].Desc.Group.Length];
                    // Groups, parameters, values and value captions are restored at the lengths
                    // the snapshot recorded.
                    for (lCE = 0; lCE < ActiveTask.Actions.Config[lCA].Desc.Group.Length; lCE++)
                    {
                        ActiveTask.Actions.Config[lCA].Desc.Group[lCE].CaptionID = lLC[lCA].Desc.Group[lCE].CaptionID;
                        ActiveTask.Actions.Config[lCA].Desc.Group[lCE].ParamNumChecked = lLC[lCA].Desc.Group[lCE].ParamNumChecked;
                        ActiveTask.Actions.Config[lCA].Desc.Group[lCE].ParamNum = lLC[lCA].Desc.Group[lCE].ParamNum;
                        ActiveTask.Actions.Config[lCA].Desc.Group[lCE].Parameter = new cTask.TASK_CONFIG_PARAM[lLC[lCA].Desc.Group[lCE].Parameter.Length];
                        //Config - Param
                        for (lCAS = 0; lCAS < ActiveTask.Actions.Config[lCA].Desc.Group[lCE].Parameter.Length; lCAS++)
                        {
                            ActiveTask.Actions.Config[lCA].Desc.Group[lCE].Parameter[lCAS].CaptionID = lLC[lCA].Desc.Group[lCE].Parameter[lCAS].CaptionID;
                            ActiveTask.Actions.Config[lCA].Desc.Group[lCE].Parameter[lCAS].SubGroup = lLC[lCA].Desc.Group[lCE].Parameter[lCAS].SubGroup;
                            ActiveTask.Actions.Config[lCA].Desc.Group[lCE].Parameter[lCAS].ParamType = lLC[lCA].Desc.Group[lCE].Parameter[lCAS].ParamType;
                            ActiveTask.Actions.Config[lCA].Desc.Group[lCE].Parameter[lCAS].State = lLC[lCA].Desc.Group[lCE].Parameter[lCAS].State;
                            ActiveTask.Actions.Config[lCA].Desc.Group[lCE].Parameter[lCAS].Value = new cTask.TASK_CONFIG_VALUE[lLC[lCA].Desc.Group[lCE].Parameter[lCAS].Value.Length];
                            //Config - Value
                            for (lCAW = 0; lCAW < ActiveTask.Actions.Config[lCA].Desc.Group[lCE].Parameter[lCAS].Value.Length; lCAW++)
                            {
                                ActiveTask.Actions.Config[lCA].Desc.Group[lCE].Parameter[lCAS].Value[lCAW].EditorID = lLC[lCA].Desc.Group[lCE].Parameter[lCAS].Value[lCAW].EditorID;
                                ActiveTask.Actions.Config[lCA].Desc.Group[lCE].Parameter[lCAS].Value[lCAW].Value = lLC[lCA].Desc.Group[lCE].Parameter[lCAS].Value[lCAW].Value;
                            }
                        }
                        //Config - Param - Caption
                        ActiveTask.Actions.Config[lCA].Desc.Group[lCE].ValueCaptionID = new int[lLC[lCA].Desc.Group[lCE].ValueCaptionID.Length];
                        for (lCAS = 0; lCAS < ActiveTask.Actions.Config[lCA].Desc.Group[lCE].ValueCaptionID.Length; lCAS++)
                        {
                            ActiveTask.Actions.Config[lCA].Desc.Group[lCE].ValueCaptionID[lCAS] = lLC[lCA].Desc.Group[lCE].ValueCaptionID[lCAS];
                        }
                    }
                }

                // The last slot is index Length - 1, which equals the old ConfigActionCount. The
                // caller's caption, queue and path are stored there unchanged.
                ActiveTask.Actions.Config[ActiveTask.Actions.Config.Length - 1].ActionDesc.Caption = Caption;
                ActiveTask.Actions.Config[ActiveTask.Actions.Config.Length - 1].ActionDesc.Queue = Queue;
                ActiveTask.Actions.Config[ActiveTask.Actions.Config.Length - 1].ActionDesc.Path = ActionPath;

                // New entries always start with ExecuteType 0 and WaitTimer 0, whatever existing
                // entries use.
                ActiveTask.Actions.Config[ActiveTask.Actions.Config.Length - 1].ActionDesc.ExecuteType = 0;
                ActiveTask.Actions.Config[ActiveTask.Actions.Config.Length - 1].ActionDesc.WaitTimer = 0;

                // The new entry's ID comes from the loaded cMain.Config, not from the DeviceID or
                // ActionID arguments.
                ActiveTask.Actions.Config[ActiveTask.Actions.Config.Length - 1].Desc.ID = cMain.Config.ID;
                //Editor
                ActiveTask.Actions.Config[ActiveTask.Actions.Config.Length - 1].Desc.Editor = new cMain.EDITOR[cMain.Editor.Length];
                // Editor descriptions are copied from cMain.Editor at its current length,
                // including the Item array of each editor.
                for (lCE = 0; lCE < ActiveTask.Actions.Config[ActiveTask.Actions.Config.Length - 1].Desc.Editor.Length; lCE++)
                {
                    ActiveTask.Actions.Config[ActiveTask.Actions.Config.Length - 1].Desc.Editor[lCE].EditorType = cMain.Editor[lCE].EditorType;
                    ActiveTask.Actions.Config[ActiveTask.Actions.Config.Length - 1].Desc.Editor[lCE].Format = cMain.Editor[lCE].Format;
                    ActiveTask.Actions.Config[ActiveTask.Actions.Config.Length - 1].Desc.Editor[lCE].MinLimit = cMain.Editor[lCE].MinLimit;
                    ActiveTask.Actions.Config[ActiveTask.Actions.Config.Length - 1].Desc.Editor[lCE].MaxLimit = cMain.Editor[lCE].MaxLimit;

                    // cMain.Editor[lCE].Item must be non-null for every editor, because its Length
                    // sizes the copy.
                    ActiveTask.Actions.Config[ActiveTask.Actions.Config.Length - 1].Desc.Editor[lCE].Item = new cMain.EDITOR_ITEM_DESC[cMain.Editor[lCE].Item.Length];
                    for (lCAS = 0; lCAS < ActiveTask.Actions.Config[ActiveTask.Actions.Config.Length - 1].Desc.Editor[lCE].Item.Length; lCAS++)
                    {
                        ActiveTask.Actions.Config[ActiveTask.Actions.Config.Length - 1].Desc.Editor[lCE].Item[lCAS].CaptionID = cMain.Editor[lCE].Item[lCAS].CaptionID;
                        ActiveTask.Actions.Config[ActiveTask.Actions.Config.Length - 1].Desc.Editor[lCE].Item[lCAS].Value = cMain.Editor[lCE].Item[lCAS].Value;
                    }
                }
                //Config
                ActiveTask.Actions.Config[ActiveTask.Actions.Config.Length - 1].Desc.ActiveGroup = cMain.ConfigPage.ActiveGroup;
                // ActiveGroup on the previous line comes from cMain.ConfigPage, while ValueCount
                // comes from cMain.Config. The new entry therefore mixes the loaded description
                // with the current page state.
                ActiveTask.Actions.Config[ActiveTask.Actions.Config.Length - 1].Desc.ValueCount = cMain.Config.ValueCount;
                //Config - Group
                ActiveTask.Actions.Config[ActiveTask.Actions.Config.Length - 1].Desc.Group = new TASK_CONFIG_GROUP[cMain.Config.Group.Length];
                // The number of groups is taken from cMain.Config.Group.Length.
                for (lCE = 0; lCE < ActiveTask.Actions.Config[ActiveTask.Actions.Config.Length - 1].Desc.Group.Length; lCE++)
                {
                    ActiveTask.Actions.Config[ActiveTask.Actions.Config.Length - 1].Desc.Group[lCE].CaptionID = cMain.Config.Group[lCE].CaptionID;
                    // ParamNumChecked and ParamNum are read from cMain.ConfigPage.Group using the
                    // same index as cMain.Config.Group. ConfigPage.Group therefore needs at least
                    // as many elements as Config.Group, or this line throws.
                    ActiveTask.Actions.Config[ActiveTask.Actions.Config.Length - 1].Desc.Group[lCE].ParamNumChecked = cMain.ConfigPage.Group[lCE].ParamNumChecked;
                    ActiveTask.Actions.Config[ActiveTask.Actions.Config.Length - 1].Desc.Group[lCE].ParamNum = cMain.ConfigPage.Group[lCE].ParamNum;
                    // Parameters, their values and the value-caption IDs all come from
                    // cMain.Config, and each array is sized from its own source.
                    ActiveTask.Actions.Config[ActiveTask.Actions.Config.Length - 1].Desc.Group[lCE].Parameter = new cTask.TASK_CONFIG_PARAM[cMain.Config.Group[lCE].Parameter.Length];
                    //Config - Param
                    for (lCAS = 0; lCAS < ActiveTask.Actions.Config[ActiveTask.Actions.Config.Length - 1].Desc.Group[lCE].Parameter.Length; lCAS++)
                    {
                        ActiveTask.Actions.Config[ActiveTask.Actions.Config.Length - 1].Desc.Group[lCE].Parameter[lCAS].CaptionID = cMain.Config.Group[lCE].Parameter[lCAS].CaptionID;
                        ActiveTask.Actions.Config[ActiveTask.Actions.Config.Length - 1].Desc.Group[lCE].Parameter[lCAS].SubGroup = cMain.Config.Group[lCE].Parameter[lCAS].SubGroup;
                        ActiveTask.Actions.Config[ActiveTask.Actions.Config.Length - 1].Desc.Group[lCE].Parameter[lCAS].ParamType = cMain.Config.Group[lCE].Parameter[lCAS].ParamType;
                        ActiveTask.Actions.Config[ActiveTask.Actions.Config.Length - 1].Desc.Group[lCE].Parameter[lCAS].State = cMain.Config.Group[lCE].Parameter[lCAS].State;
                        // Each parameter's Value array mirrors cMain's at its own length, and the
                        // EditorID of each element is copied.
                        ActiveTask.Actions.Config[ActiveTask.Actions.Config.Length - 1].Desc.Group[lCE].Parameter[lCAS].Value = new cTask.TASK_CONFIG_VALUE[cMain.Config.Group[lCE].Parameter[lCAS].Value.Length];
                        //Config - Value
                        for (lCAW = 0; lCAW < ActiveTask.Actions.Config[ActiveTask.Actions.Config.Length - 1].Desc.Group[lCE].Parameter[lCAS].Value.Length; lCAW++)
                        {
                            ActiveTask.Actions.Config[ActiveTask.Actions.Config.Length - 1].Desc.Group[lCE].Parameter[lCAS].Value[lCAW].EditorID = cMain.Config.Group[lCE].Parameter[lCAS].Value[lCAW].EditorID;
                            ActiveTask.Actions.Config[ActiveTask.Actions.Config.Length - 1].Desc.Group[lCE].Parameter[lCAS].Value[lCAW].Value = cMain.Config.Group[lCE].Parameter[lCAS].Value[lCAW].Value;
                        }
                    }
                    //Config - Param - Caption
                    ActiveTask.Actions.Config[ActiveTask.Actions.Config.Length - 1].Desc.Group[lCE].ValueCaptionID = new int[cMain.Config.Group[lCE].ValueCaptionID.Length];
                    // Value-caption IDs are copied one by one into a new int array of the source
                    // length.
                    for (lCAS = 0; lCAS < ActiveTask.Actions.Config[ActiveTask.Actions.Config.Length - 1].Desc.Group[lCE].ValueCaptionID.Length; lCAS++)
                    {
                        ActiveTask.Actions.Config[ActiveTask.Actions.Config.Length - 1].Desc.Group[lCE].ValueCaptionID[lCAS] = cMain.Config.Group[lCE].ValueCaptionID[lCAS];
                    }
                }

                // The count is set from the array length rather than incremented, so after a
                // successful call ConfigActionCount always equals Actions.Config.Length.
                ActiveTask.Desc.ConfigActionCount = ActiveTask.Actions.Config.Length;

                // true is returned only after the array has been replaced and the count updated.
                functionReturnValue = true;
            }

            // Callers can read false as the load failing, with no change made to the task.
            return functionReturnValue;
        }
        /// <summary>
        /// Same flow as the config method, but it works on ActiveTask.Actions.State and
        /// StateActionCount through cMain's state structures. State actions have no editors, no
        /// ValueCount and no value arrays, and each parameter carries only CaptionID, SubGroup and
        /// Checked.
        /// </summary>
        private static bool AddNewStateTaskAction(String Caption, uint Queue, int DeviceID, int ActionID, String ActionPath)
        {
            int lCA = default(int);
            // lCE indexes groups and lCAS indexes parameters, at every stage of the copy.
            int lCE = default(int);
            int lCAS = default(int);
            TASK_STATE_ACTION[] lLC = default(TASK_STATE_ACTION[]);
            int lR = 0;
            bool functionReturnValue = false;

            // Called before the load, whatever the load returns.
            cMain.StateStructInit();

            // A result of 0 is success. Any other value returns false without touching ActiveTask.
            lR = cMain.LoadStateStruct(DeviceID, ActionID);
            if (lR == 0)
            {
                // Runs after a successful load and before the copy. The new entry is later built
                // from cMain.State and cMain.StatePage.
                cMain.ResetStateStruct(0);

                // Sized by StateActionCount, so Actions.State must have at least that many
                // elements. A count of 0 gives an empty snapshot.
                lLC = new TASK_STATE_ACTION[ActiveTask.Desc.StateActionCount];
                for (lCA = 0; lCA < ActiveTask.Desc.StateActionCount; lCA++)
                {
                    lLC[lCA].ActionDesc.Caption = ActiveTask.Actions.State[lCA].ActionDesc.Caption;
                    lLC[lCA].ActionDesc.Queue = ActiveTask.Actions.State[lCA].ActionDesc.Queue;
                    lLC[lCA].ActionDesc.Path = ActiveTask.Actions.State[lCA].ActionDesc.Path;

                    lLC[lCA].ActionDesc.ExecuteType = ActiveTask.Actions.State[lCA].ActionDesc.ExecuteType;
                    lLC[lCA].ActionDesc.WaitTimer = ActiveTask.Actions.State[lCA].ActionDesc.WaitTimer;

                    // ID and ActiveGroup are copied before the groups are rebuilt.
                    lLC[lCA].Desc.ID = ActiveTask.Actions.State[lCA].Desc.ID;
                    //State
                    lLC[lCA].Desc.ActiveGroup = ActiveTask.Actions.State[lCA].Desc.ActiveGroup;
                    // Each Group array is newly allocated at the source length, and every source
                    // Group array must be non-null.
                    lLC[lCA].Desc.Group = new cTask.TASK_STATE_GROUP[ActiveTask.Actions.State[lCA].Desc.Group.Length];
                    //State - Group
                    for (lCE = 0; lCE < lLC[lCA].Desc.Group.Length; lCE++)
                    {
                        lLC[lCA].Desc.Group[lCE].CaptionID = ActiveTask.Actions.State[lCA].Desc.Group[lCE].CaptionID;
                        lLC[lCA].Desc.Group[lCE].ParamNumChecked = ActiveTask.Actions.State[lCA].Desc.Group[lCE].ParamNumChecked;
                        lLC[lCA].Desc.Group[lCE].ParamNum = ActiveTask.Actions.State[lCA].Desc.Group[lCE].ParamNum;
                        // Parameter arrays are rebuilt per group, so groups may hold different
                        // numbers of parameters.
                        lLC[lCA].Desc.Group[lCE].Parameter = new cTask.TASK_STATE_PARAM[ActiveTask.Actions.State[lCA].Desc.Group[lCE].Parameter.Length];
                        //State - Param
                        for (lCAS = 0; lCAS < lLC[lCA].Desc.Group[lCE].Parameter.Length; lCAS++)
                        {
                            lLC[lCA].Desc.Group[lCE].Parameter[lCAS].CaptionID = ActiveTask.Actions.State[lCA].Desc.Group[lCE].Parameter[lCAS].CaptionID;
                            lLC[lCA].Desc.Group[lCE].Parameter[lCAS].SubGroup = ActiveTask.Actions.State[lCA].Desc.Group[lCE].Parameter[lCAS].SubGroup;
                            // Checked is copied as stored, and no other state is derived from it.
                            lLC[lCA].Desc.Group[lCE].Parameter[lCAS].Checked = ActiveTask.Actions.State[lCA].Desc.Group[lCE].Parameter[lCAS].Checked;
                        }
                    }
                }
                // One extra slot is added. Example: a count of 0 gives a one-element array whose
                // only slot becomes the new action.
                ActiveTask.Actions.State = new TASK_STATE_ACTION[ActiveTask.Desc.StateActionCount + 1];
                // Restores the old entries from the snapshot in their original order.
                for (lCA = 0; lCA < ActiveTask.Desc.StateActionCount; lCA++)
                {
                    ActiveTask.Actions.State[lCA].ActionDesc.Caption = lLC[lCA].ActionDesc.Caption;
                    ActiveTask.Actions.State[lCA].ActionDesc.Queue = lLC[lCA].ActionDesc.Queue;
                    ActiveTask.Actions.State[lCA].ActionDesc.Path = lLC[lCA].ActionDesc.Path;

                    ActiveTask.Actions.State[lCA].ActionDesc.ExecuteType = lLC[lCA].ActionDesc.ExecuteType;
                    ActiveTask.Actions.State[lCA].ActionDesc.WaitTimer = lLC[lCA].ActionDesc.WaitTimer;

                    ActiveTask.Actions.State[lCA].Desc.ID = lLC[lCA].Desc.ID;
                    //State
                    ActiveTask.Actions.State[lCA].Desc.ActiveGroup = lLC[lCA].Desc.ActiveGroup;
                    ActiveTask.Actions.State[lCA].Desc.Group = new cTask.TASK_STATE_GROUP[lLC[lCA].Desc.Group.Length];
                    //State - Group
                    for (lCE = 0; lCE < ActiveTask.Actions.State[lCA].Desc.Group.Length; lCE++)
                    {
                        ActiveTask.Actions.State[lCA].Desc.Group[lCE].CaptionID = lLC[lCA].Desc.Group[lCE].CaptionID;
                        ActiveTask.Actions.State[lCA].Desc.Group[lCE].ParamNumChecked = lLC[lCA].Desc.Group[lCE].ParamNumChecked;
                        ActiveTask.Actions.State[lCA].Desc.Group[lCE].ParamNum = lLC[lCA].Desc.Group[lCE].ParamNum;
                        ActiveTask.Actions.State[lCA].Desc.Group[lCE].Parameter = new cTask.TASK_STATE_PARAM[lLC[lCA].Desc.Group[lCE].Parameter.Length];
                        //State - Param
                        for (lCAS = 0; lCAS < ActiveTask.Actions.State[lCA].Desc.Group[lCE].Parameter.Length; lCAS++)
                        {
                            ActiveTask.Actions.State[lCA].Desc.Group[lCE].Parameter[lCAS].CaptionID = lLC[lCA].Desc.Group[lCE].Parameter[lCAS].CaptionID;
                            ActiveTask.Actions.State[lCA].Desc.Group[lCE].Parameter[lCAS].SubGroup = lLC[lCA].Desc.Group[lCE].Parameter[lCAS].SubGroup;
                            ActiveTask.Actions.State[lCA].Desc.Group[lCE].Parameter[lCAS].Checked = lLC[lCA].Desc.Group[lCE].Parameter[lCAS].Checked;
                        }
                    }
                }

                // The new action goes to index Length - 1, which equals the old StateActionCount.
                ActiveTask.Actions.State[ActiveTask.Actions.State.Length - 1].ActionDesc.Caption = Caption;
                ActiveTask.Actions.State[ActiveTask.Actions.State.Length - 1].ActionDesc.Queue = Queue;
                ActiveTask.Actions.State[ActiveTask.Actions.State.Length - 1].ActionDesc.Path = ActionPath;

                // As with config actions, a new state action always starts with ExecuteType 0 and
                // WaitTimer 0.
                ActiveTask.Actions.State[ActiveTask.Actions.State.Length - 1].ActionDesc.ExecuteType = 0;
                ActiveTask.Actions.State[ActiveTask.Actions.State.Length - 1].ActionDesc.WaitTimer = 0;

                // The ID comes from the loaded cMain.State, not from the arguments.
                ActiveTask.Actions.State[ActiveTask.Actions.State.Length - 1].Desc.ID = cMain.State.ID;
                //State
                ActiveTask.Actions.State[ActiveTask.Actions.State.Length - 1].Desc.ActiveGroup = cMain.StatePage.ActiveGroup;
                //State - Group
                ActiveTask.Actions.State[ActiveTask.Actions.State.Length - 1].Desc.Group = new TASK_STATE_GROUP[cMain.State.Group.Length];
                // The number of groups is cMain.State.Group.Length.
                for (lCE = 0; lCE < ActiveTask.Actions.State[ActiveTask.Actions.State.Length - 1].Desc.Group.Length; lCE++)
                {
                    ActiveTask.Actions.State[ActiveTask.Actions.State.Length - 1].Desc.Group[lCE].CaptionID = cMain.State.Group[lCE].CaptionID;
                    // ParamNumChecked and ParamNum come from cMain.StatePage.Group at the same
                    // index, so StatePage.Group needs at least as many elements as State.Group.
                    ActiveTask.Actions.State[ActiveTask.Actions.State.Length - 1].Desc.Group[lCE].ParamNumChecked = cMain.StatePage.Group[lCE].ParamNumChecked;
                    ActiveTask.Actions.State[ActiveTask.Actions.State.Length - 1].Desc.Group[lCE].ParamNum = cMain.StatePage.Group[lCE].ParamNum;
                    // Each group's parameter array is sized from the loaded cMain.State group.
                    ActiveTask.Actions.State[ActiveTask.Actions.State.Length - 1].Desc.Group[lCE].Parameter = new cTask.TASK_STATE_PARAM[cMain.State.Group[lCE].Parameter.Length];
                    //State - Param
                    for (lCAS = 0; lCAS < ActiveTask.Actions.State[ActiveTask.Actions.State.Length - 1].Desc.Group[lCE].Parameter.Length; lCAS++)
                    {
                        ActiveTask.Actions.State[ActiveTask.Actions.State.Length - 1].Desc.Group[lCE].Parameter[lCAS].CaptionID = cMain.State.Group[lCE].Parameter[lCAS].CaptionID;
                        ActiveTask.Actions.State[ActiveTask.Actions.State.Length - 1].Desc.Group[lCE].Parameter[lCAS].SubGroup = cMain.State.Group[lCE].Parameter[lCAS].SubGroup;
                        // Checked is taken from the loaded state parameters as they stand after
                        // the reset call.
                        ActiveTask.Actions.State[ActiveTask.Actions.State.Length - 1].Desc.Group[lCE].Parameter[lCAS].Checked = cMain.State.Group[lCE].Parameter[lCAS].Checked;
                    }
                }

                // The count is set from the new array length, so it always matches the array after
                // a successful call.
                ActiveTask.Desc.StateActionCount = ActiveTask.Actions.State.Length;

                // Success is reported only after the array has been replaced and the count
                // updated.
                functionReturnValue = true;
            }

            // false means the load returned non-zero and the task's state actions were left
            // unchanged.
            return functionReturnValue;
        }
    }
}
