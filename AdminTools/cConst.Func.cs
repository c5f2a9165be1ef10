using System;
using System.Drawing;

namespace AdminTools
{
    /// <summary>Функциональные константы программы</summary>
    public partial class cConst
    {
        public const int NOTHING = -1;
        /// <summary>
        /// S_OK, OPERATION_COMPLETED and RES_OK all equal 0.
        /// </summary>
        public const int S_OK = 0;
        public const int OPERATION_COMPLETED = 0;
        public const int ERROR_OTHER = -10000;

        //Платформа
        public const byte WINDOWS = 1;
        public const byte WINCE = 2;

        //Типы модулей (2 - устройства)
        public const byte DLL_PROTOCOL = 3;
        public const byte DLL_COMM = 4;
        public const byte DLL_STORAGE = 5;
        //Группа функций модуля устройства для CheckFunction
        public const byte GROUP_DATA = 2;

        //Разделы модуля устройства
        public const byte ITEM_COMMAND = 0;
        public const byte ITEM_CONFIG = 1;
        public const byte ITEM_STATE = 2;
        public const byte ITEM_DATA = 3;
        public const byte ITEM_JOURNAL = 4;

        //Языковые модули (2..5 - модули типов dll)
        public const byte LNG_MAIN = 0;
        public const byte LNG_ADMIN = 1;
        public const byte LNG_USER = 6;
        public const string MAIN_LNG_MODULE = "main";
        public const string ADMIN_LNG_MODULE = "AdminTools";

        //Буфер строки BSTR
        public static string MAX_STRING = new string(' ', 256);

        /// <summary>
        /// STATUS_Ok has the same value, 0, as S_OK.
        /// </summary>
        public enum RequestStatus { STATUS_Ok = 0 }

        //Связь
        public const byte CONNECTION_ACTIVATE = 0;
        public const byte CONNECTION_DEACTIVATE = 1;
        /// <summary>
        /// DISCONNECT, CONNECTION_DEACTIVATE and CONNECTED all equal 1.
        /// </summary>
        public const byte DISCONNECT = 1;
        public const byte CONNECTED = 1;

        //Действия с настройками
        public const byte SETTING_ACTION_GET = 0;
        public const byte SETTING_ACTION_SET = 1;
        public const byte DEVICE_SET_SETTING = 0;
        public const byte DEVICE_FREE_SETTING = 1;

        //Направление и место обмена
        public const byte ACTION_GET = 0;
        public const byte ACTION_PUT = 1;
        public const byte DEVICE_TYPE_DEVICE = 0;
        public const byte DEVICE_TYPE_EXE = 1;

        //Разделы аудита
        public const int CONFIGURATOR_SECTION = 5;
        public const int SYSTEM_SECTION = 6;
        public const int NO_ACTION = 0;
        public const byte NORMAL_EVENT = 0;
        public const byte ERROR_EVENT = 1;

        //Типы периодов данных
        public const byte SEC = 0;
        public const byte MIN = 1;
        public const byte HOUR = 2;
        public const byte DAY = 3;
        public const byte MON = 4;
        public const byte YEAR = 5;
        public const byte PROF = 6;
        /// <summary>
        /// 255 marks an undefined value or period type.
        /// </summary>
        public const byte VAL_UNDEF_TYPE = 255;
        public const byte PERIOD_UNDEF_TYPE = 255;

        //Типы интервалов
        public const byte INTERVAL_PERIOD_SEC = 0;
        public const byte INTERVAL_PERIOD_MIN = 1;
        public const byte INTERVAL_PERIOD_HOURS = 2;
        public const byte INTERVAL_PERIOD_DAYS = 3;
        public const byte INTERVAL_PERIOD_MONTH = 4;
        public const byte INTERVAL_PERIOD_YEAR = 5;
        public const byte INTERVAL_PERIOD_CURRENT = 6;

        //Проверка запросов
        public const byte EXE_DEEP = 1;
        public const byte CHK_REQUEST_DEVICE = 1;
        public const byte CHK_REQUEST_NUMBER = 2;
        public const byte REQUEST_VALIDATE = 0;
        public const byte REQUEST_READY = 0;
        public const byte REQUEST_ALL_PAGES = 0;
        public const byte REQUEST_ALL_GROUPS = 0;
        public const byte REQUEST_ALL_NAMES = 0;
        public const byte CONFIG_VALIDATE = 0;
        public const byte CONFIG_PREPARE = 1;
        public const byte STATE_VALIDATE = 0;

        public enum DATA_FLAG { WRITTEN = 1 }
        /// <summary>
        /// In this enum STRING = 2 and DATETIME = 3. VALUE_TYPE_DATETIME is 2 and VALUE_TYPE_STRING
        /// is 3, so mixing the two numberings swaps strings and dates.
        /// </summary>
        public enum VALUE_TYPE : byte { INT64 = 0, DOUBLE, STRING, DATETIME, STRUCT }

        //Пользователи
        public const byte ACCESS_USER = 0;
        public const byte ACCESS_OPERATOR = 1;
        public const byte ACCESS_ADMIN = 2;
        public const byte ACCESS_SUPER_ADMIN = 3;

        //Действия заданий
        public const byte TASK_ACTION_FOR_SESSION = 1;
        public const byte TASK_ACTION_FOR_DT = 2;
        public const byte TASK_ACTION_FOR_INFO = 3;
        public const byte TASK_ACTION_FOR_COMMAND = 4;
        public const byte TASK_ACTION_FOR_CONFIG = 5;
        public const byte TASK_ACTION_FOR_STATE = 6;
        public const byte TASK_ACTION_FOR_DATA = 7;
        public const byte TASK_ACTION_FOR_JOURNAL = 8;

        //Типы выполнения действий (0 - не выполнять)
        public const byte TASK_ACTION_EXECUTE_TEST = 1;
        public const byte TASK_ACTION_EXECUTE_OPEN = 2;
        public const byte TASK_ACTION_EXECUTE_CLOSE = 3;
        public const byte TASK_ACTION_EXECUTE_READ = 4;
        public const byte TASK_ACTION_EXECUTE_WRITE = 5;
        public const byte TASK_ACTION_EXECUTE_SYNCHRO = 6;
        public const byte TASK_ACTION_EXECUTE_WAIT = 7;
        public const byte TASK_ACTION_EXECUTE_CONFIG = 8;
        public const byte TASK_ACTION_EXECUTE_CHECKOUT = 9;

        //Доступ к действиям заданий [тип действия, тип выполнения]
        public static bool[,] TaskActionUserAccess = AllowAll(9, 10, 1);
        public static bool[,] TaskActionOperatorAccess = AllowAll(9, 10, 1);
        public static bool[,] TaskActionAdminAccess = AllowAll(9, 10, 1);
        public static bool[,] TaskActionSAdminAccess = AllowAll(9, 10, 1);

        //Таблица доступа [Rows, Columns]: разрешено всё, начиная со строки и столбца First
        private static bool[,] AllowAll(int Rows, int Columns, int First)
        {
            // Cells before First keep the default false.
            bool[,] Access = new bool[Rows, Columns];
            for (int i = First; i < Rows; i++)
                for (int j = First; j < Columns; j++) Access[i, j] = true;
            return Access;
        }

        //Доступ к действиям страниц [страница, действие]
        public static bool[,] ActionUserAccess = AllowAll(9, 8, 0);
        public static bool[,] ActionOperatorAccess = AllowAll(9, 8, 0);
        public static bool[,] ActionAdminAccess = AllowAll(9, 8, 0);
        public static bool[,] ActionSAdminAccess = AllowAll(9, 8, 0);

        //Общие значения
        public const string EMPTYSTR = "";
        public const char EMPTYCHAR = '\0';
        public const byte PLATFORM_CODE_WINDOWS = WINDOWS;
        /// <summary>
        /// Has the same value as WINCE, 2.
        /// </summary>
        public const byte PLATFORM_CODE_LINUX = WINCE;
        public const byte MODULE_DLL_TYPE = 2;
        public const byte DLL_TYPE_MODULE = 0;
        public const byte IO_PARAM = 2;                 //заголовки модуля устройств
        public const byte IO_PARAM_COMMAND_GROUP = 0;
        public const int USE_ONE = 1;
        public const byte EXM_CHANNEL_MODE = 0;         //cGroup.ExchangeMode: модули по пути

        //Результаты и состояния обмена
        public const int RES_OK = 0;
        public const int RES_EXCEPT = 1;
        /// <summary>
        /// Copied from cGroup.EXCH_STATE. The enum values must fit in a byte, and changing them
        /// changes these codes.
        /// </summary>
        public const byte ES_UNDEFINED = (byte)cGroup.EXCH_STATE.esNone;
        public const byte ES_ERROR = (byte)cGroup.EXCH_STATE.esError;
        public const byte ES_OK = (byte)cGroup.EXCH_STATE.esOk;
        public const byte ES_EXCHANGE = (byte)cGroup.EXCH_STATE.esInProgress;

        //Запросы к устройствам (номера запросов cMain.ExecuteDeviceRequest)
        public const int REQ_UNDEFINED = 0;
        public const int REQ_SEARCH = 1;
        public const int REQ_CONNECT = 2;
        public const int REQ_DISCONNECT = 3;
        public const int REQ_GET_DATETIME = 4;
        public const int REQ_SET_DATETIME = 5;
        public const int REQ_CORRECTING_TIME = 6;
        public const int REQ_GET_INFO = 7;
        public const int REQ_GET_INFO_EX = 8;
        public const int REQ_GET_INTERFACE_INFO = 9;
        public const int REQ_GET_COMMAND_INFO = 10;
        public const int REQ_READ_CONFIGURATION = 11;
        public const int REQ_WRITE_CONFIGURATION = 12;
        public const int REQ_READ_CONFIGURATION_EX = 13;
        public const int REQ_WRITE_CONFIGURATION_EX = 14;
        public const int REQ_SET_EXCHANGE_PARAM = 15;
        public const int REQ_READ_STATE = 16;
        public const int REQ_READ_STATE_EX = 17;
        public const int REQ_RESET_STATE = 18;
        public const int REQ_READ_PARAM = 19;
        public const int REQ_READ_RECORD_SETTING = 20;
        public const int REQ_GET_RECORD = 21;
        public const int REQ_WRITE_RECORD_SETTING = 22;
        public const int REQ_READ_JOURNAL_SETTING = 23;
        public const int REQ_READ_JOURNAL_SETTING_EX = 24;
        public const int REQ_WRITE_JOURNAL_SETTING = 25;
        public const int REQ_GET_NUMBER_VERSION = 27;

        //Хранилище запроса: 0 - устройство, 1 - хранилище (настройки), 2 - состояние
        public const byte STT_N_SETTING = 0;
        /// <summary>
        /// STT_E_SETTING and STT_E_CONFIGURATION share the value 1.
        /// </summary>
        public const byte STT_E_SETTING = 1;
        public const byte STT_E_CONFIGURATION = 1;
        public const byte STT_E_STATE = 2;

        //Действия разделов: чтение, запись (сброс состояния)
        public const byte INF_E_TYPE = 0;
        public const byte INF_E_INTERFACE = 1;
        public const byte INF_E_DEVICE = 2;
        public const byte CON_REQ_R = 0;
        public const byte CON_REQ_W = 1;
        public const byte STA_REQ_E = 0;
        public const byte STA_REQ_R = 1;
        public const byte DAT_REQ_R = 0;
        public const byte DAT_REQ_W = 1;
        public const byte JRN_REQ_R = 0;
        public const byte JRN_REQ_W = 1;
        public const byte REQUEST_TYPE_GET = 0;
        public const byte REQUEST_TYPE_SET = 1;

        //Редакторы значений конфигурации (cSetting.EDITORTYPE) и команд
        public const byte EDITOR_TYPE_LIST_EB = 0;
        public const byte EDITOR_TYPE_LIST_EL = 1;
        public const byte EDITOR_TYPE_LIST_ED = 2;
        public const byte EDITOR_TYPE_LIST_ES = 3;
        public const byte EDITOR_TYPE_LIST_EDT = 4;
        public const byte EDITOR_TYPE_EDIT_EL = 5;
        public const byte EDITOR_TYPE_EDIT_ED = 6;
        public const byte EDITOR_TYPE_EDIT_ES = 7;
        public const byte EDITOR_TYPE_EDIT_EST = 8;
        public const byte EDITOR_TYPE_EDIT_EDT = 9;
        public const byte EDITOR_TYPE_EDIT_EBB = 10;
        public const byte EDITOR_TYPE_EDIT_ELB = 11;
        public const byte EDITOR_TYPE_EDIT_EDB = 12;
        public const byte EDITOR_TYPE_EDIT_EDTB = 13;
        public const byte CE_CHECK_BOX = 0;
        public const byte CE_CHECK_LIST = 1;
        public const byte CE_COMBO_BOX = 2;
        public const byte CE_LIST_BOX = 3;
        public const byte CE_TIME_PICKER = 4;
        public const byte CE_EDIT_INTEGER = 5;
        public const byte CE_EDIT_FLOAT = 6;
        public const byte CE_EDIT_STRING = 7;
        public const byte CE_EDIT_PASS = 8;
        public const byte CE_EDIT_TIME = 9;
        public const byte CE_EDIT_MASSBYTE = 10;
        public const byte CE_EDIT_MASSINTEGER = 11;
        public const byte CE_EDIT_MASSFLOAT = 12;
        public const byte CE_EDIT_MASSTIME = 13;
        public const string EB_PULS_ON = "+";
        public const string SET_CV_ON = "+";
        /// <summary>
        /// The same "+" mark appears in string and char form. Comparisons must use the matching
        /// type.
        /// </summary>
        public const char CHECK_SIGN = '+';
        public const char MASS_MSK_SIGN = '+';
        public const string EDIT_SIGN = "-";            //начатое, но не набранное число
        public const string EDIT_SIGNAL = ",";

        //Типы значений в буфере (cMain.WriteConfigValueToBuffer)
        public const byte VALUE_TYPE_LONG = 0;
        public const byte VALUE_TYPE_DOUBLE = 1;
        public const byte VALUE_TYPE_DATETIME = 2;
        public const byte VALUE_TYPE_STRING = 3;
        /// <summary>
        /// CMD_VT_* 0..3 match VALUE_TYPE_* 0..3; CMD_VT_MASS = 4 has no VALUE_TYPE_* counterpart.
        /// </summary>
        public const byte CMD_VT_INTEGER = 0;
        public const byte CMD_VT_FLOAT = 1;
        public const byte CMD_VT_DATE = 2;
        public const byte CMD_VT_STRING = 3;
        public const byte CMD_VT_MASS = 4;

        //Позиции байт хэша в файле регистрации
        public static int[] RegByte = new int[] { 7, 23, 41, 58, 66, 85, 97, 112, 129, 141, 158, 173, 190, 207, 226, 243 };

        //Цвета графиков
        public static Color[] DefaultColor = new Color[] { Color.Blue, Color.Red, Color.Green, Color.Orange, Color.Purple, Color.Brown, Color.Magenta, Color.Teal, Color.Olive, Color.Navy };
    }
}
