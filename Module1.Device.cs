using System;
using System.Collections.Generic;
using System.Globalization;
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
        // Only index 0 is valid, because GetDeviceDescription reports a single supported device.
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
            // Item listing for the data section uses data_tree. Descriptor and read calls go
            // through data_section (the Data property).
            case (byte)ZALTETRA.SectionType.DATA: return v1.Sections.DataSectionv1.data_tree;
            case (byte)ZALTETRA.SectionType.JOURNAL: return v1.Sections.JournalSectionv1.jsection;
            case (byte)ZALTETRA.SectionType.FUNCTION: return v1.Sections.FuncSectionv1.funcSection;
            // An unknown section type gives null, which the callers turn into ERROR_ID.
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
        // A null callback is passed to the sections as a null pointer.
        return fProcessCallBack == null ? null : Marshal.GetFunctionPointerForDelegate(fProcessCallBack).ToPointer();
    }

    //неверный идентификатор раздела, элемента, группы, параметра или значения
    private static bool IsWrongID(Exception e)
    {
        // These exceptions from section lookups are taken as a wrong host ID. Any other exception
        // propagates to the caller.
        return e is KeyNotFoundException || e is ArgumentOutOfRangeException || e is InvalidCastException || e is NullReferenceException;
    }

    //вызов по номерам хоста: неверный номер - ERROR_ID
    private static int ById(Action call)
    {
        try { call(); }
        catch (Exception e) when (IsWrongID(e)) { return ERROR_ID; }
        return ERROR_OK;
    }

    internal static unsafe int GetItemsCount(byte SectionType, int* pItemCount)
    {
        *pItemCount = 0;
        Section section = GetSection(SectionType);
        // The count is zeroed first, so an unknown section reports 0 together with ERROR_ID.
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
        return ById(() => section.GetItemDescription(ItemID, pItemDesc));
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
        return ById(() => *pCaptionID = v1.Sections.InfoSectionv1.iSection.GetInfoItem(InfoID).GetCaptionID());
    }

    internal static unsafe int GetInformation(SESSION Session, INFO_DESC* pInfo, uint Count, ptrProcessCallBack fProcessCallBack)
    {
        try { v1.Sections.InfoSectionv1.iSection.GetInformation(Session, pInfo, Count, CallBack(fProcessCallBack)); }
        catch (ce308.ProtocolException e) when (e.Code != ERR_DEVICE) { return e.Code; }
        return ERROR_OK;
    }
    #endregion

    #region Поиск, сеанс, дата и время (ошибка обмена - код хоста; ERR_DEVICE - исключение с текстом ошибки)
    private static ce308.Protocol Prot { get { return ce308.Prot.dll; } }

    //строка в буфер вызывающего (не более Length символов с нулём)
    private static unsafe void WriteString(IntPtr pBuffer, string Text, int Length)
    {
        // Text shorter than Length is written whole. Otherwise it is cut to Length - 1 characters
        // to leave room for the terminating zero. For example, Length 8 and "123456789" give
        // "1234567".
        Tools.StrToWchar(Text.Length < Length ? Text : Text.Substring(0, Length - 1), pBuffer);
    }

    //заводской номер счётчика открытой сессии: SNUMB (DL/T 645 - адрес счётчика)
    internal static string SerialNumber()
    {
        // DL/T 645 has no SNUMB, so the meter address is used as the number.
        if (Prot.IsDLT)
            return Prot.GetCEAddress();
        Prot.Read("SNUMB()");
        // An empty reply gives an empty string rather than an exception.
        return Prot.valuesArr.Count > 0 ? Prot.valuesArr[0] : "";
    }

    //модель и версия счётчика открытой сессии из идентификации (DL/T 645 - нет)
    internal static string ModelVersion()
    {
        return Prot.IsDLT ? null : Prot.Model + " v" + Prot.Version;
    }

    //описание версии устройства (DeviceDllList[].Device[].Desc) и номер; модель не этого модуля - устройство не найдено
    private static unsafe void FillDeviceInformation(DEVICE_INFORMATION* pInfo)
    {
        // The empty check is needed because IndexOf("") returns 0 and would match any model.
        // Otherwise the model must occur case-insensitively in DEVICE_DESCRIPTION, so "ce208" is
        // accepted.
        if (Prot.Model == "" || DEVICE_DESCRIPTION.IndexOf(Prot.Model, StringComparison.OrdinalIgnoreCase) < 0)
            throw new ce308.ProtocolException(ERR_NO_DEVICE);
        WriteString(pInfo->Description, DEVICE_DESCRIPTION, AdminTools.cConst.MAX_STRING.Length);
        WriteString(pInfo->SerialNumber, SerialNumber(), AdminTools.cConst.MAX_STRING.Length);
    }

    private static DateTime ParseDT(string Value, string Format)
    {
        DateTime dt;
        // The exact invariant-culture parse turns any malformed meter reply into ERR_EXCHANGE.
        if (!DateTime.TryParseExact(Value, Format, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
            throw new ce308.ProtocolException(ERR_EXCHANGE);
        return dt;
    }

    //часы счётчика: IEC 61107 - DATE_ (нн.дд.мм.гг) и TIME_ (чч:мм:сс), DL/T 645 - 04.00.01.01 (ГГММДДнн) и 04.00.01.02 (ччммсс)
    internal static DateTime ReadClock()
    {
        if (Prot.IsDLT)
        {
            Prot.Read("04.00.01.01");
            string date = Prot.valuesArr[0];
            Prot.Read("04.00.01.02");
            // The date reply is YYMMDDww. Its first six characters drop the weekday before the
            // time is appended.
            return ParseDT(date.Substring(0, Math.Min(6, date.Length)) + Prot.valuesArr[0], "yyMMddHHmmss");
        }
        Prot.Read("DATE_()");
        string d = Prot.valuesArr.Count > 0 ? Prot.valuesArr[0] : "";
        Prot.Read("TIME_()");
        // The DATE_ reply starts with the weekday. Its last 8 characters keep only dd.MM.yy. A
        // shorter reply is taken whole and fails the parse with ERR_EXCHANGE.
        return ParseDT(d.Substring(Math.Max(0, d.Length - 8)) + " " + (Prot.valuesArr.Count > 0 ? Prot.valuesArr[0] : ""), "dd.MM.yy HH:mm:ss");
    }

    //запись часов: дата (withDate) и время
    private static void WriteClock(DateTime dt, bool withDate)
    {
        // The weekday goes in as two digits with Sunday as 00, following DayOfWeek. It comes after
        // the date for DL/T 645 and before it for IEC 61107.
        string ww = ((int)dt.DayOfWeek).ToString("00");
        if (Prot.IsDLT)
        {
            if (withDate)
                Prot.Write("04.00.01.01(" + dt.ToString("yyMMdd", CultureInfo.InvariantCulture) + ww + ")");
            Prot.Write("04.00.01.02(" + dt.ToString("HHmmss", CultureInfo.InvariantCulture) + ")");
            return;
        }
        if (withDate)
            Prot.Write("DATE_(" + ww + "." + dt.ToString("dd.MM.yy", CultureInfo.InvariantCulture) + ")");
        Prot.Write("TIME_(" + dt.ToString("HH:mm:ss", CultureInfo.InvariantCulture) + ")");
    }

    //переход лето/зима: IEC 61107 - даты TSUWI, DL/T 645 - правила 04.00.05.B0/B1 (ГГ ММ неделя день_недели чч мм, как их читает
    //CTimeItem); 2 - переход по датам, 0 - без перехода; Summer - летнее время
    private static byte ReadDst(DateTime Local, out bool Summer)
    {
        DateTime start, end;
        Summer = false;
        if (Prot.IsDLT)
        {
            Prot.Read("04.00.05.B0");
            start = DltRule(Local.Year, Prot.valuesArr[0]);
            Prot.Read("04.00.05.B1");
            end = DltRule(Local.Year, Prot.valuesArr[0]);
        }
        else
        {
            Prot.Read("TSUWI()");
            if (Prot.valuesArr.Count < 2)
                return 0;
            start = ParseDT(Prot.valuesArr[0], "dd.MM.yy,HH:mm:ss");
            end = ParseDT(Prot.valuesArr[1], "dd.MM.yy,HH:mm:ss");
        }
        // Summer time is the half-open interval from start up to, but not including, end.
        Summer = Local >= start && Local < end;
        return 2;
    }

    //дата перехода по правилу DL/T 645: год (00 - каждый), месяц, неделя месяца (5 - последняя), день недели (0 - воскресенье), время
    private static DateTime DltRule(int Year, string Hex)
    {
        int yy, month, hh, mm;
        // Character layout: 0-1 year, 2-3 month, 4 week, 5 weekday, 6-7 hour, 8-9 minute. The
        // fields are parsed as decimal, and anything else is ERR_EXCHANGE.
        if (Hex.Length < 10 || !int.TryParse(Hex.Substring(0, 2), out yy) || !int.TryParse(Hex.Substring(2, 2), out month) || month < 1 || month > 12
            || !int.TryParse(Hex.Substring(6, 2), out hh) || !int.TryParse(Hex.Substring(8, 2), out mm))
            throw new ce308.ProtocolException(ERR_EXCHANGE);
        // Year 00 means every year, so the year of the meter's local time is used. Otherwise it is
        // 2000 + yy.
        DateTime first = new DateTime(yy == 0 ? Year : 2000 + yy, month, 1);
        // Weekday 0 and week 5 in a month whose 1st is a Wednesday (3): (0 - 3 + 7) % 7 = 4 gives
        // day 5, and 7 * 4 more gives day 33. That spills into the next month, so the loop below
        // steps back to the last Sunday. Week 0 and week 1 both give the first occurrence.
        DateTime day = first.AddDays(((Hex[5] - '0') - (int)first.DayOfWeek + 7) % 7 + 7 * Math.Max(0, (Hex[4] - '0') - 1));
        while (day.Month != month)
            day = day.AddDays(-7);
        // The modulo keeps the added hours and minutes inside the found day.
        return day.AddHours(hh % 24).AddMinutes(mm % 60);
    }

    private static unsafe void SetDevDT(DEV_DT* p, DateTime t)
    {
        p->Year = (ushort)t.Year;
        p->Month = (ushort)t.Month;
        p->Day = (ushort)t.Day;
        p->Hour = (ushort)t.Hour;
        p->Min = (ushort)t.Minute;
        p->Sec = (ushort)t.Second;
        // Milliseconds are always 0. DayOfWeek counts from Sunday = 0.
        p->MSec = 0;
        p->DayOfWeek = (ushort)t.DayOfWeek;
    }

    //поиск: идентификация и заводской номер
    internal static int Search(SESSION Session, IntPtr pSerialNumber, byte Length)
    {
        try
        {
            // The session is opened only for the search and is always closed in finally, even on
            // success.
            Prot.OpenSesWhithIdentif(Session, true);
            WriteString(pSerialNumber, SerialNumber(), Length);
            return ERROR_OK;
        }
        catch (ce308.ProtocolException e) when (e.Code != ERR_DEVICE) { return e.Code; }
        finally { Prot.CloseSes(); }
    }

    //поиск: версия устройства по идентификации и заводской номер
    internal static unsafe int SearchEx(SESSION Session, DEVICE_INFORMATION* DeviceInformation)
    {
        try
        {
            Prot.OpenSesWhithIdentif(Session, true);
            FillDeviceInformation(DeviceInformation);
            return ERROR_OK;
        }
        catch (ce308.ProtocolException e) when (e.Code != ERR_DEVICE) { return e.Code; }
        finally { Prot.CloseSes(); }
    }

    //сеанс: открыть (идентификация и пароль) и оставить открытым до Disconnect
    internal static int Connect(SESSION Session)
    {
        // On success the session stays open until Disconnect.
        try { Prot.OpenSesWhithIdentif(Session, true); }
        catch (ce308.ProtocolException e) when (e.Code != ERR_DEVICE) { return e.Code; }
        return ERROR_OK;
    }

    internal static unsafe int ConnectEx(SESSION Session, DEVICE_INFORMATION* DeviceInformation)
    {
        try
        {
            Prot.OpenSesWhithIdentif(Session, true);
            FillDeviceInformation(DeviceInformation);
        }
        catch (ce308.ProtocolException e) when (e.Code != ERR_DEVICE) { Prot.CloseSes(); return e.Code; }
        return ERROR_OK;
    }

    internal static int Disconnect(SESSION Session)
    {
        return Prot.CloseSes();
    }

    //дата и время счётчика (местные), пояс - пояс компьютера (часы счётчика идут по местному времени), переход лето/зима
    internal static unsafe int GetDateTime(SESSION Session, DEV_DT* pGMT, DEV_DT* pLocal, byte* pTimeZone, byte* pDst)
    {
        try
        {
            Prot.OpenSesWhithIdentif(Session, true);
            DateTime local = ReadClock();
            bool summer;
            *pDst = ReadDst(local, out summer);
            // BaseUtcOffset excludes the computer's daylight saving. The summer hour comes from
            // the meter's own rules instead.
            TimeSpan zone = TimeZoneInfo.Local.BaseUtcOffset;
            *pTimeZone = (byte)Math.Max(0, Math.Min(24, 12 + zone.Hours));
            SetDevDT(pLocal, local);
            // GMT is local minus the base offset, minus one more hour in summer. For example,
            // 12:00 at UTC+3 in summer gives 08:00.
            SetDevDT(pGMT, local - zone - (summer ? TimeSpan.FromHours(1) : TimeSpan.Zero));
            return ERROR_OK;
        }
        catch (ce308.ProtocolException e) when (e.Code != ERR_DEVICE) { return e.Code; }
        finally { Prot.CloseSes(); }
    }

    //установка часов счётчика: местные дата и время компьютера
    internal static int SetDateTime(SESSION Session, DATETIME GMT, DATETIME Local)
    {
        try
        {
            Prot.OpenSesWhithIdentif(Session, true);
            // Only the local time is written, date included. The GMT argument is not used.
            WriteClock(new DateTime(Local.Year, Local.Month, Local.Day, Local.Hour, Local.Min, Local.Sec), true);
            return ERROR_OK;
        }
        catch (ce308.ProtocolException e) when (e.Code != ERR_DEVICE) { return e.Code; }
        finally { Prot.CloseSes(); }
    }

    //коррекция: время счётчика (без даты) ставится по компьютеру; в CORRECTION - новое время и поправка в секундах
    internal static unsafe int TimeCorrection(SESSION Session, CORRECTION* Correction)
    {
        try
        {
            Prot.OpenSesWhithIdentif(Session, true);
            // The meter is read before the clock is written, so Difference measures the clock
            // before correction.
            DateTime meter = ReadClock();
            DateTime now = DateTime.Now;
            // Only the time of day is written. Difference still includes any date mismatch.
            WriteClock(now, false);
            Correction->DT.Year = (ushort)now.Year;
            Correction->DT.Month = (ushort)now.Month;
            Correction->DT.Day = (ushort)now.Day;
            Correction->DT.Hour = (ushort)now.Hour;
            Correction->DT.Min = (ushort)now.Minute;
            Correction->DT.Sec = (ushort)now.Second;
            // A positive Difference means the meter was behind the computer. A meter at 10:00:05
            // against a computer at 10:00:00 gives -5.
            Correction->Difference = (int)Math.Round((now - meter).TotalSeconds);
            return ERROR_OK;
        }
        catch (ce308.ProtocolException e) when (e.Code != ERR_DEVICE) { return e.Code; }
        finally { Prot.CloseSes(); }
    }
    #endregion

    #region Команды
    internal static unsafe int GetCommandEditorCount(int CommandID, int* pCount)
    {
        return ById(() => Commands.GetCommandEditorCount(CommandID, pCount));
    }

    //описатели редакторов команд и конфигурации одинаковы
    internal static unsafe int GetCommandEditorDesc(int CommandID, int EditorID, COMMAND_EDITOR_DESC* pDesc)
    {
        return ById(() => Commands.GetCommandEditorDesc(CommandID, EditorID, (EDITOR_DESC*)pDesc));
    }

    internal static unsafe int GetCommandEditorItemDesc(int CommandID, int EditorID, int ItemID, COMMAND_EDITOR_ITEM_DESC* pDesc)
    {
        return ById(() => Commands.GetCommandEditorItemDesc(CommandID, EditorID, ItemID, (EDITOR_ITEM_DESC*)pDesc));
    }

    internal static unsafe int GetCommandValueCount(int CommandID, int* pCount)
    {
        return ById(() => Commands.GetCommandValueCount(CommandID, pCount));
    }

    internal static unsafe int GetCommandValueDesc(int CommandID, int ValueID, COMMAND_VALUE_DESC* pDesc)
    {
        return ById(() => Commands.GetCommandValueDesc(CommandID, ValueID, pDesc));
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
        return ById(() => Config.GetEditorCount(ConfigID, pCount));
    }

    internal static unsafe int GetEditorDesc(int ConfigID, int EditorID, EDITOR_DESC* pDesc)
    {
        return ById(() => Config.GetEditorDesc(ConfigID, EditorID, pDesc));
    }

    internal static unsafe int GetEditorItemDesc(int ConfigID, int EditorID, int ItemID, EDITOR_ITEM_DESC* pDesc)
    {
        return ById(() => Config.GetEditorItemDesc(ConfigID, EditorID, ItemID, pDesc));
    }

    internal static unsafe int GetConfigDesc(int ConfigID, CONFIG_DESC* pDesc)
    {
        return ById(() => Config.GetConfigDesc(ConfigID, pDesc));
    }

    internal static unsafe int GetGroupDesc(int ConfigID, int GroupID, GROUP_DESC* pDesc)
    {
        return ById(() => Config.GetGroupDesc(ConfigID, GroupID, pDesc));
    }

    internal static unsafe int GetParameterDesc(int ConfigID, int GroupID, int ParameterID, PARAMETER_DESC* pDesc)
    {
        return ById(() => Config.GetParameterDesc(ConfigID, GroupID, ParameterID, pDesc));
    }

    internal static unsafe int GetParameterSubGroupIndex(int ConfigID, int GroupID, int ParameterID, int* SubGroupIndex)
    {
        return ById(() => Config.GetParameterSubGroupIndex(ConfigID, GroupID, ParameterID, SubGroupIndex));
    }

    internal static unsafe int GetValueDesc(int ConfigID, int GroupID, int ValueID, int* pCaptionID)
    {
        return ById(() => Config.GetValueDesc(ConfigID, GroupID, ValueID, pCaptionID));
    }

    internal static unsafe int GetValueEditor(int ConfigID, int GroupID, int ParameterID, int ValueID, int* pEditorID)
    {
        return ById(() => Config.GetValueEditor(ConfigID, GroupID, ParameterID, ValueID, pEditorID));
    }

    //Action: 0 - чтение, 1 - запись
    internal static unsafe int ExecuteValue(SESSION Session, byte Action, REQ_VALUE* Value, uint Count, ptrProcessCallBack fProcessCallBack)
    {
        // There is no exception handling here. Section errors propagate to the host call.
        Config.ExecuteValue(Session, Action, Value, Count, CallBack(fProcessCallBack));
        return ERROR_OK;
    }
    #endregion

    #region Состояние
    internal static unsafe int GetViewerCount(int StateID, int* pCount)
    {
        return ById(() => State.GetViewerCount(StateID, pCount));
    }

    internal static unsafe int GetViewerDesc(int StateID, int ViewerID, VIEWER_DESC* pDesc)
    {
        return ById(() => State.GetViewerDesc(StateID, ViewerID, pDesc));
    }

    internal static unsafe int GetViewerItemDesc(int StateID, int ViewerID, int ItemID, int* pCaptionID)
    {
        return ById(() => State.GetViewerItemDesc(StateID, ViewerID, ItemID, pCaptionID));
    }

    internal static unsafe int GetStateGroupCount(int StateID, int* pCount)
    {
        return ById(() => State.GetStateGroupCount(StateID, pCount));
    }

    internal static unsafe int GetStateGroupDesc(int StateID, int GroupID, STATE_GROUP_DESC* pDesc)
    {
        return ById(() => State.GetStateGroupDesc(StateID, GroupID, pDesc));
    }

    internal static unsafe int GetStateParameterDesc(int StateID, int GroupID, int ParameterID, int* pCaptionID)
    {
        return ById(() => State.GetStateParameterDesc(StateID, GroupID, ParameterID, pCaptionID));
    }

    internal static unsafe int GetStateParameterSubGroupIndex(int StateID, int GroupID, int ParameterID, int* SubGroupIndex)
    {
        return ById(() => State.GetStateParameterSubGroupIndex(StateID, GroupID, ParameterID, SubGroupIndex));
    }

    internal static unsafe int GetStateValueDesc(int StateID, int GroupID, int ValueID, int* pCaptionID)
    {
        return ById(() => State.GetStateValueDesc(StateID, GroupID, ValueID, pCaptionID));
    }

    internal static unsafe int GetStateValueViewer(int StateID, int GroupID, int ParameterID, int ValueID, int* pViewerID)
    {
        return ById(() => State.GetStateValueViewer(StateID, GroupID, ParameterID, ValueID, pViewerID));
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
        return ById(() => Data.GetDataDesc(DataID, pDesc));
    }

    internal static unsafe int GetMCDesc(int DataID, int Index, MC_DESC* pDesc)
    {
        return ById(() => Data.GetMCDesc(DataID, Index, pDesc));
    }

    internal static unsafe int GetTariffDesc(int DataID, int Index, TARIFF_DESC* pDesc)
    {
        return ById(() => Data.GetTariffDesc(DataID, Index, pDesc));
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
        // The section sets isOpenSes when it opens a session. Finally closes the session only
        // then, even when an exception leaves.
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
        return ById(() => Journals.GetJournalSourceCount(JournalID, pCount));
    }

    internal static unsafe int GetJournalSourceDesc(int JournalID, int Index, JOURNAL_SOURCE_DESC* pDesc)
    {
        return ById(() => Journals.GetJournalSourceDesc(JournalID, Index, pDesc));
    }

    internal static unsafe int GetEventValueCount(int JournalID, int* pCount)
    {
        return ById(() => Journals.GetEventValueCount(JournalID, pCount));
    }

    internal static unsafe int GetEventValueDesc(int JournalID, int ValueID, EVENT_VALUE_DESC* pDesc)
    {
        return ById(() => Journals.GetEventValueDesc(JournalID, ValueID, pDesc));
    }

    internal static unsafe int GetEventValueItemDesc(int JournalID, int ValueID, int ItemID, int* pCaptionID)
    {
        return ById(() => Journals.GetEventValueItemDesc(JournalID, ValueID, ItemID, pCaptionID));
    }

    //чтение событий: сессию, открытую источником журнала, закрыть
    internal static unsafe int GetJournalEvents(SESSION Session, int JournalID, int SourceID, DATETIME StartDT, DATETIME EndDT, uint* pCount, ptrProcessCallBack fProcessCallBack)
    {
        *pCount = 0;
        // The journal section reports its session through a static flag. It is cleared before each
        // call so that an earlier call's value cannot close a session this call did not open.
        ZALTETRA.Journal.JournalSection.isOpenSes = false;
        try { Journals.GetJournalEvents(Session, JournalID, SourceID, StartDT, EndDT, pCount, CallBack(fProcessCallBack)); }
        catch (Exception e) when (e is KeyNotFoundException) { return ERROR_ID; }
        finally { CloseSes(ZALTETRA.Journal.JournalSection.isOpenSes); }
        return ERROR_OK;
    }

    internal static unsafe int GetJournalEventDesc(int JournalID, int SourceID, int EventID, DATETIME* pEventDT, EVENT_VALUE* pValue, uint Count)
    {
        return ById(() => Journals.GetJournalEventDesc(JournalID, SourceID, EventID, pEventDT, pValue, Count));
    }
    #endregion
}
