/*
 * Saves and restores four pieces of shared static state (Data or tmpData, DataPage, Journal and
 * JournalPage) as Unicode text files with one value per line, and fills the Journal structure from
 * the device through cSetting calls. Each file name is the result of CreateHashString over a key
 * string. Data and Journal files go under TMP_FOLDER in a subfolder named after the active module,
 * keyed by the device unique key plus "DC" or "JC" plus the structure ID. DataPage and JournalPage
 * files go under the interface settings folder, in a subfolder named after the active device
 * description, keyed by "DC" or "JC" plus that description plus the ID. Every loader resets its
 * structure first and then reads the fields in exactly the order its matching saver writes them.
 * Any parse error resets the structure again, and an array block is read only when the count
 * stored in the file matches the current array size.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.IO;

namespace AdminTools
{
    public partial class cMain
    {
        ///--------- --------- --------- --------- ---------
        #region -= Чтение и сохранение Data в/из файла =-

        /// <summary>
        /// Чтение экземпляра из текстового файла.
        /// <param name="StructType">0 - рабочий, 1 - расчетный.</param>
        /// <param name="DeviceUniqueKey"> Номер прибора.</param>
        /// </summary>
        public static void LoadDataFromFile(byte StructType, string DeviceUniqueKey)
        {
            string FullPath;
            System.IO.StreamReader srFile = null;

            // The wait cursor is shown for the whole load and set back to Default at the end of
            // the method.
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            // Resetting first means a missing or unreadable file leaves the chosen structure in
            // its default state instead of keeping values from an earlier device.
            ResetDataStruct(StructType);
            // The key joins the device key, "DC" and Data.ID, so device "A" with Data.ID 3 hashes
            // "ADC3". Data.ID is used for both StructType values, so the working and calculated
            // copies map to the same file path.
            string StringHash = CreateHashString(DeviceUniqueKey + "DC" + Data.ID.ToString());
            FullPath = cMain.TMP_FOLDER + cGroup.ActiveModule.ModuleName + "\\" + StringHash + ".dss";

            //Открываем текстовый
            if (System.IO.File.Exists(FullPath))
            {
                // If the file exists but cannot be opened, srFile stays null and the method ends
                // with only the reset values.
                try
                {
                    srFile = System.IO.File.OpenText(FullPath);
                }
                catch
                {
                    srFile = null;
                }
            }

            if (srFile != null)
            {
                try
                {
                    // Lines are read strictly in the order SaveDataToFile writes them, so adding
                    // or moving a field on one side needs the same change on the other.
                    if (StructType == 0)
                    {
                        Data.ExecuteType = byte.Parse(srFile.ReadLine());
                        Data.StartDT = DateTime.Parse(srFile.ReadLine());
                        Data.EndDT = DateTime.Parse(srFile.ReadLine());
                        Data.DeepPeriodType = byte.Parse(srFile.ReadLine());
                        Data.DeepPeriodCount = UInt16.Parse(srFile.ReadLine());

                        Data.ExecuteSetting = bool.Parse(srFile.ReadLine());
                        // When FixedTypes is set, the three stored lines for ValType, PeriodType
                        // and PeriodCount are read and discarded. The saver always writes them, so
                        // skipping them keeps the following lines in step.
                        if (!Data.FixedTypes)
                        {
                            Data.ValType = byte.Parse(srFile.ReadLine());
                            Data.PeriodType = byte.Parse(srFile.ReadLine());
                            Data.PeriodCount = UInt16.Parse(srFile.ReadLine());
                        }
                        else
                        {
                            srFile.ReadLine();
                            srFile.ReadLine();
                            srFile.ReadLine();
                        }

                        Data.SeasonChange = bool.Parse(srFile.ReadLine());
                        Data.SummerStartDT = DateTime.Parse(srFile.ReadLine());
                        Data.WinterStartDT = DateTime.Parse(srFile.ReadLine());

                        // These three counts come from the file and are checked against the sizes
                        // the current structure already has.
                        int apCnt = int.Parse(srFile.ReadLine());
                        int mcCnt = int.Parse(srFile.ReadLine());
                        int tariffCnt = int.Parse(srFile.ReadLine());

                        // The per-AP, per-MC and tariff lines are applied only when all three
                        // stored counts equal the current ones. Otherwise the arrays keep the
                        // values set by the reset.
                        if ((apCnt == Data.APCount) && (mcCnt == Data.MCCount) && (tariffCnt == Data.TariffCount))
                        {
                            for (int i = 0; i < Data.APCount; i++)
                            {
                                Data.AP[i].Checked = bool.Parse(srFile.ReadLine());
                                // Each AP's MCIndex array is rebuilt with the length stored in the
                                // file, which can differ from its length before the load.
                                Data.AP[i].MCIndex = new int[int.Parse(srFile.ReadLine())];
                                for (int j = 0; j < Data.AP[i].MCIndex.Length; j++)
                                {
                                    Data.AP[i].MCIndex[j] = int.Parse(srFile.ReadLine());
                                }
                            }

                            for (int i = 0; i < Data.MCCount; i++)
                            {
                                Data.MC[i].Checked = bool.Parse(srFile.ReadLine());
                                Data.MCInfo[i].PQGroup = int.Parse(srFile.ReadLine());
                                Data.MCInfo[i].PQType = int.Parse(srFile.ReadLine());
                                Data.MCInfo[i].PQMSU = int.Parse(srFile.ReadLine());
                                Data.MCDevice[i].ID = uint.Parse(srFile.ReadLine());
                                Data.MCDevice[i].NetAddress = uint.Parse(srFile.ReadLine());
                                Data.MCDevice[i].Address = uint.Parse(srFile.ReadLine());
                                // Identifier is taken as the raw line with no parsing, so it must
                                // not contain a line break or every later line would shift.
                                Data.MCDevice[i].Identifier = srFile.ReadLine();
                            }

                            for (int i = 0; i < Data.TariffCount; i++)
                            {
                                Data.Tariff[i].Checked = bool.Parse(srFile.ReadLine());
                            }
                        }

                        // ExecuteDT uses an exact "dd.MM.yyyy HH:mm:ss" invariant-culture format
                        // that matches the saver. The other dates go through the current culture's
                        // Parse and ToString.
                        Data.ExecuteDT = DateTime.ParseExact(srFile.ReadLine(), "dd.MM.yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                    }
                    // StructType 1 mirrors the StructType 0 branch field by field, but for
                    // tmpData. Any other StructType reads nothing and keeps the reset state.
                    if (StructType == 1)
                    {
                        tmpData.ExecuteType = byte.Parse(srFile.ReadLine());
                        tmpData.StartDT = DateTime.Parse(srFile.ReadLine());
                        tmpData.EndDT = DateTime.Parse(srFile.ReadLine());
                        tmpData.DeepPeriodType = byte.Parse(srFile.ReadLine());
                        tmpData.DeepPeriodCount = UInt16.Parse(srFile.ReadLine());

                        tmpData.ExecuteSetting = bool.Parse(srFile.ReadLine());
                        if (!tmpData.FixedTypes)
                        {
                            tmpData.ValType = byte.Parse(srFile.ReadLine());
                            tmpData.PeriodType = byte.Parse(srFile.ReadLine());
                            tmpData.PeriodCount = UInt16.Parse(srFile.ReadLine());
                        }
                        else
                        {
                            srFile.ReadLine();
                            srFile.ReadLine();
                            srFile.ReadLine();
                        }

                        tmpData.SeasonChange = bool.Parse(srFile.ReadLine());
                        tmpData.SummerStartDT = DateTime.Parse(srFile.ReadLine());
                        tmpData.WinterStartDT = DateTime.Parse(srFile.ReadLine());

                        int apCnt = int.Parse(srFile.ReadLine());
                        int mcCnt = int.Parse(srFile.ReadLine());
                        int tariffCnt = int.Parse(srFile.ReadLine());

                        if ((apCnt == tmpData.APCount) && (mcCnt == tmpData.MCCount) && (tariffCnt == tmpData.TariffCount))
                        {
                            for (int i = 0; i < tmpData.APCount; i++)
                            {
                                tmpData.AP[i].Checked = bool.Parse(srFile.ReadLine());
                                tmpData.AP[i].MCIndex = new int[int.Parse(srFile.ReadLine())];
                                for (int j = 0; j < tmpData.AP[i].MCIndex.Length; j++)
                                {
                                    tmpData.AP[i].MCIndex[j] = int.Parse(srFile.ReadLine());
                                }
                            }

                            for (int i = 0; i < tmpData.MCCount; i++)
                            {
                                tmpData.MC[i].Checked = bool.Parse(srFile.ReadLine());
                                tmpData.MCInfo[i].PQGroup = int.Parse(srFile.ReadLine());
                                tmpData.MCInfo[i].PQType = int.Parse(srFile.ReadLine());
                                tmpData.MCInfo[i].PQMSU = int.Parse(srFile.ReadLine());
                                tmpData.MCDevice[i].ID = uint.Parse(srFile.ReadLine());
                                tmpData.MCDevice[i].NetAddress = uint.Parse(srFile.ReadLine());
                                tmpData.MCDevice[i].Address = uint.Parse(srFile.ReadLine());
                                tmpData.MCDevice[i].Identifier = srFile.ReadLine();
                            }

                            for (int i = 0; i < tmpData.TariffCount; i++)
                            {
                                tmpData.Tariff[i].Checked = bool.Parse(srFile.ReadLine());
                            }
                        }

                        tmpData.ExecuteDT = DateTime.ParseExact(srFile.ReadLine(), "dd.MM.yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                    }

                }
                catch
                {
                    // A format error, an early end of file (ReadLine returns null and Parse
                    // throws) or an index error resets the structure, so no mix of loaded and
                    // default values is kept.
                    ResetDataStruct(StructType);
                }

                // The reader is passed by ref to StreamReaderDispose once parsing has finished or
                // failed.
                StreamReaderDispose(ref srFile);
            }
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }


        /// <summary>
        /// Сохранение действующего экземпляра в текстовый файл в памяти.
        /// <param name="StructType">0 - рабочий, 1 - расчетный.</param>
        /// <param name="DeviceUniqueKey"> Номер прибора.</param>
        /// </summary>
        public static void SaveDataToFile(byte StructType, string DeviceUniqueKey)
        {
            // Nothing is written while Data.ID is negative. This check uses Data.ID even when
            // StructType selects tmpData.
            if (Data.ID < 0)
                return;

            string FullPath;
            
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            // CreateDirectory builds the folder and any missing parents and does nothing if the
            // folder already exists, so both calls are harmless on repeat saves.
            System.IO.Directory.CreateDirectory(TMP_FOLDER);
            System.IO.Directory.CreateDirectory(TMP_FOLDER + cGroup.ActiveModule.ModuleName + "\\");
            
            // Same key as in LoadDataFromFile (device key, "DC", Data.ID), so a save followed by a
            // load uses the same file.
            string StringHash = CreateHashString(DeviceUniqueKey + "DC" + Data.ID.ToString());
            FullPath = cMain.TMP_FOLDER + cGroup.ActiveModule.ModuleName + "\\" + StringHash + ".dss";

            // append is false, so any earlier file is overwritten. The text is written as UTF-16
            // with a byte order mark, which the File.OpenText reader in the loader detects.
            System.IO.StreamWriter fileL = new System.IO.StreamWriter(FullPath, false, System.Text.Encoding.Unicode);
            if (StructType == 0)
            {
                fileL.WriteLine(Data.ExecuteType.ToString());

                // An unset (MinValue) start or end time is replaced with the current time. The new
                // value is kept in Data as well as written. The tmpData branch does no such
                // replacement.
                if (Data.StartDT == DateTime.MinValue)
                    Data.StartDT = DateTime.Now;
                if (Data.EndDT == DateTime.MinValue)
                    Data.EndDT = DateTime.Now;
                // Default ToString uses the current culture, and the loader parses with
                // DateTime.Parse in the current culture. A file written under one regional setting
                // may therefore fail to load under another, and fall back to reset.
                fileL.WriteLine(Data.StartDT.ToString());
                fileL.WriteLine(Data.EndDT.ToString());
                fileL.WriteLine(Data.DeepPeriodType.ToString());
                fileL.WriteLine(Data.DeepPeriodCount.ToString());

                fileL.WriteLine(Data.ExecuteSetting.ToString());
                // These three lines are always written, even when FixedTypes is set and the loader
                // will discard them.
                fileL.WriteLine(Data.ValType.ToString());
                fileL.WriteLine(Data.PeriodType.ToString());
                fileL.WriteLine(Data.PeriodCount.ToString());
                
                fileL.WriteLine(Data.SeasonChange.ToString());
                fileL.WriteLine(Data.SummerStartDT.ToString());
                fileL.WriteLine(Data.WinterStartDT.ToString());

                // The counts are written before the arrays so the loader can check the shape
                // before it reads any element.
                fileL.WriteLine(Data.APCount.ToString());
                fileL.WriteLine(Data.MCCount.ToString());
                fileL.WriteLine(Data.TariffCount.ToString());
                for (int i = 0; i < Data.APCount; i++)
                {
                    fileL.WriteLine(Data.AP[i].Checked.ToString());
                    // Each AP writes its MCIndex length and then that many index lines. An AP with
                    // an empty array writes "0" and nothing after it.
                    fileL.WriteLine(Data.AP[i].MCIndex.Length.ToString());
                    for (int j = 0; j < Data.AP[i].MCIndex.Length; j++)
                    {
                        fileL.WriteLine(Data.AP[i].MCIndex[j].ToString());
                    }
                }
                for (int i = 0; i < Data.MCCount; i++)
                {
                    fileL.WriteLine(Data.MC[i].Checked.ToString());
                    fileL.WriteLine(Data.MCInfo[i].PQGroup.ToString());
                    fileL.WriteLine(Data.MCInfo[i].PQType.ToString());
                    fileL.WriteLine(Data.MCInfo[i].PQMSU.ToString());
                    fileL.WriteLine(Data.MCDevice[i].ID.ToString());
                    fileL.WriteLine(Data.MCDevice[i].NetAddress.ToString());
                    fileL.WriteLine(Data.MCDevice[i].Address.ToString());
                    // Identifier is written as-is. A null Identifier becomes an empty line.
                    fileL.WriteLine(Data.MCDevice[i].Identifier);
                }
                for (int i = 0; i < Data.TariffCount; i++)
                {
                    fileL.WriteLine(Data.Tariff[i].Checked.ToString());
                }

                // Fixed format that matches the ParseExact call in the loader. Seconds are kept
                // and fractions of a second are dropped.
                fileL.WriteLine(Data.ExecuteDT.ToString("dd.MM.yyyy HH:mm:ss"));
            }
            if (StructType == 1)
            {
                // The tmpData layout is identical to the Data layout above, so either kind of file
                // can be read by either branch of the loader.
                fileL.WriteLine(tmpData.ExecuteType.ToString());

                fileL.WriteLine(tmpData.StartDT.ToString());
                fileL.WriteLine(tmpData.EndDT.ToString());
                fileL.WriteLine(tmpData.DeepPeriodType.ToString());
                fileL.WriteLine(tmpData.DeepPeriodCount.ToString());

                fileL.WriteLine(tmpData.ExecuteSetting.ToString());
                fileL.WriteLine(tmpData.ValType.ToString());
                fileL.WriteLine(tmpData.PeriodType.ToString());
                fileL.WriteLine(tmpData.PeriodCount.ToString());
                
                fileL.WriteLine(tmpData.SeasonChange.ToString());
                fileL.WriteLine(tmpData.SummerStartDT.ToString());
                fileL.WriteLine(tmpData.WinterStartDT.ToString());

                fileL.WriteLine(tmpData.APCount.ToString());
                fileL.WriteLine(tmpData.MCCount.ToString());
                fileL.WriteLine(tmpData.TariffCount.ToString());
                for (int i = 0; i < tmpData.APCount; i++)
                {
                    fileL.WriteLine(tmpData.AP[i].Checked.ToString());
                    fileL.WriteLine(tmpData.AP[i].MCIndex.Length.ToString());
                    for (int j = 0; j < tmpData.AP[i].MCIndex.Length; j++)
                    {
                        fileL.WriteLine(tmpData.AP[i].MCIndex[j].ToString());
                    }
                }
                for (int i = 0; i < tmpData.MCCount; i++)
                {
                    fileL.WriteLine(tmpData.MC[i].Checked.ToString());
                    fileL.WriteLine(tmpData.MCInfo[i].PQGroup.ToString());
                    fileL.WriteLine(tmpData.MCInfo[i].PQType.ToString());
                    fileL.WriteLine(tmpData.MCInfo[i].PQMSU.ToString());
                    fileL.WriteLine(tmpData.MCDevice[i].ID.ToString());
                    fileL.WriteLine(tmpData.MCDevice[i].NetAddress.ToString());
                    fileL.WriteLine(tmpData.MCDevice[i].Address.ToString());
                    fileL.WriteLine(tmpData.MCDevice[i].Identifier);
                }
                for (int i = 0; i < tmpData.TariffCount; i++)
                {
                    fileL.WriteLine(tmpData.Tariff[i].Checked.ToString());
                }

                fileL.WriteLine(tmpData.ExecuteDT.ToString("dd.MM.yyyy HH:mm:ss"));
            }
            // The writer is passed by ref to StreamWriterDispose after the last line.
            StreamWriterDispose(ref fileL);
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

        #endregion Чтение и сохранение Data в/из файла

        ///--------- --------- --------- --------- ---------
        #region -= Чтение и сохранение DataPage в/из файла =-

        /// <summary>
        /// Сброс действующего экземпляра.
        /// </summary>
        public static void ResetDataPage()
        {
            // These defaults are also what LoadDataPageFromFile leaves in place when no file
            // exists or parsing fails.
            DataPage.FillType = 0;
            DataPage.ActiveCP = 0;
            DataPage.APListWidth = 0;
            DataPage.MCListHeight = 0;
            // "F4" is the standard fixed-point numeric format with four decimal places.
            DataPage.ValueFormat = "F4";
            DataPage.ShowState = true;
            DataPage.ViewType = 0;
            // With PLATFORM 1 there is one colour per MC-and-tariff pair, so the array length
            // depends on Data's counts at the time of the reset.
            if (PLATFORM == 1)
            {
                // Example: MCCount 2 and TariffCount 3 give 6 entries.
                DataPage.GraphicColor = new int[(Data.MCCount * Data.TariffCount)];
                int idx = 0;
                for (int i = 0; i < DataPage.GraphicColor.Length; i++)
                {
                    DataPage.GraphicColor[i] = cConst.DefaultColor[idx].ToArgb();
                    idx++;
                    // With at most one tariff, idx walks the whole default palette and wraps. For
                    // example, 4 MCs with a palette of 3 colours get colours 0,1,2,0.
                    if (Data.TariffCount <= 1)
                    {
                        if (idx >= cConst.DefaultColor.Length)
                        {
                            idx = 0;
                        }
                    }
                    else
                    {
                        // With several tariffs, idx wraps at the tariff count (or the palette size
                        // if that is smaller). For example, 3 tariffs and 2 MCs give 0,1,2,0,1,2,
                        // so each tariff keeps the same colour for every MC.
                        if ((idx >= cConst.DefaultColor.Length) || (idx >= Data.TariffCount))
                        {
                            idx = 0;
                        }
                    }
                }
            }
            else
            {
                // On other platforms the array is empty, so only a stored count of 0 makes the
                // loader read colour lines.
                DataPage.GraphicColor = new int[0];
            }
        }

        /// <summary>
        /// Чтение экземпляра из текстового файла.
        /// <param name="DataID">Код структуры.</param>
        /// </summary>
        public static void LoadDataPageFromFile(int DataID)
        {
            string SettingFilePath;
            string StringHash;
            System.IO.StreamReader srFile = null;
            int count;

            // An active module or version index outside the DeviceDllList bounds makes the method
            // return at once, with no reset and no file access.
            if ((cGroup.ActiveModule.ModuleIdx < 0) || (cGroup.ActiveModule.ModuleIdx >= cSetting.DeviceDllList.Length))
                return;
            if ((cGroup.ActiveModule.VersionIdx < 0) ||
                (cGroup.ActiveModule.VersionIdx >= cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].Device.Length))
                return;

            // The device description is used both as the folder name and as part of the hash key.
            string DeviceFolder = cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].Device[cGroup.ActiveModule.VersionIdx].Desc;

            // A negative DataID leaves DataPage unchanged.
            if (DataID >= 0)
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                // ResetDataPage sizes GraphicColor from Data's MC and tariff counts, so Data
                // should already hold the matching structure before this call.
                ResetDataPage();
                // The key here is "DC" + description + ID, for example "DCX5" for description "X"
                // and ID 5. This differs from the Data file key, which puts the device key first.
                StringHash = CreateHashString("DC" + DeviceFolder + DataID.ToString());
                SettingFilePath = 
                    cMain.SETTING_FOLDER + cMain.INTERFACE_SETTING_FOLDER + "\\" + DeviceFolder + "\\" + StringHash + ".dss";

                //Открываем текстовый
                if (System.IO.File.Exists(SettingFilePath))
                {
                    // A failed open leaves srFile null and the reset defaults in place.
                    try
                    {
                        srFile = System.IO.File.OpenText(SettingFilePath);
                    }
                    catch
                    {
                        srFile = null;
                    }
                }

                if (srFile != null)
                {
                    try
                    {
                        // Lines are read in the exact order SaveDataPageToFile writes them.
                        DataPage.FillType = byte.Parse(srFile.ReadLine());
                        DataPage.ActiveCP = int.Parse(srFile.ReadLine());
                        DataPage.APListWidth = int.Parse(srFile.ReadLine());
                        DataPage.MCListHeight = int.Parse(srFile.ReadLine());
                        // ValueFormat is taken as the raw line, and can be null if the file ends
                        // here.
                        DataPage.ValueFormat = srFile.ReadLine();
                        DataPage.ShowState = bool.Parse(srFile.ReadLine());
                        DataPage.ViewType = byte.Parse(srFile.ReadLine());

                        count = int.Parse(srFile.ReadLine());
                        // Stored colours are used only when their count equals the size
                        // ResetDataPage just chose. Otherwise the default palette stays.
                        if (count == DataPage.GraphicColor.Length)
                        {
                            for (int i = 0; i < DataPage.GraphicColor.Length; i++)
                            {
                                DataPage.GraphicColor[i] = int.Parse(srFile.ReadLine());
                            }
                        }
                    }
                    catch
                    {
                        // Any parse failure restores every DataPage field, including the default
                        // colours.
                        ResetDataPage();
                    }

                    StreamReaderDispose(ref srFile);
                }
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }

        /// <summary>
        /// Сохранение действующего экземпляра в текстовый файл в памяти.
        /// <param name="DataID">Код структуры.</param>
        /// </summary>
        public static void SaveDataPageToFile(int DataID)
        {
            string SettingFilePath;
            string StringHash;
            int i;

            if (DataID >= 0)
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                // The bounds checks match LoadDataPageFromFile, so both resolve the same
                // DeviceFolder.
                if ((cGroup.ActiveModule.ModuleIdx < 0) || (cGroup.ActiveModule.ModuleIdx >= cSetting.DeviceDllList.Length))
                    return;
                if ((cGroup.ActiveModule.VersionIdx < 0) ||
                    (cGroup.ActiveModule.VersionIdx >= cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].Device.Length))
                    return;


                string DeviceFolder = cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].Device[cGroup.ActiveModule.VersionIdx].Desc;

                // The three nested folders are created one level at a time up to the device
                // description folder.
                System.IO.Directory.CreateDirectory(cMain.SETTING_FOLDER);
                System.IO.Directory.CreateDirectory(cMain.SETTING_FOLDER + cMain.INTERFACE_SETTING_FOLDER + "\\");
                System.IO.Directory.CreateDirectory(cMain.SETTING_FOLDER + cMain.INTERFACE_SETTING_FOLDER + "\\" + DeviceFolder + "\\");

                // Same key and path as LoadDataPageFromFile, so the pair round-trips.
                StringHash = CreateHashString("DC" + DeviceFolder + DataID.ToString());
                SettingFilePath =
                    cMain.SETTING_FOLDER + cMain.INTERFACE_SETTING_FOLDER + "\\" + DeviceFolder + "\\" + StringHash + ".dss";

                //Сохраняем результат в текстовый файл
                System.IO.StreamWriter fileL = new System.IO.StreamWriter(SettingFilePath, false, System.Text.Encoding.Unicode);
                fileL.WriteLine(DataPage.FillType.ToString());
                fileL.WriteLine(DataPage.ActiveCP.ToString());
                fileL.WriteLine(DataPage.APListWidth.ToString());
                fileL.WriteLine(DataPage.MCListHeight.ToString());
                fileL.WriteLine(DataPage.ValueFormat);
                fileL.WriteLine(DataPage.ShowState.ToString());
                fileL.WriteLine(DataPage.ViewType.ToString());
                // The colour count is written before the colours so the loader can compare it with
                // the current array size.
                fileL.WriteLine(DataPage.GraphicColor.Length);
                for (i = 0; i < DataPage.GraphicColor.Length; i++)
                {
                    fileL.WriteLine(DataPage.GraphicColor[i].ToString());
                }

                StreamWriterDispose(ref fileL);
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }
        #endregion Чтение и сохранение DataPage в/из файла

        ///--------- --------- --------- --------- ---------
        #region -= Функции Journal =-
        public static void JournalStructInit()
        {
            // A negative ID marks the journal as not loaded, and SaveJournalToFile writes nothing
            // while it is negative.
            Journal.ID = -1;
            Journal.ExecuteType = 0;
            //Дата/время начала считывания
            Journal.StartDT = DateTime.Now;
            // Today's date is cut to midnight by building a "year.month.day 00:00:00" string and
            // parsing it with the current culture. The end time is then one day later.
            Journal.StartDT = DateTime.Parse(Journal.StartDT.Year.ToString() + "." + Journal.StartDT.Month.ToString() + "."
                + Journal.StartDT.Day.ToString() + " 00:00:00");
            //Дата/время окончания считывания
            Journal.EndDT = Journal.StartDT.AddDays(1);
            //Расчетный промежуток (тип и количество)
            Journal.DeepPeriodType = (byte)DEEP_PERIOD_TYPE.DOTE_DAY;
            // The default range is a period type of day with a count of 1.
            Journal.DeepPeriodCount = 1;
            //Список источников событий
            Journal.Source = new JOURNAL_SOURCE[0];
            //Список групп событий
            Journal.EventValue = new EVENT_VALUE[0];
            //Дата/время считывания которое должно быть выполнено
            Journal.ExecuteDT = DateTime.MinValue;
        }

        /// <summary>
        /// Загрузка конфигурации структуры Journal из прибора.
        /// <param name="DeviceID">Код устр-ва.</param>
        /// <param name="JournalID">Код структуры.</param>
        /// <returns>Если 0, то устр-во поддерживает журнал событий.</returns>
        /// </summary>
        unsafe public static int LoadJournalStruct(int DeviceID, int JournalID)
        {
            // Returns the last device call result, where 0 is documented as meaning the device
            // supports the event journal.
            int i, j;
            string tmpStr;
            int result;
            int cnt;
            int itemCaptionID;
            cSetting.JOURNAL_SOURCE_DESC sourceRec; //Источник
            sourceRec = new cSetting.JOURNAL_SOURCE_DESC();
            cSetting.EVENT_VALUE_DESC eventRec; //Параметр события
            eventRec = new cSetting.EVENT_VALUE_DESC();

            // All fields are reinitialised first, so the Source and EventValue arrays start empty
            // if a device call fails.
            JournalStructInit();
            Journal.ID = JournalID;

            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            // The source count is written through a pointer to the local cnt. When this call
            // fails, both arrays stay empty and its error code is returned.
            result = cSetting.DeviceGetJournalSourceCount(DeviceID, Journal.ID, &cnt);
            if (result == (int)ERROR_TYPE.EXECUTE_SUCCESS)
            {
                // The array is sized from the device count, and LoadJournalFromFile later compares
                // its stored count with this length.
                Journal.Source = new JOURNAL_SOURCE[cnt];
                for (i = 0; i < cnt; i++)
                {
                    //Описание источника
                    result = cSetting.DeviceGetJournalSourceDesc(DeviceID, Journal.ID, i, &sourceRec);
                    // A source whose description cannot be read gets CaptionID and ID of -1, and
                    // the loop still goes on to the next source.
                    if (result == (int)ERROR_TYPE.EXECUTE_SUCCESS)
                    {
                        Journal.Source[i].CaptionID = sourceRec.CaptionID;
                        Journal.Source[i].ID = sourceRec.SourceID;
                    }
                    else
                    {
                        Journal.Source[i].CaptionID = -1;
                        Journal.Source[i].ID = -1;
                    }
                }

                // result is overwritten here, so failures while reading source descriptions do not
                // change the returned value.
                result = cSetting.DeviceGetEventValueCount(DeviceID, Journal.ID, &cnt);
                if (result == (int)ERROR_TYPE.EXECUTE_SUCCESS)
                {
                    // cnt is reused as the event value count.
                    Journal.EventValue = new EVENT_VALUE[cnt];
                    // The loop stops after the first failing event or item call. Entries after
                    // that point stay with their struct defaults: CaptionID 0, a null Format and a
                    // null ItemCaptionID.
                    for (i = 0; (i < cnt) && (result == (int)ERROR_TYPE.EXECUTE_SUCCESS); i++)
                    {
                        // Safe defaults are set before the call, so an entry whose description
                        // fails keeps CaptionID -1, an empty Format and no items.
                        Journal.EventValue[i].CaptionID = -1;
                        Journal.EventValue[i].ViewerType = 0;
                        Journal.EventValue[i].Format = "";
                        Journal.EventValue[i].ItemCaptionID = new int[0];

                        // A BSTR holding MAX_STRING is allocated and its pointer placed in
                        // eventRec.Format before the call. After the call the text at that pointer
                        // is read back with PtrToStringUni.
                        tmpStr = cConst.MAX_STRING;
                        eventRec.Format = Marshal.StringToBSTR(tmpStr);
                        //Описание параметра события
                        result = cSetting.DeviceGetEventValueDesc(DeviceID, Journal.ID, i, &eventRec);
                        if (result == (int)ERROR_TYPE.EXECUTE_SUCCESS)
                        {
                            Journal.EventValue[i].CaptionID = eventRec.CaptionID;
                            Journal.EventValue[i].ViewerType = eventRec.ViewerType;
                            Journal.EventValue[i].Format = Marshal.PtrToStringUni(eventRec.Format);
                            // The item caption array is sized from ItemCount and first filled with
                            // -1, so items not reached after a failed item call stay -1.
                            Journal.EventValue[i].ItemCaptionID = new int[eventRec.ItemCount];
                            for (j = 0; j < eventRec.ItemCount; j++)
                            {
                                Journal.EventValue[i].ItemCaptionID[j] = -1;
                            }
                            // The first failed item call ends this loop and, because result is
                            // shared, the outer event loop as well.
                            for (j = 0; (j < eventRec.ItemCount) && (result == (int)ERROR_TYPE.EXECUTE_SUCCESS); j++)
                            {
                                result = cSetting.DeviceGetEventValueItemDesc(DeviceID, Journal.ID, i, j, &itemCaptionID);
                                if (result == (int)ERROR_TYPE.EXECUTE_SUCCESS)
                                {
                                    Journal.EventValue[i].ItemCaptionID[j] = itemCaptionID;
                                }
                            }
                        }
                        // The BSTR is freed on every pass, whether or not the description call
                        // succeeded.
                        Marshal.FreeBSTR(eventRec.Format);
                    }
                }
            }
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            // EXECUTE_SUCCESS here means both counts and every event and item description call
            // succeeded.
            return result;
        }

        /// <summary>
        /// Сброс действующей структуры JOURNAL.
        /// </summary>
        public static void ResetJournalStruct()
        {
            // minDate is the floor for the start time: a system clock set earlier than it is not
            // used.
            DateTime minDate = new DateTime(2000, 1, 1, 0, 0, 0, 0); 
            int i;

            //Параметры выполнения
            Journal.ExecuteType = 0;
            //Текущее дата/время
            Journal.StartDT = DateTime.Now;
            // StartDT becomes the current time only when the clock is later than minDate, and is
            // then cut to midnight below.
            Journal.StartDT = minDate;
            if (DateTime.Now.CompareTo(minDate) > 0)
            {
                Journal.StartDT = DateTime.Now;
            }
            Journal.StartDT = DateTime.Parse(Journal.StartDT.Year.ToString() + "." + Journal.StartDT.Month.ToString() + "."
                + Journal.StartDT.Day.ToString() + " 00:00:00");
            //Дата/время окончания считывания
            Journal.EndDT = Journal.StartDT.AddDays(1);
            //Расчетный промежуток (тип и количество)
            Journal.DeepPeriodType = (byte)DEEP_PERIOD_TYPE.DOTE_DAY;
            // Unlike JournalStructInit, this keeps ID, the Source array and EventValue, and
            // changes only the selection values.
            Journal.DeepPeriodCount = 1;
            //Список источников событий
            for (i = 0; i < Journal.Source.Length; i++)
            {
                // All sources are cleared. When there is exactly one source, it is checked so it
                // is always selected.
                Journal.Source[i].Checked = false;
            }
            if (Journal.Source.Length == 1)
            {
                Journal.Source[0].Checked = true;
            }
            //Дата/время считывания которое должно быть выполнено
            Journal.ExecuteDT = DateTime.MinValue;
        }

        /// <summary>
        /// Чтение действующего экземпляра в текстовый файл в памяти.
        /// В имени файла в качестве кода устр-ва используется ID устр-ва.
        /// <param name="DeviceUniqueKey">
        /// Конфигурационный номер. Если это устр-во, то номер прибора (заводской).
        /// Если канал, то изпользуется сочитание номера MOXA и номера порта.</param>
        /// </summary>
        public static void LoadJournalFromFile(string DeviceUniqueKey)
        {
            string FileFullPath;
            string StringHash;
            int cnt;
            System.IO.StreamReader srFile = null;

            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            try
            {
                // Reset uses the current Source array, so LoadJournalStruct (or an equivalent ID
                // and Source setup) must run first. The key also includes Journal.ID.
                ResetJournalStruct();
                // Key example: device key "A" and Journal.ID 2 hash "AJC2". This keeps it apart
                // from the "DC" Data file of the same device and ID.
                StringHash = CreateHashString(DeviceUniqueKey + "JC" + Journal.ID.ToString());
                FileFullPath = cMain.TMP_FOLDER + cGroup.ActiveModule.ModuleName + "\\" + StringHash + ".dss";

                //Загружаем текстовый
                if (System.IO.File.Exists(FileFullPath))
                {
                    try
                    {
                        srFile = System.IO.File.OpenText(FileFullPath);
                    }
                    catch
                    {
                        srFile = null;
                    }
                }

                // This return is inside the try, so the finally block still restores the cursor.
                // In that case it hands a null reader to StreamReaderDispose.
                if (srFile == null)
                    return;

                try
                {
                    // Fields are read in the exact order SaveJournalToFile writes them.
                    Journal.ExecuteType = byte.Parse(srFile.ReadLine());

                    Journal.StartDT = DateTime.Parse(srFile.ReadLine());
                    Journal.EndDT = DateTime.Parse(srFile.ReadLine());
                    Journal.DeepPeriodType = byte.Parse(srFile.ReadLine());
                    Journal.DeepPeriodCount = UInt16.Parse(srFile.ReadLine());

                    cnt = int.Parse(srFile.ReadLine());
                    // Source check flags are applied only when the stored count equals the number
                    // of sources the device reported.
                    if (cnt == Journal.Source.Length)
                    {
                        for (int i = 0; i < Journal.Source.Length; i++)
                        {
                            Journal.Source[i].Checked = bool.Parse(srFile.ReadLine());
                        }
                    }

                    // ExecuteDT uses the exact invariant-culture format the saver writes.
                    Journal.ExecuteDT = DateTime.ParseExact(srFile.ReadLine(), "dd.MM.yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                    
                }
                catch
                {
                    // Any parse failure restores the reset values while keeping ID and the
                    // sources.
                    ResetJournalStruct();
                }

            }
            finally
            {
                // The finally block runs on every path, including the early return and a parse
                // failure.
                StreamReaderDispose(ref srFile);
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }

        /// <summary>
        /// Сохранение действующего экземпляра в текстовый файл в памяти.
        /// В имени файла в качестве кода устр-ва используется ID устр-ва.
        /// <param name="DeviceUniqueKey">
        /// Конфигурационный номер. Если это устр-во, то номер прибора (заводской).
        /// Если канал, то изпользуется сочитание номера MOXA и номера порта.</param>
        /// </summary>
        public static void SaveJournalToFile(string DeviceUniqueKey)
        {
            int i;
            string FileFullPath;
            string StringHash;
            System.IO.StreamWriter fileL = null;

            // Nothing is written for a journal that has not been loaded (negative ID).
            if (Journal.ID < 0)
                return;
            
            try
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                System.IO.Directory.CreateDirectory(TMP_FOLDER);
                System.IO.Directory.CreateDirectory(TMP_FOLDER + cGroup.ActiveModule.ModuleName + "\\");
                StringHash = CreateHashString(DeviceUniqueKey + "JC" + Journal.ID.ToString());
                FileFullPath = cMain.TMP_FOLDER + cGroup.ActiveModule.ModuleName + "\\" + StringHash + ".dss";
                // Existing content is overwritten, and the text is written in UTF-16 like the
                // other files here.
                fileL = new System.IO.StreamWriter(FileFullPath, false, System.Text.Encoding.Unicode);

                fileL.WriteLine(Journal.ExecuteType.ToString());

                fileL.WriteLine(Journal.StartDT.ToString());
                fileL.WriteLine(Journal.EndDT.ToString());
                fileL.WriteLine(Journal.DeepPeriodType.ToString());
                fileL.WriteLine(Journal.DeepPeriodCount.ToString());
                
                // The source count goes first so the loader can skip the check flags if the device
                // later reports a different number of sources.
                fileL.WriteLine(Journal.Source.Length.ToString());
                for (i = 0; i < Journal.Source.Length; i++)
                {
                    fileL.WriteLine(Journal.Source[i].Checked.ToString());
                }

                fileL.WriteLine(Journal.ExecuteDT.ToString("dd.MM.yyyy HH:mm:ss"));
            }
            catch (Exception problem)
            {
                // Write failures are passed on to the caller. The finally block still disposes the
                // writer and restores the cursor.
                throw problem;
            }
            finally
            {
                StreamWriterDispose(ref fileL);
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }
        #endregion Функции Journal

        ///--------- --------- --------- --------- ---------
        #region -= Функции JournalPage =-
        /// <summary>
        /// Сброс действующего экземпляра.
        /// </summary>
        public static void ResetJournalPage()
        {
            // These zeros are the values left after a missing file or a parse failure.
            JournalPage.SourceAlign = 0;
            JournalPage.SourceWidth = 0;
            JournalPage.SourceHeight = 0;
        }

        /// <summary>
        /// Чтение экземпляра из текстового файла.
        /// <param name="JournalID">Код структуры.</param>
        /// </summary>
        public static void LoadJournalPageFromFile(int JournalID)
        {
            string SettingFilePath;
            string StringHash;
            System.IO.StreamReader srFile = null;

            // Same module and version bounds checks as the DataPage methods. The method returns
            // before any change when either index is out of range.
            if ((cGroup.ActiveModule.ModuleIdx < 0) || (cGroup.ActiveModule.ModuleIdx >= cSetting.DeviceDllList.Length))
                return;
            if ((cGroup.ActiveModule.VersionIdx < 0) ||
                (cGroup.ActiveModule.VersionIdx >= cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].Device.Length))
                return;

            string DeviceFolder = cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].Device[cGroup.ActiveModule.VersionIdx].Desc;

            // A negative JournalID leaves JournalPage unchanged.
            if (JournalID < 0)
                return;

            try{
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                ResetJournalPage();
                // The "JC" prefix keeps this file apart from the DataPage file that uses the same
                // description and ID.
                StringHash = CreateHashString("JC" + DeviceFolder + JournalID.ToString());
                SettingFilePath =
                    cMain.SETTING_FOLDER + cMain.INTERFACE_SETTING_FOLDER + "\\" + DeviceFolder + "\\" + StringHash + ".dss";

                if (System.IO.File.Exists(SettingFilePath))
                {
                    try
                    {
                        srFile = System.IO.File.OpenText(SettingFilePath);
                    }
                    catch
                    {
                        srFile = null;
                    }
                }

                if (srFile != null)
                {
                    try
                    {
                        // Three lines are read in the same order SaveJournalPageToFile writes
                        // them.
                        JournalPage.SourceAlign = byte.Parse(srFile.ReadLine());
                        JournalPage.SourceWidth = int.Parse(srFile.ReadLine());
                        JournalPage.SourceHeight = int.Parse(srFile.ReadLine());
                    }
                    catch
                    {
                        // A parse failure or early end of file resets all three values.
                        ResetJournalPage();
                    }
                }
            }
            finally
            {
                // srFile is still null here when no file was opened.
                StreamReaderDispose(ref srFile);
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }


        /// <summary>
        /// Сохранение действующего экземпляра в текстовый файл в памяти.
        /// <param name="JournalID">Код структуры.</param>
        /// </summary>
        public static void SaveJournalPageToFile(int JournalID)
        {
            string SettingFilePath;
            string StringHash;
            System.IO.StreamWriter fileL = null;

            // A negative JournalID returns before the cursor is changed.
            if (JournalID < 0)
                return;
            
            try
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                // The return in this bounds check is inside the try, so the finally block still
                // resets the cursor and gets a null writer.
                if ((cGroup.ActiveModule.ModuleIdx < 0) || (cGroup.ActiveModule.ModuleIdx >= cSetting.DeviceDllList.Length)
                    || (cGroup.ActiveModule.VersionIdx < 0) || (cGroup.ActiveModule.VersionIdx >= cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].Device.Length))
                    return;

                string DeviceFolder =
                    cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].Device[cGroup.ActiveModule.VersionIdx].Desc;

                System.IO.Directory.CreateDirectory(cMain.SETTING_FOLDER);
                System.IO.Directory.CreateDirectory(cMain.SETTING_FOLDER + cMain.INTERFACE_SETTING_FOLDER + "\\");
                // The nested folders are created up to the device description folder, matching the
                // path LoadJournalPageFromFile reads.
                System.IO.Directory.CreateDirectory(cMain.SETTING_FOLDER + cMain.INTERFACE_SETTING_FOLDER + "\\" + DeviceFolder + "\\");

                StringHash = CreateHashString("JC" + DeviceFolder + JournalID.ToString());
                SettingFilePath =
                    cMain.SETTING_FOLDER + cMain.INTERFACE_SETTING_FOLDER + "\\" + DeviceFolder + "\\" + StringHash + ".dss";
                // The file is overwritten with the three JournalPage values, one per line.
                fileL = new System.IO.StreamWriter(SettingFilePath, false, System.Text.Encoding.Unicode);
                fileL.WriteLine(JournalPage.SourceAlign.ToString());
                fileL.WriteLine(JournalPage.SourceWidth.ToString());
                fileL.WriteLine(JournalPage.SourceHeight.ToString());
            }
            finally
            {
                // The writer is disposed on every path, including when construction or a write
                // throws.
                StreamWriterDispose(ref fileL);
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }
        #endregion Функции JournalPage
    }
}
