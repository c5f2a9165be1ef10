/*
 * Runs device requests over every selected device in the network tree and records each outcome on
 * the device. ExecuteRequest validates the selection and request parameters, then for each device
 * fills the shared DeviceDesc and a SESSION. It also switches the loaded protocol, channel or
 * storage library to the one the device needs and calls ExecuteDeviceRequest, which dispatches by
 * request number. The static RequestType is shared state: setting it to 0 from an error dialog or
 * during ProcessCallBack stops the loop. Library handles are tracked across devices, and the
 * module defaults are restored when the run ends.
 */
using System;
using System.Windows.Forms;
using Library;
using System.Runtime.InteropServices;

namespace AdminTools
{
    public partial class cMain
    {
        /// <summary>
        /// Guards the single automatic session reopen in ExecuteDeviceRequest so the nested calls
        /// it makes cannot start another reopen.
        /// </summary>
        private static bool bSessionReopenActive = false;

        /// <summary>
        /// Switches the library loaded at index 5 from CurrentStorageID to NewStorageID and returns
        /// Code 0 on success or -10000 with a caption on failure. Storages are compared by their
        /// type description, not their ID. Two IDs with the same description keep the loaded
        /// library and only reload its settings, for example IDs 3 and 7 both described the same
        /// way. Equal IDs do nothing and return Code 0.
        /// </summary>
        public static RESULT ChangeActiveStorage(int NewStorageID, int CurrentStorageID)
        {
            RESULT Result = new RESULT();
            Result.Code = 0;
            Result.Description = "";

            if (NewStorageID >= 0)
            {
                if (NewStorageID != CurrentStorageID)
                {
                    string SS = cGroup.GetTypeDesctiptionByID(cGroup.Network.Storage, NewStorageID);
                    string SA = cGroup.GetTypeDesctiptionByID(cGroup.Network.Storage, CurrentStorageID);

                    if (SS != SA)
                    {
                        // A negative current ID means nothing is loaded at index 5, so there is
                        // nothing to disconnect or free. When CheckConnection reports 1,
                        // SetConnection is called with first argument 1 before the library is
                        // freed.
                        if (CurrentStorageID >= 0)
                        {
                            byte b = cSetting.CheckConnection(5);
                            if (b == 1) cSetting.SetConnection(1, 5, false, false, ParentControl.Handle);
                            cSetting.FreeDll(5, 0);
                        }

                        // The settings are applied only if LoadDllSettingFromNetwork succeeds; a
                        // failed settings load still leaves Result.Code at 0.
                        if (cSetting.LoadActiveDll(5, GetDllPathByName(5, cGroup.GetTypeDesctiptionByID(cGroup.Network.Storage, NewStorageID)), false))
                        {
                            if (LoadDllSettingFromNetwork(5, 0, NewStorageID)) cSetting.SetDllSetting(5, 0);
                        }
                        else
                        {
                            Result.Code = -10000;
                            Result.Description = cConst.STORAGE_DLL_LOAD_ERR_CAP;
                            // The library is freed after a failed load, so callers must treat the
                            // storage as unloaded after a -10000 result.
                            cSetting.FreeDll(5, 0);
                        }
                    }
                    else
                    {
                        if (LoadDllSettingFromNetwork(5, 0, NewStorageID)) cSetting.SetDllSetting(5, 0);
                    }
                }
            }
            else
            {
                // A negative new ID unloads any current storage and still reports -10000, so
                // callers tracking the loaded ID must reset it.
                if (CurrentStorageID >= 0)
                {
                    byte b = cSetting.CheckConnection(5);
                    if (b == 1) cSetting.SetConnection(1, 5, false, false, ParentControl.Handle);

                    cSetting.FreeDll(5, 0);
                }

                Result.Code = -10000;
                Result.Description = cConst.STORAGE_DLL_NOT_SET;
            }

            return Result;
        }

        /// <summary>
        /// Restores the active module's protocol, channel and storage. The arguments are the IDs
        /// currently loaded, as tracked by ExecuteRequest, so each ChangeActive call reloads only
        /// what differs from the module's own IDs.
        /// </summary>
        public static void LoadDefaultSetting(int CurrentProtocolID, int CurrentCommChanID, int CurrentStorageID)
        {
            ChangeActiveProtocol(cGroup.ActiveModule.ProtocolID, CurrentProtocolID);
            ChangeActiveCommChan(cGroup.ActiveModule.CommChanID, CurrentCommChanID);
            ChangeActiveStorage(cGroup.ActiveModule.StorageID, CurrentStorageID);
        }

        /// <summary>
        /// Runs request ReqType on all selected devices and returns the last device's result code,
        /// or -10000 when the pre-check fails. RunOnce decides whether this call owns the progress
        /// dialog and whether the final device is treated as last, which lets a connection stay
        /// open between devices. Returns 0 without running anything when no device is selected.
        /// </summary>
        public static int ExecuteRequest(int ReqType, bool RunOnce)
        {
            int iRes = 0;
            double MaxProgress;
            int i;

            int iProtocol, iCommChan, iStorage;

            // Starts true, so the save and check block always runs; the per-request Check routines
            // below can turn it false.
            bool bCheckState = true;
            bool bLastDevice = false;

            cSetting.SESSION Session = new cSetting.SESSION();
            byte b = 0;
            byte StorageType;
            byte ConnectResult;
            string sRes = "";

            cGroup.SELECTED_DEVICE SelectedDevice;
            RESULT Result;

            string sUserName = "";
            string sUserPass = "";
            uint uTimeOut = 100;

            // Both counters are static and shared with ExecuteDeviceRequest and the progress code,
            // so they are reset for every run.
            RequestCount = 0; CheckCount = 0;

            // The selection count is taken for the active device's module and version. When no
            // device is active, it falls back to the active module and version indexes, which are
            // bounds-checked against DeviceDllList first.
            if (cGroup.ActiveModule.ObjectIndex >= 0 && cGroup.ActiveModule.DeviceIndex >= 0)
            {
                CheckCount = cGroup.GetSelectedDeviceCount(cGroup.Network.Objects[cGroup.ActiveModule.ObjectIndex].Devices[cGroup.ActiveModule.DeviceIndex].ModuleDesc, cGroup.Network.Objects[cGroup.ActiveModule.ObjectIndex].Devices[cGroup.ActiveModule.DeviceIndex].VersionDesc);

            }
            else if (cGroup.ActiveModule.ModuleIdx >= 0 && cGroup.ActiveModule.ModuleIdx < cSetting.DeviceDllList.Length && cGroup.ActiveModule.VersionIdx >= 0 && cGroup.ActiveModule.VersionIdx < cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].Device.Length)
            {
                CheckCount = cGroup.GetSelectedDeviceCount(cGroup.ActiveModule.ModuleName, cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].Device[cGroup.ActiveModule.VersionIdx].Desc);
            }

            if (CheckCount == 0)
            {
                if (MasterWorkShowErrors) MessageBox.Show(cConst.NO_CHECK_DEVICE, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return 0;
            }

            // Publishes the request as shared state. ProcessCallBack and the error dialogs read
            // it, and setting it to 0 cancels the run.
            RequestType = ReqType;

            StorageType = GetStorageTypeFromRequest(ReqType);

            // Each Save…ToFile call here stores data under the current DeviceDesc key. The
            // matching Load…FromFile call after the run reads data back for the active device.
            if (bCheckState)
            {
                if (ReqType == 7 || ReqType == 8 || ReqType == 9)
                {
                    SaveInfoToFile(DeviceDesc.UniqueKey);
                }

                if (ReqType == 10) SaveCommandToFile(DeviceDesc.UniqueKey);

                if (ReqType == 11 || ReqType == 12 || ReqType == 13 || ReqType == 14 || ReqType == 15)
                {
                    // Configuration requests 11 to 15 need at least one parameter with State 1.
                    // This error dialog is shown even when MasterWorkShowErrors is off.
                    if (GetSelectedParamsCount() == 0)
                    {
                        MessageBox.Show(cConst.INCOR_PARAMS_COUNT_CAP, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        return -10000;
                    }
                    SaveConfigToFile(0, DeviceDesc.UniqueKey);
                }

                if (ReqType == 16 || ReqType == 17 || ReqType == 18) SaveStateToFile(0, DeviceDesc.UniqueKey);

                if (ReqType == 19 || ReqType == 20 || ReqType == 21 || ReqType == 22) SaveDataToFile(0, DeviceDesc.UniqueKey);

                if (ReqType == 23 || ReqType == 24 || ReqType == 25)
                {
                    SaveJournalToFile(DeviceDesc.UniqueKey);
                }

                // The switch assigns RequestCount itself only for requests 1 to 6. Requests 7 to
                // 25 run their Check routine, whose false result blocks the exchange. The exchange
                // runs only if RequestCount is above zero afterwards.
                switch (RequestType)
                {
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                        RequestCount = 1;
                        break;

                    case 5:
                    case 6:
                        RequestCount = 2;
                        break;

                    case 7:
                    case 8:
                    case 9:
                        bCheckState = CheckInformation(0, CheckCount);
                        break;

                    case 10:
                        bCheckState = CheckCommand(0, CheckCount);
                        break;

                    case 11:
                        bCheckState = CheckConfiguration(0, StorageType, 0, CheckCount);
                        break;

                    case 12:
                        bCheckState = CheckConfiguration(1, StorageType, 0, CheckCount);
                        break;

                    case 13:
                        // Requests 13 to 15 set StorageType to 1, so the loop below takes the
                        // storage path instead of the protocol and channel path.
                        StorageType = 1;
                        bCheckState = CheckConfiguration(0, StorageType, 0, CheckCount);
                        break;

                    case 14:
                    case 15:
                        StorageType = 1;
                        bCheckState = CheckConfiguration(1, StorageType, 0, CheckCount);
                        break;

                    case 16:
                        bCheckState = CheckState(0, StorageType, 0, CheckCount);
                        break;

                    case 17:
                        bCheckState = CheckState(0, StorageType, 0, CheckCount);
                        break;

                    case 18:
                        bCheckState = CheckState(1, StorageType, 0, CheckCount);
                        break;

                    case 19:
                        bCheckState = CheckData(1, 0, CheckCount);
                        break;

                    case 21:
                    case 22:
                        bCheckState = CheckDataSetting(1, 0, CheckCount) && CheckData(1, 0, CheckCount);
                        break;

                    case 20:
                        bCheckState = CheckDataSetting(1, 0, CheckCount);
                        break;

                    case 23:
                    case 24:
                    case 25:
                        bCheckState = CheckJournal(1, 0, CheckCount);
                        break;

                    default:
                        break;
                }
            }

            if (bCheckState && RequestCount > 0)
            {
                if (CheckCount > 0)
                {
                    // The progress range is one step per request per device; for example, 3
                    // selected devices with RequestCount 2 give a maximum of 6.
                    MaxProgress = (double)CheckCount * RequestCount;
                }
                else
                {
                    MaxProgress = (double)RequestCount;
                }

                if (RunOnce) CreateProgressDlg(MaxProgress, RequestCount);

                try
                {
                    // These hold the IDs actually loaded while the loop moves from device to
                    // device. They are passed back into ChangeActive… as the current IDs so that
                    // an unchanged library is not reloaded.
                    iProtocol = cGroup.ActiveModule.ProtocolID;
                    iCommChan = cGroup.ActiveModule.CommChanID;
                    iStorage = cGroup.ActiveModule.StorageID;

                    // The loop stops early once RequestType becomes 0, which an error dialog
                    // answered No or a cancel during the callback causes.
                    for (i = 0; i < CheckCount && RequestType != 0; i++)
                    {
                        SelectedDevice = cGroup.GetSelectedDevice(i);
                        if (SelectedDevice.Result)
                        {
                            // Only the final selected index counts as last, and only when RunOnce
                            // is set. A caller that runs devices through repeated calls keeps the
                            // connection open.
                            bLastDevice = (i == CheckCount - 1) && RunOnce;

                            // DeviceDesc is shared with the request routines, so it is refilled
                            // from the selected device before every request.
                            DeviceDesc.UniqueKey = cGroup.Network.Objects[SelectedDevice.ObjIdx].Devices[SelectedDevice.DevIdx].UniqueKey;
                            DeviceDesc.ObjectName = cGroup.Network.Objects[SelectedDevice.ObjIdx].Caption;
                            DeviceDesc.DeviceName = cGroup.Network.Objects[SelectedDevice.ObjIdx].Devices[SelectedDevice.DevIdx].Caption;
                            DeviceDesc.sObjAddress = cGroup.Network.Objects[SelectedDevice.ObjIdx].Address;
                            DeviceDesc.dObjAddress = cGroup.Network.Objects[SelectedDevice.ObjIdx].Address;

                            DeviceDesc.sAddress = cGroup.Network.Objects[SelectedDevice.ObjIdx].ComputerAddress;
                            DeviceDesc.dAddress = cGroup.Network.Objects[SelectedDevice.ObjIdx].Devices[SelectedDevice.DevIdx].Address;
                            DeviceDesc.Identifier = cGroup.Network.Objects[SelectedDevice.ObjIdx].Devices[SelectedDevice.DevIdx].Identifier;
                            DeviceDesc.SerialNumber = cGroup.Network.Objects[SelectedDevice.ObjIdx].Devices[SelectedDevice.DevIdx].SerialNumber;
                            DeviceDesc.VersionDesc = cGroup.Network.Objects[SelectedDevice.ObjIdx].Devices[SelectedDevice.DevIdx].VersionDesc;
                            DeviceDesc.SessionState = cGroup.Network.Objects[SelectedDevice.ObjIdx].Devices[SelectedDevice.DevIdx].SessionState;
                            DeviceDesc.State = cGroup.Network.Objects[SelectedDevice.ObjIdx].Devices[SelectedDevice.DevIdx].ExchangeState;
                            DeviceDesc.ErrorDescription = cGroup.Network.Objects[SelectedDevice.ObjIdx].Devices[SelectedDevice.DevIdx].ErrorDescription;

                            // Only a connect request (2) for a device without UseSessionParam
                            // takes its credentials from the global SessionParam. Every other case
                            // uses the device's own stored user, password and timeout. After a
                            // successful connect, ExecuteDeviceRequest copies SessionParam into
                            // such a device.
                            if (RequestType != 2 || cGroup.Network.Objects[SelectedDevice.ObjIdx].Devices[SelectedDevice.DevIdx].UseSessionParam)
                            {
                                sUserName = cGroup.Network.Objects[SelectedDevice.ObjIdx].Devices[SelectedDevice.DevIdx].UserName;
                                sUserPass = cGroup.Network.Objects[SelectedDevice.ObjIdx].Devices[SelectedDevice.DevIdx].UserPass;
                                uTimeOut = cGroup.Network.Objects[SelectedDevice.ObjIdx].Devices[SelectedDevice.DevIdx].SessionTimeOut;
                            }
                            else
                            {
                                sUserName = SessionParam.UserName;
                                sUserPass = SessionParam.UserPass;
                                uTimeOut = SessionParam.TimeOut;
                            }

                            Session.sNetAddress = DeviceDesc.sObjAddress;
                            Session.sAddress = DeviceDesc.sAddress;
                            Session.dNetAddress = DeviceDesc.dObjAddress;
                            Session.dAddress = DeviceDesc.dAddress;
                            // Each StringToBSTR here allocates unmanaged memory. The three strings
                            // are released with FreeBSTR at the end of this device's iteration,
                            // before the Session structure is reused.
                            Session.Identifier = Marshal.StringToBSTR(DeviceDesc.Identifier);

                            Session.UserType = User.Type;
                            Session.UserName = Marshal.StringToBSTR(sUserName);
                            Session.UserPass = Marshal.StringToBSTR(sUserPass);
                            Session.TimeOut = uTimeOut;

                            AddToProgressDlg(0, true);

                            iRes = 0;
                            ConnectResult = 0;
                            // StorageType 0 talks to the device through a protocol and a channel;
                            // StorageType 1 works through the storage library instead.
                            if (StorageType == 0)
                            {
                                int iP; int iC;

                                // The protocol comes from the device if it has one, otherwise from
                                // the active module.
                                if (cGroup.Network.Objects[SelectedDevice.ObjIdx].Devices[SelectedDevice.DevIdx].ProtocolID >= 0)
                                {
                                    iP = cGroup.Network.Objects[SelectedDevice.ObjIdx].Devices[SelectedDevice.DevIdx].ProtocolID;
                                }
                                else
                                {
                                    iP = cGroup.ActiveModule.ProtocolID;
                                }

                                // The channel is taken from the device, then the object, then the
                                // active module; for example, a device with CommChanID -1 under an
                                // object with CommChanID 3 uses channel 3.
                                if (cGroup.Network.Objects[SelectedDevice.ObjIdx].Devices[SelectedDevice.DevIdx].CommChanID >= 0)
                                {
                                    iC = cGroup.Network.Objects[SelectedDevice.ObjIdx].Devices[SelectedDevice.DevIdx].CommChanID;
                                }
                                else if (cGroup.Network.Objects[SelectedDevice.ObjIdx].CommChanID >= 0)
                                {
                                    iC = cGroup.Network.Objects[SelectedDevice.ObjIdx].CommChanID;
                                }
                                else
                                {
                                    iC = cGroup.ActiveModule.CommChanID;
                                }

                                Result = ChangeActiveProtocol(iP, iProtocol);
                                // On failure the tracked ID becomes -1, so the next device and
                                // LoadDefaultSetting treat the protocol as not loaded.
                                if (Result.Code == 0) { iProtocol = iP; } else { iProtocol = -1; }
                                // The channel is switched only after the protocol switch succeeds,
                                // because it depends on it.
                                if (Result.Code == 0)
                                {
                                    Result = ChangeActiveCommChan(iC, iCommChan);
                                    if (Result.Code == 0) { iCommChan = iC; } else { iCommChan = -1; }
                                }
                                iRes = Result.Code; sRes = Result.Description;

                                // SetProtocolAndCommChan runs only while the module's SettingSet
                                // flag is false. After the first success, later devices skip it.
                                if (iRes == 0 && !cGroup.ActiveModule.SettingSet)
                                {
                                    iRes = cSetting.SetProtocolAndCommChan(iProtocol, iCommChan, false);
                                    if (iRes == 0)
                                    {
                                        cGroup.ActiveModule.SettingSet = true;
                                    }
                                    else
                                    {
                                        sRes = cSetting.GetError(iRes);
                                    }
                                }

                                if (iRes == 0)
                                {
                                    // The index-4 connection is opened only if CheckConnection
                                    // does not report 1, so an open one is reused across devices.
                                    ConnectResult = cSetting.CheckConnection(4);
                                    if (ConnectResult != 1)
                                    {
                                        iRes = cSetting.SetConnection(0, 4, false, false, ParentControl.Handle);
                                    }

                                    if (iRes == 0)
                                    {
                                        iRes = cSetting.CommConnectToDevice(1, Session, ParentControl.Handle);
                                        if (iRes == 0)
                                        {
                                            // Remembers that this call opened the device link, so
                                            // it is released after the request.
                                            ConnectResult = 1;
                                        }
                                        else
                                        {
                                            sRes = cSetting.GetError(iRes);
                                        }
                                    }
                                    else
                                    {
                                        sRes = cSetting.GetError(iRes);
                                    }
                                }
                            }

                            if (StorageType == 1)
                            {
                                int iS;
                                // The storage is taken from the device, then the object, then the
                                // active module, the same order as the channel.
                                if (cGroup.Network.Objects[SelectedDevice.ObjIdx].Devices[SelectedDevice.DevIdx].StorageID >= 0)
                                {
                                    iS = cGroup.Network.Objects[SelectedDevice.ObjIdx].Devices[SelectedDevice.DevIdx].StorageID;
                                }
                                else if (cGroup.Network.Objects[SelectedDevice.ObjIdx].StorageID >= 0)
                                {
                                    iS = cGroup.Network.Objects[SelectedDevice.ObjIdx].StorageID;
                                }
                                else
                                {
                                    iS = cGroup.ActiveModule.StorageID;
                                }

                                Result = ChangeActiveStorage(iS, iStorage);
                                // As with the protocol, a failed switch stores -1 so nothing is
                                // considered loaded.
                                if (Result.Code == 0) { iStorage = iS; } else { iStorage = -1; }
                                iRes = Result.Code; sRes = Result.Description;
                                if (iRes == 0)
                                {
                                    b = cSetting.CheckConnection(5);
                                    if (b != 1)
                                    {
                                        iRes = cSetting.SetConnection(0, 5, false, false, ParentControl.Handle);
                                    }

                                    if (iRes != 0)
                                    {
                                        sRes = cSetting.GetError(iRes);
                                    }
                                }
                            }

                            if (iRes == 0)
                            {
                                iRes = ExecuteDeviceRequest(RequestType, Session, SelectedDevice.ObjIdx, SelectedDevice.DevIdx, bLastDevice, true);

                                // The device link opened above stays open between devices and is
                                // released only after the last device or after a cancel.
                                if (StorageType == 0)
                                {
                                    if (ConnectResult == 1 && (bLastDevice || RequestType == 0))
                                    {
                                        cSetting.CommConnectToDevice(0, Session, ParentControl.Handle);
                                    }
                                }
                            }
                            else
                            {
                                // A failure before the request is audited here, because
                                // ExecuteDeviceRequest, which audits its own outcome, was not
                                // called.
                                AddAuditEvent(iRes, sRes, ReqType);

                                // The dialog offers to continue only when more devices follow;
                                // answering No sets RequestType to 0 and ends the loop.
                                if (ShowExchangeErrorDlg(sRes, !bLastDevice) == DialogResult.No) RequestType = 0;

                                cGroup.SetExchangeState(SelectedDevice.ObjIdx, SelectedDevice.DevIdx, (byte)cGroup.EXCH_STATE.esError);
                                cGroup.SetErrorDescription(SelectedDevice.ObjIdx, SelectedDevice.DevIdx, sRes);
                            }

                            Marshal.FreeBSTR(Session.Identifier);
                            Marshal.FreeBSTR(Session.UserName);
                            Marshal.FreeBSTR(Session.UserPass);
                        }
                    }
                }
                finally
                {
                    // The dialog is closed in finally so it does not stay open if an exception
                    // leaves the loop.
                    if (RunOnce) CloseProgressDlg();
                }

                // The module defaults are put back using the IDs left loaded by the last device,
                // so only libraries that differ are reloaded.
                LoadDefaultSetting(iProtocol, iCommChan, iStorage);
            }

            // The loop overwrote DeviceDesc. It is rebuilt from the active device so the data
            // loaded from file below belongs to that device.
            if (cGroup.ActiveModule.ObjectIndex >= 0 && cGroup.ActiveModule.DeviceIndex >= 0)
            {
                DeviceDesc.UniqueKey = cGroup.Network.Objects[cGroup.ActiveModule.ObjectIndex].Devices[cGroup.ActiveModule.DeviceIndex].UniqueKey;
                DeviceDesc.ObjectName = cGroup.Network.Objects[cGroup.ActiveModule.ObjectIndex].Caption;
                DeviceDesc.DeviceName = cGroup.Network.Objects[cGroup.ActiveModule.ObjectIndex].Devices[cGroup.ActiveModule.DeviceIndex].Caption;
                DeviceDesc.sObjAddress = cGroup.Network.Objects[cGroup.ActiveModule.ObjectIndex].Address;
                DeviceDesc.dObjAddress = cGroup.Network.Objects[cGroup.ActiveModule.ObjectIndex].Address;

                DeviceDesc.sAddress = cGroup.Network.Objects[cGroup.ActiveModule.ObjectIndex].ComputerAddress;
                DeviceDesc.dAddress = cGroup.Network.Objects[cGroup.ActiveModule.ObjectIndex].Devices[cGroup.ActiveModule.DeviceIndex].Address;
                DeviceDesc.Identifier = cGroup.Network.Objects[cGroup.ActiveModule.ObjectIndex].Devices[cGroup.ActiveModule.DeviceIndex].Identifier;
                DeviceDesc.SerialNumber = cGroup.Network.Objects[cGroup.ActiveModule.ObjectIndex].Devices[cGroup.ActiveModule.DeviceIndex].SerialNumber;
                DeviceDesc.VersionDesc = cGroup.Network.Objects[cGroup.ActiveModule.ObjectIndex].Devices[cGroup.ActiveModule.DeviceIndex].VersionDesc;
                DeviceDesc.SessionState = cGroup.Network.Objects[cGroup.ActiveModule.ObjectIndex].Devices[cGroup.ActiveModule.DeviceIndex].SessionState;
                DeviceDesc.State = cGroup.Network.Objects[cGroup.ActiveModule.ObjectIndex].Devices[cGroup.ActiveModule.DeviceIndex].ExchangeState;
                DeviceDesc.ErrorDescription = cGroup.Network.Objects[cGroup.ActiveModule.ObjectIndex].Devices[cGroup.ActiveModule.DeviceIndex].ErrorDescription;

                switch (ReqType)
                {
                    case 4:
                    case 5:
                    case 6:
                        LoadDateTimeFromFile(DeviceDesc.UniqueKey);
                        break;

                    case 7:
                    case 8:
                    case 9:
                        LoadInfoFromFile(DeviceDesc.UniqueKey);
                        break;

                    case 10:
                        LoadCommandFromFile(DeviceDesc.UniqueKey);
                        break;

                    case 11:
                    case 12:
                    case 13:
                    case 14:
                    case 15:
                        LoadConfigFromFile(0, DeviceDesc.UniqueKey);
                        break;

                    case 16:
                    case 17:
                    case 18:
                        LoadStateFromFile(0, DeviceDesc.UniqueKey);
                        break;

                    case 19:
                    case 20:
                    case 21:
                    case 22:
                        LoadDataFromFile(0, DeviceDesc.UniqueKey);
                        break;

                    case 23:
                    case 24:
                    case 25:
                        LoadJournalFromFile(DeviceDesc.UniqueKey);
                        break;


                    default:
                        break;
                }
            }

            // A failed pre-check overrides the result with -10000, even when no request was sent.
            if (!bCheckState) iRes = -10000;

            return iRes;
        }

        /// <summary>
        /// Counts parameters with State 1 across every group of the loaded configuration; returns 0
        /// when there are no groups or parameters.
        /// </summary>
        private static int GetSelectedParamsCount()
        {
            int iRes = 0;

            for (int i = 0; i < cMain.Config.Group.Length; i++)
            {
                for (int j = 0; j < cMain.Config.Group[i].Parameter.Length; j++)
                {
                    if (cMain.Config.Group[i].Parameter[j].State == 1)
                    {
                        iRes++;
                    }
                }
            }

            return iRes;
        }

        /// <summary>
        /// Runs one request on device ObjIdx/DevIdx with the prepared Session and returns 0 on
        /// success or a library error code. It then updates the device's exchange state, session
        /// state and error text and writes an audit event. LastDevice and ShowError decide whether
        /// error dialogs appear and whether they offer to continue.
        /// </summary>
        public static int ExecuteDeviceRequest(int ReqType, cSetting.SESSION Session, int ObjIdx, int DevIdx, bool LastDevice, bool ShowError)
        {
            int i, j;
            int iRes = 0;
            byte StorageType;
            string Description = "";
            int DeviceDllID = -1;
            string s = "";

            // Sets the shared request number again, because this method can be called outside
            // ExecuteRequest and calls itself during the session reopen.
            RequestType = ReqType;

            AddToProgressDlg(0, false);

            StorageType = GetStorageTypeFromRequest(ReqType);
            // For storage requests the storage device library is switched with argument 0 here and
            // back with argument 1 at the end of the method.
            if (StorageType == 1)
            {
                cSetting.SetStorageDeviceDll(0);
            }

            // A request is sent only when the device has an open session, when it is request 1 or
            // 2, or when StorageType is nonzero; otherwise the else branch reports the session
            // error.
            if (DeviceDesc.SessionState > 0 || ReqType == 2 || ReqType == 1 || StorageType == 1 || StorageType == 2)
            {
                cGroup.SetExchangeState(ObjIdx, DevIdx, (byte)cGroup.EXCH_STATE.esInProgress);
                cGroup.SetErrorDescription(ObjIdx, DevIdx, "");

                // Lets the UI show the in-progress state before the request blocks.
                Application.DoEvents();

                // Finds the device's library ID by matching the module path, or the module name
                // when ExchangeMode is not 0, against the device's ModuleDesc, then matching the
                // version text. The search stops at the first matching module even if no version
                // matches, leaving DeviceDllID at -1.
                for (i = 0; i < cSetting.DeviceDllList.Length; i++)
                {
                    if (cGroup.ExchangeMode == 0)
                    {
                        s = cSetting.DeviceDllList[i].ModulePath;
                    }
                    else
                    {
                        s = cSetting.DeviceDllList[i].ModuleName;
                    }

                    if (s == cGroup.Network.Objects[ObjIdx].Devices[DevIdx].ModuleDesc)
                    {
                        for (j = 0; j < cSetting.DeviceDllList[i].Device.Length; j++)
                        {
                            if (cSetting.DeviceDllList[i].Device[j].Desc == cGroup.Network.Objects[ObjIdx].Devices[DevIdx].VersionDesc)
                            {
                                DeviceDllID = cSetting.DeviceDllList[i].Device[j].ID;
                                break;
                            }
                        }

                        break;
                    }
                }

                switch (ReqType)
                {
                    case 1:
                        // A device whose VersionDesc equals this fixed underscore string goes to
                        // SearchEx, which takes no library ID.
                        if (cGroup.Network.Objects[ObjIdx].Devices[DevIdx].VersionDesc == "__________")
                        {
                            iRes = SearchEx(Session);
                        }
                        else
                        {
                            iRes = Search(Session, DeviceDllID);
                        }
                        break;

                    case 2:
                        if (cGroup.Network.Objects[ObjIdx].Devices[DevIdx].VersionDesc == "__________")
                        {
                            iRes = ConnectEx(Session);
                        }
                        else if (cSetting.CheckFunction(2, 0, "ConnectEx") == 0)
                        {
                            iRes = ConnectEx(Session);
                        }
                        else
                        {
                            iRes = Connect(Session, DeviceDllID);
                        }
                        break;

                    case 3:
                        iRes = Disconnect(Session, DeviceDllID);
                        break;

                    case 4:
                        iRes = GetDateTime(Session, DeviceDllID);
                        break;

                    case 5:
                        iRes = SetDateTime(Session, DeviceDllID);
                        // After setting or correcting the clock, the time is read back only if the
                        // write succeeded; the read result then becomes the return code.
                        if (iRes == 0)
                        {
                            iRes = GetDateTime(Session, DeviceDllID);
                        }
                        break;

                    case 6:
                        iRes = CorrectionTime(Session, DeviceDllID);
                        if (iRes == 0)
                        {
                            iRes = GetDateTime(Session, DeviceDllID);
                        }
                        break;

                    case 27:
                        iRes = ExecuteInformation(Session, 2, DeviceDllID, StorageType);
                        break;

                    case 7:
                    case 8:
                        iRes = ExecuteInformation(Session, 0, DeviceDllID, StorageType);
                        break;

                    case 9:
                        iRes = ExecuteInformation(Session, 1, DeviceDllID, StorageType);
                        break;

                    case 10:
                        iRes = ExecuteCommand(Session, DeviceDllID);
                        break;

                    case 11:
                    case 13:
                        iRes = ExecuteConfiguration(Session, 0, DeviceDllID, StorageType);
                        break;

                    case 12:
                    case 14:
                        iRes = ExecuteConfiguration(Session, 1, DeviceDllID, StorageType);
                        break;

                    case 15:
                        // Request 15 passes storage type 2 to ExecuteConfiguration directly rather
                        // than the computed StorageType.
                        iRes = ExecuteConfiguration(Session, 1, DeviceDllID, 2);
                        break;

                    case 16:
                    case 17:
                        iRes = ExecuteState(Session, 0, DeviceDllID, StorageType);
                        break;

                    case 18:
                        iRes = ExecuteState(Session, 1, DeviceDllID, StorageType);
                        break;

                    case 19:
                        iRes = ExecuteData(Session, 0, DeviceDllID, StorageType);
                        break;

                    case 20:
                        iRes = ExecuteDataSetting(Session, 0, DeviceDllID, StorageType);
                        break;

                    case 21:
                        iRes = ExecuteDataSetting(Session, 0, DeviceDllID, StorageType);
                        // Requests 21 and 22 read data only after the data settings request
                        // succeeds.
                        if (iRes == 0)
                        {
                            iRes = ExecuteData(Session, 0, DeviceDllID, StorageType);
                        }
                        break;

                    case 22:
                        iRes = ExecuteDataSetting(Session, 1, DeviceDllID, StorageType);
                        if (iRes == 0)
                        {
                            iRes = ExecuteData(Session, 1, DeviceDllID, StorageType);
                        }
                        break;

                    case 23:
                    case 24:
                        iRes = ExecuteJournal(Session, 0, DeviceDllID, StorageType);
                        break;

                    case 25:
                        iRes = ExecuteJournal(Session, 1, DeviceDllID, StorageType);
                        break;

                    default:
                        break;
                }

                // A RequestType of 0 here means the run was cancelled while the request executed.
                if (RequestType != 0)
                {
                    if (iRes == 0)
                    {
                        Description = cConst.REQ_OK_CAP;

                        cGroup.SetExchangeState(ObjIdx, DevIdx, (byte)cGroup.EXCH_STATE.esOk);

                        // Search and connect both store the serial number and version that the
                        // request left in DeviceDesc.
                        if (ReqType == 1)
                        {
                            cGroup.SetSerialNumber(ObjIdx, DevIdx, DeviceDesc.SerialNumber);
                            cGroup.SetVersionDesc(ObjIdx, DevIdx, DeviceDesc.VersionDesc);
                        }

                        if (ReqType == 2)
                        {
                            cGroup.SetSessionState(ObjIdx, DevIdx, 1);
                            cGroup.SetSerialNumber(ObjIdx, DevIdx, DeviceDesc.SerialNumber);
                            cGroup.SetVersionDesc(ObjIdx, DevIdx, DeviceDesc.VersionDesc);
                            // A device that does not keep its own session parameters takes the
                            // global ones it was connected with.
                            if (!cGroup.Network.Objects[ObjIdx].Devices[DevIdx].UseSessionParam)
                            {
                                cGroup.SetSessionUserName(ObjIdx, DevIdx, SessionParam.UserName);
                                cGroup.SetSessionUserPass(ObjIdx, DevIdx, SessionParam.UserPass);
                                cGroup.SetSessionTimeOut(ObjIdx, DevIdx, SessionParam.TimeOut);
                            }
                        }

                        if (ReqType == 3)
                        {
                            cGroup.SetSessionState(ObjIdx, DevIdx, 0);
                        }
                    }
                    else
                    {
                        Description = cSetting.GetError(iRes);

                        // A failed search clears the session and sets exchange state none rather
                        // than error. It shows a dialog only when exactly one device is selected
                        // and this is the last one.
                        if (ReqType == 1)
                        {
                            cGroup.SetSerialNumber(ObjIdx, DevIdx, DeviceDesc.SerialNumber);
                            cGroup.SetVersionDesc(ObjIdx, DevIdx, DeviceDesc.VersionDesc);
                            cGroup.SetSessionState(ObjIdx, DevIdx, 0);
                            cGroup.SetExchangeState(ObjIdx, DevIdx, (byte)cGroup.EXCH_STATE.esNone);
                            if (CheckCount == 1)
                            {
                                if (LastDevice)
                                {
                                    if (ShowError) ShowExchangeErrorDlg(Description, false);
                                }
                            }
                        }
                        else
                        {
                            if (ReqType == 2)
                            {
                                cGroup.SetSerialNumber(ObjIdx, DevIdx, DeviceDesc.SerialNumber);
                                cGroup.SetVersionDesc(ObjIdx, DevIdx, DeviceDesc.VersionDesc);
                                cGroup.SetSessionState(ObjIdx, DevIdx, 0);
                            }

                            if (ReqType == 3)
                            {
                                cGroup.SetSessionState(ObjIdx, DevIdx, 0);
                            }


                            cGroup.SetExchangeState(ObjIdx, DevIdx, (byte)cGroup.EXCH_STATE.esError);

                            // When MasterWork is on and the error text equals this fixed message,
                            // the session is reopened once with a connect request (2). The
                            // original request is retried only if the reconnect succeeded and
                            // nothing was cancelled. Returning here skips this call's own audit
                            // entry and storage switch-back; the retried call records its own.
                            if (MasterWork && !bSessionReopenActive && Description == "Не открыт сеанс связи")
                            {
                                bSessionReopenActive = true;
                                try
                                {
                                    int Reopened = cMain.ExecuteDeviceRequest(2, Session, ObjIdx, DevIdx, LastDevice, ShowError);
                                    // The nested connect set RequestType to 2, so it is set back
                                    // to ReqType unless the reconnect cancelled the run.
                                    if (RequestType != 0) RequestType = ReqType;
                                    if (Reopened == 0 && RequestType != 0)
                                        return cMain.ExecuteDeviceRequest(ReqType, Session, ObjIdx, DevIdx, LastDevice, ShowError);
                                }
                                finally
                                {
                                    // The flag is cleared in finally so a later error can trigger
                                    // a reopen again, even if the retry throws.
                                    bSessionReopenActive = false;
                                }
                            }

                            // Answering No in the dialog sets RequestType to 0, which ends
                            // ExecuteRequest's device loop.
                            if (ShowError && MasterWorkShowErrors && ShowExchangeErrorDlg(Description, !LastDevice) == DialogResult.No) RequestType = 0;
                        }
                    }

                    cGroup.SetErrorDescription(ObjIdx, DevIdx, Description);
                }
                else
                {
                    // A cancelled request keeps the device's previous session state and marks the
                    // exchange as OK with the cancel caption.
                    Description = cConst.REQ_CANCEL_CAP;

                    cGroup.SetSessionState(ObjIdx, DevIdx, DeviceDesc.SessionState);
                    cGroup.SetExchangeState(ObjIdx, DevIdx, (byte)cGroup.EXCH_STATE.esOk);
                    cGroup.SetErrorDescription(ObjIdx, DevIdx, Description);
                }
            }
            else
            {
                // With no open session, iRes is 1. The progress dialog is advanced by the device's
                // full RequestCount so the bar stays in step with the skipped work.
                iRes = 1; Description = cConst.SESSION_ERR_CAP;

                AddToProgressDlg(RequestCount, false);

                if (ShowError && ShowExchangeErrorDlg(Description, !LastDevice) == DialogResult.No) RequestType = 0;

                cGroup.SetExchangeState(ObjIdx, DevIdx, (byte)cGroup.EXCH_STATE.esError);
                cGroup.SetErrorDescription(ObjIdx, DevIdx, Description);
            }

            AddAuditEvent(iRes, Description, ReqType);

            if (StorageType == 1)
            {
                cSetting.SetStorageDeviceDll(1);
            }

            return iRes;
        }

        /// <summary>
        /// Returns 1 for requests 8, 9, 13, 14, 15, 17, 18, 21, 22, 24 and 25, which go through the
        /// storage library, and 0 for every other request number.
        /// </summary>
        private static byte GetStorageTypeFromRequest(int ReqType)
        {
            byte b;

            switch (ReqType)
            {
                case 8:
                case 9:
                case 13:
                case 14:
                case 15:
                case 17:
                case 18:
                case 21:
                case 22:
                case 24:
                case 25:
                    b = 1;
                    break;

                default:
                    b = 0;
                    break;
            }

            return b;
        }

        /// <summary>
        /// Progress callback that returns 0 when the run has been cancelled (RequestType 0) and 1
        /// otherwise. RequestType is checked again after DoEvents, because UI events handled there
        /// can cancel the run.
        /// </summary>
        public static byte ProcessCallBack(UInt32 ExecuteCount)
        {
            if (RequestType == 0) return 0;

            Application.DoEvents();

            if (RequestType == 0) return 0;

            // Journal requests pass 0. Data requests 19, 21 and 22 pass a percentage of the time
            // range: with DataIntervalSecondCount 3600, ExecuteCount 2 and DataAllSecondCount
            // 86400, that is 3600 * 2 * 100 / 86400 = 8.33. All other requests pass the raw count.
            if (RequestType == 23 || RequestType == 24 || RequestType == 25)
            {
                AddToProgressDlg(0, false);
            }
            else if (RequestType == 19 || RequestType == 21 || RequestType == 22)
            {
                AddToProgressDlg((double)DataIntervalSecondCount * (double)ExecuteCount * 100 / DataAllSecondCount, false);
            }
            else
            {
                AddToProgressDlg(ExecuteCount, false);
            }

            return 1;
        }
    }
}
