/*
 * Converts edited values into marshalled buffers, drives the progress panel, checks command values
 * and switches the loaded device module. WriteConfigValueToBuffer turns one value from
 * cMain.tmpConfig into an EXT_VALUE whose BSTR holds the raw bytes for a set request, or only
 * sized space for a get request. CreateProgressDlg, AddToProgressDlg and CloseProgressDlg share
 * the static progress fields and are meant to be called in that order around a long operation.
 * CheckCommand checks every command value against its editor limits before saving the command for
 * a range of selected devices. ChangeActiveDevice swaps the device module DLL and reconnects the
 * protocol, channel and storage libraries.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using AdminTools;
using static AdminTools.cMain;
using UcProgress = AdminTools.ucProgress;

namespace counterChanger
{
    public partial class UcCounterChanger : UserControl
    {
        /// <summary>
        /// Works in two passes over the value's editor type: the first switch, only for set
        /// requests, parses the edited text into typed locals; the second sizes and allocates the
        /// BSTR for both request kinds and, for set requests, copies the locals' bytes into it. For
        /// a get request nothing is parsed, so the buffer is only reserved space. This method never
        /// frees the BSTR it allocates, so whoever receives the returned buffer owns it.
        /// </summary>
        private unsafe static cMain.EXT_VALUE WriteConfigValueToBuffer(byte actionType, int groupId, int paramId, int valueId)
        {
            int i, j;
            // Returned as constructed when the editor type matches no case in the second switch.
            cMain.EXT_VALUE buffer = new cMain.EXT_VALUE();
            string str;
            int idx = 0;
            byte eb=0;
            // These defaults are what gets sent whenever a parse below fails or a list index is
            // out of range: 0 for numbers, EMPTYSTR for text and the date below for dates.
            long el = 0;
            double ed = 0;
            string es = cConst.EMPTYSTR;
            // A date that fails to parse is sent as this date rather than rejected.
            DateTime edt = new DateTime(2001, 1, 1);
            cSetting.DATETIME dt = new cSetting.DATETIME();
            char[] CharArray;
            // The arrays start empty, so on a get request the array copy loops below write no
            // bytes.
            byte[] ArrayByte = new byte[0];
            long[] ArrayLong = new long[0];
            double[] ArrayDouble = new double[0];
            DateTime[] ArrayDateTime = new DateTime[0];

            // Only a set request reads the edited text; a get request skips straight to sizing.
            if (actionType == cConst.REQUEST_TYPE_SET)
            {
                switch (cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].EditorType)
                {
                    // This type is not parsed as a number: the text is compared with EB_PULS_ON
                    // and sent as the long 1 or 0 through the long branch below.
                    case cConst.EDITOR_TYPE_LIST_EB: if (cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].Value == cConst.EB_PULS_ON) el = 1; else el = 0; break;
                    // For list editors the stored text is an index into the editor's Item list,
                    // and the item's own text is what gets parsed. This int.Parse has no catch, so
                    // a non-numeric index throws out of the method. Example: "2" with three items
                    // reads Item[2]; "3" fails the range check and el stays 0.
                    case cConst.EDITOR_TYPE_LIST_EL: idx = int.Parse(cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].Value);
                        if ((idx >= 0) && (idx < cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item.Length))
                        {
                            // A failed parse is swallowed and leaves el at 0.
                            try { el = Int64.Parse(cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item[idx].Value); }
                            catch { }
                        }
                        break;
                    case cConst.EDITOR_TYPE_LIST_ED: idx = int.Parse(cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].Value);
                        if ((idx >= 0) && (idx < cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item.Length))
                        {
                            try { ed = double.Parse(cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item[idx].Value); }
                            catch { }
                        }
                        break;
                    case cConst.EDITOR_TYPE_LIST_ES: idx = int.Parse(cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].Value);
                        if ((idx >= 0) && (idx < cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item.Length))
                        {
                            // String items are taken as they are, with no parsing.
                            es = cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item[idx].Value;
                        }
                        break;
                    case cConst.EDITOR_TYPE_LIST_EDT: idx = int.Parse(cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].Value);
                        if ((idx >= 0) && (idx < cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item.Length))
                        {
                            try { edt = DateTime.Parse(cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item[idx].Value); }
                            catch { }
                        }
                        // The fields are copied even after a failed parse, so the default date is
                        // sent in that case.
                        dt.Year = (UInt16)edt.Year;
                        dt.Month = (UInt16)edt.Month;
                        dt.Day = (UInt16)edt.Day;
                        dt.Hour = (UInt16)edt.Hour;
                        dt.Min = (UInt16)edt.Minute;
                        dt.Sec = (UInt16)edt.Second;
                        dt.MSec = (UInt16)edt.Millisecond;
                        break;
                    // Free-edit types parse the stored text itself instead of using it as an
                    // index.
                    case cConst.EDITOR_TYPE_EDIT_EL: try { el = Int64.Parse(cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].Value); }
                        catch { }
                        break;
                    case cConst.EDITOR_TYPE_EDIT_ED: try { ed = double.Parse(cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].Value); }
                        catch { }
                        break;
                    case cConst.EDITOR_TYPE_EDIT_ES:
                    // Both string editor types send the text unchanged.
                    case cConst.EDITOR_TYPE_EDIT_EST: es = cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].Value;
                        break;
                    case cConst.EDITOR_TYPE_EDIT_EDT: try { edt = DateTime.Parse(cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].Value); }
                        catch { }
                        dt.Year = (UInt16)edt.Year;
                        dt.Month = (UInt16)edt.Month;
                        dt.Day = (UInt16)edt.Day;
                        dt.Hour = (UInt16)edt.Hour;
                        dt.Min = (UInt16)edt.Minute;
                        dt.Sec = (UInt16)edt.Second;
                        dt.MSec = (UInt16)edt.Millisecond;
                        break;
                    // The stored text acts as a per-item mask: each position holding CHECK_SIGN
                    // takes that item's value, every other position takes the editor's MinLimit.
                    // Example: three items valued "1", "2", "4", MinLimit "0" and a mask with
                    // CHECK_SIGN at positions 0 and 2 give bytes {1, 0, 4}.
                    case cConst.EDITOR_TYPE_EDIT_EBB: CharArray = cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].Value.ToCharArray();
                        ArrayByte = new byte[cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item.Length];
                        // Every element starts at MinLimit; these parses have no catch, so a bad
                        // limit or item text throws out of the method.
                        for (i = 0; i < ArrayByte.Length; i++) { ArrayByte[i] = byte.Parse(cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].MinLimit); }
                        // A mask shorter than the item count leaves every element at MinLimit;
                        // characters beyond the item count are ignored.
                        if (CharArray.Length >= ArrayByte.Length) { for (i = 0; i < ArrayByte.Length; i++) { if (CharArray[i] == cConst.CHECK_SIGN) { ArrayByte[i] = byte.Parse(cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item[i].Value); } } }
                        break;
                    // Same mask scheme as the byte array, with 64-bit elements.
                    case cConst.EDITOR_TYPE_EDIT_ELB: CharArray = cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].Value.ToCharArray();
                        ArrayLong = new long[cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item.Length];
                        for (i = 0; i < ArrayLong.Length; i++) { ArrayLong[i] = Int64.Parse(cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].MinLimit); }
                        if (CharArray.Length >= ArrayLong.Length) { for (i = 0; i < ArrayLong.Length; i++) { if (CharArray[i] == cConst.CHECK_SIGN) { ArrayLong[i] = Int64.Parse(cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item[i].Value); } } }
                        break;
                    // Same mask scheme with double elements.
                    case cConst.EDITOR_TYPE_EDIT_EDB: CharArray = cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].Value.ToCharArray();
                        ArrayDouble = new double[cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item.Length];
                        for (i = 0; i < ArrayDouble.Length; i++) { ArrayDouble[i] = double.Parse(cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].MinLimit); }
                        if (CharArray.Length >= ArrayDouble.Length) { for (i = 0; i < ArrayDouble.Length; i++) { if (CharArray[i] == cConst.CHECK_SIGN) { ArrayDouble[i] = double.Parse(cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item[i].Value); } } }
                        break;
                    // Same mask scheme with date elements, converted to DATETIME fields only when
                    // copied into the buffer.
                    case cConst.EDITOR_TYPE_EDIT_EDTB: CharArray = cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].Value.ToCharArray();
                        ArrayDateTime = new DateTime[cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item.Length];
                        for (i = 0; i < ArrayDateTime.Length; i++) { ArrayDateTime[i] = DateTime.Parse(cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].MinLimit); }
                        if (CharArray.Length >= ArrayDateTime.Length) { for (i = 0; i < ArrayDateTime.Length; i++) { if (CharArray[i] == cConst.CHECK_SIGN) { ArrayDateTime[i] = DateTime.Parse(cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item[i].Value); } } }
                        break;
                }
            }

            // Runs for both request kinds, so a get request still receives a buffer sized for the
            // value type.
            switch (cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].EditorType)
            {
                case cConst.EDITOR_TYPE_LIST_EB:
                case cConst.EDITOR_TYPE_LIST_EL:
                case cConst.EDITOR_TYPE_EDIT_EL:
                    buffer.VType = cConst.VALUE_TYPE_LONG;
                    // A long is 8 bytes, so VSize is 8.
                    buffer.VSize = Marshal.SizeOf(el);
                    // A BSTR of VSize characters holds 2 × VSize bytes, so the VSize-byte payload
                    // always fits; for a long that is 16 bytes of room for 8.
                    str = new string(cConst.EMPTYCHAR, buffer.VSize);
                    buffer.VBuffer = Marshal.StringToBSTR(str);
                    // Copies el's bytes as they lie in memory, in the machine's native byte order,
                    // into the start of the BSTR.
                    if (actionType == cConst.REQUEST_TYPE_SET)
                    { for (i = 0; i < Marshal.SizeOf(el); i++) { Marshal.WriteByte(buffer.VBuffer, i, ((byte*)(&el))[i]); } }
                    break;
                case cConst.EDITOR_TYPE_LIST_ED:
                case cConst.EDITOR_TYPE_EDIT_ED:
                    buffer.VType = cConst.VALUE_TYPE_DOUBLE;
                    // A double is 8 bytes, handled exactly like the long branch.
                    buffer.VSize = Marshal.SizeOf(ed);
                    str = new string(cConst.EMPTYCHAR, buffer.VSize);
                    buffer.VBuffer = Marshal.StringToBSTR(str);
                    if (actionType == cConst.REQUEST_TYPE_SET)
                    { for (i = 0; i < Marshal.SizeOf(ed); i++) { Marshal.WriteByte(buffer.VBuffer, i, ((byte*)(&ed))[i]); } }
                    break;
                case cConst.EDITOR_TYPE_LIST_ES:
                case cConst.EDITOR_TYPE_EDIT_ES:
                case cConst.EDITOR_TYPE_EDIT_EST:
                    // A get request sizes the string branch from MAX_STRING so the receiver has
                    // room for the longest expected reply.
                    if (actionType == cConst.REQUEST_TYPE_GET) { es = cConst.MAX_STRING; }
                    buffer.VType = cConst.VALUE_TYPE_STRING;
                    // Size in bytes of the UTF-16 text: "abc" gives 6.
                    buffer.VSize = es.Length * 2;
                    // Unlike the numeric branches, the BSTR content here is the text itself, not a
                    // copied byte image.
                    buffer.VBuffer = Marshal.StringToBSTR(es);
                    break;
                case cConst.EDITOR_TYPE_LIST_EDT:
                case cConst.EDITOR_TYPE_EDIT_EDT:
                    buffer.VType = cConst.VALUE_TYPE_DATETIME;
                    // The size comes from the DATETIME struct layout, and the BSTR then receives
                    // that struct's bytes.
                    buffer.VSize = Marshal.SizeOf(dt);
                    str = new string(cConst.EMPTYCHAR, buffer.VSize);
                    buffer.VBuffer = Marshal.StringToBSTR(str);
                    if (actionType == cConst.REQUEST_TYPE_SET)
                    { for (i = 0; i < Marshal.SizeOf(dt); i++) { Marshal.WriteByte(buffer.VBuffer, i, ((byte*)(&dt))[i]); } }
                    break;
                case cConst.EDITOR_TYPE_EDIT_EBB:
                    // The four array editor types share this VType value and differ in element
                    // width, which shows only in VSize.
                    buffer.VType = 4;
                    // Sized from the item count even for a get request, so a get reserves one byte
                    // per item: four items give VSize 4.
                    buffer.VSize = cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item.Length * Marshal.SizeOf(eb);
                    str = new string(cConst.EMPTYCHAR, buffer.VSize);
                    buffer.VBuffer = Marshal.StringToBSTR(str);
                    if (actionType == cConst.REQUEST_TYPE_SET)
                    { for (i = 0; i < ArrayByte.Length; i++) { Marshal.WriteByte(buffer.VBuffer, i, ArrayByte[i]); } }
                    break;
                case cConst.EDITOR_TYPE_EDIT_ELB:
                    buffer.VType = 4;
                    // Eight bytes per item: five items give VSize 40.
                    buffer.VSize = cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item.Length * Marshal.SizeOf(el);
                    str = new string(cConst.EMPTYCHAR, buffer.VSize);
                    buffer.VBuffer = Marshal.StringToBSTR(str);
                    if (actionType == cConst.REQUEST_TYPE_SET)
                    {
                        // Each element is moved into el first so its bytes can be read through
                        // el's address.
                        for (i = 0; i < ArrayLong.Length; i++)
                        {
                            el = ArrayLong[i];
                            // Element i lands at offset i × 8, so element 2 occupies bytes 16 to
                            // 23.
                            for (j = 0; j < Marshal.SizeOf(el); j++)
                            { Marshal.WriteByte(buffer.VBuffer, i * Marshal.SizeOf(el) + j, ((byte*)(&el))[j]); }
                        }
                    }
                    break;
                case cConst.EDITOR_TYPE_EDIT_EDB:
                    buffer.VType = 4;
                    // Eight bytes per double item, laid out like the long array.
                    buffer.VSize = cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item.Length * Marshal.SizeOf(ed);
                    str = new string(cConst.EMPTYCHAR, buffer.VSize);
                    buffer.VBuffer = Marshal.StringToBSTR(str);
                    if (actionType == cConst.REQUEST_TYPE_SET)
                    {
                        for (i = 0; i < ArrayDouble.Length; i++)
                        {
                            // ed is reused as the addressable holder for each element in turn.
                            ed = ArrayDouble[i];
                            for (j = 0; j < Marshal.SizeOf(ed); j++)
                            { Marshal.WriteByte(buffer.VBuffer, i * Marshal.SizeOf(ed) + j, ((byte*)(&ed))[j]); }
                        }
                    }
                    break;
                case cConst.EDITOR_TYPE_EDIT_EDTB:
                    buffer.VType = 4;
                    // Each item takes one DATETIME struct's worth of bytes.
                    buffer.VSize = cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item.Length * Marshal.SizeOf(dt);
                    str = new string(cConst.EMPTYCHAR, buffer.VSize);
                    buffer.VBuffer = Marshal.StringToBSTR(str);
                    if (actionType == cConst.REQUEST_TYPE_SET)
                    {
                        for (i = 0; i < ArrayDateTime.Length; i++)
                        {
                            // dt is refilled for every element before its bytes are copied, so its
                            // earlier contents do not matter here.
                            dt.Year = (UInt16)ArrayDateTime[i].Year;
                            dt.Month = (UInt16)ArrayDateTime[i].Month;
                            dt.Day = (UInt16)ArrayDateTime[i].Day;
                            dt.Hour = (UInt16)ArrayDateTime[i].Hour;
                            dt.Min = (UInt16)ArrayDateTime[i].Minute;
                            dt.Sec = (UInt16)ArrayDateTime[i].Second;
                            dt.MSec = (UInt16)ArrayDateTime[i].Millisecond;
                            // Element i starts at i × SizeOf(dt) within the BSTR.
                            for (j = 0; j < Marshal.SizeOf(dt); j++)
                            { Marshal.WriteByte(buffer.VBuffer, i * Marshal.SizeOf(dt) + j, ((byte*)(&dt))[j]); }
                        }
                    }
                    break;
                // Unknown editor types fall through here, and the buffer is returned with nothing
                // allocated.
                default:
                    break;
            }
            return buffer;
        }

        /// <summary>
        /// Disables every child of ParentControl and then shows a progress control chosen by
        /// Platform, starting at zero against the two given maxima. Does nothing when ParentControl
        /// is null. Must be paired with CloseProgressDlg, which alone enables the children again.
        /// </summary>
        public static void CreateProgressDlg(double maxAllProgress, double maxDevProgress)
        {
            int i;
            if (ParentControl != null)
            {
                // Children are disabled before the progress control is added, so the progress
                // control itself, and its stop button, stay enabled.
                for (i = 0; i < ParentControl.Controls.Count; i++) { ParentControl.Controls[i].Enabled = false; }
                // The two platform checks are independent; when Platform matches neither, the
                // children are still disabled and only CloseProgressDlg enables them again.
                if (Platform == cConst.PLATFORM_CODE_WINDOWS)
                {
                    _cProgress = new UcProgress();
                    _cProgress.Parent = ParentControl;
                    // The Windows control is centred in the parent using integer halves of both
                    // widths and heights; the Linux control below is not repositioned.
                    _cProgress.Left = ParentControl.Width / 2 - _cProgress.Width / 2;
                    _cProgress.Top = ParentControl.Height / 2 - _cProgress.Height / 2;
                    _cProgress.SetProgress(0, 0, maxAllProgress, maxDevProgress);
                    _cProgress.BringToFront();
                    _cProgress.Show();
                    // Focus goes to the stop button so the user can cancel at once.
                    _cProgress.btnStop.Focus();
                }
                if (Platform == cConst.PLATFORM_CODE_LINUX)
                {
                    _cProgressM = new ucProgress_m();
                    _cProgressM.Parent = ParentControl;
                    _cProgressM.SetProgress(0, 0, maxAllProgress, maxDevProgress);
                    _cProgressM.BringToFront();
                    _cProgressM.Show();
                    _cProgressM.btnStop.Focus();
                }
            }
        }

        /// <summary>
        /// Disposes whichever progress control exists and enables every child of ParentControl
        /// again. Safe to call when no dialog was created.
        /// </summary>
        public static void CloseProgressDlg()
        {
            int i;
            // The fields are set to null so later AddToProgressDlg calls stop forwarding to a
            // disposed control.
            if (_cProgress != null) { _cProgress.Dispose(); _cProgress = null; }
            if (_cProgressM != null) { _cProgressM.Dispose(); _cProgressM = null; }
            // Every child is enabled, including any that were already disabled before
            // CreateProgressDlg ran.
            if (ParentControl != null) { for (i = 0; i < ParentControl.Controls.Count; i++) { ParentControl.Controls[i].Enabled = true; } }
        }

        /// <summary>
        /// Reports an increment to the optional network callback and to whichever progress control
        /// is showing, then pumps pending window messages.
        /// </summary>
        public static void AddToProgressDlg(double count, bool newDevice)
        {
            if (FnNetReportProgresAddValue != null)
            {
                // Convert.ToInt32 rounds to the nearest integer with ties to even, so 2.5 reports
                // 2 and 3.5 reports 4.
                FnNetReportProgresAddValue(Convert.ToInt32(count));
            }
            if (_cProgress != null) { _cProgress.AddToProgress(count, newDevice); }
            if (_cProgressM != null) { _cProgressM.AddToProgress(count, newDevice); }
            // Lets the UI repaint and handle a stop button click during the long loop that calls
            // this method.
            Application.DoEvents();
        }

        /// <summary>
        /// Returns false at the first command value that fails a check, after showing a message
        /// box. Only when all values pass is the command saved for devices startDeviceIndex to
        /// startDeviceIndex + deviceCount − 1 of the selection.
        /// </summary>
        public static bool CheckCommand(int startDeviceIndex, int deviceCount)
        {
            // Incremented on every call, even when validation then fails.
            RequestCount++;

            int i;
            string caption, message;
            cGroup.SELECTED_DEVICE activeSelectedDevice;
            for (i = 0; i < cMain.Command.Value.Length; i++)
            {
                #region Проверка значения параметра
                caption = cSetting.GetCaption(cConst.IO_PARAM, cConst.IO_PARAM_COMMAND_GROUP, cMain.Command.Value[i].CaptionID);
                // When no caption is configured, the message uses a numbered label such as
                // VALUE_CAP followed by "3" for the third value.
                if (caption == cConst.EMPTYSTR) {caption = cConst.VALUE_CAP + " " + (i + 1).ToString();}
                try
                {
                    if (cMain.CommandEditor[cMain.Command.Value[i].EditorID].EditorType == cConst.EDITOR_TYPE_EDIT_EL)
                    {
                        // A value equal to EDIT_SIGN is cleared to empty here and then rejected by
                        // the empty check further down.
                        if ((cMain.Command.Value[i].Value != cConst.EMPTYSTR) && (cMain.Command.Value[i].Value != cConst.EDIT_SIGN))
                        {
                            // Value and limits are parsed on every comparison; any parse failure
                            // jumps to the catch below.
                            if (Int64.Parse(cMain.Command.Value[i].Value) > Int64.Parse(cMain.CommandEditor[cMain.Command.Value[i].EditorID].MaxLimit))
                            {
                                message = caption + " - " + cConst.VALUE_MAX_ERR_CAP + " " + cMain.CommandEditor[cMain.Command.Value[i].EditorID].MaxLimit;
                                MessageBox.Show(message, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                return false;
                            }
                            if (Int64.Parse(cMain.Command.Value[i].Value) < Int64.Parse(cMain.CommandEditor[cMain.Command.Value[i].EditorID].MinLimit))
                            {
                                message = caption + " - " + cConst.VALUE_MIN_ERR_CAP + " " + cMain.CommandEditor[cMain.Command.Value[i].EditorID].MinLimit;
                                MessageBox.Show(message, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                return false;
                            }
                        }
                        else { cMain.Command.Value[i].Value = cConst.EMPTYSTR; }
                    }
                    if (cMain.CommandEditor[cMain.Command.Value[i].EditorID].EditorType == cConst.EDITOR_TYPE_EDIT_ED)
                    {
                        // The double editor also treats EDIT_SIGNAL like an empty value.
                        if ((cMain.Command.Value[i].Value != cConst.EMPTYSTR) && (cMain.Command.Value[i].Value != cConst.EDIT_SIGN) && (cMain.Command.Value[i].Value != cConst.EDIT_SIGNAL))
                        {
                            if (double.Parse(cMain.Command.Value[i].Value) > double.Parse(cMain.CommandEditor[cMain.Command.Value[i].EditorID].MaxLimit))
                            {
                                message = caption + " - " + cConst.VALUE_MAX_ERR_CAP + " " + cMain.CommandEditor[cMain.Command.Value[i].EditorID].MaxLimit;
                                MessageBox.Show(message, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                return false;
                            }
                            if (double.Parse(cMain.Command.Value[i].Value) < double.Parse(cMain.CommandEditor[cMain.Command.Value[i].EditorID].MinLimit))
                            {
                                message = caption + " - " + cConst.VALUE_MIN_ERR_CAP + "  " + cMain.CommandEditor[cMain.Command.Value[i].EditorID].MinLimit;
                                MessageBox.Show(message, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                return false;
                            }
                        }
                        else { cMain.Command.Value[i].Value = cConst.EMPTYSTR; }

                    }
                    if (cMain.CommandEditor[cMain.Command.Value[i].EditorID].EditorType == cConst.EDITOR_TYPE_EDIT_EDT)
                    {
                        // Dates have no EDIT_SIGN exemption; any non-empty text must parse and lie
                        // within the limits.
                        if (cMain.Command.Value[i].Value != cConst.EMPTYSTR)
                        {
                            if (DateTime.Compare(DateTime.Parse(cMain.Command.Value[i].Value), DateTime.Parse(cMain.CommandEditor[cMain.Command.Value[i].EditorID].MaxLimit)) > 0)
                            {
                                message = caption + " - " + cConst.VALUE_MAX_ERR_CAP + " " + cMain.CommandEditor[cMain.Command.Value[i].EditorID].MaxLimit;
                                MessageBox.Show(message, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                return false;
                            }
                            if (DateTime.Compare(DateTime.Parse(cMain.Command.Value[i].Value), DateTime.Parse(cMain.CommandEditor[cMain.Command.Value[i].EditorID].MinLimit)) < 0)
                            {
                                message = caption + " - " + cConst.VALUE_MIN_ERR_CAP + " " + cMain.CommandEditor[cMain.Command.Value[i].EditorID].MinLimit;
                                MessageBox.Show(message, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                return false;
                            }
                        }
                    }
                }
                catch
                {
                    // Reached when a value or one of its limits cannot be parsed.
                    message = caption + " - " + cConst.EDITOR_FILL_ERR_CAP;
                    MessageBox.Show(message, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    return false;
                }
                // Empty values are rejected for every editor type except the string and array
                // types, which may be empty.
                if ((cMain.Command.Value[i].Value == cConst.EMPTYSTR)
                    && (cMain.CommandEditor[cMain.Command.Value[i].EditorID].EditorType != cConst.EDITOR_TYPE_EDIT_ES)
                    && (cMain.CommandEditor[cMain.Command.Value[i].EditorID].EditorType != cConst.EDITOR_TYPE_EDIT_EST)
                    && (cMain.CommandEditor[cMain.Command.Value[i].EditorID].EditorType != cConst.EDITOR_TYPE_EDIT_EBB)
                    && (cMain.CommandEditor[cMain.Command.Value[i].EditorID].EditorType != cConst.EDITOR_TYPE_EDIT_ELB)
                    && (cMain.CommandEditor[cMain.Command.Value[i].EditorID].EditorType != cConst.EDITOR_TYPE_EDIT_EDB)
                    && (cMain.CommandEditor[cMain.Command.Value[i].EditorID].EditorType != cConst.EDITOR_TYPE_EDIT_EDTB))
                {
                    message = caption + " - " + cConst.EDITOR_FILL_ERR_CAP;
                    MessageBox.Show(message, cConst.ERROR_SET_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    return false;
                }
                if ((cMain.CommandEditor[cMain.Command.Value[i].EditorID].EditorType == cConst.EDITOR_TYPE_EDIT_ES)
                    || (cMain.CommandEditor[cMain.Command.Value[i].EditorID].EditorType == cConst.EDITOR_TYPE_EDIT_EST))
                {
                    // Both length bounds are inclusive: with MinLimit "1" and MaxLimit "8", an
                    // empty string and a 9-character string fail while 8 characters pass.
                    if ((cMain.Command.Value[i].Value.Length < int.Parse(cMain.CommandEditor[cMain.Command.Value[i].EditorID].MinLimit))
                        || (cMain.Command.Value[i].Value.Length > int.Parse(cMain.CommandEditor[cMain.Command.Value[i].EditorID].MaxLimit)))
                    {
                        message = caption + " - " + cConst.VALUE_LENGTH_ERR_CAP + " " + cMain.CommandEditor[cMain.Command.Value[i].EditorID].MinLimit
                                 + " " + cConst.VALUE_STRING_END_ERR_CAP + " " + cMain.CommandEditor[cMain.Command.Value[i].EditorID].MaxLimit
                                 + " " + cConst.VALUE_STRING_SIMBOL_ERR_CAP
                                 ;
                        MessageBox.Show(message, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        return false;
                    }
                }
                #endregion
            }
            #region Сохранение команды для выбранных устройств
            // With no selected devices the command is validated but nothing is saved, and the
            // method still returns true.
            if (cMain.CheckCount > 0)
            {
                // The whole range must fit the selection: with CheckCount 5, start 3 and count 3
                // the end is 6 > 5, so false is returned without any message.
                if ((startDeviceIndex < 0) || (startDeviceIndex >= cMain.CheckCount) || (startDeviceIndex + deviceCount > cMain.CheckCount))
                {
                    return false;
                }

                for (i = startDeviceIndex; i < startDeviceIndex + deviceCount; i++)
                {
                    // Maps the flat selection index to an object and device pair, whose unique key
                    // names the saved command.
                    activeSelectedDevice = cGroup.GetSelectedDevice(i);
                    cMain.SaveCommandToFile(cGroup.Network.Objects[activeSelectedDevice.ObjIdx].Devices[activeSelectedDevice.DevIdx].UniqueKey);
                }
            }
            #endregion
            return true;
        }

        /// <summary>
        /// A negative newModuleIdx saves parameters, unloads the device DLL and clears the device,
        /// leaving no active module. An index equal to currentModuleIdx does nothing. Otherwise the
        /// new module's language and DLL are loaded and the protocol, channel and storage libraries
        /// are reconnected. Returns false only when language or DLL loading fails.
        /// </summary>
        public static bool ChangeActiveDevice(int newModuleIdx, int currentModuleIdx)
        {
            int AErr = 0;
            if (newModuleIdx >= 0)
            {
                if (newModuleIdx != currentModuleIdx)
                {
                    // Current parameters are saved while the old module is still loaded.
                    cMain.SaveDeviceParameters();
                    IntPtr ptrS;
                    cMain.RESULT result;
                    // The previous IDs are captured before the switch so they can be passed as the
                    // current IDs once GetDeviceModuleSetting has read the new module's IDs.
                    int ProtocolID = cGroup.ActiveModule.ProtocolID;
                    int CommChanID = cGroup.ActiveModule.CommChanID;
                    int StorageID = cGroup.ActiveModule.StorageID;
                    ClearDeviceParameters();
                    string moduleName = cSetting.DeviceDllList[newModuleIdx].ModuleName;
                    // The language resources are loaded before the DLL; if they fail, the DLL is
                    // never loaded.
                    if (cSetting.LoadModuleLanguage(cConst.MODULE_DLL_TYPE, moduleName))
                    {
                        // The path is passed as a BSTR and freed straight after LoadDll returns.
                        ptrS = Marshal.StringToBSTR(cSetting.DeviceDllList[newModuleIdx].ModulePath);
                        AErr = cSetting.LoadDll(cConst.MODULE_DLL_TYPE, cConst.DLL_TYPE_MODULE, ptrS);
                        Marshal.FreeBSTR(ptrS);
                        // A return code of 0 means the DLL loaded.
                        if (AErr == 0)
                        {
                            cGroup.ActiveModule.ModuleName = moduleName;
                            // ModuleIdx changes only after a successful load, so failures leave it
                            // unchanged.
                            cGroup.ActiveModule.ModuleIdx = newModuleIdx;
                            cGroup.ActiveModule.VersionIdx = cConst.NOTHING;
                            cGroup.GetDeviceModuleSetting(moduleName);
                            //заново подключим библиотеки протокола/связи/хранилища
                            result = cMain.ChangeActiveProtocol(cGroup.ActiveModule.ProtocolID, ProtocolID);
                            // A failed reconnect only marks that ID as NOTHING; the method still
                            // returns true.
                            if (result.Code != cConst.RES_OK) { cGroup.ActiveModule.ProtocolID = cConst.NOTHING; }
                            result = cMain.ChangeActiveCommChan(cGroup.ActiveModule.CommChanID, CommChanID);
                            if (result.Code != cConst.RES_OK) { cGroup.ActiveModule.CommChanID = cConst.NOTHING; }
                            result = cMain.ChangeActiveStorage(cGroup.ActiveModule.StorageID, StorageID);
                            if (result.Code != cConst.RES_OK) { cGroup.ActiveModule.StorageID = cConst.NOTHING; }
                        }
                        else
                        {
                            // A DLL load failure shows no message, unlike the language failure
                            // below.
                            cMain.FreeDeviceDll();
                            return false;
                        }
                    }
                    else
                    {
                        cMain.FreeDeviceDll();
                        MessageBox.Show(cConst.LANGUAGE_LOAD_ERR_CAP, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        return false;
                    }
                }
            }
            else
            {
                // Same save, unload and clear steps as a switch, but no new module is loaded.
                cMain.SaveDeviceParameters();
                cMain.FreeDeviceDll();
                ClearDeviceParameters();
            }
            return true;
        }
    }
}
