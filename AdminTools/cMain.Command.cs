/*
 * Checks the values the user entered for the current command against each value's editor limits,
 * then saves the command once for each device in a chosen range of the selected-device list. It
 * also packs the command values into native `COMMAND_VALUE` records and runs the command on a
 * device, and it turns one configuration value into a typed, byte-filled `BSTR` buffer. All three
 * methods work on shared static state rather than on parameters: `Command` with `CommandEditor`,
 * and `tmpConfig` with `Editor`. `CheckCommand` can rewrite entered values in place, so anything
 * that reads `Command.Value` afterwards sees the normalised text.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace AdminTools
{
    public partial class cMain
    {
        /// <summary>
        /// Returns `true` only when every command value passes its editor's checks and the device
        /// range is valid. It stops at the first failure, shows an error box for it, and leaves the
        /// later values unchecked. Device files are written only after all values pass, so a failed
        /// check writes nothing.
        /// </summary>
        public static bool CheckCommand(int StartDeviceIndex, int DeviceCount)
        {
            // Counted before any check, so failed and successful attempts both raise
            // `RequestCount`.
            RequestCount++;
            int num = 0;
            while (num < Command.Value.Length)
            {
                // When the setting has no caption, the value is named by its 1-based position, so
                // the third value shows as `VALUE_CAP` followed by " 3".
                string caption = cSetting.GetCaption(2, 0, Command.Value[num].CaptionID);
                if (caption == "")
                {
                    caption = cConst.VALUE_CAP + " " + (num + 1).ToString();
                }
                // A parse failure of the value, of `MinLimit` or `MaxLimit`, or of an editor
                // lookup all land in the catch below and are reported as an unfilled value.
                try
                {
                    string message;
                    if (CommandEditor[Command.Value[num].EditorID].EditorType == 5)
                    {
                        // A lone minus sign is what a signed number looks like while still being
                        // typed, so it is treated like an empty field instead of being parsed.
                        if ((Command.Value[num].Value != "") && (Command.Value[num].Value != "-"))
                        {
                            if (long.Parse(Command.Value[num].Value) > long.Parse(CommandEditor[Command.Value[num].EditorID].MaxLimit))
                            {
                                message = caption + " - " + cConst.VALUE_MAX_ERR_CAP + " " + CommandEditor[Command.Value[num].EditorID].MaxLimit;
                                MessageBox.Show(message, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                return false;
                            }
                            if (long.Parse(Command.Value[num].Value) < long.Parse(CommandEditor[Command.Value[num].EditorID].MinLimit))
                            {
                                message = caption + " - " + cConst.VALUE_MIN_ERR_CAP + " " + CommandEditor[Command.Value[num].EditorID].MinLimit;
                                MessageBox.Show(message, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                return false;
                            }
                        }
                        else
                        {
                            // Clearing the text here means the required-value test further down
                            // then reports it, so "-" ends as a fill error rather than a parse
                            // error.
                            Command.Value[num].Value = "";
                        }
                    }
                    if (CommandEditor[Command.Value[num].EditorID].EditorType == 6)
                    {
                        // A lone "," is also treated as unfinished input for real numbers,
                        // alongside empty and "-".
                        if ((Command.Value[num].Value != "") && (Command.Value[num].Value != "-") && (Command.Value[num].Value != ","))
                        {
                            if (double.Parse(Command.Value[num].Value) > double.Parse(CommandEditor[Command.Value[num].EditorID].MaxLimit))
                            {
                                message = caption + " - " + cConst.VALUE_MAX_ERR_CAP + " " + CommandEditor[Command.Value[num].EditorID].MaxLimit;
                                MessageBox.Show(message, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                return false;
                            }
                            if (double.Parse(Command.Value[num].Value) < double.Parse(CommandEditor[Command.Value[num].EditorID].MinLimit))
                            {
                                message = caption + " - " + cConst.VALUE_MIN_ERR_CAP + "  " + CommandEditor[Command.Value[num].EditorID].MinLimit;
                                MessageBox.Show(message, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                return false;
                            }
                        }
                        else
                        {
                            Command.Value[num].Value = "";
                        }
                    }
                    // Dates are compared as `DateTime` values, not as text. An empty date skips
                    // the range test but is still caught by the required-value test below.
                    if (CommandEditor[Command.Value[num].EditorID].EditorType == 9)
                    {
                        if (Command.Value[num].Value != "")
                        {
                            if (DateTime.Compare(DateTime.Parse(Command.Value[num].Value), DateTime.Parse(CommandEditor[Command.Value[num].EditorID].MaxLimit)) > 0)
                            {
                                message = caption + " - " + cConst.VALUE_MAX_ERR_CAP + " " + CommandEditor[Command.Value[num].EditorID].MaxLimit;
                                MessageBox.Show(message, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                return false;
                            }
                            if (DateTime.Compare(DateTime.Parse(Command.Value[num].Value), DateTime.Parse(CommandEditor[Command.Value[num].EditorID].MinLimit)) < 0)
                            {
                                message = caption + " - " + cConst.VALUE_MIN_ERR_CAP + " " + CommandEditor[Command.Value[num].EditorID].MinLimit;
                                MessageBox.Show(message, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                return false;
                            }
                        }
                    }
                }
                catch
                {
                    // Every exception from the range checks gives the same message, whatever the
                    // cause.
                    string message = caption + " - " + cConst.EDITOR_FILL_ERR_CAP;
                    MessageBox.Show(message, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return false;
                }
                string label;
                // Only editor types 7, 8 and 10 to 13 may be left empty. Every other type with
                // empty text fails here, including numbers just cleared from "-" or ",".
                if ((Command.Value[num].Value == "") && (CommandEditor[Command.Value[num].EditorID].EditorType != 7) && (CommandEditor[Command.Value[num].EditorID].EditorType != 8) && (CommandEditor[Command.Value[num].EditorID].EditorType != 10) && (CommandEditor[Command.Value[num].EditorID].EditorType != 11) && (CommandEditor[Command.Value[num].EditorID].EditorType != 12) && (CommandEditor[Command.Value[num].EditorID].EditorType != 13))
                {
                    label = caption + " - " + cConst.EDITOR_FILL_ERR_CAP;
                    MessageBox.Show(label, cConst.ERROR_SET_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return false;
                }
                if ((CommandEditor[Command.Value[num].EditorID].EditorType == 7) || (CommandEditor[Command.Value[num].EditorID].EditorType == 8))
                {
                    // The limits here are character counts. With `MinLimit` 2 and `MaxLimit` 5,
                    // "abcdef" (length 6) fails. An empty string passes only if `MinLimit` is 0.
                    if ((Command.Value[num].Value.Length < int.Parse(CommandEditor[Command.Value[num].EditorID].MinLimit)) || (Command.Value[num].Value.Length > int.Parse(CommandEditor[Command.Value[num].EditorID].MaxLimit)))
                    {
                        label = caption + " - " + cConst.VALUE_LENGTH_ERR_CAP + " " + CommandEditor[Command.Value[num].EditorID].MinLimit + " " + cConst.VALUE_STRING_END_ERR_CAP + " " + CommandEditor[Command.Value[num].EditorID].MaxLimit + " " + cConst.VALUE_STRING_SIMBOL_ERR_CAP;
                        MessageBox.Show(label, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return false;
                    }
                }
                num++;
            }
            // When `CheckCount` is 0, no device range is checked and nothing is saved, yet the
            // method still returns `true`.
            if (CheckCount > 0)
            {
                // The range must fit inside `CheckCount` entries. With `CheckCount` 4, start 2 and
                // count 3, the end is 5 > 4, so the method fails without showing any message.
                if (((StartDeviceIndex < 0) || (StartDeviceIndex >= CheckCount)) || ((StartDeviceIndex + DeviceCount) > CheckCount))
                {
                    return false;
                }
                num = StartDeviceIndex;
                while (num < (StartDeviceIndex + DeviceCount))
                {
                    // The selected-device index is mapped to an object index and a device index
                    // inside `cGroup.Network`, and that device's `UniqueKey` picks what the
                    // command is saved for.
                    cGroup.SELECTED_DEVICE recordvalue = cGroup.GetSelectedDevice(num);
                    SaveCommandToFile(cGroup.Network.Objects[recordvalue.ObjIdx].Devices[recordvalue.DevIdx].UniqueKey);
                    num++;
                }
            }
            return true;
        }

        /// <summary>
        /// Builds one `COMMAND_VALUE` per entry of `Command.Value` and passes them to
        /// `cSetting.DeviceExecuteCommand` as a pinned array with its count. It returns the native
        /// call's result unchanged.
        /// </summary>
        public static unsafe int ExecuteCommand(cSetting.SESSION Session, int DeviceID)
        {
            int num;
            uint nCount = 0;
            nCount = (uint)Command.Value.Length;
            // The array holds exactly one record per command value, and `nCount` gives the native
            // side the same length.
            cSetting.COMMAND_VALUE[] cmd = new cSetting.COMMAND_VALUE[Command.Value.Length];
            num = 0;
            while (num < Command.Value.Length)
            {
                EXT_VALUE pValue = WriteCommandValueToBuffer(num);
                // `ValueID` is the value's position in `Command.Value`, so the native side matches
                // values by order.
                cmd[num].ValueID = num;
                cmd[num].VType = pValue.VType;
                cmd[num].VSize = (uint) (pValue.VSize);
                cmd[num].VBuffer = pValue.VBuffer;
                num++;
            }
            int num2;
            // `fixed` pins the managed array so the pointer stays valid for the whole native call.
            // The pointer must not be used after this block.
            fixed (cSetting.COMMAND_VALUE* pCmd = cmd)
            {
                num2 = cSetting.DeviceExecuteCommand(Session, DeviceID, Command.ID, pCmd, nCount);
            }
            // Only a zero result stamps `ExecuteDT`, so the time marks the last call that returned
            // 0.
            if (num2 == 0)
            {
                Command.ExecuteDT = DateTime.Now;
            }
            // Each value buffer is released with `FreeBSTR` after the call returns, whatever the
            // result. The native side therefore must not keep these pointers past the call.
            num = 0;
            while (num < cmd.Length)
            {
                Marshal.FreeBSTR(cmd[num].VBuffer);
                num++;
            }
            // Progress is reported after every call, whether it succeeded or failed.
            AddToProgressDlg(1d, false);
            return num2;
        }

        /// <summary>
        /// Returns an `EXT_VALUE` whose `VBuffer` is a `BSTR` allocated here and owned by the
        /// caller. For `ActionType` 1 the first switch turns the stored text into a typed local and
        /// the second writes its raw bytes into the buffer. For any other `ActionType` the buffer
        /// keeps only its size and zero bytes, except that strings then take `cConst.MAX_STRING`.
        /// `VType` and `VSize` describe the buffer's kind and byte length.
        /// </summary>
        private static unsafe EXT_VALUE WriteConfigValueToBuffer(byte ActionType, int GroupID, int ParamID, int ValueID)
        {
            int num2;
            int num3;
            string str = "";
            char[] chars;
            byte item = 0;
            long num4 = 0L;
            double num5 = 0.0;
            string str2 = "";
            // These defaults are what the buffer carries when a value cannot be parsed or an index
            // is out of range, for example 2001-01-01 00:00:00 for dates.
            DateTime time = new DateTime(2001, 1, 1);
            cSetting.DATETIME datetime = new cSetting.DATETIME();
            byte[] buffer = new byte[0];
            long[] numArray = new long[0];
            double[] numArray2 = new double[0];
            DateTime[] timeArray = new DateTime[0];
            if (ActionType == 1)
            {
                switch (Editor[tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].EditorID].EditorType)
                {
                    case 0:
                        // A flag editor stores "+" for on. Any other text becomes 0.
                        num4 = (tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].Value == "+") ? 1L : 0L;
                        break;

                    case 1:
                        // For list editors the stored text is an item index. This `int.Parse` is
                        // outside any try, so non-numeric text throws to the caller, while an
                        // index out of range just leaves `num4` at 0.
                        num2 = int.Parse(tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].Value);
                        if ((num2 >= 0) && (num2 < Editor[tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].EditorID].Item.Length))
                        {
                            try
                            {
                                // The selected item's own `Value` supplies the number. A parse
                                // failure is swallowed and leaves 0.
                                num4 = long.Parse(Editor[tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].EditorID].Item[num2].Value);
                            }
                            catch
                            {
                            }
                        }
                        break;

                    case 2:
                        num2 = int.Parse(tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].Value);
                        if ((num2 >= 0) && (num2 < Editor[tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].EditorID].Item.Length))
                        {
                            try
                            {
                                num5 = double.Parse(Editor[tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].EditorID].Item[num2].Value);
                            }
                            catch
                            {
                            }
                        }
                        break;

                    case 3:
                        num2 = int.Parse(tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].Value);
                        if ((num2 >= 0) && (num2 < Editor[tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].EditorID].Item.Length))
                        {
                            // Out-of-range indexes leave `str2` empty.
                            str2 = Editor[tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].EditorID].Item[num2].Value;
                        }
                        break;

                    case 4:
                        num2 = int.Parse(tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].Value);
                        if ((num2 >= 0) && (num2 < Editor[tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].EditorID].Item.Length))
                        {
                            try
                            {
                                // A bad item date keeps the 2001-01-01 default.
                                time = DateTime.Parse(Editor[tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].EditorID].Item[num2].Value);
                            }
                            catch
                            {
                            }
                        }
                        // The date is copied field by field into the native `DATETIME` layout,
                        // with each part cast to `ushort`.
                        datetime.Year = (ushort) time.Year;
                        datetime.Month = (ushort) time.Month;
                        datetime.Day = (ushort) time.Day;
                        datetime.Hour = (ushort) time.Hour;
                        datetime.Min = (ushort) time.Minute;
                        datetime.Sec = (ushort) time.Second;
                        datetime.MSec = (ushort) time.Millisecond;
                        break;

                    case 5:
                        try
                        {
                            // Unparsable integer text is sent as 0 rather than reported.
                            num4 = long.Parse(tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].Value);
                        }
                        catch
                        {
                        }
                        break;

                    case 6:
                        try
                        {
                            // Unparsable real-number text is sent as 0.0.
                            num5 = double.Parse(tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].Value);
                        }
                        catch
                        {
                        }
                        break;

                    case 7:
                    case 8:
                        // Text editors pass the stored string as it is, with no length check here.
                        str2 = tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].Value;
                        break;

                    case 9:
                        try
                        {
                            // An unparsable date falls back to the 2001-01-01 default set above.
                            time = DateTime.Parse(tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].Value);
                        }
                        catch
                        {
                        }
                        datetime.Year = (ushort) time.Year;
                        datetime.Month = (ushort) time.Month;
                        datetime.Day = (ushort) time.Day;
                        datetime.Hour = (ushort) time.Hour;
                        datetime.Min = (ushort) time.Minute;
                        datetime.Sec = (ushort) time.Second;
                        datetime.MSec = (ushort) time.Millisecond;
                        break;

                    case 10:
                        // For array editors the stored text is a mask with one character per
                        // editor item, where "+" selects that item's value.
                        chars = tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].Value.ToCharArray();
                        buffer = new byte[Editor[tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].EditorID].Item.Length];
                        num2 = 0;
                        while (num2 < buffer.Length)
                        {
                            // Every slot starts at `MinLimit`, so unselected items carry the
                            // minimum instead of zero.
                            buffer[num2] = byte.Parse(Editor[tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].EditorID].MinLimit);
                            num2++;
                        }
                        // A mask shorter than the item count is ignored entirely, and all slots
                        // stay at `MinLimit`. Extra mask characters beyond the item count are
                        // ignored.
                        if (chars.Length >= buffer.Length)
                        {
                            num2 = 0;
                            while (num2 < buffer.Length)
                            {
                                // With three items and mask "+-+", the result is item 0's value,
                                // then `MinLimit`, then item 2's value.
                                if (chars[num2] == '+')
                                {
                                    buffer[num2] = byte.Parse(Editor[tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].EditorID].Item[num2].Value);
                                }
                                num2++;
                            }
                        }
                        break;

                    case 11:
                        chars = tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].Value.ToCharArray();
                        // Same mask rule as the byte array, with 64-bit integer slots.
                        numArray = new long[Editor[tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].EditorID].Item.Length];
                        num2 = 0;
                        while (num2 < numArray.Length)
                        {
                            numArray[num2] = long.Parse(Editor[tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].EditorID].MinLimit);
                            num2++;
                        }
                        if (chars.Length >= numArray.Length)
                        {
                            num2 = 0;
                            while (num2 < numArray.Length)
                            {
                                if (chars[num2] == '+')
                                {
                                    numArray[num2] = long.Parse(Editor[tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].EditorID].Item[num2].Value);
                                }
                                num2++;
                            }
                        }
                        break;

                    case 12:
                        chars = tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].Value.ToCharArray();
                        // Same mask rule, with double slots.
                        numArray2 = new double[Editor[tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].EditorID].Item.Length];
                        num2 = 0;
                        while (num2 < numArray2.Length)
                        {
                            numArray2[num2] = double.Parse(Editor[tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].EditorID].MinLimit);
                            num2++;
                        }
                        if (chars.Length >= numArray2.Length)
                        {
                            num2 = 0;
                            while (num2 < numArray2.Length)
                            {
                                if (chars[num2] == '+')
                                {
                                    numArray2[num2] = double.Parse(Editor[tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].EditorID].Item[num2].Value);
                                }
                                num2++;
                            }
                        }
                        break;

                    case 13:
                        chars = tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].Value.ToCharArray();
                        // Same mask rule, with date slots. Unlike the single-date cases, a bad
                        // date here throws to the caller.
                        timeArray = new DateTime[Editor[tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].EditorID].Item.Length];
                        num2 = 0;
                        while (num2 < timeArray.Length)
                        {
                            timeArray[num2] = DateTime.Parse(Editor[tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].EditorID].MinLimit);
                            num2++;
                        }
                        if (chars.Length >= timeArray.Length)
                        {
                            num2 = 0;
                            while (num2 < timeArray.Length)
                            {
                                if (chars[num2] == '+')
                                {
                                    timeArray[num2] = DateTime.Parse(Editor[tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].EditorID].Item[num2].Value);
                                }
                                num2++;
                            }
                        }
                        break;
                }
            }
            EXT_VALUE ext = new EXT_VALUE();
            // This switch runs for every `ActionType`, so sizes and type codes are filled in even
            // when no value bytes are written. Types outside 0 to 13 return a default `EXT_VALUE`
            // with no buffer.
            switch (Editor[tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].EditorID].EditorType)
            {
                case 0:
                case 1:
                case 5:
                    ext.VType = 0;
                    // `VSize` is in bytes: `Marshal.SizeOf` of a `long` is 8.
                    ext.VSize = Marshal.SizeOf(num4);
                    // The `BSTR` is created with `VSize` characters. Each is two bytes, so an
                    // 8-byte value gets a 16-byte buffer and the byte writes below stay inside it.
                    str = new string('\0', ext.VSize);
                    ext.VBuffer = Marshal.StringToBSTR(str);
                    if (ActionType == 1)
                    {
                        num2 = 0;
                        while (num2 < Marshal.SizeOf(num4))
                        {
                            // The `long` is copied byte by byte through a pointer, so the buffer
                            // holds it in the process's native byte order.
                            Marshal.WriteByte(ext.VBuffer, num2, ((byte*)&num4)[num2]);
                            num2++;
                        }
                    }
                    break;

                case 2:
                case 6:
                    ext.VType = 1;
                    // A `double` also takes 8 bytes and is copied the same way.
                    ext.VSize = Marshal.SizeOf(num5);
                    str = new string('\0', ext.VSize);
                    ext.VBuffer = Marshal.StringToBSTR(str);
                    if (ActionType == 1)
                    {
                        num2 = 0;
                        while (num2 < Marshal.SizeOf(num5))
                        {
                            Marshal.WriteByte(ext.VBuffer, num2, ((byte*)&num5)[num2]);
                            num2++;
                        }
                    }
                    break;

                case 3:
                case 7:
                case 8:
                    // For any `ActionType` other than 1, the size is taken from the maximum string
                    // constant instead of an actual value.
                    if (ActionType == 0)
                    {
                        str2 = cConst.MAX_STRING;
                    }
                    ext.VType = 3;
                    // `VSize` counts UTF-16 bytes, two per character, so "abc" gives 6. The `BSTR`
                    // holds the string's characters directly.
                    ext.VSize = str2.Length * 2;
                    ext.VBuffer = Marshal.StringToBSTR(str2);
                    break;

                case 4:
                case 9:
                    ext.VType = 2;
                    // The size comes from the native `DATETIME` struct layout, not from
                    // `DateTime`.
                    ext.VSize = Marshal.SizeOf(datetime);
                    str = new string('\0', ext.VSize);
                    ext.VBuffer = Marshal.StringToBSTR(str);
                    if (ActionType == 1)
                    {
                        num2 = 0;
                        while (num2 < Marshal.SizeOf(datetime))
                        {
                            Marshal.WriteByte(ext.VBuffer, num2, ((byte*)&datetime)[num2]);
                            num2++;
                        }
                    }
                    break;

                case 10:
                    ext.VType = 4;
                    // Byte arrays use one byte per editor item, so the size matches the `buffer`
                    // filled above for `ActionType` 1.
                    ext.VSize = Editor[tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].EditorID].Item.Length * Marshal.SizeOf(item);
                    str = new string('\0', ext.VSize);
                    ext.VBuffer = Marshal.StringToBSTR(str);
                    if (ActionType == 1)
                    {
                        num2 = 0;
                        while (num2 < buffer.Length)
                        {
                            Marshal.WriteByte(ext.VBuffer, num2, buffer[num2]);
                            num2++;
                        }
                    }
                    break;

                case 11:
                    ext.VType = 4;
                    // Each item takes 8 bytes. With three items `VSize` is 24, and element i
                    // starts at offset i × 8.
                    ext.VSize = Editor[tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].EditorID].Item.Length * Marshal.SizeOf(num4);
                    str = new string('\0', ext.VSize);
                    ext.VBuffer = Marshal.StringToBSTR(str);
                    if (ActionType == 1)
                    {
                        num3 = 0;
                        while (num3 < numArray.Length)
                        {
                            num4 = numArray[num3];
                            num2 = 0;
                            while (num2 < Marshal.SizeOf(num4))
                            {
                                // The offset places element `num3` after all earlier elements,
                                // each copied in native byte order.
                                Marshal.WriteByte(ext.VBuffer, (num3 * Marshal.SizeOf(num4)) + num2, ((byte*)&num4)[num2]);
                                num2++;
                            }
                            num3++;
                        }
                    }
                    break;

                case 12:
                    ext.VType = 4;
                    // Each item takes the size of a `double`, laid out back to back like the
                    // integer array.
                    ext.VSize = Editor[tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].EditorID].Item.Length * Marshal.SizeOf(num5);
                    str = new string('\0', ext.VSize);
                    ext.VBuffer = Marshal.StringToBSTR(str);
                    if (ActionType == 1)
                    {
                        num3 = 0;
                        while (num3 < numArray2.Length)
                        {
                            num5 = numArray2[num3];
                            num2 = 0;
                            while (num2 < Marshal.SizeOf(num5))
                            {
                                Marshal.WriteByte(ext.VBuffer, (num3 * Marshal.SizeOf(num5)) + num2, ((byte*)&num5)[num2]);
                                num2++;
                            }
                            num3++;
                        }
                    }
                    break;

                case 13:
                    ext.VType = 4;
                    // Each item takes one native `DATETIME`, and the single `datetime` struct is
                    // reused for every element.
                    ext.VSize = Editor[tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].EditorID].Item.Length * Marshal.SizeOf(datetime);
                    str = new string('\0', ext.VSize);
                    ext.VBuffer = Marshal.StringToBSTR(str);
                    if (ActionType == 1)
                    {
                        num3 = 0;
                        while (num3 < timeArray.Length)
                        {
                            // Each date is converted into the reused struct right before its bytes
                            // are copied to offset `num3` × struct size.
                            datetime.Year = (ushort) timeArray[num3].Year;
                            datetime.Month = (ushort) timeArray[num3].Month;
                            datetime.Day = (ushort) timeArray[num3].Day;
                            datetime.Hour = (ushort) timeArray[num3].Hour;
                            datetime.Min = (ushort) timeArray[num3].Minute;
                            datetime.Sec = (ushort) timeArray[num3].Second;
                            datetime.MSec = (ushort) timeArray[num3].Millisecond;
                            num2 = 0;
                            while (num2 < Marshal.SizeOf(datetime))
                            {
                                Marshal.WriteByte(ext.VBuffer, (num3 * Marshal.SizeOf(datetime)) + num2, ((byte*)&datetime)[num2]);
                                num2++;
                            }
                            num3++;
                        }
                    }
                    break;
            }
            // The caller must release `VBuffer` with `Marshal.FreeBSTR`, or the buffer leaks.
            return ext;
        }
    }
}
