/*
 * Reads a task definition from a text file, one value per line, into the shared static ActiveTask
 * structure. The file is either the one named by an entry of the Tasks list or any external file.
 * The loader first resets ActiveTask, resolves the path, opens the file and checks that its first
 * line equals a string derived from the device type description. It then reads the task header,
 * which ends with eight action counts. For a list entry the header must agree field by field with
 * that entry; for an external file the task instead gets the lowest ID not found in the list and a
 * new path under the task folder. Only then are the action sections read, each sized by its header
 * count, in a fixed order with no markers between them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace AdminTools
    {
    public partial class cTask
        {

        #region Работа с файлами загрузки заданий

        /// <summary>
        /// Returns true only when the whole file has been read into ActiveTask. With ExtFileLoad
        /// false the path comes from Tasks[Index].FileName and ExtFilePath is ignored; with it true
        /// Index is ignored and ExtFilePath is used. DevTypeDesc sets the expected first line and,
        /// for external files, the folder of the new path. Failed early checks return false, while
        /// a malformed value line throws out of the method.
        /// </summary>
        public static bool LoadTaskSettingFromFile(string DevTypeDesc, int Index, bool ExtFileLoad, string ExtFilePath)
            {
            // Stays false on every early exit and on a header or list mismatch; it becomes true
            // only after the last section has been read.
            bool Loaded = false;
            string FilePath;

            // Runs before any argument check, so its effect on ActiveTask happens even when the
            // method then returns false.
            ResetActiveTaskSetting();
            // An empty device type description is rejected before any file access.
            if (DevTypeDesc == "")
                return Loaded;

            // Определение и проверка пути файла
            if (!ExtFileLoad)
                {
                // Bounds check against the list: with three tasks only indexes 0 to 2 pass, and
                // Index 3 or -1 returns false.
                if ((Index < 0) || (Index >= Tasks.Length))
                    return Loaded;
                // A list load reads the file the entry points to, and the file's header is later
                // compared with this same entry.
                FilePath = Tasks[Index].FileName;
                }
            else
                FilePath = ExtFilePath;

            // Открываем файл перед работой
            StreamReader sr = null;
            // A missing file leaves sr null, and the method then returns false without reading
            // anything.
            if (File.Exists(FilePath))
                {
                // An exception from opening, such as a denied or locked file, is swallowed and
                // handled like a missing file.
                try
                    {
                    // OpenText opens the file for reading as UTF-8 text.
                    sr = File.OpenText(FilePath);
                    }
                catch
                    {
                    sr = null;
                    }
                }

            // Everything below needs an open reader; the finally block further down is where it is
            // closed.
            if (sr != null)
                {
                // The wait cursor is shown only while reading; the finally block restores the
                // default cursor even if parsing throws.
                Cursor.Current = Cursors.WaitCursor;
                try
                    {
                    // The first line is a header tied to the device type. Unless it equals the
                    // string cMain.CreateHashString returns for DevTypeDesc, no further line is
                    // read and the method returns false with the reader closed.
                    string TaskDesc = sr.ReadLine();
                    string HashString = cMain.CreateHashString(DevTypeDesc);
                    if (TaskDesc == HashString)
                        {
                        // Temporaries reused across sections: iTmp holds counts at the outer
                        // level, and iTmp2 to iTmp4 hold counts and values at deeper nesting
                        // levels.
                        int iTmp;
                        int iTmp2;
                        int iTmp3;
                        int iTmp4;
                        uint uiTmp;
                        // Starts true so that an external file, which is never compared with the
                        // list, always goes on to the action sections.
                        bool CompareResult = true;

                        // Задание

                        ActiveTask.Desc.FileName = FilePath;

                        // From here the header is read in a fixed order, one value per line: ID,
                        // caption, description, request type, queue, priority, start point, period
                        // type, period count, then eight action counts. The file path is recorded
                        // before this, so a file later rejected by the list comparison still
                        // leaves its path in ActiveTask.Desc. A missing line gives null from
                        // ReadLine, which makes the numeric parse throw.
                        uiTmp = uint.Parse(sr.ReadLine());
                        ActiveTask.Desc.ID = uiTmp;

                        TaskDesc = sr.ReadLine();
                        ActiveTask.Desc.Caption = TaskDesc;

                        TaskDesc = sr.ReadLine();
                        ActiveTask.Desc.Description = TaskDesc;

                        // Byte fields accept 0 to 255; a larger number makes byte.Parse throw an
                        // OverflowException.
                        byte Req = byte.Parse(sr.ReadLine());
                        ActiveTask.Desc.RequestType = Req;

                        uiTmp = uint.Parse(sr.ReadLine());
                        ActiveTask.Desc.Queue = uiTmp;

                        byte Req1 = byte.Parse(sr.ReadLine());
                        ActiveTask.Desc.Priority = Req1;

                        byte Req2 = byte.Parse(sr.ReadLine());
                        ActiveTask.Desc.StartPoint = Req2;

                        byte Req3 = byte.Parse(sr.ReadLine());
                        ActiveTask.Desc.PeriodType = Req3;

                        // The period count is parsed with the 16-bit range even though it passes
                        // through a uint. For example, 70000 throws instead of wrapping, and the
                        // cast back to ushort cannot lose bits.
                        uint Req4 = ushort.Parse(sr.ReadLine());
                        ActiveTask.Desc.PeriodCount = (ushort)Req4;

                        // The eight counts read next size the action arrays below. A count of zero
                        // or less skips its section entirely, so no lines are read for it.
                        iTmp = int.Parse(sr.ReadLine());
                        ActiveTask.Desc.SessionActionCount = iTmp;

                        iTmp = int.Parse(sr.ReadLine());
                        ActiveTask.Desc.DTActionCount = iTmp;

                        iTmp = int.Parse(sr.ReadLine());
                        ActiveTask.Desc.InfoActionCount = iTmp;

                        iTmp = int.Parse(sr.ReadLine());
                        ActiveTask.Desc.CommandActionCount = iTmp;

                        iTmp = int.Parse(sr.ReadLine());
                        ActiveTask.Desc.ConfigActionCount = iTmp;

                        iTmp = int.Parse(sr.ReadLine());
                        ActiveTask.Desc.StateActionCount = iTmp;

                        iTmp = int.Parse(sr.ReadLine());
                        ActiveTask.Desc.DataActionCount = iTmp;

                        iTmp = int.Parse(sr.ReadLine());
                        ActiveTask.Desc.JournalActionCount = iTmp;

                        // Если загрузка из списка заданий
                        if (!ExtFileLoad)
                            {
                            // A list entry must match the file on every header field, including
                            // all eight counts. A single difference, for example a caption edited
                            // in the file but not in the list, sets CompareResult to false. No
                            // action is then read and the method returns false, while
                            // ActiveTask.Desc keeps the values already read from the file.
                            if ((ActiveTask.Desc.ID != Tasks[Index].ID) ||
                                (ActiveTask.Desc.Caption != Tasks[Index].Caption) ||
                                (ActiveTask.Desc.Description != Tasks[Index].Description) ||
                                (ActiveTask.Desc.RequestType != Tasks[Index].RequestType) ||
                                (ActiveTask.Desc.Queue != Tasks[Index].Queue) ||
                                (ActiveTask.Desc.Priority != Tasks[Index].Priority) ||
                                (ActiveTask.Desc.StartPoint != Tasks[Index].StartPoint) ||
                                (ActiveTask.Desc.PeriodType != Tasks[Index].PeriodType) ||
                                (ActiveTask.Desc.PeriodCount != Tasks[Index].PeriodCount) ||
                                (ActiveTask.Desc.SessionActionCount != Tasks[Index].SessionActionCount) ||
                                (ActiveTask.Desc.DTActionCount != Tasks[Index].DTActionCount) ||
                                (ActiveTask.Desc.InfoActionCount != Tasks[Index].InfoActionCount) ||
                                (ActiveTask.Desc.CommandActionCount != Tasks[Index].CommandActionCount) ||
                                (ActiveTask.Desc.ConfigActionCount != Tasks[Index].ConfigActionCount) ||
                                (ActiveTask.Desc.StateActionCount != Tasks[Index].StateActionCount) ||
                                (ActiveTask.Desc.DataActionCount != Tasks[Index].DataActionCount) ||
                                (ActiveTask.Desc.JournalActionCount != Tasks[Index].JournalActionCount))
                                CompareResult = false;
                            }
                        // Если загрузка из внешнего файла
                        else
                            {
                            // ищем свободный ID в таблице
                            int TmpID = 1;
                            // Scans upward from 1 until FindIDInTaskList returns false, so with
                            // IDs 1, 2 and 4 found the task gets ID 3; the ID read from the file
                            // is discarded.
                            while (FindIDInTaskList(TmpID))
                                TmpID++;
                            uint NewID = (uint)TmpID;

                            // generate file name from hash string
                            string strHash = cMain.CreateHashString(DevTypeDesc + "_" + NewID.ToString());
                            // The new path joins the task folder, the device type folder and a
                            // name derived from the device type and the new ID; for ID 3 the name
                            // comes from DevTypeDesc + "_3". Only ActiveTask is updated here:
                            // nothing is written to disk and the external file keeps its own name.
                            ActiveTask.Desc.FileName = cMain.TASK_FOLDER + DevTypeDesc + "\\" + strHash + ".tks";
                            ActiveTask.Desc.ID = NewID;
                            }

                        // The sections follow in this order: session, clock sync, info, command,
                        // config, state, data, journal. There are no markers between them, so each
                        // must consume exactly its own lines or every later value is read from the
                        // wrong line. Each action record starts with the same five lines: caption,
                        // queue, path, execute type and wait timer.
                        if (CompareResult)
                            {
                            // Загрузка сессии
                            if (ActiveTask.Desc.SessionActionCount > 0)
                                {
                                // A session record is the common five lines plus user type, user
                                // name, user password and timeout, nine lines per entry; a count
                                // of 2 consumes 18 lines.
                                ActiveTask.Actions.Session = new TASK_SESSION_ACTION[ActiveTask.Desc.SessionActionCount];
                                for (int i = 0; i < ActiveTask.Actions.Session.Length; i++)
                                    {
                                    TaskDesc = sr.ReadLine();
                                    ActiveTask.Actions.Session[i].ActionDesc.Caption = TaskDesc;

                                    uiTmp = uint.Parse(sr.ReadLine());
                                    ActiveTask.Actions.Session[i].ActionDesc.Queue = uiTmp;

                                    TaskDesc = sr.ReadLine();
                                    ActiveTask.Actions.Session[i].ActionDesc.Path = TaskDesc;

                                    // ExecuteType and WaitTimer are parsed inline without
                                    // temporaries, in the same order as in every other section.
                                    ActiveTask.Actions.Session[i].ActionDesc.ExecuteType = byte.Parse(sr.ReadLine());
                                    ActiveTask.Actions.Session[i].ActionDesc.WaitTimer = uint.Parse(sr.ReadLine());
                                    ActiveTask.Actions.Session[i].Desc.UserType = byte.Parse(sr.ReadLine());

                                    TaskDesc = sr.ReadLine();
                                    ActiveTask.Actions.Session[i].Desc.UserName = TaskDesc;

                                    TaskDesc = sr.ReadLine();
                                    ActiveTask.Actions.Session[i].Desc.UserPass = TaskDesc;

                                    uiTmp = uint.Parse(sr.ReadLine());
                                    ActiveTask.Actions.Session[i].Desc.TimeOut = uiTmp;
                                    }
                                }
                            // Загрузка синхронизации часов
                            if (ActiveTask.Desc.DTActionCount > 0)
                                {
                                // A clock sync record has only the five common lines.
                                ActiveTask.Actions.DT = new TASK_DT_ACTION[ActiveTask.Desc.DTActionCount];
                                for (int i = 0; i < ActiveTask.Actions.DT.Length; i++)
                                    {
                                    TaskDesc = sr.ReadLine();
                                    ActiveTask.Actions.DT[i].ActionDesc.Caption = TaskDesc;

                                    uiTmp = uint.Parse(sr.ReadLine());
                                    ActiveTask.Actions.DT[i].ActionDesc.Queue = uiTmp;

                                    TaskDesc = sr.ReadLine();
                                    ActiveTask.Actions.DT[i].ActionDesc.Path = TaskDesc;

                                    ActiveTask.Actions.DT[i].ActionDesc.ExecuteType = byte.Parse(sr.ReadLine());
                                    ActiveTask.Actions.DT[i].ActionDesc.WaitTimer = uint.Parse(sr.ReadLine());
                                    }
                                }
                            // Загрузка описания
                            if (ActiveTask.Desc.InfoActionCount > 0)
                                {
                                // An info record adds a number check flag, a number string and an
                                // item count, then two lines per item (caption ID and state). A
                                // record with two items takes 5 + 3 + 4 = 12 lines.
                                ActiveTask.Actions.Info = new TASK_INFO_ACTION[ActiveTask.Desc.InfoActionCount];
                                for (int i = 0; i < ActiveTask.Actions.Info.Length; i++)
                                    {
                                    TaskDesc = sr.ReadLine();
                                    ActiveTask.Actions.Info[i].ActionDesc.Caption = TaskDesc;

                                    uiTmp = uint.Parse(sr.ReadLine());
                                    ActiveTask.Actions.Info[i].ActionDesc.Queue = uiTmp;

                                    TaskDesc = sr.ReadLine();
                                    ActiveTask.Actions.Info[i].ActionDesc.Path = TaskDesc;

                                    ActiveTask.Actions.Info[i].ActionDesc.ExecuteType = byte.Parse(sr.ReadLine());
                                    ActiveTask.Actions.Info[i].ActionDesc.WaitTimer = uint.Parse(sr.ReadLine());
                                    // bool.Parse accepts only True or False, in any letter case
                                    // and with surrounding white space; a 0 or 1 throws a
                                    // FormatException.
                                    ActiveTask.Actions.Info[i].Desc.NumberCheck = bool.Parse(sr.ReadLine());

                                    TaskDesc = sr.ReadLine();
                                    ActiveTask.Actions.Info[i].Desc.NumberStr = TaskDesc;

                                    iTmp = int.Parse(sr.ReadLine());
                                    // Nested counts are not filtered like the header counts. Zero
                                    // yields an empty array rather than leaving the field as it
                                    // was, and a negative value throws when the array is
                                    // allocated.
                                    ActiveTask.Actions.Info[i].Desc.Items = new TASK_INFO_ITEM[iTmp];

                                    for (int j = 0; j < ActiveTask.Actions.Info[i].Desc.Items.Length; j++)
                                        {
                                        // index
                                        iTmp2 = int.Parse(sr.ReadLine());
                                        ActiveTask.Actions.Info[i].Desc.Items[j].CaptionID = iTmp2;
                                        // state
                                        ActiveTask.Actions.Info[i].Desc.Items[j].State = byte.Parse(sr.ReadLine());
                                        }
                                    }
                                }
                            // Загрузка команды
                            if (ActiveTask.Desc.CommandActionCount > 0)
                                {
                                // A command record is the common five lines, a command ID, an
                                // editor list, then a value list.
                                ActiveTask.Actions.Command = new TASK_COMMAND_ACTION[ActiveTask.Desc.CommandActionCount];
                                for (int i = 0; i < ActiveTask.Actions.Command.Length; i++)
                                    {
                                    TaskDesc = sr.ReadLine();
                                    ActiveTask.Actions.Command[i].ActionDesc.Caption = TaskDesc;

                                    uiTmp = uint.Parse(sr.ReadLine());
                                    ActiveTask.Actions.Command[i].ActionDesc.Queue = uiTmp;

                                    TaskDesc = sr.ReadLine();
                                    ActiveTask.Actions.Command[i].ActionDesc.Path = TaskDesc;

                                    ActiveTask.Actions.Command[i].ActionDesc.ExecuteType = byte.Parse(sr.ReadLine());
                                    ActiveTask.Actions.Command[i].ActionDesc.WaitTimer = uint.Parse(sr.ReadLine());
                                    ActiveTask.Actions.Command[i].Desc.ID = int.Parse(sr.ReadLine());

                                    iTmp = int.Parse(sr.ReadLine());
                                    // Each editor takes five lines (type, format, minimum,
                                    // maximum, item count) plus two per item (caption ID and value
                                    // text); the limits stay as text. With one editor of two items
                                    // and one value, a command record takes 5 + 1 + 1 + 9 + 1 + 3
                                    // = 20 lines.
                                    ActiveTask.Actions.Command[i].Desc.Editor = new cMain.EDITOR[iTmp];

                                    for (int j = 0; j < ActiveTask.Actions.Command[i].Desc.Editor.Length; j++)
                                        {
                                        ActiveTask.Actions.Command[i].Desc.Editor[j].EditorType = byte.Parse(sr.ReadLine());

                                        TaskDesc = sr.ReadLine();
                                        ActiveTask.Actions.Command[i].Desc.Editor[j].Format = TaskDesc;

                                        TaskDesc = sr.ReadLine();
                                        ActiveTask.Actions.Command[i].Desc.Editor[j].MinLimit = TaskDesc;

                                        TaskDesc = sr.ReadLine();
                                        ActiveTask.Actions.Command[i].Desc.Editor[j].MaxLimit = TaskDesc;

                                        iTmp2 = int.Parse(sr.ReadLine());
                                        ActiveTask.Actions.Command[i].Desc.Editor[j].Item = new cMain.EDITOR_ITEM_DESC[iTmp2];

                                        for (int k = 0; k < ActiveTask.Actions.Command[i].Desc.Editor[j].Item.Length; k++)
                                            {
                                            ActiveTask.Actions.Command[i].Desc.Editor[j].Item[k].CaptionID = int.Parse(sr.ReadLine());

                                            TaskDesc = sr.ReadLine();
                                            ActiveTask.Actions.Command[i].Desc.Editor[j].Item[k].Value = TaskDesc;
                                            }
                                        }

                                    iTmp2 = int.Parse(sr.ReadLine());
                                    // Each command value takes three lines: caption ID, editor ID
                                    // and the value text. EditorID is stored exactly as read.
                                    ActiveTask.Actions.Command[i].Desc.Value = new TASK_COMMAND_VALUE[iTmp2];
                                    for (int j = 0; j < ActiveTask.Actions.Command[i].Desc.Value.Length; j++)
                                        {
                                        // index
                                        iTmp3 = int.Parse(sr.ReadLine());
                                        ActiveTask.Actions.Command[i].Desc.Value[j].CaptionID = iTmp3;
                                        // editor
                                        iTmp4 = int.Parse(sr.ReadLine());
                                        ActiveTask.Actions.Command[i].Desc.Value[j].EditorID = iTmp4;

                                        // value string
                                        TaskDesc = sr.ReadLine();
                                        ActiveTask.Actions.Command[i].Desc.Value[j].Value = TaskDesc;
                                        }
                                    }
                                }
                            // Загрузка конфигурации
                            if (ActiveTask.Desc.ConfigActionCount > 0)
                                {
                                // A config record has the same prefix and editor list layout as a
                                // command record, followed by active group, value count and a
                                // group list.
                                ActiveTask.Actions.Config = new TASK_CONFIG_ACTION[ActiveTask.Desc.ConfigActionCount];
                                for (int i = 0; i < ActiveTask.Actions.Config.Length; i++)
                                    {
                                    TaskDesc = sr.ReadLine();
                                    ActiveTask.Actions.Config[i].ActionDesc.Caption = TaskDesc;

                                    uiTmp = uint.Parse(sr.ReadLine());
                                    ActiveTask.Actions.Config[i].ActionDesc.Queue = uiTmp;

                                    TaskDesc = sr.ReadLine();
                                    ActiveTask.Actions.Config[i].ActionDesc.Path = TaskDesc;

                                    ActiveTask.Actions.Config[i].ActionDesc.ExecuteType = byte.Parse(sr.ReadLine());
                                    ActiveTask.Actions.Config[i].ActionDesc.WaitTimer = uint.Parse(sr.ReadLine());
                                    ActiveTask.Actions.Config[i].Desc.ID = int.Parse(sr.ReadLine());

                                    iTmp = int.Parse(sr.ReadLine());
                                    ActiveTask.Actions.Config[i].Desc.Editor = new cMain.EDITOR[iTmp];

                                    for (int j = 0; j < ActiveTask.Actions.Config[i].Desc.Editor.Length; j++)
                                        {
                                        ActiveTask.Actions.Config[i].Desc.Editor[j].EditorType = byte.Parse(sr.ReadLine());

                                        TaskDesc = sr.ReadLine();
                                        ActiveTask.Actions.Config[i].Desc.Editor[j].Format = TaskDesc;

                                        TaskDesc = sr.ReadLine();
                                        ActiveTask.Actions.Config[i].Desc.Editor[j].MinLimit = TaskDesc;

                                        TaskDesc = sr.ReadLine();
                                        ActiveTask.Actions.Config[i].Desc.Editor[j].MaxLimit = TaskDesc;

                                        iTmp2 = int.Parse(sr.ReadLine());
                                        ActiveTask.Actions.Config[i].Desc.Editor[j].Item = new cMain.EDITOR_ITEM_DESC[iTmp2];

                                        for (int k = 0; k < ActiveTask.Actions.Config[i].Desc.Editor[j].Item.Length; k++)
                                            {
                                            ActiveTask.Actions.Config[i].Desc.Editor[j].Item[k].CaptionID = int.Parse(sr.ReadLine());

                                            TaskDesc = sr.ReadLine();
                                            ActiveTask.Actions.Config[i].Desc.Editor[j].Item[k].Value = TaskDesc;
                                            }
                                        }

                                    // The active group is read before the group count, so it comes
                                    // from the line right after the last editor item.
                                    ActiveTask.Actions.Config[i].Desc.ActiveGroup = int.Parse(sr.ReadLine());

                                    // ValueCount is read as a 64-bit unsigned number and only
                                    // stored; it does not size any of the arrays read here.
                                    ActiveTask.Actions.Config[i].Desc.ValueCount = ulong.Parse(sr.ReadLine());

                                    iTmp = int.Parse(sr.ReadLine());
                                    // Each group takes caption ID, number-checked flag, number
                                    // string and a parameter count. Each parameter takes caption
                                    // ID, subgroup, parameter type, state and a value count, then
                                    // two lines per value (editor ID and text).
                                    ActiveTask.Actions.Config[i].Desc.Group = new TASK_CONFIG_GROUP[iTmp];
                                    for (int j = 0; j < ActiveTask.Actions.Config[i].Desc.Group.Length; j++)
                                        {
                                        ActiveTask.Actions.Config[i].Desc.Group[j].CaptionID = int.Parse(sr.ReadLine());

                                        ActiveTask.Actions.Config[i].Desc.Group[j].ParamNumChecked = bool.Parse(sr.ReadLine());

                                        TaskDesc = sr.ReadLine();
                                        ActiveTask.Actions.Config[i].Desc.Group[j].ParamNum = TaskDesc;

                                        iTmp2 = int.Parse(sr.ReadLine());
                                        ActiveTask.Actions.Config[i].Desc.Group[j].Parameter = new TASK_CONFIG_PARAM[iTmp2];
                                        for (int k = 0; k < ActiveTask.Actions.Config[i].Desc.Group[j].Parameter.Length; k++)
                                            {
                                            ActiveTask.Actions.Config[i].Desc.Group[j].Parameter[k].CaptionID = int.Parse(sr.ReadLine());
                                            // index 2
                                            ActiveTask.Actions.Config[i].Desc.Group[j].Parameter[k].SubGroup = int.Parse(sr.ReadLine());

                                            // Parameter type and state are single bytes and come
                                            // after the two integer indexes.
                                            ActiveTask.Actions.Config[i].Desc.Group[j].Parameter[k].ParamType = byte.Parse(sr.ReadLine());
                                            ActiveTask.Actions.Config[i].Desc.Group[j].Parameter[k].State = byte.Parse(sr.ReadLine());

                                            iTmp3 = int.Parse(sr.ReadLine());
                                            ActiveTask.Actions.Config[i].Desc.Group[j].Parameter[k].Value = new TASK_CONFIG_VALUE[iTmp3];
                                            for (int l = 0; l < ActiveTask.Actions.Config[i].Desc.Group[j].Parameter[k].Value.Length; l++)
                                                {
                                                // editor
                                                iTmp4 = int.Parse(sr.ReadLine());
                                                ActiveTask.Actions.Config[i].Desc.Group[j].Parameter[k].Value[l].EditorID = iTmp4;

                                                // value string
                                                TaskDesc = sr.ReadLine();
                                                ActiveTask.Actions.Config[i].Desc.Group[j].Parameter[k].Value[l].Value = TaskDesc;
                                                }
                                            }

                                        iTmp3 = int.Parse(sr.ReadLine());
                                        // The group's caption ID list (a count, then one integer
                                        // per line) comes only after all of the group's parameters
                                        // and their values have been read.
                                        ActiveTask.Actions.Config[i].Desc.Group[j].ValueCaptionID = new int[iTmp3];
                                        for (int k = 0; k < ActiveTask.Actions.Config[i].Desc.Group[j].ValueCaptionID.Length; k++)
                                            {
                                            iTmp4 = int.Parse(sr.ReadLine());
                                            ActiveTask.Actions.Config[i].Desc.Group[j].ValueCaptionID[k] = iTmp4;
                                            }
                                        }
                                    }
                                }
                            // Загрузка состояния
                            if (ActiveTask.Desc.StateActionCount > 0)
                                {
                                // A state record adds an ID and an active group to the common five
                                // lines, then a group list. Each group has caption ID, flag,
                                // number string and a parameter count, and each parameter takes
                                // three lines: caption ID, subgroup and a checked flag. A group
                                // with two parameters takes 4 + 6 = 10 lines.
                                ActiveTask.Actions.State = new TASK_STATE_ACTION[ActiveTask.Desc.StateActionCount];
                                for (int i = 0; i < ActiveTask.Actions.State.Length; i++)
                                    {
                                    TaskDesc = sr.ReadLine();
                                    ActiveTask.Actions.State[i].ActionDesc.Caption = TaskDesc;

                                    uiTmp = uint.Parse(sr.ReadLine());
                                    ActiveTask.Actions.State[i].ActionDesc.Queue = uiTmp;

                                    TaskDesc = sr.ReadLine();
                                    ActiveTask.Actions.State[i].ActionDesc.Path = TaskDesc;

                                    ActiveTask.Actions.State[i].ActionDesc.ExecuteType = byte.Parse(sr.ReadLine());
                                    ActiveTask.Actions.State[i].ActionDesc.WaitTimer = uint.Parse(sr.ReadLine());
                                    ActiveTask.Actions.State[i].Desc.ID = int.Parse(sr.ReadLine());
                                    // As in the config section, the active group is read before
                                    // the group list.
                                    ActiveTask.Actions.State[i].Desc.ActiveGroup = int.Parse(sr.ReadLine());

                                    iTmp = int.Parse(sr.ReadLine());
                                    ActiveTask.Actions.State[i].Desc.Group = new TASK_STATE_GROUP[iTmp];
                                    for (int j = 0; j < ActiveTask.Actions.State[i].Desc.Group.Length; j++)
                                        {
                                        // index
                                        iTmp2 = int.Parse(sr.ReadLine());
                                        ActiveTask.Actions.State[i].Desc.Group[j].CaptionID = iTmp2;
                                        // value
                                        ActiveTask.Actions.State[i].Desc.Group[j].ParamNumChecked = bool.Parse(sr.ReadLine());

                                        TaskDesc = sr.ReadLine();
                                        ActiveTask.Actions.State[i].Desc.Group[j].ParamNum = TaskDesc;

                                        iTmp3 = int.Parse(sr.ReadLine());
                                        ActiveTask.Actions.State[i].Desc.Group[j].Parameter = new TASK_STATE_PARAM[iTmp3];
                                        for (int k = 0; k < ActiveTask.Actions.State[i].Desc.Group[j].Parameter.Length; k++)
                                            {
                                            // index
                                            iTmp4 = int.Parse(sr.ReadLine());
                                            ActiveTask.Actions.State[i].Desc.Group[j].Parameter[k].CaptionID = iTmp4;
                                            // index 2
                                            iTmp4 = int.Parse(sr.ReadLine());
                                            ActiveTask.Actions.State[i].Desc.Group[j].Parameter[k].SubGroup = iTmp4;
                                            // Value
                                            ActiveTask.Actions.State[i].Desc.Group[j].Parameter[k].Checked = bool.Parse(sr.ReadLine());
                                            }
                                        }
                                    }
                                }
                            // Загрузка архивов
                            if (ActiveTask.Desc.DataActionCount > 0)
                                {
                                // A data record adds eight fixed lines after the common five: ID,
                                // fixed types flag, value type, period type, period count,
                                // DeepPeriod type, DeepPeriod count and execute setting. That
                                // makes thirteen lines before the lists.
                                ActiveTask.Actions.Data = new TASK_DATA_ACTION[ActiveTask.Desc.DataActionCount];
                                for (int i = 0; i < ActiveTask.Actions.Data.Length; i++)
                                    {
                                    TaskDesc = sr.ReadLine();
                                    ActiveTask.Actions.Data[i].ActionDesc.Caption = TaskDesc;

                                    uiTmp = uint.Parse(sr.ReadLine());
                                    ActiveTask.Actions.Data[i].ActionDesc.Queue = uiTmp;

                                    TaskDesc = sr.ReadLine();
                                    ActiveTask.Actions.Data[i].ActionDesc.Path = TaskDesc;

                                    ActiveTask.Actions.Data[i].ActionDesc.ExecuteType = byte.Parse(sr.ReadLine());
                                    ActiveTask.Actions.Data[i].ActionDesc.WaitTimer = uint.Parse(sr.ReadLine());
                                    ActiveTask.Actions.Data[i].Desc.ID = int.Parse(sr.ReadLine());
                                    ActiveTask.Actions.Data[i].Desc.FixedTypes = bool.Parse(sr.ReadLine());
                                    ActiveTask.Actions.Data[i].Desc.ValType = byte.Parse(sr.ReadLine());
                                    ActiveTask.Actions.Data[i].Desc.PeriodType = byte.Parse(sr.ReadLine());
                                    // PeriodCount and DeepPeriodCount here are parsed straight
                                    // into 16-bit fields, so values above 65535 throw.
                                    ActiveTask.Actions.Data[i].Desc.PeriodCount = ushort.Parse(sr.ReadLine());

                                    ActiveTask.Actions.Data[i].Desc.DeepPeriodType = byte.Parse(sr.ReadLine());
                                    ActiveTask.Actions.Data[i].Desc.DeepPeriodCount = ushort.Parse(sr.ReadLine());
                                    ActiveTask.Actions.Data[i].Desc.ExecuteSetting = bool.Parse(sr.ReadLine());

                                    iTmp = int.Parse(sr.ReadLine());
                                    // The AP, MC and Tariff lists follow in that order, each as a
                                    // count then three lines per item: checked flag, caption ID
                                    // and ID. The flag comes first here, unlike the info items
                                    // where the caption ID leads.
                                    ActiveTask.Actions.Data[i].Desc.AP = new TASK_DATA_ITEM[iTmp];
                                    for (int j = 0; j < ActiveTask.Actions.Data[i].Desc.AP.Length; j++)
                                        {
                                        ActiveTask.Actions.Data[i].Desc.AP[j].Checked = bool.Parse(sr.ReadLine());
                                        ActiveTask.Actions.Data[i].Desc.AP[j].CaptionID = int.Parse(sr.ReadLine());
                                        ActiveTask.Actions.Data[i].Desc.AP[j].ID = int.Parse(sr.ReadLine());
                                        }

                                    iTmp = int.Parse(sr.ReadLine());
                                    ActiveTask.Actions.Data[i].Desc.MC = new TASK_DATA_ITEM[iTmp];
                                    for (int j = 0; j < ActiveTask.Actions.Data[i].Desc.MC.Length; j++)
                                        {
                                        ActiveTask.Actions.Data[i].Desc.MC[j].Checked = bool.Parse(sr.ReadLine());
                                        ActiveTask.Actions.Data[i].Desc.MC[j].CaptionID = int.Parse(sr.ReadLine());
                                        ActiveTask.Actions.Data[i].Desc.MC[j].ID = int.Parse(sr.ReadLine());
                                        }

                                    iTmp = int.Parse(sr.ReadLine());
                                    ActiveTask.Actions.Data[i].Desc.Tariff = new TASK_DATA_ITEM[iTmp];
                                    for (int j = 0; j < ActiveTask.Actions.Data[i].Desc.Tariff.Length; j++)
                                        {
                                        ActiveTask.Actions.Data[i].Desc.Tariff[j].Checked = bool.Parse(sr.ReadLine());
                                        ActiveTask.Actions.Data[i].Desc.Tariff[j].CaptionID = int.Parse(sr.ReadLine());
                                        ActiveTask.Actions.Data[i].Desc.Tariff[j].ID = int.Parse(sr.ReadLine());
                                        }
                                    }
                                }
                            // Загрузка журналов
                            if (ActiveTask.Desc.JournalActionCount > 0)
                                {
                                // A journal record adds ID, DeepPeriod type and DeepPeriod count
                                // to the common five lines, then a source list in the same
                                // three-line item layout as the data lists.
                                ActiveTask.Actions.Journal = new TASK_JOURNAL_ACTION[ActiveTask.Desc.JournalActionCount];
                                for (int i = 0; i < ActiveTask.Actions.Journal.Length; i++)
                                    {
                                    TaskDesc = sr.ReadLine();
                                    ActiveTask.Actions.Journal[i].ActionDesc.Caption = TaskDesc;

                                    uiTmp = uint.Parse(sr.ReadLine());
                                    ActiveTask.Actions.Journal[i].ActionDesc.Queue = uiTmp;

                                    TaskDesc = sr.ReadLine();
                                    ActiveTask.Actions.Journal[i].ActionDesc.Path = TaskDesc;

                                    ActiveTask.Actions.Journal[i].ActionDesc.ExecuteType = byte.Parse(sr.ReadLine());
                                    ActiveTask.Actions.Journal[i].ActionDesc.WaitTimer = uint.Parse(sr.ReadLine());
                                    ActiveTask.Actions.Journal[i].Desc.ID = int.Parse(sr.ReadLine());
                                    ActiveTask.Actions.Journal[i].Desc.DeepPeriodType = byte.Parse(sr.ReadLine());
                                    // Parsed into a 16-bit field, so values above 65535 throw.
                                    ActiveTask.Actions.Journal[i].Desc.DeepPeriodCount = ushort.Parse(sr.ReadLine());

                                    iTmp = int.Parse(sr.ReadLine());
                                    ActiveTask.Actions.Journal[i].Desc.Source = new TASK_JOURNAL_SOURCE[iTmp];
                                    for (int j = 0; j < ActiveTask.Actions.Journal[i].Desc.Source.Length; j++)
                                        {
                                        ActiveTask.Actions.Journal[i].Desc.Source[j].Checked = bool.Parse(sr.ReadLine());
                                        ActiveTask.Actions.Journal[i].Desc.Source[j].CaptionID = int.Parse(sr.ReadLine());
                                        ActiveTask.Actions.Journal[i].Desc.Source[j].ID = int.Parse(sr.ReadLine());
                                        }
                                    }
                                }

                            // Reached only when the header matched, the list comparison passed and
                            // every section parsed. Lines left over after the last section are
                            // neither read nor checked.
                            Loaded = true;
                            }
                        }
                    }
                finally
                    {
                    // Runs on success, on a false result after the reader opened, and when a parse
                    // throws, so the reader is closed and the cursor returns to default in each
                    // case. An exception still leaves the method after this block.
                    sr.Close();
                    Cursor.Current = Cursors.Default;
                    }
                }

            // False covers an empty device type, a bad index, a missing or unopenable file, a
            // wrong first line and a list mismatch; parse errors never reach this line.
            return Loaded;
            }
        #endregion

        }
    }
