using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ZALTETRA;

/// <summary>
/// Таблица экспорта модуля устройства ce308/ce208: функции, которые отвечают на Device* хоста
/// (по образцу Module1 модуля ce305). Параметры - как у cSetting.Device* без DeviceID (одна версия устройства);
/// результат - код ошибки: 0 - выполнено, 1 - неверный раздел или идентификатор.
/// Разделы - v1.Sections, созданные один раз.
/// </summary>
internal partial class Module1
{
    internal const int ERROR_OK = 0;
    internal const int ERROR_ID = 1;

    internal const byte DLL_TYPE_DEVICE = 2;
    internal const int DLL_CAPTION_ID = 6050;       //модуль счётчиков ce308/ce208
    internal const int DEVICE_CAPTION_ID = 6052;    //счётчик CE308
    internal const int DEVICE_ID = 0;
    internal const string DEVICE_DESCRIPTION = "CE308, CE208 (IEC 61107, DLMS, DL/T 645)";

    #region Описание модуля для списка модулей хоста
    internal static unsafe int GetDllType(byte* DllType)
    {
        *DllType = DLL_TYPE_DEVICE;
        return ERROR_OK;
    }

    internal static unsafe int GetDllDescription(int* CaptionID)
    {
        *CaptionID = DLL_CAPTION_ID;
        return ERROR_OK;
    }

    internal static unsafe int GetDeviceDescription(int* pCaptionID, int* SupportDeviceCount)
    {
        *pCaptionID = DEVICE_CAPTION_ID;
        *SupportDeviceCount = 1;
        return ERROR_OK;
    }

    internal static unsafe int GetSupportDeviceDescription(int Index, SUPPORT_DEVICE_DESCRIPTION* pDesc)
    {
        if (Index != 0)
            return ERROR_ID;
        pDesc->CaptionID = DEVICE_CAPTION_ID;
        pDesc->DeviceID = DEVICE_ID;
        Tools.StrToWchar(DEVICE_DESCRIPTION, pDesc->Description);
        return ERROR_OK;
    }

    internal static unsafe int SetProtocol(IntPtr pFileName)
    {
        return ce308.Prot.dll.Load((char*)pFileName);
    }

    internal static unsafe int SetCommunications(IntPtr pFileName)
    {
        return ce308.Prot.dll.SetCommDll((char*)pFileName);
    }
    #endregion

    #region Разделы
    //раздел по типу (SectionType: 0 команды, 1 конфигурация, 2 состояние, 3 данные (дерево), 4 журналы, 5 функции)
    private static Section GetSection(byte SectionType)
    {
        switch (SectionType)
        {
            case (byte)ZALTETRA.SectionType.COMMAND: return v1.Sections.CommandSectionv1.ConfigSection;
            case (byte)ZALTETRA.SectionType.CONFIG: return v1.Sections.ConfigSectionv1.Config_section;
            case (byte)ZALTETRA.SectionType.STATE: return v1.Sections.StateSectionv1.sSection;
            case (byte)ZALTETRA.SectionType.DATA: return v1.Sections.DataSectionv1.data_tree;
            case (byte)ZALTETRA.SectionType.JOURNAL: return v1.Sections.JournalSectionv1.jsection;
            case (byte)ZALTETRA.SectionType.FUNCTION: return v1.Sections.FuncSectionv1.funcSection;
            default: return null;
        }
    }

    private static ZALTETRA.Command.CommandSection Commands { get { return v1.Sections.CommandSectionv1.ConfigSection; } }
    private static ZALTETRA.Config.ConfigSection Config { get { return v1.Sections.ConfigSectionv1.Config_section; } }
    private static ZALTETRA.State.StateSection State { get { return v1.Sections.StateSectionv1.sSection; } }
    private static ZALTETRA.Data.DataSection Data { get { return v1.Sections.DataSectionv1.data_section; } }
    private static ZALTETRA.Journal.JournalSection Journals { get { return v1.Sections.JournalSectionv1.jsection; } }

    //функция обратного вызова хоста (ход выполнения) - указателем, как её принимают разделы
    private static unsafe void* CallBack(ptrProcessCallBack fProcessCallBack)
    {
        return fProcessCallBack == null ? null : Marshal.GetFunctionPointerForDelegate(fProcessCallBack).ToPointer();
    }

    //неверный идентификатор раздела, элемента, группы, параметра или значения
    private static bool IsWrongID(Exception e)
    {
        return e is KeyNotFoundException || e is ArgumentOutOfRangeException || e is InvalidCastException || e is NullReferenceException;
    }

    internal static unsafe int GetItemsCount(byte SectionType, int* pItemCount)
    {
        *pItemCount = 0;
        Section section = GetSection(SectionType);
        if (section == null)
            return ERROR_ID;
        section.GetItemCount(pItemCount);
        return ERROR_OK;
    }

    internal static unsafe int GetItemDescription(byte SectionType, int ItemID, ITEM_DESC* pItemDesc)
    {
        Section section = GetSection(SectionType);
        if (section == null)
            return ERROR_ID;
        try { section.GetItemDescription(ItemID, pItemDesc); }
        catch (Exception e) when (IsWrongID(e)) { return ERROR_ID; }
        return ERROR_OK;
    }
    #endregion

    #region Информация
    internal static unsafe int GetInfoCount(int* pCount)
    {
        v1.Sections.InfoSectionv1.iSection.GetInfoCount(pCount);
        return ERROR_OK;
    }

    internal static unsafe int GetInfoDesc(int InfoID, int* pCaptionID)
    {
        try { *pCaptionID = v1.Sections.InfoSectionv1.iSection.GetInfoItem(InfoID).GetCaptionID(); }
        catch (Exception e) when (IsWrongID(e)) { return ERROR_ID; }
        return ERROR_OK;
    }

    internal static unsafe int GetInformation(SESSION Session, INFO_DESC* pInfo, uint Count, ptrProcessCallBack fProcessCallBack)
    {
        v1.Sections.InfoSectionv1.iSection.GetInformation(Session, pInfo, Count, CallBack(fProcessCallBack));
        return ERROR_OK;
    }
    #endregion

    #region Команды
    internal static unsafe int GetCommandEditorCount(int CommandID, int* pCount)
    {
        try { Commands.GetCommandEditorCount(CommandID, pCount); }
        catch (Exception e) when (IsWrongID(e)) { return ERROR_ID; }
        return ERROR_OK;
    }

    //описатели редакторов команд и конфигурации одинаковы
    internal static unsafe int GetCommandEditorDesc(int CommandID, int EditorID, COMMAND_EDITOR_DESC* pDesc)
    {
        try { Commands.GetCommandEditorDesc(CommandID, EditorID, (EDITOR_DESC*)pDesc); }
        catch (Exception e) when (IsWrongID(e)) { return ERROR_ID; }
        return ERROR_OK;
    }

    internal static unsafe int GetCommandEditorItemDesc(int CommandID, int EditorID, int ItemID, COMMAND_EDITOR_ITEM_DESC* pDesc)
    {
        try { Commands.GetCommandEditorItemDesc(CommandID, EditorID, ItemID, (EDITOR_ITEM_DESC*)pDesc); }
        catch (Exception e) when (IsWrongID(e)) { return ERROR_ID; }
        return ERROR_OK;
    }

    internal static unsafe int GetCommandValueCount(int CommandID, int* pCount)
    {
        try { Commands.GetCommandValueCount(CommandID, pCount); }
        catch (Exception e) when (IsWrongID(e)) { return ERROR_ID; }
        return ERROR_OK;
    }

    internal static unsafe int GetCommandValueDesc(int CommandID, int ValueID, COMMAND_VALUE_DESC* pDesc)
    {
        try { Commands.GetCommandValueDesc(CommandID, ValueID, pDesc); }
        catch (Exception e) when (IsWrongID(e)) { return ERROR_ID; }
        return ERROR_OK;
    }

    internal static unsafe int ExecuteCommand(SESSION Session, int CommandID, COMMAND_VALUE* pValue, uint Count)
    {
        try { Commands.ExecuteCommand(Session, CommandID, pValue, Count); }
        catch (Exception e) when (e is KeyNotFoundException) { return ERROR_ID; }
        return ERROR_OK;
    }
    #endregion

    #region Конфигурация
    internal static unsafe int GetEditorCount(int ConfigID, int* pCount)
    {
        try { Config.GetEditorCount(ConfigID, pCount); }
        catch (Exception e) when (IsWrongID(e)) { return ERROR_ID; }
        return ERROR_OK;
    }

    internal static unsafe int GetEditorDesc(int ConfigID, int EditorID, EDITOR_DESC* pDesc)
    {
        try { Config.GetEditorDesc(ConfigID, EditorID, pDesc); }
        catch (Exception e) when (IsWrongID(e)) { return ERROR_ID; }
        return ERROR_OK;
    }

    internal static unsafe int GetEditorItemDesc(int ConfigID, int EditorID, int ItemID, EDITOR_ITEM_DESC* pDesc)
    {
        try { Config.GetEditorItemDesc(ConfigID, EditorID, ItemID, pDesc); }
        catch (Exception e) when (IsWrongID(e)) { return ERROR_ID; }
        return ERROR_OK;
    }

    internal static unsafe int GetConfigDesc(int ConfigID, CONFIG_DESC* pDesc)
    {
        try { Config.GetConfigDesc(ConfigID, pDesc); }
        catch (Exception e) when (IsWrongID(e)) { return ERROR_ID; }
        return ERROR_OK;
    }

    internal static unsafe int GetGroupDesc(int ConfigID, int GroupID, GROUP_DESC* pDesc)
    {
        try { Config.GetGroupDesc(ConfigID, GroupID, pDesc); }
        catch (Exception e) when (IsWrongID(e)) { return ERROR_ID; }
        return ERROR_OK;
    }

    internal static unsafe int GetParameterDesc(int ConfigID, int GroupID, int ParameterID, PARAMETER_DESC* pDesc)
    {
        try { Config.GetParameterDesc(ConfigID, GroupID, ParameterID, pDesc); }
        catch (Exception e) when (IsWrongID(e)) { return ERROR_ID; }
        return ERROR_OK;
    }

    internal static unsafe int GetParameterSubGroupIndex(int ConfigID, int GroupID, int ParameterID, int* SubGroupIndex)
    {
        try { Config.GetParameterSubGroupIndex(ConfigID, GroupID, ParameterID, SubGroupIndex); }
        catch (Exception e) when (IsWrongID(e)) { return ERROR_ID; }
        return ERROR_OK;
    }

    internal static unsafe int GetValueDesc(int ConfigID, int GroupID, int ValueID, int* pCaptionID)
    {
        try { Config.GetValueDesc(ConfigID, GroupID, ValueID, pCaptionID); }
        catch (Exception e) when (IsWrongID(e)) { return ERROR_ID; }
        return ERROR_OK;
    }

    internal static unsafe int GetValueEditor(int ConfigID, int GroupID, int ParameterID, int ValueID, int* pEditorID)
    {
        try { Config.GetValueEditor(ConfigID, GroupID, ParameterID, ValueID, pEditorID); }
        catch (Exception e) when (IsWrongID(e)) { return ERROR_ID; }
        return ERROR_OK;
    }

    //Action: 0 - чтение, 1 - запись
    internal static unsafe int ExecuteValue(SESSION Session, byte Action, REQ_VALUE* Value, uint Count, ptrProcessCallBack fProcessCallBack)
    {
        Config.ExecuteValue(Session, Action, Value, Count, CallBack(fProcessCallBack));
        return ERROR_OK;
    }
    #endregion

    #region Состояние
    internal static unsafe int GetViewerCount(int StateID, int* pCount)
    {
        try { State.GetViewerCount(StateID, pCount); }
        catch (Exception e) when (IsWrongID(e)) { return ERROR_ID; }
        return ERROR_OK;
    }

    internal static unsafe int GetViewerDesc(int StateID, int ViewerID, VIEWER_DESC* pDesc)
    {
        try { State.GetViewerDesc(StateID, ViewerID, pDesc); }
        catch (Exception e) when (IsWrongID(e)) { return ERROR_ID; }
        return ERROR_OK;
    }

    internal static unsafe int GetViewerItemDesc(int StateID, int ViewerID, int ItemID, int* pCaptionID)
    {
        try { State.GetViewerItemDesc(StateID, ViewerID, ItemID, pCaptionID); }
        catch (Exception e) when (IsWrongID(e)) { return ERROR_ID; }
        return ERROR_OK;
    }

    internal static unsafe int GetStateGroupCount(int StateID, int* pCount)
    {
        try { State.GetStateGroupCount(StateID, pCount); }
        catch (Exception e) when (IsWrongID(e)) { return ERROR_ID; }
        return ERROR_OK;
    }

    internal static unsafe int GetStateGroupDesc(int StateID, int GroupID, STATE_GROUP_DESC* pDesc)
    {
        try { State.GetStateGroupDesc(StateID, GroupID, pDesc); }
        catch (Exception e) when (IsWrongID(e)) { return ERROR_ID; }
        return ERROR_OK;
    }

    internal static unsafe int GetStateParameterDesc(int StateID, int GroupID, int ParameterID, int* pCaptionID)
    {
        try { State.GetStateParameterDesc(StateID, GroupID, ParameterID, pCaptionID); }
        catch (Exception e) when (IsWrongID(e)) { return ERROR_ID; }
        return ERROR_OK;
    }

    internal static unsafe int GetStateParameterSubGroupIndex(int StateID, int GroupID, int ParameterID, int* SubGroupIndex)
    {
        try { State.GetStateParameterSubGroupIndex(StateID, GroupID, ParameterID, SubGroupIndex); }
        catch (Exception e) when (IsWrongID(e)) { return ERROR_ID; }
        return ERROR_OK;
    }

    internal static unsafe int GetStateValueDesc(int StateID, int GroupID, int ValueID, int* pCaptionID)
    {
        try { State.GetStateValueDesc(StateID, GroupID, ValueID, pCaptionID); }
        catch (Exception e) when (IsWrongID(e)) { return ERROR_ID; }
        return ERROR_OK;
    }

    internal static unsafe int GetStateValueViewer(int StateID, int GroupID, int ParameterID, int ValueID, int* pViewerID)
    {
        try { State.GetStateValueViewer(StateID, GroupID, ParameterID, ValueID, pViewerID); }
        catch (Exception e) when (IsWrongID(e)) { return ERROR_ID; }
        return ERROR_OK;
    }

    internal static unsafe int GetStateValue(SESSION Session, REQ_VALUE* Value, uint Count, ptrProcessCallBack fProcessCallBack)
    {
        State.GetStateValue(Session, Value, Count, CallBack(fProcessCallBack));
        return ERROR_OK;
    }
    #endregion

    #region Данные
    internal static unsafe int GetDataDesc(int DataID, DATA_DESC* pDesc)
    {
        try { Data.GetDataDesc(DataID, pDesc); }
        catch (Exception e) when (IsWrongID(e)) { return ERROR_ID; }
        return ERROR_OK;
    }

    internal static unsafe int GetMCDesc(int DataID, int Index, MC_DESC* pDesc)
    {
        try { Data.GetMCDesc(DataID, Index, pDesc); }
        catch (Exception e) when (IsWrongID(e)) { return ERROR_ID; }
        return ERROR_OK;
    }

    internal static unsafe int GetTariffDesc(int DataID, int Index, TARIFF_DESC* pDesc)
    {
        try { Data.GetTariffDesc(DataID, Index, pDesc); }
        catch (Exception e) when (IsWrongID(e)) { return ERROR_ID; }
        return ERROR_OK;
    }

    //сессию, открытую обработчиками данных, закрыть
    private static void CloseSes(bool isOpenSes)
    {
        if (isOpenSes)
            ce308.Prot.dll.CloseSes();
    }

    internal static unsafe int GetDataInfo(SESSION Session, DATA_INFO* pDataInfo, uint Count)
    {
        bool isOpenSes = false;
        try { Data.GetDataInfo(Session, pDataInfo, Count, &isOpenSes); }
        finally { CloseSes(isOpenSes); }
        return ERROR_OK;
    }

    internal static unsafe int GetMCInfo(SESSION Session, MC_INFO* pMCInfo, uint Count, ptrProcessCallBack fProcessCallBack)
    {
        bool isOpenSes = false;
        try { Data.GetMCInfo(Session, pMCInfo, Count, CallBack(fProcessCallBack), &isOpenSes); }
        finally { CloseSes(isOpenSes); }
        return ERROR_OK;
    }

    internal static unsafe int GetData(SESSION Session, REQ_DATA* pReqData, uint Count, ptrProcessCallBack fProcessCallBack)
    {
        bool isOpenSes = false;
        try { Data.GetData(Session, pReqData, Count, CallBack(fProcessCallBack), &isOpenSes); }
        finally { CloseSes(isOpenSes); }
        return ERROR_OK;
    }
    #endregion

    #region Журналы
    internal static unsafe int GetJournalSourceCount(int JournalID, int* pCount)
    {
        try { Journals.GetJournalSourceCount(JournalID, pCount); }
        catch (Exception e) when (IsWrongID(e)) { return ERROR_ID; }
        return ERROR_OK;
    }

    internal static unsafe int GetJournalSourceDesc(int JournalID, int Index, JOURNAL_SOURCE_DESC* pDesc)
    {
        try { Journals.GetJournalSourceDesc(JournalID, Index, pDesc); }
        catch (Exception e) when (IsWrongID(e)) { return ERROR_ID; }
        return ERROR_OK;
    }

    internal static unsafe int GetEventValueCount(int JournalID, int* pCount)
    {
        try { Journals.GetEventValueCount(JournalID, pCount); }
        catch (Exception e) when (IsWrongID(e)) { return ERROR_ID; }
        return ERROR_OK;
    }

    internal static unsafe int GetEventValueDesc(int JournalID, int ValueID, EVENT_VALUE_DESC* pDesc)
    {
        try { Journals.GetEventValueDesc(JournalID, ValueID, pDesc); }
        catch (Exception e) when (IsWrongID(e)) { return ERROR_ID; }
        return ERROR_OK;
    }

    internal static unsafe int GetEventValueItemDesc(int JournalID, int ValueID, int ItemID, int* pCaptionID)
    {
        try { Journals.GetEventValueItemDesc(JournalID, ValueID, ItemID, pCaptionID); }
        catch (Exception e) when (IsWrongID(e)) { return ERROR_ID; }
        return ERROR_OK;
    }

    //чтение событий: сессию, открытую источником журнала, закрыть
    internal static unsafe int GetJournalEvents(SESSION Session, int JournalID, int SourceID, DATETIME StartDT, DATETIME EndDT, uint* pCount, ptrProcessCallBack fProcessCallBack)
    {
        *pCount = 0;
        ZALTETRA.Journal.JournalSection.isOpenSes = false;
        try { Journals.GetJournalEvents(Session, JournalID, SourceID, StartDT, EndDT, pCount, CallBack(fProcessCallBack)); }
        catch (Exception e) when (e is KeyNotFoundException) { return ERROR_ID; }
        finally { CloseSes(ZALTETRA.Journal.JournalSection.isOpenSes); }
        return ERROR_OK;
    }

    internal static unsafe int GetJournalEventDesc(int JournalID, int SourceID, int EventID, DATETIME* pEventDT, EVENT_VALUE* pValue, uint Count)
    {
        try { Journals.GetJournalEventDesc(JournalID, SourceID, EventID, pEventDT, pValue, Count); }
        catch (Exception e) when (IsWrongID(e)) { return ERROR_ID; }
        return ERROR_OK;
    }
    #endregion
}
