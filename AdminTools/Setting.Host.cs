using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace AdminTools
{
    /// <summary>
    /// Управляемая часть хоста модулей (бывший setting.dll): список модулей устройств (2), протоколов (3),
    /// каналов связи (4) и хранилищ (5), их загрузка, заголовки, ошибки, настройки и монитор обмена
    /// </summary>
    public partial class cSetting
    {
        #region Типы и константы
        //Типы редакторов значений
        public enum EDITORTYPE : byte { YESNO = 0, LIST_INT, LIST_FLOAT, LIST_STRING, LIST_DATETIME, INT, FLOAT, STRING, DIR, DATETIME, CUSTOM, LIST_CUSTOM_INT, LIST_CUSTOM_FLOAT, LIST_CUSTOM_DATETIME }
        //Языковой модуль заголовков параметров (модуль устройств)
        public enum LANGUAGE { Russian = 2 }
        //Типы модулей
        public enum DllType : byte { PROTOCOL_LAYER = cConst.DLL_PROTOCOL, COMMUNICATION_LAYER = cConst.DLL_COMM }
        //Действие с каналом связи
        public enum ChannelType : byte { CLOSE = cConst.CONNECTION_DEACTIVATE }
        public const byte ST_DEVICE = 4;
        public const byte ST_STORAGE = 5;
        public const byte MT_MAIN = MAIN_DLL;
        public const byte CT_CONNECT = cConst.CONNECTION_ACTIVATE;
        public const byte CT_DISCONNECT = cConst.CONNECTION_DEACTIVATE;
        #endregion

        /// <summary>Таблица экспорта модуля устройств, к которой хост направляет запросы</summary>
        public unsafe interface IDeviceModule
        {
            int GetDeviceDescription(int* CaptionID, int* SupportDeviceCount);
            int GetSupportDeviceDescription(int Index, SUPPORT_DEVICE_DESCRIPTION* Description);
            int SetProtocol(IntPtr pFileName);
            int SetCommunications(IntPtr pFileName);
            int GetItemsCount(int DeviceID, byte SectionType, int* pItemCount);
            int GetItemDescription(int DeviceID, byte SectionType, int ItemID, ITEM_DESC* pItemDesc);
            int GetInfoCount(int DeviceID, int* pCount);
            int GetInfoDesc(int DeviceID, int InfoID, int* pCaptionID);
            int GetCommandEditorCount(int DeviceID, int CommandID, int* pCount);
            int GetCommandEditorDesc(int DeviceID, int CommandID, int EditorID, COMMAND_EDITOR_DESC* pDesc);
            int GetCommandEditorItemDesc(int DeviceID, int CommandID, int EditorID, int ItemID, COMMAND_EDITOR_ITEM_DESC* pDesc);
            int GetCommandValueCount(int DeviceID, int CommandID, int* pCount);
            int GetCommandValueDesc(int DeviceID, int CommandID, int ValueID, COMMAND_VALUE_DESC* pDesc);
            int ExecuteCommand(SESSION Session, int DeviceID, int CommandID, COMMAND_VALUE* pValue, uint Count);
            int GetEditorCount(int DeviceID, int ConfigID, int* pCount);
            int GetEditorDesc(int DeviceID, int ConfigID, int EditorID, EDITOR_DESC* pDesc);
            int GetEditorItemDesc(int DeviceID, int ConfigID, int EditorID, int ItemID, EDITOR_ITEM_DESC* pDesc);
            int GetConfigDesc(int DeviceID, int ConfigID, CONFIG_DESC* pDesc);
            int GetGroupDesc(int DeviceID, int ConfigID, int GroupID, GROUP_DESC* pDesc);
            int GetParameterDesc(int DeviceID, int ConfigID, int GroupID, int ParameterID, PARAMETER_DESC* pDesc);
            int GetParameterSubGroupIndex(int DeviceID, int ConfigID, int GroupID, int ParameterID, int* SubGroupIndex);
            int GetValueDesc(int DeviceID, int ConfigID, int GroupID, int ValueID, int* pCaptionID);
            int GetValueEditor(int DeviceID, int ConfigID, int GroupID, int ParameterID, int ValueID, int* pEditorID);
            int GetViewerCount(int DeviceID, int StateID, int* pCount);
            int GetViewerDesc(int DeviceID, int StateID, int ViewerID, VIEWER_DESC* pDesc);
            int GetViewerItemDesc(int DeviceID, int StateID, int ViewerID, int ItemID, int* pCaptionID);
            int GetStateGroupCount(int DeviceID, int StateID, int* pCount);
            int GetStateGroupDesc(int DeviceID, int StateID, int GroupID, STATE_GROUP_DESC* pDesc);
            int GetStateParameterDesc(int DeviceID, int StateID, int GroupID, int ParameterID, int* pCaptionID);
            int GetStateParameterSubGroupIndex(int DeviceID, int StateID,  int GroupID, int ParameterID, int* SubGroupIndex);
            int GetStateValueDesc(int DeviceID, int StateID, int GroupID, int ValueID, int* pCaptionID);
            int GetStateValueViewer(int DeviceID, int StateID, int GroupID, int ParameterID, int ValueID, int* pViewerID);
            int GetDataDesc(int DeviceID, int DataID, DATA_DESC* pDesc);
            int GetMCDesc(int DeviceID, int DataID, int Index, MC_DESC* pDesc);
            int GetTariffDesc(int DeviceID, int DataID, int Index, TARIFF_DESC* pDesc);
            int GetAPCount(int DeviceID, int DataID, int* pCount);
            int GetAPDesc(int DeviceID, int DataID, int Index, AP_DESC* pDesc);
            int GetJournalSourceCount(int DeviceID, int JournalID, int* pCount);
            int GetJournalSourceDesc(int DeviceID, int JournalID, int Index, JOURNAL_SOURCE_DESC* pDesc);
            int GetEventValueCount(int DeviceID, int JournalID, int* pCount);
            int GetEventValueDesc(int DeviceID, int JournalID, int ValueID, EVENT_VALUE_DESC* pDesc);
            int GetEventValueItemDesc(int DeviceID, int JournalID, int ValueID, int ItemID, int* pCaptionID);
            int Search(SESSION Session, int DeviceID, IntPtr pSerialNumber, byte Length);
            int Connect(SESSION Session, int DeviceID);
            int SearchEx(SESSION Session, DEVICE_INFORMATION* DeviceInformation);
            int ConnectEx(SESSION Session, DEVICE_INFORMATION* DeviceInformation);
            int Disconnect(SESSION Session, int DeviceID);
            int GetDateTime(SESSION Session, int DeviceID, DEV_DT* pGMT, DEV_DT* pLocal, byte* pTimeZone, byte* pDst);
            int SetDateTime(SESSION Session, int DeviceID, DATETIME GMT, DATETIME Local);
            int TimeCorrection(SESSION Session, int DeviceID, CORRECTION* Сorrection);
            int GetInformation(SESSION Session, int DeviceID, INFO_DESC* pInfo, uint Count, ptrProcessCallBack fProcessCallBack);
            int ExecuteValue(SESSION Session, int DeviceID, byte Action, REQ_VALUE* Value, uint Count, ptrProcessCallBack fProcessCallBack);
            int GetStateValue(SESSION Session, int DeviceID, REQ_VALUE* Value, uint Count, ptrProcessCallBack fProcessCallBack);
            int GetDataInfo(SESSION Session, int DeviceID, DATA_INFO* pDataInfo, uint Count);
            int GetSeasonInfo(SESSION Session, int DeviceID, byte* SeasonChange, SEASON_CHANGE_DT* SeasonChangeDT, uint Count);
            int GetMCInfo(SESSION Session, int DeviceID, MC_INFO* pMCInfo, uint Count, ptrProcessCallBack fProcessCallBack);
            int GetMCDevice(SESSION Session, int DeviceID, MC_DEVICE* pMCDevice, uint Count, ptrProcessCallBack fProcessCallBack);
            int GetAPInfo(SESSION Session, int DeviceID, AP_INFO* pAPInfo, uint Count, ptrProcessCallBack fProcessCallBack);
            int GetData(SESSION Session, int DeviceID, REQ_DATA* pReqData, uint Count, ptrProcessCallBack fProcessCallBack);
            int GetDataEx(SESSION Session, int DeviceID, REQ_DATA_EX* pReqData, uint Count, ptrProcessCallBack fProcessCallBack);
            int GetJournalEvents(SESSION Session, int DeviceID, int JournalID, int SourceID, DATETIME StartDT, DATETIME EndDT, uint* pCount, ptrProcessCallBack fProcessCallBack);
            int GetJournalEventDesc(int DeviceID, int JournalID, int SourceID, int EventID, DATETIME* pEventDT, EVENT_VALUE* pValue, uint Count);
        }

        #region Коды ошибок хоста (тексты - в языковом модуле хоста, идентификатор заголовка = код)
        public const int ERR_DLL_NOT_FOUND = 1;
        public const int ERR_DLL_NOT_LOADED = 2;
        public const int ERR_FUNCTION_NOT_FOUND = 3;
        public const int ERR_SETTING = 4;
        public const int ERR_DEVICE = 12;
        /// <summary>
        /// Returned when no caption function has been set. Like the other codes, it is also the
        /// caption ID of its text.
        /// </summary>
        public const int ERR_NO_CAPTION = 1000;
        #endregion

        #region Модули хоста
        /// <summary>Модуль, который хост перечисляет и загружает</summary>
        public class DLL_MODULE
        {
            public byte DllType;
            public string Name;             //имя файла модуля без расширения (и языкового файла)
            public int CaptionID;           //заголовок модуля в его языковом файле
            /// <summary>
            /// Called on every LoadDll, giving a fresh instance each time.
            /// </summary>
            public Func<object> Create;     //экземпляр модуля при загрузке
        }

        /// <summary>Загруженный модуль</summary>
        public class LOADED_DLL
        {
            public DLL_MODULE Module;
            public object Instance;
            /// <summary>
            /// It starts empty, so a read before any write returns size 0.
            /// </summary>
            public byte[] Setting = new byte[0];
        }

        /// <summary>Модули программы по типам</summary>
        public static List<DLL_MODULE> DllModules = new List<DLL_MODULE>
        {
            new DLL_MODULE { DllType = 2, Name = global::DeviceModule.NAME, CaptionID = global::Module1.DLL_CAPTION_ID, Create = () => new global::DeviceModule() },
            new DLL_MODULE { DllType = cConst.DLL_PROTOCOL, Name = ce308.Protocol.IEC61107, CaptionID = 1, Create = () => new ce308.Protocol(ce308.Protocol.IEC61107) },
            new DLL_MODULE { DllType = cConst.DLL_PROTOCOL, Name = ce308.Protocol.DLT645, CaptionID = 1, Create = () => new ce308.Protocol(ce308.Protocol.DLT645) },
            new DLL_MODULE { DllType = cConst.DLL_COMM, Name = Stubs.TcpChannel.NAME, CaptionID = 1, Create = () => new Stubs.TcpChannel() },
            // модем сканера сети WM-RNet (ScanWRMNet.SNReader); языкового файла нет - в справочнике каналов связи не показывается
            new DLL_MODULE { DllType = cConst.DLL_COMM, Name = Stubs.CE831wmrnet.NAME, CaptionID = 1, Create = () => new Stubs.CE831wmrnet() },
            new DLL_MODULE { DllType = cConst.DLL_STORAGE, Name = Stubs.FileStorage.NAME, CaptionID = 1, Create = () => new Stubs.FileStorage() }
        }.Concat(Stubs.Uspd.Names.Select(n => new DLL_MODULE { DllType = 2, Name = n, CaptionID = 1, Create = () => new Stubs.Uspd(n) })).ToList();

        /// <summary>Загруженные модули [тип, MAIN_DLL/ADD_DLL]</summary>
        public static LOADED_DLL[,] LoadedDll = new LOADED_DLL[6, 2];

        /// <summary>
        /// One slot per module type, indexed by DllType (0..5).
        /// </summary>
        private static ptrMonitorCallBack[] MonitorCallBack = new ptrMonitorCallBack[6];
        private static ptrGetCaptionText fCaptionText = null;

        private static List<DLL_MODULE> GetDllList(byte DllType)
        {
            // FindAll keeps the order of DllModules, so the Index in GetDllDesc follows that
            // order. Uspd modules come after the fixed entries.
            return DllModules.FindAll(m => m.DllType == DllType);
        }

        /// <summary>Загруженный модуль заданного типа или null</summary>
        public static LOADED_DLL GetLoadedDll(byte DllType, byte DllKind)
        {
            // Out-of-range type or kind gives null instead of an exception. Callers then report
            // ERR_DLL_NOT_LOADED.
            return (DllType < 6 && DllKind < 2) ? LoadedDll[DllType, DllKind] : null;
        }

        /// <summary>Записать строку в буфер BSTR вызывающего (не более Length символов)</summary>
        private static void WriteBuffer(IntPtr pBuffer, string Text, int Length)
        {
            // Length must be at least 1 so there is room for the terminator. Text is cut to Length
            // - 1 characters and a null character is appended, so with Length 5 the text "abcdefg"
            // is written as "abcd" plus the terminator, 5 UTF-16 characters in all.
            if (Text.Length > Length - 1) Text = Text.Substring(0, Length - 1);
            Marshal.Copy((Text + "\0").ToCharArray(), 0, pBuffer, Text.Length + 1);
        }
        #endregion

        #region Список модулей
        public static unsafe int GetDllCount(byte DllType, int* pCount)
        {
            *pCount = GetDllList(DllType).Count;
            // An unknown type is not an error; it simply yields a count of 0.
            return 0;
        }

        public static unsafe int GetDllCount34(byte DllType, int* pCount, byte UseCustomPath, IntPtr pLibPath)
        {
            // The custom path arguments are ignored; modules come only from DllModules.
            return GetDllCount(DllType, pCount);
        }

        public static unsafe int GetDllDesc(byte DllType, int Index, DESC* Desc)
        {
            List<DLL_MODULE> List = GetDllList(DllType);
            // Index is zero-based within the modules of the given type.
            if (Index < 0 || Index >= List.Count) return ERR_DLL_NOT_FOUND;
            Desc->CaptionID = List[Index].CaptionID;
            // The caller's path buffer must hold at least cConst.MAX_STRING.Length characters.
            WriteBuffer(Desc->pDllPath, cMain.GetDllPathByName(DllType, List[Index].Name), cConst.MAX_STRING.Length);
            return 0;
        }

        public static int LoadDll(byte DllType, byte DllKind, IntPtr pDllPath)
        {
            string Name = cMain.GetDllNameFromPath(Marshal.PtrToStringUni(pDllPath));
            DLL_MODULE Module = GetDllList(DllType).Find(m => m.Name == Name);
            // DllType needs no bounds check here: a matching module exists only for types present
            // in DllModules, all below 6. DllKind must be checked before the array is indexed.
            if (Module == null || DllKind > ADD_DLL) return ERR_DLL_NOT_FOUND;
            // Any instance already in the slot is disposed first. On an empty slot this returns
            // ERR_DLL_NOT_LOADED, which is ignored on purpose.
            FreeDll(DllType, DllKind);
            // Each load creates a new instance and a new LOADED_DLL, so settings stored for the
            // previous instance are dropped and start empty again.
            LoadedDll[DllType, DllKind] = new LOADED_DLL { Module = Module, Instance = Module.Create() };
            return 0;
        }

        public static int FreeDll(byte DllType, byte DllKind)
        {
            LOADED_DLL Dll = GetLoadedDll(DllType, DllKind);
            if (Dll == null) return ERR_DLL_NOT_LOADED;
            (Dll.Instance as IDisposable)?.Dispose();
            LoadedDll[DllType, DllKind] = null;
            return 0;
        }

        /// <summary>Есть ли функция у загруженного модуля</summary>
        public static int CheckFunction(byte DllType, byte DllKind, String FunctionName)
        {
            LOADED_DLL Dll = GetLoadedDll(DllType, DllKind);
            if (Dll == null) return ERR_DLL_NOT_LOADED;
            // Only public methods of the instance's runtime type are found. An overloaded name
            // makes GetMethod throw AmbiguousMatchException instead of returning null.
            return Dll.Instance.GetType().GetMethod(FunctionName) != null ? 0 : ERR_FUNCTION_NOT_FOUND;
        }

        /// <summary>Описание загруженного модуля устройств: заголовок и количество версий</summary>
        public static unsafe int GetDeviceDescription(int* CaptionID, int* SupportDeviceCount)
        {
            LOADED_DLL Dll = GetLoadedDll(2, MAIN_DLL);
            if (Dll == null) return ERR_DLL_NOT_LOADED;
            // The main device module instance must implement IDeviceModule, or the cast throws.
            return ((IDeviceModule)Dll.Instance).GetDeviceDescription(CaptionID, SupportDeviceCount);
        }

        public static unsafe int GetSupportDeviceDescription(int Index, SUPPORT_DEVICE_DESCRIPTION* Description)
        {
            LOADED_DLL Dll = GetLoadedDll(2, MAIN_DLL);
            if (Dll == null) return ERR_DLL_NOT_LOADED;
            return ((IDeviceModule)Dll.Instance).GetSupportDeviceDescription(Index, Description);
        }
        #endregion

        #region Заголовки и ошибки
        /// <summary>Функция программы, через которую хост получает заголовки модулей</summary>
        public static int SetSettingLanguage(ptrGetCaptionText fGetCaptionText)
        {
            fCaptionText = fGetCaptionText;
            return 0;
        }

        public static int GetCaptionDescription(byte DllType, byte DllKind, int CaptionID, IntPtr pDescription, byte Length)
        {
            // Until SetSettingLanguage is called, every caption and error lookup returns
            // ERR_NO_CAPTION.
            if (fCaptionText == null) return ERR_NO_CAPTION;
            // DllKind is not passed on: captions are looked up only by module type and caption ID.
            return fCaptionText(DllType, CaptionID, pDescription, Length, IntPtr.Zero, 0);
        }

        public static int GetErrorDescription(int ErrorCode, IntPtr pDescription, byte Length)
        {
            // исключение модуля устройств описывается своим текстом
            if (ErrorCode == ERR_DEVICE && DeviceErrorText != "")
            {
                WriteBuffer(pDescription, DeviceErrorText, Length);
                return 0;
            }
            return GetCaptionDescription(cConst.LNG_MAIN, MAIN_DLL, ErrorCode, pDescription, Length);
        }
        #endregion

        #region Настройки модулей
        /// <summary>Чтение (SETTING_ACTION_GET) и запись настроек загруженного модуля</summary>
        public static unsafe int ExecuteSetting(byte DllType, byte DllKind, byte Action, Byte[] SettingStruct, uint* SizeOfSetting)
        {
            LOADED_DLL Dll = GetLoadedDll(DllType, DllKind);
            if (Dll == null) return ERR_DLL_NOT_LOADED;
            if (Action == cConst.SETTING_ACTION_GET)
            {
                // A read fails with ERR_SETTING when the caller's buffer is smaller than the
                // stored setting. On success the real size is written back, which is 0 if nothing
                // was stored yet.
                if (Dll.Setting.Length > *SizeOfSetting) return ERR_SETTING;
                Array.Copy(Dll.Setting, SettingStruct, Dll.Setting.Length);
                *SizeOfSetting = (uint)Dll.Setting.Length;
            }
            else
            {
                // Any action other than SETTING_ACTION_GET is treated as a write. Exactly
                // *SizeOfSetting bytes are copied into a new array, so SettingStruct must be at
                // least that long. Later changes to the caller's array do not reach the stored
                // setting.
                Dll.Setting = new byte[*SizeOfSetting];
                Array.Copy(SettingStruct, Dll.Setting, Dll.Setting.Length);
            }
            return 0;
        }

        /// <summary>Передать загруженному модулю настройки из cMain (зеркало GetDllSetting)</summary>
        public static unsafe int SetDllSetting(byte DllType, byte DllKind)
        {
            cMain.DLL_SETTING Setting;
            switch (DllType)
            {
                case cConst.DLL_PROTOCOL: Setting = DllKind == MAIN_DLL ? cMain.ProtocolSetting : cMain.AddProtocolSetting; break;
                case cConst.DLL_COMM: Setting = DllKind == MAIN_DLL ? cMain.CommSetting : cMain.AddCommSetting; break;
                case cConst.DLL_STORAGE: Setting = DllKind == MAIN_DLL ? cMain.StorageSetting : cMain.AddStorageSetting; break;
                // The device module (type 2) has no setting in cMain and gets ERR_DLL_NOT_FOUND.
                default: return ERR_DLL_NOT_FOUND;
            }
            // A null setting in cMain is stored as zero bytes, so it clears whatever the module
            // held.
            byte[] Buffer = Setting.SettingStruct ?? new byte[0];
            uint Size = (uint)Buffer.Length;
            return ExecuteSetting(DllType, DllKind, cConst.SETTING_ACTION_SET, Buffer, &Size);
        }
        #endregion

        #region Монитор обмена
        public static int SetExchangeMonitorCallBack(byte DllType, ptrMonitorCallBack pExchangeMonitorCallBack)
        {
            // Only types 0..5 have a slot. Passing null clears the callback for that type.
            if (DllType >= MonitorCallBack.Length) return ERR_DLL_NOT_FOUND;
            MonitorCallBack[DllType] = pExchangeMonitorCallBack;
            return 0;
        }
        #endregion
    }
}
