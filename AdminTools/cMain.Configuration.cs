/*
 * Checks the parameter values selected in the shared Config against the limits of each value's
 * editor, then applies the selection to the stored configuration of a range of devices. A second
 * method runs a configuration call with common exception handling. CheckConfiguration first walks
 * Config alone, then, for each device chosen through cGroup, works on tmpConfig between
 * LoadConfigFromFile and SaveConfigToFile, both called with that device's UniqueKey. Any failed
 * check can show a message box when MasterWorkShowErrors is set, records the group and parameter
 * index in MasterWorkConfigParameterError when MasterWork is set, and stops with false. The shared
 * RequestCount is increased during the first pass.
 */
using System;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace AdminTools
{
    public partial class cMain
    {
        /// <summary>
        /// Returns true when every selected value passes its checks and every device in
        /// StartDeviceIndex up to StartDeviceIndex + DeviceCount - 1 has been processed and saved.
        /// It returns false at the first failure. Action and StorageType are only ever compared
        /// with 0 and 1. Devices are handled in order, and each one is saved before the next is
        /// loaded. A failure at one device therefore leaves the devices before it already saved and
        /// that device and the later ones unsaved.
        /// </summary>
        public static bool CheckConfiguration(byte Action, byte StorageType, int StartDeviceIndex, int DeviceCount)
        {
            int i;
            int j, k;
            string pCapt1, pCapt2, pCapt3;
            DateTime defaultDateTime;
            // Holds the ObjIdx and DevIdx pair that cGroup.GetSelectedDevice returns, used to
            // index cGroup.Network.Objects and its Devices in the second pass.
            cGroup.SELECTED_DEVICE SelectedDevice;

            defaultDateTime = new DateTime(2001, 1, 1);

            // The first pass reads only Config. It validates values only for Action 1 with
            // StorageType 0, but it adds the value count of every selected parameter to
            // RequestCount in all modes.
            for (j = 0; j < Config.Group.Length; j++)
            {
                // Captions are looked up with LANGUAGE.Russian. An empty result falls back to a
                // numbered caption from the 1-based index, so group j = 2 is shown as GROUP_CAP
                // followed by " 3".
                pCapt1 = cSetting.GetCaption((int)cSetting.LANGUAGE.Russian, 0, Config.Group[j].CaptionID);
                if (pCapt1 == "") pCapt1 = cConst.GROUP_CAP + " " + (j + 1).ToString();

                for (k = 0; k < Config.Group[j].Parameter.Length; k++)
                {
                    // Only a State of exactly 1 selects a parameter. Any other State skips both
                    // validation and counting.
                    if (Config.Group[j].Parameter[k].State == 1)
                    {
                        // The filter selects by ParamType. Type 0 is taken when Action is 0 or
                        // StorageType is 1. Type 1 is taken when Action is 1 or StorageType is 1.
                        // Type 2 is always taken, and any other type never. For example, Action 1
                        // with StorageType 0 takes types 1 and 2, while StorageType 1 takes types
                        // 0, 1 and 2.
                        if (((Config.Group[j].Parameter[k].ParamType == 0) && (Action == 0)) ||
                            ((Config.Group[j].Parameter[k].ParamType == 0) && (StorageType == 1)) ||
                            ((Config.Group[j].Parameter[k].ParamType == 1) && (Action == 1)) ||
                            ((Config.Group[j].Parameter[k].ParamType == 1) && (StorageType == 1)) ||
                            (Config.Group[j].Parameter[k].ParamType == 2))
                        {

                            // The second pass copies Config's values into each device unchecked
                            // when Action is 1 and StorageType is 0, so this is where those values
                            // get checked. With StorageType 1, the device's own stored values are
                            // checked in the second pass instead.
                            if ((Action == 1) && (StorageType == 0))
                            {
                                // The parameter caption falls back to PARAM_CAP plus the 1-based
                                // parameter index when the lookup returns an empty string.
                                pCapt2 = cSetting.GetCaption((int)cSetting.LANGUAGE.Russian, 0, Config.Group[j].Parameter[k].CaptionID);
                                if (pCapt2 == "") pCapt2 = cConst.PARAM_CAP + " " + (k + 1).ToString();

                                // l indexes both the parameter's Value array and the group's
                                // ValueCaptionID. ValueCaptionID therefore needs at least as many
                                // entries as the longest Value array in the group.
                                for (int l = 0; l < Config.Group[j].Parameter[k].Value.Length; l++)
                                {

                                    pCapt3 = cSetting.GetCaption((int)cSetting.LANGUAGE.Russian, 0, Config.Group[j].ValueCaptionID[l]);
                                    if (pCapt3 == "") pCapt3 = cConst.VALUE_CAP + " " + (l + 1).ToString();

                                    // This builds the message prefix "group/parameter/value - ",
                                    // and each failure branch below appends its own text to it.
                                    string pText = pCapt1 + @"/" + pCapt2 + @"/" + pCapt3 + " - ";


                                    // An empty value fails unless its editor type is 7, 8 or 10 to
                                    // 13. Types 7 and 8 still meet the length check further down,
                                    // so an empty string passes there only when MinLimit parses to
                                    // 0 or less.
                                    if (Config.Group[j].Parameter[k].Value[l].Value == "" &&
                                        Editor[Config.Group[j].Parameter[k].Value[l].EditorID].EditorType != 7 &&
                                        Editor[Config.Group[j].Parameter[k].Value[l].EditorID].EditorType != 8 &&
                                        Editor[Config.Group[j].Parameter[k].Value[l].EditorID].EditorType != 10 &&
                                        Editor[Config.Group[j].Parameter[k].Value[l].EditorID].EditorType != 11 &&
                                        Editor[Config.Group[j].Parameter[k].Value[l].EditorID].EditorType != 12 &&
                                        Editor[Config.Group[j].Parameter[k].Value[l].EditorID].EditorType != 13)
                                    {
                                        // This box is titled ERROR_SET_CAPTION, while the range,
                                        // parse and length errors below use ERROR_CAPTION.
                                        if (MasterWorkShowErrors) MessageBox.Show(pText + cConst.EDITOR_FILL_ERR_CAP, cConst.ERROR_SET_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                        // Slot 0 receives the group index and slot 1 the parameter
                                        // index. The value index l is not recorded, and every
                                        // failure branch in this method except the device range
                                        // check does the same.
                                        if (MasterWork)
                                        {
                                            MasterWorkConfigParameterError[0] = j;
                                            MasterWorkConfigParameterError[1] = k;
                                        }
                                        // Returning here also skips adding this parameter's values
                                        // to RequestCount, so after a false result the count
                                        // covers only the parameters reached before the failure.
                                        return false;
                                    }

                                    // Any exception from the parses in this block, whether from
                                    // the value or from the editor's MinLimit or MaxLimit string,
                                    // is caught below and reported as an unfilled value.
                                    try
                                    {
                                        // Editor type 5 compares as 64-bit integers, with both
                                        // limits inclusive and the maximum checked first. With
                                        // Value "150" and MaxLimit "100", 150 > 100 fails, and the
                                        // message ends with VALUE_MAX_ERR_CAP and " 100".
                                        if (Editor[Config.Group[j].Parameter[k].Value[l].EditorID].EditorType == 5)
                                        {
                                            if (Int64.Parse(Config.Group[j].Parameter[k].Value[l].Value) > Int64.Parse(Editor[Config.Group[j].Parameter[k].Value[l].EditorID].MaxLimit))
                                            {
                                                pText += cConst.VALUE_MAX_ERR_CAP + " " + Editor[Config.Group[j].Parameter[k].Value[l].EditorID].MaxLimit;
                                                if (MasterWorkShowErrors) MessageBox.Show(pText, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                if (MasterWork)
                                                {
                                                    MasterWorkConfigParameterError[0] = j;
                                                    MasterWorkConfigParameterError[1] = k;
                                                }
                                                return false;
                                            }
                                            if (Int64.Parse(Config.Group[j].Parameter[k].Value[l].Value) < Int64.Parse(Editor[Config.Group[j].Parameter[k].Value[l].EditorID].MinLimit))
                                            {
                                                pText += cConst.VALUE_MIN_ERR_CAP + " " + Editor[Config.Group[j].Parameter[k].Value[l].EditorID].MinLimit;
                                                if (MasterWorkShowErrors) MessageBox.Show(pText, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                if (MasterWork)
                                                {
                                                    MasterWorkConfigParameterError[0] = j;
                                                    MasterWorkConfigParameterError[1] = k;
                                                }
                                                return false;
                                            }
                                        }

                                        // Editor type 6 compares as doubles. Double.Parse uses the
                                        // current culture, so the decimal separator accepted in
                                        // the value and in the limits depends on the machine's
                                        // regional settings.
                                        if (Editor[Config.Group[j].Parameter[k].Value[l].EditorID].EditorType == 6)
                                        {
                                            if (Double.Parse(Config.Group[j].Parameter[k].Value[l].Value) > Double.Parse(Editor[Config.Group[j].Parameter[k].Value[l].EditorID].MaxLimit))
                                            {
                                                pText += cConst.VALUE_MAX_ERR_CAP + " " + Editor[Config.Group[j].Parameter[k].Value[l].EditorID].MaxLimit;
                                                if (MasterWorkShowErrors) MessageBox.Show(pText, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                if (MasterWork)
                                                {
                                                    MasterWorkConfigParameterError[0] = j;
                                                    MasterWorkConfigParameterError[1] = k;
                                                }
                                                return false;
                                            }
                                            if (Double.Parse(Config.Group[j].Parameter[k].Value[l].Value) < Double.Parse(Editor[Config.Group[j].Parameter[k].Value[l].EditorID].MinLimit))
                                            {
                                                pText += cConst.VALUE_MIN_ERR_CAP + " " + Editor[Config.Group[j].Parameter[k].Value[l].EditorID].MinLimit;
                                                if (MasterWorkShowErrors) MessageBox.Show(pText, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                if (MasterWork)
                                                {
                                                    MasterWorkConfigParameterError[0] = j;
                                                    MasterWorkConfigParameterError[1] = k;
                                                }
                                                return false;
                                            }
                                        }

                                        // Editor type 9 compares as DateTime values parsed with
                                        // the current culture. A value equal to a limit passes,
                                        // and only strictly later than MaxLimit or strictly
                                        // earlier than MinLimit fails.
                                        if (Editor[Config.Group[j].Parameter[k].Value[l].EditorID].EditorType == 9)
                                        {
                                            if (DateTime.Compare(DateTime.Parse(Config.Group[j].Parameter[k].Value[l].Value), DateTime.Parse(Editor[Config.Group[j].Parameter[k].Value[l].EditorID].MaxLimit)) > 0)
                                            {
                                                pText += cConst.VALUE_MAX_ERR_CAP + " " + Editor[Config.Group[j].Parameter[k].Value[l].EditorID].MaxLimit;
                                                if (MasterWorkShowErrors) MessageBox.Show(pText, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                if (MasterWork)
                                                {
                                                    MasterWorkConfigParameterError[0] = j;
                                                    MasterWorkConfigParameterError[1] = k;
                                                }
                                                return false;
                                            }
                                            if (DateTime.Compare(DateTime.Parse(Config.Group[j].Parameter[k].Value[l].Value), DateTime.Parse(Editor[Config.Group[j].Parameter[k].Value[l].EditorID].MinLimit)) < 0)
                                            {
                                                pText += cConst.VALUE_MIN_ERR_CAP + " " + Editor[Config.Group[j].Parameter[k].Value[l].EditorID].MinLimit;
                                                if (MasterWorkShowErrors) MessageBox.Show(pText, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                if (MasterWork)
                                                {
                                                    MasterWorkConfigParameterError[0] = j;
                                                    MasterWorkConfigParameterError[1] = k;
                                                }
                                                return false;
                                            }
                                        }
                                    }
                                    catch
                                    {
                                        // A value that cannot be parsed, such as "abc" for type 5,
                                        // ends up here. It gets the fill-error text, as an empty
                                        // value does, but under ERROR_CAPTION.
                                        if (MasterWorkShowErrors) MessageBox.Show(pText + cConst.EDITOR_FILL_ERR_CAP, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                        if (MasterWork)
                                        {
                                            MasterWorkConfigParameterError[0] = j;
                                            MasterWorkConfigParameterError[1] = k;
                                        }
                                        return false;
                                    }


                                    // Editor types 7 and 8 are checked by String.Length against
                                    // inclusive limits. With MinLimit "1" and MaxLimit "16", a
                                    // 17-character value fails and so does an empty one.
                                    if (Editor[Config.Group[j].Parameter[k].Value[l].EditorID].EditorType == 7 ||
                                        Editor[Config.Group[j].Parameter[k].Value[l].EditorID].EditorType == 8)
                                    {
                                        if (Config.Group[j].Parameter[k].Value[l].Value.Length < Int32.Parse(Editor[Config.Group[j].Parameter[k].Value[l].EditorID].MinLimit) ||
                                            Config.Group[j].Parameter[k].Value[l].Value.Length > Int32.Parse(Editor[Config.Group[j].Parameter[k].Value[l].EditorID].MaxLimit))
                                        {
                                            // The message states the allowed length range, from
                                            // MinLimit to MaxLimit, followed by
                                            // VALUE_STRING_SIMBOL_ERR_CAP.
                                            pText += cConst.VALUE_LENGTH_ERR_CAP + " " + Editor[Config.Group[j].Parameter[k].Value[l].EditorID].MinLimit + " " +
                                                    cConst.VALUE_STRING_END_ERR_CAP + " " + Editor[Config.Group[j].Parameter[k].Value[l].EditorID].MaxLimit + " " +
                                                    cConst.VALUE_STRING_SIMBOL_ERR_CAP;
                                            if (MasterWorkShowErrors) MessageBox.Show(pText, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                            if (MasterWork)
                                            {
                                                MasterWorkConfigParameterError[0] = j;
                                                MasterWorkConfigParameterError[1] = k;
                                            }
                                            return false;
                                        }
                                    }
                                }
                            }
                            // RequestCount is added to, never reset, in this method. A selected
                            // parameter with 3 values adds 3 whether or not its values were
                            // validated above.
                            RequestCount += (uint)Config.Group[j].Parameter[k].Value.Length;
                        }
                    }
                }
            }

            // With CheckCount at 0 or below, the device pass is skipped. The method then returns
            // true after the first pass and ignores StartDeviceIndex and DeviceCount.
            if (CheckCount > 0)
            {
                // With CheckCount 5, StartDeviceIndex 3 and DeviceCount 3, the sum 3 + 3 = 6
                // exceeds 5 and the method returns false. This failure shows no message and leaves
                // MasterWorkConfigParameterError unchanged. A DeviceCount of 0 with a valid start
                // passes and processes no device.
                if ((StartDeviceIndex < 0) || (StartDeviceIndex >= CheckCount) ||
                (StartDeviceIndex + DeviceCount > CheckCount))
                {
                    return false;
                }

                for (i = StartDeviceIndex; i < StartDeviceIndex + DeviceCount; i++)
                {
                    // Maps the i-th selected position to the object and device indexes used for
                    // the captions, the load key and the save key.
                    SelectedDevice = cGroup.GetSelectedDevice(i);
                    // Called with the device's UniqueKey. The loop below works on tmpConfig, and
                    // the SaveConfigToFile call at the end of this iteration uses the same key and
                    // the same first argument 1.
                    LoadConfigFromFile(1, cGroup.Network.Objects[SelectedDevice.ObjIdx].Devices[SelectedDevice.DevIdx].UniqueKey);
                    // Loop bounds, captions and the copied values come from Config, while State
                    // and values are read and written in tmpConfig. Both must have the same
                    // groups, parameters and value counts.
                    for (j = 0; j < Config.Group.Length; j++)
                    {
                        pCapt1 = cSetting.GetCaption((int)cSetting.LANGUAGE.Russian, 0, Config.Group[j].CaptionID);
                        if (pCapt1 == "") pCapt1 = cConst.GROUP_CAP + " " + (j + 1).ToString();

                        for (k = 0; k < Config.Group[j].Parameter.Length; k++)
                        {
                            // This syncs the selection into the device's configuration, so that
                            // from here tmpConfig's State is 1 exactly when Config's is. A non-1
                            // State in tmpConfig is kept as it is, so Config 0 with tmpConfig 2
                            // leaves 2, while Config 0 with tmpConfig 1 becomes 0.
                            if (Config.Group[j].Parameter[k].State == 1)
                            {
                                tmpConfig.Group[j].Parameter[k].State = 1;
                            }
                            else
                            {
                                if (tmpConfig.Group[j].Parameter[k].State == 1)
                                {
                                    tmpConfig.Group[j].Parameter[k].State = 0;
                                }
                            }

                            // After the sync this test matches Config's selection. The ParamType
                            // filter below, however, reads tmpConfig's ParamType.
                            if (tmpConfig.Group[j].Parameter[k].State == 1)
                            {
                                if (((tmpConfig.Group[j].Parameter[k].ParamType == 0) && (Action == 0)) ||
                                    ((tmpConfig.Group[j].Parameter[k].ParamType == 0) && (StorageType == 1)) ||
                                    ((tmpConfig.Group[j].Parameter[k].ParamType == 1) && (Action == 1)) ||
                                    ((tmpConfig.Group[j].Parameter[k].ParamType == 1) && (StorageType == 1)) ||
                                    (tmpConfig.Group[j].Parameter[k].ParamType == 2))
                                {
                                    // With Action 0, no values in tmpConfig change, and only the
                                    // State sync above reaches the saved file.
                                    if (Action == 1)
                                    {

                                        if (StorageType == 0)
                                        {
                                            // Copies Config's values into the device's
                                            // configuration without checking them again, since the
                                            // first pass already checked them for this Action and
                                            // StorageType.
                                            for (int l = 0; l < Config.Group[j].Parameter[k].Value.Length; l++)
                                            {
                                                tmpConfig.Group[j].Parameter[k].Value[l].Value = Config.Group[j].Parameter[k].Value[l].Value;
                                            }
                                        }

                                        // With StorageType 1, the device's stored values are
                                        // validated where they are and are not overwritten from
                                        // Config.
                                        if (StorageType == 1)
                                        {
                                            // Captions still come from Config, using the same
                                            // numbered fallbacks as the first pass.
                                            pCapt2 = cSetting.GetCaption((int)cSetting.LANGUAGE.Russian, 0, Config.Group[j].Parameter[k].CaptionID);
                                            if (pCapt2 == "") pCapt2 = cConst.PARAM_CAP + " " + (k + 1).ToString();

                                            for (int l = 0; l < Config.Group[j].Parameter[k].Value.Length; l++)
                                            {

                                                pCapt3 = cSetting.GetCaption((int)cSetting.LANGUAGE.Russian, 0, Config.Group[j].ValueCaptionID[l]);
                                                if (pCapt3 == "") pCapt3 = cConst.VALUE_CAP + " " + (l + 1).ToString();

                                                // The prefix names the device as well, in the form
                                                // "object\device - group/parameter/value - ", so the
                                                // message shows which device holds the bad value.
                                                string pText = cGroup.Network.Objects[SelectedDevice.ObjIdx].Caption + @"\" +
                                                    cGroup.Network.Objects[SelectedDevice.ObjIdx].Devices[SelectedDevice.DevIdx].Caption + @" - " +
                                                    pCapt1 + @"/" + pCapt2 + @"/" + pCapt3 + " - ";


                                                // Applies the same emptiness rule as the first pass,
                                                // but to the device's value in tmpConfig.
                                                if (tmpConfig.Group[j].Parameter[k].Value[l].Value == "" &&
                                                    Editor[tmpConfig.Group[j].Parameter[k].Value[l].EditorID].EditorType != 7 &&
                                                    Editor[tmpConfig.Group[j].Parameter[k].Value[l].EditorID].EditorType != 8 &&
                                                    Editor[tmpConfig.Group[j].Parameter[k].Value[l].EditorID].EditorType != 10 &&
                                                    Editor[tmpConfig.Group[j].Parameter[k].Value[l].EditorID].EditorType != 11 &&
                                                    Editor[tmpConfig.Group[j].Parameter[k].Value[l].EditorID].EditorType != 12 &&
                                                    Editor[tmpConfig.Group[j].Parameter[k].Value[l].EditorID].EditorType != 13)
                                                {
                                                    // Uses the ERROR_SET_CAPTION title, like the
                                                    // first-pass empty check.
                                                    if (MasterWorkShowErrors) MessageBox.Show(pText + cConst.EDITOR_FILL_ERR_CAP, cConst.ERROR_SET_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                    if (MasterWork)
                                                    {
                                                        MasterWorkConfigParameterError[0] = j;
                                                        MasterWorkConfigParameterError[1] = k;
                                                    }
                                                    // Returning here skips SaveConfigToFile for this
                                                    // device, while devices earlier in the range have
                                                    // already been saved.
                                                    return false;
                                                }



                                                // As in the first pass, any parse exception for the
                                                // value or the limits inside this block becomes the
                                                // fill-error message.
                                                try
                                                {
                                                    // Type 5 uses 64-bit integer limits, inclusive, with
                                                    // the maximum tested first.
                                                    if (Editor[tmpConfig.Group[j].Parameter[k].Value[l].EditorID].EditorType == 5)
                                                    {
                                                        if (Int64.Parse(tmpConfig.Group[j].Parameter[k].Value[l].Value) > Int64.Parse(Editor[tmpConfig.Group[j].Parameter[k].Value[l].EditorID].MaxLimit))
                                                        {
                                                            pText += cConst.VALUE_MAX_ERR_CAP + " " + Editor[tmpConfig.Group[j].Parameter[k].Value[l].EditorID].MaxLimit;
                                                            if (MasterWorkShowErrors) MessageBox.Show(pText, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                            if (MasterWork)
                                                            {
                                                                MasterWorkConfigParameterError[0] = j;
                                                                MasterWorkConfigParameterError[1] = k;
                                                            }
                                                            return false;
                                                        }
                                                        if (Int64.Parse(tmpConfig.Group[j].Parameter[k].Value[l].Value) < Int64.Parse(Editor[tmpConfig.Group[j].Parameter[k].Value[l].EditorID].MinLimit))
                                                        {
                                                            pText += cConst.VALUE_MIN_ERR_CAP + " " + Editor[tmpConfig.Group[j].Parameter[k].Value[l].EditorID].MinLimit;
                                                            if (MasterWorkShowErrors) MessageBox.Show(pText, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                            if (MasterWork)
                                                            {
                                                                MasterWorkConfigParameterError[0] = j;
                                                                MasterWorkConfigParameterError[1] = k;
                                                            }
                                                            return false;
                                                        }
                                                    }

                                                    // Type 6 uses double limits parsed with the current
                                                    // culture.
                                                    if (Editor[tmpConfig.Group[j].Parameter[k].Value[l].EditorID].EditorType == 6)
                                                    {
                                                        if (Double.Parse(tmpConfig.Group[j].Parameter[k].Value[l].Value) > Double.Parse(Editor[tmpConfig.Group[j].Parameter[k].Value[l].EditorID].MaxLimit))
                                                        {
                                                            pText += cConst.VALUE_MAX_ERR_CAP + " " + Editor[tmpConfig.Group[j].Parameter[k].Value[l].EditorID].MaxLimit;
                                                            if (MasterWorkShowErrors) MessageBox.Show(pText, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                            if (MasterWork)
                                                            {
                                                                MasterWorkConfigParameterError[0] = j;
                                                                MasterWorkConfigParameterError[1] = k;
                                                            }
                                                            return false;
                                                        }
                                                        if (Double.Parse(tmpConfig.Group[j].Parameter[k].Value[l].Value) < Double.Parse(Editor[tmpConfig.Group[j].Parameter[k].Value[l].EditorID].MinLimit))
                                                        {
                                                            pText += cConst.VALUE_MIN_ERR_CAP + " " + Editor[tmpConfig.Group[j].Parameter[k].Value[l].EditorID].MinLimit;
                                                            if (MasterWorkShowErrors) MessageBox.Show(pText, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                            if (MasterWork)
                                                            {
                                                                MasterWorkConfigParameterError[0] = j;
                                                                MasterWorkConfigParameterError[1] = k;
                                                            }
                                                            return false;
                                                        }
                                                    }

                                                    // Type 9 uses DateTime limits, and a value equal to
                                                    // a limit passes.
                                                    if (Editor[tmpConfig.Group[j].Parameter[k].Value[l].EditorID].EditorType == 9)
                                                    {
                                                        if (DateTime.Compare(DateTime.Parse(tmpConfig.Group[j].Parameter[k].Value[l].Value), DateTime.Parse(Editor[tmpConfig.Group[j].Parameter[k].Value[l].EditorID].MaxLimit)) > 0)
                                                        {
                                                            pText += cConst.VALUE_MAX_ERR_CAP + " " + Editor[tmpConfig.Group[j].Parameter[k].Value[l].EditorID].MaxLimit;
                                                            if (MasterWorkShowErrors) MessageBox.Show(pText, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                            if (MasterWork)
                                                            {
                                                                MasterWorkConfigParameterError[0] = j;
                                                                MasterWorkConfigParameterError[1] = k;
                                                            }
                                                            return false;
                                                        }
                                                        if (DateTime.Compare(DateTime.Parse(tmpConfig.Group[j].Parameter[k].Value[l].Value), DateTime.Parse(Editor[tmpConfig.Group[j].Parameter[k].Value[l].EditorID].MinLimit)) < 0)
                                                        {
                                                            pText += cConst.VALUE_MIN_ERR_CAP + " " + Editor[tmpConfig.Group[j].Parameter[k].Value[l].EditorID].MinLimit;
                                                            if (MasterWorkShowErrors) MessageBox.Show(pText, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                            if (MasterWork)
                                                            {
                                                                MasterWorkConfigParameterError[0] = j;
                                                                MasterWorkConfigParameterError[1] = k;
                                                            }
                                                            return false;
                                                        }
                                                    }
                                                }
                                                catch
                                                {
                                                    // Reports the device-prefixed fill error under
                                                    // ERROR_CAPTION and records j and k.
                                                    if (MasterWorkShowErrors) MessageBox.Show(pText + cConst.EDITOR_FILL_ERR_CAP, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                    if (MasterWork)
                                                    {
                                                        MasterWorkConfigParameterError[0] = j;
                                                        MasterWorkConfigParameterError[1] = k;
                                                    }
                                                    return false;
                                                }

                                                // Types 7 and 8 use an inclusive length range taken
                                                // from the editor's MinLimit and MaxLimit strings.
                                                if (Editor[tmpConfig.Group[j].Parameter[k].Value[l].EditorID].EditorType == 7 ||
                                                    Editor[tmpConfig.Group[j].Parameter[k].Value[l].EditorID].EditorType == 8)
                                                {
                                                    if (tmpConfig.Group[j].Parameter[k].Value[l].Value.Length < Int32.Parse(Editor[tmpConfig.Group[j].Parameter[k].Value[l].EditorID].MinLimit) ||
                                                        tmpConfig.Group[j].Parameter[k].Value[l].Value.Length > Int32.Parse(Editor[tmpConfig.Group[j].Parameter[k].Value[l].EditorID].MaxLimit))
                                                    {
                                                        pText += cConst.VALUE_LENGTH_ERR_CAP + " " + Editor[tmpConfig.Group[j].Parameter[k].Value[l].EditorID].MinLimit + " " +
                                                                cConst.VALUE_STRING_END_ERR_CAP + " " + Editor[tmpConfig.Group[j].Parameter[k].Value[l].EditorID].MaxLimit + " " +
                                                                cConst.VALUE_STRING_SIMBOL_ERR_CAP;
                                                        if (MasterWorkShowErrors) MessageBox.Show(pText, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                        if (MasterWork)
                                                        {
                                                            MasterWorkConfigParameterError[0] = j;
                                                            MasterWorkConfigParameterError[1] = k;
                                                        }
                                                        return false;
                                                    }
                                                }

                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Reached only when every value of this device passed. Writes the synced
                    // States and any copied values back under the same UniqueKey.
                    SaveConfigToFile(1, cGroup.Network.Objects[SelectedDevice.ObjIdx].Devices[SelectedDevice.DevIdx].UniqueKey);
                }
            }
            // Reached when the first pass found no error and every device in the range, if any,
            // was saved.
            return true;
        }


        /// <summary>
        /// Runs ExecuteConfiguration_ with the same arguments and returns its result when it
        /// completes normally.
        /// </summary>
        public static int ExecuteConfiguration(cSetting.SESSION Session, byte Action, int DeviceID, byte StorageType)
        {
            try
            {
                return ExecuteConfiguration_(Session, Action, DeviceID, StorageType);
            }
            catch (Exception e)
            {
                // Exceptions are handed to Common.ExceptionCommonProc instead of propagating to
                // the caller, and the method then returns 0.
                Common.ExceptionCommonProc(e);
            }
            return 0;
        }
    }
}
