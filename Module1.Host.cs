using System;
using AdminTools;

/// <summary>
/// Модуль устройств ce308/ce208 для хоста: функции Device* хоста направляются таблице экспорта Module1
/// (модуль описывает одну версию устройства, поэтому DeviceID не передаётся). Функции, которых в модуле нет,
/// реализованы явно (их не находит CheckFunction) и отвечают "функция не поддерживается модулем".
/// </summary>
internal unsafe class DeviceModule : cSetting.IDeviceModule
{
    /// <summary>
    /// This name is the module's only constant identifier. Its text does not change which functions
    /// are forwarded; every call below goes to the same Module1 tables.
    /// </summary>
    internal const string NAME = "ce308";

    /// <summary>
    /// Each forwarding method returns Module1's code unchanged. No pointer, index or count is
    /// checked at this layer, so null and range handling are entirely Module1's.
    /// </summary>
    public int GetDeviceDescription(int* CaptionID, int* SupportDeviceCount) { return Module1.GetDeviceDescription(CaptionID, SupportDeviceCount); }
    public int GetSupportDeviceDescription(int Index, SUPPORT_DEVICE_DESCRIPTION* Description) { return Module1.GetSupportDeviceDescription(Index, Description); }
    /// <summary>
    /// The file name pointer is passed through as is. This layer neither reads it nor frees it.
    /// </summary>
    public int SetProtocol(IntPtr pFileName) { return Module1.SetProtocol(pFileName); }
    public int SetCommunications(IntPtr pFileName) { return Module1.SetCommunications(pFileName); }
    /// <summary>
    /// From here on DeviceID is accepted only to satisfy the interface and then dropped. Whatever
    /// ID the host passes, the same Module1 tables answer, so counts and descriptions never vary
    /// with it.
    /// </summary>
    public int GetItemsCount(int DeviceID, byte SectionType, int* pItemCount) { return Module1.GetItemsCount(SectionType, pItemCount); }
    public int GetItemDescription(int DeviceID, byte SectionType, int ItemID, ITEM_DESC* pItemDesc) { return Module1.GetItemDescription(SectionType, ItemID, pItemDesc); }
    public int GetInfoCount(int DeviceID, int* pCount) { return Module1.GetInfoCount(pCount); }
    public int GetInfoDesc(int DeviceID, int InfoID, int* pCaptionID) { return Module1.GetInfoDesc(InfoID, pCaptionID); }
    public int GetCommandEditorCount(int DeviceID, int CommandID, int* pCount) { return Module1.GetCommandEditorCount(CommandID, pCount); }
    public int GetCommandEditorDesc(int DeviceID, int CommandID, int EditorID, COMMAND_EDITOR_DESC* pDesc) { return Module1.GetCommandEditorDesc(CommandID, EditorID, pDesc); }
    public int GetCommandEditorItemDesc(int DeviceID, int CommandID, int EditorID, int ItemID, COMMAND_EDITOR_ITEM_DESC* pDesc) { return Module1.GetCommandEditorItemDesc(CommandID, EditorID, ItemID, pDesc); }
    public int GetCommandValueCount(int DeviceID, int CommandID, int* pCount) { return Module1.GetCommandValueCount(CommandID, pCount); }
    public int GetCommandValueDesc(int DeviceID, int CommandID, int ValueID, COMMAND_VALUE_DESC* pDesc) { return Module1.GetCommandValueDesc(CommandID, ValueID, pDesc); }
    /// <summary>
    /// Session is handed over untouched. Which channel the command uses is decided by Module1 and
    /// the session, never by DeviceID.
    /// </summary>
    public int ExecuteCommand(SESSION Session, int DeviceID, int CommandID, COMMAND_VALUE* pValue, uint Count) { return Module1.ExecuteCommand(Session, CommandID, pValue, Count); }
    public int GetEditorCount(int DeviceID, int ConfigID, int* pCount) { return Module1.GetEditorCount(ConfigID, pCount); }
    public int GetEditorDesc(int DeviceID, int ConfigID, int EditorID, EDITOR_DESC* pDesc) { return Module1.GetEditorDesc(ConfigID, EditorID, pDesc); }
    public int GetEditorItemDesc(int DeviceID, int ConfigID, int EditorID, int ItemID, EDITOR_ITEM_DESC* pDesc) { return Module1.GetEditorItemDesc(ConfigID, EditorID, ItemID, pDesc); }
    public int GetConfigDesc(int DeviceID, int ConfigID, CONFIG_DESC* pDesc) { return Module1.GetConfigDesc(ConfigID, pDesc); }
    public int GetGroupDesc(int DeviceID, int ConfigID, int GroupID, GROUP_DESC* pDesc) { return Module1.GetGroupDesc(ConfigID, GroupID, pDesc); }
    public int GetParameterDesc(int DeviceID, int ConfigID, int GroupID, int ParameterID, PARAMETER_DESC* pDesc) { return Module1.GetParameterDesc(ConfigID, GroupID, ParameterID, pDesc); }
    public int GetParameterSubGroupIndex(int DeviceID, int ConfigID, int GroupID, int ParameterID, int* SubGroupIndex) { return Module1.GetParameterSubGroupIndex(ConfigID, GroupID, ParameterID, SubGroupIndex); }
    public int GetValueDesc(int DeviceID, int ConfigID, int GroupID, int ValueID, int* pCaptionID) { return Module1.GetValueDesc(ConfigID, GroupID, ValueID, pCaptionID); }
    public int GetValueEditor(int DeviceID, int ConfigID, int GroupID, int ParameterID, int ValueID, int* pEditorID) { return Module1.GetValueEditor(ConfigID, GroupID, ParameterID, ValueID, pEditorID); }
    public int GetViewerCount(int DeviceID, int StateID, int* pCount) { return Module1.GetViewerCount(StateID, pCount); }
    public int GetViewerDesc(int DeviceID, int StateID, int ViewerID, VIEWER_DESC* pDesc) { return Module1.GetViewerDesc(StateID, ViewerID, pDesc); }
    public int GetViewerItemDesc(int DeviceID, int StateID, int ViewerID, int ItemID, int* pCaptionID) { return Module1.GetViewerItemDesc(StateID, ViewerID, ItemID, pCaptionID); }
    public int GetStateGroupCount(int DeviceID, int StateID, int* pCount) { return Module1.GetStateGroupCount(StateID, pCount); }
    public int GetStateGroupDesc(int DeviceID, int StateID, int GroupID, STATE_GROUP_DESC* pDesc) { return Module1.GetStateGroupDesc(StateID, GroupID, pDesc); }
    public int GetStateParameterDesc(int DeviceID, int StateID, int GroupID, int ParameterID, int* pCaptionID) { return Module1.GetStateParameterDesc(StateID, GroupID, ParameterID, pCaptionID); }
    public int GetStateParameterSubGroupIndex(int DeviceID, int StateID,  int GroupID, int ParameterID, int* SubGroupIndex) { return Module1.GetStateParameterSubGroupIndex(StateID, GroupID, ParameterID, SubGroupIndex); }
    public int GetStateValueDesc(int DeviceID, int StateID, int GroupID, int ValueID, int* pCaptionID) { return Module1.GetStateValueDesc(StateID, GroupID, ValueID, pCaptionID); }
    public int GetStateValueViewer(int DeviceID, int StateID, int GroupID, int ParameterID, int ValueID, int* pViewerID) { return Module1.GetStateValueViewer(StateID, GroupID, ParameterID, ValueID, pViewerID); }
    public int GetDataDesc(int DeviceID, int DataID, DATA_DESC* pDesc) { return Module1.GetDataDesc(DataID, pDesc); }
    public int GetMCDesc(int DeviceID, int DataID, int Index, MC_DESC* pDesc) { return Module1.GetMCDesc(DataID, Index, pDesc); }
    public int GetTariffDesc(int DeviceID, int DataID, int Index, TARIFF_DESC* pDesc) { return Module1.GetTariffDesc(DataID, Index, pDesc); }
    public int GetJournalSourceCount(int DeviceID, int JournalID, int* pCount) { return Module1.GetJournalSourceCount(JournalID, pCount); }
    public int GetJournalSourceDesc(int DeviceID, int JournalID, int Index, JOURNAL_SOURCE_DESC* pDesc) { return Module1.GetJournalSourceDesc(JournalID, Index, pDesc); }
    public int GetEventValueCount(int DeviceID, int JournalID, int* pCount) { return Module1.GetEventValueCount(JournalID, pCount); }
    public int GetEventValueDesc(int DeviceID, int JournalID, int ValueID, EVENT_VALUE_DESC* pDesc) { return Module1.GetEventValueDesc(JournalID, ValueID, pDesc); }
    public int GetEventValueItemDesc(int DeviceID, int JournalID, int ValueID, int ItemID, int* pCaptionID) { return Module1.GetEventValueItemDesc(JournalID, ValueID, ItemID, pCaptionID); }
    /// <summary>
    /// The progress callback is forwarded unchanged. This layer never invokes it and never tests it
    /// for null.
    /// </summary>
    public int GetInformation(SESSION Session, int DeviceID, INFO_DESC* pInfo, uint Count, ptrProcessCallBack fProcessCallBack) { return Module1.GetInformation(Session, pInfo, Count, fProcessCallBack); }
    public int ExecuteValue(SESSION Session, int DeviceID, byte Action, REQ_VALUE* Value, uint Count, ptrProcessCallBack fProcessCallBack) { return Module1.ExecuteValue(Session, Action, Value, Count, fProcessCallBack); }
    public int GetStateValue(SESSION Session, int DeviceID, REQ_VALUE* Value, uint Count, ptrProcessCallBack fProcessCallBack) { return Module1.GetStateValue(Session, Value, Count, fProcessCallBack); }
    public int GetDataInfo(SESSION Session, int DeviceID, DATA_INFO* pDataInfo, uint Count) { return Module1.GetDataInfo(Session, pDataInfo, Count); }
    public int GetMCInfo(SESSION Session, int DeviceID, MC_INFO* pMCInfo, uint Count, ptrProcessCallBack fProcessCallBack) { return Module1.GetMCInfo(Session, pMCInfo, Count, fProcessCallBack); }
    public int GetData(SESSION Session, int DeviceID, REQ_DATA* pReqData, uint Count, ptrProcessCallBack fProcessCallBack) { return Module1.GetData(Session, pReqData, Count, fProcessCallBack); }
    /// <summary>
    /// StartDT and EndDT are passed by value. The event count comes back only through pCount, which
    /// Module1 writes.
    /// </summary>
    public int GetJournalEvents(SESSION Session, int DeviceID, int JournalID, int SourceID, DATETIME StartDT, DATETIME EndDT, uint* pCount, ptrProcessCallBack fProcessCallBack) { return Module1.GetJournalEvents(Session, JournalID, SourceID, StartDT, EndDT, pCount, fProcessCallBack); }
    public int GetJournalEventDesc(int DeviceID, int JournalID, int SourceID, int EventID, DATETIME* pEventDT, EVENT_VALUE* pValue, uint Count) { return Module1.GetJournalEventDesc(JournalID, SourceID, EventID, pEventDT, pValue, Count); }
    /// <summary>
    /// Length stays a byte all the way down, so a serial number longer than 255 bytes cannot be
    /// described by this call.
    /// </summary>
    public int Search(SESSION Session, int DeviceID, IntPtr pSerialNumber, byte Length) { return Module1.Search(Session, pSerialNumber, Length); }
    public int Connect(SESSION Session, int DeviceID) { return Module1.Connect(Session); }
    /// <summary>
    /// SearchEx and ConnectEx carry no DeviceID at all. The device is identified only by the
    /// DEVICE_INFORMATION the caller supplies.
    /// </summary>
    public int SearchEx(SESSION Session, DEVICE_INFORMATION* DeviceInformation) { return Module1.SearchEx(Session, DeviceInformation); }
    public int ConnectEx(SESSION Session, DEVICE_INFORMATION* DeviceInformation) { return Module1.ConnectEx(Session, DeviceInformation); }
    public int Disconnect(SESSION Session, int DeviceID) { return Module1.Disconnect(Session); }
    /// <summary>
    /// All four out pointers go straight to Module1. Whether null is allowed for any of them is
    /// Module1's rule, not this layer's.
    /// </summary>
    public int GetDateTime(SESSION Session, int DeviceID, DEV_DT* pGMT, DEV_DT* pLocal, byte* pTimeZone, byte* pDst) { return Module1.GetDateTime(Session, pGMT, pLocal, pTimeZone, pDst); }
    public int SetDateTime(SESSION Session, int DeviceID, DATETIME GMT, DATETIME Local) { return Module1.SetDateTime(Session, GMT, Local); }
    public int TimeCorrection(SESSION Session, int DeviceID, CORRECTION* Correction) { return Module1.TimeCorrection(Session, Correction); }

    /// <summary>
    /// These members are explicit interface implementations, so they are reachable only through a
    /// cSetting.IDeviceModule reference. Each ignores every argument and writes nothing through its
    /// out pointers. After ERR_FUNCTION_NOT_FOUND, callers must not read pCount or pDesc.
    /// </summary>
    int cSetting.IDeviceModule.GetAPCount(int DeviceID, int DataID, int* pCount) { return cSetting.ERR_FUNCTION_NOT_FOUND; }
    int cSetting.IDeviceModule.GetAPDesc(int DeviceID, int DataID, int Index, AP_DESC* pDesc) { return cSetting.ERR_FUNCTION_NOT_FOUND; }
    /// <summary>
    /// Nothing is sent to the device here. Session is unused, and SeasonChange and SeasonChangeDT
    /// are left as the caller filled them.
    /// </summary>
    int cSetting.IDeviceModule.GetSeasonInfo(SESSION Session, int DeviceID, byte* SeasonChange, SEASON_CHANGE_DT* SeasonChangeDT, uint Count) { return cSetting.ERR_FUNCTION_NOT_FOUND; }
    int cSetting.IDeviceModule.GetMCDevice(SESSION Session, int DeviceID, MC_DEVICE* pMCDevice, uint Count, ptrProcessCallBack fProcessCallBack) { return cSetting.ERR_FUNCTION_NOT_FOUND; }
    int cSetting.IDeviceModule.GetAPInfo(SESSION Session, int DeviceID, AP_INFO* pAPInfo, uint Count, ptrProcessCallBack fProcessCallBack) { return cSetting.ERR_FUNCTION_NOT_FOUND; }
    int cSetting.IDeviceModule.GetDataEx(SESSION Session, int DeviceID, REQ_DATA_EX* pReqData, uint Count, ptrProcessCallBack fProcessCallBack) { return cSetting.ERR_FUNCTION_NOT_FOUND; }
}
