/*
 * Builds and persists the configuration tree held in the shared static Config and tmpConfig
 * structures. It also handles the per-group ConfigPage layout and the state Viewer list.
 * LoadConfigStruct queries the device through cSetting for groups, parameters, value editors,
 * subgroups and value captions, and gives both structures the same shape. The config file methods
 * then fill or dump only the State, Value and ExecuteDT fields of that shape, so LoadConfigStruct
 * must have run for the same config first. Every file is line-per-field text written with UTF-16
 * encoding and read back in the order it is written; the device loaders return 0 or an error code,
 * while the user-file methods return true on success.
 */
namespace AdminTools
{
    public partial class cMain
    {
        // *****************************************************************************
        //
        // Load whole tree (without value) of the config into
        // AdminTools structure from the device
        // returns 0 if successful, the coded error otherwise
        //
        public unsafe static int LoadConfigStruct(int DeviceID, int ConfigID)
        {
            // Walks the device's config tree top-down: editors first, then the config description,
            // each group, its parameters and each parameter's values, then subgroup indices and
            // value captions. Config and tmpConfig get identical shapes, so the file methods can
            // index both the same way. The loops test rc in their conditions, so the first error
            // ends the whole walk and is returned. Example: one group with 3 parameters and a
            // ValueCount of 2 makes 6 DeviceGetValueEditor calls and leaves ValueCount at 6 on
            // both structures.
            int i, j, k;
            int rc = 0;
            int EditorID;
            int Caption;
            cSetting.CONFIG_DESC uConfig = new cSetting.CONFIG_DESC();
            cSetting.GROUP_DESC uGroup = new cSetting.GROUP_DESC();
            cSetting.PARAMETER_DESC uParameter = new cSetting.PARAMETER_DESC();
            //
            ConfigStructInit();
            //
            Config.ID = ConfigID;
            tmpConfig.ID = ConfigID;
            // ValueCount starts at 0 and goes up once per value whose editor query succeeds; the
            // file loaders compare it with the count stored at the top of a file.
            Config.ValueCount = 0;
            tmpConfig.ValueCount = 0;
            //
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            //
            rc = LoadConfigEditor(DeviceID, Config.ID);
            // The EditorID range check below tests against Editor.Length, so this step runs first;
            // any nonzero code skips the whole tree and is returned unchanged.
            if (rc == 0) // Editors are loaded
            {
                // uConfig is a local struct, so its address can be taken without pinning; the
                // method is unsafe only for these pointer arguments.
                rc = cSetting.DeviceGetConfigDesc(DeviceID, Config.ID, &uConfig);
                if (rc == 0)
                {
                    //
                    ConfigPage.Group = new CONFIG_PAGE_GROUP[uConfig.GroupCount];
                    //
                    Config.Group = new CONFIG_GROUP[uConfig.GroupCount];
                    // ConfigPage.Group, Config.Group and tmpConfig.Group are all sized from the
                    // device's group count, so index i means the same group in all three.
                    tmpConfig.Group = new CONFIG_GROUP[uConfig.GroupCount];
                    //
                    for (i = 0; (i < Config.Group.Length) && (rc == 0); i++)
                    {
                        //
                        Config.Group[i].CaptionID = -1;
                        // The group gets a -1 caption and empty arrays first, so if its
                        // description query fails it still has non-null arrays for the reset, save
                        // and load loops.
                        tmpConfig.Group[i].CaptionID = -1;
                        //
                        //
                        Config.Group[i].Parameter = new CONFIG_PARAMETER[0];
                        tmpConfig.Group[i].Parameter = new CONFIG_PARAMETER[0];
                        //
                        Config.Group[i].ValueCaptionID = new int[0];
                        tmpConfig.Group[i].ValueCaptionID = new int[0];
                        //
                        rc = cSetting.DeviceGetGroupDesc(DeviceID, Config.ID, i, &uGroup);
                        // The parameter array is sized by ParameterCount and the value caption
                        // array by ValueCount; that same group ValueCount is also the number of
                        // values each of its parameters gets below.
                        if (rc == 0)
                        {
                            //
                            Config.Group[i].CaptionID = uGroup.CaptionID;
                            tmpConfig.Group[i].CaptionID = uGroup.CaptionID;
                            //
                            Config.Group[i].Parameter = new CONFIG_PARAMETER[uGroup.ParameterCount];
                            tmpConfig.Group[i].Parameter = new CONFIG_PARAMETER[uGroup.ParameterCount];
                            //
                            Config.Group[i].ValueCaptionID = new int[uGroup.ValueCount];
                            tmpConfig.Group[i].ValueCaptionID = new int[uGroup.ValueCount];
                            //
                            for (j = 0; (j < Config.Group[i].Parameter.Length) && (rc == 0); j++)
                            {
                                //
                                Config.Group[i].Parameter[j].CaptionID = -1;
                                // A caption of -1, type 0 and an empty value array stay in place
                                // if this parameter's query fails.
                                tmpConfig.Group[i].Parameter[j].CaptionID = -1;
                                //
                                Config.Group[i].Parameter[j].ParamType = 0;
                                tmpConfig.Group[i].Parameter[j].ParamType = 0;
                                //
                                Config.Group[i].Parameter[j].Value = new CONFIG_VALUE[0];
                                tmpConfig.Group[i].Parameter[j].Value = new CONFIG_VALUE[0];
                                //
                                rc = cSetting.DeviceGetParameterDesc(DeviceID, Config.ID, i, j, &uParameter);
                                if (rc == 0)
                                {
                                    //
                                    Config.Group[i].Parameter[j].CaptionID = uParameter.CaptionID;
                                    tmpConfig.Group[i].Parameter[j].CaptionID = uParameter.CaptionID;
                                    //
                                    Config.Group[i].Parameter[j].ParamType = uParameter.ParamType;
                                    tmpConfig.Group[i].Parameter[j].ParamType = uParameter.ParamType;
                                    //
                                    Config.Group[i].Parameter[j].Value = new CONFIG_VALUE[uGroup.ValueCount];
                                    // Every parameter of the group has exactly uGroup.ValueCount
                                    // values, the same length as the group's ValueCaptionID array.
                                    tmpConfig.Group[i].Parameter[j].Value = new CONFIG_VALUE[uGroup.ValueCount];
                                    //
                                    for (k = 0; (k < Config.Group[i].Parameter[j].Value.Length) && (rc == 0); k++)
                                    {
                                        //
                                        Config.Group[i].Parameter[j].Value[k].EditorID = -1;
                                        // EditorID stays -1 unless the device reports an index
                                        // inside the Editor array.
                                        tmpConfig.Group[i].Parameter[j].Value[k].EditorID = -1;
                                        //
                                        rc = cSetting.DeviceGetValueEditor(DeviceID, Config.ID, i, j, k, &EditorID);
                                        if (rc == 0)
                                        {
                                            //
                                            Config.ValueCount++;
                                            // The count is raised before the range check, so a
                                            // value with an out-of-range editor is still counted
                                            // even though the walk then stops.
                                            tmpConfig.ValueCount++;
                                            //
                                            if ((EditorID >= 0) && (EditorID < Editor.Length))
                                            {
                                                Config.Group[i].Parameter[j].Value[k].EditorID = EditorID;
                                                tmpConfig.Group[i].Parameter[j].Value[k].EditorID = EditorID;
                                            }
                                            else
                                            {
                                                // A fixed code, distinct from the device calls'
                                                // codes, marks an out-of-range editor index; the rc
                                                // checks in every enclosing loop condition then end
                                                // the walk.
                                                rc = -2000000000;
                                            }
                                            //
                                        } // rc == 0
                                        //
                                    } // for k
                                    //
                                } // rc == 0
                                //
                            } // for j
                            //
                            if (rc == 0)
                            {
                                // Subgroup indices are read in a separate pass, only after all
                                // values succeeded. This loop has no rc test, so it visits every
                                // parameter; after the first failing query, the rest keep SubGroup
                                // -1 without further calls. rc is then forced back to 0, so a
                                // subgroup failure leaves only -1 indices and does not fail the
                                // load.
                                for (j = 0; j < Config.Group[i].Parameter.Length; j++)
                                {
                                    //
                                    int SubGroup = -1;
                                    //
                                    if (rc == 0)
                                    {
                                        rc = cSetting.DeviceGetParameterSubGroupIndex(DeviceID, Config.ID, i, j, &SubGroup);
                                    }
                                    //
                                    Config.Group[i].Parameter[j].SubGroup = SubGroup;
                                    tmpConfig.Group[i].Parameter[j].SubGroup = SubGroup;
                                    //
                                } // for j
                                //
                                rc = 0;
                            } // rc == 0
                            //
                            if (rc == 0)
                            {
                                // Value captions are read per value column of the group; a failing
                                // query leaves the remaining entries at 0, the default of a new
                                // int array, and ends the walk with that code.
                                for (j = 0; (j < Config.Group[i].ValueCaptionID.Length) && (rc == 0); j++)
                                {
                                    //
                                    rc = cSetting.DeviceGetValueDesc(DeviceID, Config.ID, i, j, &Caption);
                                    if (rc == 0)
                                    {
                                        // Only caption IDs are stored, and the same ID goes into
                                        // both structures.
                                        Config.Group[i].ValueCaptionID[j] = Caption;
                                        tmpConfig.Group[i].ValueCaptionID[j] = Caption;
                                    } // rc == 0
                                    //
                                } // for j
                                //
                            } // rc == 0
                            //
                        } // rc == 0
                        //
                    } // for i
                    //
                } // rc == 0
                //
            } // rc == 0
            //
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            //
            return rc;
        }
        //
        // *****************************************************************************
        //
        // Reset the value of the struct.StructType=0:Dev struct, StructType=1:Temp struct
        //
        public static void ResetConfigStruct(
            byte StructType)
        {
            // StructType 0 clears Config and 1 clears tmpConfig; any other value changes nothing.
            // Only State, the Value strings and ExecuteDT are cleared; arrays, captions and
            // EditorIDs from LoadConfigStruct keep their shape, so a file load can refill them in
            // place.
            int i, j, k;
            //
            if (StructType == 0)
            {
                for (i = 0; i < Config.Group.Length; i++)
                {
                    for (j = 0; j < Config.Group[i].Parameter.Length; j++)
                    {
                        Config.Group[i].Parameter[j].State = 0;
                        //
                        for (k = 0; k < Config.Group[i].Parameter[j].Value.Length; k++)
                        {
                            // Values become empty strings rather than null, so a later save writes
                            // an empty line for each.
                            Config.Group[i].Parameter[j].Value[k].Value = "";
                        } // for k
                        //
                    } // for j
                    //
                } // for i
                //
                Config.ExecuteDT = System.DateTime.MinValue;
                //
            } // devstruct
            //
            if (StructType == 1)
            {
                for (i = 0; i < tmpConfig.Group.Length; i++)
                {
                    for (j = 0; j < tmpConfig.Group[i].Parameter.Length; j++)
                    {
                        tmpConfig.Group[i].Parameter[j].State = 0;
                        //
                        for (k = 0; k < tmpConfig.Group[i].Parameter[j].Value.Length; k++)
                        {
                            tmpConfig.Group[i].Parameter[j].Value[k].Value = "";
                        } // for k
                        //
                    } // for j
                    //
                } // for i
                //
                tmpConfig.ExecuteDT = System.DateTime.MinValue;
                //
            } // tmpstruct
            //
        }
        //
        // *****************************************************************************
        //
        // Load config from a file into the struct.
        // StructType=0:Dev struct, StructType=1:Temp struct
        //
        public static void LoadConfigFromFile(
            byte StructType,
            string DeviceUniqueKey)
        {
            // Fills the selected structure from its temp file after resetting it, so a missing,
            // unreadable or mismatching file leaves it cleared. Line by line, the file holds: the
            // value count; then per parameter a State line followed by three lines per value
            // (EditorID, editor type, value text); and last the execution time. Example: one group
            // with 2 parameters of 2 values each gives 1 + 2 × (1 + 3 × 2) + 1 = 16 lines.
            int i, j, k;
            ulong ValueCount = 0;
            byte EditorType;
            int EditorID;
            string File;
            string FileHash;
            System.IO.StreamReader sr = null;
            bool ErrorOccured = false;
            //
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            //
            ValueCount = 0;
            //
            ResetConfigStruct(StructType);
            //
            FileHash = CreateHashString(DeviceUniqueKey + "C" + Config.ID.ToString());
            // The name is a hash of the device key and Config.ID, used for tmpConfig too because
            // LoadConfigStruct gives both structures the same ID. The file lives in a per-module
            // folder under TMP_FOLDER.
            File = TMP_FOLDER + cGroup.ActiveModule.ModuleName + "\\" + FileHash + ".dss";
            //
            if (System.IO.File.Exists(File) == true)
            {
                try
                {
                    // File.OpenText reads UTF-8 by default but detects the byte order mark that
                    // the Unicode StreamWriter writes, so the UTF-16 file decodes correctly; an
                    // open failure is handled like a missing file.
                    sr = System.IO.File.OpenText(File);
                }
                catch
                {
                    sr = null;
                }
            }
            //
            if (sr != null)
            {
                try
                {
                    if (StructType == 0)
                    {
                        // If the stored count differs from the one built by LoadConfigStruct,
                        // nothing else is read and the structure stays reset.
                        ValueCount = ulong.Parse(sr.ReadLine());
                        //
                        if (ValueCount == Config.ValueCount)
                        {
                            for (i = 0; (i < Config.Group.Length) && (ErrorOccured == false); i++)
                            {
                                for (j = 0; (j < Config.Group[i].Parameter.Length) && (ErrorOccured == false); j++)
                                {
                                    Config.Group[i].Parameter[j].State =
                                        byte.Parse(sr.ReadLine());
                                    //
                                    for (k = 0; (k < Config.Group[i].Parameter[j].Value.Length) && (ErrorOccured == false); k++)
                                    {
                                        // A value is accepted only when the in-memory EditorID is
                                        // in range, the stored EditorID equals it and the stored
                                        // editor type equals that editor's current type. The first
                                        // mismatch sets ErrorOccured, which stops all three loops,
                                        // but values read before it are kept.
                                        EditorID = int.Parse(sr.ReadLine());
                                        //
                                        if ((Config.Group[i].Parameter[j].Value[k].EditorID >= 0) &&
                                            (Config.Group[i].Parameter[j].Value[k].EditorID < Editor.Length))
                                        {
                                            if (EditorID == Config.Group[i].Parameter[j].Value[k].EditorID)
                                            {
                                                EditorType = byte.Parse(sr.ReadLine());
                                                //
                                                if (EditorType == Editor[Config.Group[i].Parameter[j].Value[k].EditorID].EditorType)
                                                {
                                                    // The value text is taken as exactly one line, as
                                                    // written by the save methods.
                                                    Config.Group[i].Parameter[j].Value[k].Value = sr.ReadLine();
                                                }
                                                else
                                                {
                                                    ErrorOccured = true;
                                                }
                                            }
                                            else
                                            {
                                                ErrorOccured = true;
                                            }
                                        }
                                        else
                                        {
                                            ErrorOccured = true;
                                        }
                                        //
                                    } // for k
                                } // for j
                            } // for i
                            //
                            try
                            {
                                // The time is read from whatever line follows the point where
                                // reading stopped; if it does not match the format, ExecuteDT
                                // falls back to MinValue, the same value the reset uses.
                                Config.ExecuteDT = System.DateTime.ParseExact(sr.ReadLine(), "dd.MM.yyyy HH:mm:ss", null);
                            }
                            catch
                            {
                                Config.ExecuteDT = System.DateTime.MinValue;
                            }
                            //
                        } // ValueCount == Config.ValueCount
                        //
                    } // StructType==0
                    //
                    if (StructType == 1)
                    {
                        // Same layout and checks as the StructType 0 branch, applied to tmpConfig
                        // and compared against tmpConfig.ValueCount.
                        ValueCount = ulong.Parse(sr.ReadLine());
                        //
                        if (ValueCount == tmpConfig.ValueCount)
                        {
                            for (i = 0; (i < tmpConfig.Group.Length) && (ErrorOccured == false); i++)
                            {
                                for (j = 0; (j < tmpConfig.Group[i].Parameter.Length) && (ErrorOccured == false); j++)
                                {
                                    tmpConfig.Group[i].Parameter[j].State =
                                        byte.Parse(sr.ReadLine());
                                    //
                                    for (k = 0; (k < tmpConfig.Group[i].Parameter[j].Value.Length) && (ErrorOccured == false); k++)
                                    {
                                        EditorID = int.Parse(sr.ReadLine());
                                        //
                                        if ((tmpConfig.Group[i].Parameter[j].Value[k].EditorID >= 0) &&
                                            (tmpConfig.Group[i].Parameter[j].Value[k].EditorID < Editor.Length))
                                        {
                                            if (EditorID == tmpConfig.Group[i].Parameter[j].Value[k].EditorID)
                                            {
                                                EditorType = byte.Parse(sr.ReadLine());
                                                //
                                                if (EditorType == Editor[tmpConfig.Group[i].Parameter[j].Value[k].EditorID].EditorType)
                                                {
                                                    tmpConfig.Group[i].Parameter[j].Value[k].Value = sr.ReadLine();
                                                }
                                                else
                                                {
                                                    ErrorOccured = true;
                                                }
                                            }
                                            else
                                            {
                                                ErrorOccured = true;
                                            }
                                        }
                                        else
                                        {
                                            ErrorOccured = true;
                                        }
                                        //
                                    } // for k
                                } // for j
                            } // for i
                            //
                            try
                            {
                                tmpConfig.ExecuteDT = System.DateTime.ParseExact(sr.ReadLine(), "dd.MM.yyyy HH:mm:ss", null);
                            }
                            catch
                            {
                                tmpConfig.ExecuteDT = System.DateTime.MinValue;
                            }
                            //
                        } // ValueCount == tmpConfig.ValueCount
                        //
                    } // StructType==1
                }
                catch
                {
                    // Parse failures land here, including a null line at end of file handed to a
                    // Parse method; they clear the structure again and discard values already
                    // read.
                    ResetConfigStruct(StructType);
                }
                //
                StreamReaderDispose(ref sr);
            }
            //
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }
        //
        // *****************************************************************************
        //
        // Save config struct to a file.
        // StructType=0:Dev struct, StructType=1:Temp struct
        //
        public static void SaveConfigToFile(
            byte StructType,
            string DeviceUniqueKey)
        {
            // Writes the selected structure in the layout LoadConfigFromFile reads, replacing any
            // earlier file. Nothing is written unless the chosen structure has a non-negative ID,
            // and a StructType other than 0 or 1 writes nothing.
            int i, j, k;
            //
            if (((Config.ID >= 0) && (StructType == 0)) ||
                ((tmpConfig.ID >= 0) && (StructType == 1)))
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                //
                // Create folder if do not exist
                //
                System.IO.Directory.CreateDirectory(TMP_FOLDER);
                // CreateDirectory does nothing for folders that already exist, so these calls only
                // matter on the first save.
                System.IO.Directory.CreateDirectory(TMP_FOLDER + cGroup.ActiveModule.ModuleName + "\\");
                //
                string File;
                string FileHash;
                System.IO.StreamWriter sw;
                //
                FileHash = CreateHashString(DeviceUniqueKey + "C" + Config.ID.ToString());
                File = TMP_FOLDER + cGroup.ActiveModule.ModuleName + "\\" + FileHash + ".dss";
                // The false argument truncates an existing file, and Unicode encoding writes
                // UTF-16 with a byte order mark that the reader detects.
                sw = new System.IO.StreamWriter(File, false, System.Text.Encoding.Unicode);
                //
                if (StructType == 0)
                {
                    sw.WriteLine(Config.ValueCount.ToString());
                    //
                    for (i = 0; i < Config.Group.Length; i++)
                    {
                        for (j = 0; j < Config.Group[i].Parameter.Length; j++)
                        {
                            // State is written as its plain number, which the loader parses back
                            // as a byte.
                            sw.WriteLine(Config.Group[i].Parameter[j].State.ToString());
                            //
                            for (k = 0; k < Config.Group[i].Parameter[j].Value.Length; k++)
                            {
                                // EditorID is written as is; when it is out of range the type line
                                // gets -1, which the loader never reaches because it rejects
                                // out-of-range editors first.
                                sw.WriteLine(Config.Group[i].Parameter[j].Value[k].EditorID);
                                //
                                if ((Config.Group[i].Parameter[j].Value[k].EditorID >= 0) &&
                                    (Config.Group[i].Parameter[j].Value[k].EditorID < Editor.Length))
                                {
                                    sw.WriteLine(Editor[Config.Group[i].Parameter[j].Value[k].EditorID].EditorType.ToString());
                                }
                                else
                                {
                                    sw.WriteLine("-1");
                                }
                                //
                                sw.WriteLine(Config.Group[i].Parameter[j].Value[k].Value);
                                //
                            } // for k
                        } // for j
                    } // for i
                    //
                    sw.WriteLine(Config.ExecuteDT.ToString("dd.MM.yyyy HH:mm:ss"));
                    //
                } // StructType==0
                //
                if (StructType == 1)
                {
                    // The tmpConfig branch repeats the same layout. Both branches end with the
                    // execution time in dd.MM.yyyy HH:mm:ss, whose ':' separators follow the
                    // current culture, as does the ParseExact call with a null provider that reads
                    // it back.
                    sw.WriteLine(tmpConfig.ValueCount.ToString());
                    //
                    for (i = 0; i < tmpConfig.Group.Length; i++)
                    {
                        for (j = 0; j < tmpConfig.Group[i].Parameter.Length; j++)
                        {
                            sw.WriteLine(tmpConfig.Group[i].Parameter[j].State.ToString());
                            //
                            for (k = 0; k < tmpConfig.Group[i].Parameter[j].Value.Length; k++)
                            {
                                sw.WriteLine(tmpConfig.Group[i].Parameter[j].Value[k].EditorID);
                                //
                                if ((tmpConfig.Group[i].Parameter[j].Value[k].EditorID >= 0) &&
                                    (tmpConfig.Group[i].Parameter[j].Value[k].EditorID < Editor.Length))
                                {
                                    sw.WriteLine(Editor[tmpConfig.Group[i].Parameter[j].Value[k].EditorID].EditorType.ToString());
                                }
                                else
                                {
                                    sw.WriteLine("-1");
                                }
                                //
                                sw.WriteLine(tmpConfig.Group[i].Parameter[j].Value[k].Value);
                                //
                            } // for k
                        } // for j
                    } // for i
                    //
                    sw.WriteLine(tmpConfig.ExecuteDT.ToString("dd.MM.yyyy HH:mm:ss"));
                    //
                } // StructType==1
                //
                StreamWriterDispose(ref sw);
                //
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                //
            } // ID >= 0
            //
        }
        //
        // *****************************************************************************
        //
        // Load user config from a file into the config struct
        //
        public static bool LoadUserConfigFromFile(string FilePath)
        {
            // Imports a user-chosen file into Config only and reports success as a bool. The first
            // line must equal a hash of the active module version's description and Config.ID, and
            // the value count must match. Only then are Config's State and Value fields cleared
            // and refilled, so a rejected file leaves the current values untouched; the rest of
            // the layout and the per-value checks match LoadConfigFromFile.
            int i, j, k;
            ulong ValueCount = 0;
            byte EditorType;
            int EditorID;
            string FileHash = "";
            System.IO.StreamReader sr = null;
            bool ErrorOccured = false;
            //
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            //
            if ((cGroup.ActiveModule.ModuleIdx >= 0) && (cGroup.ActiveModule.ModuleIdx < cSetting.DeviceDllList.Length) &&
                (cGroup.ActiveModule.VersionIdx >= 0) && (cGroup.ActiveModule.VersionIdx < cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].Device.Length) &&
                (Config.ID >= 0))
            {
                // The hash combines the version description with "_C" and the config ID, unlike
                // the temp-file hash built from a device key, so the file is bound to the module
                // version and config rather than to one device.
                FileHash = CreateHashString(
                    cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].Device[cGroup.ActiveModule.VersionIdx].Desc +
                    "_C" + Config.ID.ToString());
            }
            //
            if (System.IO.File.Exists(FilePath) == true)
            {
                try
                {
                    sr = System.IO.File.OpenText(FilePath);
                }
                catch
                {
                    sr = null;
                }
            }
            //
            if (sr != null)
            {
                try
                {
                    // A header mismatch, a missing file or an open failure all return false before
                    // Config is touched.
                    if (FileHash == sr.ReadLine())
                    {
                        ValueCount = ulong.Parse(sr.ReadLine());
                        //
                        if (ValueCount == Config.ValueCount)
                        {
                            for (i = 0; i < Config.Group.Length; i++)
                            {
                                for (j = 0; j < Config.Group[i].Parameter.Length; j++)
                                {
                                    // This clearing mirrors ResetConfigStruct(0), except that
                                    // ExecuteDT keeps its value until the time line is read.
                                    Config.Group[i].Parameter[j].State = 0;
                                    //
                                    for (k = 0; k < Config.Group[i].Parameter[j].Value.Length; k++)
                                    {
                                        Config.Group[i].Parameter[j].Value[k].Value = "";
                                    } // for k
                                } // for j
                            } // for i
                            //
                            for (i = 0; (i < Config.Group.Length) && (ErrorOccured == false); i++)
                            {
                                for (j = 0; (j < Config.Group[i].Parameter.Length) && (ErrorOccured == false); j++)
                                {
                                    Config.Group[i].Parameter[j].State =
                                        byte.Parse(sr.ReadLine());
                                    //
                                    for (k = 0; (k < Config.Group[i].Parameter[j].Value.Length) && (ErrorOccured == false); k++)
                                    {
                                        // From here on, a mismatch stops the loops and makes the
                                        // method return false, but the clearing above and any
                                        // values already read stay in effect.
                                        EditorID = int.Parse(sr.ReadLine());
                                        //
                                        if ((Config.Group[i].Parameter[j].Value[k].EditorID >= 0) &&
                                            (Config.Group[i].Parameter[j].Value[k].EditorID < Editor.Length))
                                        {
                                            if (EditorID == Config.Group[i].Parameter[j].Value[k].EditorID)
                                            {
                                                EditorType = byte.Parse(sr.ReadLine());
                                                //
                                                if (EditorType == Editor[Config.Group[i].Parameter[j].Value[k].EditorID].EditorType)
                                                {
                                                    Config.Group[i].Parameter[j].Value[k].Value = sr.ReadLine();
                                                }
                                                else
                                                {
                                                    ErrorOccured = true;
                                                }
                                            }
                                            else
                                            {
                                                ErrorOccured = true;
                                            }
                                        }
                                        else
                                        {
                                            ErrorOccured = true;
                                        }
                                        //
                                    } // for k
                                } // for j
                            } // for i
                            //
                            try
                            {
                                // The time line is parsed as in LoadConfigFromFile; a bad time
                                // alone does not make the import fail.
                                Config.ExecuteDT = System.DateTime.ParseExact(sr.ReadLine(), "dd.MM.yyyy HH:mm:ss", null);
                            }
                            catch
                            {
                                Config.ExecuteDT = System.DateTime.MinValue;
                            }
                            //
                        } // ValueCount == Config.ValueCount
                        else
                        {
                            ErrorOccured = true;
                        }
                        //
                    } // FileHash matches
                    else
                    {
                        ErrorOccured = true;
                    }
                    //
                }
                catch
                {
                    // Unlike LoadConfigFromFile, a parse failure here only reports false; Config
                    // keeps whatever was cleared or read before it.
                    ErrorOccured = true;
                }
                //
                StreamReaderDispose(ref sr);
            }
            else
            {
                ErrorOccured = true;
            }
            //
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            //
            return !ErrorOccured;
        }
        //
        // *****************************************************************************
        //
        // Save config from the config struct to a file
        //
        public static bool SaveUserConfigToFile(string FilePath)
        {
            // Exports Config to a user-chosen path in the layout LoadUserConfigFromFile reads: the
            // header hash line, then the same lines SaveConfigToFile writes. It returns false
            // without writing when the active module, version or config ID is invalid, or when the
            // file cannot be created.
            int i, j, k;
            //
            if ((cGroup.ActiveModule.ModuleIdx >= 0) && (cGroup.ActiveModule.ModuleIdx < cSetting.DeviceDllList.Length) &&
                (cGroup.ActiveModule.VersionIdx >= 0) && (cGroup.ActiveModule.VersionIdx < cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].Device.Length) &&
                (Config.ID >= 0))
            {
                string FileHash;
                System.IO.StreamWriter sw;
                //
                try
                {
                    // Creating the writer is the only guarded step, and the wait cursor is set
                    // only after it succeeds, so the early false return leaves the cursor
                    // unchanged.
                    sw = new System.IO.StreamWriter(FilePath, false, System.Text.Encoding.Unicode);
                }
                catch
                {
                    return false;
                }
                //
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                //
                FileHash = CreateHashString(
                    cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].Device[cGroup.ActiveModule.VersionIdx].Desc +
                    "_C" + Config.ID.ToString());
                // The header must come first because the loader compares it before reading
                // anything else.
                sw.WriteLine(FileHash);
                //
                sw.WriteLine(Config.ValueCount.ToString());
                //
                for (i = 0; i < Config.Group.Length; i++)
                {
                    for (j = 0; j < Config.Group[i].Parameter.Length; j++)
                    {
                        sw.WriteLine(Config.Group[i].Parameter[j].State.ToString());
                        //
                        for (k = 0; k < Config.Group[i].Parameter[j].Value.Length; k++)
                        {
                            sw.WriteLine(Config.Group[i].Parameter[j].Value[k].EditorID);
                            //
                            if ((Config.Group[i].Parameter[j].Value[k].EditorID >= 0) &&
                                (Config.Group[i].Parameter[j].Value[k].EditorID < Editor.Length))
                            {
                                sw.WriteLine(Editor[Config.Group[i].Parameter[j].Value[k].EditorID].EditorType.ToString());
                            }
                            else
                            {
                                sw.WriteLine("-1");
                            }
                            //
                            sw.WriteLine(Config.Group[i].Parameter[j].Value[k].Value);
                            //
                        } // for k
                    } // for j
                } // for i
                //
                sw.WriteLine(Config.ExecuteDT.ToString("dd.MM.yyyy HH:mm:ss"));
                //
                StreamWriterDispose(ref sw);
                //
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                //
                return true;
            }
            else // Module,Ver, Config = invalid
            {
                return false;
            }
            //
        }
        //
        // *****************************************************************************
        //
        // Reset the config page.
        // (for GUI: Catalog , Tree , ...)
        //
        public static void ResetConfigPage()
        {
            // Returns the page state to its defaults: first group active, FillType 0, and each
            // group's ParamNumChecked, ParamNum and TableHeight cleared. The loop follows
            // ConfigPage.Group, whose length LoadConfigStruct sets to the group count.
            ConfigPage.ActiveGroup = 0;
            ConfigPage.FillType = 0;
            //
            for (int i = 0; i < ConfigPage.Group.Length; i++)
            {
                ConfigPage.Group[i].ParamNumChecked = false;
                ConfigPage.Group[i].ParamNum = "";
                ConfigPage.Group[i].TableHeight = 0;
            }
        }
        //
        // *****************************************************************************
        //
        // Load config page from a file.
        // (for GUI: Catalog , Tree , ...)
        //
        public static void LoadConfigPageFromFile(int ConfigID)
        {
            // Restores ConfigPage from a settings file kept per device description. The layout is
            // ActiveGroup, FillType, then three lines per group (ParamNumChecked, ParamNum,
            // TableHeight). An invalid module or version index, or a negative ConfigID, returns
            // without changing the page; otherwise the page is reset first, so a missing file
            // leaves the defaults.
            int i;
            string File;
            string FileHash;
            string DeviceDesc;
            System.IO.StreamReader sr = null;
            bool ErrorOccured = false;
            //
            if ((cGroup.ActiveModule.ModuleIdx < 0) || (cGroup.ActiveModule.ModuleIdx >= cSetting.DeviceDllList.Length))
            {
                return;
            }
            if ((cGroup.ActiveModule.VersionIdx < 0) || (cGroup.ActiveModule.VersionIdx >= cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].Device.Length))
            {
                return;
            }
            //
            DeviceDesc = cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].Device[cGroup.ActiveModule.VersionIdx].Desc;
            //
            if (ConfigID >= 0)
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                //
                // Reset the struct
                //
                ResetConfigPage();
                //
                FileHash = CreateHashString("C" + DeviceDesc + ConfigID.ToString());
                // Unlike the config value files, this one lives under SETTING_FOLDER in a folder
                // named after the device description. Its hash puts "C" before the description and
                // ID, matching SaveConfigPageToFile.
                File = SETTING_FOLDER + INTERFACE_SETTING_FOLDER + "\\" + DeviceDesc + "\\" + FileHash + ".dss";
                //
                if (System.IO.File.Exists(File) == true)
                {
                    try
                    {
                        sr = System.IO.File.OpenText(File);
                    }
                    catch
                    {
                        sr = null;
                    }
                }
                //
                if (sr != null)
                {
                    try
                    {
                        ConfigPage.ActiveGroup = int.Parse(sr.ReadLine());
                        ConfigPage.FillType = byte.Parse(sr.ReadLine());
                        //
                        if (ConfigPage.ActiveGroup >= ConfigPage.Group.Length)
                        {
                            // Only the upper bound is checked: an ActiveGroup at or past the group
                            // count falls back to 0. For example, with 3 groups a stored 5 becomes
                            // 0.
                            ConfigPage.ActiveGroup = 0;
                        }
                        //
                        for (i = 0; (i < ConfigPage.Group.Length) && (ErrorOccured == false); i++)
                        {
                            // As many groups are read as the current config has; bool.Parse
                            // accepts the True or False text that bool.ToString writes.
                            ConfigPage.Group[i].ParamNumChecked = bool.Parse(sr.ReadLine());
                            // ParamNum is kept as raw text and takes exactly one line.
                            ConfigPage.Group[i].ParamNum = sr.ReadLine();
                            ConfigPage.Group[i].TableHeight = int.Parse(sr.ReadLine());
                            //
                        } // for i
                        //
                    }
                    catch
                    {
                        // Any parse failure, including a null line from a short file, puts the
                        // whole page back to defaults.
                        ResetConfigPage();
                    }
                    //
                    StreamReaderDispose(ref sr);
                }
                //
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
            //
        }
        //
        // *****************************************************************************
        //
        // Save config page to a file
        //
        public static void SaveConfigPageToFile(int ConfigID)
        {
            // Writes ConfigPage in the layout LoadConfigPageFromFile reads, replacing the earlier
            // file. A negative ConfigID writes nothing, and invalid module or version indexes
            // return before any folder or file is created.
            int i;
            if (ConfigID >= 0)
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                //
                // Check Index
                //
                if ((cGroup.ActiveModule.ModuleIdx < 0) || (cGroup.ActiveModule.ModuleIdx >= cSetting.DeviceDllList.Length))
                {
                    return;
                }
                if ((cGroup.ActiveModule.VersionIdx < 0) || (cGroup.ActiveModule.VersionIdx >= cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].Device.Length))
                {
                    return;
                }
                //
                string File;
                string FileHash;
                string DeviceDesc;
                System.IO.StreamWriter sw;
                //
                DeviceDesc = cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].Device[cGroup.ActiveModule.VersionIdx].Desc;
                //
                // Create folder if do not exist
                //
                System.IO.Directory.CreateDirectory(SETTING_FOLDER);
                System.IO.Directory.CreateDirectory(SETTING_FOLDER + INTERFACE_SETTING_FOLDER + "\\");
                // The three calls build the settings folder chain one level at a time; folders
                // that already exist are left as they are.
                System.IO.Directory.CreateDirectory(SETTING_FOLDER + INTERFACE_SETTING_FOLDER + "\\" + DeviceDesc + "\\");
                //
                FileHash = CreateHashString("C" + DeviceDesc + ConfigID.ToString());
                File = SETTING_FOLDER + INTERFACE_SETTING_FOLDER + "\\" + DeviceDesc + "\\" + FileHash + ".dss";
                // As with the other files, false overwrites and Unicode encoding adds a byte order
                // mark that File.OpenText detects on load.
                sw = new System.IO.StreamWriter(File, false, System.Text.Encoding.Unicode);
                //
                sw.WriteLine(ConfigPage.ActiveGroup);
                sw.WriteLine(ConfigPage.FillType);
                //
                for (i = 0; i < ConfigPage.Group.Length; i++)
                {
                    sw.WriteLine(ConfigPage.Group[i].ParamNumChecked.ToString());
                    sw.WriteLine(ConfigPage.Group[i].ParamNum);
                    sw.WriteLine(ConfigPage.Group[i].TableHeight);
                    //
                } // for i
                //
                StreamWriterDispose(ref sw);
                //
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                //
            }
        }
        //
        // *****************************************************************************
        //
        // Initial struct.
        //
        public static void StateStructInit()
        {
            // Empties State, tmpState and StatePage: ID -1, no values, no groups, ExecuteDT at
            // MinValue, first page group active and no page groups.
            State.ID = -1;
            tmpState.ID = -1;
            //
            State.ValueCount = 0;
            tmpState.ValueCount = 0;
            //
            State.Group = new cMain.STATE_GROUP[0];
            tmpState.Group = new cMain.STATE_GROUP[0];
            //
            State.ExecuteDT = System.DateTime.MinValue;
            tmpState.ExecuteDT = System.DateTime.MinValue;
            //
            StatePage.ActiveGroup = 0;
            //
            StatePage.Group = new cMain.STATE_PAGE_GROUP[0];
        }
        //
        // *****************************************************************************
        //
        // Load the viewers of the state from the device
        // returns 0 if successful, the coded error otherwise
        //
        public unsafe static int LoadStateViewer(int DeviceID, int StateID)
        {
            // Rebuilds the Viewer array from the device for one state ID and returns 0 or the code
            // that stopped it. Viewer is emptied first, so a failing count query leaves no
            // viewers; otherwise the array is sized to the count, and each entry starts with type
            // 0, an empty format and no captions before its own query.
            int i, j;
            int rc = 0;
            int Caption;
            int n;
            //
            cSetting.VIEWER_DESC uViewer = new cSetting.VIEWER_DESC();
            //
            Viewer = new VIEWER[0];
            //
            rc = cSetting.DeviceGetViewerCount(DeviceID, StateID, &n);
            if (rc == 0)
            {
                Viewer = new VIEWER[n];
                //
                for (i = 0; (i < Viewer.Length) && (rc == 0); i++)
                {
                    Viewer[i].ViewerType = 0;
                    Viewer[i].Format = "";
                    Viewer[i].CaptionID = new int[0];
                    //
                    string Str = cConst.MAX_STRING;
                    uViewer.ViewerType = 0;
                    // Format is passed in as a BSTR allocated from cConst.MAX_STRING. After the
                    // call the same pointer is read back as a Unicode string, and it is freed at
                    // the end of each pass whether or not the query succeeded.
                    uViewer.Format = System.Runtime.InteropServices.Marshal.StringToBSTR(Str);
                    uViewer.ItemCount = 0;
                    //
                    rc = cSetting.DeviceGetViewerDesc(DeviceID, StateID, i, &uViewer);
                    if (rc == 0)
                    {
                        Viewer[i].ViewerType = uViewer.ViewerType;
                        Viewer[i].Format = System.Runtime.InteropServices.Marshal.PtrToStringUni(uViewer.Format);
                        // Captions start at -1 and keep it when their query fails. The item loop
                        // has no rc test, so every item is queried, and only the last item's rc
                        // decides whether the next viewer is loaded; with no items, the viewer
                        // query's rc stands.
                        Viewer[i].CaptionID = new int[uViewer.ItemCount];
                        //
                        for (j = 0; j < Viewer[i].CaptionID.Length; j++)
                        {
                            Viewer[i].CaptionID[j] = -1;
                            rc = cSetting.DeviceGetViewerItemDesc(DeviceID, StateID, i, j, &Caption);
                            if (rc == 0)
                            {
                                Viewer[i].CaptionID[j] = Caption;
                            } // rc == 0
                        } // for j
                        //
                    } // rc == 0
                    //
                    System.Runtime.InteropServices.Marshal.FreeBSTR(uViewer.Format);
                } // for i
                //
            } // rc == 0
            //
            return rc;
        }
        //
    }
}
