/*
 * Turns the raw bytes of one configuration value, held in unmanaged memory at pBuffer, into a
 * display string. The editor type of the value at
 * tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID] decides how the bytes are read. A
 * first switch copies the bytes into a typed local: a 64-bit integer, a double, a DATETIME struct,
 * a Unicode string, or an array whose length is the editor's Item count. A second switch turns
 * that local into text: a yes/no sign, the index of the matching list item, a formatted number or
 * date, or a per-element "+"/"-" match mask. Both switches read the shared Editor and tmpConfig
 * tables, and the caller must pass a buffer at least as large as the layout that the editor type
 * implies.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using eLib;
using audit;

namespace AdminTools
{
    public partial class cMain
    {
        /// <summary>
        /// Reads pBuffer one byte at a time with Marshal.ReadByte, so the buffer needs no
        /// particular alignment. An unknown editor type, a list value that matches no item, or an
        /// unset date returns an empty string.
        /// </summary>
        private static unsafe string ReadConfigValueFromBuffer(int GroupID, int ParamID, int ValueID, nint pBuffer)
        {
            int i, j;
            // Starts empty because it is both the fallback result and the accumulator for the
            // match masks built by the custom cases.
            string tmpString = "";
            Int64 tmpInt = 0;
            Double tmpDouble = 0;
            // Despite its name, this holds the decoded Unicode string for the string kinds, and
            // the formatted date for LIST_DATETIME.
            string tmpDateTimeString = "";
            cSetting.DATETIME tmpDateTime = new cSetting.DATETIME();
            // The arrays start with length zero so that, for kinds that never fill them, the loops
            // in the second switch do nothing.
            byte[] tmpByteArray = new byte[0];
            Int64[] tmpIntArray = new Int64[0];
            Double[] tmpDoubleArray = new Double[0];
            cSetting.DATETIME[] tmpDateTimeArray = new cSetting.DATETIME[0];
            // First pass: copy the bytes from the buffer into the local that matches the editor
            // type, without interpreting them.
            switch (Editor[tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].EditorID].EditorType)
            {
                case (byte)cSetting.EDITORTYPE.YESNO:
                case (byte)cSetting.EDITORTYPE.LIST_INT:
                case (byte)cSetting.EDITORTYPE.INT:
                    // YESNO, LIST_INT and INT are all stored as 8 bytes in machine byte order, so
                    // a smaller buffer would be over-read.
                    for (i = 0; i < Marshal.SizeOf(tmpInt); i++)
                    {
                        ((byte*)&tmpInt)[i] = Marshal.ReadByte(pBuffer, i);
                    }
                    break;
                case (byte)cSetting.EDITORTYPE.LIST_FLOAT:
                case (byte)cSetting.EDITORTYPE.FLOAT:
                    // The double is rebuilt bit for bit from the same 8-byte layout.
                    for (i = 0; i < Marshal.SizeOf(tmpDouble); i++)
                    {
                        ((byte*)&tmpDouble)[i] = Marshal.ReadByte(pBuffer, i);
                    }
                    break;
                case (byte)cSetting.EDITORTYPE.LIST_STRING:
                case (byte)cSetting.EDITORTYPE.STRING:
                case (byte)cSetting.EDITORTYPE.DIR:
                    // Reads UTF-16 characters up to the first null terminator.
                    tmpDateTimeString = Marshal.PtrToStringUni(pBuffer);
                    break;
                case (byte)cSetting.EDITORTYPE.LIST_DATETIME:
                case (byte)cSetting.EDITORTYPE.DATETIME:
                    // Fills the DATETIME struct with as many bytes as Marshal.SizeOf reports for
                    // it.
                    for (i = 0; i < Marshal.SizeOf(tmpDateTime); i++)
                    {
                        ((byte*)&tmpDateTime)[i] = Marshal.ReadByte(pBuffer, i);
                    }
                    break;
                case (byte)cSetting.EDITORTYPE.CUSTOM:
                    // The buffer holds one byte per editor item, so the item count fixes how many
                    // bytes are read.
                    tmpByteArray = new byte[Editor[tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].EditorID].Item.Length];
                    for (i = 0; i < tmpByteArray.Length; i++)
                    {
                        tmpByteArray[i] = Marshal.ReadByte(pBuffer, i);
                    }
                    break;
                case (byte)cSetting.EDITORTYPE.LIST_CUSTOM_INT:
                    // Element i occupies bytes i*8 through i*8+7, so element 2 is read from bytes
                    // 16 to 23.
                    tmpIntArray = new Int64[Editor[tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].EditorID].Item.Length];
                    for (i = 0; i < tmpIntArray.Length; i++)
                    {
                        for (j = 0; j < Marshal.SizeOf(tmpInt); j++)
                        {
                            ((byte*)&tmpInt)[j] = Marshal.ReadByte(pBuffer, i * Marshal.SizeOf(tmpInt) + j);
                        }
                        tmpIntArray[i] = tmpInt;
                    }
                    break;
                case (byte)cSetting.EDITORTYPE.LIST_CUSTOM_FLOAT:
                    tmpDoubleArray = new Double[Editor[tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].EditorID].Item.Length];
                    for (i = 0; i < tmpDoubleArray.Length; i++)
                    {
                        for (j = 0; j < Marshal.SizeOf(tmpDouble); j++)
                        {
                            ((byte*)&tmpDouble)[j] = Marshal.ReadByte(pBuffer, i * Marshal.SizeOf(tmpDouble) + j);
                        }
                        tmpDoubleArray[i] = tmpDouble;
                    }
                    break;
                case (byte)cSetting.EDITORTYPE.LIST_CUSTOM_DATETIME:
                    // The elements are packed back to back, each Marshal.SizeOf(DATETIME) bytes
                    // long.
                    tmpDateTimeArray = new cSetting.DATETIME[Editor[tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].EditorID].Item.Length];
                    for (i = 0; i < tmpDateTimeArray.Length; i++)
                    {
                        for (j = 0; j < Marshal.SizeOf(tmpDateTime); j++)
                        {
                            ((byte*)&tmpDateTime)[j] = Marshal.ReadByte(pBuffer, i * Marshal.SizeOf(tmpDateTime) + j);
                        }
                        tmpDateTimeArray[i] = tmpDateTime;
                    }
                    break;
                default: break;
            }
            // Second pass: turn the decoded local into the display string.
            switch (Editor[tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].EditorID].EditorType)
            {
                case (byte)cSetting.EDITORTYPE.YESNO:
                    // Any non-zero value counts as yes. Note that the "no" sign is a different
                    // character from the '-' used in the masks below.
                    if (tmpInt == 0)
                    {
                        tmpString = "–";
                    }
                    else
                    {
                        tmpString = "+";
                    }
                    break;
                case (byte)cSetting.EDITORTYPE.LIST_INT:
                    // Returns the index of the first item whose Value parses to the same number.
                    // With items "10", "20", "30" and a stored value of 20, the result is "1". An
                    // item that is not numeric makes Int64.Parse throw.
                    for (i = 0; i < Editor[tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].EditorID].Item.Length; i++)
                    {
                        if (tmpInt == Int64.Parse(Editor[tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].EditorID].Item[i].Value))
                        {
                            tmpString = i.ToString();
                            break;
                        }
                    }
                    break;
                case (byte)cSetting.EDITORTYPE.LIST_FLOAT:
                    for (i = 0; i < Editor[tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].EditorID].Item.Length; i++)
                    {
                        // Uses exact double equality, so the item text must parse to the identical
                        // bit value.
                        if (tmpDouble == Double.Parse(Editor[tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].EditorID].Item[i].Value))
                        {
                            tmpString = i.ToString();
                            break;
                        }
                    }
                    break;
                case (byte)cSetting.EDITORTYPE.LIST_STRING:
                    for (i = 0; i < Editor[tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].EditorID].Item.Length; i++)
                    {
                        // Compares the strings ordinally with case sensitivity, and the first
                        // equal item wins.
                        if (tmpDateTimeString == Editor[tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].EditorID].Item[i].Value)
                        {
                            tmpString = i.ToString();
                            break;
                        }
                    }
                    break;
                case (byte)cSetting.EDITORTYPE.LIST_DATETIME:
                    // A zero year, month or day is treated as an unset date, and the result stays
                    // empty.
                    if (tmpDateTime.Year > 0 && tmpDateTime.Month > 0 && tmpDateTime.Day > 0)
                    {
                        // Builds the date by adding offsets to 0001-01-01. For example, Year 2024,
                        // Month 3, Day 5 becomes AddYears(2023), then AddMonths(2), then
                        // AddDays(4), giving 2024-03-05. The result is then compared as text, so
                        // items must use exactly this format, and milliseconds are lost.
                        tmpDateTimeString = DateTime.MinValue.AddYears(tmpDateTime.Year - 1).AddMonths(tmpDateTime.Month - 1).AddDays(tmpDateTime.Day - 1).AddHours(tmpDateTime.Hour).AddMinutes(tmpDateTime.Min).AddSeconds(tmpDateTime.Sec).AddMilliseconds(tmpDateTime.MSec).ToString("dd.MM.yyyy HH:mm:ss");
                        for (i = 0; i < Editor[tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].EditorID].Item.Length; i++)
                        {
                            if (tmpDateTimeString == Editor[tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].EditorID].Item[i].Value)
                            {
                                tmpString = i.ToString();
                                break;
                            }
                        }
                    }
                    break;
                case (byte)cSetting.EDITORTYPE.INT:
                    tmpString = tmpInt.ToString();
                    break;
                case (byte)cSetting.EDITORTYPE.FLOAT:
                    // FLOAT is formatted with the editor's own Format string under the current
                    // culture.
                    tmpString = tmpDouble.ToString(Editor[tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].EditorID].Format);
                    break;
                case (byte)cSetting.EDITORTYPE.STRING:
                    tmpString = tmpDateTimeString;
                    break;
                case (byte)cSetting.EDITORTYPE.DIR:
                    // DIR ignores the string decoded from the buffer and returns the value already
                    // stored in the configuration.
                    tmpString = tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].Value;
                    break;
                case (byte)cSetting.EDITORTYPE.DATETIME:
                    if (tmpDateTime.Year > 0 && tmpDateTime.Month > 0 && tmpDateTime.Day > 0)
                    {
                        // Field values that are out of range roll over instead of throwing. For
                        // example, Month 13 becomes January of the following year.
                        tmpString = DateTime.MinValue.AddYears(tmpDateTime.Year - 1).AddMonths(tmpDateTime.Month - 1).AddDays(tmpDateTime.Day - 1).AddHours(tmpDateTime.Hour).AddMinutes(tmpDateTime.Min).AddSeconds(tmpDateTime.Sec).AddMilliseconds(tmpDateTime.MSec).ToString("dd.MM.yyyy HH:mm:ss");
                    }
                    break;
                case (byte)cSetting.EDITORTYPE.CUSTOM:
                    // Produces one character per byte, '+' when the byte equals the item's parsed
                    // value. With items "1", "0", "1" and bytes 1, 1, 1, the result is "+-+".
                    for (i = 0; i < tmpByteArray.Length; i++)
                    {
                        if (tmpByteArray[i] == Byte.Parse(Editor[tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].EditorID].Item[i].Value))
                        {
                            tmpString += '+';
                        }
                        else
                        {
                            tmpString += '-';
                        }
                    }
                    break;
                case (byte)cSetting.EDITORTYPE.LIST_CUSTOM_INT:
                    for (i = 0; i < tmpIntArray.Length; i++)
                    {
                        // Element i is compared only with item i, so the item order must match the
                        // buffer's element order.
                        if (tmpIntArray[i] == Int64.Parse(Editor[tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].EditorID].Item[i].Value))
                        {
                            tmpString += '+';
                        }
                        else
                        {
                            tmpString += '-';
                        }
                    }
                    break;
                case (byte)cSetting.EDITORTYPE.LIST_CUSTOM_FLOAT:
                    for (i = 0; i < tmpDoubleArray.Length; i++)
                    {
                        // Exact double equality again, so a value that differs only by rounding
                        // yields '-'.
                        if (tmpDoubleArray[i] == Double.Parse(Editor[tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].EditorID].Item[i].Value))
                        {
                            tmpString += '+';
                        }
                        else
                        {
                            tmpString += '-';
                        }
                    }
                    break;
                case (byte)cSetting.EDITORTYPE.LIST_CUSTOM_DATETIME:
                    for (i = 0; i < tmpDateTimeArray.Length; i++)
                    {
                        // An unset element always yields '-'.
                        if (tmpDateTimeArray[i].Year > 0 && tmpDateTimeArray[i].Month > 0 && tmpDateTimeArray[i].Day > 0)
                        {
                            // Unlike LIST_DATETIME, this compares DateTime values, milliseconds
                            // included, against the item text parsed with DateTime.Parse under the
                            // current culture.
                            if (DateTime.MinValue.AddYears(tmpDateTimeArray[i].Year - 1).AddMonths(tmpDateTimeArray[i].Month - 1).AddDays(tmpDateTimeArray[i].Day - 1).AddHours(tmpDateTimeArray[i].Hour).AddMinutes(tmpDateTimeArray[i].Min).AddSeconds(tmpDateTimeArray[i].Sec).AddMilliseconds(tmpDateTimeArray[i].MSec) == DateTime.Parse(Editor[tmpConfig.Group[GroupID].Parameter[ParamID].Value[ValueID].EditorID].Item[i].Value))
                            {
                                tmpString += '+';
                            }
                            else
                            {
                                tmpString += '-';
                            }
                        }
                        else
                        {
                            tmpString += '-';
                        }
                    }
                    break;
                default: break;
            }
            // Returns an empty string for any case that set nothing.
            return tmpString;
        }
    }
}
