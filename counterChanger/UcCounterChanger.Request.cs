/*
 * Runs counter requests against the devices the user has checked, in two layers.
 * ExecuteInterfaceAction maps an interface and action pair to a TRequestType. ExecuteRequest then
 * walks every selected device. For each one it loads and connects either the device protocol and
 * channel or the storage module, runs ExecuteDeviceRequest and records any failure on that device.
 * The shared field AdminTools.cMain.RequestType carries the running request: it is set at the
 * start, and setting it to RT_NOTHING stops the device loop. ExecuteInterfaceAction resets it
 * afterwards, and ChangeActiveStorage swaps the loaded storage library when consecutive devices
 * need different ones.
 */
using System;
using System.Windows.Forms;
using main;
using DevExpress.XtraGrid.Columns;
using static AdminTools.cMain;
using Result = AdminTools.cMain.RESULT;

namespace counterChanger
{
    /// <summary>
    /// Request codes stored as ints in AdminTools.cMain.RequestType; RT_NOTHING (0) means no
    /// request is running, and the rest number upward from 1 in declaration order.
    /// </summary>
    public enum TRequestType
    {
        RT_NOTHING = 0,
        RT_SET_ACTIVE_VALUES,
        RT_CURRENT_VALUES,
        RT_OLD_VALUES,
        RT_COUNTERS_NAME,
        RT_DEEP,
        RT_COUNTER_TYPE,
        RT_CURRENT_HOUR,
        RT_CURRENT_DAY,
        RT_CURRENT_MONTH,
        RT_CURRENT_TIME,
        RT_CURRENT_TYPE,
        RT_HOUR_TYPE,
        RT_CURRENT_TYPE_SET,
        RT_DAY_TYPE_SET,
        RT_MONTH_TYPE_SET,
        RT_MONTH_PARAM,
        RT_DAY_PARAM,
        RT_HOUR_PARAM,
        RT_DATA,
        RT_DATA_SETTING,
        RT_DEEP_TIME,
        RT_DEEP_PARAM,
        RT_ALARM,
        RT_FAULT,
        RT_EVENT
    }

    public partial class UcCounterChanger : UserControl
    {
        /// <summary>
        /// Where a request's data is read from: a live connection to the device itself, or the
        /// storage module selected through the network's storage IDs.
        /// </summary>
        private const byte STORAGE_TYPE_DEVICE = 0;
        private const byte STORAGE_TYPE_STORAGE = 1;

        /// <summary>
        /// Returns false only when access is denied or the interface/action pair is unknown; a
        /// request that runs but fails still returns true and only clears ExchangeStatusNoError.
        /// Interfaces 0 to 8 each map their action IDs to one request type.
        /// </summary>
        public static Boolean ExecuteInterfaceAction(int interfaceId, int pageId, int actionId)
        {
            int result = 0;
            Boolean mresult = true;

            // Reset before dispatch so the flag only reflects this call; ExecuteRequest and the
            // failure check below may clear it.
            ExchangeStatusNoError = true;

            // A request is already in progress (RequestType is not RT_NOTHING), so the call is
            // ignored and reported as handled.
            if (AdminTools.cMain.RequestType != (int)TRequestType.RT_NOTHING)
                return true;

            if (CheckActionAccess(interfaceId, pageId, actionId))
            {
                switch (interfaceId)
                {
                    case 0:
                        {
                            switch (actionId)
                            {
                                case 0:
                                    result = ExecuteRequest((int)TRequestType.RT_CURRENT_VALUES, true);
                                    break;
                                case 1:
                                    result = ExecuteRequest((int)TRequestType.RT_OLD_VALUES, true);
                                    break;
                                case 2:
                                    result = ExecuteRequest((int)TRequestType.RT_SET_ACTIVE_VALUES, true);
                                    break;
                                default:
                                    mresult = false;
                                    break;
                            }
                            break;
                        }
                    case 1:
                        {
                            switch (actionId)
                            {
                                case 0:
                                    result = ExecuteRequest((int)TRequestType.RT_COUNTERS_NAME, true);
                                    break;
                                case 1:
                                    result = ExecuteRequest((int)TRequestType.RT_COUNTER_TYPE, true);
                                    break;
                                case 2:
                                    result = ExecuteRequest((int)TRequestType.RT_DEEP, true);
                                    break;
                                default:
                                    mresult = false;
                                    break;
                            }
                            break;
                        }
                    case 2:
                        {
                            switch (actionId)
                            {
                                case 0:
                                    result = ExecuteRequest((int)TRequestType.RT_CURRENT_HOUR, true);
                                    break;
                                case 1:
                                    result = ExecuteRequest((int)TRequestType.RT_CURRENT_DAY, true);
                                    break;
                                case 2:
                                    result = ExecuteRequest((int)TRequestType.RT_CURRENT_MONTH, true);
                                    break;
                                default:
                                    mresult = false;
                                    break;
                            }
                            break;
                        }
                    case 3:
                        {
                            switch (actionId)
                            {
                                case 0:
                                    result = ExecuteRequest((int)TRequestType.RT_CURRENT_TIME, true);
                                    break;
                                default:
                                    mresult = false;
                                    break;
                            }
                            break;
                        }
                    case 4:
                        {
                            switch (actionId)
                            {
                                case 0:
                                    result = ExecuteRequest((int)TRequestType.RT_CURRENT_TYPE, true);
                                    break;
                                case 1:
                                    result = ExecuteRequest((int)TRequestType.RT_HOUR_TYPE, true);
                                    break;
                                case 2:
                                    result = ExecuteRequest((int)TRequestType.RT_CURRENT_TYPE_SET, true);
                                    break;
                                case 3:
                                    result = ExecuteRequest((int)TRequestType.RT_DAY_TYPE_SET, true);
                                    break;
                                case 4:
                                    result = ExecuteRequest((int)TRequestType.RT_MONTH_TYPE_SET, true);
                                    break;
                                default:
                                    mresult = false;
                                    break;
                            }
                            break;
                        }
                    case 5:
                        {
                            switch (actionId)
                            {
                                case 0:
                                    result = ExecuteRequest((int)TRequestType.RT_MONTH_PARAM, true);
                                    break;
                                case 1:
                                    result = ExecuteRequest((int)TRequestType.RT_DAY_PARAM, true);
                                    break;
                                case 2:
                                    result = ExecuteRequest((int)TRequestType.RT_HOUR_PARAM, true);
                                    break;
                                case 3:
                                    // Action 3 is accepted (mresult stays true) but starts no
                                    // request.
                                    break;
                                default:
                                    mresult = false;
                                    break;
                            }
                            break;
                        }
                    case 6:
                        {
                            switch (actionId)
                            {
                                case 0:
                                    result = ExecuteRequest((int)TRequestType.RT_DATA, true);
                                    break;
                                case 1:
                                    result = ExecuteRequest((int)TRequestType.RT_DATA_SETTING, true);
                                    break;
                                case 2:
                                    result = ExecuteRequest((int)TRequestType.RT_DEEP_TIME, true);
                                    break;
                                case 3:
                                    result = ExecuteRequest((int)TRequestType.RT_DEEP_PARAM, true);
                                    break;
                                case 4:
                                    // Runs no exchange: copies the interval from the deep setting
                                    // only when the data execute type is ACTION_DEEP; result stays
                                    // 0.
                                    if (AdminTools.cMain.Data.ExecuteType == (byte)AdminTools.cMain.EACTION_TYPE.ACTION_DEEP)
                                        AdminTools.cMain.SetDataIntervalFromDeep();
                                    break;
                                default:
                                    mresult = false;
                                    break;
                            }
                            break;
                        }
                    case 7:
                        {
                            switch (actionId)
                            {
                                case 0:
                                    result = ExecuteRequest((int)TRequestType.RT_ALARM, true);
                                    break;
                                case 1:
                                    result = ExecuteRequest((int)TRequestType.RT_FAULT, true);
                                    break;
                                case 2:
                                    result = ExecuteRequest((int)TRequestType.RT_EVENT, true);
                                    break;
                                case 3:
                                    // Same pattern as the data case above, applied to the journal
                                    // interval.
                                    if (AdminTools.cMain.Journal.ExecuteType == (byte)AdminTools.cMain.EACTION_TYPE.ACTION_DEEP)
                                        AdminTools.cMain.SetJournalIntervalFromDeep();
                                    break;
                                default:
                                    mresult = false;
                                    break;
                            }
                            break;
                        }
                    case 8:
                        {
                            switch (actionId)
                            {
                                case 0:
                                    // Before reading values, the active device's version
                                    // description is set to the underscore placeholder and its
                                    // serial number is cleared; action 2 does the same before
                                    // RT_SET_ACTIVE_VALUES, while action 1 leaves them untouched.
                                    AdminTools.cGroup.SetVersionDesc(AdminTools.cGroup.ActiveModule.ObjectIndex, AdminTools.cGroup.ActiveModule.DeviceIndex, "__________");
                                    AdminTools.cGroup.SetSerialNumber(AdminTools.cGroup.ActiveModule.ObjectIndex, AdminTools.cGroup.ActiveModule.DeviceIndex, "");
                                    result = ExecuteRequest((int)TRequestType.RT_CURRENT_VALUES, true);
                                    break;
                                case 1:
                                    result = ExecuteRequest((int)TRequestType.RT_OLD_VALUES, true);
                                    break;
                                case 2:
                                    AdminTools.cGroup.SetVersionDesc(AdminTools.cGroup.ActiveModule.ObjectIndex, AdminTools.cGroup.ActiveModule.DeviceIndex, "__________");
                                    AdminTools.cGroup.SetSerialNumber(AdminTools.cGroup.ActiveModule.ObjectIndex, AdminTools.cGroup.ActiveModule.DeviceIndex, "");
                                    result = ExecuteRequest((int)TRequestType.RT_SET_ACTIVE_VALUES, true);
                                    break;
                                default:
                                    mresult = false;
                                    break;
                            }
                            break;
                        }
                    default:
                        mresult = false;
                        break;
                }
            }
            else
                mresult = false;

            // Always cleared here, including after a denied or unknown action, so the next call is
            // not blocked by the guard at the top.
            AdminTools.cMain.RequestType = (int)TRequestType.RT_NOTHING;

            // result holds the code from ExecuteRequest, which is the last device's result or
            // ERROR_INTERNAL from a failed pre-check.
            if (result != 0)
                ExchangeStatusNoError = false;

            return mresult;
        }

        /// <summary>
        /// Marks the first numDepth.Value parameters of group 0 as selected (State 1) and the rest
        /// as unselected; e.g. with numDepth 3 and five parameters the states become 1,1,1,0,0.
        /// </summary>
        private int SetSelectedParamsCount()
        {
            int result = 0;

            for (int i = 0; i < Config.Group[0].Parameter.Length; i++)
            {
                if (i < numDepth.Value)
                    Config.Group[0].Parameter[i].State = 1;
                else
                    Config.Group[0].Parameter[i].State = 0;
            }

            return result;
        }

        /// <summary>
        /// Counts parameters of group 0 whose State is exactly 1; ExecuteRequest rejects the type
        /// requests when this is 0.
        /// </summary>
        private static int GetSelectedParamsCount()
        {
            int result = 0;

            for (int i = 0; i < Config.Group[0].Parameter.Length; i++)
            {
                if (Config.Group[0].Parameter[i].State == 1)
                    result++;
            }

            return result;
        }

        /// <summary>
        /// Chooses the data source per request type: the listed types go to storage, and every
        /// other type, including RT_CURRENT_HOUR, RT_MONTH_PARAM and RT_ALARM, talks to the device.
        /// For example, RT_DAY_PARAM gives STORAGE_TYPE_STORAGE, while RT_MONTH_PARAM gives
        /// STORAGE_TYPE_DEVICE.
        /// </summary>
        private static byte GetStorageTypeFromRequest(int reqType)
        {
            byte result;

            switch (reqType)
            {
                case (int)TRequestType.RT_CURRENT_DAY:
                case (int)TRequestType.RT_CURRENT_MONTH:
                case (int)TRequestType.RT_CURRENT_TYPE_SET:
                case (int)TRequestType.RT_DAY_TYPE_SET:
                case (int)TRequestType.RT_MONTH_TYPE_SET:
                case (int)TRequestType.RT_DAY_PARAM:
                case (int)TRequestType.RT_HOUR_PARAM:
                case (int)TRequestType.RT_DEEP_TIME:
                case (int)TRequestType.RT_DEEP_PARAM:
                case (int)TRequestType.RT_FAULT:
                case (int)TRequestType.RT_EVENT:
                    result = STORAGE_TYPE_STORAGE;
                    break;
                default:
                    result = STORAGE_TYPE_DEVICE;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Makes newStorageId the loaded storage module. A negative new ID unloads the current one
        /// and returns ERROR_INTERNAL with STORAGE_DLL_NOT_SET. An unchanged ID does nothing and
        /// returns Code 0. A different ID with the same type description only reloads settings. A
        /// different description swaps the library. Only a failed library load or a negative new ID
        /// produce a nonzero Code.
        /// </summary>
        public static Result ChangeActiveStorage(int newStorageId, int currentStorageId)
        {
            string newStorageName;
            string currentStorageName;
            Result result;

            result = new Result();
            result.Code = 0;
            result.Description = "";

            // Equal IDs skip all work, so callers can pass the same ID for every device without
            // reloading.
            if (newStorageId >= 0)
            {
                if (newStorageId != currentStorageId)
                {
                    newStorageName = AdminTools.cGroup.GetTypeDesctiptionByID(AdminTools.cGroup.Network.Storage, newStorageId);
                    currentStorageName = AdminTools.cGroup.GetTypeDesctiptionByID(AdminTools.cGroup.Network.Storage, currentStorageId);

                    // Two IDs can share one type description; then the loaded library is kept and
                    // only its settings are reloaded from the network entry.
                    if (newStorageName != currentStorageName)
                    {
                        // A negative currentStorageId means nothing is loaded, so there is no
                        // connection to close or library to free.
                        if (currentStorageId >= 0)
                        {
                            byte con = AdminTools.cSetting.CheckConnection(AdminTools.cSetting.ST_STORAGE);
                            // The connection is closed before FreeDll so the library is not
                            // released while still connected.
                            if (con == AdminTools.cMain.CONNECTED)
                                AdminTools.cSetting.SetConnection(AdminTools.cSetting.CT_DISCONNECT, AdminTools.cSetting.ST_STORAGE, false, false, ParentControl.Handle);
                            AdminTools.cSetting.FreeDll(AdminTools.cSetting.ST_STORAGE, AdminTools.cSetting.MT_MAIN);
                        }

                        if (AdminTools.cSetting.LoadActiveDll(AdminTools.cSetting.ST_STORAGE, AdminTools.cMain.GetDllPathByName(AdminTools.cSetting.ST_STORAGE, AdminTools.cGroup.GetTypeDesctiptionByID(AdminTools.cGroup.Network.Storage, newStorageId)), false))
                        {
                            // SetDllSetting runs only when the network settings load; a settings
                            // load failure leaves Code at 0.
                            if (AdminTools.cMain.LoadDllSettingFromNetwork(AdminTools.cSetting.ST_STORAGE, AdminTools.cSetting.MT_MAIN, newStorageId))
                                AdminTools.cSetting.SetDllSetting(AdminTools.cSetting.ST_STORAGE, AdminTools.cSetting.MT_MAIN);
                        }
                        else
                        {
                            result.Code = (int)AdminTools.cMain.RESULT.ERROR_INTERNAL;
                            result.Description = AdminTools.cConst.STORAGE_DLL_LOAD_ERR_CAP;
                            // The failed load is freed as well, so the storage slot is left empty;
                            // the caller then marks its current storage ID as -1.
                            AdminTools.cSetting.FreeDll(AdminTools.cSetting.ST_STORAGE, AdminTools.cSetting.MT_MAIN);
                        }
                    }
                    else
                    {
                        if (AdminTools.cMain.LoadDllSettingFromNetwork(AdminTools.cSetting.ST_STORAGE, AdminTools.cSetting.MT_MAIN, newStorageId))
                            AdminTools.cSetting.SetDllSetting(AdminTools.cSetting.ST_STORAGE, AdminTools.cSetting.MT_MAIN);
                    }
                }
            }
            else
            {
                if (currentStorageId >= 0)
                {
                    byte con = AdminTools.cSetting.CheckConnection(AdminTools.cSetting.ST_STORAGE);
                    if (con == AdminTools.cMain.CONNECTED)
                        AdminTools.cSetting.SetConnection(AdminTools.cSetting.CT_DISCONNECT, AdminTools.cSetting.ST_STORAGE, false, false, ParentControl.Handle);
                    AdminTools.cSetting.FreeDll(AdminTools.cSetting.ST_STORAGE, AdminTools.cSetting.MT_MAIN);
                }

                result.Code = (int)AdminTools.cMain.RESULT.ERROR_INTERNAL;
                result.Description = AdminTools.cConst.STORAGE_DLL_NOT_SET;
            }

            return result;
        }

        /// <summary>
        /// Runs one request over every checked device and returns the last processed device's
        /// result, 0 when no device is checked, or ERROR_INTERNAL when a pre-check fails. runOnce
        /// controls the progress dialog and whether the final device is treated as last. The device
        /// and storage connection is kept open between devices and closed after the last one.
        /// </summary>
        public static int ExecuteRequest(int reqType, bool runOnce)
        {
            int result = 0;
            double count;
            int i, protId, commId, storageId, selProtId, selCommId, selStorageId;
            bool requestOk = true;
            Boolean lastDevice = false;
            AdminTools.cSetting.SESSION session = new AdminTools.cSetting.SESSION();
            byte con = 0;
            byte storageType;
            byte commHandle = 0;
            string errorDescription = "";
            AdminTools.cGroup.SELECTED_DEVICE selectedDevice;
            Result resultObj;
            string userName = "";
            string userPass = "";
            // Default used only until a device supplies its own or the session time-out.
            uint timeOut = 100;

            AdminTools.cMain.CheckCount = 0;
            // The number of checked devices is taken from the active network device's module and
            // version descriptions when one is active. Otherwise it uses the module and version
            // chosen in the DLL list, after bounds checks on both indexes.
            if (AdminTools.cGroup.ActiveModule.ObjectIndex >= 0 && AdminTools.cGroup.ActiveModule.DeviceIndex >= 0)
            {
                AdminTools.cMain.CheckCount = AdminTools.cGroup.GetSelectedDeviceCount(AdminTools.cGroup.Network.Objects[AdminTools.cGroup.ActiveModule.ObjectIndex].Devices[AdminTools.cGroup.ActiveModule.DeviceIndex].ModuleDesc,
                                                                                AdminTools.cGroup.Network.Objects[AdminTools.cGroup.ActiveModule.ObjectIndex].Devices[AdminTools.cGroup.ActiveModule.DeviceIndex].VersionDesc);
            }
            else
                if (AdminTools.cGroup.ActiveModule.ModuleIdx >= 0 && AdminTools.cGroup.ActiveModule.ModuleIdx < AdminTools.cSetting.DeviceDllList.Length && AdminTools.cGroup.ActiveModule.VersionIdx >= 0 && AdminTools.cGroup.ActiveModule.VersionIdx < AdminTools.cSetting.DeviceDllList[AdminTools.cGroup.ActiveModule.ModuleIdx].Device.Length)
                {
                    AdminTools.cMain.CheckCount = AdminTools.cGroup.GetSelectedDeviceCount(AdminTools.cGroup.ActiveModule.ModuleName, AdminTools.cSetting.DeviceDllList[AdminTools.cGroup.ActiveModule.ModuleIdx].Device[AdminTools.cGroup.ActiveModule.VersionIdx].Desc);
                }

            // Returns 0, not an error code, and leaves RequestType untouched because it has not
            // been set yet.
            if (AdminTools.cMain.CheckCount == 0)
            {
                MessageBox.Show(AdminTools.cConst.NO_CHECK_DEVICE, AdminTools.cConst.ERROR_CAPTION,
                    MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return 0;
            }

            // Set before any check, so even the early ERROR_INTERNAL return below leaves it set;
            // ExecuteInterfaceAction clears it afterwards.
            AdminTools.cMain.RequestType = reqType;

            storageType = GetStorageTypeFromRequest(reqType);

            if (requestOk)
            {
                // The type requests need at least one parameter marked State 1 (see
                // SetSelectedParamsCount).
                if (reqType == (int)TRequestType.RT_CURRENT_TYPE ||
                    reqType == (int)TRequestType.RT_HOUR_TYPE ||
                    reqType == (int)TRequestType.RT_CURRENT_TYPE_SET ||
                    reqType == (int)TRequestType.RT_DAY_TYPE_SET ||
                    reqType == (int)TRequestType.RT_MONTH_TYPE_SET)
                {
                    if (GetSelectedParamsCount() == 0)
                    {
                        MessageBox.Show(AdminTools.cConst.INCOR_PARAMS_COUNT_CAP, AdminTools.cConst.ERROR_CAPTION,
                            MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        return (int)AdminTools.cMain.RESULT.ERROR_INTERNAL;
                    }
                }
            }

            // Only these six types set RequestCount (requests per device); for every other type
            // RequestCount keeps whatever value it already holds, and the loop below runs only
            // when it is above 0.
            switch (AdminTools.cMain.RequestType)
            {
                case (int)TRequestType.RT_SET_ACTIVE_VALUES:
                case (int)TRequestType.RT_CURRENT_VALUES:
                case (int)TRequestType.RT_OLD_VALUES:
                case (int)TRequestType.RT_COUNTERS_NAME:
                    AdminTools.cMain.RequestCount = 1;
                    break;
                case (int)TRequestType.RT_DEEP:
                case (int)TRequestType.RT_COUNTER_TYPE:
                    AdminTools.cMain.RequestCount = 2;
                    break;
                default:
                    break;
            }

            if (requestOk)
            {
                // Per-type pre-checks over all CheckCount devices; a false result skips the device
                // loop and makes the method return ERROR_INTERNAL.
                switch (AdminTools.cMain.RequestType)
                {
                    case (int)TRequestType.RT_CURRENT_HOUR:
                    case (int)TRequestType.RT_CURRENT_DAY:
                    case (int)TRequestType.RT_CURRENT_MONTH:
                        requestOk = AdminTools.cMain.CheckInformation(0, AdminTools.cMain.CheckCount);
                        break;
                    case (int)TRequestType.RT_CURRENT_TIME:
                        requestOk = CheckCommand(0, AdminTools.cMain.CheckCount);
                        break;
                    case (int)TRequestType.RT_CURRENT_TYPE:
                        requestOk = CheckConfiguration(0, storageType, 0, AdminTools.cMain.CheckCount);
                        break;
                    case (int)TRequestType.RT_HOUR_TYPE:
                        requestOk = CheckConfiguration(1, storageType, 0, AdminTools.cMain.CheckCount);
                        break;
                    case (int)TRequestType.RT_CURRENT_TYPE_SET:
                        // Forces storage mode for the type-set requests before the configuration
                        // check, so that check and the loop use storage.
                        storageType = STORAGE_TYPE_STORAGE;
                        requestOk = AdminTools.cMain.CheckConfiguration((byte)0, storageType, 0, AdminTools.cMain.CheckCount);
                        break;
                    case (int)TRequestType.RT_DAY_TYPE_SET:
                    case (int)TRequestType.RT_MONTH_TYPE_SET:
                        storageType = STORAGE_TYPE_STORAGE;
                        requestOk = AdminTools.cMain.CheckConfiguration((byte)1, storageType, 0, AdminTools.cMain.CheckCount);
                        break;
                    case (int)TRequestType.RT_MONTH_PARAM:
                    case (int)TRequestType.RT_DAY_PARAM:
                        requestOk = AdminTools.cMain.CheckState((byte)0, storageType, 0, AdminTools.cMain.CheckCount);
                        break;
                    case (int)TRequestType.RT_HOUR_PARAM:
                        requestOk = AdminTools.cMain.CheckState((byte)1, storageType, 0, AdminTools.cMain.CheckCount);
                        break;
                    case (int)TRequestType.RT_DATA:
                        requestOk = AdminTools.cMain.CheckData((byte)1, 0, AdminTools.cMain.CheckCount);
                        break;
                    case (int)TRequestType.RT_DEEP_TIME:
                    case (int)TRequestType.RT_DEEP_PARAM:
                        requestOk = AdminTools.cMain.CheckDataSetting((byte)1, 0, AdminTools.cMain.CheckCount);
                        // Deep requests need both the data-setting check and the data check to
                        // pass, in that order.
                        if (requestOk)
                            requestOk = AdminTools.cMain.CheckData((byte)1, 0, AdminTools.cMain.CheckCount);
                        break;
                    case (int)TRequestType.RT_DATA_SETTING:
                        requestOk = AdminTools.cMain.CheckDataSetting((byte)1, 0, AdminTools.cMain.CheckCount);
                        break;
                    case (int)TRequestType.RT_ALARM:
                    case (int)TRequestType.RT_FAULT:
                    case (int)TRequestType.RT_EVENT:
                        requestOk = AdminTools.cMain.CheckJournal((byte)1, 0, AdminTools.cMain.CheckCount);
                        break;
                    default:
                        break;
                }
            }

            if (requestOk && AdminTools.cMain.RequestCount > 0)
            {
                // Progress total is devices times requests per device; e.g. three checked devices
                // with RT_DEEP (RequestCount 2) give 6 steps.
                if (AdminTools.cMain.CheckCount > 0)
                    count = (double)AdminTools.cMain.CheckCount * (double)AdminTools.cMain.RequestCount;
                else
                    count = AdminTools.cMain.RequestCount;

                if (runOnce)
                    CreateProgressDlg(count, AdminTools.cMain.RequestCount);

                // These hold the protocol, channel and storage currently loaded and are passed as
                // the current ID to the Change methods, so a library is only swapped when the next
                // device needs a different one. After a failed switch they become -1, and they are
                // finally given to LoadDefaultSetting.
                protId = AdminTools.cGroup.ActiveModule.ProtocolID;
                commId = AdminTools.cGroup.ActiveModule.CommChanID;
                storageId = AdminTools.cGroup.ActiveModule.StorageID;

                for (i = 0; i < AdminTools.cMain.CheckCount; i++)
                {
                    // Another step set RequestType to RT_NOTHING (e.g. the user declined to
                    // continue after an error), so the remaining devices are skipped.
                    if (AdminTools.cMain.RequestType == (int)TRequestType.RT_NOTHING)
                        break;
                    // i runs over the checked-device positions; entries whose Result is false are
                    // skipped without any exchange.
                    selectedDevice = AdminTools.cGroup.GetSelectedDevice(i);
                    if (selectedDevice.Result)
                    {
                        // lastDevice is true only for the final index and only when runOnce; it
                        // decides when the device connection is closed and how the error dialog is
                        // shown.
                        if (i == AdminTools.cMain.CheckCount - 1)
                            lastDevice = runOnce;
                        else
                            lastDevice = false;

                        // DeviceDesc is loaded with the current device for the exchange; source
                        // and destination object addresses both come from the object Address, and
                        // it is restored to the active device after the loop.
                        DeviceDesc.UniqueKey = AdminTools.cGroup.Network.Objects[selectedDevice.ObjIdx].Devices[selectedDevice.DevIdx].UniqueKey;
                        DeviceDesc.ObjectName = AdminTools.cGroup.Network.Objects[selectedDevice.ObjIdx].Caption;
                        DeviceDesc.DeviceName = AdminTools.cGroup.Network.Objects[selectedDevice.ObjIdx].Devices[selectedDevice.DevIdx].Caption;
                        DeviceDesc.SObjAddress = AdminTools.cGroup.Network.Objects[selectedDevice.ObjIdx].Address;
                        DeviceDesc.DObjAddress = AdminTools.cGroup.Network.Objects[selectedDevice.ObjIdx].Address;
                        DeviceDesc.SAddress = AdminTools.cGroup.Network.Objects[selectedDevice.ObjIdx].ComputerAddress;
                        DeviceDesc.DAddress = AdminTools.cGroup.Network.Objects[selectedDevice.ObjIdx].Devices[selectedDevice.DevIdx].Address;
                        DeviceDesc.Identifier = AdminTools.cGroup.Network.Objects[selectedDevice.ObjIdx].Devices[selectedDevice.DevIdx].Identifier;
                        DeviceDesc.SerialNumber = AdminTools.cGroup.Network.Objects[selectedDevice.ObjIdx].Devices[selectedDevice.DevIdx].SerialNumber;
                        DeviceDesc.VersionDesc = AdminTools.cGroup.Network.Objects[selectedDevice.ObjIdx].Devices[selectedDevice.DevIdx].VersionDesc;
                        DeviceDesc.SessionState = AdminTools.cGroup.Network.Objects[selectedDevice.ObjIdx].Devices[selectedDevice.DevIdx].SessionState;
                        DeviceDesc.State = AdminTools.cGroup.Network.Objects[selectedDevice.ObjIdx].Devices[selectedDevice.DevIdx].ExchangeState;
                        DeviceDesc.ErrorDescription = AdminTools.cGroup.Network.Objects[selectedDevice.ObjIdx].Devices[selectedDevice.DevIdx].ErrorDescription;

                        // The device's own user name, password and time-out are used for every
                        // request except RT_CURRENT_VALUES, where they are used only if the device
                        // sets UseSessionParam; otherwise the shared session values are taken.
                        if (AdminTools.cMain.RequestType != (int)TRequestType.RT_CURRENT_VALUES || AdminTools.cGroup.Network.Objects[selectedDevice.ObjIdx].Devices[selectedDevice.DevIdx].UseSessionParam)
                        {
                            userName = AdminTools.cGroup.Network.Objects[selectedDevice.ObjIdx].Devices[selectedDevice.DevIdx].UserName;
                            userPass = AdminTools.cGroup.Network.Objects[selectedDevice.ObjIdx].Devices[selectedDevice.DevIdx].UserPass;
                            timeOut = AdminTools.cGroup.Network.Objects[selectedDevice.ObjIdx].Devices[selectedDevice.DevIdx].SessionTimeOut;
                        }
                        else
                        {
                            userName = AdminTools.cMain.SessionParam.UserName;
                            userPass = AdminTools.cMain.SessionParam.UserPass;
                            timeOut = AdminTools.cMain.SessionParam.TimeOut;
                            userName = SesUserName;
                            userPass = SesUserPass;
                            timeOut = SesTimeout;
                        }

                        session.sNetAddress = DeviceDesc.SObjAddress;
                        session.sAddress = DeviceDesc.SAddress;
                        session.dNetAddress = DeviceDesc.DObjAddress;
                        session.dAddress = DeviceDesc.DAddress;
                        // These three strings are allocated as unmanaged BSTRs for the session
                        // structure and are released with FreeBSTR at the end of each device
                        // iteration; nothing in between returns or breaks.
                        session.Identifier = System.Runtime.InteropServices.Marshal.StringToBSTR(DeviceDesc.Identifier);
                        session.UserType = AdminTools.cMain.User.Type;
                        session.UserName = System.Runtime.InteropServices.Marshal.StringToBSTR(userName);
                        session.UserPass = System.Runtime.InteropServices.Marshal.StringToBSTR(userPass);
                        session.TimeOut = timeOut;

                        // Adds a progress entry before any connection work starts for this device.
                        AddToProgressDlg(0, true);

                        Session = session;

                        result = 0;
                        commHandle = 0;

                        // Device path: the protocol is the device's own if set (>= 0), else the
                        // active module's; the channel falls back device, then object, then
                        // module. For example, a device with CommChanID -1 under an object with
                        // CommChanID 2 uses channel 2.
                        if (storageType == STORAGE_TYPE_DEVICE)
                        {
                            if (AdminTools.cGroup.Network.Objects[selectedDevice.ObjIdx].Devices[selectedDevice.DevIdx].ProtocolID >= 0)
                                selProtId = AdminTools.cGroup.Network.Objects[selectedDevice.ObjIdx].Devices[selectedDevice.DevIdx].ProtocolID;
                            else
                                selProtId = AdminTools.cGroup.ActiveModule.ProtocolID;

                            if (AdminTools.cGroup.Network.Objects[selectedDevice.ObjIdx].Devices[selectedDevice.DevIdx].CommChanID >= 0)
                                selCommId = AdminTools.cGroup.Network.Objects[selectedDevice.ObjIdx].Devices[selectedDevice.DevIdx].CommChanID;
                            else if (AdminTools.cGroup.Network.Objects[selectedDevice.ObjIdx].CommChanID >= 0)
                                selCommId = AdminTools.cGroup.Network.Objects[selectedDevice.ObjIdx].CommChanID;
                            else
                                selCommId = AdminTools.cGroup.ActiveModule.CommChanID;

                            resultObj = ChangeActiveProtocol(selProtId, protId);
                            if (resultObj.Code == 0)
                                protId = selProtId;
                            else
                                protId = -1;

                            // The channel is switched only when the protocol switch succeeded;
                            // otherwise the protocol error is reported and the channel stays as it
                            // was.
                            if (resultObj.Code == 0)
                            {
                                resultObj = ChangeActiveCommChan(selCommId, commId);
                                if (resultObj.Code == 0)
                                    commId = selCommId;
                                else
                                    commId = -1;
                            }

                            result = resultObj.Code;
                            errorDescription = resultObj.Description;

                            // Protocol and channel are applied to the library only while
                            // ActiveModule.SettingSet is false; after success the flag skips this
                            // step for later devices.
                            if (result == 0 && !AdminTools.cGroup.ActiveModule.SettingSet)
                            {
                                result = AdminTools.cSetting.SetProtocolAndCommChan(protId, commId, false);
                                if (result == 0)
                                    AdminTools.cGroup.ActiveModule.SettingSet = true;
                                else
                                    errorDescription = AdminTools.cSetting.GetError(result);
                            }

                            if (result == 0)
                            {
                                // Connects the device layer only if it is not already connected;
                                // an existing connection is reused.
                                con = AdminTools.cSetting.CheckConnection(AdminTools.cSetting.ST_DEVICE);
                                if (con != AdminTools.cMain.CONNECTED)
                                    result = AdminTools.cSetting.SetConnection(AdminTools.cSetting.CT_CONNECT, AdminTools.cSetting.ST_DEVICE, false, false, ParentControl.Handle);

                                if (result == 0)
                                {
                                    // Mode 1 opens the session to this device; commHandle = 1
                                    // records that it is open, so it is closed with mode 0 after
                                    // the request.
                                    result = AdminTools.cSetting.CommConnectToDevice(1, session, ParentControl.Handle);
                                    if (result == 0)
                                        commHandle = 1;
                                    else
                                        errorDescription = AdminTools.cSetting.GetError(result);
                                }
                                else
                                {
                                    errorDescription = AdminTools.cSetting.GetError(result);
                                    ExchangeStatusNoError = false;
                                }
                            }
                        }

                        // Storage path: the storage ID falls back device, then object, then active
                        // module, the same way as the channel above.
                        if (storageType == STORAGE_TYPE_STORAGE)
                        {
                            if (AdminTools.cGroup.Network.Objects[selectedDevice.ObjIdx].Devices[selectedDevice.DevIdx].StorageID >= 0)
                                selStorageId = AdminTools.cGroup.Network.Objects[selectedDevice.ObjIdx].Devices[selectedDevice.DevIdx].StorageID;
                            else
                                if (AdminTools.cGroup.Network.Objects[selectedDevice.ObjIdx].StorageID >= 0)
                                    selStorageId = AdminTools.cGroup.Network.Objects[selectedDevice.ObjIdx].StorageID;
                                else
                                    selStorageId = AdminTools.cGroup.ActiveModule.StorageID;

                            resultObj = ChangeActiveStorage(selStorageId, storageId);
                            if (resultObj.Code == 0)
                                storageId = selStorageId;
                            else
                                storageId = -1;

                            result = resultObj.Code;
                            errorDescription = resultObj.Description;

                            if (result == 0)
                            {
                                con = AdminTools.cSetting.CheckConnection(AdminTools.cSetting.ST_STORAGE);
                                if (con != AdminTools.cMain.CONNECTED)
                                    result = AdminTools.cSetting.SetConnection(AdminTools.cSetting.CT_CONNECT, AdminTools.cSetting.ST_STORAGE, false, false, ParentControl.Handle);

                                // On a storage connection failure result carries the code and its
                                // text replaces the description returned by ChangeActiveStorage.
                                if (result != 0)
                                    errorDescription = AdminTools.cSetting.GetError(result);
                            }
                        }

                        if (result == 0)
                        {
                            result = ExecuteDeviceRequest(AdminTools.cMain.RequestType, session, selectedDevice.ObjIdx, selectedDevice.DevIdx, lastDevice, true);
                            // The device session is closed only after the last device or after an
                            // abort; between devices it stays open.
                            if (storageType == STORAGE_TYPE_DEVICE && commHandle == 1 && (lastDevice || AdminTools.cMain.RequestType == (int)TRequestType.RT_NOTHING))
                                AdminTools.cSetting.CommConnectToDevice(0, session, ParentControl.Handle);
                        }
                        else
                        {
                            // On a setup failure the error dialog is shown (with !lastDevice as
                            // its second argument); answering No stops the run by clearing
                            // RequestType, which the loop checks at its next pass. Either way the
                            // device is marked with exchange state 3 and the error text.
                            if (ShowExchangeErrorDlg(errorDescription, !lastDevice) == DialogResult.No)
                            {
                                ExchangeStatusNoError = false;
                                AdminTools.cMain.RequestType = (int)TRequestType.RT_NOTHING;
                            }
                            AdminTools.cGroup.SetExchangeState(selectedDevice.ObjIdx, selectedDevice.DevIdx, 3);
                            AdminTools.cGroup.SetErrorDescription(selectedDevice.ObjIdx, selectedDevice.DevIdx, errorDescription);
                        }

                        System.Runtime.InteropServices.Marshal.FreeBSTR(session.Identifier);
                        System.Runtime.InteropServices.Marshal.FreeBSTR(session.UserName);
                        System.Runtime.InteropServices.Marshal.FreeBSTR(session.UserPass);
                    }
                }

                if (runOnce)
                    CloseProgressDlg();

                // Given the IDs that are loaded at the end, or -1 for a slot whose switch failed.
                AdminTools.cMain.LoadDefaultSetting(protId, commId, storageId);
            }

            // Restores DeviceDesc to the active module's device after the loop has pointed it at
            // each selected device.
            if (AdminTools.cGroup.ActiveModule.ObjectIndex >= 0 && AdminTools.cGroup.ActiveModule.DeviceIndex >= 0)
            {
                DeviceDesc.UniqueKey = AdminTools.cGroup.Network.Objects[AdminTools.cGroup.ActiveModule.ObjectIndex].Devices[AdminTools.cGroup.ActiveModule.DeviceIndex].UniqueKey;
                DeviceDesc.ObjectName = AdminTools.cGroup.Network.Objects[AdminTools.cGroup.ActiveModule.ObjectIndex].Caption;
                DeviceDesc.DeviceName = AdminTools.cGroup.Network.Objects[AdminTools.cGroup.ActiveModule.ObjectIndex].Devices[AdminTools.cGroup.ActiveModule.DeviceIndex].Caption;
                DeviceDesc.SObjAddress = AdminTools.cGroup.Network.Objects[AdminTools.cGroup.ActiveModule.ObjectIndex].Address;
                DeviceDesc.DObjAddress = AdminTools.cGroup.Network.Objects[AdminTools.cGroup.ActiveModule.ObjectIndex].Address;
                DeviceDesc.SAddress = AdminTools.cGroup.Network.Objects[AdminTools.cGroup.ActiveModule.ObjectIndex].ComputerAddress;
                DeviceDesc.DAddress = AdminTools.cGroup.Network.Objects[AdminTools.cGroup.ActiveModule.ObjectIndex].Devices[AdminTools.cGroup.ActiveModule.DeviceIndex].Address;
                DeviceDesc.Identifier = AdminTools.cGroup.Network.Objects[AdminTools.cGroup.ActiveModule.ObjectIndex].Devices[AdminTools.cGroup.ActiveModule.DeviceIndex].Identifier;
                DeviceDesc.SerialNumber = AdminTools.cGroup.Network.Objects[AdminTools.cGroup.ActiveModule.ObjectIndex].Devices[AdminTools.cGroup.ActiveModule.DeviceIndex].SerialNumber;
                DeviceDesc.VersionDesc = AdminTools.cGroup.Network.Objects[AdminTools.cGroup.ActiveModule.ObjectIndex].Devices[AdminTools.cGroup.ActiveModule.DeviceIndex].VersionDesc;
                DeviceDesc.SessionState = AdminTools.cGroup.Network.Objects[AdminTools.cGroup.ActiveModule.ObjectIndex].Devices[AdminTools.cGroup.ActiveModule.DeviceIndex].SessionState;
                DeviceDesc.State = AdminTools.cGroup.Network.Objects[AdminTools.cGroup.ActiveModule.ObjectIndex].Devices[AdminTools.cGroup.ActiveModule.DeviceIndex].ExchangeState;
                DeviceDesc.ErrorDescription = AdminTools.cGroup.Network.Objects[AdminTools.cGroup.ActiveModule.ObjectIndex].Devices[AdminTools.cGroup.ActiveModule.DeviceIndex].ErrorDescription;
            }

            // A failed pre-check overrides result; otherwise the value is the code from the last
            // device processed, and earlier device failures show only in their exchange state and
            // in ExchangeStatusNoError.
            if (!requestOk)
                result = (int)AdminTools.cMain.RESULT.ERROR_INTERNAL;

            return result;
        }
    }
}
