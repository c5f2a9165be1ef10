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
            LOADED_DLL Dll = GetLoadedDll(2, MAIN_DLL);
            if (Dll == null) throw new DllNotFoundException();
            return (IDeviceModule)Dll.Instance;
        }

        /// <summary>Исключение модуля устройств - код ошибки хоста</summary>
        private static int DeviceError(Exception Ex)
        {
            if (Ex is DllNotFoundException) return ERR_DLL_NOT_LOADED;
            if (Ex is NotImplementedException) return ERR_FUNCTION_NOT_FOUND;
            DeviceErrorText = Ex.Message;
            return ERR_DEVICE;
        }

        public static int DeviceSetProtocol(IntPtr pFileName)
        {
            try { return Device().SetProtocol(pFileName); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static int DeviceSetCommunications(IntPtr pFileName)
        {
            try { return Device().SetCommunications(pFileName); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceGetItemsCount(int DeviceID, byte SectionType, int* pItemCount)
        {
            try { return Device().GetItemsCount(DeviceID, SectionType, pItemCount); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceGetItemDescription(int DeviceID, byte SectionType, int ItemID, ITEM_DESC* pItemDesc)
        {
            try { return Device().GetItemDescription(DeviceID, SectionType, ItemID, pItemDesc); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceGetInfoCount(int DeviceID, int* pCount)
        {
            try { return Device().GetInfoCount(DeviceID, pCount); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceGetInfoDesc(int DeviceID, int InfoID, int* pCaptionID)
        {
            try { return Device().GetInfoDesc(DeviceID, InfoID, pCaptionID); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceGetCommandEditorCount(int DeviceID, int CommandID, int* pCount)
        {
            try { return Device().GetCommandEditorCount(DeviceID, CommandID, pCount); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceGetCommandEditorDesc(int DeviceID, int CommandID, int EditorID, COMMAND_EDITOR_DESC* pDesc)
        {
            try { return Device().GetCommandEditorDesc(DeviceID, CommandID, EditorID, pDesc); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceGetCommandEditorItemDesc(int DeviceID, int CommandID, int EditorID, int ItemID, COMMAND_EDITOR_ITEM_DESC* pDesc)
        {
            try { return Device().GetCommandEditorItemDesc(DeviceID, CommandID, EditorID, ItemID, pDesc); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceGetCommandValueCount(int DeviceID, int CommandID, int* pCount)
        {
            try { return Device().GetCommandValueCount(DeviceID, CommandID, pCount); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceGetCommandValueDesc(int DeviceID, int CommandID, int ValueID, COMMAND_VALUE_DESC* pDesc)
        {
            try { return Device().GetCommandValueDesc(DeviceID, CommandID, ValueID, pDesc); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceExecuteCommand(SESSION Session, int DeviceID, int CommandID, COMMAND_VALUE* pValue, uint Count)
        {
            try { return Device().ExecuteCommand(Session, DeviceID, CommandID, pValue, Count); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceGetEditorCount(int DeviceID, int ConfigID, int* pCount)
        {
            try { return Device().GetEditorCount(DeviceID, ConfigID, pCount); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceGetEditorDesc(int DeviceID, int ConfigID, int EditorID, EDITOR_DESC* pDesc)
        {
            try { return Device().GetEditorDesc(DeviceID, ConfigID, EditorID, pDesc); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceGetEditorItemDesc(int DeviceID, int ConfigID, int EditorID, int ItemID, EDITOR_ITEM_DESC* pDesc)
        {
            try { return Device().GetEditorItemDesc(DeviceID, ConfigID, EditorID, ItemID, pDesc); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceGetConfigDesc(int DeviceID, int ConfigID, CONFIG_DESC* pDesc)
        {
            try { return Device().GetConfigDesc(DeviceID, ConfigID, pDesc); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceGetGroupDesc(int DeviceID, int ConfigID, int GroupID, GROUP_DESC* pDesc)
        {
            try { return Device().GetGroupDesc(DeviceID, ConfigID, GroupID, pDesc); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceGetParameterDesc(int DeviceID, int ConfigID, int GroupID, int ParameterID, PARAMETER_DESC* pDesc)
        {
            try { return Device().GetParameterDesc(DeviceID, ConfigID, GroupID, ParameterID, pDesc); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceGetParameterSubGroupIndex(int DeviceID, int ConfigID, int GroupID, int ParameterID, int* SubGroupIndex)
        {
            try { return Device().GetParameterSubGroupIndex(DeviceID, ConfigID, GroupID, ParameterID, SubGroupIndex); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceGetValueDesc(int DeviceID, int ConfigID, int GroupID, int ValueID, int* pCaptionID)
        {
            try { return Device().GetValueDesc(DeviceID, ConfigID, GroupID, ValueID, pCaptionID); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceGetValueEditor(int DeviceID, int ConfigID, int GroupID, int ParameterID, int ValueID, int* pEditorID)
        {
            try { return Device().GetValueEditor(DeviceID, ConfigID, GroupID, ParameterID, ValueID, pEditorID); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceGetViewerCount(int DeviceID, int StateID, int* pCount)
        {
            try { return Device().GetViewerCount(DeviceID, StateID, pCount); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceGetViewerDesc(int DeviceID, int StateID, int ViewerID, VIEWER_DESC* pDesc)
        {
            try { return Device().GetViewerDesc(DeviceID, StateID, ViewerID, pDesc); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceGetViewerItemDesc(int DeviceID, int StateID, int ViewerID, int ItemID, int* pCaptionID)
        {
            try { return Device().GetViewerItemDesc(DeviceID, StateID, ViewerID, ItemID, pCaptionID); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceGetStateGroupCount(int DeviceID, int StateID, int* pCount)
        {
            try { return Device().GetStateGroupCount(DeviceID, StateID, pCount); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceGetStateGroupDesc(int DeviceID, int StateID, int GroupID, STATE_GROUP_DESC* pDesc)
        {
            try { return Device().GetStateGroupDesc(DeviceID, StateID, GroupID, pDesc); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceGetStateParameterDesc(int DeviceID, int StateID, int GroupID, int ParameterID, int* pCaptionID)
        {
            try { return Device().GetStateParameterDesc(DeviceID, StateID, GroupID, ParameterID, pCaptionID); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceGetStateParameterSubGroupIndex(int DeviceID, int StateID,  int GroupID, int ParameterID, int* SubGroupIndex)
        {
            try { return Device().GetStateParameterSubGroupIndex(DeviceID, StateID, GroupID, ParameterID, SubGroupIndex); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceGetStateValueDesc(int DeviceID, int StateID, int GroupID, int ValueID, int* pCaptionID)
        {
            try { return Device().GetStateValueDesc(DeviceID, StateID, GroupID, ValueID, pCaptionID); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceGetStateValueViewer(int DeviceID, int StateID, int GroupID, int ParameterID, int ValueID, int* pViewerID)
        {
            try { return Device().GetStateValueViewer(DeviceID, StateID, GroupID, ParameterID, ValueID, pViewerID); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceGetDataDesc(int DeviceID, int DataID, DATA_DESC* pDesc)
        {
            try { return Device().GetDataDesc(DeviceID, DataID, pDesc); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceGetMCDesc(int DeviceID, int DataID, int Index, MC_DESC* pDesc)
        {
            try { return Device().GetMCDesc(DeviceID, DataID, Index, pDesc); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceGetTariffDesc(int DeviceID, int DataID, int Index, TARIFF_DESC* pDesc)
        {
            try { return Device().GetTariffDesc(DeviceID, DataID, Index, pDesc); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceGetAPCount(int DeviceID, int DataID, int* pCount)
        {
            try { return Device().GetAPCount(DeviceID, DataID, pCount); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceGetAPDesc(int DeviceID, int DataID, int Index, AP_DESC* pDesc)
        {
            try { return Device().GetAPDesc(DeviceID, DataID, Index, pDesc); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceGetJournalSourceCount(int DeviceID, int JournalID, int* pCount)
        {
            try { return Device().GetJournalSourceCount(DeviceID, JournalID, pCount); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceGetJournalSourceDesc(int DeviceID, int JournalID, int Index, JOURNAL_SOURCE_DESC* pDesc)
        {
            try { return Device().GetJournalSourceDesc(DeviceID, JournalID, Index, pDesc); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceGetEventValueCount(int DeviceID, int JournalID, int* pCount)
        {
            try { return Device().GetEventValueCount(DeviceID, JournalID, pCount); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceGetEventValueDesc(int DeviceID, int JournalID, int ValueID, EVENT_VALUE_DESC* pDesc)
        {
            try { return Device().GetEventValueDesc(DeviceID, JournalID, ValueID, pDesc); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceGetEventValueItemDesc(int DeviceID, int JournalID, int ValueID, int ItemID, int* pCaptionID)
        {
            try { return Device().GetEventValueItemDesc(DeviceID, JournalID, ValueID, ItemID, pCaptionID); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static int DeviceSearch(SESSION Session, int DeviceID, IntPtr pSerialNumber, byte Length)
        {
            try { return Device().Search(Session, DeviceID, pSerialNumber, Length); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static int DeviceConnect(SESSION Session, int DeviceID)
        {
            try { return Device().Connect(Session, DeviceID); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceSearchEx(SESSION Session, DEVICE_INFORMATION* DeviceInformation)
        {
            try { return Device().SearchEx(Session, DeviceInformation); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceConnectEx(SESSION Session, DEVICE_INFORMATION* DeviceInformation)
        {
            try { return Device().ConnectEx(Session, DeviceInformation); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static int DeviceDisconnect(SESSION Session, int DeviceID)
        {
            try { return Device().Disconnect(Session, DeviceID); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceGetDateTime(SESSION Session, int DeviceID, DEV_DT* pGMT, DEV_DT* pLocal, byte* pTimeZone, byte* pDst)
        {
            try { return Device().GetDateTime(Session, DeviceID, pGMT, pLocal, pTimeZone, pDst); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static int DeviceSetDateTime(SESSION Session, int DeviceID, DATETIME GMT, DATETIME Local)
        {
            try { return Device().SetDateTime(Session, DeviceID, GMT, Local); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceTimeCorrection(SESSION Session, int DeviceID, CORRECTION* Сorrection)
        {
            try { return Device().TimeCorrection(Session, DeviceID, Сorrection); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceGetInformation(SESSION Session, int DeviceID, INFO_DESC* pInfo, uint Count, ptrProcessCallBack fProcessCallBack)
        {
            try { return Device().GetInformation(Session, DeviceID, pInfo, Count, fProcessCallBack); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceExecuteValue(SESSION Session, int DeviceID, byte Action, REQ_VALUE* Value, uint Count, ptrProcessCallBack fProcessCallBack)
        {
            try { return Device().ExecuteValue(Session, DeviceID, Action, Value, Count, fProcessCallBack); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceGetStateValue(SESSION Session, int DeviceID, REQ_VALUE* Value, uint Count, ptrProcessCallBack fProcessCallBack)
        {
            try { return Device().GetStateValue(Session, DeviceID, Value, Count, fProcessCallBack); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceGetDataInfo(SESSION Session, int DeviceID, DATA_INFO* pDataInfo, uint Count)
        {
            try { return Device().GetDataInfo(Session, DeviceID, pDataInfo, Count); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceGetSeasonInfo(SESSION Session, int DeviceID, byte* SeasonChange, SEASON_CHANGE_DT* SeasonChangeDT, uint Count)
        {
            try { return Device().GetSeasonInfo(Session, DeviceID, SeasonChange, SeasonChangeDT, Count); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceGetMCInfo(SESSION Session, int DeviceID, MC_INFO* pMCInfo, uint Count, ptrProcessCallBack fProcessCallBack)
        {
            try { return Device().GetMCInfo(Session, DeviceID, pMCInfo, Count, fProcessCallBack); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceGetMCDevice(SESSION Session, int DeviceID, MC_DEVICE* pMCDevice, uint Count, ptrProcessCallBack fProcessCallBack)
        {
            try { return Device().GetMCDevice(Session, DeviceID, pMCDevice, Count, fProcessCallBack); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceGetAPInfo(SESSION Session, int DeviceID, AP_INFO* pAPInfo, uint Count, ptrProcessCallBack fProcessCallBack)
        {
            try { return Device().GetAPInfo(Session, DeviceID, pAPInfo, Count, fProcessCallBack); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceGetData(SESSION Session, int DeviceID, REQ_DATA* pReqData, uint Count, ptrProcessCallBack fProcessCallBack)
        {
            try { return Device().GetData(Session, DeviceID, pReqData, Count, fProcessCallBack); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceGetDataEx(SESSION Session, int DeviceID, REQ_DATA_EX* pReqData, uint Count, ptrProcessCallBack fProcessCallBack)
        {
            try { return Device().GetDataEx(Session, DeviceID, pReqData, Count, fProcessCallBack); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceGetJournalEvents(SESSION Session, int DeviceID, int JournalID, int SourceID, DATETIME StartDT, DATETIME EndDT, uint* pCount, ptrProcessCallBack fProcessCallBack)
        {
            try { return Device().GetJournalEvents(Session, DeviceID, JournalID, SourceID, StartDT, EndDT, pCount, fProcessCallBack); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }

        public static unsafe int DeviceGetJournalEventDesc(int DeviceID, int JournalID, int SourceID, int EventID, DATETIME* pEventDT, EVENT_VALUE* pValue, uint Count)
        {
            try { return Device().GetJournalEventDesc(DeviceID, JournalID, SourceID, EventID, pEventDT, pValue, Count); }
            catch (Exception Ex) { return DeviceError(Ex); }
        }
    }
}
