// Заглушка модулей устройств УСПД (ce805.dll, CE805M.dll, uspd164_01m_un.dll - модули устройств типа 2 другого прибора,
// которых здесь нет): описывает конфигурацию со списком счётчиков УСПД (пункт раздела настроек 19 или 6, одна группа:
// параметр - счётчик, значения - его поля) и хранит записанные значения каждого прибора в памяти и в файле
// USPD\<модуль>.txt папки программы (строка "прибор/конфигурация/параметр.значение=значение"). Заголовки - LANGUAGE\<модуль>.lng.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace AdminTools.Stubs
{
    public unsafe class Uspd : cSetting.IDeviceModule
    {
        public const string FOLDER = "USPD";

        //Поле счётчика: заголовок и редактор
        private class FIELD { public int CaptionID; public int EditorID; }
        //Редактор: тип, пределы (или длина строки) и пункты списка (заголовок, значение)
        private class EDITOR { public byte Type; public string Min, Max; public (int Caption, string Value)[] Items = new (int, string)[0]; }
        //Модуль: версии (номер устройства, описание), конфигурация счётчиков, количество счётчиков и поля
        private class MODULE { public string Name; public (int ID, string Desc)[] Versions; public int ConfigID; public int Count; public FIELD[] Fields; }

        private static readonly EDITOR[] Editors =
        {
            new EDITOR { Type = cConst.EDITOR_TYPE_LIST_EL, Items = new[] { (20, "0"), (21, "301"), (22, "303"), (23, "304"), (24, "308") } },
            new EDITOR { Type = cConst.EDITOR_TYPE_EDIT_EL, Min = "0", Max = "65535" },
            new EDITOR { Type = cConst.EDITOR_TYPE_EDIT_ES, Min = "0", Max = "16" },
            new EDITOR { Type = cConst.EDITOR_TYPE_EDIT_EL, Min = "1", Max = "4" }
        };

        private static readonly FIELD Type = new FIELD { CaptionID = 12, EditorID = 0 };
        private static readonly FIELD Channel = new FIELD { CaptionID = 13, EditorID = 3 };
        private static readonly FIELD Address = new FIELD { CaptionID = 14, EditorID = 1 };
        private static readonly FIELD Serial = new FIELD { CaptionID = 15, EditorID = 2 };

        private static readonly MODULE[] Modules =
        {
            new MODULE { Name = "ce805", Versions = new[] { (7, "7_4.1") }, ConfigID = 19, Count = 8, Fields = new[] { Type, Channel, Address, Serial } },
            new MODULE { Name = "CE805M", Versions = new[] { (8, "8_4.5"), (8, "8_4.6") }, ConfigID = 6, Count = 12, Fields = new[] { Type, Address, Serial } },
            new MODULE { Name = "uspd164_01m_un", Versions = new[] { (5, "5_4.0") }, ConfigID = 19, Count = 8, Fields = new[] { Type, Channel, Address, Serial } }
        };

        public static readonly string[] Names = Modules.Select(m => m.Name).ToArray();

        private readonly MODULE Module;
        private readonly Dictionary<string, string> Values = new Dictionary<string, string>();
        private readonly HashSet<string> Sessions = new HashSet<string>();     //приборы с открытым сеансом

        public Uspd(string Name)
        {
            Module = Modules.First(m => m.Name == Name);
            if (File.Exists(FileName))
                foreach (string l in File.ReadAllLines(FileName).Where(l => l.Contains("=")))
                    Values[l.Substring(0, l.IndexOf('='))] = l.Substring(l.IndexOf('=') + 1);
        }

        private string FileName { get { return Path.Combine(cMain.PROG_FOLDER, FOLDER, Module.Name + ".txt"); } }

        private static void Write(IntPtr pBuffer, string Text)
        {
            Marshal.Copy((Text + "\0").ToCharArray(), 0, pBuffer, Text.Length + 1);
        }

        private bool Config(int ConfigID) { return ConfigID == Module.ConfigID; }

        #region Описание модуля и конфигурации
        public int GetDeviceDescription(int* CaptionID, int* SupportDeviceCount)
        {
            *CaptionID = 1;
            *SupportDeviceCount = Module.Versions.Length;
            return 0;
        }

        public int GetSupportDeviceDescription(int Index, SUPPORT_DEVICE_DESCRIPTION* Description)
        {
            if (Index < 0 || Index >= Module.Versions.Length) return cSetting.ERR_NO_DEVICE;
            Description->CaptionID = 2 + Index;
            Description->DeviceID = Module.Versions[Index].ID;
            Write(Description->Description, Module.Versions[Index].Desc);
            return 0;
        }

        public int SetProtocol(IntPtr pFileName) { return 0; }
        public int SetCommunications(IntPtr pFileName) { return 0; }

        public int GetItemsCount(int DeviceID, byte SectionType, int* pItemCount)
        {
            *pItemCount = SectionType == cConst.ITEM_CONFIG ? 1 : 0;
            return 0;
        }

        public int GetItemDescription(int DeviceID, byte SectionType, int ItemID, ITEM_DESC* pItemDesc)
        {
            if (SectionType != cConst.ITEM_CONFIG || ItemID != 0) return cSetting.ERR_NO_DEVICE;
            pItemDesc->Visible = 1;
            pItemDesc->ParentID = -1;
            pItemDesc->CaptionID = 10;
            pItemDesc->ItemType = 0;
            pItemDesc->ID = Module.ConfigID;
            return 0;
        }

        public int GetEditorCount(int DeviceID, int ConfigID, int* pCount)
        {
            *pCount = Config(ConfigID) ? Editors.Length : 0;
            return Config(ConfigID) ? 0 : cSetting.ERR_NO_DEVICE;
        }

        public int GetEditorDesc(int DeviceID, int ConfigID, int EditorID, EDITOR_DESC* pDesc)
        {
            if (!Config(ConfigID) || EditorID < 0 || EditorID >= Editors.Length) return cSetting.ERR_NO_DEVICE;
            pDesc->EditorType = Editors[EditorID].Type;
            Write(pDesc->Format, "");
            Write(pDesc->MinLimit, Editors[EditorID].Min ?? "");
            Write(pDesc->MaxLimit, Editors[EditorID].Max ?? "");
            pDesc->ItemCount = Editors[EditorID].Items.Length;
            return 0;
        }

        public int GetEditorItemDesc(int DeviceID, int ConfigID, int EditorID, int ItemID, EDITOR_ITEM_DESC* pDesc)
        {
            if (!Config(ConfigID) || EditorID < 0 || EditorID >= Editors.Length || ItemID < 0 || ItemID >= Editors[EditorID].Items.Length) return cSetting.ERR_NO_DEVICE;
            pDesc->CaptionID = Editors[EditorID].Items[ItemID].Caption;
            Write(pDesc->ValueBuffer, Editors[EditorID].Items[ItemID].Value);
            return 0;
        }

        public int GetConfigDesc(int DeviceID, int ConfigID, CONFIG_DESC* pDesc)
        {
            pDesc->GroupCount = 1;
            return Config(ConfigID) ? 0 : cSetting.ERR_NO_DEVICE;
        }

        public int GetGroupDesc(int DeviceID, int ConfigID, int GroupID, GROUP_DESC* pDesc)
        {
            if (!Config(ConfigID) || GroupID != 0) return cSetting.ERR_NO_DEVICE;
            pDesc->CaptionID = 10;
            pDesc->ParameterCount = Module.Count;
            pDesc->ValueCount = Module.Fields.Length;
            return 0;
        }

        public int GetParameterDesc(int DeviceID, int ConfigID, int GroupID, int ParameterID, PARAMETER_DESC* pDesc)
        {
            if (!Config(ConfigID) || GroupID != 0 || ParameterID < 0 || ParameterID >= Module.Count) return cSetting.ERR_NO_DEVICE;
            pDesc->CaptionID = 11;
            pDesc->ParamType = 2;           //чтение и запись
            return 0;
        }

        public int GetParameterSubGroupIndex(int DeviceID, int ConfigID, int GroupID, int ParameterID, int* SubGroupIndex)
        {
            *SubGroupIndex = -1;
            return 0;
        }

        public int GetValueDesc(int DeviceID, int ConfigID, int GroupID, int ValueID, int* pCaptionID)
        {
            if (!Config(ConfigID) || ValueID < 0 || ValueID >= Module.Fields.Length) return cSetting.ERR_NO_DEVICE;
            *pCaptionID = Module.Fields[ValueID].CaptionID;
            return 0;
        }

        public int GetValueEditor(int DeviceID, int ConfigID, int GroupID, int ParameterID, int ValueID, int* pEditorID)
        {
            if (!Config(ConfigID) || ValueID < 0 || ValueID >= Module.Fields.Length) return cSetting.ERR_NO_DEVICE;
            *pEditorID = Module.Fields[ValueID].EditorID;
            return 0;
        }
        #endregion

        #region Чтение (Action 0) и запись (1) значений конфигурации прибора сессии
        public int ExecuteValue(SESSION Session, int DeviceID, byte Action, REQ_VALUE* Value, uint Count, ptrProcessCallBack fProcessCallBack)
        {
            string Device = DeviceKey(Session);
            if (!Sessions.Contains(Device)) return cSetting.ERR_NOT_CONNECTED;
            for (uint i = 0; i < Count; i++)
            {
                REQ_VALUE* v = Value + i;
                if (!Config(v->ID) || v->GroupID != 0 || v->ParameterID < 0 || v->ParameterID >= Module.Count || v->ValueID < 0 || v->ValueID >= Module.Fields.Length)
                    return cSetting.ERR_NO_DEVICE;
                string Key = Device + "/" + v->ID + "/" + v->ParameterID + "." + v->ValueID;
                bool Text = Editors[Module.Fields[v->ValueID].EditorID].Type == cConst.EDITOR_TYPE_EDIT_ES;
                string Stored;
                if (!Values.TryGetValue(Key, out Stored)) Stored = Text ? "" : Editors[Module.Fields[v->ValueID].EditorID].Min ?? "0";
                if (Action == 0)
                {
                    if (Text) Write(v->VBuffer, Stored);
                    else Marshal.WriteInt64(v->VBuffer, long.Parse(Stored));
                }
                else
                    Values[Key] = Text ? Marshal.PtrToStringUni(v->VBuffer) : Marshal.ReadInt64(v->VBuffer).ToString();
                v->State = 1;
                if (fProcessCallBack != null && fProcessCallBack(1) == 0) return cSetting.ERR_CANCELED;
            }
            if (Action != 0)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(FileName));
                File.WriteAllLines(FileName, Values.Select(p => p.Key + "=" + p.Value));
            }
            return 0;
        }
        #endregion

        #region Сеанс связи
        private static string DeviceKey(SESSION Session)
        {
            return Session.dNetAddress + "." + Session.dAddress + "." + Marshal.PtrToStringBSTR(Session.Identifier);
        }

        public int Connect(SESSION Session, int DeviceID) { Sessions.Add(DeviceKey(Session)); return 0; }
        public int Disconnect(SESSION Session, int DeviceID) { Sessions.Remove(DeviceKey(Session)); return 0; }
        #endregion

        #region Разделы, которых у заглушки нет
        private const int NO = cSetting.ERR_FUNCTION_NOT_FOUND;
        public int GetInfoCount(int DeviceID, int* pCount) { *pCount = 0; return 0; }
        public int GetInfoDesc(int DeviceID, int InfoID, int* pCaptionID) { return NO; }
        public int GetCommandEditorCount(int DeviceID, int CommandID, int* pCount) { return NO; }
        public int GetCommandEditorDesc(int DeviceID, int CommandID, int EditorID, COMMAND_EDITOR_DESC* pDesc) { return NO; }
        public int GetCommandEditorItemDesc(int DeviceID, int CommandID, int EditorID, int ItemID, COMMAND_EDITOR_ITEM_DESC* pDesc) { return NO; }
        public int GetCommandValueCount(int DeviceID, int CommandID, int* pCount) { return NO; }
        public int GetCommandValueDesc(int DeviceID, int CommandID, int ValueID, COMMAND_VALUE_DESC* pDesc) { return NO; }
        public int ExecuteCommand(SESSION Session, int DeviceID, int CommandID, COMMAND_VALUE* pValue, uint Count) { return NO; }
        public int GetViewerCount(int DeviceID, int StateID, int* pCount) { return NO; }
        public int GetViewerDesc(int DeviceID, int StateID, int ViewerID, VIEWER_DESC* pDesc) { return NO; }
        public int GetViewerItemDesc(int DeviceID, int StateID, int ViewerID, int ItemID, int* pCaptionID) { return NO; }
        public int GetStateGroupCount(int DeviceID, int StateID, int* pCount) { return NO; }
        public int GetStateGroupDesc(int DeviceID, int StateID, int GroupID, STATE_GROUP_DESC* pDesc) { return NO; }
        public int GetStateParameterDesc(int DeviceID, int StateID, int GroupID, int ParameterID, int* pCaptionID) { return NO; }
        public int GetStateParameterSubGroupIndex(int DeviceID, int StateID, int GroupID, int ParameterID, int* SubGroupIndex) { return NO; }
        public int GetStateValueDesc(int DeviceID, int StateID, int GroupID, int ValueID, int* pCaptionID) { return NO; }
        public int GetStateValueViewer(int DeviceID, int StateID, int GroupID, int ParameterID, int ValueID, int* pViewerID) { return NO; }
        public int GetDataDesc(int DeviceID, int DataID, DATA_DESC* pDesc) { return NO; }
        public int GetMCDesc(int DeviceID, int DataID, int Index, MC_DESC* pDesc) { return NO; }
        public int GetTariffDesc(int DeviceID, int DataID, int Index, TARIFF_DESC* pDesc) { return NO; }
        public int GetAPCount(int DeviceID, int DataID, int* pCount) { return NO; }
        public int GetAPDesc(int DeviceID, int DataID, int Index, AP_DESC* pDesc) { return NO; }
        public int GetJournalSourceCount(int DeviceID, int JournalID, int* pCount) { return NO; }
        public int GetJournalSourceDesc(int DeviceID, int JournalID, int Index, JOURNAL_SOURCE_DESC* pDesc) { return NO; }
        public int GetEventValueCount(int DeviceID, int JournalID, int* pCount) { return NO; }
        public int GetEventValueDesc(int DeviceID, int JournalID, int ValueID, EVENT_VALUE_DESC* pDesc) { return NO; }
        public int GetEventValueItemDesc(int DeviceID, int JournalID, int ValueID, int ItemID, int* pCaptionID) { return NO; }
        public int Search(SESSION Session, int DeviceID, IntPtr pSerialNumber, byte Length) { return NO; }
        public int SearchEx(SESSION Session, DEVICE_INFORMATION* DeviceInformation) { return NO; }
        public int ConnectEx(SESSION Session, DEVICE_INFORMATION* DeviceInformation) { return NO; }
        public int GetDateTime(SESSION Session, int DeviceID, DEV_DT* pGMT, DEV_DT* pLocal, byte* pTimeZone, byte* pDst) { return NO; }
        public int SetDateTime(SESSION Session, int DeviceID, DATETIME GMT, DATETIME Local) { return NO; }
        public int TimeCorrection(SESSION Session, int DeviceID, CORRECTION* Сorrection) { return NO; }
        public int GetInformation(SESSION Session, int DeviceID, INFO_DESC* pInfo, uint Count, ptrProcessCallBack fProcessCallBack) { return NO; }
        public int GetStateValue(SESSION Session, int DeviceID, REQ_VALUE* Value, uint Count, ptrProcessCallBack fProcessCallBack) { return NO; }
        public int GetDataInfo(SESSION Session, int DeviceID, DATA_INFO* pDataInfo, uint Count) { return NO; }
        public int GetSeasonInfo(SESSION Session, int DeviceID, byte* SeasonChange, SEASON_CHANGE_DT* SeasonChangeDT, uint Count) { return NO; }
        public int GetMCInfo(SESSION Session, int DeviceID, MC_INFO* pMCInfo, uint Count, ptrProcessCallBack fProcessCallBack) { return NO; }
        public int GetMCDevice(SESSION Session, int DeviceID, MC_DEVICE* pMCDevice, uint Count, ptrProcessCallBack fProcessCallBack) { return NO; }
        public int GetAPInfo(SESSION Session, int DeviceID, AP_INFO* pAPInfo, uint Count, ptrProcessCallBack fProcessCallBack) { return NO; }
        public int GetData(SESSION Session, int DeviceID, REQ_DATA* pReqData, uint Count, ptrProcessCallBack fProcessCallBack) { return NO; }
        public int GetDataEx(SESSION Session, int DeviceID, REQ_DATA_EX* pReqData, uint Count, ptrProcessCallBack fProcessCallBack) { return NO; }
        public int GetJournalEvents(SESSION Session, int DeviceID, int JournalID, int SourceID, DATETIME StartDT, DATETIME EndDT, uint* pCount, ptrProcessCallBack fProcessCallBack) { return NO; }
        public int GetJournalEventDesc(int DeviceID, int JournalID, int SourceID, int EventID, DATETIME* pEventDT, EVENT_VALUE* pValue, uint Count) { return NO; }
        #endregion
    }
}
