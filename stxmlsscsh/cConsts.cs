/*
 * Groups the library's numeric constants into enums inside the static partial class cConst: error
 * codes, kinds of value behaviour, kinds of measurement period, and a caption index space.
 * eCaptions cuts that caption space into consecutive ranges. Each description enum sets its N to
 * the slot count of its own range, so the enums line up with the ranges. Members without an
 * explicit value take the previous value plus one, so inserting a member shifts every later value.
 */
namespace stxmlsscsh
{
    public static partial class cConst
    {
        /// <summary>
        /// R_OK is 0 and the error codes run implicitly from 1 to 15. N is fixed at 17, the number
        /// of slots from ERROR_DESC_START to ERROR_DESC_END (123 to 139), not the count of named
        /// codes.
        /// </summary>
        public enum eErrorsDesc
        {
            R_OK = 0,
            ERR_INCORRECT_STRING_ID,
            ERR_UNKNOWN_ERROR_CODE,
            ERR_UNKNOWN_USER_TYPE,
            ERR_XML_FILE_INCORRECT,
            ERR_INTERNAL_LIBRARY_ERROR,
            ERR_CANT_LOAD_DEVICE_LIBRARY,
            ERR_ERROR_IN_LOAD_LIBRARY,
            ERR_IMPORT_NO_SUPPORT,
            ERR_CFG_NO_SUPPORT,
            ERR_FILE_ACSESS_ERROR,
            ERR_FILE_SIZE_ERROR,
            ERR_INCORRECT_SETTINGS_STRUCT,
            ERR_INCORRECT_FILE_PATH,
            ERR_IMPORT_INFORMATION_MO_SUPPORT,
            ERR_INC_CALL_ORDER_FUNK,
            N = 17,

        }
        //=============================================================================================
        public enum eValueTypeDesc
        {
            // eVALUE_TYPE
            mgnovennaya_velichina = 0,
            srednee_za_interval_vremeni,
            maksimum_za_interval_vremeni,
            minimum_za_interval_vremeni,
            narastayuschim_itogom,
            velichina_za_interval_vremeni,
            zafiksirovannoe_znachenie,
            c_nachala_perioda,
            do_tekuschego_momenta,
            /// <summary>
            /// N = 16 leaves room beyond the nine named kinds (0 to 8) and equals the 16 slots from
            /// VALUE_TYPE_DESC_START to VALUE_TYPE_DESC_END (107 to 122).
            /// </summary>
            N = 16,
        }
        //=============================================================================================
        public enum ePeriodTypeDesc
        {
            // ePERIOD_TYPE
            sekundy = 0,
            minuty,
            chasy,
            sutki,
            mesyacy,
            gody,
            tekuschee_vremya,
            /// <summary>
            /// The seven period kinds take 0 to 6, and N = 16 matches the 16 slots from 91 to 106
            /// of the period caption range.
            /// </summary>
            N = 16,
        }
        //=============================================================================================
        public enum eCaptions
        {
            /// <summary>
            /// Ranges are inclusive and adjacent, so each START is the previous END plus one.
            /// CAPTIONS_N (140) is one past ERROR_DESC_END, which makes it the total number of
            /// caption slots.
            /// </summary>
            MAIN_CAPTIONS_START = 0,
            //eMAIN_CAPTIONS поделенное на соответствующие подгруппы
            MAIN_CAPTIONS_END = 90,
            // eMainCaptions
            PERIOD_TYPE_DESC_START = 91,
            //ePeriodTypeDesc
            PERIOD_TYPE_DESC_END = 106,
            VALUE_TYPE_DESC_START = 107,
            //eValueTypeDesc
            VALUE_TYPE_DESC_END = 122,
            // eErrorsDesc
            ERROR_DESC_START = 123,
            ERROR_DESC_END = 139,

            CAPTIONS_N = 140,
        }
        //=============================================================================================
        public enum eMainCaptions
        {
            /// <summary>
            /// EMPTY_ID holds 0 and the members below count up from DEVICE_NAME = 1, so their
            /// values fall inside 0 to 90, the main caption range of eCaptions.
            /// </summary>
            EMPTY_ID = 0,
            //ST_DEVICE_INFO structure
            DEVICE_NAME,
            DEVICE_ADRESS,
            DEVICE_OBJECT,
            DEVICE_IDENT,
            PAGE_CONFIG,//конфигурация страниц
            PARAMETR,// Параметр
            //! Редактирование свойств контекста данных
            DATA_TYPE, // тип данных
            VALUE_TYPE,	// поведение
            PERIOD_MEASURMENT,	// период измерения
            PERIOD_COUNT,	// кол-во периодов измерения
            MEASURMENT_CHANNEL,	// канал измерения
            VALUE_GROUP,	//гр. знаков посл. частей
            KDE,	// множитель шкалы
            //	ST_DATA_DESC	Описатель данных
            STATUS,
            DATA_STATUS,
            //PARAMETER_BEHAVIOR
            STAT_ABSENT,
            STAT_WAIT,
            STAT_DUBIOUS,
            STAT_CALCULATE,
            STAT_INCOMPLETE,
            STAT_MANUAL,
            STAT_INVALID,
            //eMainCaptions
            DATE,
            MONTH,
            YEAR,
            DATE_TIME,
            LIST,
            BOOK,
            EXPORT_IN_MS_EXCEL,
            INCORRECT_FILE_PATH,
            ERROR,
            FILE,
            DATA_MEAS,
            CONFIGURATION,
            COMMON,
            FILE_PATH,
            MAX_FILE_SIZE,
            EXPORT_IN_FILE,
            DATA_TABLE,
            SHOW_DATA_STYLE,
            SHOW_STATUS,
            WIDTH_DATA_COLUMN,
            INFORM_ABOUT_MEAS_CHANNAL,
            DATA_LEGAND,
            NUMBER_COUNT_AFTER_POINT,
            DATE_TIME_IN_ROW,
            DATE_TIME_IN_COLUMN,
            SHOW_SIGNED_MARKER,
            AUTO_SIZE_COLUMN_ON_TEXT,
            DATA_COLUMN_WIDTH,
            DATA_COLUMN_PARAMETER_NAME,
            DATA_COLUMN_VALUE_CFG,
            WIDTH_PARAMETER_NAME_COLUMN,
            VERSION,
            BUILD,
            MANUFACTURER,
            DEVELOPER,
            COK,
            CCANCEL,
            FACTORY_NUMBER,
            DATA_TIME,
            COLUMN_NAME,
            COLUMN_DESC,
            PAGE,
            INFORMATION,
            EXPORT_FORMAT,
            ALWAYS_SEANS_ON_NEW_LIST,
            ALL_IN_ONE_LIST,
            FOR_EACH_DEVICE_NEW_LIST,
            FOR_EACH_SECTION_NEW_LIST,
            SEANS_DEVIDER,
            EMTY_ROWS_COUNT,
            ADD_DEVIDER_AS_PUNKT_LINE,
            DEVIDER_LINE_LENGTH,
            //функция GetErrorMessage
            CRESERV_0,
            CRESERV_31 = 90,
            N,


        };




    }
}
