using System;

namespace AdminTools
{
    /// <summary>Функции Device*: хост направляет их таблице экспорта загруженного модуля устройств</summary>
    public partial class cSetting
    {
        /// <summary>Исключение модуля устройств, последнее по времени (текст ошибки ERR_DEVICE)</summary>
        public static string DeviceErrorText = "";

        /// <summary>Таблица экспорта загруженного модуля устройств</summary>
        private static IDeviceModule Device()
        {
            // Only the type 2 module loaded as MAIN_DLL serves these calls. When it is absent, the
            // DllNotFoundException thrown here becomes ERR_DLL_NOT_LOADED in DeviceError.
            LOADED_DLL Dll = GetLoadedDll(2, MAIN_DLL);
            if (Dll == null) throw new DllNotFoundException();
            // If the loaded instance does not implement IDeviceModule, the cast throws. WithDevice
            // turns that into ERR_DEVICE and puts the cast message in DeviceErrorText.
            return (IDeviceModule)Dll.Instance;
        }

        /// <summary>Исключение модуля устройств - код ошибки хоста</summary>
        private static int DeviceError(Exception Ex)
        {
            // These two checks come before the text is stored, so a missing module or an
            // unimplemented function leaves DeviceErrorText unchanged. The text is never cleared
            // here, so it may belong to an earlier call.
            if (Ex is DllNotFoundException) return ERR_DLL_NOT_LOADED;
            if (Ex is NotImplementedException) return ERR_FUNCTION_NOT_FOUND;
            DeviceErrorText = Ex.Message;
            return ERR_DEVICE;
        }

        //Вызов модуля устройств; исключение - код ошибки
        private static int WithDevice(Func<IDeviceModule, int> Call)
        {
            // Every Device* wrapper goes through here. The module's own return code passes
            // unchanged, and any exception from the call is returned as a code and never reaches
            // the caller. The lambda runs before WithDevice returns, so captured arguments are
            // used only inside the caller's call.
            try { return Call(Device()); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static int DeviceSetProtocol(IntPtr pFileName)
        {
            // The file name pointer is handed to the module unchanged. The string's marshalling
            // and lifetime stay with the caller.
            return WithDevice(D => D.SetProtocol(pFileName));
        }

        public static int DeviceSetCommunications(IntPtr pFileName)
        {
            return WithDevice(D => D.SetCommunications(pFileName));
        }

        /// <summary>
        /// Pointer arguments in this file point to caller-owned memory that the module fills.
        /// Nothing here checks them for null or copies them.
        /// </summary>
        public static unsafe int DeviceGetItemsCount(int DeviceID, byte SectionType, int* pItemCount)
        {
            return WithDevice(D => D.GetItemsCount(DeviceID, SectionType, pItemCount));
        }

        public static unsafe int DeviceGetItemDescription(int DeviceID, byte SectionType, int ItemID, ITEM_DESC* pItemDesc)
        {
            return WithDevice(D => D.GetItemDescription(DeviceID, SectionType, ItemID, pItemDesc));
        }

        public static unsafe int DeviceGetInfoCount(int DeviceID, int* pCount)
        {
            return WithDevice(D => D.GetInfoCount(DeviceID, pCount));
        }

        public static unsafe int DeviceGetInfoDesc(int DeviceID, int InfoID, int* pCaptionID)
        {
            return WithDevice(D => D.GetInfoDesc(DeviceID, InfoID, pCaptionID));
        }

        public static unsafe int DeviceGetCommandEditorCount(int DeviceID, int CommandID, int* pCount)
        {
            return WithDevice(D => D.GetCommandEditorCount(DeviceID, CommandID, pCount));
        }

        public static unsafe int DeviceGetCommandEditorDesc(int DeviceID, int CommandID, int EditorID, COMMAND_EDITOR_DESC* pDesc)
        {
            return WithDevice(D => D.GetCommandEditorDesc(DeviceID, CommandID, EditorID, pDesc));
        }

        public static unsafe int DeviceGetCommandEditorItemDesc(int DeviceID, int CommandID, int EditorID, int ItemID, COMMAND_EDITOR_ITEM_DESC* pDesc)
        {
            return WithDevice(D => D.GetCommandEditorItemDesc(DeviceID, CommandID, EditorID, ItemID, pDesc));
        }

        public static unsafe int DeviceGetCommandValueCount(int DeviceID, int CommandID, int* pCount)
        {
            return WithDevice(D => D.GetCommandValueCount(DeviceID, CommandID, pCount));
        }

        public static unsafe int DeviceGetCommandValueDesc(int DeviceID, int CommandID, int ValueID, COMMAND_VALUE_DESC* pDesc)
        {
            return WithDevice(D => D.GetCommandValueDesc(DeviceID, CommandID, ValueID, pDesc));
        }

        /// <summary>
        /// Count is the number of COMMAND_VALUE entries at pValue. Count means the same in the
        /// other array-taking calls below.
        /// </summary>
        public static unsafe int DeviceExecuteCommand(SESSION Session, int DeviceID, int CommandID, COMMAND_VALUE* pValue, uint Count)
        {
            return WithDevice(D => D.ExecuteCommand(Session, DeviceID, CommandID, pValue, Count));
        }

        public static unsafe int DeviceGetEditorCount(int DeviceID, int ConfigID, int* pCount)
        {
            return WithDevice(D => D.GetEditorCount(DeviceID, ConfigID, pCount));
        }

        public static unsafe int DeviceGetEditorDesc(int DeviceID, int ConfigID, int EditorID, EDITOR_DESC* pDesc)
        {
            return WithDevice(D => D.GetEditorDesc(DeviceID, ConfigID, EditorID, pDesc));
        }

        public static unsafe int DeviceGetEditorItemDesc(int DeviceID, int ConfigID, int EditorID, int ItemID, EDITOR_ITEM_DESC* pDesc)
        {
            return WithDevice(D => D.GetEditorItemDesc(DeviceID, ConfigID, EditorID, ItemID, pDesc));
        }

        public static unsafe int DeviceGetConfigDesc(int DeviceID, int ConfigID, CONFIG_DESC* pDesc)
        {
            return WithDevice(D => D.GetConfigDesc(DeviceID, ConfigID, pDesc));
        }

        public static unsafe int DeviceGetGroupDesc(int DeviceID, int ConfigID, int GroupID, GROUP_DESC* pDesc)
        {
            return WithDevice(D => D.GetGroupDesc(DeviceID, ConfigID, GroupID, pDesc));
        }

        public static unsafe int DeviceGetParameterDesc(int DeviceID, int ConfigID, int GroupID, int ParameterID, PARAMETER_DESC* pDesc)
        {
            return WithDevice(D => D.GetParameterDesc(DeviceID, ConfigID, GroupID, ParameterID, pDesc));
        }

        public static unsafe int DeviceGetParameterSubGroupIndex(int DeviceID, int ConfigID, int GroupID, int ParameterID, int* SubGroupIndex)
        {
            return WithDevice(D => D.GetParameterSubGroupIndex(DeviceID, ConfigID, GroupID, ParameterID, SubGroupIndex));
        }

        public static unsafe int DeviceGetValueDesc(int DeviceID, int ConfigID, int GroupID, int ValueID, int* pCaptionID)
        {
            return WithDevice(D => D.GetValueDesc(DeviceID, ConfigID, GroupID, ValueID, pCaptionID));
        }

        public static unsafe int DeviceGetValueEditor(int DeviceID, int ConfigID, int GroupID, int ParameterID, int ValueID, int* pEditorID)
        {
            return WithDevice(D => D.GetValueEditor(DeviceID, ConfigID, GroupID, ParameterID, ValueID, pEditorID));
        }

        #region Описание конфигурации в out-параметры (так их вызывает counterChanger.UcCounterChanger)
        /// <summary>
        /// These overloads call the pointer versions with a stack local and then copy it out. Desc
        /// is assigned whatever the local holds even when an error code comes back, so check the
        /// code before using it.
        /// </summary>
        public static unsafe int DeviceGetConfigDesc(int DeviceID, int ConfigID, out CONFIG_DESC Desc)
        {
            CONFIG_DESC d; int r = DeviceGetConfigDesc(DeviceID, ConfigID, &d); Desc = d; return r;
        }

        public static unsafe int DeviceGetGroupDesc(int DeviceID, int ConfigID, int GroupID, out GROUP_DESC Desc)
        {
            GROUP_DESC d; int r = DeviceGetGroupDesc(DeviceID, ConfigID, GroupID, &d); Desc = d; return r;
        }

        public static unsafe int DeviceGetParameterDesc(int DeviceID, int ConfigID, int GroupID, int ParameterID, out PARAMETER_DESC Desc)
        {
            PARAMETER_DESC d; int r = DeviceGetParameterDesc(DeviceID, ConfigID, GroupID, ParameterID, &d); Desc = d; return r;
        }

        public static unsafe int DeviceGetParameterSubGroupIndex(int DeviceID, int ConfigID, int GroupID, int ParameterID, out int SubGroupIndex)
        {
            int d; int r = DeviceGetParameterSubGroupIndex(DeviceID, ConfigID, GroupID, ParameterID, &d); SubGroupIndex = d; return r;
        }

        public static unsafe int DeviceGetValueDesc(int DeviceID, int ConfigID, int GroupID, int ValueID, out int CaptionID)
        {
            int d; int r = DeviceGetValueDesc(DeviceID, ConfigID, GroupID, ValueID, &d); CaptionID = d; return r;
        }

        public static unsafe int DeviceGetValueEditor(int DeviceID, int ConfigID, int GroupID, int ParameterID, int ValueID, out int EditorID)
        {
            int d; int r = DeviceGetValueEditor(DeviceID, ConfigID, GroupID, ParameterID, ValueID, &d); EditorID = d; return r;
        }
        #endregion

        /// <summary>
        /// Viewer and state calls are keyed by StateID, in the same way the editor and parameter
        /// calls above are keyed by ConfigID.
        /// </summary>
        public static unsafe int DeviceGetViewerCount(int DeviceID, int StateID, int* pCount)
        {
            return WithDevice(D => D.GetViewerCount(DeviceID, StateID, pCount));
        }

        public static unsafe int DeviceGetViewerDesc(int DeviceID, int StateID, int ViewerID, VIEWER_DESC* pDesc)
        {
            return WithDevice(D => D.GetViewerDesc(DeviceID, StateID, ViewerID, pDesc));
        }

        public static unsafe int DeviceGetViewerItemDesc(int DeviceID, int StateID, int ViewerID, int ItemID, int* pCaptionID)
        {
            return WithDevice(D => D.GetViewerItemDesc(DeviceID, StateID, ViewerID, ItemID, pCaptionID));
        }

        public static unsafe int DeviceGetStateGroupCount(int DeviceID, int StateID, int* pCount)
        {
            return WithDevice(D => D.GetStateGroupCount(DeviceID, StateID, pCount));
        }

        public static unsafe int DeviceGetStateGroupDesc(int DeviceID, int StateID, int GroupID, STATE_GROUP_DESC* pDesc)
        {
            return WithDevice(D => D.GetStateGroupDesc(DeviceID, StateID, GroupID, pDesc));
        }

        public static unsafe int DeviceGetStateParameterDesc(int DeviceID, int StateID, int GroupID, int ParameterID, int* pCaptionID)
        {
            return WithDevice(D => D.GetStateParameterDesc(DeviceID, StateID, GroupID, ParameterID, pCaptionID));
        }

        public static unsafe int DeviceGetStateParameterSubGroupIndex(int DeviceID, int StateID,  int GroupID, int ParameterID, int* SubGroupIndex)
        {
            return WithDevice(D => D.GetStateParameterSubGroupIndex(DeviceID, StateID, GroupID, ParameterID, SubGroupIndex));
        }

        public static unsafe int DeviceGetStateValueDesc(int DeviceID, int StateID, int GroupID, int ValueID, int* pCaptionID)
        {
            return WithDevice(D => D.GetStateValueDesc(DeviceID, StateID, GroupID, ValueID, pCaptionID));
        }

        public static unsafe int DeviceGetStateValueViewer(int DeviceID, int StateID, int GroupID, int ParameterID, int ValueID, int* pViewerID)
        {
            return WithDevice(D => D.GetStateValueViewer(DeviceID, StateID, GroupID, ParameterID, ValueID, pViewerID));
        }

        public static unsafe int DeviceGetDataDesc(int DeviceID, int DataID, DATA_DESC* pDesc)
        {
            return WithDevice(D => D.GetDataDesc(DeviceID, DataID, pDesc));
        }

        public static unsafe int DeviceGetMCDesc(int DeviceID, int DataID, int Index, MC_DESC* pDesc)
        {
            return WithDevice(D => D.GetMCDesc(DeviceID, DataID, Index, pDesc));
        }

        public static unsafe int DeviceGetTariffDesc(int DeviceID, int DataID, int Index, TARIFF_DESC* pDesc)
        {
            return WithDevice(D => D.GetTariffDesc(DeviceID, DataID, Index, pDesc));
        }

        public static unsafe int DeviceGetAPCount(int DeviceID, int DataID, int* pCount)
        {
            return WithDevice(D => D.GetAPCount(DeviceID, DataID, pCount));
        }

        public static unsafe int DeviceGetAPDesc(int DeviceID, int DataID, int Index, AP_DESC* pDesc)
        {
            return WithDevice(D => D.GetAPDesc(DeviceID, DataID, Index, pDesc));
        }

        public static unsafe int DeviceGetJournalSourceCount(int DeviceID, int JournalID, int* pCount)
        {
            return WithDevice(D => D.GetJournalSourceCount(DeviceID, JournalID, pCount));
        }

        public static unsafe int DeviceGetJournalSourceDesc(int DeviceID, int JournalID, int Index, JOURNAL_SOURCE_DESC* pDesc)
        {
            return WithDevice(D => D.GetJournalSourceDesc(DeviceID, JournalID, Index, pDesc));
        }

        public static unsafe int DeviceGetEventValueCount(int DeviceID, int JournalID, int* pCount)
        {
            return WithDevice(D => D.GetEventValueCount(DeviceID, JournalID, pCount));
        }

        public static unsafe int DeviceGetEventValueDesc(int DeviceID, int JournalID, int ValueID, EVENT_VALUE_DESC* pDesc)
        {
            return WithDevice(D => D.GetEventValueDesc(DeviceID, JournalID, ValueID, pDesc));
        }

        public static unsafe int DeviceGetEventValueItemDesc(int DeviceID, int JournalID, int ValueID, int ItemID, int* pCaptionID)
        {
            return WithDevice(D => D.GetEventValueItemDesc(DeviceID, JournalID, ValueID, ItemID, pCaptionID));
        }

        /// <summary>
        /// Length is a byte, so it can describe at most 255 units of the serial number at
        /// pSerialNumber.
        /// </summary>
        public static int DeviceSearch(SESSION Session, int DeviceID, IntPtr pSerialNumber, byte Length)
        {
            return WithDevice(D => D.Search(Session, DeviceID, pSerialNumber, Length));
        }

        public static int DeviceConnect(SESSION Session, int DeviceID)
        {
            return WithDevice(D => D.Connect(Session, DeviceID));
        }

        /// <summary>
        /// The Ex variants take the device identity in a DEVICE_INFORMATION structure instead of a
        /// DeviceID.
        /// </summary>
        public static unsafe int DeviceSearchEx(SESSION Session, DEVICE_INFORMATION* DeviceInformation)
        {
            return WithDevice(D => D.SearchEx(Session, DeviceInformation));
        }

        public static unsafe int DeviceConnectEx(SESSION Session, DEVICE_INFORMATION* DeviceInformation)
        {
            return WithDevice(D => D.ConnectEx(Session, DeviceInformation));
        }

        public static int DeviceDisconnect(SESSION Session, int DeviceID)
        {
            return WithDevice(D => D.Disconnect(Session, DeviceID));
        }

        public static unsafe int DeviceGetDateTime(SESSION Session, int DeviceID, DEV_DT* pGMT, DEV_DT* pLocal, byte* pTimeZone, byte* pDst)
        {
            return WithDevice(D => D.GetDateTime(Session, DeviceID, pGMT, pLocal, pTimeZone, pDst));
        }

        public static int DeviceSetDateTime(SESSION Session, int DeviceID, DATETIME GMT, DATETIME Local)
        {
            return WithDevice(D => D.SetDateTime(Session, DeviceID, GMT, Local));
        }

        /// <summary>
        /// The parameter name starts with a Cyrillic letter, so a named argument must use that same
        /// character.
        /// </summary>
        public static unsafe int DeviceTimeCorrection(SESSION Session, int DeviceID, CORRECTION* Сorrection)
        {
            return WithDevice(D => D.TimeCorrection(Session, DeviceID, Сorrection));
        }

        /// <summary>
        /// The progress callback is passed to the module unchanged, as in the other calls that take
        /// fProcessCallBack.
        /// </summary>
        public static unsafe int DeviceGetInformation(SESSION Session, int DeviceID, INFO_DESC* pInfo, uint Count, ptrProcessCallBack fProcessCallBack)
        {
            return WithDevice(D => D.GetInformation(Session, DeviceID, pInfo, Count, fProcessCallBack));
        }

        public static unsafe int DeviceExecuteValue(SESSION Session, int DeviceID, byte Action, REQ_VALUE* Value, uint Count, ptrProcessCallBack fProcessCallBack)
        {
            return WithDevice(D => D.ExecuteValue(Session, DeviceID, Action, Value, Count, fProcessCallBack));
        }

        public static unsafe int DeviceGetStateValue(SESSION Session, int DeviceID, REQ_VALUE* Value, uint Count, ptrProcessCallBack fProcessCallBack)
        {
            return WithDevice(D => D.GetStateValue(Session, DeviceID, Value, Count, fProcessCallBack));
        }

        public static unsafe int DeviceGetDataInfo(SESSION Session, int DeviceID, DATA_INFO* pDataInfo, uint Count)
        {
            return WithDevice(D => D.GetDataInfo(Session, DeviceID, pDataInfo, Count));
        }

        public static unsafe int DeviceGetSeasonInfo(SESSION Session, int DeviceID, byte* SeasonChange, SEASON_CHANGE_DT* SeasonChangeDT, uint Count)
        {
            return WithDevice(D => D.GetSeasonInfo(Session, DeviceID, SeasonChange, SeasonChangeDT, Count));
        }

        public static unsafe int DeviceGetMCInfo(SESSION Session, int DeviceID, MC_INFO* pMCInfo, uint Count, ptrProcessCallBack fProcessCallBack)
        {
            return WithDevice(D => D.GetMCInfo(Session, DeviceID, pMCInfo, Count, fProcessCallBack));
        }

        public static unsafe int DeviceGetMCDevice(SESSION Session, int DeviceID, MC_DEVICE* pMCDevice, uint Count, ptrProcessCallBack fProcessCallBack)
        {
            return WithDevice(D => D.GetMCDevice(Session, DeviceID, pMCDevice, Count, fProcessCallBack));
        }

        public static unsafe int DeviceGetAPInfo(SESSION Session, int DeviceID, AP_INFO* pAPInfo, uint Count, ptrProcessCallBack fProcessCallBack)
        {
            return WithDevice(D => D.GetAPInfo(Session, DeviceID, pAPInfo, Count, fProcessCallBack));
        }

        public static unsafe int DeviceGetData(SESSION Session, int DeviceID, REQ_DATA* pReqData, uint Count, ptrProcessCallBack fProcessCallBack)
        {
            return WithDevice(D => D.GetData(Session, DeviceID, pReqData, Count, fProcessCallBack));
        }

        public static unsafe int DeviceGetDataEx(SESSION Session, int DeviceID, REQ_DATA_EX* pReqData, uint Count, ptrProcessCallBack fProcessCallBack)
        {
            return WithDevice(D => D.GetDataEx(Session, DeviceID, pReqData, Count, fProcessCallBack));
        }

        public static unsafe int DeviceGetJournalEvents(SESSION Session, int DeviceID, int JournalID, int SourceID, DATETIME StartDT, DATETIME EndDT, uint* pCount, ptrProcessCallBack fProcessCallBack)
        {
            return WithDevice(D => D.GetJournalEvents(Session, DeviceID, JournalID, SourceID, StartDT, EndDT, pCount, fProcessCallBack));
        }

        /// <summary>
        /// Unlike DeviceGetJournalEvents, this call takes no SESSION.
        /// </summary>
        public static unsafe int DeviceGetJournalEventDesc(int DeviceID, int JournalID, int SourceID, int EventID, DATETIME* pEventDT, EVENT_VALUE* pValue, uint Count)
        {
            return WithDevice(D => D.GetJournalEventDesc(DeviceID, JournalID, SourceID, EventID, pEventDT, pValue, Count));
        }
    }
}
