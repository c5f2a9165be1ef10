using System;
using System.Drawing;

namespace AdminTools
{
    /// <summary>Функциональные константы программы</summary>
    public partial class cConst
    {
        public const int NOTHING = -1;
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

        public enum RequestStatus { STATUS_Ok = 0 }

        //Связь
        public const byte CONNECTION_ACTIVATE = 0;
        public const byte CONNECTION_DEACTIVATE = 1;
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
        public static bool[,] TaskActionUserAccess = TaskActionAccess();
        public static bool[,] TaskActionOperatorAccess = TaskActionAccess();
        public static bool[,] TaskActionAdminAccess = TaskActionAccess();
        public static bool[,] TaskActionSAdminAccess = TaskActionAccess();

        private static bool[,] TaskActionAccess()
        {
            bool[,] Access = new bool[9, 10];
            for (int i = 1; i < 9; i++)
                for (int j = 1; j < 10; j++) Access[i, j] = true;
            return Access;
        }

        //Позиции байт хэша в файле регистрации
        public static int[] RegByte = new int[] { 7, 23, 41, 58, 66, 85, 97, 112, 129, 141, 158, 173, 190, 207, 226, 243 };

        //Цвета графиков
        public static Color[] DefaultColor = new Color[] { Color.Blue, Color.Red, Color.Green, Color.Orange, Color.Purple, Color.Brown, Color.Magenta, Color.Teal, Color.Olive, Color.Navy };
    }
}
