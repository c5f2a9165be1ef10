/*
 * Validates a configuration's selected parameter values and writes them out to a range of selected
 * devices. The static check takes two passes. The first pass walks the shared Config, adds value
 * counts to cMain.RequestCount and, when writing from memory, checks each value against its
 * editor's limits. The second pass runs only when cMain.CheckCount is positive. For each selected
 * device it loads that device's configuration, copies selection states into cMain.tmpConfig, then
 * copies values in or validates the device's own values, and saves before moving on. Any failure
 * shows a message box and returns false at once.
 */
using System;
using System.Windows.Forms;
using AdminTools;
using static AdminTools.cMain;

namespace counterChanger
{
    public partial class UcCounterChanger : UserControl
    {
        //Config file format checking
        //IN: The operation that is performed action: 0-event list, 1-works with data
        //IN: storageType the type of data storage: 0 - a file has been loaded into memory, 1-file not loaded
        //IN: the index of the first selected device
        //IN: number of selected devices
        //RETURN: "true" if there are no errors, otherwise - "false"
        public static bool CheckConfiguration(byte action, byte storageType, int startDeviceIndex, int deviceCount)
        {
            int i;
            int Index;
            string s;
            string s1;
            string s2;
            string s3;
            // Holds the object and device indexes for the device in the current iteration, used to
            // reach its UniqueKey and captions.
            cGroup.SELECTED_DEVICE SelectedDevice;

            // First pass: walks the shared Config, not a device's copy, so both type filtering and
            // validation here use Config's ParamType and values.
            for (i = 0; i < Config.Group.Length; i++)
            {
                // A missing caption comes back as an empty string, so a numbered fallback is built
                // instead: the third group (i = 2) becomes GROUP_CAP followed by " 3".
                s = cSetting.GetCaption(2, 0, Config.Group[i].CaptionID);
                if (s == "") s = cConst.GROUP_CAP + " " + (i + 1).ToString();
                for (Index = 0; Index < Config.Group[i].Parameter.Length; Index++)
                {
                    // Only parameters with State 1 take part. The condition below admits ParamType
                    // 0 when action is 0 or storageType is 1, ParamType 1 when action is 1 or
                    // storageType is 1, and ParamType 2 always. For example, action 1 with
                    // storageType 0 admits types 1 and 2, and storageType 1 admits all three.
                    if (Config.Group[i].Parameter[Index].State == 1)
                        if ((Config.Group[i].Parameter[Index].ParamType == 0 && action == 0) || //For the event when reading
                            (Config.Group[i].Parameter[Index].ParamType == 0 && storageType == 1) || //In the new writing to a specific device
                            (Config.Group[i].Parameter[Index].ParamType == 1 && action == 1) || //For recording
                            (Config.Group[i].Parameter[Index].ParamType == 1 && storageType == 1) || //In the new writing to a specific device
                            (Config.Group[i].Parameter[Index].ParamType == 2)) //For both casess
                        {
                            // Values are checked here only when writing from data already in
                            // memory. With storageType 1 each device's own values are checked in
                            // the second pass. With action 0 no value is checked at all.
                            if (action == 1 && storageType == 0)
                            {
                                s1 = cSetting.GetCaption(2, 0, Config.Group[i].Parameter[Index].CaptionID);
                                if (s1 == "") s1 = cConst.PARAM_CAP + " " + (Index + 1).ToString();
                                // Value captions come from the group's ValueCaptionID array,
                                // indexed by value position, so every parameter in a group shares
                                // the same value captions.
                                for (int vIndx = 0; vIndx < Config.Group[i].Parameter[Index].Value.Length; vIndx++)
                                {
                                    s2 = cSetting.GetCaption(2, 0, Config.Group[i].ValueCaptionID[vIndx]);
                                    if (s2 == "") s2 = cConst.VALUE_CAP + " " + (vIndx + 1).ToString();
                                    // Builds the message prefix "group/parameter/value - ". Each
                                    // error branch appends its own reason to it before showing it.
                                    s3 = s + "/" + s1 + "/" + s2 + " - ";
                                    // An empty value is rejected unless its editor type is 7, 8,
                                    // 10, 11, 12 or 13. Types 7 and 8 still face the length check
                                    // further down, so an empty string fails there when MinLimit
                                    // is above zero. Types 10 to 13 get no further check in this
                                    // method.
                                    if (Config.Group[i].Parameter[Index].Value[vIndx].Value == "" && cMain.Editor[Config.Group[i].Parameter[Index].Value[vIndx].EditorID].EditorType != 7 && cMain.Editor[Config.Group[i].Parameter[Index].Value[vIndx].EditorID].EditorType != 8 &&
                                        cMain.Editor[Config.Group[i].Parameter[Index].Value[vIndx].EditorID].EditorType != 10 && cMain.Editor[Config.Group[i].Parameter[Index].Value[vIndx].EditorID].EditorType != 11 && cMain.Editor[Config.Group[i].Parameter[Index].Value[vIndx].EditorID].EditorType != 12 && cMain.Editor[Config.Group[i].Parameter[Index].Value[vIndx].EditorID].EditorType != 13)
                                    {
                                        MessageBox.Show(s3 + cConst.EDITOR_FILL_ERR_CAP, cConst.ERROR_SET_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                        return false;
                                    }
                                    //Check the value editor to handle the restrictions
                                    try
                                    {
                                        // The limit checks parse both the value and the editor's
                                        // MinLimit and MaxLimit strings. Type 5 compares them as
                                        // long, type 6 as double and type 9 as DateTime. In each
                                        // type the maximum is tested before the minimum.
                                        if (cMain.Editor[Config.Group[i].Parameter[Index].Value[vIndx].EditorID].EditorType == 5)
                                        {
                                            // A value or limit that is not a valid long, or is out
                                            // of long range, throws here and is reported by the
                                            // catch block as an unfilled value rather than as a
                                            // limit error.
                                            if (long.Parse(Config.Group[i].Parameter[Index].Value[vIndx].Value) > long.Parse(cMain.Editor[Config.Group[i].Parameter[Index].Value[vIndx].EditorID].MaxLimit))
                                            {
                                                s3 = s3 + cConst.VALUE_MAX_ERR_CAP + " " + cMain.Editor[Config.Group[i].Parameter[Index].Value[vIndx].EditorID].MaxLimit;
                                                MessageBox.Show(s3, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                return false;
                                            }
                                            if (long.Parse(Config.Group[i].Parameter[Index].Value[vIndx].Value) < long.Parse(cMain.Editor[Config.Group[i].Parameter[Index].Value[vIndx].EditorID].MinLimit))
                                            {
                                                s3 = s3 + cConst.VALUE_MIN_ERR_CAP + " " + cMain.Editor[Config.Group[i].Parameter[Index].Value[vIndx].EditorID].MinLimit;
                                                MessageBox.Show(s3, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                return false;
                                            }
                                        }
                                        // double.Parse follows the current culture's number
                                        // format, so the decimal separator in stored values and
                                        // limits must match it.
                                        if (cMain.Editor[Config.Group[i].Parameter[Index].Value[vIndx].EditorID].EditorType == 6)
                                        {
                                            if (double.Parse(Config.Group[i].Parameter[Index].Value[vIndx].Value) > double.Parse(cMain.Editor[Config.Group[i].Parameter[Index].Value[vIndx].EditorID].MaxLimit))
                                            {
                                                s3 = s3 + cConst.VALUE_MAX_ERR_CAP + " " + cMain.Editor[Config.Group[i].Parameter[Index].Value[vIndx].EditorID].MaxLimit;
                                                MessageBox.Show(s3, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                return false;
                                            }
                                            if (double.Parse(Config.Group[i].Parameter[Index].Value[vIndx].Value) < double.Parse(cMain.Editor[Config.Group[i].Parameter[Index].Value[vIndx].EditorID].MinLimit))
                                            {
                                                s3 = s3 + cConst.VALUE_MIN_ERR_CAP + " " + cMain.Editor[Config.Group[i].Parameter[Index].Value[vIndx].EditorID].MinLimit;
                                                MessageBox.Show(s3, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                return false;
                                            }
                                        }
                                        // DateTime.Compare returns a positive number when the
                                        // value is later than MaxLimit, which is treated as over
                                        // the limit.
                                        if (cMain.Editor[Config.Group[i].Parameter[Index].Value[vIndx].EditorID].EditorType == 9)
                                        {
                                            if (DateTime.Compare(DateTime.Parse(Config.Group[i].Parameter[Index].Value[vIndx].Value), DateTime.Parse(cMain.Editor[Config.Group[i].Parameter[Index].Value[vIndx].EditorID].MaxLimit)) > 0)
                                            {
                                                s3 = s3 + cConst.VALUE_MAX_ERR_CAP + " " + cMain.Editor[Config.Group[i].Parameter[Index].Value[vIndx].EditorID].MaxLimit;
                                                MessageBox.Show(s3, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                return false;
                                            }
                                            if (DateTime.Compare(DateTime.Parse(Config.Group[i].Parameter[Index].Value[vIndx].Value), DateTime.Parse(cMain.Editor[Config.Group[i].Parameter[Index].Value[vIndx].EditorID].MinLimit)) < 0)
                                            {
                                                s3 = s3 + cConst.VALUE_MIN_ERR_CAP + " " + cMain.Editor[Config.Group[i].Parameter[Index].Value[vIndx].EditorID].MinLimit;
                                                MessageBox.Show(s3, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                return false;
                                            }
                                        }
                                    }
                                    catch
                                    {
                                        // Any exception raised inside the try block lands here,
                                        // including a parse failure on either the value or a
                                        // limit. The message uses ERROR_CAPTION, while the
                                        // empty-value branch above uses ERROR_SET_CAPTION.
                                        MessageBox.Show(s3 + cConst.EDITOR_FILL_ERR_CAP, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                        return false;
                                    }
                                    // Editor types 7 and 8 treat MinLimit and MaxLimit as an
                                    // inclusive character count range. With limits "2" and "5", a
                                    // four-character value passes and a six-character value fails.
                                    if (cMain.Editor[Config.Group[i].Parameter[Index].Value[vIndx].EditorID].EditorType == 7 || cMain.Editor[Config.Group[i].Parameter[Index].Value[vIndx].EditorID].EditorType == 8)
                                    {
                                        // These int.Parse calls sit outside the try block, so a
                                        // non-numeric limit is not turned into a message box here.
                                        if (Config.Group[i].Parameter[Index].Value[vIndx].Value.Length < int.Parse(cMain.Editor[Config.Group[i].Parameter[Index].Value[vIndx].EditorID].MinLimit) ||
                                            Config.Group[i].Parameter[Index].Value[vIndx].Value.Length > int.Parse(cMain.Editor[Config.Group[i].Parameter[Index].Value[vIndx].EditorID].MaxLimit))
                                        {
                                            s3 = s3 + cConst.VALUE_LENGTH_ERR_CAP + " " + cMain.Editor[Config.Group[i].Parameter[Index].Value[vIndx].EditorID].MinLimit + " " + cConst.VALUE_STRING_END_ERR_CAP + " " + cMain.Editor[Config.Group[i].Parameter[Index].Value[vIndx].EditorID].MaxLimit + " " + cConst.VALUE_STRING_SIMBOL_ERR_CAP;
                                            MessageBox.Show(s3, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                            return false;
                                        }
                                    }
                                }
                            }
                            // Runs for every admitted parameter whether or not its values were
                            // validated, adding the number of its values. This method only adds to
                            // RequestCount and never resets it. For example, two admitted
                            // parameters with three values each add 6.
                            cMain.RequestCount += (uint)Config.Group[i].Parameter[Index].Value.Length;
                        }
                }
            }

            // Second pass, over the selected devices. When CheckCount is zero it is skipped and
            // the method returns true after the first pass alone.
            if (cMain.CheckCount > 0)
            {
                // Rejects a range that does not fit inside 0..CheckCount-1 without showing any
                // message. With CheckCount 4, start 2 and count 3 fails because 2 + 3 > 4. A count
                // of 0, or a negative count, passes this test, the loop below then runs zero times
                // and the method returns true.
                if (startDeviceIndex < 0 || startDeviceIndex >= cMain.CheckCount || (startDeviceIndex + deviceCount) > cMain.CheckCount) return false;
                for (i = startDeviceIndex; i < (startDeviceIndex + deviceCount); i++)
                {
                    // Maps a position in the selection to its object and device indexes in
                    // cGroup.Network.
                    SelectedDevice = cGroup.GetSelectedDevice(i);
                    // Everything below reads and writes cMain.tmpConfig for this device, after
                    // this call made with the device's UniqueKey.
                    cMain.LoadConfigFromFile(1, cGroup.Network.Objects[SelectedDevice.ObjIdx].Devices[SelectedDevice.DevIdx].UniqueKey);
                    for (int grpIndx = 0; grpIndx < Config.Group.Length; grpIndx++)
                    {
                        s = cSetting.GetCaption(2, 0, Config.Group[grpIndx].CaptionID);
                        if (s == "") s = cConst.GROUP_CAP + " " + (grpIndx + 1).ToString();
                        for (Index = 0; Index < Config.Group[grpIndx].Parameter.Length; Index++)
                        {
                            // Copies the user's selection onto the device configuration. A
                            // parameter selected in Config becomes 1. One selected only on the
                            // device is cleared to 0. Any other state value on the device is left
                            // as it is.
                            if (Config.Group[grpIndx].Parameter[Index].State == 1)
                                cMain.tmpConfig.Group[grpIndx].Parameter[Index].State = 1;
                            else
                                if (cMain.tmpConfig.Group[grpIndx].Parameter[Index].State == 1) cMain.tmpConfig.Group[grpIndx].Parameter[Index].State = 0;
                            // This filter reads the device's own ParamType from tmpConfig, not
                            // Config's, but applies the same admission rules as the first pass.
                            if (cMain.tmpConfig.Group[grpIndx].Parameter[Index].State == 1)
                                if ((cMain.tmpConfig.Group[grpIndx].Parameter[Index].ParamType == 0 && action == 0) ||  //For the event when reading
                                    (cMain.tmpConfig.Group[grpIndx].Parameter[Index].ParamType == 0 && storageType == 1) ||  //In the new writing to a specific device
                                    (cMain.tmpConfig.Group[grpIndx].Parameter[Index].ParamType == 1 && action == 1) ||  //For recording
                                    (cMain.tmpConfig.Group[grpIndx].Parameter[Index].ParamType == 1 && storageType == 1) ||  //In the new writing to a specific device
                                    (cMain.tmpConfig.Group[grpIndx].Parameter[Index].ParamType == 2))  //For both casess
                                {
                                    // With action 0 nothing is copied or validated per device. The
                                    // device's configuration is still loaded, its states updated
                                    // and saved.
                                    if (action == 1)
                                    {
                                        if (storageType == 0)
                                        {
                                            // Values from memory were already validated in the
                                            // first pass, so they are copied straight into the
                                            // device configuration. The loop count comes from
                                            // Config's value array and is used to index
                                            // tmpConfig's.
                                            for (int vIndx = 0; vIndx < Config.Group[grpIndx].Parameter[Index].Value.Length; vIndx++)
                                                cMain.tmpConfig.Group[grpIndx].Parameter[Index].Value[vIndx].Value = Config.Group[grpIndx].Parameter[Index].Value[vIndx].Value;
                                        }
                                        // When nothing was loaded into memory, the device's own
                                        // stored values are validated in place with the same rules
                                        // as the first pass.
                                        if (storageType == 1)
                                        {
                                            s1 = cSetting.GetCaption(2, 0, Config.Group[grpIndx].Parameter[Index].CaptionID);
                                            if (s1 == "") s1 = cConst.PARAM_CAP + " " + (Index + 1).ToString();
                                            for (int vIndx = 0; vIndx < Config.Group[grpIndx].Parameter[Index].Value.Length; vIndx++)
                                            {
                                                s2 = cSetting.GetCaption(2, 0, Config.Group[grpIndx].ValueCaptionID[vIndx]);
                                                if (s2 == "") s2 = cConst.VALUE_CAP + " " + (vIndx + 1).ToString();
                                                // The message prefix here also names the object and
                                                // device, in the form "object\device -
                                                // group/parameter/value - ", so the user can tell
                                                // which device failed.
                                                s3 = cGroup.Network.Objects[SelectedDevice.ObjIdx].Caption + "\\" + cGroup.Network.Objects[SelectedDevice.ObjIdx].Devices[SelectedDevice.DevIdx].Caption + " - " + s + "/" + s1 + "/" + s2 + " - ";
                                                // The empty-value test reads both the value and its
                                                // EditorID from tmpConfig, so the device's editor
                                                // assignment decides which types are exempt.
                                                if (cMain.tmpConfig.Group[grpIndx].Parameter[Index].Value[vIndx].Value == "" && cMain.Editor[cMain.tmpConfig.Group[grpIndx].Parameter[Index].Value[vIndx].EditorID].EditorType != 7 && cMain.Editor[cMain.tmpConfig.Group[grpIndx].Parameter[Index].Value[vIndx].EditorID].EditorType != 8 &&
                                                    cMain.Editor[cMain.tmpConfig.Group[grpIndx].Parameter[Index].Value[vIndx].EditorID].EditorType != 10 && cMain.Editor[cMain.tmpConfig.Group[grpIndx].Parameter[Index].Value[vIndx].EditorID].EditorType != 11 && cMain.Editor[cMain.tmpConfig.Group[grpIndx].Parameter[Index].Value[vIndx].EditorID].EditorType != 12 && cMain.Editor[cMain.tmpConfig.Group[grpIndx].Parameter[Index].Value[vIndx].EditorID].EditorType != 13)
                                                {
                                                    MessageBox.Show(s3 + cConst.EDITOR_FILL_ERR_CAP, cConst.ERROR_SET_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                    return false;
                                                }
                                                //Check the value editor to handle the restrictions
                                                try
                                                {
                                                    // Same limit checks as the first pass, applied to
                                                    // the device's value: long for type 5, double for
                                                    // type 6 and DateTime for type 9, with the maximum
                                                    // checked first.
                                                    if (cMain.Editor[cMain.tmpConfig.Group[grpIndx].Parameter[Index].Value[vIndx].EditorID].EditorType == 5)
                                                    {
                                                        if (long.Parse(cMain.tmpConfig.Group[grpIndx].Parameter[Index].Value[vIndx].Value) > long.Parse(cMain.Editor[cMain.tmpConfig.Group[grpIndx].Parameter[Index].Value[vIndx].EditorID].MaxLimit))
                                                        {
                                                            s3 = s3 + cConst.VALUE_MAX_ERR_CAP + " " + cMain.Editor[cMain.tmpConfig.Group[grpIndx].Parameter[Index].Value[vIndx].EditorID].MaxLimit;
                                                            MessageBox.Show(s3, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                            return false;
                                                        }
                                                        if (long.Parse(cMain.tmpConfig.Group[grpIndx].Parameter[Index].Value[vIndx].Value) < long.Parse(cMain.Editor[cMain.tmpConfig.Group[grpIndx].Parameter[Index].Value[vIndx].EditorID].MinLimit))
                                                        {
                                                            s3 = s3 + cConst.VALUE_MIN_ERR_CAP + " " + cMain.Editor[cMain.tmpConfig.Group[grpIndx].Parameter[Index].Value[vIndx].EditorID].MinLimit;
                                                            MessageBox.Show(s3, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                            return false;
                                                        }
                                                    }
                                                    if (cMain.Editor[cMain.tmpConfig.Group[grpIndx].Parameter[Index].Value[vIndx].EditorID].EditorType == 6)
                                                    {
                                                        if (double.Parse(cMain.tmpConfig.Group[grpIndx].Parameter[Index].Value[vIndx].Value) > double.Parse(cMain.Editor[cMain.tmpConfig.Group[grpIndx].Parameter[Index].Value[vIndx].EditorID].MaxLimit))
                                                        {
                                                            s3 = s3 + cConst.VALUE_MAX_ERR_CAP + " " + cMain.Editor[cMain.tmpConfig.Group[grpIndx].Parameter[Index].Value[vIndx].EditorID].MaxLimit;
                                                            MessageBox.Show(s3, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                            return false;
                                                        }
                                                        if (double.Parse(cMain.tmpConfig.Group[grpIndx].Parameter[Index].Value[vIndx].Value) < double.Parse(cMain.Editor[cMain.tmpConfig.Group[grpIndx].Parameter[Index].Value[vIndx].EditorID].MinLimit))
                                                        {
                                                            s3 = s3 + cConst.VALUE_MIN_ERR_CAP + " " + cMain.Editor[cMain.tmpConfig.Group[grpIndx].Parameter[Index].Value[vIndx].EditorID].MinLimit;
                                                            MessageBox.Show(s3, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                            return false;
                                                        }
                                                    }
                                                    if (cMain.Editor[cMain.tmpConfig.Group[grpIndx].Parameter[Index].Value[vIndx].EditorID].EditorType == 9)
                                                    {
                                                        if (DateTime.Compare(DateTime.Parse(cMain.tmpConfig.Group[grpIndx].Parameter[Index].Value[vIndx].Value), DateTime.Parse(cMain.Editor[cMain.tmpConfig.Group[grpIndx].Parameter[Index].Value[vIndx].EditorID].MaxLimit)) > 0)
                                                        {
                                                            s3 = s3 + cConst.VALUE_MAX_ERR_CAP + " " + cMain.Editor[cMain.tmpConfig.Group[grpIndx].Parameter[Index].Value[vIndx].EditorID].MaxLimit;
                                                            MessageBox.Show(s3, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                            return false;
                                                        }
                                                        if (DateTime.Compare(DateTime.Parse(cMain.tmpConfig.Group[grpIndx].Parameter[Index].Value[vIndx].Value), DateTime.Parse(cMain.Editor[cMain.tmpConfig.Group[grpIndx].Parameter[Index].Value[vIndx].EditorID].MinLimit)) < 0)
                                                        {
                                                            s3 = s3 + cConst.VALUE_MIN_ERR_CAP + " " + cMain.Editor[cMain.tmpConfig.Group[grpIndx].Parameter[Index].Value[vIndx].EditorID].MinLimit;
                                                            MessageBox.Show(s3, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                            return false;
                                                        }
                                                    }
                                                }
                                                catch
                                                {
                                                    // A parse failure on a device value or limit is
                                                    // reported with the device-qualified prefix and ends
                                                    // the whole call.
                                                    MessageBox.Show(s3 + cConst.EDITOR_FILL_ERR_CAP, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                    return false;
                                                }
                                                // The length range check for editor types 7 and 8,
                                                // applied to the device's value.
                                                if (cMain.Editor[cMain.tmpConfig.Group[grpIndx].Parameter[Index].Value[vIndx].EditorID].EditorType == 7 || cMain.Editor[cMain.tmpConfig.Group[grpIndx].Parameter[Index].Value[vIndx].EditorID].EditorType == 8)
                                                {
                                                    if (cMain.tmpConfig.Group[grpIndx].Parameter[Index].Value[vIndx].Value.Length < int.Parse(cMain.Editor[cMain.tmpConfig.Group[grpIndx].Parameter[Index].Value[vIndx].EditorID].MinLimit) ||
                                                        cMain.tmpConfig.Group[grpIndx].Parameter[Index].Value[vIndx].Value.Length > int.Parse(cMain.Editor[cMain.tmpConfig.Group[grpIndx].Parameter[Index].Value[vIndx].EditorID].MaxLimit))
                                                    {
                                                        s3 = s3 + cConst.VALUE_LENGTH_ERR_CAP + " " + cMain.Editor[cMain.tmpConfig.Group[grpIndx].Parameter[Index].Value[vIndx].EditorID].MinLimit + " " + cConst.VALUE_STRING_END_ERR_CAP + " " + cMain.Editor[cMain.tmpConfig.Group[grpIndx].Parameter[Index].Value[vIndx].EditorID].MaxLimit + " " + cConst.VALUE_STRING_SIMBOL_ERR_CAP;
                                                        MessageBox.Show(s3, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                        return false;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                        }
                    }
                    // Saves the device configuration only after all its parameters have been
                    // processed. An early return false skips the save for the failing device, but
                    // devices earlier in the range have already been saved.
                    cMain.SaveConfigToFile(1, cGroup.Network.Objects[SelectedDevice.ObjIdx].Devices[SelectedDevice.DevIdx].UniqueKey);
                }
            }

            // Reached only when every admitted value passed its checks and every device in the
            // range was saved.
            return true;
        }
    }
}
