/*
 * Declares the native interface of the settings application. It defines library names, the four
 * shared library lists that MainAll fills and sorts, and P/Invoke entry points into the setting,
 * print and users libraries. It also defines the structs exchanged with them and the callback
 * delegates they call. Structs declared without a layout attribute use sequential layout, so field
 * order is the memory layout the libraries read and write. The properties added to several structs
 * are alternate names over existing fields and do not change that layout.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;


namespace AdminTools
{
    public partial class cSetting
    {
        #region Константы
        //Имена используемых dll-файлов
        public const string SETTING_DLL_FILE = "setting";
        /// <summary>
        /// Used both as a DllImport library name and, in LoadAllStaticModuleLanguage, as the module
        /// name for the user language file.
        /// </summary>
        public const string USER_DLL_FILE = "users";
        public const string PRINT_DLL_FILE = "print";

        //Типы модулей
        public const byte MAIN_DLL = 0;

        //Типы файловдля настроек
        public const byte ADD_DLL = 1;
        #endregion

        #region Типы данных модуля

        //Тип данных для хранения разрешеных для использования dll-файлов
        public static DEV_DLL_DESC[] DeviceDllList;
        /// <summary>
        /// The library lists filled by FillDllList and FillDllDesc and reordered by SortDllList.
        /// Tree tags and cGroup.ActiveModule hold indices into DeviceDllList, so those indices are
        /// valid only until the next refill or sort.
        /// </summary>
        public static DLL_DESC[] ProtocolDllList;
        public static DLL_DESC[] CommDllList;
        public static DLL_DESC[] StorageDllList;
        #endregion

        #region Импорт функций из setting.dll

        /// <summary>
        /// With CharSet.Unicode, the two string arguments are marshaled as UTF-16 pointers that
        /// last only for the call.
        /// </summary>
        [DllImport(SETTING_DLL_FILE, CharSet = CharSet.Unicode)]
        public static extern int SetUserType(byte UserType, String UserName, String UserPass);






        /// <summary>
        /// The function name is passed as a raw pointer, so the caller allocates and frees it, as
        /// MainAll does with its BSTR buffers.
        /// </summary>
        [DllImport(SETTING_DLL_FILE, CharSet = CharSet.Unicode)]
        public static extern int CheckFunction(byte DllType, byte DllKind, IntPtr pFunctionName);


        [DllImport(SETTING_DLL_FILE, CharSet = CharSet.Unicode)]
        public static extern int ShowSetting(byte DllType, byte DllKind, IntPtr pApp, IntPtr pMainHWND);




















        /// <summary>
        /// Session is passed by value and the period buffer by pointer, together with a Count that
        /// tells the native side how many entries it may use.
        /// </summary>
        [DllImport(SETTING_DLL_FILE, CharSet = CharSet.Unicode)]
        public static extern unsafe int DeviceGetMeasuringPeriodInfo(SESSION Session, int DeviceID, MESURING_PERIOD* pMeasuringPeriod, uint Count);



        [DllImport(SETTING_DLL_FILE)]
        public static extern int SplashDialogBox(IntPtr ParentHWND);
        [DllImport(SETTING_DLL_FILE)]
        public static extern int CreateSplashDialog(IntPtr ParentHWND);
        [DllImport(SETTING_DLL_FILE)]
        public static extern int DestroySplashDialog();






        #endregion

        #region Импорт функций из print.dll
        /// <summary>
        /// EntryPoint binds this to the export named ShowSetting in the print library, so it does
        /// not clash with ShowSetting imported from the setting library.
        /// </summary>
        [DllImport(PRINT_DLL_FILE, EntryPoint = "ShowSetting", CharSet = CharSet.Unicode)]
        public static extern int PrintShowSetting(IntPtr App, IntPtr MainHWND);


        #endregion

        #region Импорт функций из users.dll
        [DllImport(USER_DLL_FILE, CharSet = CharSet.Unicode)]
        public static extern unsafe int AccessDialogBox(IntPtr MainHWND, string AppName, ACCOUNT* Account);

        /// <summary>
        /// Another export named ShowSetting, renamed here for the users library.
        /// </summary>
        [DllImport(USER_DLL_FILE, EntryPoint = "ShowSetting", CharSet = CharSet.Unicode)]
        public static extern int ShowUserSetting(IntPtr App, IntPtr MainHWND);

        /// <summary>
        /// The delegate is marshaled to a function pointer that does not keep the delegate alive.
        /// The caller must keep a reference for as long as the library may call it.
        /// </summary>
        [DllImport(USER_DLL_FILE, EntryPoint = "SetLanguage", CharSet = CharSet.Unicode)]
        public static extern int SetUserLanguage(ptrGetCaptionText fGetCaptionText);
        #endregion

        #region Импорт функций протокола
        /// <summary>
        /// Sends Length bytes from lpBuf; the number actually sent is written to SendCount.
        /// </summary>
        [DllImport(SETTING_DLL_FILE, CharSet = CharSet.Unicode)]
        public static extern unsafe int ProtocolSendPackage(byte[] lpBuf, uint Length, uint* SendCount);
        /// <summary>
        /// Receives up to Length bytes into lpBuf and reports the count in ReceiveCount, so the
        /// array must be at least Length long.
        /// </summary>
        [DllImport(SETTING_DLL_FILE, CharSet = CharSet.Unicode)]
        public static extern unsafe int ProtocolGetPackage(byte[] lpBuf, uint Length, uint* ReceiveCount);
        #endregion

        #region Типы данных устройства
        //Данные:
        //Идентификаторы записей
        public struct DESC
        {
            /// <summary>
            /// Filled by GetDllDesc. pDllPath must point to a buffer the caller allocated, because
            /// the native side writes the path into it; MainAll allocates a BSTR per call and frees
            /// it afterwards.
            /// </summary>
            public int CaptionID;
            public IntPtr pDllPath;
        }

        //Описание файла
        public struct DLL_DESC
        {
            /// <summary>
            /// Visible is set only after FillDllDesc loads the library successfully, and DllCaption
            /// is the sort key for this list.
            /// </summary>
            public bool Visible;
            public String DllPath;
            public int DllCaptionID;
            public string DllCaption;
        }

        // дерево - Модули
        public struct DEV_DLL_DESC
        {
            /// <summary>
            /// DevCaption is the sort key for device modules, and ModulePath is the path later
            /// passed to LoadDll and StorageLoadDevice.
            /// </summary>
            public bool Visible;
            public String DevCaption;
            public int DllCaptionID;
            public string DllCaption;
            public String ModulePath;
            public String ModuleName;
            //дерево - Доступные на модуле устройства
            public TREE_DEVICE_DESC[] Device;
        }
        // дерево - Доступные на модуле устройства 
        public struct TREE_DEVICE_DESC
        {
            /// <summary>
            /// ID is the device identifier sent to the item queries and StorageLoadDevice. Section
            /// is empty for devices whose description failed and has five entries otherwise.
            /// </summary>
            public bool Visible;
            public String Caption;
            public int ID;
            public String Desc;
            public TREE_SECTION_DESC[] Section;// дерево - группа
        }
        // дерево - 		группа
        public struct TREE_SECTION_DESC
        {
            /// <summary>
            /// Always non-null after FillDllDesc for every section it creates, and empty when the
            /// item count query failed.
            /// </summary>
            public TREE_ITEM_DESC[] Item;// дерево - элементы выбранной группы
        }
        // дерево - 		элементы выбранной группы
        public struct TREE_ITEM_DESC
        {
            public bool Visible;
            /// <summary>
            /// ParentID is matched against the index before the comma in item tree tags when the
            /// tree is built.
            /// </summary>
            public int ParentID;
            public int ID;
            public String Caption;
            public byte ItemType;// 1 - запрос, 0 - группа
        }

        //Информация об устройстве
        public struct DEVICE_INFORMATION
        {
            public IntPtr Description;
            public IntPtr SerialNumber;
        }

        //Описание списка доступных для устройства
        public struct SUPPORT_DEVICE_DESCRIPTION
        {
            public int CaptionID;
            public int DeviceID;
            /// <summary>
            /// Caller-allocated text buffer; FillDllDesc reads it into TREE_DEVICE_DESC.Desc.
            /// </summary>
            public IntPtr Description; //Reserved
        }

        //Даты и время
        public struct DEV_DT
        {
            public UInt16 Year;
            public UInt16 Month;
            public UInt16 Day;
            public UInt16 Hour;
            public UInt16 Min;
            public UInt16 Sec;
            public UInt16 MSec;
            public UInt16 DayOfWeek;
        }
        public struct DATETIME
        {
            /// <summary>
            /// Minute is a second name for Min over the same field, so the struct is still seven
            /// 16-bit fields.
            /// </summary>
            public UInt16 Year;
            public UInt16 Month;
            public UInt16 Day;
            public UInt16 Hour;
            public UInt16 Min;
            public UInt16 Sec;
            public UInt16 MSec;
            //имя поля, которое использует модуль устройства
            public UInt16 Minute { get { return Min; } set { Min = value; } }
        }
        public struct DATETIME_EX
        {
            public UInt16 Year;
            public UInt16 Month;
            public UInt16 Day;
            public UInt16 Hour;
            public UInt16 Min;
            public UInt16 Sec;
            public UInt16 MSec;
            /// <summary>
            /// Season follows the seven time fields; the struct carries no other season data.
            /// </summary>
            public byte Season;
        }
        public struct CORRECTION
        {
            public DATETIME DT;
            /// <summary>
            /// Pairs a timestamp with a signed 32-bit difference.
            /// </summary>
            public Int32 Difference;
        }

        public struct INFO_DESC
        {
            public int InfoID;
            public byte State;
            public IntPtr Desc;
        }

        //Данные для введения
        public struct COMMAND_EDITOR_DESC
        {
            public byte EditorType;
            public IntPtr Format;
            public IntPtr MinLimit;
            public IntPtr MaxLimit;
            public int ItemCount;
        }
        public struct COMMAND_EDITOR_ITEM_DESC
        {
            public int CaptionID;
            public IntPtr ValueBuffer;
        }

        // Тип элемента выполнение комманды
        public struct COMMAND_VALUE
        {
            public int ValueID;
            public byte VType;
            public UInt32 VSize;
            /// <summary>
            /// VBuffer holds VSize bytes of a value whose kind is given by VType.
            /// </summary>
            public IntPtr VBuffer;
        }
        // Описание элемента выполнение комманды
        public struct COMMAND_VALUE_DESC
        {
            public int CaptionID;
            public int EditorID;
        }

        //Описание конфигурации
        public struct CONFIG_DESC
        {
            public int GroupCount;
        }
        //Описание группы
        public struct GROUP_DESC
        {
            public int CaptionID;
            public int ParameterCount;
            public int ValueCount;
        }
        //Описание параметра
        public struct PARAMETER_DESC
        {
            public int CaptionID;
            public byte ParamType;
        }

        //Тип для получения параметров
        public struct REQ_VALUE
        {
            /// <summary>
            /// Several properties below give other names to ID, GroupID and State, so they share
            /// storage. Setting DataID to 5 also makes ConfigID and SourceID read 5.
            /// </summary>
            public int ID;
            public int GroupID;
            public int ParameterID;
            public int ValueID;
            public byte VType;
            public UInt32 VSize;
            public byte State;
            public IntPtr VBuffer;
            //имена полей, которые использует модуль устройства
            public int ConfigID { get { return ID; } set { ID = value; } }
            public int DataID { get { return ID; } set { ID = value; } }
            public int SourceID { get { return ID; } set { ID = value; } }
            public int index { get { return GroupID; } set { GroupID = value; } }
            //признак "значение уже прочитано" (State = 1)
            public byte SelectedIndex { get { return State; } set { State = value; } }
            public byte IsRead { get { return State; } set { State = value; } }
            /// <summary>
            /// Reads State as signed: a State of 255 reads as -1, and writing -1 stores 255.
            /// </summary>
            public sbyte m_Disable { get { return (sbyte)State; } set { State = (byte)value; } }
        }

        //Описание данных для ввода
        public struct EDITOR_DESC
        {
            public byte EditorType;
            public IntPtr Format;
            public IntPtr MinLimit;
            public IntPtr MaxLimit;
            public int ItemCount;
            //имена полей, которые использует модуль устройства
            public byte Type { get { return EditorType; } set { EditorType = value; } }
            /// <summary>
            /// access reinterprets EditorType as signed in the same way; Count and count both map
            /// to ItemCount.
            /// </summary>
            public sbyte access { get { return (sbyte)EditorType; } set { EditorType = (byte)value; } }
            public int count { get { return ItemCount; } set { ItemCount = value; } }
            public int Count { get { return ItemCount; } set { ItemCount = value; } }
        };
        public struct EDITOR_ITEM_DESC
        {
            public int CaptionID;
            public IntPtr ValueBuffer;
        }
        public struct VIEWER_DESC
        {
            public byte ViewerType;
            public IntPtr Format;
            public int ItemCount;
            //имена полей, которые использует модуль устройства
            public byte Type { get { return ViewerType; } set { ViewerType = value; } }
            /// <summary>
            /// Type and type read the same ViewerType byte, one unsigned and one signed.
            /// </summary>
            public sbyte type { get { return (sbyte)ViewerType; } set { ViewerType = (byte)value; } }
            public int Count { get { return ItemCount; } set { ItemCount = value; } }
            public int count { get { return ItemCount; } set { ItemCount = value; } }
        };

        //Описание группы состояния
        public struct STATE_GROUP_DESC
        {
            public int CaptionID;
            public int ParameterCount;
            public int ValueCount;
        }
        //Идентификаторы для работы с данными
        public struct DATA_DESC
        {
            public int MCCount;
            public int TariffCount;
            public byte EditType;// 0 - без ввода и редактирования
            public byte ValType;// 1 - каждый день, 2 - один раз в N дней
            public byte PeriodType;// 0 - час, 1 - день
            public UInt16 PeriodCount;
        }
        public struct MC_DESC
        {
            public int CaptionID;
            public int MCID;
        }
        public struct TARIFF_DESC
        {
            public int CaptionID;
            public int TariffID;
        }	
        
        //Описание запрашиваемого значения данных
        public struct DATA_INFO
        {
            public int DataID;
            public byte ValType;// 1 - каждый день, 2 - один раз в N дней
            public byte PeriodType;// 0 - час, 1 - день
            public UInt16 PeriodCount;
        }
        //Описание дат работы с данными
        public struct SEASON_CHANGE_DT
        {
            byte SeasonType;
            UInt16 Year;
            UInt16 Month;
            UInt16 Day;
            UInt16 Hour;
            UInt16 Min;
            UInt16 Sec;
            UInt16 MSec;
        }
        //Описание интервала измерения
        public struct MESURING_PERIOD
        {
            public int DataID;
            public byte PeriodType;
            public UInt16 PeriodCount;
        }
        //тип для работы с данными
        public struct MC_INFO
        {
            public int DataID;
            public int MCID;
            public int PQGroup;
            public int PQType;
            public int PQMSU;
        }
        //тип для работы с данными
        public struct MC_DEVICE
        {
            public int DataID;
            public int MCID;
            public uint ID;
            public uint NetAddr;
            public uint Addr;
            /// <summary>
            /// pIdentifier is an unmanaged pointer whose owner is not set by this declaration.
            /// </summary>
            public IntPtr pIdentifier;
        }
        public struct AP_INFO
        {
            public int DataID;
            public int APID;
            public IntPtr MCNumber;
        }
        public struct AP_DESC
        {
            public int CaptionID;
            public int APID;
        }
        //структура для работы с инетрвалом запросов
        public struct REQ_DATA
        {
            public int DataID;
            public int MCID;
            public int TariffID;
            public int State;
            public double Value;
            public DATETIME DT;
            //имена полей, которые использует модуль устройства
            public int state { get { return State; } set { State = value; } }
            public double Data { get { return Value; } set { Value = value; } }
        }
        //структура для работы с инетрвалом запросов
        public struct REQ_DATA_EX
        {
            public int DataID;
            public int MCID;
            public int TariffID;
            public DATETIME_EX CDT;
            public DATETIME_EX DDT;
            public int State;
            public double Value;
        }
        //Journal - Events
        //Описание Источника журнала событий
        public struct JOURNAL_SOURCE_DESC
        {
            public int CaptionID;
            public int SourceID;
        }
        //Описание списка элементов события журнала
        public struct EVENT_VALUE_DESC
        {
            public int CaptionID;
            public byte ViewerType;
            public IntPtr Format;
            public int ItemCount;
        }
        //Описание события
        public struct EVENT_VALUE
        {
            public int ValueID;
            public byte VType;
            public UInt32 VSize;
            public IntPtr VBuffer;
        }

        public struct EVENT_VALUE_INT
        {
            public int SourceID;
            public DATETIME EventDT;
            public int ValueID;
            public byte VType;
            public UInt32 VSize;
            public IntPtr VBuffer;
        }
        //для доступа
        public struct ACCOUNT
        {
            public byte UserType;
            /// <summary>
            /// Raw char pointers, so the strings must stay in fixed or unmanaged memory for as long
            /// as the library uses them.
            /// </summary>
            public unsafe char* UserName;
            public unsafe char* UserPass;
            public byte Result0;
            public byte Result1;
            public byte Result2;
            public byte Result3;
            public byte Result4;
            public byte Result5;
            public byte Result6;
            public byte Result7;
            public byte Result8;
            public byte Result9;
            public byte Result10;
            public byte Result11;
            public byte Result12;
            public byte Result13;
            public byte Result14;
            public byte Result15;
        }
        //для сессии
        public struct SESSION
        {
            /// <summary>
            /// Source and destination network and device addresses. The identifier and credentials
            /// are unmanaged pointers the caller must keep valid for the session call.
            /// </summary>
            public uint sNetAddress;
            public uint sAddress;
            public uint dNetAddress;
            public uint dAddress;
            public IntPtr Identifier;
            public byte UserType;
            public IntPtr UserName;
            public IntPtr UserPass;
            public UInt32 TimeOut;
        }
        //Type - GlobalStorage
        public struct STORAGE_DEVICE
        {
            public IntPtr pIdentifier;
            public uint dNetAddress;
            public uint dAddress;
        }
        public struct STORAGE_TARIFF_DESC
        {
            public int DataID;
            public int TariffID;
        }
        //Type - ExchangeMonitor
        public struct FILE_DATA
        {
            /// <summary>
            /// Carries two timestamps split into byte fields (C and D prefixes) with a 16-bit year
            /// each, followed by state and value.
            /// </summary>
            public int MCID;
            public int TariffID;
            public UInt16 CYear;
            public byte CMonth;
            public byte CDay;
            public byte CHour;
            public byte CMin;
            public byte CSec;
            public byte CSeason;
            public UInt16 DYear;
            public byte DMonth;
            public byte DDay;
            public byte DHour;
            public byte DMin;
            public byte DSec;
            public byte DSeason;
            public int State;
            public double Value;
        }

        //Описание группы и параметра для Device*40 (+ видимость)
        public struct GROUP_DESC40
        {
            public int CaptionID;
            public int ParameterCount;
            public int ValueCount;
            public bool Visible;
        }
        public struct PARAMETER_DESC40
        {
            public int CaptionID;
            public byte ParamType;
            public byte Visible;
        }
        //Признак обновления отображения (Device*40)
        public struct REFRESH_VIEW
        {
            public bool Refresh;
        }
        //структура для работы с данными (Device*40): REQ_DATA + индекс записи и признак старых данных
        public struct DATA40
        {
            public int DataID;
            public int MCID;
            public int TariffID;
            public int State;
            public double Value;
            public DATETIME DT;
            /// <summary>
            /// Index and OldDataFl extend the REQ_DATA layout; the first six fields match REQ_DATA
            /// in order.
            /// </summary>
            public uint Index;
            public bool OldDataFl;
        }
        #endregion


        #region функции вызова CallBack

        /// <summary>
        /// Signatures the native libraries call back into. An instance passed to native code must
        /// be referenced from managed code, as cMain.fMonitorCallBack is, or the collector may
        /// reclaim it while the library still holds its pointer.
        /// </summary>
        public delegate int ptrGetCaptionText(byte ModuleType, int CaptionID, IntPtr pTextDesc, UInt32 TextLength, IntPtr pResDesc, UInt32 ResLength);
        public delegate byte ptrProcessCallBack(UInt32 ExecuteCount);
        /// <summary>
        /// The monitor callback receives the library type, a name pointer with its length, an
        /// action code, a timestamp and a packet pointer with its size; the pointers are valid only
        /// during the call.
        /// </summary>
        public delegate byte ptrMonitorCallBack(byte DllType, IntPtr DllName, UInt32 DllNameLength, byte Action, DATETIME DT, IntPtr PackagePtr, UInt32 PackageSize);

        #endregion

    }
}
