/*
 * Reads or writes one device's data-request settings (data info, tariffs, AP and MC assignments)
 * through cSetting calls, either against a live device or against executable storage.
 * LoadDataFromFile fills tmpData first, each step reads and updates it, and SaveDataToFile stores
 * it afterwards. SetDataIntervalFromDeep derives Data.StartDT and Data.EndDT from the deep period.
 * CheckData validates the user's selections in Data with message boxes and may recompute the
 * interval through SetDataIntervalFromDeep. It then raises RequestCount and copies the shared
 * settings into each selected device's saved tmpData.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace AdminTools
{
public partial class cMain
{
    /// <summary>
    /// Returns the last cSetting result. Later sections test res against cConst.S_OK, so a failure
    /// in one step skips every step after it.
    /// </summary>
    public static unsafe int ExecuteDataSetting(cSetting.SESSION Session, byte Action, int DeviceID, byte StorageType)
    {
	int		res = 0;
	int		i, j;
	uint		count;
	cSetting.STORAGE_DEVICE		Device = new cSetting.STORAGE_DEVICE();
	cSetting.DEVICE_INFORMATION	DeviceInfo = new cSetting.DEVICE_INFORMATION();
	cSetting.DATA_INFO	DataInfo = new cSetting.DATA_INFO();
	cSetting.AP_INFO[]	APInfo = new cSetting.AP_INFO[0];
	cSetting.MC_INFO[]	MCInfo = new cSetting.MC_INFO[0];
	cSetting.MC_DEVICE[]	MCDevice = new cSetting.MC_DEVICE[0];
	// On GET this string becomes the starting content of each MC identifier BSTR, so the buffer
	// passed to native code has its length. The read-back is trimmed later.
	string		sMCNumber = cConst.MAX_STRING;


	// Device carries the session's addresses and identifier into every Storage* call.
	Device.dNetAddress = Session.dNetAddress;
	Device.dAddress = Session.dAddress;
	Device.pIdentifier = Session.Identifier;

	// All sections below work on tmpData as loaded for this device's key.
	LoadDataFromFile(1, DeviceDesc.UniqueKey);

	#region SETTING DATA INFO

	// Data info is exchanged only for a GET when types are not fixed, or for a PUT to EXE storage.
	// In every other case the progress still advances by 1.0 in the else branch.
	if (RequestType != 0 && ((Action == (byte)cConst.ACTION_GET && !tmpData.FixedTypes) || (Action == (byte)cConst.ACTION_PUT && StorageType == cConst.DEVICE_TYPE_EXE)))
	{
	    DataInfo.DataID = tmpData.ID;
	    DataInfo.ValType = tmpData.ValType;
	    DataInfo.PeriodType = tmpData.PeriodType;
	    DataInfo.PeriodCount = tmpData.PeriodCount;

	    if (StorageType == cConst.DEVICE_TYPE_DEVICE && Action == (byte)cConst.ACTION_GET)
		res = cSetting.DeviceGetDataInfo(Session, DeviceID, &DataInfo, 1);

	    if (StorageType == cConst.DEVICE_TYPE_EXE)
	    {
		if (Action == (byte)cConst.ACTION_PUT)
		{
		    // The BSTRs exist only for the duration of this call and are freed right after it,
		    // whatever it returns.
		    DeviceInfo.Description = Marshal.StringToBSTR(DeviceDesc.VersionDesc);
		    DeviceInfo.SerialNumber = Marshal.StringToBSTR(DeviceDesc.SerialNumber);

		    res = cSetting.StorageExecuteDeviceInfo(Action, Device, &DeviceInfo);

		    Marshal.FreeBSTR(DeviceInfo.Description);
		    Marshal.FreeBSTR(DeviceInfo.SerialNumber);
		}

		// On PUT this runs only if the device info was stored. On GET res is still the initial 0
		// here.
		if (res == 0)
		    res = cSetting.StorageExecuteDataInfo(Action, Device, &DataInfo, 1);
	    }

	    if (res == (int)cConst.S_OK)
	    {
		// Only the value and period fields come back into tmpData; the ID sent is kept.
		if (Action == (byte)cConst.ACTION_GET)
		{
		    tmpData.ValType = DataInfo.ValType;
		    tmpData.PeriodType = DataInfo.PeriodType;
		    tmpData.PeriodCount = DataInfo.PeriodCount;
		}

		AddToProgressDlg(1.0, false);
	    }
	}
	else
	{
	    AddToProgressDlg(1.0, false);
	}

	#endregion

	#region SETTING TARIFFS

	// Every tariff is sent, not only the checked ones, each paired with the data ID.
	if (RequestType != 0 && res == (int)cConst.S_OK && Action == (byte)cConst.ACTION_PUT && StorageType == cConst.DEVICE_TYPE_EXE)
	{
	    cSetting.STORAGE_TARIFF_DESC[] TariffDesc = new cSetting.STORAGE_TARIFF_DESC[tmpData.TariffCount];


	    for (i = 0; i < tmpData.TariffCount; i++)
	    {
		TariffDesc[i].DataID = tmpData.ID;
		TariffDesc[i].TariffID = tmpData.Tariff[i].ID;
	    }

	    // Pinning keeps the array from moving while the native call holds the pointer.
	    fixed (cSetting.STORAGE_TARIFF_DESC* ptrTariffDesc = TariffDesc)
	    {
		res = cSetting.StorageSaveTariffInfo(Device, ptrTariffDesc, (uint)tmpData.TariffCount);
	    }
	}

	#endregion

	#region SETTING AP INFO

	if ((int)tmpData.APCount > 0 && res == (int)cConst.S_OK && RequestType != 0)
	{
	    // MC checks are cleared here. On a successful GET they are set again below from the MCs
	    // each AP reports.
	    for (i = 0; i < tmpData.MCCount; i++)
		tmpData.MC[i].Checked = false;

	    // One NUL character per MC. Each AP gets its own BSTR copy, in which native code marks the
	    // MCs belonging to that AP with nonzero bytes.
	    var ArraySize = new string('\0', tmpData.MCCount);
	    count = 0;

	    // Two passes: the first counts checked APs to size APInfo, the second fills it. On GET
	    // each checked AP's old MC list is dropped.
	    for (i = 0; i < tmpData.APCount; i++)
	    {
		if (tmpData.AP[i].Checked)
		{
		    if (Action == (byte)cConst.ACTION_GET)
			tmpData.AP[i].MCIndex = new int[0];

		    count++;
		}
	    }

	    APInfo = new cSetting.AP_INFO[count];
	    count = 0;

	    for (i = 0; i < tmpData.APCount && count < APInfo.Length; i++)
	    {
		if (tmpData.AP[i].Checked)
		{
		    APInfo[count].DataID = tmpData.ID;
		    APInfo[count].APID = tmpData.AP[i].ID;
		    APInfo[count].MCNumber = Marshal.StringToBSTR(ArraySize);

		    count++;
		}
	    }

	    // Only a device GET calls native code. For EXE storage the buffers stay all zero, so the
	    // parse below gives empty MCIndex arrays.
	    if (StorageType == cConst.DEVICE_TYPE_DEVICE && count > 0 && Action == (byte)cConst.ACTION_GET)
	    {
		fixed (cSetting.AP_INFO* FixApInfo = APInfo)
		{
		    res = cSetting.DeviceGetAPInfo(Session, DeviceID, FixApInfo, count, fProcessCallBack);
		}
	    }

	    if (Action == cConst.ACTION_GET && res == cConst.S_OK)
	    {
		for (i = 0; i < tmpData.APCount; i++)
		{
		    if (tmpData.AP[i].Checked)
		    {
			for (j = 0; j < APInfo.Length; j++)
			{
			    // Entries are matched by data ID and AP ID, not by position.
			    if (tmpData.ID == APInfo[j].DataID && tmpData.AP[i].ID == APInfo[j].APID)
			    {
				int k, idx;

				// The bytes are read twice: first to size MCIndex, then to fill it. Example: bytes
				// 0,1,0,1 give k = 2, MCIndex {1, 3}, and MC[1] and MC[3] become checked.
				k = 0;

				for (idx = 0; idx < tmpData.MCCount; idx++)
				{
				    if (Marshal.ReadByte(APInfo[j].MCNumber, idx) > 0)
					k++;
				}

				tmpData.AP[i].MCIndex = new int[k];
				count = 0;

				for (idx = 0; idx < tmpData.MCCount; idx++)
				{
				    if (Marshal.ReadByte(APInfo[j].MCNumber, idx) > 0)
				    {
					tmpData.AP[i].MCIndex[count] = idx;
					tmpData.MC[idx].Checked = true;

					count++;
				    }
				}

				break;
			    }
			}
		    }
		}
	    }

	    // Every AP buffer is freed once this section is done, whether or not the call succeeded.
	    for (i = 0; i < APInfo.Length; i++)
		Marshal.FreeBSTR(APInfo[i].MCNumber);
	}

	#endregion

	#region SETTING MC ID

	if (res == cConst.S_OK && RequestType != 0)
	{
	    count = 0;

	    for (i = 0; i < tmpData.MCCount; i++)
	    {
		if (tmpData.MC[i].Checked)
		    count++;
	    }

	    if (count > 0)
	    {
		// The progress range is set to twice the number of checked MCs.
		if (fnNetReportInitProgres != null)
		    fnNetReportInitProgres(0, Convert.ToInt32(count * 2));

		MCInfo = new cSetting.MC_INFO[count];
		MCDevice = new cSetting.MC_DEVICE[count];
		count = 0;

		for (i = 0; i < tmpData.MCCount && count < MCInfo.Length && count < MCDevice.Length; i++)
		{
		    if (tmpData.MC[i].Checked)
		    {
			// On GET the cached values are reset first, so an MC the callee does not fill reads
			// back as -1 or 0 and an empty identifier.
			if (Action == (byte)cConst.ACTION_GET)
			{
			    tmpData.MCInfo[i].PQGroup = -1;
			    tmpData.MCInfo[i].PQType = -1;
			    tmpData.MCInfo[i].PQMSU = -1;

			    tmpData.MCDevice[i].ID = 0;
			    tmpData.MCDevice[i].NetAddress = 0;
			    tmpData.MCDevice[i].Address = 0;
			    tmpData.MCDevice[i].Identifier = "";
			}

			MCInfo[count].DataID = tmpData.ID;
			MCInfo[count].MCID = tmpData.MC[i].ID;
			MCInfo[count].PQGroup = tmpData.MCInfo[i].PQGroup;
			MCInfo[count].PQType = tmpData.MCInfo[i].PQType;
			MCInfo[count].PQMSU = tmpData.MCInfo[i].PQMSU;

			MCDevice[count].DataID = tmpData.ID;
			MCDevice[count].MCID = tmpData.MC[i].ID;
			MCDevice[count].ID = tmpData.MCDevice[i].ID;
			MCDevice[count].NetAddr = tmpData.MCDevice[i].NetAddress;
			MCDevice[count].Addr = tmpData.MCDevice[i].Address;

			// GET sends a blank buffer to be filled; PUT sends the identifier stored for that MC.
			if (Action == (byte)cConst.ACTION_GET)
			    MCDevice[count].pIdentifier = Marshal.StringToBSTR(sMCNumber);
			else
			    MCDevice[count].pIdentifier = Marshal.StringToBSTR(tmpData.MCDevice[i].Identifier);

			count++;
		    }
		}

		if (StorageType == cConst.DEVICE_TYPE_DEVICE && Action == (byte)cConst.ACTION_GET)
		{
		    fixed (cSetting.MC_INFO* ptrMCInfo = MCInfo)
		    {
			res = cSetting.DeviceGetMCInfo(Session, DeviceID, ptrMCInfo, count, fProcessCallBack);
		    }

		    // MC device data is requested only after MC info succeeded, and only if CheckFunction
		    // accepts GetMCDevice for the data group.
		    if (res == cConst.S_OK && RequestType != 0 && cSetting.CheckFunction(cConst.GROUP_DATA, (byte)cConst.ACTION_GET, "GetMCDevice") == cConst.S_OK)
		    {
			fixed (cSetting.MC_DEVICE* ptrMCDevice = MCDevice)
			{
			    res = cSetting.DeviceGetMCDevice(Session, DeviceID, ptrMCDevice, count, fProcessCallBack);
			}
		    }
		}

		// For EXE storage, MC info is executed first and MC devices only if that succeeded, both
		// with the caller's action.
		if (StorageType == cConst.DEVICE_TYPE_EXE)
		{
		    fixed (cSetting.MC_INFO* ptrMCInfo = MCInfo)
		    {
			res = cSetting.StorageExecuteMCInfo(Action, Device, ptrMCInfo, count);
		    }

		    if (res == cConst.S_OK && RequestType != 0)
		    {
			fixed (cSetting.MC_DEVICE* ptrMCDevice = MCDevice)
			{
			    res = cSetting.StorageExecuteMCDevice(Action, Device, ptrMCDevice, count);
			}
		    }
		}

		if (Action == (byte)cConst.ACTION_GET)
		{
		    for (i = 0; i < tmpData.MCCount; i++)
		    {
			if (tmpData.MC[i].Checked)
			{
			    // Results are matched by data ID and MC ID, so their order in the arrays does not
			    // matter.
			    for (j = 0; j < MCInfo.Length; j++)
			    {
				if (tmpData.ID == MCInfo[j].DataID && tmpData.MC[i].ID == MCInfo[j].MCID)
				{
				    tmpData.MCInfo[i].PQGroup = MCInfo[j].PQGroup;
				    tmpData.MCInfo[i].PQType = MCInfo[j].PQType;
				    tmpData.MCInfo[i].PQMSU = MCInfo[j].PQMSU;

				    break;
				}
			    }

			    for (j = 0; j < MCDevice.Length; j++)
			    {
				if (tmpData.ID == MCDevice[j].DataID && tmpData.MC[i].ID == MCDevice[j].MCID)
				{
				    tmpData.MCDevice[i].ID = MCDevice[j].ID;
				    tmpData.MCDevice[i].NetAddress = MCDevice[j].NetAddr;
				    tmpData.MCDevice[i].Address = MCDevice[j].Addr;
				    // Trailing blanks are trimmed, leaving the identifier without the padding of
				    // the preallocated buffer.
				    tmpData.MCDevice[i].Identifier = Marshal.PtrToStringUni(MCDevice[j].pIdentifier).TrimEnd();

				    break;
				}
			    }
			}
		    }
		}

		// Identifier BSTRs are freed for both GET and PUT, after the copy-back has read them.
		for (i = 0; i < MCDevice.Length; i++)
		    Marshal.FreeBSTR(MCDevice[i].pIdentifier);
	    }
	}

	#endregion

	// Resets the progress range when the work is done.
	if (fnNetReportInitProgres != null)
	    fnNetReportInitProgres(0, 0);

	// tmpData is saved even when res reports a failure.
	SaveDataToFile(1, DeviceDesc.UniqueKey);

	return res;
    }

    /// <summary>
    /// Sets EndDT to now and StartDT to DeepPeriodCount units earlier, clamped at TempDT. If the
    /// clock is before TempDT both stay TempDT, and an unlisted period type leaves StartDT equal to
    /// EndDT. Example: DAY with count 7 starts seven days before now.
    /// </summary>
    public static void SetDataIntervalFromDeep()
    {
	DateTime TempDT = new DateTime(2001, 1, 1);


	Data.EndDT = TempDT;
	Data.StartDT = Data.EndDT;

	if (DateTime.Compare(DateTime.Now, TempDT) > 0)
	{
	    Data.EndDT = DateTime.Now;
	    Data.StartDT = Data.EndDT;

	    switch (Data.DeepPeriodType)
	    {
	    case (byte)cConst.SEC:
		// The Add methods throw when the result falls outside the DateTime range. In that case the
		// start falls back to TempDT.
		try
		{
		    Data.StartDT = Data.EndDT.AddSeconds(-Data.DeepPeriodCount);
		}
		catch
		{
		    Data.StartDT = TempDT;
		}

		// A start earlier than TempDT is raised to TempDT; the same clamp follows every case.
		if (DateTime.Compare(Data.StartDT, TempDT) < 0)
		    Data.StartDT = TempDT;

		break;
	    case (byte)cConst.MIN:
		try
		{
		    Data.StartDT = Data.EndDT.AddMinutes(-Data.DeepPeriodCount);
		}
		catch
		{
		    Data.StartDT = TempDT;
		}

		if (DateTime.Compare(Data.StartDT, TempDT) < 0)
		    Data.StartDT = TempDT;

		break;
	    case (byte)cConst.HOUR:
		try
		{
		    Data.StartDT = Data.EndDT.AddHours(-Data.DeepPeriodCount);
		}
		catch
		{
		    Data.StartDT = TempDT;
		}

		if (DateTime.Compare(Data.StartDT, TempDT) < 0)
		    Data.StartDT = TempDT;

		break;
	    case (byte)cConst.DAY:
		try
		{
		    Data.StartDT = Data.EndDT.AddDays(-Data.DeepPeriodCount);
		}
		catch
		{
		    Data.StartDT = TempDT;
		}

		if (DateTime.Compare(Data.StartDT, TempDT) < 0)
		    Data.StartDT = TempDT;

		break;
	    case (byte)cConst.MON:
		try
		{
		    // AddMonths keeps the day within the target month, so stepping back from the 31st can
		    // land on the 30th.
		    Data.StartDT = Data.EndDT.AddMonths(-Data.DeepPeriodCount);
		}
		catch
		{
		    Data.StartDT = TempDT;
		}

		if (DateTime.Compare(Data.StartDT, TempDT) < 0)
		    Data.StartDT = TempDT;

		break;
	    case (byte)cConst.YEAR:
		try
		{
		    Data.StartDT = Data.EndDT.AddYears(-Data.DeepPeriodCount);
		}
		catch
		{
		    Data.StartDT = TempDT;
		}

		if (DateTime.Compare(Data.StartDT, TempDT) < 0)
		    Data.StartDT = TempDT;

		break;
	    }
	}
    }

    /// <summary>
    /// Returns false at the first failed check, after showing a message, except for the
    /// device-range check. On success RequestCount grows and the selection is copied to each
    /// selected device.
    /// </summary>
    public static bool CheckData(byte CheckType, int StartDeviceIndex, int DeviceCount)
    {
	int i, j, k;
	int count = 0;

	byte DataPeriodType;

	bool check1 = false, check2 = false, check3 = false;


	// When ValType equals 7, the period checks below use PROF instead of Data.PeriodType.
	if (Data.ValType == 7)
	    DataPeriodType = cConst.PROF;
	else
	    DataPeriodType = Data.PeriodType;

	// If the data has APs, at least one AP must be checked; otherwise at least one MC must be. A
	// tariff is always required.
	if (Data.APCount > 0)
	{
	    for (i = 0; i < Data.APCount; i++)
	    {
		if (Data.AP[i].Checked)
		{
		    check1 = true;

		    break;
		}
	    }

	    if (!check1)
	    {
		MessageBox.Show(cConst.DATA_AP_ERR_CAP, cConst.ERROR_SET_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);

		return false;
	    }
	}
	else
	{
	    for (i = 0; i < Data.MCCount; i++)
	    {
		if (Data.MC[i].Checked)
		{
		    check2 = true;

		    break;
		}
	    }

	    if (!check2)
	    {
		MessageBox.Show(cConst.DATA_MC_ERR_CAP, cConst.ERROR_SET_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);

		return false;
	    }
	}

	for (i = 0; i < Data.TariffCount; i++)
	{
	    if (Data.Tariff[i].Checked)
	    {
		check3 = true;

		break;
	    }
	}

	if (!check3)
	{
	    MessageBox.Show(cConst.DATA_TARIFF_ERR_CAP, cConst.ERROR_SET_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);

	    return false;
	}

	if (Data.FixedTypes)
	{
	    // Rejecting a zero count here also keeps the modulo checks below from dividing by zero.
	    if (DataPeriodType != (byte)cConst.PROF && Data.PeriodCount == 0)
	    {
		MessageBox.Show(cConst.PERIOD_ERR_CAP, cConst.ERROR_SET_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);

		return false;
	    }

	    // The count must divide a day (86400 s, 1440 min, 24 h) or a year in months. Example: 15
	    // min passes since 1440 % 15 is 0, while 7 min fails since 1440 % 7 is 5. DAY and YEAR
	    // counts are not checked.
	    if ((DataPeriodType == (byte)cConst.SEC && 86400 % Data.PeriodCount > 0) ||
		(DataPeriodType == (byte)cConst.MIN && 1440 % Data.PeriodCount > 0) ||
		(DataPeriodType == (byte)cConst.HOUR && 24 % Data.PeriodCount > 0) ||
		(DataPeriodType == (byte)cConst.MON && 12 % Data.PeriodCount > 0))
	    {
		MessageBox.Show(cConst.PERIOD_ERR_CAP, cConst.ERROR_SET_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);

		return false;
	    }
	}

	// The interval is rebuilt from the deep period before the order check, for deep execution or
	// request-number checks.
	if (Data.ExecuteType == (byte)cConst.EXE_DEEP || CheckType == (byte)cConst.CHK_REQUEST_NUMBER)
	    SetDataIntervalFromDeep();

	if (DataPeriodType != (byte)cConst.PROF && DateTime.Compare(Data.StartDT, Data.EndDT) > 0)
	{
	    MessageBox.Show(cConst.INTERVAL_ERR_CAP, cConst.ERROR_SET_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);

	    return false;
	}

	count = CountDataPeriods(Data.StartDT, Data.EndDT, DataPeriodType, Data.PeriodCount);

	// Fixed types must give between 1 and 100000 periods. Non-fixed types instead add one request.
	if (Data.FixedTypes)
	{
	    if (count == 0)
	    {
		MessageBox.Show(cConst.INTERVAL_NULL_ERR_CAP, cConst.ERROR_SET_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);

		return false;
	    }

	    if (count > 100000)
	    {
		MessageBox.Show(cConst.INTERVAL_MAX_ERR_CAP, cConst.ERROR_SET_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);

		return false;
	    }
	}
	else
	{
	    RequestCount++;
	}

	if (Data.SeasonRead)
	    RequestCount++;

	// With APs, every MC counts, not only checked ones. Each MC and checked tariff pair adds 100.
	// Example: 3 MCs and 2 checked tariffs add 600.
	if (Data.APCount > 0)
	{
	    for (i = 0; i < Data.MCCount; i++)
	    {
		for (j = 0; j < Data.TariffCount; j++)
		{
		    if (Data.Tariff[j].Checked)
			RequestCount = RequestCount + 100;
		}
	    }
	}
	else
	{
	    for (i = 0; i < Data.MCCount; i++)
	    {
		if (Data.MC[i].Checked)
		{
		    for (j = 0; j < Data.TariffCount; j++)
		    {
			if (Data.Tariff[j].Checked)
			    RequestCount = RequestCount + 100;
		    }
		}
	    }
	}

	if (CheckCount > 0)
	{
	    if (CheckType == (byte)cConst.CHK_REQUEST_NUMBER || CheckType == (byte)cConst.CHK_REQUEST_DEVICE)
	    {
		// This rejection shows no message, and RequestCount has already been raised by then.
		if (StartDeviceIndex < 0 || StartDeviceIndex >= CheckCount || StartDeviceIndex + DeviceCount > CheckCount)
		    return false;

		for (i = StartDeviceIndex; i < StartDeviceIndex + DeviceCount; i++)
		{
		    cGroup.SELECTED_DEVICE SelDevice = cGroup.GetSelectedDevice(i);

		    // Each selected device's tmpData is loaded, given Data's shared settings, and saved
		    // back.
		    LoadDataFromFile(1, cGroup.Network.Objects[SelDevice.ObjIdx].Devices[SelDevice.DevIdx].UniqueKey);

		    tmpData.ExecuteType = Data.ExecuteType;
		    tmpData.StartDT = Data.StartDT;
		    tmpData.EndDT = Data.EndDT;
		    tmpData.DeepPeriodType = Data.DeepPeriodType;
		    tmpData.DeepPeriodCount = Data.DeepPeriodCount;
		    tmpData.FixedTypes = Data.FixedTypes;

		    if (tmpData.FixedTypes)
		    {
			tmpData.ValType = Data.ValType;
			tmpData.PeriodType = Data.PeriodType;
			tmpData.PeriodCount = Data.PeriodCount;
		    }

		    // With APs, MC checks come from each checked AP's MCIndex list, as filled by a GET in
		    // ExecuteDataSetting. Positions in the AP, MC and tariff lists are matched one-to-one
		    // with Data's lists.
		    if (Data.APCount > 0)
		    {
			for (j = 0; j < tmpData.MCCount; j++)
			    tmpData.MC[j].Checked = false;

			for (j = 0; j < tmpData.APCount; j++)
			{
			    tmpData.AP[j].Checked = Data.AP[j].Checked;

			    if (tmpData.AP[j].Checked)
			    {
				for (k = 0; k < tmpData.AP[j].MCIndex.Length; k++)
				{
				    tmpData.MC[tmpData.AP[j].MCIndex[k]].Checked = true;
				}
			    }
			}
		    }
		    else
		    {
			for (j = 0; j < tmpData.MCCount; j++)
			    tmpData.MC[j].Checked = Data.MC[j].Checked;
		    }

		    for (j = 0; j < tmpData.TariffCount; j++)
			tmpData.Tariff[j].Checked = Data.Tariff[j].Checked;

		    SaveDataToFile(1, cGroup.Network.Objects[SelDevice.ObjIdx].Devices[SelDevice.DevIdx].UniqueKey);
		}
	    }
	}

	return true;
    }
}
}
