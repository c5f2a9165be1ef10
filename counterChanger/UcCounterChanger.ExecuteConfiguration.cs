/*
 * Runs one configuration exchange for the device in the session. Selected parameters from the
 * loaded configuration are packed into an array of request values and passed to one of three
 * native back ends, chosen by storage type. Slot states, and on action 0 the returned values, are
 * then written back and the configuration is saved. ExecuteConfiguration walks groups, parameters
 * and values in the same order three times: to count, to fill, and to read results, so array slot
 * positions line up across the passes. ReadConfigValueFromBuffer turns one returned buffer into
 * the stored string form, chosen by the value's editor type. Both methods share state through
 * cMain.tmpConfig and cMain.Editor.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using System.Runtime;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.BandedGrid;
using AdminTools;
using cMain = AdminTools.cMain;
using cSetting = AdminTools.cSetting;
using cGroup = AdminTools.cGroup;
using static AdminTools.cMain;

namespace counterChanger 
{
    public partial class UcCounterChanger : UserControl 
    {
        /// <summary>
        /// Returns the last status code assigned by the native calls, or 0 when no value was
        /// selected. With action 0 successful buffers are decoded back into the stored values.
        /// Storage type 0 goes to the device by deviceId and type 1 to storage. Type 2 runs only
        /// with action 1. Any other storage type sends nothing but still updates states and saves.
        /// </summary>
        public static unsafe int ExecuteConfiguration(cSetting.SESSION session, byte action, int deviceId, byte storageType)
        {
            int result = 0;
            int i, j, k;
            uint valueCount, index;
            bool readSuccess;
            cMain.EXT_VALUE ExtValue;
            cSetting.REQ_VALUE[] pReqValue;

            // Storage target built from the session's network address, address and identifier.
            // Only the storage and print back ends receive it.
            cSetting.STORAGE_DEVICE storage = new cSetting.STORAGE_DEVICE();
            cSetting.DEVICE_INFORMATION deviceInfo = new cSetting.DEVICE_INFORMATION();

            storage.dNetAddress = session.dNetAddress;
            storage.dAddress = session.dAddress;
            storage.pIdentifier = session.Identifier;

            // The loops below read cMain.tmpConfig after this load with slot 1 and the device's
            // unique key. The save at the end uses the same slot and key.
            cMain.LoadConfigFromFile(1, DeviceDesc.UniqueKey);
            
            // The first pass only counts, so the request array can be sized exactly. The fill pass
            // and the update pass apply the identical filter in the identical order, which keeps
            // slot indexes consistent.
            valueCount = 0;
            // cMain.RequestType is checked on every iteration, so clearing it elsewhere stops the
            // scan part way.
            for (i = 0; i < cMain.tmpConfig.Group.Length && cMain.RequestType != 0; i++)
            {
                for (j = 0; j < cMain.tmpConfig.Group[i].Parameter.Length && cMain.RequestType != 0; j++)
                {
                    if (cMain.tmpConfig.Group[i].Parameter[j].State == 1)
                    {
                        // Selection rule, repeated in every pass, applied only to parameters with
                        // State 1. ParamType 2 always goes. ParamType 0 goes when action is 0 or
                        // storageType is non-zero, and ParamType 1 goes when action is 1 or
                        // storageType is non-zero. Example: action 1 with storageType 0 picks
                        // types 1 and 2, while any non-zero storage type picks all three.
                        if (
                            (cMain.tmpConfig.Group[i].Parameter[j].ParamType == 0 && action == 0) ||
                            (cMain.tmpConfig.Group[i].Parameter[j].ParamType == 0 && storageType != 0) ||
                            (cMain.tmpConfig.Group[i].Parameter[j].ParamType == 1 && action == 1) ||
                            (cMain.tmpConfig.Group[i].Parameter[j].ParamType == 1 && storageType != 0) ||
                            (cMain.tmpConfig.Group[i].Parameter[j].ParamType == 2)
                            )
                        {
                            // Each selected parameter takes one request slot per entry in its
                            // Value array. Two parameters with 3 and 1 values give valueCount 4.
                            valueCount += (uint)cMain.tmpConfig.Group[i].Parameter[j].Value.Length;
                        }
                    }
                }
            }

            // With no selected values nothing is sent or saved, and 0 is returned.
            if (valueCount > 0)
            {
                index = 0;
                // index is the first slot of the current parameter, and its value k goes to slot
                // index + k.
                pReqValue = new cSetting.REQ_VALUE[valueCount];

                for (i = 0; i < cMain.tmpConfig.Group.Length && cMain.RequestType != 0; i++)
                {
                    for (j = 0; j < cMain.tmpConfig.Group[i].Parameter.Length && cMain.RequestType != 0; j++)
                    {
                        if (cMain.tmpConfig.Group[i].Parameter[j].State == 1)
                        {
                            if (
                                (cMain.tmpConfig.Group[i].Parameter[j].ParamType == 0 && action == 0) ||
                                (cMain.tmpConfig.Group[i].Parameter[j].ParamType == 0 && storageType != 0) ||
                                (cMain.tmpConfig.Group[i].Parameter[j].ParamType == 1 && action == 1) ||
                                (cMain.tmpConfig.Group[i].Parameter[j].ParamType == 1 && storageType != 0) ||
                                (cMain.tmpConfig.Group[i].Parameter[j].ParamType == 2)
                                )
                            {
                                for (k = 0; k < cMain.tmpConfig.Group[i].Parameter[j].Value.Length && cMain.RequestType != 0; k++)
                                {
                                    // Builds the outgoing buffer for value k. Its VBuffer is kept
                                    // in the slot and released with FreeBSTR after the update
                                    // pass.
                                    ExtValue = WriteConfigValueToBuffer(action, i, j, k);

                                    // GroupID, ParameterID and ValueID carry the loop positions,
                                    // so each slot names its configuration entry. ID is taken from
                                    // Config.
                                    pReqValue[index + k].ID = Config.ID;
                                    pReqValue[index + k].GroupID = i;
                                    pReqValue[index + k].ParameterID = j;
                                    pReqValue[index + k].ValueID = k;

                                    pReqValue[index + k].VType = ExtValue.VType;
                                    pReqValue[index + k].VSize = (uint)ExtValue.VSize;

                                    // State starts at 0. The update pass counts a slot as
                                    // successful only if it reads back as 1 after the call.
                                    pReqValue[index + k].State = 0;
                                    pReqValue[index + k].VBuffer = ExtValue.VBuffer;
                                }
                                
                                // Advances past this parameter's slots. With value lengths 3 and
                                // 1, the second parameter starts at slot 3.
                                index += (uint)cMain.tmpConfig.Group[i].Parameter[j].Value.Length;
                            }
                        }
                    }
                }

                #region Execute Values

                // Execution, the update pass and the save all run only if RequestType is still
                // non-zero after packing.
                if (cMain.RequestType != 0)
                {
                    if (storageType == 0)
                    {
                        // fixed pins the managed array, so the native call gets a stable pointer
                        // to all valueCount slots for the whole call.
                        fixed (cSetting.REQ_VALUE* pValue = pReqValue)
                            result = cSetting.DeviceExecuteValue(session, deviceId, action, pValue, (uint)valueCount, FProcessCallBack);

                        // ExecuteDT is set only for storage type 0, whatever the call returned.
                        cMain.tmpConfig.ExecuteDT = DateTime.Now;
                    }

                    if (storageType == 1)
                    {
                        // On action 1 the description and serial number go first as BSTRs, freed
                        // right after the call. The value call runs only if that returned 0. On
                        // other actions result is still its initial 0, so the values are always
                        // executed.
                        if (action == 1)
                        {
                            deviceInfo.Description = Marshal.StringToBSTR(DeviceDesc.VersionDesc);
                            deviceInfo.SerialNumber = Marshal.StringToBSTR(DeviceDesc.SerialNumber);
                            
                            result = cSetting.StorageExecuteDeviceInfo(action, storage, &deviceInfo);
                            
                            Marshal.FreeBSTR(deviceInfo.Description);
                            Marshal.FreeBSTR(deviceInfo.SerialNumber);
                        }
                        
                        if (result == 0)
                        {
                            fixed (cSetting.REQ_VALUE* pValue = pReqValue)
                                result = cSetting.StorageExecuteValue(action, storage, pValue, valueCount, FProcessCallBack);
                        }
                    }

                    // Fixed sequence: activate, load device, send device info, send values, free
                    // device, deactivate. Each step needs the previous one to return 0. Free and
                    // deactivate still run whenever the matching load or activate succeeded.
                    if (storageType == 2 && action == 1)
                    {
                        // ActiveModule indexes are checked against DeviceDllList and its Device
                        // array. Out-of-range indexes skip the whole print sequence.
                        if (cGroup.ActiveModule.ModuleIdx >= 0 &&
                            cGroup.ActiveModule.ModuleIdx < cSetting.DeviceDllList.Length &&
                            cGroup.ActiveModule.VersionIdx >= 0 &&
                            cGroup.ActiveModule.VersionIdx < cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].Device.Length)
                        {
                            // Activation receives the window handle of cMain.ParentControl.
                            result = cSetting.PrintActivate(cMain.ParentControl.Handle);

                            if (result == 0)
                            {
                                // The device identifier is the module path and the device ID
                                // joined with "|". It is passed as a BSTR and freed as soon as the
                                // load returns.
                                IntPtr pathDeviceIdentifier = Marshal.StringToBSTR(cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].ModulePath + "|" + cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].Device[cGroup.ActiveModule.VersionIdx].ID);
                                result = cSetting.PrintLoadDevice(pathDeviceIdentifier);
                                Marshal.FreeBSTR(pathDeviceIdentifier);

                                if (result == 0)
                                {
                                    deviceInfo.Description = Marshal.StringToBSTR(DeviceDesc.VersionDesc);
                                    deviceInfo.SerialNumber = Marshal.StringToBSTR(DeviceDesc.SerialNumber);
                                    
                                    result = cSetting.PrintExecuteDeviceInfo(action, storage, &deviceInfo);
                                    
                                    Marshal.FreeBSTR(deviceInfo.Description);
                                    Marshal.FreeBSTR(deviceInfo.SerialNumber);

                                    if (result == 0)
                                    {
                                        // This call passes the literal action 1 and
                                        // cMain.fProcessCallBack rather than FProcessCallBack.
                                        fixed (cSetting.REQ_VALUE* pValue = pReqValue)
                                            result = cSetting.PrintExecuteValue(1, storage, pValue, valueCount, cMain.fProcessCallBack);
                                    }
                                     
                                    // The free and deactivate calls overwrite result, so earlier
                                    // status codes from this branch are not kept.
                                    result = cSetting.PrintFreeDevice();
                                }

                                result = cSetting.PrintDeActivate();
                            }
                        }

                        // Storage type 2 therefore reports 0 to the caller whatever the print
                        // calls returned.
                        result = 0;
                    }

                    #region Update values

                    // The result walk restarts index at 0 and uses the same filter and order, so
                    // each parameter finds its own slots. Unlike the packing loops, it does not
                    // check RequestType.
                    index = 0;

                    for (i = 0; i < cMain.tmpConfig.Group.Length; i++)
                    {
                        for (j = 0; j < cMain.tmpConfig.Group[i].Parameter.Length; j++)
                        {
                            if (cMain.tmpConfig.Group[i].Parameter[j].State == 1)
                            {
                                if (
                                    (cMain.tmpConfig.Group[i].Parameter[j].ParamType == 0 && action == 0) ||
                                    (cMain.tmpConfig.Group[i].Parameter[j].ParamType == 0 && storageType != 0) ||
                                    (cMain.tmpConfig.Group[i].Parameter[j].ParamType == 1 && action == 1) ||
                                    (cMain.tmpConfig.Group[i].Parameter[j].ParamType == 1 && storageType != 0) ||
                                    (cMain.tmpConfig.Group[i].Parameter[j].ParamType == 2)
                                    )
                                {
                                    readSuccess = true;
                                    
                                    // The loop bound is read from Config, while index advances by
                                    // tmpConfig lengths. When the two lengths are equal, slot
                                    // index + k holds value k of this parameter.
                                    for (k = 0; k < Config.Group[i].Parameter[j].Value.Length; k++)
                                    {
                                        // Only on action 0 is a successful slot's buffer decoded
                                        // into the stored value. On other actions the value stays
                                        // as it was.
                                        if (pReqValue[index + k].State == 1)
                                        {
                                            if (action == 0)
                                            {
                                                cMain.tmpConfig.Group[i].Parameter[j].Value[k].Value = ReadConfigValueFromBuffer(i, j, k, pReqValue[index + k].VBuffer);
                                            }
                                        }
                                        else
                                        {
                                            // A failed slot clears the stored value on action 0
                                            // and marks the whole parameter as incomplete.
                                            if (action == 0)
                                                cMain.tmpConfig.Group[i].Parameter[j].Value[k].Value = "";

                                            readSuccess = false;
                                        }
                                    }
                                    
                                    index += (uint)cMain.tmpConfig.Group[i].Parameter[j].Value.Length;
                                    
                                    // State 2 marks a parameter whose every slot succeeded. One
                                    // failed slot leaves it at 1, so the filter selects it again
                                    // on the next run.
                                    if (readSuccess)
                                    {
                                        cMain.tmpConfig.Group[i].Parameter[j].State = 2;
                                    }
                                }
                            }
                        }

                        // Runs after the group's states are settled. Any selected parameter still
                        // at State 1 with a SubGroup other than -1 sets every parameter in this
                        // group with the same SubGroup back to 1. Example: parameters 0 and 2
                        // share sub-group 5, and 0 ended at 2 while 2 stayed at 1. Parameter 0 is
                        // reset to 1, so a sub-group reaches 2 only when all its members
                        // succeeded.
                        for (j = 0; j < cMain.tmpConfig.Group[i].Parameter.Length; j++)
                        {
                            if (cMain.tmpConfig.Group[i].Parameter[j].SubGroup != -1 &&
                                cMain.tmpConfig.Group[i].Parameter[j].State == 1)
                            {
                                if (
                                    (cMain.tmpConfig.Group[i].Parameter[j].ParamType == 0 && action == 0) ||
                                    (cMain.tmpConfig.Group[i].Parameter[j].ParamType == 0 && storageType != 0) ||
                                    (cMain.tmpConfig.Group[i].Parameter[j].ParamType == 1 && action == 1) ||
                                    (cMain.tmpConfig.Group[i].Parameter[j].ParamType == 1 && storageType != 0) ||
                                    (cMain.tmpConfig.Group[i].Parameter[j].ParamType == 2)
                                    )
                                {
                                    for (k = 0; k < cMain.tmpConfig.Group[i].Parameter.Length; k++)
                                    {
                                        if (cMain.tmpConfig.Group[i].Parameter[k].SubGroup == cMain.tmpConfig.Group[i].Parameter[j].SubGroup)
                                        {
                                            cMain.tmpConfig.Group[i].Parameter[k].State = cMain.tmpConfig.Group[i].Parameter[j].State;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    #endregion

                    #region Free memory

                    // Every slot buffer is released with FreeBSTR. This must stay after the update
                    // pass, which reads VBuffer.
                    for (k = 0; k < pReqValue.Length; k++)
                    {
                        Marshal.FreeBSTR(pReqValue[k].VBuffer);
                    }

                    #endregion

                    // Saves states and values to the same slot 1 and unique key that were loaded.
                    cMain.SaveConfigToFile(1, DeviceDesc.UniqueKey);
                }

                #endregion
            }
            
            // Holds the last status assigned. For storage type 0 this is the code from
            // DeviceExecuteValue.
            return result;
        }
        
        /// <summary>
        /// Decodes the returned buffer of value valueId, parameter paramId, group groupId into the
        /// text stored in tmpConfig. The first switch copies raw bytes from unmanaged memory
        /// according to the editor type, and the second turns them into text. Editor types outside
        /// 0 to 13 give "".
        /// </summary>
        private static unsafe string ReadConfigValueFromBuffer(int groupId, int paramId, int valueId, IntPtr pBuffer)
        {
            int j, l;
            string value = "";
            
            long longValue = 0;
            double dblValue = 0;
            string stringValue = "";
            DateTime dtValue;
            cSetting.DATETIME dateValue = new cSetting.DATETIME();

            byte[] byteArray = new byte[0];
            long[] lngArray = new long[0];
            double[] dblArray = new double[0];
            cSetting.DATETIME[] dtArray = new cSetting.DATETIME[0];

            // Scalars are copied byte by byte into the local variable's own memory, so the buffer
            // is read in native byte order with no alignment needed. long and double take 8 bytes
            // each, and DATETIME takes Marshal.SizeOf of the struct.
            switch (cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].EditorType)
            {
                case 0:
                case 1:
                case 5:
                    for (j = 0; j < Marshal.SizeOf(longValue); j++)
                    {
                        *((byte*)&longValue + j) = Marshal.ReadByte(pBuffer, j);
                    }
                    break;
                case 2:
                case 6:
                    for (j = 0; j < Marshal.SizeOf(dblValue); j++)
                    {
                        *((byte*)&dblValue + j) = Marshal.ReadByte(pBuffer, j);
                    }
                    break;
                case 3:
                case 7:
                case 8:
                    // Types 3, 7 and 8 read a null-terminated UTF-16 string.
                    stringValue = Marshal.PtrToStringUni(pBuffer);
                    break;
                case 4:
                case 9:
                    for (j = 0; j < Marshal.SizeOf(dateValue); j++)
                    {
                        *((byte*)&dateValue + j) = Marshal.ReadByte(pBuffer, j);
                    }
                    break;

                case 10:
                    // Array types read one element per editor item, so the item count sets how
                    // much is read. For type 11 with 4 items, element j starts at byte j * 8 and
                    // 32 bytes are read.
                    byteArray = new byte[cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item.Length];

                    for (j = 0; j < byteArray.Length; j++)
                    {
                        byteArray[j] = Marshal.ReadByte(pBuffer, j);
                    }
                    break;
                case 11:
                    lngArray = new long[cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item.Length];

                    for (j = 0; j < lngArray.Length; j++)
                    {
                        for (l = 0; l < Marshal.SizeOf(longValue); l++)
                        {
                            *((byte*)&longValue + l) = Marshal.ReadByte(pBuffer, j * Marshal.SizeOf(longValue) + l);
                        }

                        lngArray[j] = longValue;
                    }
                    break;
                case 12:
                    dblArray = new double[cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item.Length];

                    for (j = 0; j < dblArray.Length; j++)
                    {
                        for (l = 0; l < Marshal.SizeOf(dblValue); l++)
                        {
                            *((byte*)&dblValue + l) = Marshal.ReadByte(pBuffer, j * Marshal.SizeOf(dblValue) + l);
                        }

                        dblArray[j] = dblValue;
                    }
                    break;
                case 13:
                    dtArray = new cSetting.DATETIME[cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item.Length];

                    for (j = 0; j < dtArray.Length; j++)
                    {
                        for (l = 0; l < Marshal.SizeOf(dateValue); l++)
                        {
                            *((byte*)&dateValue + l) = Marshal.ReadByte(pBuffer, j * Marshal.SizeOf(dateValue) + l);
                        }

                        dtArray[j] = dateValue;
                    }
                    break;
            }

            // Turns the decoded value into stored text. Types 1 to 4 store the position of the
            // matching editor item as text, or "" when no item matches.
            switch (cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].EditorType)
            {
                case 0:
                    // Type 0 stores "–" for zero and "+" for any other value.
                    if (longValue == 0)
                        value = "–";
                    else
                        value = "+";
                    break;
                case 1:
                    for (j = 0; j < cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item.Length; j++)
                    {
                        // Items are parsed on every comparison, and item text that is not a valid
                        // long makes long.Parse throw. With items "0", "5", "9" and a read value
                        // of 5, the result is "1".
                        if (longValue == long.Parse(cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item[j].Value))
                        {
                            value = j.ToString();
                            break;
                        }
                    }
                    break;
                case 2:
                    for (j = 0; j < cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item.Length; j++)
                    {
                        // Doubles match only on exact equality with the parsed item.
                        if (dblValue == double.Parse(cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item[j].Value))
                        {
                            value = j.ToString();
                            break;
                        }
                    }
                    break;
                case 3:
                    for (j = 0; j < cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item.Length; j++)
                    {
                        if (stringValue == cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item[j].Value)
                        {
                            value = j.ToString();
                            break;
                        }
                    }
                    break;
                case 4:
                    // A DATETIME with zero year, month or day counts as empty and leaves the
                    // result "".
                    if (dateValue.Year > 0 && dateValue.Month > 0 && dateValue.Day > 0)
                    {
                        // Built by adding offsets to DateTime.MinValue: Year - 1 years, Month - 1
                        // months and Day - 1 days, then hours, minutes, seconds and milliseconds.
                        dtValue = DateTime.MinValue;
                        dtValue = dtValue.AddYears(dateValue.Year - 1);
                        dtValue = dtValue.AddMonths(dateValue.Month - 1);
                        dtValue = dtValue.AddDays(dateValue.Day - 1);
                        dtValue = dtValue.AddHours(dateValue.Hour);
                        dtValue = dtValue.AddMinutes(dateValue.Min);
                        dtValue = dtValue.AddSeconds(dateValue.Sec);
                        dtValue = dtValue.AddMilliseconds(dateValue.MSec);

                        // The format has no milliseconds, so items are matched only to the second.
                        stringValue = dtValue.ToString("dd.MM.yyyy HH:mm:ss");

                        for (j = 0; j < cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item.Length; j++)
                        {
                            if (stringValue == cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item[j].Value)
                            {
                                value = j.ToString();
                                break;
                            }
                        }
                    }
                    break;
                case 5:
                    value = longValue.ToString();
                    break;
                case 6:
                    // Type 6 uses the editor's own format string. Type 7 stores the read string
                    // unchanged.
                    value = dblValue.ToString(cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Format);
                    break;
                case 7:
                    value = stringValue;
                    break;
                case 8:
                    // Type 8 keeps the value already stored, and the string read above is not
                    // used.
                    value = cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].Value;
                    break;
                case 9:
                    if (dateValue.Year > 0 && dateValue.Month > 0 && dateValue.Day > 0)
                    {
                        dtValue = DateTime.MinValue;
                        dtValue = dtValue.AddYears(dateValue.Year - 1);
                        dtValue = dtValue.AddMonths(dateValue.Month - 1);
                        dtValue = dtValue.AddDays(dateValue.Day - 1);
                        dtValue = dtValue.AddHours(dateValue.Hour);
                        dtValue = dtValue.AddMinutes(dateValue.Min);
                        dtValue = dtValue.AddSeconds(dateValue.Sec);
                        dtValue = dtValue.AddMilliseconds(dateValue.MSec);

                        value = dtValue.ToString("dd.MM.yyyy HH:mm:ss");
                    }
                    break;
                // Array types build one character per element: '+' when it equals the item at the
                // same position, '-' otherwise. Items "1", "0", "1" against bytes 1, 1, 1 give
                // "+-+".
                case 10:
                    for (j = 0; j < byteArray.Length; j++)
                    {
                        if (byteArray[j] == byte.Parse(cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item[j].Value))
                        {
                            value += '+';
                        }
                        else
                        {
                            value += '-';
                        }
                    }
                    break;
                case 11:
                    for (j = 0; j < lngArray.Length; j++)
                    {
                        if (lngArray[j] == long.Parse(cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item[j].Value))
                        {
                            value += '+';
                        }
                        else
                        {
                            value += '-';
                        }
                    }
                    break;
                case 12:
                    for (j = 0; j < dblArray.Length; j++)
                    {
                        if (dblArray[j] == double.Parse(cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item[j].Value))
                        {
                            value += '+';
                        }
                        else
                        {
                            value += '-';
                        }
                    }
                    break;
                case 13:
                    for (j = 0; j < dtArray.Length; j++)
                    {
                        // Elements with zero year, month or day count as mismatches.
                        if (dtArray[j].Year > 0 && dtArray[j].Month > 0 && dtArray[j].Day > 0)
                        {
                            dtValue = DateTime.MinValue;
                            dtValue = dtValue.AddYears(dtArray[j].Year - 1);
                            dtValue = dtValue.AddMonths(dtArray[j].Month - 1);
                            dtValue = dtValue.AddDays(dtArray[j].Day - 1);
                            dtValue = dtValue.AddHours(dtArray[j].Hour);
                            dtValue = dtValue.AddMinutes(dtArray[j].Min);
                            dtValue = dtValue.AddSeconds(dtArray[j].Sec);
                            dtValue = dtValue.AddMilliseconds(dtArray[j].MSec);

                            // Item text is parsed with DateTime.Parse under the current culture
                            // and compared including milliseconds.
                            if (dtValue == DateTime.Parse(cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item[j].Value))
                            {
                                value += '+';
                            }
                            else
                            {
                                value += '-';
                            }
                        }
                        else
                        {
                            value += '-';
                        }
                    }
                    break;
            }

            // Stays "" when no branch assigned text, for example when there is no matching item or
            // the date is empty.
            return value;
        }
    }
}
