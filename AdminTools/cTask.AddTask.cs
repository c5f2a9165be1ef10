/*
 * Writes the shared static ActiveTask to a line-per-value text file, creates and deletes task
 * files, and appends new actions to ActiveTask. AddNewTask picks a caption and an ID not yet used
 * in Tasks, resets ActiveTask, builds its file path from a hash, saves it with
 * SaveTaskSettingToFile and then calls LoadTaskListFromFiles for the same device type.
 * AddNewTaskAction makes the caption unique across all eight action arrays, uses the current total
 * action count as the new queue number, and dispatches on the action type to a per-kind adder. The
 * two adders shown grow their array by one and rewrite the matching count in ActiveTask.Desc.
 * SaveTaskSettingToFile walks these arrays by Length but gates each section on the Desc counts, so
 * the adders keep each count equal to its array's length.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;

namespace AdminTools
{
    public partial class cTask
    {
        #region File Func
        #region SaveFunc
        /// <summary>
        /// Writes ActiveTask to FilePath as plain text, one value per line, and returns true once
        /// every line is written. It returns false without touching the disk only when DevTypeDesc
        /// or FilePath is the empty string. Exceptions from the writes are not caught, so they
        /// reach the caller after the finally block has run.
        /// </summary>
        public static bool SaveTaskSettingToFile(string DevTypeDesc, string FilePath)
        {
            bool Res = false;
            if (DevTypeDesc == "" || FilePath == "") return Res;
            // The wait cursor stays until the finally block puts back the default, including when
            // a write throws.
            Cursor.Current = Cursors.WaitCursor;
            // The subfolder path is built by plain string concatenation, so TASK_FOLDER must end
            // in a separator for the device-type folder to be created inside it. FilePath is used
            // as given and need not point into that folder.
            Directory.CreateDirectory(cMain.TASK_FOLDER);
            Directory.CreateDirectory(cMain.TASK_FOLDER + DevTypeDesc + "\\");
            FileInfo f = new FileInfo(FilePath);
            // FileInfo.CreateText creates the file or truncates an existing one, so a save always
            // replaces the whole previous content. The writer is opened before the try so that the
            // finally block always has a writer to close.
            StreamWriter wr = f.CreateText();
            try
            {
                // The first line is a header computed by cMain.CreateHashString from the
                // device-type text, not the text itself.
                wr.WriteLine(cMain.CreateHashString(DevTypeDesc));
                // Task-level fields follow in a fixed order. Anything that reads the file must
                // consume lines in exactly this order, because no line carries a label.
                wr.WriteLine(ActiveTask.Desc.ID.ToString());
                wr.WriteLine(ActiveTask.Desc.Caption);
                wr.WriteLine(ActiveTask.Desc.Description);
                wr.WriteLine(ActiveTask.Desc.RequestType.ToString());
                wr.WriteLine(ActiveTask.Desc.Queue.ToString());
                wr.WriteLine(ActiveTask.Desc.Priority.ToString());
                wr.WriteLine(ActiveTask.Desc.StartPoint.ToString());
                wr.WriteLine(ActiveTask.Desc.PeriodType.ToString());
                wr.WriteLine(ActiveTask.Desc.PeriodCount.ToString());
                // The eight action counts are written before any action record, in the same order
                // as the sections below: Session, DT, Info, Command, Config, State, Data, Journal.
                // A reader uses them to know how many records of each kind to expect.
                wr.WriteLine(ActiveTask.Desc.SessionActionCount.ToString());
                wr.WriteLine(ActiveTask.Desc.DTActionCount.ToString());
                wr.WriteLine(ActiveTask.Desc.InfoActionCount.ToString());
                wr.WriteLine(ActiveTask.Desc.CommandActionCount.ToString());
                wr.WriteLine(ActiveTask.Desc.ConfigActionCount.ToString());
                wr.WriteLine(ActiveTask.Desc.StateActionCount.ToString());
                wr.WriteLine(ActiveTask.Desc.DataActionCount.ToString());
                wr.WriteLine(ActiveTask.Desc.JournalActionCount.ToString());

                // Each section is skipped when its count is zero, but when it is written the loop
                // runs over the array's Length. So a count that disagrees with its array's length
                // makes the file inconsistent with its own header.
                if (ActiveTask.Desc.SessionActionCount > 0)
                    for (int i = 0; i < ActiveTask.Actions.Session.Length; i++)
                    {
                        // Every action record of every kind opens with the same five ActionDesc
                        // lines: Caption, Queue, Path, ExecuteType and WaitTimer. The
                        // kind-specific lines come after them.
                        wr.WriteLine(ActiveTask.Actions.Session[i].ActionDesc.Caption);
                        wr.WriteLine(ActiveTask.Actions.Session[i].ActionDesc.Queue.ToString());
                        wr.WriteLine(ActiveTask.Actions.Session[i].ActionDesc.Path);
                        wr.WriteLine(ActiveTask.Actions.Session[i].ActionDesc.ExecuteType.ToString());
                        wr.WriteLine(ActiveTask.Actions.Session[i].ActionDesc.WaitTimer.ToString());
                        // Session records then add four lines: user type, name, password and
                        // timeout. That gives nine lines per session action.
                        wr.WriteLine(ActiveTask.Actions.Session[i].Desc.UserType.ToString());
                        wr.WriteLine(ActiveTask.Actions.Session[i].Desc.UserName);
                        wr.WriteLine(ActiveTask.Actions.Session[i].Desc.UserPass);
                        wr.WriteLine(ActiveTask.Actions.Session[i].Desc.TimeOut.ToString());
                    }
                if (ActiveTask.Desc.DTActionCount > 0)
                    for (int i = 0; i < ActiveTask.Actions.DT.Length; i++)
                    {
                        wr.WriteLine(ActiveTask.Actions.DT[i].ActionDesc.Caption);
                        wr.WriteLine(ActiveTask.Actions.DT[i].ActionDesc.Queue.ToString());
                        wr.WriteLine(ActiveTask.Actions.DT[i].ActionDesc.Path);
                        wr.WriteLine(ActiveTask.Actions.DT[i].ActionDesc.ExecuteType.ToString());
                        wr.WriteLine(ActiveTask.Actions.DT[i].ActionDesc.WaitTimer.ToString());
                    }
                if (ActiveTask.Desc.InfoActionCount > 0)
                    for (int i = 0; i < ActiveTask.Actions.Info.Length; i++)
                    {
                        wr.WriteLine(ActiveTask.Actions.Info[i].ActionDesc.Caption);
                        wr.WriteLine(ActiveTask.Actions.Info[i].ActionDesc.Queue.ToString());
                        wr.WriteLine(ActiveTask.Actions.Info[i].ActionDesc.Path);
                        wr.WriteLine(ActiveTask.Actions.Info[i].ActionDesc.ExecuteType.ToString());
                        wr.WriteLine(ActiveTask.Actions.Info[i].ActionDesc.WaitTimer.ToString());
                        // Info records add the number flag and the number string, then a
                        // length-prefixed item list.
                        wr.WriteLine(ActiveTask.Actions.Info[i].Desc.NumberCheck.ToString());
                        wr.WriteLine(ActiveTask.Actions.Info[i].Desc.NumberStr);
                        // Nested arrays are always written as their length followed by their
                        // elements, so a reader can size them before reading. For example, an Info
                        // action with 2 items writes "2" followed by CaptionID, State, CaptionID,
                        // State, which is 5 lines.
                        wr.WriteLine(ActiveTask.Actions.Info[i].Desc.Items.Length.ToString());
                        for (int j = 0; j < ActiveTask.Actions.Info[i].Desc.Items.Length; j++)
                        {
                            wr.WriteLine(ActiveTask.Actions.Info[i].Desc.Items[j].CaptionID.ToString());
                            wr.WriteLine(ActiveTask.Actions.Info[i].Desc.Items[j].State.ToString());
                        }

                    }
                if (ActiveTask.Desc.CommandActionCount > 0)
                    for (int i = 0; i < ActiveTask.Actions.Command.Length; i++)
                    {
                        wr.WriteLine(ActiveTask.Actions.Command[i].ActionDesc.Caption);
                        wr.WriteLine(ActiveTask.Actions.Command[i].ActionDesc.Queue.ToString());
                        wr.WriteLine(ActiveTask.Actions.Command[i].ActionDesc.Path);
                        wr.WriteLine(ActiveTask.Actions.Command[i].ActionDesc.ExecuteType.ToString());
                        wr.WriteLine(ActiveTask.Actions.Command[i].ActionDesc.WaitTimer.ToString());
                        wr.WriteLine(ActiveTask.Actions.Command[i].Desc.ID.ToString());
                        // Command records add their ID, then a length-prefixed editor list. Each
                        // editor carries its own length-prefixed item list. For example, 1 editor
                        // with 3 items writes "1", four editor lines, "3", and then six item
                        // lines.
                        wr.WriteLine(ActiveTask.Actions.Command[i].Desc.Editor.Length.ToString());
                        for (int j = 0; j < ActiveTask.Actions.Command[i].Desc.Editor.Length; j++)
                        {
                            wr.WriteLine(ActiveTask.Actions.Command[i].Desc.Editor[j].EditorType.ToString());
                            wr.WriteLine(ActiveTask.Actions.Command[i].Desc.Editor[j].Format);
                            wr.WriteLine(ActiveTask.Actions.Command[i].Desc.Editor[j].MinLimit);
                            wr.WriteLine(ActiveTask.Actions.Command[i].Desc.Editor[j].MaxLimit);
                            wr.WriteLine(ActiveTask.Actions.Command[i].Desc.Editor[j].Item.Length.ToString());
                            for (int p = 0; p < ActiveTask.Actions.Command[i].Desc.Editor[j].Item.Length; p++)
                            {
                                wr.WriteLine(ActiveTask.Actions.Command[i].Desc.Editor[j].Item[p].CaptionID.ToString());
                                wr.WriteLine(ActiveTask.Actions.Command[i].Desc.Editor[j].Item[p].Value);
                            }
                        }
                        // After the editors comes a length-prefixed list of value triples:
                        // CaptionID, EditorID and Value.
                        wr.WriteLine(ActiveTask.Actions.Command[i].Desc.Value.Length.ToString());
                        for (int j = 0; j < ActiveTask.Actions.Command[i].Desc.Value.Length; j++)
                        {
                            wr.WriteLine(ActiveTask.Actions.Command[i].Desc.Value[j].CaptionID.ToString());
                            wr.WriteLine(ActiveTask.Actions.Command[i].Desc.Value[j].EditorID.ToString());
                            wr.WriteLine(ActiveTask.Actions.Command[i].Desc.Value[j].Value);
                        }
                    }
                if (ActiveTask.Desc.ConfigActionCount > 0)
                    for (int i = 0; i < ActiveTask.Actions.Config.Length; i++)
                    {
                        wr.WriteLine(ActiveTask.Actions.Config[i].ActionDesc.Caption);
                        wr.WriteLine(ActiveTask.Actions.Config[i].ActionDesc.Queue.ToString());
                        wr.WriteLine(ActiveTask.Actions.Config[i].ActionDesc.Path);
                        wr.WriteLine(ActiveTask.Actions.Config[i].ActionDesc.ExecuteType.ToString());
                        wr.WriteLine(ActiveTask.Actions.Config[i].ActionDesc.WaitTimer.ToString());
                        wr.WriteLine(ActiveTask.Actions.Config[i].Desc.ID.ToString());
                        // Config records write the same editor block layout as Command records, so
                        // code shared between the two formats has to stay in step.
                        wr.WriteLine(ActiveTask.Actions.Config[i].Desc.Editor.Length.ToString());
                        for (int j = 0; j < ActiveTask.Actions.Config[i].Desc.Editor.Length; j++)
                        {
                            wr.WriteLine(ActiveTask.Actions.Config[i].Desc.Editor[j].EditorType.ToString());
                            wr.WriteLine(ActiveTask.Actions.Config[i].Desc.Editor[j].Format);
                            wr.WriteLine(ActiveTask.Actions.Config[i].Desc.Editor[j].MinLimit);
                            wr.WriteLine(ActiveTask.Actions.Config[i].Desc.Editor[j].MaxLimit);
                            wr.WriteLine(ActiveTask.Actions.Config[i].Desc.Editor[j].Item.Length.ToString());
                            for (int p = 0; p < ActiveTask.Actions.Config[i].Desc.Editor[j].Item.Length; p++)
                            {
                                wr.WriteLine(ActiveTask.Actions.Config[i].Desc.Editor[j].Item[p].CaptionID.ToString());
                                wr.WriteLine(ActiveTask.Actions.Config[i].Desc.Editor[j].Item[p].Value);
                            }
                        }
                        // After the editors, Config writes ActiveGroup and ValueCount, then the
                        // group list. This is the deepest nesting in the file: groups, then
                        // parameters, then each parameter's values.
                        wr.WriteLine(ActiveTask.Actions.Config[i].Desc.ActiveGroup.ToString());
                        wr.WriteLine(ActiveTask.Actions.Config[i].Desc.ValueCount.ToString());
                        wr.WriteLine(ActiveTask.Actions.Config[i].Desc.Group.Length.ToString());
                        for (int j = 0; j < ActiveTask.Actions.Config[i].Desc.Group.Length; j++)
                        {
                            wr.WriteLine(ActiveTask.Actions.Config[i].Desc.Group[j].CaptionID.ToString());
                            wr.WriteLine(ActiveTask.Actions.Config[i].Desc.Group[j].ParamNumChecked.ToString());
                            wr.WriteLine(ActiveTask.Actions.Config[i].Desc.Group[j].ParamNum);
                            // Each parameter writes four lines (CaptionID, SubGroup, ParamType,
                            // State), then its own length-prefixed list of EditorID and Value
                            // pairs.
                            wr.WriteLine(ActiveTask.Actions.Config[i].Desc.Group[j].Parameter.Length.ToString());
                            for (int p = 0; p < ActiveTask.Actions.Config[i].Desc.Group[j].Parameter.Length; p++)
                            {
                                wr.WriteLine(ActiveTask.Actions.Config[i].Desc.Group[j].Parameter[p].CaptionID.ToString());
                                wr.WriteLine(ActiveTask.Actions.Config[i].Desc.Group[j].Parameter[p].SubGroup.ToString());
                                wr.WriteLine(ActiveTask.Actions.Config[i].Desc.Group[j].Parameter[p].ParamType.ToString());
                                wr.WriteLine(ActiveTask.Actions.Config[i].Desc.Group[j].Parameter[p].State.ToString());
                                wr.WriteLine(ActiveTask.Actions.Config[i].Desc.Group[j].Parameter[p].Value.Length.ToString());
                                for (int q = 0; q < ActiveTask.Actions.Config[i].Desc.Group[j].Parameter[p].Value.Length; q++)
                                {
                                    wr.WriteLine(ActiveTask.Actions.Config[i].Desc.Group[j].Parameter[p].Value[q].EditorID.ToString());
                                    wr.WriteLine(ActiveTask.Actions.Config[i].Desc.Group[j].Parameter[p].Value[q].Value);
                                }
                            }
                            // Each group ends with a length-prefixed list of value caption IDs,
                            // written after all of that group's parameters.
                            wr.WriteLine(ActiveTask.Actions.Config[i].Desc.Group[j].ValueCaptionID.Length.ToString());
                            for (int p = 0; p < ActiveTask.Actions.Config[i].Desc.Group[j].ValueCaptionID.Length; p++)
                            {
                                wr.WriteLine(ActiveTask.Actions.Config[i].Desc.Group[j].ValueCaptionID[p].ToString());
                            }
                        }

                    }
                // State records use a group layout similar to Config's, but each parameter has
                // only CaptionID, SubGroup and Checked. There is no ValueCount, editor block or
                // value caption list.
                if (ActiveTask.Desc.StateActionCount > 0)
                    for (int i = 0; i < ActiveTask.Actions.State.Length; i++)
                    {
                        wr.WriteLine(ActiveTask.Actions.State[i].ActionDesc.Caption);
                        wr.WriteLine(ActiveTask.Actions.State[i].ActionDesc.Queue.ToString());
                        wr.WriteLine(ActiveTask.Actions.State[i].ActionDesc.Path);
                        wr.WriteLine(ActiveTask.Actions.State[i].ActionDesc.ExecuteType.ToString());
                        wr.WriteLine(ActiveTask.Actions.State[i].ActionDesc.WaitTimer.ToString());
                        wr.WriteLine(ActiveTask.Actions.State[i].Desc.ID.ToString());
                        wr.WriteLine(ActiveTask.Actions.State[i].Desc.ActiveGroup.ToString());
                        wr.WriteLine(ActiveTask.Actions.State[i].Desc.Group.Length.ToString());
                        for (int j = 0; j < ActiveTask.Actions.State[i].Desc.Group.Length; j++)
                        {
                            wr.WriteLine(ActiveTask.Actions.State[i].Desc.Group[j].CaptionID.ToString());
                            wr.WriteLine(ActiveTask.Actions.State[i].Desc.Group[j].ParamNumChecked.ToString());
                            wr.WriteLine(ActiveTask.Actions.State[i].Desc.Group[j].ParamNum);
                            wr.WriteLine(ActiveTask.Actions.State[i].Desc.Group[j].Parameter.Length.ToString());
                            for (int p = 0; p < ActiveTask.Actions.State[i].Desc.Group[j].Parameter.Length; p++)
                            {
                                wr.WriteLine(ActiveTask.Actions.State[i].Desc.Group[j].Parameter[p].CaptionID.ToString());
                                wr.WriteLine(ActiveTask.Actions.State[i].Desc.Group[j].Parameter[p].SubGroup.ToString());
                                wr.WriteLine(ActiveTask.Actions.State[i].Desc.Group[j].Parameter[p].Checked.ToString());
                            }
                        }

                    }
                if (ActiveTask.Desc.DataActionCount > 0)
                    for (int i = 0; i < ActiveTask.Actions.Data.Length; i++)
                    {
                        wr.WriteLine(ActiveTask.Actions.Data[i].ActionDesc.Caption);
                        wr.WriteLine(ActiveTask.Actions.Data[i].ActionDesc.Queue.ToString());
                        wr.WriteLine(ActiveTask.Actions.Data[i].ActionDesc.Path);
                        wr.WriteLine(ActiveTask.Actions.Data[i].ActionDesc.ExecuteType.ToString());
                        wr.WriteLine(ActiveTask.Actions.Data[i].ActionDesc.WaitTimer.ToString());
                        // Data records add eight scalar lines: ID, type flags, value type, two
                        // period settings and execute setting. Three length-prefixed lists (AP, MC
                        // and Tariff) follow, each element being a Checked, CaptionID, ID triple.
                        wr.WriteLine(ActiveTask.Actions.Data[i].Desc.ID.ToString());
                        wr.WriteLine(ActiveTask.Actions.Data[i].Desc.FixedTypes.ToString());
                        wr.WriteLine(ActiveTask.Actions.Data[i].Desc.ValType.ToString());
                        wr.WriteLine(ActiveTask.Actions.Data[i].Desc.PeriodType.ToString());
                        wr.WriteLine(ActiveTask.Actions.Data[i].Desc.PeriodCount.ToString());
                        wr.WriteLine(ActiveTask.Actions.Data[i].Desc.DeepPeriodType.ToString());
                        wr.WriteLine(ActiveTask.Actions.Data[i].Desc.DeepPeriodCount.ToString());
                        wr.WriteLine(ActiveTask.Actions.Data[i].Desc.ExecuteSetting.ToString());
                        wr.WriteLine(ActiveTask.Actions.Data[i].Desc.AP.Length.ToString());
                        for (int j = 0; j < ActiveTask.Actions.Data[i].Desc.AP.Length; j++)
                        {
                            wr.WriteLine(ActiveTask.Actions.Data[i].Desc.AP[j].Checked.ToString());
                            wr.WriteLine(ActiveTask.Actions.Data[i].Desc.AP[j].CaptionID.ToString());
                            wr.WriteLine(ActiveTask.Actions.Data[i].Desc.AP[j].ID.ToString());
                        }
                        wr.WriteLine(ActiveTask.Actions.Data[i].Desc.MC.Length.ToString());
                        for (int j = 0; j < ActiveTask.Actions.Data[i].Desc.MC.Length; j++)
                        {
                            wr.WriteLine(ActiveTask.Actions.Data[i].Desc.MC[j].Checked.ToString());
                            wr.WriteLine(ActiveTask.Actions.Data[i].Desc.MC[j].CaptionID.ToString());
                            wr.WriteLine(ActiveTask.Actions.Data[i].Desc.MC[j].ID.ToString());
                        }
                        wr.WriteLine(ActiveTask.Actions.Data[i].Desc.Tariff.Length.ToString());
                        for (int j = 0; j < ActiveTask.Actions.Data[i].Desc.Tariff.Length; j++)
                        {
                            wr.WriteLine(ActiveTask.Actions.Data[i].Desc.Tariff[j].Checked.ToString());
                            wr.WriteLine(ActiveTask.Actions.Data[i].Desc.Tariff[j].CaptionID.ToString());
                            wr.WriteLine(ActiveTask.Actions.Data[i].Desc.Tariff[j].ID.ToString());
                        }
                    }
                if (ActiveTask.Desc.JournalActionCount > 0)
                    for (int i = 0; i < ActiveTask.Actions.Journal.Length; i++)
                    {
                        wr.WriteLine(ActiveTask.Actions.Journal[i].ActionDesc.Caption);
                        wr.WriteLine(ActiveTask.Actions.Journal[i].ActionDesc.Queue.ToString());
                        wr.WriteLine(ActiveTask.Actions.Journal[i].ActionDesc.Path);
                        wr.WriteLine(ActiveTask.Actions.Journal[i].ActionDesc.ExecuteType.ToString());
                        wr.WriteLine(ActiveTask.Actions.Journal[i].ActionDesc.WaitTimer.ToString());
                        // Journal records add the ID and the deep-period pair, then a
                        // length-prefixed Source list of Checked, CaptionID, ID triples.
                        wr.WriteLine(ActiveTask.Actions.Journal[i].Desc.ID.ToString());
                        wr.WriteLine(ActiveTask.Actions.Journal[i].Desc.DeepPeriodType.ToString());
                        wr.WriteLine(ActiveTask.Actions.Journal[i].Desc.DeepPeriodCount.ToString());
                        wr.WriteLine(ActiveTask.Actions.Journal[i].Desc.Source.Length.ToString());
                        for (int j = 0; j < ActiveTask.Actions.Journal[i].Desc.Source.Length; j++)
                        {
                            wr.WriteLine(ActiveTask.Actions.Journal[i].Desc.Source[j].Checked.ToString());
                            wr.WriteLine(ActiveTask.Actions.Journal[i].Desc.Source[j].CaptionID.ToString());
                            wr.WriteLine(ActiveTask.Actions.Journal[i].Desc.Source[j].ID.ToString());
                        }

                    }
                // This line is reached only if no write threw, so true means the whole structure
                // reached the writer.
                Res = true;
            }
            finally
            {
                // Closing the writer flushes the buffered lines to disk. Because this runs in
                // finally, the file handle is released and the cursor restored even when a write
                // fails midway, which can leave a truncated file behind.
                wr.Close();
                Cursor.Current = Cursors.Default;
            }
            return Res;
        }
        #endregion

        #region Find Func
        /// <summary>
        /// Linear scan of Tasks for an exact caption match. String == is ordinal and
        /// case-sensitive, so "Task" and "task" count as different captions. An empty Tasks array
        /// yields false.
        /// </summary>
        private static bool FindCaptionInTaskList(string SearchCaption)
        {
            bool Res = false;
            for (int i = 0; i < Tasks.Length; i++)
            {
                if (Tasks[i].Caption == SearchCaption)
                {
                    Res = true;
                    break;
                }
            }
            return Res;
        }
        /// <summary>
        /// Same linear scan as FindCaptionInTaskList, but it matches on the task ID. AddNewTask
        /// uses it to find the lowest free ID.
        /// </summary>
        private static bool FindIDInTaskList(int SearchID)
        {
            bool Res = false;
            for (int i = 0; i < Tasks.Length; i++)
            {
                if (Tasks[i].ID == SearchID)
                {
                    Res = true;
                    break;
                }
            }
            return Res;
        }
        /// <summary>
        /// Reports whether any action of any kind in ActiveTask already uses SearchCaption, with
        /// the same exact ordinal comparison. The !Res term in each loop condition stops the
        /// current loop on the first hit and makes every later loop exit at once. All eight arrays
        /// must be non-null; empty ones are fine.
        /// </summary>
        public static bool FindCaptionInTaskActionList(string SearchCaption)
        {
            bool Res = false;
            for (int i = 0; i < ActiveTask.Actions.Session.Length && !Res; i++)
            {
                if (ActiveTask.Actions.Session[i].ActionDesc.Caption == SearchCaption)
                {
                    Res = true;
                }
            }
            for (int i = 0; i < ActiveTask.Actions.DT.Length && !Res; i++)
            {
                if (ActiveTask.Actions.DT[i].ActionDesc.Caption == SearchCaption)
                {
                    Res = true;
                }
            }
            for (int i = 0; i < ActiveTask.Actions.Info.Length && !Res; i++)
            {
                if (ActiveTask.Actions.Info[i].ActionDesc.Caption == SearchCaption)
                {
                    Res = true;
                }
            }
            for (int i = 0; i < ActiveTask.Actions.Command.Length && !Res; i++)
            {
                if (ActiveTask.Actions.Command[i].ActionDesc.Caption == SearchCaption)
                {
                    Res = true;
                }
            }
            for (int i = 0; i < ActiveTask.Actions.Config.Length && !Res; i++)
            {
                if (ActiveTask.Actions.Config[i].ActionDesc.Caption == SearchCaption)
                {
                    Res = true;
                }
            }
            for (int i = 0; i < ActiveTask.Actions.State.Length && !Res; i++)
            {
                if (ActiveTask.Actions.State[i].ActionDesc.Caption == SearchCaption)
                {
                    Res = true;
                }
            }
            for (int i = 0; i < ActiveTask.Actions.Data.Length && !Res; i++)
            {
                if (ActiveTask.Actions.Data[i].ActionDesc.Caption == SearchCaption)
                {
                    Res = true;
                }
            }
            for (int i = 0; i < ActiveTask.Actions.Journal.Length && !Res; i++)
            {
                if (ActiveTask.Actions.Journal[i].ActionDesc.Caption == SearchCaption)
                {
                    Res = true;
                }
            }

            return Res;
        }

        #endregion

        #region Add Task

        /// <summary>
        /// Creates a task with a unique caption and the lowest free ID, makes it the active task
        /// and writes it to disk. It returns true whatever SaveTaskSettingToFile returns. An
        /// exception from the save propagates before the list is reloaded.
        /// </summary>
        public static bool AddNewTask(string DevTypeDesc, string Caption)
        {
            string BaseCaption = Caption;
            uint NewTaskID;
            string TaskFileName;

            // Suffixes start at 2. If "Read" and "Read (2)" already exist, the loop tries "Read",
            // then "Read (2)", then "Read (3)" and keeps "Read (3)". Each candidate is built from
            // BaseCaption, so suffixes never stack up like "Read (2) (3)".
            int Index = 1;
            while (true)
            {
                if (!FindCaptionInTaskList(Caption)) break;
                Index++;
                Caption = BaseCaption + " (" + Index.ToString() + ")";
            }
            // Finds the smallest positive ID not in Tasks, so gaps are reused. For example, with
            // IDs 1, 2 and 4 in use, the new task gets 3. ID 0 is never chosen.
            Index = 1;
            while (true)
            {
                if (!FindIDInTaskList(Index)) break;
                Index++;
            }
            NewTaskID = (uint)Index;

            // The reset runs before the new fields are set, so any unsaved edits in ActiveTask are
            // discarded and the new task starts from the reset state with no carried-over actions.
            ResetActiveTaskSetting();
            // The file name is a hash of the device type, an underscore and the ID, with ".tks"
            // appended and placed in the device-type subfolder. The same device type and ID
            // therefore always map to the same file, and a save overwrites it.
            TaskFileName = cMain.CreateHashString(DevTypeDesc + "_" + NewTaskID.ToString());
            ActiveTask.Desc.FileName = cMain.TASK_FOLDER + DevTypeDesc + "\\" + TaskFileName + ".tks";
            ActiveTask.Desc.ID = NewTaskID;
            ActiveTask.Desc.Caption = Caption;

            // The save must come before the reload so that the new file is on disk when
            // LoadTaskListFromFiles runs for this device type.
            SaveTaskSettingToFile(DevTypeDesc, ActiveTask.Desc.FileName);
            LoadTaskListFromFiles(DevTypeDesc);
            return true;
        }

        /// <summary>
        /// Deletes only the file at FilePath. It returns false when no file exists there and does
        /// not touch Tasks or ActiveTask, so callers refresh any list themselves.
        /// </summary>
        public static bool DeleteTask(string FilePath)
        {
            if (File.Exists(FilePath))
            {
                File.Delete(FilePath);
                return true;
            }
            return false;
        }


        #endregion

        #region New VMR-main
        #region Add Action

        /// <summary>
        /// Adds one action of the given type to ActiveTask under a caption unique across all action
        /// kinds, and returns the adder's result. An ActionType matching no case leaves Res false
        /// and adds nothing. DeviceID and ActionID are forwarded only to the adders whose kinds
        /// take them.
        /// </summary>
        public static bool AddNewTaskAction(string Caption, byte ActionType, int DeviceID, int ActionID, string ActionPath)
        {
            uint NewActionQueue;

            string BaseCaption = Caption;
            bool Res = false;
            Cursor.Current = Cursors.WaitCursor;

            // Suffixing works as in AddNewTask: "Sync", then "Sync (2)", then "Sync (3)", each
            // built from BaseCaption.
            int Index = 1;
            while (true)
            {
                if (!FindCaptionInTaskActionList(Caption)) break;
                Index++;
                Caption = BaseCaption + " (" + Index.ToString() + ")";
            }

            // The new action's queue number is the total number of existing actions across all
            // kinds, so numbering starts at 0. For example, with 2 session actions and 1 DT action
            // the new action gets queue 3. Removing an action elsewhere without renumbering could
            // produce a duplicate queue value here.
            NewActionQueue = (uint)(ActiveTask.Desc.SessionActionCount + ActiveTask.Desc.DTActionCount
                                + ActiveTask.Desc.InfoActionCount + ActiveTask.Desc.CommandActionCount
                                + ActiveTask.Desc.ConfigActionCount + ActiveTask.Desc.StateActionCount
                                + ActiveTask.Desc.DataActionCount + ActiveTask.Desc.JournalActionCount);

            // Each case casts the ACTION_TYPES member to byte to compare it with the ActionType
            // parameter. An action is appended to the array for its kind, not in queue order.
            switch (ActionType)
            {
                case (byte)(ACTION_TYPES.ConnectToDevice):
                    Res = AddNewSessionTaskAction(Caption, NewActionQueue, ActionPath);
                    break;
                case (byte)(ACTION_TYPES.DeviceTime):
                    Res = AddNewDTTaskAction(Caption, NewActionQueue, ActionPath);
                    break;
                case (byte)(ACTION_TYPES.DeviceInformation):
                    Res = AddNewInfoTaskAction(Caption, NewActionQueue, DeviceID, ActionPath);
                    break;
                case (byte)(ACTION_TYPES.SandingCommand):
                    Res = AddNewCommandTaskAction(Caption, NewActionQueue, DeviceID, ActionID, ActionPath);
                    break;
                case (byte)(ACTION_TYPES.ReadDeviceConfiguration):
                    Res = AddNewConfigTaskAction(Caption, NewActionQueue, DeviceID, ActionID, ActionPath);
                    break;
                case (byte)(ACTION_TYPES.ReadDevicesStates):
                    Res = AddNewStateTaskAction(Caption, NewActionQueue, DeviceID, ActionID, ActionPath);
                    break;
                case (byte)(ACTION_TYPES.ReadMonitoringData):
                    Res = AddNewDataTaskAction(Caption, NewActionQueue, DeviceID, ActionID, ActionPath);
                    break;
                case (byte)(ACTION_TYPES.ReadJournalData):
                    Res = AddNewJournalTaskAction(Caption, NewActionQueue, DeviceID, ActionID, ActionPath);
                    break;
            }
            // Placed after the switch so that the cursor is restored for every action type,
            // including one that matched no case.
            Cursor.Current = Cursors.Default;
            return Res;
        }
        /// <summary>
        /// Grows ActiveTask.Actions.Session by one and fills the new last slot with defaults, then
        /// makes SessionActionCount equal the new length. It requires the current array to hold at
        /// least SessionActionCount elements, because it copies that many.
        /// </summary>
        private static bool AddNewSessionTaskAction(string Caption, uint Queue, string ActionPath)
        {
            #region Session
            int i;
            TASK_SESSION_ACTION[] PrevAction;
            // The temporary copy is sized by the stored count, not by the array's Length, so the
            // count is what decides how many existing actions survive the resize.
            PrevAction = new TASK_SESSION_ACTION[ActiveTask.Desc.SessionActionCount];
            for (i = 0; i < ActiveTask.Desc.SessionActionCount; i++)
            {
                PrevAction[i].ActionDesc.Caption = ActiveTask.Actions.Session[i].ActionDesc.Caption;
                PrevAction[i].ActionDesc.Queue = ActiveTask.Actions.Session[i].ActionDesc.Queue;
                PrevAction[i].ActionDesc.Path = ActiveTask.Actions.Session[i].ActionDesc.Path;
                PrevAction[i].ActionDesc.ExecuteType = ActiveTask.Actions.Session[i].ActionDesc.ExecuteType;
                PrevAction[i].ActionDesc.WaitTimer = ActiveTask.Actions.Session[i].ActionDesc.WaitTimer;
                PrevAction[i].Desc.UserType = ActiveTask.Actions.Session[i].Desc.UserType;
                PrevAction[i].Desc.UserName = ActiveTask.Actions.Session[i].Desc.UserName;
                PrevAction[i].Desc.UserPass = ActiveTask.Actions.Session[i].Desc.UserPass;
                PrevAction[i].Desc.TimeOut = ActiveTask.Actions.Session[i].Desc.TimeOut;
            }
            // The new array has one extra slot. The loop below copies the saved entries back field
            // by field, and the last index is left for the new action.
            ActiveTask.Actions.Session = new TASK_SESSION_ACTION[ActiveTask.Desc.SessionActionCount + 1];
            for (i = 0; i < ActiveTask.Desc.SessionActionCount; i++)
            {
                ActiveTask.Actions.Session[i].ActionDesc.Caption = PrevAction[i].ActionDesc.Caption;
                ActiveTask.Actions.Session[i].ActionDesc.Queue = PrevAction[i].ActionDesc.Queue;
                ActiveTask.Actions.Session[i].ActionDesc.Path = PrevAction[i].ActionDesc.Path;
                ActiveTask.Actions.Session[i].ActionDesc.ExecuteType = PrevAction[i].ActionDesc.ExecuteType;
                ActiveTask.Actions.Session[i].ActionDesc.WaitTimer = PrevAction[i].ActionDesc.WaitTimer;
                ActiveTask.Actions.Session[i].Desc.UserType = PrevAction[i].Desc.UserType;
                ActiveTask.Actions.Session[i].Desc.UserName = PrevAction[i].Desc.UserName;
                ActiveTask.Actions.Session[i].Desc.UserPass = PrevAction[i].Desc.UserPass;
                ActiveTask.Actions.Session[i].Desc.TimeOut = PrevAction[i].Desc.TimeOut;
            }
            ActiveTask.Actions.Session[ActiveTask.Actions.Session.Length - 1].ActionDesc.Caption = Caption;
            ActiveTask.Actions.Session[ActiveTask.Actions.Session.Length - 1].ActionDesc.Queue = Queue;
            ActiveTask.Actions.Session[ActiveTask.Actions.Session.Length - 1].ActionDesc.Path = ActionPath;
            // New session actions start with ExecuteType 0, WaitTimer 0, the current user's type
            // from cMain.User, empty credentials and a timeout of 100.
            ActiveTask.Actions.Session[ActiveTask.Actions.Session.Length - 1].ActionDesc.ExecuteType = (byte)(0);
            ActiveTask.Actions.Session[ActiveTask.Actions.Session.Length - 1].ActionDesc.WaitTimer = 0;
            ActiveTask.Actions.Session[ActiveTask.Actions.Session.Length - 1].Desc.UserType = cMain.User.Type;
            ActiveTask.Actions.Session[ActiveTask.Actions.Session.Length - 1].Desc.UserName = "";
            ActiveTask.Actions.Session[ActiveTask.Actions.Session.Length - 1].Desc.UserPass = "";
            ActiveTask.Actions.Session[ActiveTask.Actions.Session.Length - 1].Desc.TimeOut = 100;
            // The count is taken from the array length, which keeps the two equal as
            // SaveTaskSettingToFile expects. For example, 2 existing actions give an array of 3
            // and a count of 3.
            ActiveTask.Desc.SessionActionCount = ActiveTask.Actions.Session.Length;

            #endregion
            return true;
        }

        /// <summary>
        /// Same grow-by-one pattern as AddNewSessionTaskAction, applied to the DT array. DT actions
        /// carry only the five common ActionDesc fields, so only those are copied and set.
        /// </summary>
        private static bool AddNewDTTaskAction(string Caption, uint Queue, string ActionPath)
        {
            #region DT

            int i;
            TASK_DT_ACTION[] PrevAction;
            PrevAction = new TASK_DT_ACTION[ActiveTask.Desc.DTActionCount];
            for (i = 0; i < ActiveTask.Desc.DTActionCount; i++)
            {
                PrevAction[i].ActionDesc.Caption = ActiveTask.Actions.DT[i].ActionDesc.Caption;
                PrevAction[i].ActionDesc.Queue = ActiveTask.Actions.DT[i].ActionDesc.Queue;
                PrevAction[i].ActionDesc.Path = ActiveTask.Actions.DT[i].ActionDesc.Path;
                PrevAction[i].ActionDesc.ExecuteType = ActiveTask.Actions.DT[i].ActionDesc.ExecuteType;
                PrevAction[i].ActionDesc.WaitTimer = ActiveTask.Actions.DT[i].ActionDesc.WaitTimer;
            }
            ActiveTask.Actions.DT = new TASK_DT_ACTION[ActiveTask.Desc.DTActionCount + 1];
            for (i = 0; i < ActiveTask.Desc.DTActionCount; i++)
            {
                ActiveTask.Actions.DT[i].ActionDesc.Caption = PrevAction[i].ActionDesc.Caption;
                ActiveTask.Actions.DT[i].ActionDesc.Queue = PrevAction[i].ActionDesc.Queue;
                ActiveTask.Actions.DT[i].ActionDesc.Path = PrevAction[i].ActionDesc.Path;
                ActiveTask.Actions.DT[i].ActionDesc.ExecuteType = PrevAction[i].ActionDesc.ExecuteType;
                ActiveTask.Actions.DT[i].ActionDesc.WaitTimer = PrevAction[i].ActionDesc.WaitTimer;
            }
            ActiveTask.Actions.DT[ActiveTask.Actions.DT.Length - 1].ActionDesc.Caption = Caption;
            ActiveTask.Actions.DT[ActiveTask.Actions.DT.Length - 1].ActionDesc.Queue = Queue;
            ActiveTask.Actions.DT[ActiveTask.Actions.DT.Length - 1].ActionDesc.Path = ActionPath;
            // A new DT action starts with ExecuteType 0 and WaitTimer 0, and its caption, queue
            // and path come from the caller.
            ActiveTask.Actions.DT[ActiveTask.Actions.DT.Length - 1].ActionDesc.ExecuteType = (byte)(0);
            ActiveTask.Actions.DT[ActiveTask.Actions.DT.Length - 1].ActionDesc.WaitTimer = 0;
            // Keeps DTActionCount equal to the DT array length, so the DT section is written in
            // full on the next save.
            ActiveTask.Desc.DTActionCount = ActiveTask.Actions.DT.Length;

            #endregion
            return true;
        }

        #endregion
        #endregion
        #endregion

    }
}
