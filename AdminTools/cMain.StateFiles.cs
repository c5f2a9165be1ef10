/*
 * Builds, clears, saves and reloads two twin copies of a device's state and data structures:
 * State/tmpState and Data/tmpData. A StructType argument picks the copy, 0 for the first and 1 for
 * the temporary one. LoadStateStruct and LoadDataStruct fill both copies from descriptor queries
 * on cSetting. The Reset methods clear user selections and values but keep that layout.
 * LoadStateFromFile and SaveStateToFile move one state copy to and from a line-per-field text
 * file, checked against the layout loaded in memory. LoadStatePageFromFile and SaveStatePageToFile
 * do the same for StatePage display settings. LoadStateStruct must run first, because it sizes
 * StatePage.Group and sets the value count and viewer IDs that the file loaders check.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Text;
using System.Globalization;

namespace AdminTools
{
    public partial class cMain
    {
        //********************************** –абота со структурой состо€ний **************************************************
        public unsafe static int LoadStateStruct(int DeviceID, int StateID)
        {
            // ErrCode 0 means success. Each loop condition below tests it, so the first nonzero
            // result stops the remaining descriptor queries and becomes the return value.
            int i, j, k, ErrCode = 0;

            // One descriptor is reused for every group. It supplies the group caption, its
            // parameter count and its per-parameter value count.
            cSetting.STATE_GROUP_DESC GroupDesc = new cSetting.STATE_GROUP_DESC();

            // ѕовторна€ инициализаци€
            StateStructInit();

            // «агрузка параметров
            State.ID = StateID;
            // State and tmpState are kept in lockstep: every field set on one is set on the other,
            // so both leave this method as identical layouts.
            tmpState.ID = StateID;

            // ValueCount is rebuilt from zero and grows by one for each value whose viewer query
            // succeeds. LoadStateFromFile compares the first line of a saved file against this
            // total.
            State.ValueCount = 0;
            tmpState.ValueCount = 0;

            // The default cursor is restored just before the single return at the end of the
            // method.
            Cursor.Current = Cursors.WaitCursor;

            // «агрузка списка отображающих данные элементов viewer
            ErrCode = LoadStateViewer(DeviceID, State.ID);

            // «агрузка структуры состо€ний
            if (ErrCode == 0)
            {
                // These are locals so that their addresses can be passed to the unsafe descriptor
                // calls without pinning.
                int Param, Caption, ViewerID;
                int GroupCount;

                // ¬сего групп
                ErrCode = cSetting.DeviceGetStateGroupCount(DeviceID, State.ID, &GroupCount);

                if (ErrCode == 0)
                {
                    // StatePage.Group is sized to the group count here. That sets how many
                    // per-group blocks LoadStatePageFromFile reads and SaveStatePageToFile writes.
                    StatePage.Group = new STATE_PAGE_GROUP[GroupCount];

                    State.Group = new STATE_GROUP[GroupCount];
                    tmpState.Group = new STATE_GROUP[GroupCount];

                    // Each group gets CaptionID -1 and zero-length arrays before its query. A
                    // failed query then leaves empty arrays, not null ones, for the reset and save
                    // loops to walk.
                    for (i = 0; (i < State.Group.Length) && (ErrCode == 0); i++)
                    {
                        // ѕараметры текущей группы - инициализаци€
                        State.Group[i].CaptionID = -1;
                        tmpState.Group[i].CaptionID = -1;

                        State.Group[i].Parameter = new STATE_PARAMETER[0];
                        tmpState.Group[i].Parameter = new STATE_PARAMETER[0];

                        State.Group[i].ValueCaptionID = new int[0];
                        tmpState.Group[i].ValueCaptionID = new int[0];

                        // ѕолучение данных о текущей группе
                        ErrCode = cSetting.DeviceGetStateGroupDesc(DeviceID, State.ID, i, &GroupDesc);

                        if (ErrCode == 0)
                        {
                            State.Group[i].CaptionID = GroupDesc.CaptionID;
                            tmpState.Group[i].CaptionID = GroupDesc.CaptionID;

                            // Every parameter in a group gets GroupDesc.ValueCount values, one per
                            // value caption. For example, ParameterCount 3 and ValueCount 2 give 3
                            // parameters of 2 values each and 2 value captions, and add 6 to
                            // ValueCount when all viewer queries succeed.
                            State.Group[i].Parameter = new STATE_PARAMETER[GroupDesc.ParameterCount];
                            tmpState.Group[i].Parameter = new STATE_PARAMETER[GroupDesc.ParameterCount];

                            State.Group[i].ValueCaptionID = new int[GroupDesc.ValueCount];
                            tmpState.Group[i].ValueCaptionID = new int[GroupDesc.ValueCount];

                            // ¬сего параметров в текущей группе
                            for (Param = 0; (Param < State.Group[i].Parameter.Length) && (ErrCode == 0); Param++)
                            {
                                // ѕараметры текущего параметра группы - инициализаци€
                                State.Group[i].Parameter[Param].CaptionID = -1;
                                tmpState.Group[i].Parameter[Param].CaptionID = -1;

                                // This empty default remains if the parameter description query
                                // fails.
                                State.Group[i].Parameter[Param].Value = new STATE_VALUE[0];
                                tmpState.Group[i].Parameter[Param].Value = new STATE_VALUE[0];

                                // ѕолучение данных о текущем параметре группы
                                ErrCode = cSetting.DeviceGetStateParameterDesc(DeviceID, State.ID, i, Param, &Caption);

                                if (ErrCode == 0)
                                {
                                    State.Group[i].Parameter[Param].CaptionID = Caption;
                                    tmpState.Group[i].Parameter[Param].CaptionID = Caption;

                                    State.Group[i].Parameter[Param].Value = new STATE_VALUE[GroupDesc.ValueCount];
                                    tmpState.Group[i].Parameter[Param].Value = new STATE_VALUE[GroupDesc.ValueCount];

                                    // ¬сех значений в текущем параметре группы
                                    for (k = 0; (k < State.Group[i].Parameter[Param].Value.Length) && (ErrCode == 0); k++)
                                    {
                                        // «начени€ текущего параметра группы - инициализаци€
                                        State.Group[i].Parameter[Param].Value[k].ViewerID = -1;
                                        tmpState.Group[i].Parameter[Param].Value[k].ViewerID = -1;

                                        // ID элемента viewer, отображающего данные текущего параметра группы
                                        ErrCode = cSetting.DeviceGetStateValueViewer(DeviceID, State.ID, i, Param, k, &ViewerID);

                                        if (ErrCode == 0)
                                        {
                                            // The count grows before the range check. A value
                                            // whose viewer ID then fails the check is still
                                            // counted, although the load ends with an error.
                                            State.ValueCount++;
                                            tmpState.ValueCount++;

                                            // A viewer ID must index into Viewer. Any other value
                                            // sets ErrCode to -2000000000, which ends every
                                            // enclosing loop, so each ID stored here is in range.
                                            if ((ViewerID >= 0) && (ViewerID < Viewer.Length))
                                            {
                                                State.Group[i].Parameter[Param].Value[k].ViewerID = ViewerID;
                                                tmpState.Group[i].Parameter[Param].Value[k].ViewerID = ViewerID;
                                            }
                                            else ErrCode = -2000000000;
                                        }
                                    }

                                }
                            }

                            // ѕодгруппы
                            if (ErrCode == 0)
                            {
                                // This loop has no ErrCode test in its condition, so every
                                // parameter gets a SubGroup. After the first failing query, the
                                // later parameters skip the call and keep -1.
                                for (Param = 0; Param < State.Group[i].Parameter.Length; Param++)
                                {
                                    int SubGroup = -1;

                                    if (ErrCode == 0)
                                    {
                                        // »ндекс текущей подгруппы
                                        ErrCode = cSetting.DeviceGetStateParameterSubGroupIndex(DeviceID, State.ID, i, Param, &SubGroup);
                                    }

                                    State.Group[i].Parameter[Param].SubGroup = SubGroup;
                                    tmpState.Group[i].Parameter[Param].SubGroup = SubGroup;
                                }

                                // Subgroup indexes are optional: a failed lookup is cleared here,
                                // so it never fails the structure load.
                                ErrCode = 0;
                            }

                            // «аголовки значений
                            if (ErrCode == 0)
                            {
                                // One caption is fetched per value column. A failure stops the
                                // remaining captions and is returned.
                                for (k = 0; (k < State.Group[i].ValueCaptionID.Length) && (ErrCode == 0); k++)
                                {
                                    ErrCode = cSetting.DeviceGetStateValueDesc(DeviceID, State.ID, i, k, &Caption);

                                    if (ErrCode == 0)
                                    {
                                        State.Group[i].ValueCaptionID[k] = Caption;
                                        tmpState.Group[i].ValueCaptionID[k] = Caption;
                                    }
                                }

                            }
                        }
                    }
                }
            }

            Cursor.Current = Cursors.Default;
            return ErrCode;
        }
        //--------------------------------------------------------------------------------------------------------------------
        public static void ResetStateStruct(Byte StructType)
        {
            int i, j, k;

            // StructType 0 clears State and 1 clears tmpState. Any other value changes nothing,
            // and the file methods and ResetDataStruct use the same convention.
            if (StructType == 0)
            {
                for (i = 0; i < State.Group.Length; i++)
                {
                    for (j = 0; j < State.Group[i].Parameter.Length; j++)
                    {
                        // Only user input is cleared here: the Checked flags and value texts.
                        // Captions, viewer IDs and subgroups from LoadStateStruct stay as they
                        // are.
                        State.Group[i].Parameter[j].Checked = false;

                        for (k = 0; k < State.Group[i].Parameter[j].Value.Length; k++)
                            State.Group[i].Parameter[j].Value[k].Value = "";
                    }
                }

                // MinValue stands for an execution time that has not been set.
                State.ExecuteDT = DateTime.MinValue;
            }

            if (StructType == 1)
            {
                for (i = 0; i < tmpState.Group.Length; i++)
                {
                    for (j = 0; j < tmpState.Group[i].Parameter.Length; j++)
                    {
                        tmpState.Group[i].Parameter[j].Checked = false;

                        for (k = 0; k < tmpState.Group[i].Parameter[j].Value.Length; k++)
                            tmpState.Group[i].Parameter[j].Value[k].Value = "";
                    }
                }

                tmpState.ExecuteDT = DateTime.MinValue;
            }
        }
        //--------------------------------------------------------------------------------------------------------------------
        public static void LoadStateFromFile(Byte StructType, String DeviceUniqueKey)
        {
            int i, j, k;
            UInt64 TmpValueCount = 0;
            Byte TmpViewerType;
            int TmpViewerID;

            String TmpStr, FileName;
            StreamReader MyStreamReader = null;
            Boolean ExitLoop = false;

            Cursor.Current = Cursors.WaitCursor;

            TmpValueCount = 0;

            // The target copy is cleared first. A missing file, a count mismatch or a parse
            // failure then leaves it empty rather than holding older values.
            ResetStateStruct(StructType);

            // The name hashes the device key, "S" and State.ID for both StructType values.
            // SaveStateToFile builds the same name, so a save and a later load meet on the same
            // file.
            FileName = CreateHashString(DeviceUniqueKey + "S" + State.ID.ToString());
            FileName = TMP_FOLDER + cGroup.ActiveModule.ModuleName + "\\" + FileName + ".dss";

            // A file that exists but cannot be opened is treated like a missing one: the reader
            // stays null and nothing is read.
            if (File.Exists(FileName))
            {
                try
                {
                    MyStreamReader = File.OpenText(FileName);
                }
                catch
                {
                    MyStreamReader = null;
                }
            }

            if (MyStreamReader != null)
            {
                try
                {
                    if (StructType == 0)
                    {
                        // Layout: one count line, then for each parameter in group order a Checked
                        // line and three lines per value (viewer ID, viewer type, value text),
                        // then one date line. One group of 2 parameters with 1 value each gives 1
                        // + 2×(1+3) + 1 = 10 lines.
                        TmpValueCount = ulong.Parse(MyStreamReader.ReadLine());

                        // A different count means the loaded layout no longer matches the saved
                        // one. The file is then skipped and the copy stays reset.
                        if (TmpValueCount == State.ValueCount)
                        {
                            for (i = 0; (i < State.Group.Length) && (!ExitLoop); i++)
                            {
                                for (j = 0; (j < State.Group[i].Parameter.Length) && (!ExitLoop); j++)
                                {
                                    State.Group[i].Parameter[j].Checked = bool.Parse(MyStreamReader.ReadLine());

                                    for (k = 0; (k < State.Group[i].Parameter[j].Value.Length) && (!ExitLoop); k++)
                                    {
                                        // The saved viewer ID and type must both match the current
                                        // entry and its Viewer. The first mismatch sets ExitLoop,
                                        // which ends all three loops; values read up to then are
                                        // kept.
                                        TmpViewerID = int.Parse(MyStreamReader.ReadLine());

                                        if ((State.Group[i].Parameter[j].Value[k].ViewerID >= 0) && (State.Group[i].Parameter[j].Value[k].ViewerID < Viewer.Length))
                                        {
                                            if (TmpViewerID == State.Group[i].Parameter[j].Value[k].ViewerID)
                                            {
                                                TmpViewerType = byte.Parse(MyStreamReader.ReadLine());

                                                if (TmpViewerType == Viewer[State.Group[i].Parameter[j].Value[k].ViewerID].ViewerType)
                                                {
                                                    State.Group[i].Parameter[j].Value[k].Value = MyStreamReader.ReadLine();
                                                }
                                                else ExitLoop = true;
                                            }
                                            else ExitLoop = true;
                                        }
                                        else ExitLoop = true;
                                    }
                                }
                            }

                            // The date uses the pattern SaveStateToFile writes. A bad or missing
                            // line throws, and the catch then resets the whole copy, including
                            // values already read.
                            State.ExecuteDT = DateTime.ParseExact(MyStreamReader.ReadLine(), "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                        }
                    }

                    if (StructType == 1)
                    {
                        // This branch repeats the StructType 0 reading for tmpState, checked
                        // against tmpState's own count and viewer IDs.
                        TmpValueCount = ulong.Parse(MyStreamReader.ReadLine());

                        if (TmpValueCount == tmpState.ValueCount)
                        {
                            for (i = 0; (i < tmpState.Group.Length) && (!ExitLoop); i++)
                            {
                                for (j = 0; (j < tmpState.Group[i].Parameter.Length) && (!ExitLoop); j++)
                                {
                                    tmpState.Group[i].Parameter[j].Checked = bool.Parse(MyStreamReader.ReadLine());

                                    for (k = 0; (k < tmpState.Group[i].Parameter[j].Value.Length) && (!ExitLoop); k++)
                                    {
                                        TmpViewerID = int.Parse(MyStreamReader.ReadLine());

                                        if ((tmpState.Group[i].Parameter[j].Value[k].ViewerID >= 0) && (tmpState.Group[i].Parameter[j].Value[k].ViewerID < Viewer.Length))
                                        {
                                            if (TmpViewerID == tmpState.Group[i].Parameter[j].Value[k].ViewerID)
                                            {
                                                TmpViewerType = byte.Parse(MyStreamReader.ReadLine());

                                                if (TmpViewerType == Viewer[tmpState.Group[i].Parameter[j].Value[k].ViewerID].ViewerType)
                                                {
                                                    tmpState.Group[i].Parameter[j].Value[k].Value = MyStreamReader.ReadLine();
                                                }
                                                else ExitLoop = true;
                                            }
                                            else ExitLoop = true;
                                        }
                                        else ExitLoop = true;
                                    }
                                }
                            }

                            tmpState.ExecuteDT = DateTime.ParseExact(MyStreamReader.ReadLine(), "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                        }
                    }
                }
                catch
                {
                    // A short file also ends up here, since ReadLine returns null at the end and
                    // the Parse calls throw on null.
                    ResetStateStruct(StructType);
                }

                // The reader is released after the try/catch, on both the success path and the
                // failure path.
                StreamReaderDispose(ref MyStreamReader);
            }

            Cursor.Current = Cursors.Default;
        }
        //--------------------------------------------------------------------------------------------------------------------
        public static void SaveStateToFile(Byte StructType, String DeviceUniqueKey)
        {
            int i, j, k;

            // A copy is written only when its ID is not negative. A StructType other than 0 or 1
            // writes nothing.
            if (((State.ID >= 0) && (StructType == 0)) ||
                ((tmpState.ID >= 0) && (StructType == 1)))
            {
                Cursor.Current = Cursors.WaitCursor;

                // CreateDirectory does nothing for a folder that already exists, so both levels of
                // the path can be ensured on every save.
                Directory.CreateDirectory(TMP_FOLDER);
                Directory.CreateDirectory(TMP_FOLDER + cGroup.ActiveModule.ModuleName + "\\");

                String FileName = CreateHashString(DeviceUniqueKey + "S" + State.ID.ToString());
                // append is false, so an earlier file is overwritten. Encoding.Unicode writes
                // UTF-16 with a byte order mark, which File.OpenText in the loader detects.
                StreamWriter MyStreamWriter = new StreamWriter(TMP_FOLDER + cGroup.ActiveModule.ModuleName + "\\" + FileName + ".dss", false, Encoding.Unicode);

                if (StructType == 0)
                {
                    // The lines are written in the same order and number that LoadStateFromFile
                    // reads them.
                    MyStreamWriter.WriteLine(State.ValueCount.ToString());

                    for (i = 0; i < State.Group.Length; i++)
                    {
                        for (j = 0; j < State.Group[i].Parameter.Length; j++)
                        {
                            MyStreamWriter.WriteLine(State.Group[i].Parameter[j].Checked.ToString());

                            for (k = 0; k < State.Group[i].Parameter[j].Value.Length; k++)
                            {
                                MyStreamWriter.WriteLine(State.Group[i].Parameter[j].Value[k].ViewerID.ToString());

                                if ((State.Group[i].Parameter[j].Value[k].ViewerID >= 0) && (State.Group[i].Parameter[j].Value[k].ViewerID < Viewer.Length))
                                {
                                    MyStreamWriter.WriteLine(Viewer[State.Group[i].Parameter[j].Value[k].ViewerID].ViewerType.ToString());
                                }
                                else
                                {
                                    // "-1" fills the type line for an out-of-range viewer ID. The
                                    // loader stops at that value's ID range check before it
                                    // reaches the type line.
                                    MyStreamWriter.WriteLine("-1");
                                }

                                MyStreamWriter.WriteLine(State.Group[i].Parameter[j].Value[k].Value);
                            }
                        }
                    }

                    // This is the same format string that the loader passes to ParseExact.
                    MyStreamWriter.WriteLine(State.ExecuteDT.ToString("dd.MM.yyyy HH:mm:ss"));
                }

                if (StructType == 1)
                {
                    MyStreamWriter.WriteLine(tmpState.ValueCount.ToString());

                    for (i = 0; i < tmpState.Group.Length; i++)
                    {
                        for (j = 0; j < tmpState.Group[i].Parameter.Length; j++)
                        {
                            MyStreamWriter.WriteLine(tmpState.Group[i].Parameter[j].Checked.ToString());

                            for (k = 0; k < tmpState.Group[i].Parameter[j].Value.Length; k++)
                            {
                                MyStreamWriter.WriteLine(tmpState.Group[i].Parameter[j].Value[k].ViewerID.ToString());

                                if ((tmpState.Group[i].Parameter[j].Value[k].ViewerID >= 0) && (tmpState.Group[i].Parameter[j].Value[k].ViewerID < Viewer.Length))
                                {
                                    MyStreamWriter.WriteLine(Viewer[tmpState.Group[i].Parameter[j].Value[k].ViewerID].ViewerType.ToString());
                                }
                                else
                                {
                                    MyStreamWriter.WriteLine("-1");
                                }

                                MyStreamWriter.WriteLine(tmpState.Group[i].Parameter[j].Value[k].Value);
                            }
                        }
                    }

                    MyStreamWriter.WriteLine(tmpState.ExecuteDT.ToString("dd.MM.yyyy HH:mm:ss"));
                }

                StreamWriterDispose(ref MyStreamWriter);
                Cursor.Current = Cursors.Default;
            }
        }
        //--------------------------------------------------------------------------------------------------------------------
        public static void ResetStatePage()
        {
            // These are the defaults used when no page file exists or a saved one fails to parse.
            StatePage.ActiveGroup = 0;
            StatePage.FillType = 0;

            for (int i = 0; i < StatePage.Group.Length; i++)
            {
                StatePage.Group[i].ParamNumChecked = false;
                StatePage.Group[i].ParamNum = "";
                StatePage.Group[i].ListWidth = 0;
                StatePage.Group[i].TableHeight = 0;
            }

            // Colors are stored as ARGB integers, matching the int.Parse calls in
            // LoadStatePageFromFile.
            StatePage.ColorPhaseA = Color.Yellow.ToArgb();
            StatePage.ColorPhaseB = Color.Green.ToArgb();
            StatePage.ColorPhaseC = Color.Red.ToArgb();
            StatePage.VectorWidth = 1;
            StatePage.NoBackgroung = false;
        }
        //--------------------------------------------------------------------------------------------------------------------
        public static void LoadStatePageFromFile(int StateID)
        {
            int i;
            String FileName, FileName1, HashStr;
            StreamReader MyStreamReader = null;

            // With an invalid module or version index, the method returns before any reset, so
            // StatePage keeps its current contents.
            if (cGroup.ActiveModule.ModuleIdx < 0 || cGroup.ActiveModule.ModuleIdx >= cSetting.DeviceDllList.Length)
                return;

            if (cGroup.ActiveModule.VersionIdx < 0 || cGroup.ActiveModule.VersionIdx >= cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].Device.Length)
                return;

            // The device description is used both as part of the hash input and as a folder name,
            // so page settings are grouped per device version.
            FileName1 = cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].Device[cGroup.ActiveModule.VersionIdx].Desc;

            // A negative StateID leaves StatePage untouched and the cursor unchanged.
            if (StateID >= 0)
            {
                Cursor.Current = Cursors.WaitCursor;

                // StatePage is reset before reading, so a missing or unreadable file leaves the
                // defaults in place.
                ResetStatePage();

                // SaveStatePageToFile hashes the same "S" + description + StateID string, so both
                // methods resolve to the same file.
                HashStr = CreateHashString("S" + FileName1 + StateID.ToString());

                FileName = SETTING_FOLDER + INTERFACE_SETTING_FOLDER + "\\" + FileName1 + "\\" + HashStr + ".dss";

                if (File.Exists(FileName))
                {
                    try
                    {
                        MyStreamReader = File.OpenText(FileName);
                    }
                    catch
                    {
                        MyStreamReader = null;
                    }
                }

                if (MyStreamReader != null)
                {
                    try
                    {
                        // Layout: active group, fill type, four lines per group, three colors,
                        // vector width, background flag. The number of group blocks comes from
                        // StatePage.Group.Length, so a file saved with another group count is read
                        // out of step, and a resulting parse failure resets the page.
                        StatePage.ActiveGroup = int.Parse(MyStreamReader.ReadLine());
                        StatePage.FillType = byte.Parse(MyStreamReader.ReadLine());

                        for (i = 0; i < StatePage.Group.Length; i++)
                        {
                            StatePage.Group[i].ParamNumChecked = bool.Parse(MyStreamReader.ReadLine());
                            StatePage.Group[i].ParamNum = MyStreamReader.ReadLine();
                            StatePage.Group[i].ListWidth = int.Parse(MyStreamReader.ReadLine());
                            StatePage.Group[i].TableHeight = int.Parse(MyStreamReader.ReadLine());
                        }

                        StatePage.ColorPhaseA = int.Parse(MyStreamReader.ReadLine());
                        StatePage.ColorPhaseB = int.Parse(MyStreamReader.ReadLine());
                        StatePage.ColorPhaseC = int.Parse(MyStreamReader.ReadLine());
                        StatePage.VectorWidth = byte.Parse(MyStreamReader.ReadLine());
                        StatePage.NoBackgroung = bool.Parse(MyStreamReader.ReadLine());

                        // A saved active group past the current group count falls back to 0. For
                        // example, a saved 4 with 3 groups loaded becomes 0.
                        if (StatePage.ActiveGroup >= State.Group.Length) StatePage.ActiveGroup = 0;
                    }
                    catch
                    {
                        ResetStatePage();
                    }

                    StreamReaderDispose(ref MyStreamReader);
                }

                Cursor.Current = Cursors.Default;
            }
        }
        //--------------------------------------------------------------------------------------------------------------------
        public static void SaveStatePageToFile(int StateID)
        {
            int i;
            String FileName, FileName1, HashStr;
            StreamWriter MyStreamWriter = null;

            // A negative StateID returns before the cursor changes, so the finally block below is
            // not entered.
            if (StateID < 0) return;

            // The finally block also runs on the two early returns below, where the writer is
            // still null, so the cursor is always restored.
            try
            {
                Cursor.Current = Cursors.WaitCursor;

                if (cGroup.ActiveModule.ModuleIdx < 0 || cGroup.ActiveModule.ModuleIdx >= cSetting.DeviceDllList.Length)
                    return;

                if (cGroup.ActiveModule.VersionIdx < 0 || cGroup.ActiveModule.VersionIdx >= cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].Device.Length)
                    return;

                FileName1 = cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].Device[cGroup.ActiveModule.VersionIdx].Desc;

                // Each level of the path is ensured in turn, down to the per-device folder.
                Directory.CreateDirectory(SETTING_FOLDER);
                Directory.CreateDirectory(SETTING_FOLDER + INTERFACE_SETTING_FOLDER + "\\");
                Directory.CreateDirectory(SETTING_FOLDER + INTERFACE_SETTING_FOLDER + "\\" + FileName1 + "\\");

                HashStr = CreateHashString("S" + FileName1 + StateID.ToString());

                FileName = SETTING_FOLDER + INTERFACE_SETTING_FOLDER + "\\" + FileName1 + "\\" + HashStr + ".dss";

                // append is false, so an earlier file is overwritten, and UTF-16 with a byte order
                // mark is written as in SaveStateToFile.
                MyStreamWriter = new StreamWriter(FileName, false, Encoding.Unicode);

                // The write order must match the read order in LoadStatePageFromFile line for
                // line.
                MyStreamWriter.WriteLine(StatePage.ActiveGroup.ToString());
                MyStreamWriter.WriteLine(StatePage.FillType.ToString());

                for (i = 0; i < StatePage.Group.Length; i++)
                {

                    MyStreamWriter.WriteLine(StatePage.Group[i].ParamNumChecked.ToString());
                    MyStreamWriter.WriteLine(StatePage.Group[i].ParamNum);
                    MyStreamWriter.WriteLine(StatePage.Group[i].ListWidth.ToString());
                    MyStreamWriter.WriteLine(StatePage.Group[i].TableHeight.ToString());

                }
                MyStreamWriter.WriteLine(StatePage.ColorPhaseA.ToString());
                MyStreamWriter.WriteLine(StatePage.ColorPhaseB.ToString());
                MyStreamWriter.WriteLine(StatePage.ColorPhaseC.ToString());
                MyStreamWriter.WriteLine(StatePage.VectorWidth.ToString());
                MyStreamWriter.WriteLine(StatePage.NoBackgroung.ToString());
            }
            finally
            {
                StreamWriterDispose(ref MyStreamWriter);

                Cursor.Current = Cursors.Default;
            }
        }
        //********************************** –абота со структурой данных **************************************************************
        public static void DataStructInit()
        {
            // An ID of -1 marks that no data set has been loaded into either copy.
            Data.ID = -1;
            tmpData.ID = -1;

            Data.FixedTypes = false;
            tmpData.FixedTypes = false;

            Data.ValType = 0;
            tmpData.ValType = 0;

            Data.PeriodType = 0;
            tmpData.PeriodType = 0;

            // The period count starts at 1; the other counts start at 0.
            Data.PeriodCount = 1;
            tmpData.PeriodCount = 1;

            Data.SeasonRead = false;
            tmpData.SeasonRead = false;

            Data.APCount = 0;
            tmpData.APCount = 0;

            Data.MCCount = 0;
            tmpData.MCCount = 0;

            Data.TariffCount = 0;
            tmpData.TariffCount = 0;

            // Zero-length arrays keep each array length equal to its count, so the loops in
            // ResetDataStruct run zero times instead of meeting null.
            Data.AP = new AP_ITEM[Data.APCount];
            tmpData.AP = new AP_ITEM[tmpData.APCount];

            Data.MC = new DATA_ITEM[Data.MCCount];
            tmpData.MC = new DATA_ITEM[tmpData.MCCount];

            Data.MCInfo = new MC_INFO[Data.MCCount];
            tmpData.MCInfo = new MC_INFO[tmpData.MCCount];

            Data.MCDevice = new MC_DEVICE[Data.MCCount];
            tmpData.MCDevice = new MC_DEVICE[tmpData.MCCount];

            Data.Tariff = new DATA_ITEM[Data.TariffCount];
            tmpData.Tariff = new DATA_ITEM[tmpData.TariffCount];

            Data.ExecuteDT = DateTime.MinValue;
            tmpData.ExecuteDT = DateTime.MinValue;
        }
        //--------------------------------------------------------------------------------------------------------------------
        public unsafe static int LoadDataStruct(int DeviceID, int DataID)
        {
            int i, ErrCode = 0;
            int AbsParam = 0;

            // These descriptors are filled through pointers by the cSetting queries below.
            cSetting.DATA_DESC DataDesc = new cSetting.DATA_DESC();
            cSetting.AP_DESC APDesc = new cSetting.AP_DESC();
            cSetting.MC_DESC MCDesc = new cSetting.MC_DESC();
            cSetting.TARIFF_DESC TariffDesc = new cSetting.TARIFF_DESC();

            // ѕовторна€ инициализаци€
            DataStructInit();

            // «агрузка параметров дл€ одного набора данных
            Data.ID = DataID;
            tmpData.ID = DataID;

            Cursor.Current = Cursors.WaitCursor;

            // Only a failure here skips all the loading that follows, and that error code is
            // returned as it is.
            ErrCode = cSetting.DeviceGetDataDesc(DeviceID, Data.ID, &DataDesc);

            if (ErrCode == 0)
            {
                // EditType 0 sets FixedTypes to true; any other EditType sets it to false.
                if (DataDesc.EditType == 0)
                {
                    Data.FixedTypes = true;
                }
                else Data.FixedTypes = false;

                tmpData.FixedTypes = Data.FixedTypes;
                Data.ValType = DataDesc.ValType;
                tmpData.ValType = DataDesc.ValType;
                Data.PeriodType = DataDesc.PeriodType;
                tmpData.PeriodType = DataDesc.PeriodType;
                Data.PeriodCount = DataDesc.PeriodCount;
                tmpData.PeriodCount = DataDesc.PeriodCount;
                // Every array is allocated with its count, which keeps the length-equals-count
                // rule that ResetDataStruct relies on.
                Data.MCCount = DataDesc.MCCount;
                tmpData.MCCount = DataDesc.MCCount;
                Data.MC = new DATA_ITEM[Data.MCCount];
                tmpData.MC = new DATA_ITEM[tmpData.MCCount];
                Data.MCInfo = new MC_INFO[Data.MCCount];
                tmpData.MCInfo = new MC_INFO[tmpData.MCCount];
                Data.MCDevice = new MC_DEVICE[Data.MCCount];
                tmpData.MCDevice = new MC_DEVICE[tmpData.MCCount];
                Data.TariffCount = DataDesc.TariffCount;
                tmpData.TariffCount = DataDesc.TariffCount;
                Data.Tariff = new DATA_ITEM[Data.TariffCount];
                tmpData.Tariff = new DATA_ITEM[tmpData.TariffCount];

                // A failed MC query marks that entry's CaptionID and ID as -1, and the loop goes
                // on. Its code is overwritten by the AP count query later, so it is never
                // returned.
                for (i = 0; i < Data.MCCount; i++)
                {
                    ErrCode = cSetting.DeviceGetMCDesc(DeviceID, Data.ID, i, &MCDesc);

                    if (ErrCode == 0)
                    {
                        Data.MC[i].CaptionID = MCDesc.CaptionID;
                        tmpData.MC[i].CaptionID = MCDesc.CaptionID;
                        Data.MC[i].ID = MCDesc.MCID;
                        tmpData.MC[i].ID = MCDesc.MCID;
                    }
                    else
                    {
                        Data.MC[i].CaptionID = -1;
                        tmpData.MC[i].CaptionID = -1;
                        Data.MC[i].ID = -1;
                        tmpData.MC[i].ID = -1;
                    }

                }

                // Tariff failures are handled like MC failures: the entry gets -1 and the code is
                // overwritten later.
                for (i = 0; i < Data.TariffCount; i++)
                {
                    ErrCode = cSetting.DeviceGetTariffDesc(DeviceID, Data.ID, i, &TariffDesc);

                    if (ErrCode == 0)
                    {
                        Data.Tariff[i].CaptionID = TariffDesc.CaptionID;
                        tmpData.Tariff[i].CaptionID = TariffDesc.CaptionID;
                        Data.Tariff[i].ID = TariffDesc.TariffID;
                        tmpData.Tariff[i].ID = TariffDesc.TariffID;
                    }
                    else
                    {
                        Data.Tariff[i].CaptionID = -1;
                        tmpData.Tariff[i].CaptionID = -1;
                        Data.Tariff[i].ID = -1;
                        tmpData.Tariff[i].ID = -1;
                    }
                }

                // AbsParam receives the AP count through its address.
                ErrCode = cSetting.DeviceGetAPCount(DeviceID, Data.ID, &AbsParam);

                if (ErrCode == 0)
                {
                    Data.APCount = AbsParam;
                    tmpData.APCount = AbsParam;

                    Data.AP = new AP_ITEM[Data.APCount];
                    tmpData.AP = new AP_ITEM[tmpData.APCount];

                    // After this loop, ErrCode holds the result of the last AP description query
                    // only. Earlier failures just leave their entries at -1.
                    for (i = 0; i < Data.APCount; i++)
                    {
                        ErrCode = cSetting.DeviceGetAPDesc(DeviceID, Data.ID, i, &APDesc);

                        if (ErrCode == 0)
                        {
                            Data.AP[i].CaptionID = APDesc.CaptionID;
                            tmpData.AP[i].CaptionID = APDesc.CaptionID;
                            Data.AP[i].ID = APDesc.APID;
                            tmpData.AP[i].ID = APDesc.APID;
                        }
                        else
                        {
                            Data.AP[i].CaptionID = -1;
                            tmpData.AP[i].CaptionID = -1;
                            Data.AP[i].ID = -1;
                            tmpData.AP[i].ID = -1;
                        }
                    }
                }
                else
                {
                    // A failed count query is treated as having no APs: the count is 0 and the
                    // error is cleared. The AP arrays stay zero-length from DataStructInit, and
                    // tmpData.APCount stays at its initial 0.
                    Data.APCount = 0;
                    ErrCode = 0;
                }
            }

            Cursor.Current = Cursors.Default;

            return ErrCode;
        }
        //--------------------------------------------------------------------------------------------------------------------
        public static void ResetDataStruct(Byte StructType)
        {
            int i;
            // TmpDT is the earliest start date allowed; the current time replaces it only when the
            // clock is later.
            DateTime TmpDT = new DateTime(2001, 1, 1, 0, 0, 0);

            if (StructType == 0)
            {
                // ¬рем€

                Data.ExecuteType = 0; // —писок состо€ний Ч 0, диапазон Ч 1

                Data.StartDT = TmpDT;

                if (DateTime.Compare(DateTime.Now, TmpDT) > 0) Data.StartDT = DateTime.Now;

                // The start time is truncated to midnight by formatting year.month.day with "
                // 00:00:00" and parsing it back with the current culture. A time of 14:30 becomes
                // 00:00 of the same day, and EndDT becomes 00:00 of the next day.
                Data.StartDT = DateTime.Parse(Data.StartDT.Year.ToString() + (".") + Data.StartDT.Month.ToString() + (".") + Data.StartDT.Day.ToString() + (" 00:00:00"));
                Data.EndDT = Data.StartDT.AddDays(1);

                // ƒетальные срезы
                if ((Data.PeriodType >= 3) && (Data.PeriodType < 6))
                {
                    // A PeriodType of 3, 4 or 5 is copied together with its count. Any other type
                    // falls back to type 3 with count 1. For example, type 4 with count 2 stays 4
                    // and 2, while type 1 becomes 3 and 1.
                    Data.DeepPeriodType = Data.PeriodType;
                    Data.DeepPeriodCount = Data.PeriodCount;
                }
                else
                {
                    Data.DeepPeriodType = 3;
                    Data.DeepPeriodCount = 1;
                }

                // ‘ормат переходов
                Data.ExecuteSetting = true;
                // MaxValue marks a summer or winter start date that has not been set.
                Data.SeasonChange = false;
                Data.SummerStartDT = DateTime.MaxValue;
                Data.WinterStartDT = DateTime.MaxValue;

                // The AP selections are cleared and each AP's MCIndex list is emptied.
                for (i = 0; i < Data.APCount; i++)
                {
                    Data.AP[i].Checked = false;
                    Data.AP[i].MCIndex = new int[0];
                }

                for (i = 0; i < Data.MCCount; i++)
                {
                    Data.MC[i].Checked = false;
                    // The PQ fields get -1 and the device fields get 0 or an empty identifier, as
                    // their unset values.
                    Data.MCInfo[i].PQGroup = -1;
                    Data.MCInfo[i].PQType = -1;
                    Data.MCInfo[i].PQMSU = -1;
                    Data.MCDevice[i].ID = 0;
                    Data.MCDevice[i].NetAddress = 0;
                    Data.MCDevice[i].Address = 0;
                    Data.MCDevice[i].Identifier = "";
                }

                for (i = 0; i < Data.TariffCount; i++)
                {
                    Data.Tariff[i].Checked = false;
                }

                // When exactly one AP, MC or tariff exists, it is checked automatically. With
                // APCount 1, AP[0] is checked; with 2 or more, none are.
                if (Data.APCount == 1) Data.AP[0].Checked = true;
                if (Data.MCCount == 1) Data.MC[0].Checked = true;
                if (Data.TariffCount == 1) Data.Tariff[0].Checked = true;

                Data.ExecuteDT = DateTime.MinValue;
            }

            // This branch repeats the StructType 0 reset for tmpData, using tmpData's own period
            // type and counts.
            if (StructType == 1)
            {
                // ¬рем€

                tmpData.ExecuteType = 0; // —писок состо€ний Ч 0, диапазон Ч 1

                tmpData.StartDT = TmpDT;

                if (DateTime.Compare(DateTime.Now, TmpDT) > 0) tmpData.StartDT = DateTime.Now;

                // The same midnight truncation as for Data, so both copies start their ranges at
                // 00:00 of the same day.
                tmpData.StartDT = DateTime.Parse(tmpData.StartDT.Year.ToString() + (".") + tmpData.StartDT.Month.ToString() + (".") + tmpData.StartDT.Day.ToString() + (" 00:00:00"));
                tmpData.EndDT = tmpData.StartDT.AddDays(1);

                // ƒетальные срезы
                if ((tmpData.PeriodType >= 3) && (tmpData.PeriodType < 6))
                {
                    tmpData.DeepPeriodType = tmpData.PeriodType;
                    tmpData.DeepPeriodCount = tmpData.PeriodCount;
                }
                else
                {
                    tmpData.DeepPeriodType = 3;
                    tmpData.DeepPeriodCount = 1;
                }

                // ‘ормат переходов
                tmpData.ExecuteSetting = true;
                tmpData.SeasonChange = false;
                tmpData.SummerStartDT = DateTime.MaxValue;
                tmpData.WinterStartDT = DateTime.MaxValue;

                for (i = 0; i < tmpData.APCount; i++)
                {
                    tmpData.AP[i].Checked = false;
                    tmpData.AP[i].MCIndex = new int[0];
                }

                for (i = 0; i < tmpData.MCCount; i++)
                {
                    tmpData.MC[i].Checked = false;
                    tmpData.MCInfo[i].PQGroup = -1;
                    tmpData.MCInfo[i].PQType = -1;
                    tmpData.MCInfo[i].PQMSU = -1;
                    tmpData.MCDevice[i].ID = 0;
                    tmpData.MCDevice[i].NetAddress = 0;
                    tmpData.MCDevice[i].Address = 0;
                    tmpData.MCDevice[i].Identifier = "";
                }

                for (i = 0; i < tmpData.TariffCount; i++)
                {
                    tmpData.Tariff[i].Checked = false;
                }

                // The same single-item auto-check as for Data is applied to tmpData's counts.
                if (tmpData.APCount == 1) tmpData.AP[0].Checked = true;
                if (tmpData.MCCount == 1) tmpData.MC[0].Checked = true;
                if (tmpData.TariffCount == 1) tmpData.Tariff[0].Checked = true;

                tmpData.ExecuteDT = DateTime.MinValue;
            }
        }
    }
}
