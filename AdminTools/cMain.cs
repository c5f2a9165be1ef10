using System;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace AdminTools
{
    public partial class cMain
    {
        /// <summary>
        /// Every member here is static. The private constructor stops instances from being created
        /// outside the class.
        /// </summary>
        private cMain()
        {
        }

        public static bool MasterWorkShowErrors = true;     //--//

        /// <summary>
        /// Пакет мониторинга
        /// </summary>
        public struct MONITOR_PACKAGE
        {
            public byte ModuleType;
            public string ModuleName;
            public byte Action;
            public DateTime DT;
            public byte[] Value;
            public string Description;
        }

        /// <summary>
        /// This starts as an empty array rather than null, so Length and foreach work before the
        /// first fill. The same holds for SelValue, SelItem, CopyEditor, CopyParameter,
        /// CommandEditor, Editor and Viewer.
        /// </summary>
        public static MONITOR_PACKAGE[] MonitorPackage = new MONITOR_PACKAGE[0];

        public static bool MasterWork = false;                              //--//
        public static int MasterErrorsCount = 10;                           //--//
        public static int[] MasterWorkConfigParameterError = new int[] { -1, -1 };

        /// <summary>
        /// Аудит
        /// </summary>
        public static cAudit Audit = new cAudit();
        /// <summary>
        /// диалог выполнения
        /// </summary>
        private static ucProgress cProgress = null;
        private static ucProgress_m cProgress_m = null;

        public static string PROG_FOLDER = "";

        public static string TMP_FOLDER = @"TEMP\";
        public static string SETTING_FOLDER = @"SETTING\";
        public static string TASK_FOLDER = @"TASKS\";
        public static string INTERFACE_SETTING_FOLDER = @"INTERFACE";
        public static string DEVICE_PHOTO_FOLDER = @"DEVICE\image\";
        public static string DEVICE_SPECIFICATION_FOLDER = @"DEVICE\specification\";
        public static string LANGUAGE_FOLDER = @"LANGUAGE\";


        public static bool TaskExecute = false;
        public static string TaskActionCaption = "";

        /// <summary>
        /// Базовый интервал времени интегрирования
        /// </summary>
        public static ulong DataIntervalSecondCount = 0; //Счетчик секунд интегрирования

        public static ulong DataAllSecondCount = 0; //Счетчик секунд доступный для обработки

        public static Control ParentControl = null;
        public static int ParentControlWidth = 0;
        public static int ParentControlHeight = 0;
        public static byte PLATFORM = 1;

        public struct USER
        {
            public byte Type;
            public string Name;
            public string Pass;
        }

        public static USER User;

        /// <summary>
        /// Указатель на запрашиваемый раздел
        /// </summary>
        public static int SectionID = -1; //порядковый номер раздела

        public static int PageID = -1;

        public static bool RGTN = false;    //выбран регистратор

        public static int RequestType = 0;

        public static bool DataView = false; //Отображение графического представления

        public static int CheckCount = 0; //Показывает выбранное кол-во учитываемых точек
        public static ulong RequestCount = 0; // Показывает количество запрашиваемых точек                        

        public static long[] SelValue = new long[0];

        public static bool[] SelItem = new bool[0];


        /// <summary>
        /// Серийный номер выбранного прибора - результат SEARCH
        /// </summary>
        public static string Serial = "";

        /// <summary>
        /// Описание устройства
        /// </summary>
        public struct DEVICE_DESC
        {
            public string UniqueKey;
            public string ObjectName;
            public string DeviceName;
            public uint sObjAddress;
            public uint sAddress;
            public uint dObjAddress;
            public uint dAddress;
            public string Identifier;
            public string SerialNumber;
            public string VersionDesc;
            public byte SessionState;
            public byte State;
            public string ErrorDescription;
            //имена полей, которые использует counterChanger.UcCounterChanger
            public uint SObjAddress { get { return sObjAddress; } set { sObjAddress = value; } }
            public uint SAddress { get { return sAddress; } set { sAddress = value; } }
            public uint DObjAddress { get { return dObjAddress; } set { dObjAddress = value; } }
            public uint DAddress { get { return dAddress; } set { dAddress = value; } }
        }

        /// <summary>
        /// Until assigned, the string fields of DeviceDesc are null rather than empty, and the
        /// addresses are 0.
        /// </summary>
        public static DEVICE_DESC DeviceDesc;

        /// <summary>
        /// Сессия клиента
        /// </summary>
        public struct TSESSION {
            public byte UserType;
            public string UserName;
            public string UserPass;
            public uint TimeOut;
        }

        public static TSESSION SessionParam;



        //--<< STRUCT ИНФОРМАЦИЯ УСТРОЙСТВА >>--

        /// <summary>
        /// Параметры для чтения информации из устройства
        /// </summary>
        /// 
        public struct INFO
        {
            public bool Save;
            public INFO_ITEM[] Items;
            public DateTime ExecuteDT;
        }

        //Одно значение параметра устройства
        public struct INFO_ITEM
        {
            public int CaptionID;    //порядковый номер наименования параметра
            public byte State;           //порядковый номер состояния параметра
            public string Description;   //текст для Description
        }

        /// <summary>
        /// Информация для страницы управления
        /// </summary>
        public struct INFO_PAGE
        {
            public bool NumberCheck;         //разрешить использование нумерации
            public string NumberStr;         //выводимая нумерация 
        }

        public static INFO Info;
        public static INFO_PAGE InfoPage;

        public static TDT DT;

        /// <summary>
        /// Время и дата регистратора
        /// </summary>
        public struct TDT
        {
            public bool Save;
            public SByte DevTZ;             //Часовой пояс регистратора
            public SByte DevDlt;            //Сезонный сдвиг регистратора
            public string stDevDT;          //время и дата регистратора
            public string stDevWD;          //время и дата регистратора с днем недели
            public string stSysTZ;          //часовой пояс ПК
            public SByte SysDlt;
            public string stSysDT;          //время и дата ПК
            public string stSysWD;          //время и дата ПК с днем недели
            public string stDevGmt;         //гринвичское время устройства
            public string stDevGmtWD;       //гринвичское время устройства с днем недели
            public string stSysGmt;         //гринвичское время ПК
            public string stSysGmtWD;       //гринвичское время ПК с днем недели
            public string stDiff;           //разница между временем устройства и ПК
            public string stGmtDiff;        //разница гринвичских времен

            public DateTime ExecuteDT; //время выполнения

            public bool SysTZSupported; //часовой пояс поддерживается ОС
        }


        //--<< STRUCT КОНФИГУРИРОВАНИЕ >>--

        /// <summary>
        /// Параметры для управления устройством
        /// </summary>
        public struct CONFIG
        {
            public int ID;
            public ulong ValueCount;  //количество сохраняемых показателей
            public CONFIG_GROUP[] Group;
            public DateTime ExecuteDT; //время выполнения
        }

        //Одна группа показателей регистратора
        public struct CONFIG_GROUP
        {
            public int CaptionID; //порядковый номер наименования группы показателей
            public CONFIG_PARAMETER[] Parameter;
            public int[] ValueCaptionID;
        }

        //Одно значение показателя регистратора
        public struct CONFIG_PARAMETER
        {
            public int CaptionID;  //порядковый номер наименования параметра
            public int SubGroup;
            public byte ParamType;   //тип изменяемого значения
            public byte State;       //порядковый номер состояния параметра        
            public CONFIG_VALUE[] Value;
        }

        //Рабочее значение параметра регистратора
        public struct CONFIG_VALUE
        {
            public int EditorID;   //порядковый номер выбранного типа
            public string Value;     //актуальное значение параметра устройства - значение на выбраном входе
        }

        //------

        public static CONFIG Config;
        /// <summary>
        /// Assigning Config to tmpConfig, or back, copies only the struct. Group and the arrays
        /// nested in it stay shared, so an edit made through one copy shows in the other unless
        /// those arrays are rebuilt.
        /// </summary>
        public static CONFIG tmpConfig;
        public static CONFIG_PAGE ConfigPage;

        /// <summary>
        /// Описатели скопированных редакторов для вставки в других группах той же страницы
        /// </summary>
        public static EDITOR[] CopyEditor = new EDITOR[0];
        public static CONFIG_PARAMETER[] CopyParameter = new CONFIG_PARAMETER[0];

        /// <summary>
        /// Информация для страницы управления
        /// </summary>
        public struct CONFIG_PAGE
        {
            public string Caption;             //белая подпись на управлении
            public int ActiveGroup;            //отображаемая в основной области группа
            public byte FillType;              //тип заполнения основной группы 
            public CONFIG_PAGE_GROUP[] Group;
        }

        //Информация для вывода значений каждой группы на странице управления    
        public struct CONFIG_PAGE_GROUP
        {
            public bool ParamNumChecked;   //разрешить использование нумерации
            public string ParamNum;    //выводимая нумерация
            public int TableHeight;
        }

        public struct DATA
        {
            /// <summary>
            /// Параметры для чтения данных из устройства
            /// </summary>
            //--< ARCHIVE MONITOR>--
            public byte ExecuteType;    //порядковый номер типа выполнения
            public DateTime StartDT; //выбранное значение начала приема
            public DateTime EndDT;   //выбранное значение окончания приема
            public byte DeepPeriodType;    //порядковый номер типа шага
            public ushort DeepPeriodCount; //количество шага

            public bool ExecuteSetting;

            public bool FixedTypes;
            public byte ValType;       //порядковый номер тип ручного объема хранимых данных
            public byte PeriodType;    //порядковый номер типа шага
            public ushort PeriodCount; //количество шага
            public bool SeasonRead;
            public bool SeasonChange;
            public DateTime SummerStartDT;
            public DateTime WinterStartDT;

            /// <summary>
            /// Информация для страниц отображения
            /// </summary>
            public int ID;
            public int APCount;
            public int MCCount;
            public int TariffCount;
            public AP_ITEM[] AP;
            public DATA_ITEM[] MC;
            public DATA_ITEM[] Tariff;

            public MC_INFO[] MCInfo;
            public MC_DEVICE[] MCDevice;
            
            public DateTime ExecuteDT;
        }

        public struct DATA_PAGE
        {
            public string Caption;
            public byte FillType;
            public int ActiveCP;
            public int APListWidth;       //ширина поля выбора точек
            public int MCListHeight;            //высота поля выбора показателей
            public string ValueFormat;               //формат значений
            public bool ShowState;                   //показывать состояния показателей
            public byte ViewType;
            public int[] GraphicColor;
        }

        public struct AP_ITEM
        {
            public bool Checked;
            public int CaptionID;    //ид имени
            public int ID;
            public int[] MCIndex;
        }

        public struct DATA_ITEM
        {
            public bool Checked;
            public int CaptionID;  //ид имени - POWER U RMS/POWER P P 1 MIN/MAX/... 
            public int ID;
        }

        public struct MC_INFO
        {
            public int PQGroup;
            public int PQType;
            public int PQMSU;
        }

        public struct MC_DEVICE
        {
            public uint ID;
            public uint NetAddress;
            public uint Address;
            public string Identifier;
        }

        /// <summary>
        /// Данные из устройства
        /// </summary>
        public static DATA Data;
        /// <summary>
        /// Same shallow-copy rule as tmpConfig applies here. After an assignment, the AP, MC,
        /// Tariff, MCInfo and MCDevice arrays are shared between Data and tmpData.
        /// </summary>
        public static DATA tmpData;
        public static DATA_PAGE DataPage;

        //ОПИСАТЕЛИ РЕДАКТИРОВАНИЯ ПАРАМЕТРОВ
        public static EDITOR[] CommandEditor = new EDITOR[0];
        public static COMMAND Command;
        public static EDITOR[] Editor = new EDITOR[0];


        /// <summary>
        /// Описатели для чтения журнала из устройства
        /// </summary>
        /// 
        public static JOURNAL Journal;
        public static JOURNAL_PAGE JournalPage;

        //Параметры отображения состояния устройства

        //--<< STATE >>--
        public static STATE State, tmpState;
        public static STATE_PAGE StatePage;



        public struct RESULT
        {
            public int Code;
            public string Description;
            /// <summary>
            /// A const inside the struct is shared by every RESULT value and is not stored per
            /// instance, so it does not change the struct's size or copies.
            /// </summary>
            public const int ERROR_INTERNAL = cConst.ERROR_OTHER;
        }

        //Соединение канала связи или хранилища установлено (cSetting.CheckConnection)
        public const byte CONNECTED = cConst.CONNECTED;

        /// <summary>Запросы (RequestType), ход которых ProcessCallBack показывает по-своему</summary>
        public static class CommandType
        {
            public const int NoCMD = cConst.REQ_UNDEFINED;
            public const int GetEnergy = cConst.REQ_READ_PARAM;                 //данные: по секундам интервала
            public const int GetLimit = cConst.REQ_GET_RECORD;
            public const int ClrCL = cConst.REQ_WRITE_RECORD_SETTING;
            public const int ClearEnergy = cConst.REQ_READ_JOURNAL_SETTING;     //журналы: по событиям
            public const int ClearSource = cConst.REQ_READ_JOURNAL_SETTING_EX;
            public const int ClearResource = cConst.REQ_WRITE_JOURNAL_SETTING;
        }

        /// <summary>Тип выполнения запроса данных и журналов (ExecuteType)</summary>
        public enum EACTION_TYPE : byte { ACTION_CURRENT = 0, ACTION_DEEP = cConst.EXE_DEEP }

        /// <summary>
        /// параметры сетевых модулей
        /// </summary>
        public static DLL_SETTING ProtocolSetting;
        public static DLL_SETTING AddProtocolSetting;
        public static DLL_SETTING CommSetting;
        public static DLL_SETTING AddCommSetting;
        public static DLL_SETTING StorageSetting;
        public static DLL_SETTING AddStorageSetting;

        public struct DLL_SETTING
        {
            /// <summary>
            /// LoadDllSettingFromNetwork sets this equal to SettingStruct.Length.
            /// SetDllSettingToNetwork goes by the array length alone, so a size set out of step
            /// with the array is not noticed there.
            /// </summary>
            public uint SettingSize;
            public byte[] SettingStruct;
        }

        /// <summary>
        /// Copies the Setting bytes of the module with ModuleID into a static buffer. DllType 3
        /// reads Protocol, 4 reads CommChan and 5 reads Storage. DllKind 0 fills the primary
        /// buffer, and any other value fills the Add* one. Type 2, which GetDllPathByName accepts,
        /// is not handled here and returns false. On false, no buffer is changed. The bytes go
        /// element by element into a new array, so editing the buffer leaves the module as it was
        /// until SetDllSettingToNetwork writes it back. An empty Setting gives SettingSize 0 and a
        /// zero-length array.
        /// </summary>
        public static bool LoadDllSettingFromNetwork(byte DllType, byte DllKind, int ModuleID)
        {
            int i;
            int ix = -1;
            switch (DllType)
            {

                case 3:

                    ix = cGroup.GetModuleIndexByID(cGroup.Network.Protocol, ModuleID);
                    if (ix < 0) return false;

                    switch (DllKind)
                    {
                        case 0:

                            ProtocolSetting.SettingSize = (uint)cGroup.Network.Protocol[ix].Setting.Length;
                            ProtocolSetting.SettingStruct = new byte[ProtocolSetting.SettingSize];

                            for (i = 0; i < cGroup.Network.Protocol[ix].Setting.Length; i++)
                                ProtocolSetting.SettingStruct[i] = cGroup.Network.Protocol[ix].Setting[i];

                            break;

                        default:

                            AddProtocolSetting.SettingSize = (uint)cGroup.Network.Protocol[ix].Setting.Length;
                            AddProtocolSetting.SettingStruct = new byte[AddProtocolSetting.SettingSize];

                            for (i = 0; i < cGroup.Network.Protocol[ix].Setting.Length; i++)
                                AddProtocolSetting.SettingStruct[i] = cGroup.Network.Protocol[ix].Setting[i];

                            break;
                    }

                    break;

                case 4:

                    ix = cGroup.GetModuleIndexByID(cGroup.Network.CommChan, ModuleID);
                    if (ix < 0) return false;

                    switch (DllKind)
                    {
                        case 0:

                            CommSetting.SettingSize = (uint)cGroup.Network.CommChan[ix].Setting.Length;
                            CommSetting.SettingStruct = new byte[CommSetting.SettingSize];

                            for (i = 0; i < cGroup.Network.CommChan[ix].Setting.Length; i++)
                                CommSetting.SettingStruct[i] = cGroup.Network.CommChan[ix].Setting[i];

                            break;

                        default:

                            AddCommSetting.SettingSize = (uint)cGroup.Network.CommChan[ix].Setting.Length;
                            AddCommSetting.SettingStruct = new byte[AddCommSetting.SettingSize];

                            for (i = 0; i < cGroup.Network.CommChan[ix].Setting.Length; i++)
                                AddCommSetting.SettingStruct[i] = cGroup.Network.CommChan[ix].Setting[i];

                            break;
                    }

                    break;

                case 5:

                    ix = cGroup.GetModuleIndexByID(cGroup.Network.Storage, ModuleID);
                    if (ix < 0) return false;

                    switch (DllKind)
                    {
                        case 0:

                            StorageSetting.SettingSize = (uint)cGroup.Network.Storage[ix].Setting.Length;
                            StorageSetting.SettingStruct = new byte[StorageSetting.SettingSize];

                            for (i = 0; i < cGroup.Network.Storage[ix].Setting.Length; i++)
                                StorageSetting.SettingStruct[i] = cGroup.Network.Storage[ix].Setting[i];

                            break;

                        default:

                            AddStorageSetting.SettingSize = (uint)cGroup.Network.Storage[ix].Setting.Length;
                            AddStorageSetting.SettingStruct = new byte[AddStorageSetting.SettingSize];

                            for (i = 0; i < cGroup.Network.Storage[ix].Setting.Length; i++)
                                AddStorageSetting.SettingStruct[i] = cGroup.Network.Storage[ix].Setting[i];

                            break;
                    }

                    break;

                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Writes one of the six static buffers back into the module found by ModuleID, using the
        /// same DllType and DllKind mapping as LoadDllSettingFromNetwork. The module's Setting is
        /// replaced by a fresh array, so the buffer and the module never share storage. The length
        /// comes from SettingStruct.Length, and SettingSize is not read. The selected buffer must
        /// have been filled first: while it is still default, its SettingStruct is null and reading
        /// Length throws. It returns false and leaves the network untouched for an unknown ModuleID
        /// or for a DllType other than 3, 4 or 5.
        /// </summary>
        public static bool SetDllSettingToNetwork(byte DllType, byte DllKind, int ModuleID)
        {
            int i = -1, ix = -1;
            switch (DllType)
            {

                case 3:

                    ix = cGroup.GetModuleIndexByID(cGroup.Network.Protocol, ModuleID);
                    if (ix < 0) return false;

                    switch (DllKind)
                    {
                        case 0:

                            cGroup.Network.Protocol[ix].Setting = new byte[ProtocolSetting.SettingStruct.Length];

                            for (i = 0; i < ProtocolSetting.SettingStruct.Length; i++)
                                cGroup.Network.Protocol[ix].Setting[i] = ProtocolSetting.SettingStruct[i];

                            break;

                        default:

                            cGroup.Network.Protocol[ix].Setting = new byte[AddProtocolSetting.SettingStruct.Length];

                            for (i = 0; i < AddProtocolSetting.SettingStruct.Length; i++)
                                cGroup.Network.Protocol[ix].Setting[i] = AddProtocolSetting.SettingStruct[i];

                            break;
                    }

                    break;

                case 4:

                    ix = cGroup.GetModuleIndexByID(cGroup.Network.CommChan, ModuleID);
                    if (ix < 0) return false;

                    switch (DllKind)
                    {
                        case 0:

                            cGroup.Network.CommChan[ix].Setting = new byte[CommSetting.SettingStruct.Length];

                            for (i = 0; i < CommSetting.SettingStruct.Length; i++)
                                cGroup.Network.CommChan[ix].Setting[i] = CommSetting.SettingStruct[i];

                            break;

                        default:

                            cGroup.Network.CommChan[ix].Setting = new byte[AddCommSetting.SettingStruct.Length];

                            for (i = 0; i < AddCommSetting.SettingStruct.Length; i++)
                                cGroup.Network.CommChan[ix].Setting[i] = AddCommSetting.SettingStruct[i];

                            break;
                    }

                    break;

                case 5:

                    ix = cGroup.GetModuleIndexByID(cGroup.Network.Storage, ModuleID);
                    if (ix < 0) return false;

                    switch (DllKind)
                    {
                        case 0:

                            cGroup.Network.Storage[ix].Setting = new byte[StorageSetting.SettingStruct.Length];

                            for (i = 0; i < StorageSetting.SettingStruct.Length; i++)
                                cGroup.Network.Storage[ix].Setting[i] = StorageSetting.SettingStruct[i];

                            break;

                        default:

                            cGroup.Network.Storage[ix].Setting = new byte[AddStorageSetting.SettingStruct.Length];

                            for (i = 0; i < AddStorageSetting.SettingStruct.Length; i++)
                                cGroup.Network.Storage[ix].Setting[i] = AddStorageSetting.SettingStruct[i];

                            break;
                    }

                    break;

                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Each field holds a single delegate instance for the life of the type. Every caller that
        /// passes fProcessCallBack or fGetCaptionText hands out the same object, and it stays
        /// reachable as long as the field refers to it.
        /// </summary>
        public static cSetting.ptrProcessCallBack fProcessCallBack = new cSetting.ptrProcessCallBack(cMain.ProcessCallBack);
        public static cSetting.ptrGetCaptionText fGetCaptionText = new cSetting.ptrGetCaptionText(cMain.GetCaptionText);

        /// <summary>
        /// Описатели отображения журнала
        /// </summary>
        /// 
        public struct JOURNAL
        {
            public int ID;
            public byte ExecuteType;    //порядковый номер типа выполнения
            public DateTime StartDT; //выбранное значение начала приема
            public DateTime EndDT;   //выбранное значение окончания приема
            public byte DeepPeriodType;    //порядковый номер типа шага
            public ushort DeepPeriodCount; //количество шага
            public JOURNAL_SOURCE[] Source;
            public EVENT_VALUE[] EventValue;
           
            public DateTime ExecuteDT;
        }

        public struct JOURNAL_PAGE
        {
            public string Caption;
            public byte SourceAlign;   //индекс выравнивания колонки выбора источников
            public int SourceWidth;    //ширина поля выбора источников
            public int SourceHeight;   //высота поля выбора источников
        }

        //Одна позиция источника
        public struct JOURNAL_SOURCE
        {
            public bool Checked;
            public int CaptionID;
            public int ID;
        }

        //Одно значение параметра отображения
        public struct EVENT_VALUE
        {
            public int CaptionID;    //порядковый номер наименования показателя
            public byte ViewerType;      //порядковый номер типа редактирования
            public string Format;        //формат значения - i,i6,b,bf1,...
            public int[] ItemCaptionID;  //порядковый номер существующих значений параметра         
        }

        /// <summary>
        /// Расширенное значение показателя
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct EXT_VALUE
        {
            public byte VType;
            public int VSize;
            public IntPtr VBuffer;
        }


        /// <summary>
        /// Описание состояния устройства
        /// </summary>
        public struct STATE
        {
            public int ID;
            public ulong ValueCount;  //количество сохраняемых показателей
            public STATE_GROUP[] Group;
            public DateTime ExecuteDT; //время выполнения
        }

        /// <summary>
        /// Одна группа показателей регистратора
        /// </summary>
        public struct STATE_GROUP
        {
            public int CaptionID; //порядковый номер наименования группы показателей
            public STATE_PARAMETER[] Parameter;
            public int[] ValueCaptionID;
        }

        /// <summary>
        /// Одно значение показателя регистратора
        /// </summary>
        public struct STATE_PARAMETER
        {
            public int CaptionID;  //порядковый номер наименования параметра
            public int SubGroup;
            public bool Checked;
            public STATE_VALUE[] Value;
        }

        /// <summary>
        /// Рабочее значение параметра регистратора
        /// </summary>
        public struct STATE_VALUE
        {
            public int ViewerID;   //порядковый номер выбранного типа
            public string Value;     //актуальное значение параметра устройства - значение на выбраном входе
        }

        public struct STATE_PAGE
        {
            public string Caption;
            public int ActiveGroup;
            public byte FillType;
            public STATE_PAGE_GROUP[] Group;
            public int ColorPhaseA;
            public int ColorPhaseB;
            public int ColorPhaseC;
            public byte VectorWidth;
            public bool NoBackgroung;
        }

        public struct STATE_PAGE_GROUP
        {
            public bool ParamNumChecked;
            public string ParamNum;
            public int ListWidth;
            public int TableHeight;
        }



        public struct EDITOR_ITEM_DESC
        {
            public int CaptionID; //порядковый номер значения параметра
            public string Value;
        }

        public struct EDITOR
        {
            public byte EditorType; //тип редактирования
            public string Format; //формат для редактирования
            public string MinLimit;
            public string MaxLimit;
            public EDITOR_ITEM_DESC[] Item; //список значений редактирования
        }

        /// <summary>
        /// Одно значение вида отображения
        /// </summary>
        public struct VIEWER
        {
            public byte ViewerType;
            public string Format;
            public int[] CaptionID;
        }

        public static VIEWER[] Viewer = new VIEWER[0];


        /// <summary>
        /// Описатель надстройки 
        /// </summary>
        public struct COMMAND
        {
            public int ID;
            public COMMAND_VALUE[] Value;
            public DateTime ExecuteDT; //время выполнения
        }

        //Одно значение параметра регистратора
        public struct COMMAND_VALUE
        {
            public int CaptionID; //порядковый номер наименования параметра
            public int EditorID; //порядковый номер выбранного типа
            public string Value; //актуальное значение параметра устройства
        }

        public static bool ExchangeMonitorActive = false;

        /// <summary>
        /// Held in a static field for the same reason as fProcessCallBack.
        /// </summary>
        public static cSetting.ptrMonitorCallBack fMonitorCallBack = new cSetting.ptrMonitorCallBack(cMain.MonitorCallBack);

        public static cReport.dlgNetReportInitProgres fnNetReportInitProgres = null;
        public static cReport.dlgNetReportProgresAddValue fnNetReportProgresAddValue = null;

        public static bool ConfigManagerAbort = false;

        /// <summary>
        /// Builds the module path from the numeric type: 2 maps to DEVICE, 3 to PROTOCOL, 4 to COMM
        /// and 5 to STORAGE, and any other type gives "". A name containing ".dll" is first cut at
        /// its last dot. So "proto" and "proto.dll" both give PROG_FOLDER + "\PROTOCOL\proto.dll".
        /// The check is case-sensitive: "proto.DLL" is kept whole and still gets ".dll" appended. A
        /// backslash is placed before the folder name, so PROG_FOLDER is joined here without a
        /// trailing separator.
        /// </summary>
        public static string GetDllPathByName(byte DllType, string DllName) {
            if (DllName.LastIndexOf(".dll") >= 0)
                DllName = DllName.Substring(0, DllName.LastIndexOf("."));

            switch (DllType) {
                case 2: return PROG_FOLDER + "\\DEVICE\\" + DllName + ".dll";
                case 3: return PROG_FOLDER + "\\PROTOCOL\\" + DllName + ".dll";
                case 4: return PROG_FOLDER + "\\COMM\\" + DllName + ".dll";
                case 5: return PROG_FOLDER + "\\STORAGE\\" + DllName + ".dll";
                default: return "";
            }
        }

        /// <summary>
        /// Returns the part of the path between the last backslash and the last dot. For example,
        /// "C:\App\PROTOCOL\proto.dll" gives "proto". With no backslash, LastIndexOf yields -1, so
        /// the start becomes 0 and the length the whole string; "proto.dll" also gives "proto".
        /// Forward slashes are not treated as separators. The name part must contain a dot,
        /// otherwise Substring(0, -1) throws ArgumentOutOfRangeException. Only an empty string
        /// returns "" directly; null passes the check and throws at Substring.
        /// </summary>
        public static string GetDllNameFromPath(string DllPath) {
            string p = "";
            if (DllPath != "") {
                p = DllPath.Substring(DllPath.LastIndexOf("\\") + 1, DllPath.Length - DllPath.LastIndexOf("\\") - 1);
                p = p.Substring(0, p.LastIndexOf("."));
            }
            return p;
        }

        /// <summary>
        /// The variable is taken by ref so the caller's reference is set to null. A second call
        /// then returns at the null check instead of closing the reader again.
        /// </summary>
        public static void StreamReaderDispose(ref StreamReader obj) {
            if (obj == null) return;
            obj.Close();
            obj.Dispose();
            obj = null;
        }

        /// <summary>
        /// Follows the same contract as StreamReaderDispose, for writers. Closing the writer
        /// flushes buffered text before the stream is released.
        /// </summary>
        public static void StreamWriterDispose(ref StreamWriter obj) {
            if (obj == null) return;
            obj.Close();
            obj.Dispose();
            obj = null;
        }

        static int METHOD_BUFFERED = 0;

        static int FILE_ANY_ACCESS = 0;

        static int FILE_DEVICE_HAL = 0x00000101;

        /// <summary>
        /// Packs the Windows CTL_CODE layout: device type from bit 16 up, access in bits 14-15,
        /// function number in bits 2-13 and method in bits 0-1. With the values above, 0x101
        /// &lt;&lt; 16 = 0x01010000 and 21 &lt;&lt; 2 = 0x54, while access and method add nothing,
        /// giving 0x01010054. Static initializers run in textual order, so the three fields read
        /// here must stay declared above this line. If they were moved below it, FILE_DEVICE_HAL
        /// would still be 0 at this point and the result would be 0x54.
        /// </summary>
        static int IOCTL_HAL_GET_DEVICEID = (int)(((FILE_DEVICE_HAL) << 16) | ((FILE_ANY_ACCESS) << 14) | (21 << 2) | (METHOD_BUFFERED));

    }
}
