namespace stxmlsscsh
{
    /// <summary>
    /// Функция получения заголовка по идентификатору
    /// </summary>
    public delegate string dlgtGetCaptionText(int CaptionID);

    public static partial class cConst
    {
        /// <summary>
        /// Day first, 24-hour clock: 1 December 2000 at 2 AM is 01.12.2000 02:00:00. MM is the
        /// month and mm the minutes, so swapping their case breaks every parsed date. In .NET
        /// custom formats ':' stands for the culture's time separator, while '.' is copied as
        /// written.
        /// </summary>
        public const string DT_DEFAULT_FORMAT = "dd.MM.yyyy HH:mm:ss";
        /// <summary>
        /// Значение идентификатора типизированной константы, не содержащей значения
        /// Константа должна быть определена в соответствующем справочнике
        /// </summary>
        public const int EMPTY_ID = 268435455;
        /// <summary>
        /// количество параметров качества электроэнергии
        /// </summary>
        public const int PQ_GROUP_COUNT = 8;
        /// <summary>
        /// количество единиц интервала между измерениями параметров качества
        /// электроэнергии
        /// </summary>
        public const int PQ_MSU_DT_COUNT = 9;
        /// <summary>
        /// идентификатор отсутствияопределенной величины
        /// </summary>
        public const int NO_DEF_CAP_ID = 301;				
        /// <summary>
        /// идентификатор единицы измерения мсек
        /// </summary>
        public const int DT_MSEC_CAP_ID = 1246;
        /// <summary>
        /// идентификатор единицы измерения секунды
        /// </summary>
        public const int DT_SEC_CAP_ID = 1247;
        /// <summary>
        /// идентификатор единицы измерения минуты
        /// </summary>
        public const int DT_MIN_CAP_ID = 1248;
        /// <summary>
        /// идентификатор единицы измерения часы
        /// </summary>
        public const int DT_HOUR_CAP_ID = 1249;
        /// <summary>
        /// идентификатор единицы измерения дни
        /// </summary>
        public const int DT_DAY_CAP_ID = 1250;
        /// <summary>
        /// идентификатор единицы измерения недели
        /// </summary>
        public const int DT_WEEK_CAP_ID = 1251;
        /// <summary>
        /// идентификатор единицы измерения месяцы
        /// </summary>
        public const int DT_MONTH_CAP_ID = 1252;
        /// <summary>
        /// идентификатор единицы измерения года
        /// </summary>
        public const int DT_YEAR_CAP_ID = 1253;
        /// <summary>
        /// идентификатор единицы измерения текущее
        /// </summary>
        public const int DT_CURR_CAP_ID = 1254;
        /// <summary>
        /// количество единиц измерения параметров качества электроэнергии
        /// </summary>
        public const int PQ_MSU_COUNT = 16;
        /// <summary>
        /// количество типов преобразования мгновенных значений параметра
        /// в интегральные
        /// </summary>
        public const int VALUE_TYPE_COUNT = 9;
        /// <summary>
        /// количество типов перехода границ интервалов суткок
        /// </summary>
        public const int PERIOD_TYPE_COUNT = 7;
        /// <summary>
        /// количество типов параметров качества электроэнергии
        /// </summary>
        public const int PQ_TYPE_COUNT = 478;
        /// <summary>
        /// Заголовки окон и формы страниц
        /// </summary>
        public static dlgtGetCaptionText fpGetCaptionText;
        /// <summary>
        /// Константы формы MainFrm
        /// </summary>
        public static string[] MainCaptions = new string[12];
        /// <summary>
        /// массив типов групп параметров качества электроэнергии
        /// </summary>
        public static int[] PQ_GROUP_NAME_ID = new int[PQ_GROUP_COUNT]
        {
		1294, 1295, 1296, 1297, 1298, 1299, 300, 268435455
        };
        /// <summary>
        /// Наименования групп параметров качества электроэнергии
        /// </summary>
        public static string[] PQ_GROUP_NAME = new string[PQ_GROUP_COUNT]
        {
		"КЭЭ-1","КЭЭ-2","КЭЭ-3","КЭЭ-4 Отклонения","КЭЭ-5 ПКЭ","КЭЭ-ПКЭ расш.","Событийные","Все"
        };
        /// <summary>
        /// Массив единиц измерения интервала между измерениями параметров качества
        /// электроэнергии
        /// </summary>
        public static int[] PQ_MSU_DT_NAME_ID = new int[PQ_MSU_DT_COUNT]
        {
		1246, 1247, 1248, 1249, 1250, 1251, 1252, 1253, 1254	
        };
        /// <summary>
        /// Массив наименований единиц измерения интервала между измерениями параметров качества
        /// электроэнергии
        /// </summary>
        public static string[] PQ_MSU_DT_NAME = new string[PQ_MSU_DT_COUNT]
        {
		"msec", "Sec", "Min", "Hour", "Day", "Week", "Month", "Year", "Current"
        };
        /// <summary>
        /// Массив идентификаторов единиц измерения параметров качества
        /// электроэнергии
        /// </summary>
        public static int[] PQ_MSU_NAME_ID = new int[PQ_MSU_COUNT]
        {
		233, 299, 236, 335, 237, 238, 239, 276, 279, 258, 255, 259, 242, 243, 244, 256
        };
        /// <summary>
        /// Массив наименований единиц измерения параметров качества
        /// электроэнергии
        /// </summary>
        public static string[] PQ_MSU_NAME = new string[PQ_MSU_COUNT]
        {
		"Bt", "Hz", "A", "мощности", "час*, вар*ч, л.с.*ч, BA*ч, Вт", "load %", "сек", "RCo", "sRCo"
		, "V", "VA", "VAR", "W", "°", "Hz", "%"
        };
        /// <summary>
        /// Типы преобразований мгновенных значений параметра в интегральные
        /// </summary>
        public static int[] VALUE_TYPE_ID = new int[VALUE_TYPE_COUNT]
        {
		409, 410, 411, 412, 413, 414, 415, 416, 417
        };
        /// <summary>
        /// Описания типов преобразований мгновенных значений параметра в интегральные
        /// </summary>
        public static string[] VALUE_TYPE_DESC = new string[VALUE_TYPE_COUNT]
        {
		"Как пришло (Канал)", "Циклический счетчик", "Дельта значение", "Часовая накопленная прибавка",
		"Cуточная накопленная прибавка", "Месячная накопленная прибавка", 
		"Часовая дельта для мгновенных значений", "Суточная дельта для мгновенных значений",
		"Месячная дельта для мгновенных значений"
        };
        /// <summary>
        /// Идентификаторы перехода границ интервалов суток
        /// </summary>
        public static int[] ERRORS_ID = new int[]{
		431, 432, 433, 434, 435, 436, 437
		};
        /// <summary>
        /// Описания перехода границ интервалов суток
        /// </summary>
        public static string[] ErrorsDesc = new string[]{
		"Cтроится по числам месяца", "Cтроится по суткам с 0 часов", 
		"Строится по суткам с определенного часа", 
		"Строится по месяцам с определенного числа",
		"Строится по месяцам с определенного дня месяца с определенного часа", ""};
        /// <summary>
        /// Идентификаторы типов преобразований мгновенных значений параметра в интегральные
        /// для мгновенных значений параметра качества
        /// </summary>
        public static int[] PERIOD_TYPE_ID = new int[PERIOD_TYPE_COUNT]{
		430, 431, 432, 433, 434, 435, 436
		};
        /// <summary>
        /// Entry i is the text for PERIOD_TYPE_ID[i], and index 0 (id 430) means no period type is
        /// set. Both arrays are sized by PERIOD_TYPE_COUNT, and a sized initializer must hold
        /// exactly that many items or the file does not compile, so a new type means changing the
        /// count and both lists together. Ids 431..435 carry the same texts as ErrorsDesc, whose
        /// ids start at 431 without the 430 entry, so an edited text belongs in both places. The
        /// tables above repeat EMPTY_ID and NO_DEF_CAP_ID as the bare literals 268435455 and 301,
        /// and PQ_MSU_DT_NAME_ID repeats DT_MSEC_CAP_ID..DT_CURR_CAP_ID (1246..1254) in order, so
        /// changing one of those constants leaves the literals as they were.
        /// </summary>
        public static string[] PERIOD_TYPE_DESC = new string[PERIOD_TYPE_COUNT]{
		"Не задана", "Cтроится по числам месяца", 
		"Cтроится по суткам с 0 часов", 
		"Строится по суткам с определенного часа", 
		"Строится по месяцам с определенного числа", 
		"Строится по месяцам с определенного дня месяца с определенного часа", ""
		};
        /// <summary>
        /// Идентификаторы типов параметров качества электроэнергии
        /// </summary>
        public static int[,] PQ_TYPE_NAME_ID = new int[PQ_GROUP_COUNT, PQ_MSU_DT_COUNT]{
{
294, 295, 296, 297, 298, 299, 300, 291, 268435455
},
{
320, 323, 324, 325, 326, 327, 328, 321, 268435455
},
{
322, 316, 319, 329, 330, 294, 331, 317, 268435455
},
{
312, 307, 306, 308, 309, 310, 311, 313, 268435455
},
{
315, 332, 333, 334, 305, 303, 304, 302, 268435455
},
{
301, 336, 337, 338, 339, 340, 341, 342, 268435455
},
{
301, 343, 344, 345, 346, 347, 348, 349, 268435455
},
{
350, 351, 352, 353, 354, 294, 355, 268435455, 301
}
		};
        /// <summary>
        /// Наименования типов параметров качества электроэнергии
        /// </summary>
        public static string[,] PQ_TYPE_NAME = new string[PQ_GROUP_COUNT, PQ_MSU_DT_COUNT]
        {
{
"P+", "P+Max", "P+Min", "P-", "P-Max", "P-Min", "Ppf", "MTU-8M/P+", "Все"
},
{
"Q+", "Q+Max", "Q+Min", "Q-", "Q-Max", "Q-Min", "Ppf", "MTU-8M/Q+", "Все"
},
{
"PЭ+Ту", "PЭ+Ту Max", "PЭ+Ту Mix", "PЭ-Ту", "PЭ-Ту Max", "PЭ-Ту Min", "SЭ", "QЭ", "Все"
},
{
"Extra Long", "Very Long", "Long", "Short", "Dips", "Interruptions", "Extra Short", "Overvalue", "Все"
},
{
"KU", "VF", "Vs", "VS", "+-Vds10", "Vs/Vds10", "V1(1)", "P2%", "Все"
},
{
"RU", "Hz", "Hz100", "Dhz", "Dhz 10s", "Un", "In", "In / Idn", "Все"
},
{
"ЭMRU3", "ЭMRI3", "ЭMRO3", "ЭMRI3-ЭMRU3", "ЭMRO3-ЭMRU3", "ЭMRU-3P", "ЭMRI-3P", "ЭMRO-3P", "Все"
},
{
"P+Y", "Q+Y", "P+Max Y", "P-Y", "Q-Y", "P-Max Y", "Mode 8", "Все", "Все"
}
        };

        /// <summary>
        /// Turns a caption id into display text through fpGetCaptionText.
        /// </summary>
        public static string GetCaptionText(int CaptionID)
        {
            // Until a caption source is assigned, the id itself is shown, so 1247 gives "1247" and
            // a lookup never fails for lack of a source.
            if (fpGetCaptionText == null)
            {
                return CaptionID.ToString();
            }
            // Whatever the delegate returns, null included, goes back to the caller unchanged.
            return fpGetCaptionText(CaptionID);
        }

    }
}
