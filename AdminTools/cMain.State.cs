/*
 * Moves configuration and state values between each device's saved settings file and a device, a
 * storage target or a print target through cSetting native calls. ExecuteConfiguration_ and
 * ExecuteState load one device's file by DeviceDesc.UniqueKey into tmpConfig or tmpState. They
 * pack the selected values into a REQ_VALUE array whose elements carry BSTR buffers, and pass that
 * array pinned to cSetting. They then copy read results back, free the buffers and save the file.
 * WriteStateValueToBuffer and ReadStateValueFromBuffer convert a state value between text and its
 * binary buffer by viewer type. CheckState and CheckDataSetting add to the shared RequestCount and
 * copy the current selection into each selected device's saved file.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace AdminTools
{
    public partial class cMain
    {
//READ - 0, WRITE - 1
public static unsafe int ExecuteConfiguration_(cSetting.SESSION Session, byte Action, int DeviceID, byte StorageType)
{
// Result stays 0 when no value is selected or RequestType reads 0. Otherwise it holds the status
// of the last cSetting call made for the chosen StorageType.
int Result = 0;
int i, j;
uint cValuesCount;
uint pValue;
bool State;
EXT_VALUE extValue;
cSetting.REQ_VALUE[] Values;
cSetting.STORAGE_DEVICE Storage = new cSetting.STORAGE_DEVICE();
cSetting.DEVICE_INFORMATION Information = new cSetting.DEVICE_INFORMATION();

    Storage.dNetAddress = Session.dNetAddress;
    Storage.dAddress = Session.dAddress;
    Storage.pIdentifier = Session.Identifier;
    
    // All later passes read and write tmpConfig as loaded here for this device.
    LoadConfigFromFile(1, DeviceDesc.UniqueKey);
    
// The first pass only counts values so that Values can be sized exactly. Every loop here also
// stops as soon as RequestType reads 0.
cValuesCount = 0;
    for(i = 0; i < tmpConfig.Group.Length && RequestType != 0; i++)
        for(j = 0; j < tmpConfig.Group[i].Parameter.Length && RequestType != 0; j++)
        {
            // A parameter is taken only when its State is 1 and its ParamType fits the request:
            // type 0 on a read or on any storage target, type 1 on a write or on any storage
            // target, and type 2 always. For example, ParamType 1 with Action 0 and StorageType 0
            // is skipped, but with StorageType 1 it is taken. The same test is repeated in the
            // packing, result and sub-group passes, so they all walk the same parameters in the
            // same order.
            if(tmpConfig.Group[i].Parameter[j].State == 1 && (((tmpConfig.Group[i].Parameter[j].ParamType == 0) && (Action == 0)) || ((tmpConfig.Group[i].Parameter[j].ParamType == 0) && (StorageType != 0)) || ((tmpConfig.Group[i].Parameter[j].ParamType == 1) && (Action == 1)) || ((tmpConfig.Group[i].Parameter[j].ParamType == 1) && (StorageType != 0)) || ((tmpConfig.Group[i].Parameter[j].ParamType == 2))))
                cValuesCount += (uint)tmpConfig.Group[i].Parameter[j].Value.Length;
        }
if(cValuesCount > 0)
{
// pValue is the offset of the current parameter's first slot in Values, and each parameter's
// values fill a contiguous block. For example, two parameters with 2 and 3 values use slots 0–1
// and 2–4.
pValue = 0;
Values = new cSetting.REQ_VALUE[cValuesCount]; 
    for(i = 0; i < tmpConfig.Group.Length && RequestType != 0; i++)
        for(j = 0; j < tmpConfig.Group[i].Parameter.Length && RequestType != 0; j++)
        {
            if(tmpConfig.Group[i].Parameter[j].State == 1 && (((tmpConfig.Group[i].Parameter[j].ParamType == 0) && (Action == 0)) || ((tmpConfig.Group[i].Parameter[j].ParamType == 0) && (StorageType != 0)) || ((tmpConfig.Group[i].Parameter[j].ParamType == 1) && (Action == 1)) || ((tmpConfig.Group[i].Parameter[j].ParamType == 1) && (StorageType != 0)) || ((tmpConfig.Group[i].Parameter[j].ParamType == 2))))
            {
                for(int k = 0; k < tmpConfig.Group[i].Parameter[j].Value.Length && RequestType != 0; k++)
                {
                // Each slot gets its own BSTR buffer, and these buffers are freed only after the
                // results have been decoded.
                extValue = WriteConfigValueToBuffer(Action, i, j, k);

                Values[pValue + k].ID = Config.ID;
                Values[pValue + k].GroupID = i;
                Values[pValue + k].ParameterID = j;
                Values[pValue + k].ValueID = k;
                Values[pValue + k].VType = extValue.VType;
                Values[pValue + k].VSize = (uint)extValue.VSize;
                // State starts at 0. The result pass treats a slot whose State is 1 as having been
                // answered.
                Values[pValue + k].State = 0;
                Values[pValue + k].VBuffer = extValue.VBuffer;
                }
            pValue += (uint)tmpConfig.Group[i].Parameter[j].Value.Length;
            }
        } 
    // If RequestType reads 0 here, nothing is sent, nothing is written back and the file is not
    // saved.
    if(RequestType != 0)
	{
        if(StorageType == 0)
        {
        unsafe
        {
            // Pinning keeps the array address fixed for the whole native call. The callee gets a
            // pointer and a count, and it can update the elements in place.
            fixed(cSetting.REQ_VALUE* teltavanValues = Values)
		Result = cSetting.DeviceExecuteValue(Session, DeviceID, Action, teltavanValues, (uint)cValuesCount, fProcessCallBack);
        }
        // Only the direct device path stamps ExecuteDT.
        tmpConfig.ExecuteDT = System.DateTime.Now;
        }
        
        if(StorageType == 1)
        {
            // On a write, the description and serial number are passed as BSTRs and freed as soon
            // as the device-info call returns.
            if(Action == 1)
            {                       
            Information.Description = Marshal.StringToBSTR(DeviceDesc.VersionDesc);
	    Information.SerialNumber = Marshal.StringToBSTR(DeviceDesc.SerialNumber);
	    Result = cSetting.StorageExecuteDeviceInfo(Action, Storage, &Information);
		
        	Marshal.FreeBSTR(Information.Description);
		Marshal.FreeBSTR(Information.SerialNumber); 	
            }
            
            // Values are sent only if the device-info step returned 0. On a read that step is
            // skipped, so Result is still 0 here.
            if(Result == 0)
            {
        unsafe
        {
            fixed(cSetting.REQ_VALUE* teltavanValues = Values)
		Result = cSetting.StorageExecuteValue(Action, Storage, teltavanValues, (uint)cValuesCount, fProcessCallBack);
        }
            }
        }
                               
        if(StorageType == 2)
        {
            if(Action == 1)
            {
                // Both ActiveModule indices are range-checked before DeviceDllList is indexed. If
                // either check fails, nothing is printed.
                if((cGroup.ActiveModule.ModuleIdx >= 0) && (cGroup.ActiveModule.ModuleIdx < cSetting.DeviceDllList.Length) && (cGroup.ActiveModule.VersionIdx >= 0) && (cGroup.ActiveModule.VersionIdx < cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].Device.Length))
		{
                // Each setup step has a matching teardown that runs only when that setup returned
                // 0: activate and deactivate, load and free device. The info and values calls are
                // nested inside.
                Result = cSetting.PrintActivate(ParentControl.Handle);
                if(Result == 0)
                {
                    // The device is named by its module path and its device ID joined with '|'.
                    IntPtr TempStr = Marshal.StringToBSTR(cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].ModulePath + '|' + cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].Device[cGroup.ActiveModule.VersionIdx].ID.ToString());
                    Result = cSetting.PrintLoadDevice(TempStr);
                    Marshal.FreeBSTR(TempStr);
                    if(Result == 0)
                    {
			Information.Description = Marshal.StringToBSTR(DeviceDesc.VersionDesc);
			Information.SerialNumber = Marshal.StringToBSTR(DeviceDesc.SerialNumber);
			Result = cSetting.PrintExecuteDeviceInfo(Action, Storage, &Information);		
        		Marshal.FreeBSTR(Information.Description);
			Marshal.FreeBSTR(Information.SerialNumber); 
			if(Result == 0)
                        {
        unsafe
        {
            fixed(cSetting.REQ_VALUE* teltavanValues = Values)
                            Result = cSetting.PrintExecuteValue((byte)Action, Storage, teltavanValues, (uint)cValuesCount, fProcessCallBack);
        }
			}
                        cSetting.PrintFreeDevice();
                    }
                    cSetting.PrintDeActivate();
                }
                }
                // Result is reset to 0 after any print write, so print-path errors never reach the
                // caller.
                Result = 0;
            }
        }

        // Replays the selection filter so that pValue lines up with the packing pass. On a read,
        // answered slots are decoded back to text and unanswered slots are cleared. A parameter
        // whose slots were all answered moves to State 2, which the filter no longer selects.
        pValue = 0;
        for(i = 0; i < tmpConfig.Group.Length; i++)
            for(j = 0; j < tmpConfig.Group[i].Parameter.Length; j++)
            {
                if(tmpConfig.Group[i].Parameter[j].State == 1 && (((tmpConfig.Group[i].Parameter[j].ParamType == 0) && (Action == 0)) || ((tmpConfig.Group[i].Parameter[j].ParamType == 0) && (StorageType != 0)) || ((tmpConfig.Group[i].Parameter[j].ParamType == 1) && (Action == 1)) || ((tmpConfig.Group[i].Parameter[j].ParamType == 1) && (StorageType != 0)) || ((tmpConfig.Group[i].Parameter[j].ParamType == 2))))
                {
			State = true;
                	for(int k = 0; k < Config.Group[i].Parameter[j].Value.Length; k++)
                	{
                		if(Values[pValue + k].State == 1)
                		{
				if(Action == 0)
		                        tmpConfig.Group[i].Parameter[j].Value[k].Value = ReadConfigValueFromBuffer(i, j, k, Values[pValue + k].VBuffer);
				}
                		else
                		{
				if(Action == 0)
		                        tmpConfig.Group[i].Parameter[j].Value[k].Value = "";
				State = false;
                		}
                	}
			pValue += (uint)tmpConfig.Group[i].Parameter[j].Value.Length;
			if(State == true)
				tmpConfig.Group[i].Parameter[j].State = 2;
                }
            }
        // A parameter still at State 1 here had an unanswered value. If it has a SubGroup other
        // than -1, every parameter in the same group with that SubGroup is set back to State 1.
        // For example, if parameters 3 and 4 share SubGroup 5 and only 4 failed, 3 returns from
        // State 2 to State 1.
        for(i = 0; i < tmpConfig.Group.Length; i++)
            for(j = 0; j < tmpConfig.Group[i].Parameter.Length; j++)
            {
                if(tmpConfig.Group[i].Parameter[j].SubGroup != -1 && tmpConfig.Group[i].Parameter[j].State == 1 && (((tmpConfig.Group[i].Parameter[j].ParamType == 0) && (Action == 0)) || ((tmpConfig.Group[i].Parameter[j].ParamType == 0) && (StorageType != 0)) || ((tmpConfig.Group[i].Parameter[j].ParamType == 1) && (Action == 1)) || ((tmpConfig.Group[i].Parameter[j].ParamType == 1) && (StorageType != 0)) || ((tmpConfig.Group[i].Parameter[j].ParamType == 2))))
                {
		for(int k = 0; k < tmpConfig.Group[i].Parameter.Length; k++)
			if(tmpConfig.Group[i].Parameter[k].SubGroup == tmpConfig.Group[i].Parameter[j].SubGroup)
				tmpConfig.Group[i].Parameter[k].State = tmpConfig.Group[i].Parameter[j].State;
                }
            }
        // Every slot was filled in the packing pass, so every buffer is released here.
        for(j = 0; j < Values.Length; j++)
		    Marshal.FreeBSTR(Values[j].VBuffer);
        
		// The updated values and parameter States are written back to the same device's file.
		SaveConfigToFile(1, DeviceDesc.UniqueKey);
	}
}

return Result;
}

/// <summary>
/// Builds the EXT_VALUE for one tmpState value. On a write (ActionType 1), the first switch parses
/// the text into a typed local chosen by the viewer type. The second switch allocates a BSTR big
/// enough for the buffer and, on a write, copies the value's raw bytes into it; on a read the
/// buffer is only sized. VType differs from ViewerType: 0 integer, 1 double, 2 date, 3 string, 4
/// flags.
/// </summary>
static EXT_VALUE WriteStateValueToBuffer(byte ActionType, int GroupID, int ParamID, int ValueID)
{
    int i;
    EXT_VALUE extValue = new EXT_VALUE();
    string TempStr;
    long _s64 = 0;
    double _d = 0;
    string tmpStr = "";
    // This is the date sent when the text cannot be parsed as a date.
    DateTime tmpDT = new DateTime(2001,1,1);
    cSetting.DATETIME _DT = new cSetting.DATETIME();
    char[] chCaption;
    byte[] CaptionValue = {};

    if(ActionType == 1)
    {      
    switch(Viewer[tmpState.Group[GroupID].Parameter[ParamID].Value[ValueID].ViewerID].ViewerType)
    {
    case 0:
	    // Parse errors are swallowed, so text that is not a number is sent as 0 (or 0.0 for a
	    // double).
	    try
	    {
	    _s64 = Int64.Parse(tmpState.Group[GroupID].Parameter[ParamID].Value[ValueID].Value);
	    }
	    catch(Exception ex)
	    {
	    }
	    break;
    case 1:
	    try
	    {
	    _d = Double.Parse(tmpState.Group[GroupID].Parameter[ParamID].Value[ValueID].Value);
	    }
	    catch(Exception ex)
	    {
	    }
	    break;
    case 2:
	    tmpStr = tmpState.Group[GroupID].Parameter[ParamID].Value[ValueID].Value;
	    break;
    case 3:
            try
	    {
            tmpDT = DateTime.Parse(tmpState.Group[GroupID].Parameter[ParamID].Value[ValueID].Value);
	    }
	    catch(Exception ex)
	    {
	    }
           _DT.Year = (ushort)tmpDT.Year;
           _DT.Month = (ushort)tmpDT.Month;
           _DT.Day = (ushort)tmpDT.Day;
           _DT.Hour = (ushort)tmpDT.Hour;
           _DT.Min = (ushort)tmpDT.Minute;
           _DT.Sec = (ushort)tmpDT.Second;
           _DT.MSec = (ushort)tmpDT.Millisecond;
            break;
    case 4:
            // Produces one flag byte per CaptionID entry, 1 where the text has '+' and 0 for any
            // other character. For example, "+-+" with three captions gives 1,0,1. Text shorter
            // than the caption count leaves every flag at 0.
            chCaption = tmpState.Group[GroupID].Parameter[ParamID].Value[ValueID].Value.ToCharArray();
            CaptionValue = new byte[Viewer[tmpState.Group[GroupID].Parameter[ParamID].Value[ValueID].ViewerID].CaptionID.Length];
            for(i = 0; i < CaptionValue.Length; i++)
            CaptionValue[i] = 0;
	    if(chCaption.Length >= CaptionValue.Length)
	    {
	    for(i = 0; i < CaptionValue.Length; i++)
	    {
	    if(chCaption[i] == '+')
	    CaptionValue[i] = 1;
	    }
	    }
            break;
    }
    }
    
    switch(Viewer[tmpState.Group[GroupID].Parameter[ParamID].Value[ValueID].ViewerID].ViewerType)
    {
    case 0:
		    extValue.VType = 0; 
		    extValue.VSize = Marshal.SizeOf(_s64);
		    // A string of VSize null characters makes StringToBSTR allocate room for VSize UTF-16
		    // characters, which is twice VSize bytes. Only the first VSize bytes are then
		    // overwritten. For example, an Int64 has VSize 8 and gets a 16-byte buffer.
		    TempStr = new String(new char[extValue.VSize]); 
		    extValue.VBuffer = Marshal.StringToBSTR(TempStr);

		    if(ActionType == 1)
		    {
		    for(i = 0; i < Marshal.SizeOf(_s64); i++)
		    {
		    unsafe
		    {
		    // The value's bytes are copied in the machine's own byte order.
		    Marshal.WriteByte(extValue.VBuffer, i, *((byte*)&_s64 + i));
		    }
		    }
		    }
    break;
    case 1:
		    extValue.VType = 1; 
		    extValue.VSize = Marshal.SizeOf(_d);
		    TempStr = new String(new char[extValue.VSize]); 
		    extValue.VBuffer = Marshal.StringToBSTR(TempStr);
		    
		    if(ActionType == 1)
		    {
		    for(i = 0; i < Marshal.SizeOf(_d); i++)
		    {
		    unsafe
		    {
		    Marshal.WriteByte(extValue.VBuffer, i, *((byte*)&_d + i));
		    }
		    }
		    }
    break;
    case 2:
		    // On a read, the buffer is sized from cConst.MAX_STRING. VSize counts UTF-16 bytes, so
		    // 10 characters give 20.
		    if(ActionType == 0)
		    	tmpStr = cConst.MAX_STRING;
		    extValue.VType = 3;
		    extValue.VSize = tmpStr.Length * 2;
		    extValue.VBuffer = Marshal.StringToBSTR(tmpStr);

    break;
    case 3:
		    extValue.VType = 2; 
		    extValue.VSize = Marshal.SizeOf(_DT);
		    TempStr = new String(new char[extValue.VSize]); 
		    extValue.VBuffer = Marshal.StringToBSTR(TempStr);
		    
		    if(ActionType == 1)
		    {
		    for(i = 0; i < Marshal.SizeOf(_DT); i++)
		    {
		    unsafe
		    {
		    Marshal.WriteByte(extValue.VBuffer, i, *((byte*)&_DT + i));
		    }
		    }
		    }
    break;
    case 4:
		    extValue.VType = 4; 
		    // A flag value uses one byte per caption entry. On a read, CaptionValue stays empty,
		    // so nothing is copied.
		    extValue.VSize = Viewer[tmpState.Group[GroupID].Parameter[ParamID].Value[ValueID].ViewerID].CaptionID.Length; 
		    TempStr = new String(new char[extValue.VSize]); 
		    extValue.VBuffer = Marshal.StringToBSTR(TempStr);

		    if(ActionType == 1)
		    {
		    for(i = 0; i < CaptionValue.Length; i++)
		    {
		    Marshal.WriteByte(extValue.VBuffer, i, CaptionValue[i]);
		    }
		    }
    break;
    }

    return extValue;
}

/// <summary>
/// Reverses WriteStateValueToBuffer. The first switch copies raw bytes from pBuffer into a typed
/// local, and the second formats that local as text. Integers use ToString, doubles use the
/// viewer's Format, and strings are read as null-terminated UTF-16. Dates become "dd.MM.yyyy
/// HH:mm:ss", and flags become one '+' or '-' per caption.
/// </summary>
unsafe static string ReadStateValueFromBuffer(int GroupID, int ParamID, int ValueID, IntPtr pBuffer)
{
    int i;
    string Value = "";
    long _s64 = 0;
    double _d = 0;
    string tmpStr = "";
    DateTime tmpDT;
    cSetting.DATETIME _DT = new cSetting.DATETIME();
    byte[] CaptionValue = {};

    switch(Viewer[tmpState.Group[GroupID].Parameter[ParamID].Value[ValueID].ViewerID].ViewerType)
    {
    case 0:
	    for(i = 0; i < Marshal.SizeOf(_s64); i++)
	    {
	    *((byte*)&_s64 + i) = Marshal.ReadByte(pBuffer, i);
	    }
    break;
    case 1:
	    for(i = 0; i < Marshal.SizeOf(_d); i++)
	    {
	    *((byte*)&_d + i) = Marshal.ReadByte(pBuffer, i);
	    }
    break;
    case 2:
	    tmpStr = Marshal.PtrToStringUni(pBuffer);
    break;
    case 3:
	    for(i = 0; (uint)i < Marshal.SizeOf(_DT); i++)
	    {
	    *((byte*)&_DT + i) = Marshal.ReadByte(pBuffer, i);
	    }
    break;
    case 4:
	    CaptionValue = new byte[Viewer[tmpState.Group[GroupID].Parameter[ParamID].Value[ValueID].ViewerID].CaptionID.Length];
	    for(i = 0; i < CaptionValue.Length; i++)
	    {
	    CaptionValue[i] = Marshal.ReadByte(pBuffer, i);
	    }
    break;
    }

    switch(Viewer[tmpState.Group[GroupID].Parameter[ParamID].Value[ValueID].ViewerID].ViewerType)
    {
    case 0:
	    Value = _s64.ToString();
    break;
    case 1:
	    Value = _d.ToString(Viewer[tmpState.Group[GroupID].Parameter[ParamID].Value[ValueID].ViewerID].Format);
    break;
    case 2:
	    Value = tmpStr;
    break;
    case 3:
	    // A date with a zero year, month or day gives an empty string. Otherwise each field is
	    // added as an offset to DateTime.MinValue. For example, year 2020, month 3, day 5 adds
	    // 2019 years, 2 months and 4 days, giving 05.03.2020.
	    if(_DT.Year > 0 && _DT.Month > 0 && _DT.Day > 0)
	    {
	    tmpDT = DateTime.MinValue;
            tmpDT = tmpDT.AddYears(_DT.Year - 1);
            tmpDT = tmpDT.AddMonths(_DT.Month - 1);
            tmpDT = tmpDT.AddDays(_DT.Day - 1);
            tmpDT = tmpDT.AddHours(_DT.Hour);
            tmpDT = tmpDT.AddMinutes(_DT.Min);
            tmpDT = tmpDT.AddSeconds(_DT.Sec);
            tmpDT = tmpDT.AddMilliseconds(_DT.MSec); 
            Value = tmpDT.ToString("dd.MM.yyyy HH:mm:ss");
	}
    break;
    case 4:
	    // Any nonzero byte counts as '+'. For example, bytes 1,0,2 give "+-+".
	    for(i = 0; i < CaptionValue.Length; i++)
	    {
	    if(CaptionValue[i] == 0)
	    Value += '-';
	    else
	    Value += '+';
	    }
    break;
    }

    return Value;
}

/// <summary>
/// Adds the value count of every checked State parameter to RequestCount once, not once per device,
/// and before any validation. Then, for each device in the requested window, it copies State's
/// Checked flags into that device's tmpState and saves the file. On a storage write (Action 1,
/// StorageType 1), it first rejects any empty value whose viewer type is not 2 or 4.
/// </summary>
public static bool CheckState(byte Action, byte StorageType, int StartDeviceIndex, int DeviceCount)
{
int i, j;
int _group, _param, _value;

    for(i = 0; i < State.Group.Length; i++)
        for(j = 0; j < State.Group[i].Parameter.Length; j++)
                if(State.Group[i].Parameter[j].Checked)
		    RequestCount += (uint)State.Group[i].Parameter[j].Value.Length;
                    
    if(CheckCount > 0)
    {                
        // The window must lie inside the CheckCount selected devices. For example, with CheckCount
        // 5, start 3 and count 3 the end is 6, so the call returns false.
        if(StartDeviceIndex < 0 || StartDeviceIndex >= CheckCount || (StartDeviceIndex + DeviceCount) > CheckCount)
            return false;             
             
        for(i = StartDeviceIndex; i < (StartDeviceIndex + DeviceCount); i++)
        {
                    cGroup.SELECTED_DEVICE SD = cGroup.GetSelectedDevice(i);
                    
                    LoadStateFromFile(1, cGroup.Network.Objects[SD.ObjIdx].Devices[SD.DevIdx].UniqueKey);

                    for(_group = 0; _group < State.Group.Length; _group++)
                        for(_param = 0; _param < State.Group[_group].Parameter.Length; _param++)
                        {
			    tmpState.Group[_group].Parameter[_param].Checked = State.Group[_group].Parameter[_param].Checked;

                    if(State.Group[_group].Parameter[_param].Checked && Action == 1 && StorageType == 1)
                    for(_value = 0; _value < tmpState.Group[_group].Parameter[_param].Value.Length; _value++)
		    {
		        if(tmpState.Group[_group].Parameter[_param].Value[_value].Value == "" && Viewer[tmpState.Group[_group].Parameter[_param].Value[_value].ViewerID].ViewerType != 2 && Viewer[tmpState.Group[_group].Parameter[_param].Value[_value].ViewerID].ViewerType != 4)
		        {
			    // A missing caption is replaced by the matching cConst label plus its index, so
			    // the error message always names a path.
			    string GroupCaption = cSetting.GetCaption(2, 0, tmpState.Group[_group].CaptionID);
			    string ParamCaption = cSetting.GetCaption(2, 0, tmpState.Group[_group].Parameter[_param].CaptionID);
			    string ValueCaption = cSetting.GetCaption(2, 0, tmpState.Group[_group].ValueCaptionID[_value]);
			    
			    if(GroupCaption == "")
			        GroupCaption = cConst.GROUP_CAP + " " + _group.ToString();
			    if(ParamCaption == "")
			        ParamCaption = cConst.PARAM_CAP + " " + _param.ToString();
			    if(ValueCaption == "")
			        ValueCaption = cConst.VALUE_CAP + " " + _value.ToString();

                            // The message shows object\device - group\parameter\value. Devices
                            // handled before this one have already been saved with the new
                            // selection.
                            System.Windows.Forms.MessageBox.Show(cGroup.Network.Objects[SD.ObjIdx].Caption + '\\' + cGroup.Network.Objects[SD.ObjIdx].Devices[SD.DevIdx].Caption + " - " + GroupCaption + '\\' + ParamCaption + '\\' + ValueCaption, cConst.ERROR_SET_CAPTION, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                            return false;		    
		        }
		    }
		}
                    
                    SaveStateToFile(1, cGroup.Network.Objects[SD.ObjIdx].Devices[SD.DevIdx].UniqueKey);
        }
    }
    // Also returns true when CheckCount is 0, and in that case no file is touched.
    return true;
}
    
//READ - 0, WRITE - 1
public static unsafe int ExecuteState(cSetting.SESSION Session, byte Action, int DeviceID, byte StorageType)
{
// Follows the same load, pack, call, decode, free and save flow as ExecuteConfiguration_, but on
// tmpState. Parameters are chosen only by their Checked flag. There is no print path, and
// parameter States are not changed.
int Result = 0;
int i, j;
uint cValuesCount;
uint pValue;
EXT_VALUE extValue;
cSetting.REQ_VALUE[] Values;
cSetting.STORAGE_DEVICE Storage = new cSetting.STORAGE_DEVICE();
cSetting.DEVICE_INFORMATION Information = new cSetting.DEVICE_INFORMATION();

    Storage.dNetAddress = Session.dNetAddress;
    Storage.dAddress = Session.dAddress;
    Storage.pIdentifier = Session.Identifier;
    
    // Every later pass reads and writes tmpState as loaded here for this device.
    LoadStateFromFile(1, DeviceDesc.UniqueKey);
    
cValuesCount = 0;   
    for(i = 0; i < tmpState.Group.Length && RequestType != 0; i++)
        for(j = 0; j < tmpState.Group[i].Parameter.Length && RequestType != 0; j++)
                    if(tmpState.Group[i].Parameter[j].Checked)
                        cValuesCount += (uint)tmpState.Group[i].Parameter[j].Value.Length;
if(cValuesCount > 0)
{
pValue = 0;
Values = new cSetting.REQ_VALUE[cValuesCount]; 
    for(i = 0; i < tmpState.Group.Length && RequestType != 0; i++)
        for(j = 0; j < tmpState.Group[i].Parameter.Length && RequestType != 0; j++)
        {
                    if(tmpState.Group[i].Parameter[j].Checked)
                    {
                for(int k = 0; k < tmpState.Group[i].Parameter[j].Value.Length && RequestType != 0; k++)
                {
                extValue = WriteStateValueToBuffer(Action, i, j, k);

                Values[pValue + k].ID = State.ID;
                Values[pValue + k].GroupID = i;
                Values[pValue + k].ParameterID = j;
                Values[pValue + k].ValueID = k;
                Values[pValue + k].VType = extValue.VType;
                Values[pValue + k].VSize = (uint)extValue.VSize;
                Values[pValue + k].State = 0;
                Values[pValue + k].VBuffer = extValue.VBuffer;
                }
            pValue += (uint)tmpState.Group[i].Parameter[j].Value.Length;
                    }
        }

    if(RequestType != 0)
	{
        // The direct device path runs only for a read, through DeviceGetStateValue. A direct write
        // sends nothing and leaves Result at 0.
        if(StorageType == 0 && Action == 0)
        {
        unsafe
        {
            fixed(cSetting.REQ_VALUE* teltavanValues = Values)
		        Result = cSetting.DeviceGetStateValue(Session, DeviceID, teltavanValues, (uint)cValuesCount, fProcessCallBack);
			    }
        tmpState.ExecuteDT = System.DateTime.Now;
        }
        
        if(StorageType == 1)
        {
            if(Action == 1)
            {                        
            Information.Description = Marshal.StringToBSTR(DeviceDesc.VersionDesc);
	    Information.SerialNumber = Marshal.StringToBSTR(DeviceDesc.SerialNumber);
	    // On a storage write this call's status is overwritten by the values call below, which
	    // runs whatever the device-info call returned.
	    Result = cSetting.StorageExecuteDeviceInfo(Action, Storage, &Information);
		
        	Marshal.FreeBSTR(Information.Description);
		Marshal.FreeBSTR(Information.SerialNumber); 
            }
            
        unsafe
        {
            fixed(cSetting.REQ_VALUE* teltavanValues = Values)
		Result = cSetting.StorageExecuteState(Action, Storage, teltavanValues, (uint)cValuesCount, fProcessCallBack);
        }
        }

	pValue = 0;
        for(i = 0; i < tmpState.Group.Length; i++)
            for(j = 0; j < tmpState.Group[i].Parameter.Length; j++)
            {
                // Only a read changes tmpState text: answered slots are decoded and the rest are
                // cleared. After a write the text is kept as it was.
                if(tmpState.Group[i].Parameter[j].Checked)
                {
                	for(int k = 0; k < tmpState.Group[i].Parameter[j].Value.Length; k++)
                	{
			    if(Action == 0)
			    {
                		if(Values[pValue + k].State == 1)
                		{
				    tmpState.Group[i].Parameter[j].Value[k].Value = ReadStateValueFromBuffer(i, j, k, Values[pValue + k].VBuffer);
                		}
                		else
                		{
				    tmpState.Group[i].Parameter[j].Value[k].Value = "";
                		}
                	    }
                	}
			pValue += (uint)tmpState.Group[i].Parameter[j].Value.Length;
                }
            }
        // The buffers are freed only after decoding, because decoding reads from them.
        for(j = 0; j < Values.Length; j++)
		    Marshal.FreeBSTR(Values[j].VBuffer);
        
	    SaveStateToFile(1, DeviceDesc.UniqueKey);
	}
}

return Result;
}

/// <summary>
/// Requires at least one checked AP when there are APs, and otherwise at least one checked MC. If
/// none is checked, it shows an error and returns false. It then adds the expected request count to
/// RequestCount. When CheckType is 1, it copies the selection into each selected device's data
/// file.
/// </summary>
public static bool CheckDataSetting(byte CheckType, int StartDeviceIndex, int DeviceCount)
{
    int i, j;
    bool getAP = false;
    bool getMC = false;
    bool getMCDev = false;

    if(Data.APCount > 0)
    {
        for(i = 0; i < Data.APCount; i++)
        if(Data.AP[i].Checked)
        {
        getAP = true;
        break;
        }
        
        if(!getAP)
        {
            System.Windows.Forms.MessageBox.Show(cConst.DATA_AP_ERR_CAP, cConst.ERROR_SET_CAPTION, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
            return false;
        }
    }
    else
    {
        for(i = 0; i < Data.MCCount; i++)
        if(Data.MC[i].Checked)
        {
        getMC = true;
        break;
        }
        
        if(!getMC)
        {
            System.Windows.Forms.MessageBox.Show(cConst.DATA_MC_ERR_CAP, cConst.ERROR_SET_CAPTION, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
            return false;
        }
    }
    
    // The single increment counts one request in addition to the per-AP and per-MC requests
    // counted below.
    RequestCount++;
    
    // getMCDev is true when cSetting.CheckFunction returns 0 for "GetMCDevice", and each MC then
    // counts as two requests. For example, with 3 APs of which 2 are checked, 4 MCs and getMCDev
    // true, the total is 1 + 2 + 8 = 11.
    getMCDev = cSetting.CheckFunction((byte)2, 0, "GetMCDevice") == 0;
    
    if(Data.APCount > 0)
    {
	for(i = 0; i < Data.APCount; i++)
	if(Data.AP[i].Checked)
		RequestCount++;

	if(!getMCDev)
	    RequestCount += (uint)Data.MCCount;
	else
	    RequestCount += (uint)(Data.MCCount * 2);
    }
    else
    {
    	// Without APs, only checked MCs are counted, at 1 each or 2 each when getMCDev is true.
    	for(i = 0; i < Data.MCCount; i++)
    	if(Data.MC[i].Checked)
    	    if(!getMCDev)
    	    	RequestCount++;
    	    else
    	    	RequestCount += 2;
    }
    
    if(CheckCount > 0 && CheckType == 1)
    {                
            if(StartDeviceIndex < 0 || StartDeviceIndex >= CheckCount || (StartDeviceIndex + DeviceCount) > CheckCount)
            return false;             
             
            for(i = StartDeviceIndex; i < (StartDeviceIndex + DeviceCount); i++)
            {
            cGroup.SELECTED_DEVICE SD = cGroup.GetSelectedDevice(i);

            LoadDataFromFile(1, cGroup.Network.Objects[SD.ObjIdx].Devices[SD.DevIdx].UniqueKey);

            // The mode follows the APCount in the loaded device file, while the flags are copied
            // from Data by the same index. In AP mode every MC in the file is unchecked.
            if(tmpData.APCount > 0)
            {
                for(j = 0; j < tmpData.APCount; j++)
                        tmpData.AP[j].Checked = Data.AP[j].Checked;
                for(j = 0; j < tmpData.MCCount; j++)
                        tmpData.MC[j].Checked = false;
            }
            else
            {
                for(j = 0; j < tmpData.MCCount; j++)
                        tmpData.MC[j].Checked = Data.MC[j].Checked;
            }

            // Each device's file is saved with the copied selection before the next device is
            // loaded.
            SaveDataToFile(1, cGroup.Network.Objects[SD.ObjIdx].Devices[SD.DevIdx].UniqueKey);
            }
    }
    return true;
}

    }
}
