/*
 * Looks up the main module's captions, menu texts, button labels and messages in language table 1
 * through cLanguage.GetCaptionDesc and stores each result in a static field or array slot of
 * cConst. The single method runs top to bottom. Each scalar field is read with one key, which is
 * mostly a named constant and in a few places a bare number. Arrays are filled by loops that take
 * the key for slot i, or i and j, from the same slot of a parallel key array. Nothing here checks,
 * trims or replaces a returned value, every target and key array must already be allocated because
 * the loops read their lengths, and a second call overwrites every field with fresh lookups.
 */
using System;
using System.Windows.Forms;

namespace AdminTools
{
  public partial class cConst
  {
    /// <summary>Метод загружвает константы языкового модуля основного прграммного модуля</summary>
    public static void LoadMainModuleLanguage()
    {
      // pi and pj are shared by all the array loops near the end of the method. Each for statement
      // starts its counter at 0 again, so no index carries over from one loop to the next. pj
      // restarts on every pass of an outer pi loop, so each row of a two-dimensional array is
      // scanned from its first column.
      int pi, pj;
      // Every GetCaptionDesc call in the method passes this one byte, so all captions come from
      // the same table of cLanguage. Holding it in a local rather than repeating the number means
      // a single edit here switches the table for the hundreds of lookups below at once.
      byte LangTable = 1;

      //=== Сообщения MessageBox ==========
      RGTN_YES_CAP = cLanguage.GetCaptionDesc(LangTable, 0);
      // The first ten captions use bare numeric keys 0 through 9 in the order written: the line
      // above takes key 0, this one key 1, and FILE_BTN_CAP key 9. Because these keys are
      // literals, a search for a constant name will not find them, and a row moved in table 1 must
      // be followed by editing the number on the matching line here.
      RGTN_NO_CAP = cLanguage.GetCaptionDesc(LangTable, 1);
      ABOUT_NAME = cLanguage.GetCaptionDesc(LangTable, 2);
      VERSION_CAP = cLanguage.GetCaptionDesc(LangTable, 3);
      PROG_DT_CAP = cLanguage.GetCaptionDesc(LangTable, 4);
      COPYRIGHT_CAP = cLanguage.GetCaptionDesc(LangTable, 5);
      COPYRIGHT_NAME_CAP = cLanguage.GetCaptionDesc(LangTable, 6);
      COPYRIGHT_DESC_CAP = cLanguage.GetCaptionDesc(LangTable, 7);
      RGTN_NAME = cLanguage.GetCaptionDesc(LangTable, 8);
      FILE_BTN_CAP = cLanguage.GetCaptionDesc(LangTable, 9);
      // From this line the key is a named constant. Whatever GetCaptionDesc returns is stored as
      // is, with no null or empty check and no default text. If a key has no text in table 1, the
      // field receives exactly what the lookup gives back in that case.
      INFO_CAP = cLanguage.GetCaptionDesc(LangTable, INFO_CAP_ID);
      SERIAL_NUMBER_CAP = cLanguage.GetCaptionDesc(LangTable, SERIAL_NUMBER_CAP_ID);
      RGTN_BTN_CAP = cLanguage.GetCaptionDesc(LangTable, RGTN_BTN_CAP_ID);
      SERIAL_ERR_CAP = cLanguage.GetCaptionDesc(LangTable, SERIAL_ERR_CAP_ID);
      RGTN_ERR_CAP = cLanguage.GetCaptionDesc(LangTable, RGTN_ERR_CAP_ID);
      RGTN_OK_CAP = cLanguage.GetCaptionDesc(LangTable, RGTN_OK_CAP_ID);
      // RGTN_FILE_OK_CAP is read with the literal key 16 while its neighbours use named constants.
      // If the named keys around it are renumbered, this literal does not follow them, so it has
      // to be checked by hand whenever rows in this part of table 1 move.
      RGTN_FILE_OK_CAP = cLanguage.GetCaptionDesc(LangTable, 16);
      CONFIG_FILE_FILTER_CAP = cLanguage.GetCaptionDesc(LangTable, CONFIG_FILE_FILTER_CAP_ID);
      TASK_FILE_FILTER_CAP = cLanguage.GetCaptionDesc(LangTable, TASK_FILE_FILTER_CAP_ID);
      
      // The assignments run strictly in the order written, and each one is independent of the
      // others. If one GetCaptionDesc call throws, the method stops at that line. Fields above it
      // already hold the new text, fields below keep their previous values, and the captions stay
      // a mixture of old and new until the method runs through completely.
      PATH_ERR_CAP = cLanguage.GetCaptionDesc(LangTable, PATH_ERR_CAP_ID);
      LIST_ITEM_COUNT_CAP = cLanguage.GetCaptionDesc(LangTable, LIST_ITEM_COUNT_CAP_ID);
      TASK_COUNT_CAP = cLanguage.GetCaptionDesc(LangTable, TASK_COUNT_CAP_ID);
      FILE_LOAD_CONFIG_ERR_CAP = cLanguage.GetCaptionDesc(LangTable, FILE_LOAD_CONFIG_ERR_CAP_ID);
      FILE_SAVE_CONFIG_ERR_CAP = cLanguage.GetCaptionDesc(LangTable, FILE_SAVE_CONFIG_ERR_CAP_ID);
      LANGUAGE_LOAD_ERR_CAP = cLanguage.GetCaptionDesc(LangTable, LANGUAGE_LOAD_ERR_CAP_ID);
      ACCESS_ERR_CAP = cLanguage.GetCaptionDesc(LangTable, ACCESS_ERR_CAP_ID);
      // Not every field ends in _CAP, but the key still matches the field name with _ID appended,
      // as here and in the three DLL lines below. Keeping that pairing makes a wrong key visible
      // at a glance, because the field and its key should read the same up to the suffix.
      SETTING_SHOW_ERROR = cLanguage.GetCaptionDesc(LangTable, SETTING_SHOW_ERROR_ID);
      PROTOCOL_DLL_NOT_SET = cLanguage.GetCaptionDesc(LangTable, PROTOCOL_DLL_NOT_SET_ID);
      COMM_DLL_NOT_SET = cLanguage.GetCaptionDesc(LangTable, COMM_DLL_NOT_SET_ID);
      STORAGE_DLL_NOT_SET = cLanguage.GetCaptionDesc(LangTable, STORAGE_DLL_NOT_SET_ID);
      STARTDT_GREATER_ENDDT_CAP = cLanguage.GetCaptionDesc(LangTable, STARTDT_GREATER_ENDDT_CAP_ID);
      INCOR_PARAMS_COUNT_CAP = cLanguage.GetCaptionDesc(LangTable, INCOR_PARAMS_COUNT_CAP_ID);


      // Each of the six type captions gets its own key and its own call. Two fields therefore
      // never share a lookup, even when table 1 holds the same wording for both, and editing one
      // row of the table changes only the field that reads that row.
      PROTOCOL_TYPE_CAP = cLanguage.GetCaptionDesc(LangTable, PROTOCOL_TYPE_CAP_ID);
      COMM_TYPE_CAP = cLanguage.GetCaptionDesc(LangTable, COMM_TYPE_CAP_ID);
      STORAGE_TYPE_CAP = cLanguage.GetCaptionDesc(LangTable, STORAGE_TYPE_CAP_ID);
      AUDIT_TYPE_CAP = cLanguage.GetCaptionDesc(LangTable, AUDIT_TYPE_CAP_ID);
      USER_TYPE_CAP = cLanguage.GetCaptionDesc(LangTable, USER_TYPE_CAP_ID);
      LANGUAGE_TYPE_CAP = cLanguage.GetCaptionDesc(LangTable, LANGUAGE_TYPE_CAP_ID);

      // Each field holds a reference to an immutable string. A repeat call replaces only the
      // field's reference, so a control or variable that copied the old value before the call
      // keeps the old text. Only code that reads the field again afterwards sees the new caption.
      BTN_CLOSE_CAP = cLanguage.GetCaptionDesc(LangTable, BTN_CLOSE_CAP_ID);
      BTN_CANCEL_CAP = cLanguage.GetCaptionDesc(LangTable, BTN_CANCEL_CAP_ID);
      SETTING_CAP = cLanguage.GetCaptionDesc(LangTable, SETTING_CAP_ID);
      PROPERTY_CAP = cLanguage.GetCaptionDesc(LangTable, PROPERTY_CAP_ID);

      //=== Текст процесса работы  DataThread ==========
      ITEM_TYPE_DEVICE_DESK = cLanguage.GetCaptionDesc(LangTable, ITEM_TYPE_DEVICE_DESK_ID);
      // The ITEM_*_DESK fields use the same one-key-per-field pattern as the captions above. Each
      // key is named after its field plus _ID, so adding another field of this group means adding
      // both a key constant and a matching line here.
      ITEM_DEVICE_DESK = cLanguage.GetCaptionDesc(LangTable, ITEM_DEVICE_DESK_ID);
      ITEM_SECTION_DESK = cLanguage.GetCaptionDesc(LangTable, ITEM_SECTION_DESK_ID);
      ITEM_GROUP_DESK = cLanguage.GetCaptionDesc(LangTable, ITEM_GROUP_DESK_ID);
      ITEM_PAGE_DESK = cLanguage.GetCaptionDesc(LangTable, ITEM_PAGE_DESK_ID);

      // The eight fields from ITEM_SESS_CAP to ITEM_JOURNAL_CAP are read with eight distinct key
      // names. GetCaptionDesc receives only the table byte and the key, so if two of these
      // constants ever held the same number, the two fields would simply get the same text with no
      // error.
      ITEM_SESS_CAP = cLanguage.GetCaptionDesc(LangTable, ITEM_SESS_CAP_ID);
      ITEM_DT_CAP = cLanguage.GetCaptionDesc(LangTable, ITEM_DT_CAP_ID);
      ITEM_INFO_CAP = cLanguage.GetCaptionDesc(LangTable, ITEM_INFO_CAP_ID);
      ITEM_COMMAND_CAP = cLanguage.GetCaptionDesc(LangTable, ITEM_COMMAND_CAP_ID);
      ITEM_CONFIG_CAP = cLanguage.GetCaptionDesc(LangTable, ITEM_CONFIG_CAP_ID);
      ITEM_STATE_CAP = cLanguage.GetCaptionDesc(LangTable, ITEM_STATE_CAP_ID);
      ITEM_DATA_CAP = cLanguage.GetCaptionDesc(LangTable, ITEM_DATA_CAP_ID);
      ITEM_JOURNAL_CAP = cLanguage.GetCaptionDesc(LangTable, ITEM_JOURNAL_CAP_ID);

      // ACTION_CAP and PROGRESS_ALL_CAP, like every field in the method, are written even when the
      // new text equals the old one, because nothing here compares before assigning.
      ACTION_CAP = cLanguage.GetCaptionDesc(LangTable, ACTION_CAP_ID);
      PROGRESS_ALL_CAP = cLanguage.GetCaptionDesc(LangTable, PROGRESS_ALL_CAP_ID);
      
      //=== Текст процесса работы  процедуры опроса Form_DataThread_Req ==========
      REQ_OK_CAP = cLanguage.GetCaptionDesc(LangTable, REQ_OK_CAP_ID);
      // The fields are static, so one copy is shared by the whole process. Nothing in this method
      // locks the fields or publishes them together. A thread reading REQ_CANCEL_CAP or
      // REQ_WAIT_TIMER_DESC while another thread runs this method can therefore see some captions
      // already switched and others not yet.
      REQ_CANCEL_CAP = cLanguage.GetCaptionDesc(LangTable, REQ_CANCEL_CAP_ID);
      REQ_WAIT_TIMER_DESC = cLanguage.GetCaptionDesc(LangTable, REQ_WAIT_TIMER_DESC_ID);
      USER_CANCEL_DESC = cLanguage.GetCaptionDesc(LangTable, USER_CANCEL_DESC_ID);
    
      //=== ЭЛЕМЕНТЫ ДЛЯ ИЗМЕНЕНИЯ В ЗАВИСИМОСТИ ОТ ЯЗЫКА система и ML =====
      ERR_NO_NAME = cLanguage.GetCaptionDesc(LangTable, ERR_NO_NAME_ID);
      // ERR_NO_NAME and ERROR_CODE_CAP receive only the table text. This method inserts no
      // numbers, spaces or separators, so the field holds exactly the row of table 1 and nothing
      // more.
      ERROR_CODE_CAP = cLanguage.GetCaptionDesc(LangTable, ERROR_CODE_CAP_ID);

      //=== ЭЛЕМЕНТЫ ДЛЯ ОТОБРАЖЕНИЯ РАБОТЫ ЗАДАНИЙ И ПРЕОРАЗОВАНИЯ К ОТОБРАЖЕНИЮ ТЕКСТА ТЕКСТА SystemMessage =====
      CAPTION_NO_NAME = cLanguage.GetCaptionDesc(LangTable, CAPTION_NO_NAME_ID);
      // CODE_CAP, GROUP_CAP, PARAM_CAP and VALUE_CAP are read in separate calls even though they
      // sit in one group. Each can therefore be reworded on its own row of table 1 without
      // touching the others.
      CODE_CAP = cLanguage.GetCaptionDesc(LangTable, CODE_CAP_ID);
      GROUP_CAP = cLanguage.GetCaptionDesc(LangTable, GROUP_CAP_ID);
      PARAM_CAP = cLanguage.GetCaptionDesc(LangTable, PARAM_CAP_ID);
      VALUE_CAP = cLanguage.GetCaptionDesc(LangTable, VALUE_CAP_ID);
      SECOND_DESC = cLanguage.GetCaptionDesc(LangTable, SECOND_DESC_ID);

      // INFO_CAPTION through WARNING_CAPTION are read back to back, each with its own key
      // constant. Reordering these lines changes nothing. Swapping two key names, however, would
      // silently swap the texts, because the compiler only checks that each key is a valid
      // argument.
      INFO_CAPTION = cLanguage.GetCaptionDesc(LangTable, INFO_CAPTION_ID);
      ERROR_CAPTION = cLanguage.GetCaptionDesc(LangTable, ERROR_CAPTION_ID);
      ERROR_SET_CAPTION = cLanguage.GetCaptionDesc(LangTable, ERROR_SET_CAPTION_ID);
      WARNING_CAPTION = cLanguage.GetCaptionDesc(LangTable, WARNING_CAPTION_ID);

      // SET_COMMCONN_QUESTION and SET_STORAGECONN_QUESTION use separate keys, as do
      // CONTINUE_CAPTION and COMM_CONNECTION_ERROR, so each question and message can carry its own
      // wording in table 1.
      CONTINUE_CAPTION = cLanguage.GetCaptionDesc(LangTable, CONTINUE_CAPTION_ID);
      SET_COMMCONN_QUESTION = cLanguage.GetCaptionDesc(LangTable, SET_COMMCONN_QUESTION_ID);
      COMM_CONNECTION_ERROR = cLanguage.GetCaptionDesc(LangTable, COMM_CONNECTION_ERROR_ID);
      SET_STORAGECONN_QUESTION = cLanguage.GetCaptionDesc(LangTable, SET_STORAGECONN_QUESTION_ID);

      NO_CHECK_DEVICE = cLanguage.GetCaptionDesc(LangTable, NO_CHECK_DEVICE_ID);
      NO_ACTIVE_DEVICE = cLanguage.GetCaptionDesc(LangTable, NO_ACTIVE_DEVICE_ID);

      // NUMBER_ERR_CAP starts a run of load and validation texts. The six *_PARAM_LOAD_ERROR
      // fields that follow repeat, in the same order, the six words used by ITEM_INFO_CAP through
      // ITEM_JOURNAL_CAP above. Each has its own key, so the text can differ for every one of the
      // six.
      NUMBER_ERR_CAP = cLanguage.GetCaptionDesc(LangTable, NUMBER_ERR_CAP_ID);
      INFO_PARAM_LOAD_ERROR = cLanguage.GetCaptionDesc(LangTable, INFO_PARAM_LOAD_ERROR_ID);
      COMMAND_PARAM_LOAD_ERROR = cLanguage.GetCaptionDesc(LangTable, COMMAND_PARAM_LOAD_ERROR_ID);
      CONFIG_PARAM_LOAD_ERROR = cLanguage.GetCaptionDesc(LangTable, CONFIG_PARAM_LOAD_ERROR_ID);
      STATE_PARAM_LOAD_ERROR = cLanguage.GetCaptionDesc(LangTable, STATE_PARAM_LOAD_ERROR_ID);
      DATA_PARAM_LOAD_ERROR = cLanguage.GetCaptionDesc(LangTable, DATA_PARAM_LOAD_ERROR_ID);
      JOURNAL_PARAM_LOAD_ERROR = cLanguage.GetCaptionDesc(LangTable, JOURNAL_PARAM_LOAD_ERROR_ID); 

      // Twelve error texts follow, from SESSION_ERR_CAP to PERIOD_ERR_CAP, each read once with its
      // own key. Changing one of these key constants affects only the field on its line here, as
      // long as no other line of the method reads the same constant.
      SESSION_ERR_CAP = cLanguage.GetCaptionDesc(LangTable, SESSION_ERR_CAP_ID );
      PARAM_SELECT_ERR_CAP = cLanguage.GetCaptionDesc(LangTable, PARAM_SELECT_ERR_CAP_ID);
      PASTE_ERR_CAP = cLanguage.GetCaptionDesc(LangTable, PASTE_ERR_CAP_ID);
      EDITOR_FILL_ERR_CAP = cLanguage.GetCaptionDesc(LangTable, EDITOR_FILL_ERR_CAP_ID);
      VALUE_FORMAT_ERR_CAP = cLanguage.GetCaptionDesc(LangTable, VALUE_FORMAT_ERR_CAP_ID);
      CONFIRM_ERR_CAP = cLanguage.GetCaptionDesc(LangTable, CONFIRM_ERR_CAP_ID);
      // VALUE_MAX_ERR_CAP and VALUE_MIN_ERR_CAP are separate fields read with separate keys, so
      // table 1 can word the MAX and MIN messages differently rather than sharing one text.
      VALUE_MAX_ERR_CAP = cLanguage.GetCaptionDesc(LangTable, VALUE_MAX_ERR_CAP_ID);
      VALUE_MIN_ERR_CAP = cLanguage.GetCaptionDesc(LangTable, VALUE_MIN_ERR_CAP_ID);
      VALUE_LENGTH_ERR_CAP = cLanguage.GetCaptionDesc(LangTable, VALUE_LENGTH_ERR_CAP_ID);
      VALUE_STRING_END_ERR_CAP = cLanguage.GetCaptionDesc(LangTable, VALUE_STRING_END_ERR_CAP_ID);
      VALUE_STRING_SIMBOL_ERR_CAP = cLanguage.GetCaptionDesc(LangTable, VALUE_STRING_SIMBOL_ERR_CAP_ID);
      PERIOD_ERR_CAP = cLanguage.GetCaptionDesc(LangTable, PERIOD_ERR_CAP_ID);

      // The four INTERVAL_*_ERR_CAP fields and the four *_ERR_CAP fields from DATA_AP_ERR_CAP to
      // SOURCE_ERR_CAP after them follow the same one-key-per-field rule. None of them is built
      // from another, so no order among these lines matters.
      INTERVAL_ERR_CAP = cLanguage.GetCaptionDesc(LangTable, INTERVAL_ERR_CAP_ID);
      INTERVAL_NULL_ERR_CAP = cLanguage.GetCaptionDesc(LangTable, INTERVAL_NULL_ERR_CAP_ID);
      INTERVAL_DT_ERR_CAP = cLanguage.GetCaptionDesc(LangTable, INTERVAL_DT_ERR_CAP_ID);
      INTERVAL_MAX_ERR_CAP = cLanguage.GetCaptionDesc(LangTable, INTERVAL_MAX_ERR_CAP_ID);
      DATA_AP_ERR_CAP = cLanguage.GetCaptionDesc(LangTable, DATA_AP_ERR_CAP_ID);
      DATA_MC_ERR_CAP = cLanguage.GetCaptionDesc(LangTable, DATA_MC_ERR_CAP_ID);
      DATA_TARIFF_ERR_CAP = cLanguage.GetCaptionDesc(LangTable, DATA_TARIFF_ERR_CAP_ID);
      SOURCE_ERR_CAP = cLanguage.GetCaptionDesc(LangTable, SOURCE_ERR_CAP_ID);

      // The three *_DATAVIEW_ERR_CAP fields differ only in their prefix. Each line pairs a field
      // with the key of the same prefix, so a copied line must have both names changed together,
      // or two fields end up reading the same row.
      CP_DATAVIEW_ERR_CAP = cLanguage.GetCaptionDesc(LangTable, CP_DATAVIEW_ERR_CAP_ID);
      MC_DATAVIEW_ERR_CAP= cLanguage.GetCaptionDesc(LangTable, MC_DATAVIEW_ERR_CAP_ID);
      DT_DATAVIEW_ERR_CAP = cLanguage.GetCaptionDesc(LangTable, DT_DATAVIEW_ERR_CAP_ID);

      // ITM_ACTIVATE_CAP and ITM_DEACTIVATE_CAP, like ITM_USE_CAP and ITM_NOUSE_CAP, come as
      // opposite pairs with separate keys. Each state has its own full text rather than one text
      // with a prefix added here.
      ITM_ACTIVATE_CAP = cLanguage.GetCaptionDesc(LangTable, ITM_ACTIVATE_CAP_ID);
      ITM_DEACTIVATE_CAP = cLanguage.GetCaptionDesc(LangTable, ITM_DEACTIVATE_CAP_ID);
      ITM_USE_CAP = cLanguage.GetCaptionDesc(LangTable, ITM_USE_CAP_ID);
      ITM_NOUSE_CAP = cLanguage.GetCaptionDesc(LangTable, ITM_NOUSE_CAP_ID);
      ITM_PROPERTY_CAP = cLanguage.GetCaptionDesc(LangTable, ITM_PROPERTY_CAP_ID);

      PRELOAD_DATA_TEXT = cLanguage.GetCaptionDesc(LangTable, PRELOAD_DATA_TEXT_ID);

      // LOAD_DATA_CAP, LOAD_DATA_TEXT and EMPTY_DATA_CAP form a three-field set. The journal set
      // LOAD_JOUR_CAP, LOAD_JOUR_TEXT and EMPTY_JOUR_CAP repeats it further down with its own
      // keys, so the data and journal texts can be worded independently.
      LOAD_DATA_CAP = cLanguage.GetCaptionDesc(LangTable, LOAD_DATA_CAP_ID);
      LOAD_DATA_TEXT = cLanguage.GetCaptionDesc(LangTable, LOAD_DATA_TEXT_ID);
      EMPTY_DATA_CAP = cLanguage.GetCaptionDesc(LangTable, EMPTY_DATA_CAP_ID);

      DT_CAP = cLanguage.GetCaptionDesc(LangTable, DT_CAP_ID);
      DAY_CAP = cLanguage.GetCaptionDesc(LangTable, DAY_CAP_ID);
      MONTH_CAP = cLanguage.GetCaptionDesc(LangTable, MONTH_CAP_ID);
      YEAR_CAP = cLanguage.GetCaptionDesc(LangTable, YEAR_CAP_ID);
      SOURCE_CAP = cLanguage.GetCaptionDesc(LangTable, SOURCE_CAP_ID);

      EVENT_DESC_CAP = cLanguage.GetCaptionDesc(LangTable, EVENT_DESC_CAP_ID);
      FIX_DT_CAP = cLanguage.GetCaptionDesc(LangTable, FIX_DT_CAP_ID);
      STATE_CAP = cLanguage.GetCaptionDesc(LangTable, STATE_CAP_ID);
      EVIDENCE_CAP = cLanguage.GetCaptionDesc(LangTable, EVIDENCE_CAP_ID);

      LOAD_JOUR_CAP = cLanguage.GetCaptionDesc(LangTable, LOAD_JOUR_CAP_ID);
      LOAD_JOUR_TEXT = cLanguage.GetCaptionDesc(LangTable, LOAD_JOUR_TEXT_ID);
      EMPTY_JOUR_CAP = cLanguage.GetCaptionDesc(LangTable, EMPTY_JOUR_CAP_ID);

      //=== Текст для ошибок конфигурации устройства ==========

      NO_DT_STR = cLanguage.GetCaptionDesc(LangTable, NO_DT_STR_ID);
      // NO_DEF_CAP is followed by nine unit captions, from DT_MSEC_CAP to DT_CURR_CAP, each with
      // its own key. These units are separate fields rather than an array, so adding one needs a
      // new field, a new key and a new line here instead of a longer key array.
      NO_DEF_CAP = cLanguage.GetCaptionDesc(LangTable, NO_DEF_CAP_ID);
      DT_MSEC_CAP = cLanguage.GetCaptionDesc(LangTable, DT_MSEC_CAP_ID);
      DT_SEC_CAP = cLanguage.GetCaptionDesc(LangTable, DT_SEC_CAP_ID);
      DT_MIN_CAP = cLanguage.GetCaptionDesc(LangTable, DT_MIN_CAP_ID);
      DT_HOUR_CAP = cLanguage.GetCaptionDesc(LangTable, DT_HOUR_CAP_ID);
      DT_DAY_CAP = cLanguage.GetCaptionDesc(LangTable, DT_DAY_CAP_ID);
      DT_WEEK_CAP = cLanguage.GetCaptionDesc(LangTable, DT_WEEK_CAP_ID);
      DT_MONTH_CAP = cLanguage.GetCaptionDesc(LangTable, DT_MONTH_CAP_ID);
      DT_YEAR_CAP = cLanguage.GetCaptionDesc(LangTable, DT_YEAR_CAP_ID);
      DT_CURR_CAP = cLanguage.GetCaptionDesc(LangTable, DT_CURR_CAP_ID);

      //=== Основная форма  (frmMain) ==========
      TASK_LIST_CAPTION = cLanguage.GetCaptionDesc(LangTable, TASK_LIST_CAPTION_ID);
      // TASK_CAPTION and TASK_ACTION_CAPTION use the literal keys 10000 and 10001, while
      // TASK_LIST_CAPTION above uses a named constant. This pair must be kept in step with those
      // two rows of table 1 by hand, since a search for a key constant will not lead here.
      TASK_CAPTION = cLanguage.GetCaptionDesc(LangTable, 10000);
      TASK_ACTION_CAPTION = cLanguage.GetCaptionDesc(LangTable, 10001);
      
      // The task questions and errors down to TASK_STRUCT_ERROR are read once each.
      // TASK_EXECUTE_QUESTION and TASK_EXECUTE_CONTINUE_QUESTION, like the ADD, DELETE and LOAD
      // errors, have separate keys, so no text is reused for another message.
      TASK_DELETE_QUESTION = cLanguage.GetCaptionDesc(LangTable, TASK_DELETE_QUESTION_ID);
      TASK_EXECUTE_QUESTION = cLanguage.GetCaptionDesc(LangTable, TASK_EXECUTE_QUESTION_ID);
      TASK_EXECUTE_CONTINUE_QUESTION = cLanguage.GetCaptionDesc(LangTable, TASK_EXECUTE_CONTINUE_QUESTION_ID);
      TASK_LOAD_SETTING_ERROR = cLanguage.GetCaptionDesc(LangTable, TASK_LOAD_SETTING_ERROR_ID);
      TASK_SAVE_SETTING_ERROR = cLanguage.GetCaptionDesc(LangTable, TASK_SAVE_SETTING_ERROR_ID);
      TASK_ACTION_DELETE_QUESTION = cLanguage.GetCaptionDesc(LangTable, TASK_ACTION_DELETE_QUESTION_ID);
      TASK_ACTION_ADD_ERROR = cLanguage.GetCaptionDesc(LangTable, TASK_ACTION_ADD_ERROR_ID);
      TASK_ACTION_DELETE_ERROR = cLanguage.GetCaptionDesc(LangTable, TASK_ACTION_DELETE_ERROR_ID);
      TASK_ACTION_LOAD_ERROR = cLanguage.GetCaptionDesc(LangTable, TASK_ACTION_LOAD_ERROR_ID);
      TASK_ACTION_NAME_EXIST_ERROR = cLanguage.GetCaptionDesc(LangTable, TASK_ACTION_NAME_EXIST_ERROR_ID);
      TASK_STRUCT_ERROR = cLanguage.GetCaptionDesc(LangTable, TASK_STRUCT_ERROR_ID);

      // The six CONFIG_MASTER_MENU_ITEM_* fields differ only in the words of their names. A key
      // swapped between two of them would put the wrong text on an item without any error, so each
      // line pairs a field with the key of the same name.
      CONFIG_MASTER_CAP = cLanguage.GetCaptionDesc(LangTable, CONFIG_MASTER_CAP_ID);
      CONFIG_MASTER_MENU_ITEM_READ_DEVICE_SAVE_XML = cLanguage.GetCaptionDesc(LangTable, CONFIG_MASTER_MENU_ITEM_READ_DEVICE_SAVE_XML_ID);
      CONFIG_MASTER_MENU_ITEM_READ_XML_SAVE_DEVICE = cLanguage.GetCaptionDesc(LangTable, CONFIG_MASTER_MENU_ITEM_READ_XML_SAVE_DEVICE_ID);
      CONFIG_MASTER_MENU_ITEM_READ_DEVICE = cLanguage.GetCaptionDesc(LangTable, CONFIG_MASTER_MENU_ITEM_READ_DEVICE_ID);
      CONFIG_MASTER_MENU_ITEM_WRITE_DEVICE = cLanguage.GetCaptionDesc(LangTable, CONFIG_MASTER_MENU_ITEM_WRITE_DEVICE_ID);
      CONFIG_MASTER_MENU_ITEM_OPEN_XML = cLanguage.GetCaptionDesc(LangTable, CONFIG_MASTER_MENU_ITEM_OPEN_XML_ID);
      CONFIG_MASTER_MENU_ITEM_SAVE_XML = cLanguage.GetCaptionDesc(LangTable, CONFIG_MASTER_MENU_ITEM_SAVE_XML_ID);

      // COUNTER_CHANGER_CAP and NETWORK_SCANNER_CAP are read right after the CONFIG_MASTER menu
      // fields. Their keys follow the plain field-plus-_ID form, unlike the CONFIG_MASTER lines
      // that follow.
      COUNTER_CHANGER_CAP = cLanguage.GetCaptionDesc(LangTable, COUNTER_CHANGER_CAP_ID);
      NETWORK_SCANNER_CAP = cLanguage.GetCaptionDesc(LangTable, NETWORK_SCANNER_CAP_ID);

      // From here to CONFIG_MASTER_SAVE_DIALOG_TEXT, the keys append _CAP_ID to a field name that
      // has no _CAP. For example, CONFIG_MASTER_FORM_TITLE reads CONFIG_MASTER_FORM_TITLE_CAP_ID,
      // so a search for the field name plus _ID finds nothing for these lines.
      CONFIG_MASTER_FORM_TITLE = cLanguage.GetCaptionDesc(LangTable, CONFIG_MASTER_FORM_TITLE_CAP_ID);
      CONFIG_MASTER_GROUP_TITLE = cLanguage.GetCaptionDesc(LangTable, CONFIG_MASTER_GROUP_TITLE_CAP_ID);
      CONFIG_MASTER_LINES_COUNT_TITLE = cLanguage.GetCaptionDesc(LangTable, CONFIG_MASTER_LINES_COUNT_TITLE_CAP_ID);
      CONFIG_MASTER_RESUME_SESSION_TITLE = cLanguage.GetCaptionDesc(LangTable, CONFIG_MASTER_RESUME_SESSION_TITLE_CAP_ID);
      CONFIG_MASTER_BTN_CANCEL_TITLE = cLanguage.GetCaptionDesc(LangTable, CONFIG_MASTER_BTN_CANCEL_TITLE_CAP_ID);
      CONFIG_MASTER_BTN_OK_TITLE = cLanguage.GetCaptionDesc(LangTable, CONFIG_MASTER_BTN_OK_TITLE_CAP_ID);
      CONFIG_MASTER_MESSAGE_BOX_TITLE = cLanguage.GetCaptionDesc(LangTable, CONFIG_MASTER_MESSAGE_BOX_TITLE_CAP_ID);
      CONFIG_MASTER_MESSAGE_BOX_TEXT = cLanguage.GetCaptionDesc(LangTable, CONFIG_MASTER_MESSAGE_BOX_TEXT_CAP_ID);
      CONFIG_MASTER_SAVE_DIALOG_TEXT = cLanguage.GetCaptionDesc(LangTable, CONFIG_MASTER_SAVE_DIALOG_TEXT_CAP_ID);
      // From this line to CONFIG_MASTER_IMPORT_DONE_MESSAGE, the key names append _ID_CAP_ID to
      // the field name; this field, for instance, reads
      // CONFIG_MASTER_EXPORT_DONE_NOT_ALL_PARAMS_ID_CAP_ID. Using the same suffix for new lines in
      // this block keeps every key derivable from its field name.
      CONFIG_MASTER_EXPORT_DONE_NOT_ALL_PARAMS = cLanguage.GetCaptionDesc(LangTable, CONFIG_MASTER_EXPORT_DONE_NOT_ALL_PARAMS_ID_CAP_ID);
      CONFIG_MASTER_EXPORT_DONE = cLanguage.GetCaptionDesc(LangTable, CONFIG_MASTER_EXPORT_DONE_ID_CAP_ID);
      CONFIG_MASTER_NODE = cLanguage.GetCaptionDesc(LangTable, CONFIG_MASTER_NODE_ID_CAP_ID);
      CONFIG_MASTER_GROUP = cLanguage.GetCaptionDesc(LangTable, CONFIG_MASTER_GROUP_ID_CAP_ID);
      CONFIG_MASTER_PARAM = cLanguage.GetCaptionDesc(LangTable, CONFIG_MASTER_PARAM_ID_CAP_ID);
      CONFIG_MASTER_ABORT_TEXT = cLanguage.GetCaptionDesc(LangTable, CONFIG_MASTER_ABORT_TEXT_ID_CAP_ID);
      CONFIG_MASTER_ATTENTION = cLanguage.GetCaptionDesc(LangTable, CONFIG_MASTER_ATTENTION_ID_CAP_ID);
      CONFIG_MASTER_PARAM_DIFFERS = cLanguage.GetCaptionDesc(LangTable, CONFIG_MASTER_PARAM_DIFFERS_ID_CAP_ID);
      CONFIG_MASTER_ABORT_USER = cLanguage.GetCaptionDesc(LangTable, CONFIG_MASTER_ABORT_USER_ID_CAP_ID);
      CONFIG_MASTER_ABORT_ERRORS = cLanguage.GetCaptionDesc(LangTable, CONFIG_MASTER_ABORT_ERRORS_ID_CAP_ID);
      CONFIG_MASTER_EXCHANGE_ERROR = cLanguage.GetCaptionDesc(LangTable, CONFIG_MASTER_EXCHANGE_ERROR_ID_CAP_ID);
      CONFIG_MASTER_EXCHANGE_ERRORS = cLanguage.GetCaptionDesc(LangTable, CONFIG_MASTER_EXCHANGE_ERRORS_ID_CAP_ID);
      CONFIG_MASTER_SAVE = cLanguage.GetCaptionDesc(LangTable, CONFIG_MASTER_SAVE_ID_CAP_ID);
      // CONFIG_MASTER_EXPORT_DONE_NOT_ALL_PARAMS_TEXT and CONFIG_MASTER_EXPORT_DONE_NOT_ALL_PARAMS
      // are separate fields with separate keys. The _TEXT field is not built from the other here,
      // so each comes only from its own row of table 1.
      CONFIG_MASTER_EXPORT_DONE_NOT_ALL_PARAMS_TEXT = cLanguage.GetCaptionDesc(LangTable, CONFIG_MASTER_EXPORT_DONE_NOT_ALL_PARAMS_TEXT_ID_CAP_ID);
      CONFIG_MASTER_CANCEL = cLanguage.GetCaptionDesc(LangTable, CONFIG_MASTER_CANCEL_ID_CAP_ID);
      CONFIG_MASTER_CONTINUE = cLanguage.GetCaptionDesc(LangTable, CONFIG_MASTER_CONTINUE_ID_CAP_ID);
      CONFIG_MASTER_CANT_GARANTY_IMPORT = cLanguage.GetCaptionDesc(LangTable, CONFIG_MASTER_CANT_GARANTY_IMPORT_ID_CAP_ID);
      // CONFIG_MASTER_SKIP, RETRY, ABORT and SKIP_ALL are four separate fields rather than an
      // array, so no loop or index ties them together, and their order among these lines has no
      // effect on the stored texts.
      CONFIG_MASTER_SKIP = cLanguage.GetCaptionDesc(LangTable, CONFIG_MASTER_SKIP_ID_CAP_ID);
      CONFIG_MASTER_RETRY = cLanguage.GetCaptionDesc(LangTable, CONFIG_MASTER_RETRY_ID_CAP_ID);
      CONFIG_MASTER_ABORT = cLanguage.GetCaptionDesc(LangTable, CONFIG_MASTER_ABORT_ID_CAP_ID);
      CONFIG_MASTER_SKIP_ALL = cLanguage.GetCaptionDesc(LangTable, CONFIG_MASTER_SKIP_ALL_ID_CAP_ID);
      CONFIG_MASTER_XML_NOT_FOUND = cLanguage.GetCaptionDesc(LangTable, CONFIG_MASTER_XML_NOT_FOUND_ID_CAP_ID);
      CONFIG_MASTER_EXPORT_DONE_MESSAGE = cLanguage.GetCaptionDesc(LangTable, CONFIG_MASTER_EXPORT_DONE_MESSAGE_ID_CAP_ID);
      CONFIG_MASTER_CHECK_XML = cLanguage.GetCaptionDesc(LangTable, CONFIG_MASTER_CHECK_XML_ID_CAP_ID);
      CONFIG_MASTER_IMPORT_NOT_POSSIBLE = cLanguage.GetCaptionDesc(LangTable, CONFIG_MASTER_IMPORT_NOT_POSSIBLE_ID_CAP_ID);
      // After this last CONFIG_MASTER scalar come the array loops. Each loop bound is taken from
      // the target array, not from its key array, and ACTION_DESC takes its keys from the array
      // spelled ACTION_DESK_ID. A key array shorter than its target throws
      // IndexOutOfRangeException in the loop.
      CONFIG_MASTER_IMPORT_DONE_MESSAGE = cLanguage.GetCaptionDesc(LangTable, CONFIG_MASTER_IMPORT_DONE_MESSAGE_ID_CAP_ID);

      //=== Текст закладок ==========
      for (pi = 0; pi < PAGE_NAME.Length; pi++) PAGE_NAME[pi] = cLanguage.GetCaptionDesc(LangTable, PAGE_NAME_ID[pi]);

      //=== Текст для Action-ов драйвера прибора ==========
      for (pi = 0; pi < ACTION_DESC.GetLength(0); pi++)
        for (pj = 0; pj < ACTION_DESC.GetLength(1); pj++)
          ACTION_DESC[pi, pj] = cLanguage.GetCaptionDesc(LangTable, ACTION_DESK_ID[pi, pj]);

      //=== Текст Запросов драйвера прибора ==========
      for (pi = 0; pi < REQUEST_DESC.Length; pi++)
        REQUEST_DESC[pi] = cLanguage.GetCaptionDesc(LangTable, REQUEST_DESC_ID[pi]);

      //=== Текст дней недели драйвера прибора ==========
      for (pi = 0; pi < DEV_WEEK_DAY.Length; pi++)
        DEV_WEEK_DAY[pi] = cLanguage.GetCaptionDesc(LangTable, DEV_WEEK_DAY_ID[pi]);
      // SYS_WEEK_DAY has its own loop, separate from DEV_WEEK_DAY above, and each loop is bounded
      // by its own target's Length, so the two arrays may differ in size. Slot pi receives the
      // text for SYS_WEEK_DAY_ID[pi]. An exception partway through leaves the later slots and
      // every later field unchanged.
      for (pi = 0; pi < SYS_WEEK_DAY.Length; pi++)
        SYS_WEEK_DAY[pi] = cLanguage.GetCaptionDesc(LangTable, SYS_WEEK_DAY_ID[pi]);

      //=== Текст характеристик настроек драйвера прибора ==========
      //== Летнее время
      for (pi = 0; pi < DLT_NAME.Length; pi++)
        DLT_NAME[pi] = cLanguage.GetCaptionDesc(LangTable, DLT_NAME_ID[pi]);
      //== Часовые пояса
      for (pi = 0; pi < TIME_ZONE_NAME.Length; pi++)
        TIME_ZONE_NAME[pi] = cLanguage.GetCaptionDesc(LangTable, TIME_ZONE_NAME_ID[pi]);
      // Each new time zone name is looked up with an offset key: TZ_CAPTIONS_FIRST_INDEX plus
      // TIME_ZONE_NEW_NAME_ID[pi]. For example, if the base were 500 and slot 2 of the key array
      // held 7, slot 2 would get the text for key 507. The key array thus holds positions relative
      // to the base, so moving the whole block in table 1 needs only the base changed.
      for (pi = 0; pi < TIME_ZONE_NEW_NAME.Length; pi++)
        TIME_ZONE_NEW_NAME[pi] = cLanguage.GetCaptionDesc(LangTable, TZ_CAPTIONS_FIRST_INDEX + TIME_ZONE_NEW_NAME_ID[pi]);

      //== Класы точности ПКЭ
      for (pi = 0; pi < PQ_GROUP_NAME.Length; pi++) PQ_GROUP_NAME[pi] = cLanguage.GetCaptionDesc(LangTable, PQ_GROUP_NAME_ID[pi]);
      // PQ_TYPE_NAME is two-dimensional and filled row by row. For a 2 by 3 array, the calls go
      // [0,0], [0,1], [0,2], [1,0], [1,1], [1,2], six lookups in all, each taking its key from the
      // same slot of PQ_TYPE_NAME_ID. Both dimensions of the key array must be at least those of
      // the target, because the bounds come from PQ_TYPE_NAME alone.
      for (pi = 0; pi < PQ_TYPE_NAME.GetLength(0); pi++)
        for (pj = 0; pj < PQ_TYPE_NAME.GetLength(1); pj++) PQ_TYPE_NAME[pi, pj] = cLanguage.GetCaptionDesc(LangTable, PQ_TYPE_NAME_ID[pi, pj]);

      // PQ_MSU_NAME uses the same one-line loop form as PQ_GROUP_NAME above. Writing the loop on
      // one line changes nothing: the body is still the single assignment to slot pi from key slot
      // pi.
      for (pi = 0; pi < PQ_MSU_NAME.Length; pi++) PQ_MSU_NAME[pi] = cLanguage.GetCaptionDesc(LangTable, PQ_MSU_NAME_ID[pi]);
      // A target array of Length 0 makes its loop run no lookups and leaves it as it is. This
      // holds for every loop in the method, including the two-dimensional TASK_ACTION_EXECUTE_CAP
      // loop below, where a zero in either dimension skips all calls.
      for (pi = 0; pi < PQ_MSU_DT_NAME.Length; pi++) PQ_MSU_DT_NAME[pi] = cLanguage.GetCaptionDesc(LangTable, PQ_MSU_DT_NAME_ID[pi]);

      //== Действия с заданиями
      for (pi = 0; pi < TASK_ACTION_EXECUTE_CAP.GetLength(0); pi++)
        for (pj = 0; pj < TASK_ACTION_EXECUTE_CAP.GetLength(1); pj++)
          TASK_ACTION_EXECUTE_CAP[pi, pj] = cLanguage.GetCaptionDesc(LangTable, TASK_ACTION_EXECUTE_CAP_ID[pi, pj]);

      //=== Текст для текстовых элементов таблиц драйвера прибора ==========
      USER_NAME_CAP = cLanguage.GetCaptionDesc(LangTable, USER_NAME_CAP_ID);
      // USER_PASS_CAP and SESS_TIMEOUT_CAP are captions only. The method stores text and no
      // settings, so a change here affects what is shown, never a stored user or timeout value.
      USER_PASS_CAP = cLanguage.GetCaptionDesc(LangTable, USER_PASS_CAP_ID);
      SESS_TIMEOUT_CAP = cLanguage.GetCaptionDesc(LangTable, SESS_TIMEOUT_CAP_ID);

      // DEVICE_CAP, COMPUTER_CAP, LOCAL_DT_CAP and GMT_DT_CAP are four separate labels read in
      // four calls. None is derived from another, so LOCAL_DT_CAP and GMT_DT_CAP can be reworded
      // apart.
      DEVICE_CAP = cLanguage.GetCaptionDesc(LangTable, DEVICE_CAP_ID);
      COMPUTER_CAP = cLanguage.GetCaptionDesc(LangTable, COMPUTER_CAP_ID);
      LOCAL_DT_CAP = cLanguage.GetCaptionDesc(LangTable, LOCAL_DT_CAP_ID);
      GMT_DT_CAP = cLanguage.GetCaptionDesc(LangTable, GMT_DT_CAP_ID);

      DT_ATTENTION_CAP = cLanguage.GetCaptionDesc(LangTable, DT_ATTENTION_CAP_ID);
      // DT_ATTENTION_TEXT_CAP reads the key DT_DT_ATTENTION_TEXT_CAP_ID, whose name does not
      // follow the field-plus-_ID form. A search for DT_ATTENTION_TEXT_CAP_ID therefore finds no
      // key for this field.
      DT_ATTENTION_TEXT_CAP = cLanguage.GetCaptionDesc(LangTable, DT_DT_ATTENTION_TEXT_CAP_ID);
      DT_RECOMMENDATION_CAP = cLanguage.GetCaptionDesc(LangTable, DT_RECOMMENDATION_CAP_ID);
      DIFFERENCE_CAP = cLanguage.GetCaptionDesc(LangTable, DIFFERENCE_CAP_ID);
      DT_DIFF_CAP = cLanguage.GetCaptionDesc(LangTable, DT_DIFF_CAP_ID);
      TIME_ZONE_CAP = cLanguage.GetCaptionDesc(LangTable, TIME_ZONE_CAP_ID);
      SEASON_CAP = cLanguage.GetCaptionDesc(LangTable, SEASON_CAP_ID);
      WEEKDAY_CAP = cLanguage.GetCaptionDesc(LangTable, WEEKDAY_CAP_ID);


      // Twelve editing and selection texts follow, from PARAM_EDIT_CAP to REVERT_PAGE_CAP. The
      // SELECT, UNSELECT and REVERT texts come in ALL and PAGE variants, and each variant has its
      // own key, so no text is built by adding a suffix here.
      PARAM_EDIT_CAP = cLanguage.GetCaptionDesc(LangTable, PARAM_EDIT_CAP_ID);  
      VALUE_EDIT_CAP = cLanguage.GetCaptionDesc(LangTable, VALUE_EDIT_CAP_ID);
      COPY_CAP = cLanguage.GetCaptionDesc(LangTable, COPY_CAP_ID);
      PASTE_CAP = cLanguage.GetCaptionDesc(LangTable, PASTE_CAP_ID);
      SELECT_CAP = cLanguage.GetCaptionDesc(LangTable, SELECT_CAP_ID);
      UNSELECT_CAP = cLanguage.GetCaptionDesc(LangTable, UNSELECT_CAP_ID);
      SELECT_ALL_CAP = cLanguage.GetCaptionDesc(LangTable, SELECT_ALL_CAP_ID); 
      UNSELECT_ALL_CAP = cLanguage.GetCaptionDesc(LangTable, UNSELECT_ALL_CAP_ID);
      REVERT_ALL_CAP = cLanguage.GetCaptionDesc(LangTable, REVERT_ALL_CAP_ID); 
      SELECT_PAGE_CAP = cLanguage.GetCaptionDesc(LangTable, SELECT_PAGE_CAP_ID);
      UNSELECT_PAGE_CAP = cLanguage.GetCaptionDesc(LangTable, UNSELECT_PAGE_CAP_ID);
      REVERT_PAGE_CAP = cLanguage.GetCaptionDesc(LangTable, REVERT_PAGE_CAP_ID);

      // FILELOAD_CONFIG_CAP and FILESAVE_CONFIG_CAP are read as a pair with two keys. The load and
      // save wording is kept apart even when table 1 words them alike.
      FILELOAD_CONFIG_CAP = cLanguage.GetCaptionDesc(LangTable, FILELOAD_CONFIG_CAP_ID);
      FILESAVE_CONFIG_CAP = cLanguage.GetCaptionDesc(LangTable, FILESAVE_CONFIG_CAP_ID); 

      PAGE_PROPERTY_CAP = cLanguage.GetCaptionDesc(LangTable, PAGE_PROPERTY_CAP_ID);  
      NUMBERS_CAP = cLanguage.GetCaptionDesc(LangTable, NUMBERS_CAP_ID);
      FILL_CAP = cLanguage.GetCaptionDesc(LangTable, FILL_CAP_ID);
      NAME_CAP = cLanguage.GetCaptionDesc(LangTable, NAME_CAP_ID);
      DESC_CAP = cLanguage.GetCaptionDesc(LangTable, DESC_CAP_ID);
      BTN_OK_CAP = cLanguage.GetCaptionDesc(LangTable, BTN_OK_CAP_ID);

      // PARAM_NUM_CAP through MC_CAP are eleven field labels, each read with the key of its own
      // name. None depends on another, so adding a label anywhere in this run does not shift the
      // others.
      PARAM_NUM_CAP = cLanguage.GetCaptionDesc(LangTable, PARAM_NUM_CAP_ID);  
      NUM_EX_CAP = cLanguage.GetCaptionDesc(LangTable, NUM_EX_CAP_ID);
      PARAM_STATE_CAP = cLanguage.GetCaptionDesc(LangTable, PARAM_STATE_CAP_ID);
      INTERVAL_STEP_CAP = cLanguage.GetCaptionDesc(LangTable, INTERVAL_STEP_CAP_ID);
      CONFIRM_CAP = cLanguage.GetCaptionDesc(LangTable, CONFIRM_CAP_ID);
      REQUEST_INTERVAL_CAP = cLanguage.GetCaptionDesc(LangTable, REQUEST_INTERVAL_CAP_ID);
      REQUEST_DEEP_CAP = cLanguage.GetCaptionDesc(LangTable, REQUEST_DEEP_CAP_ID);
      DEEP_FROM_NOWDT_CAP = cLanguage.GetCaptionDesc(LangTable, DEEP_FROM_NOWDT_CAP_ID);
      DATA_PERIOD_CAP = cLanguage.GetCaptionDesc(LangTable, DATA_PERIOD_CAP_ID);
      AP_CAP = cLanguage.GetCaptionDesc(LangTable, AP_CAP_ID);
      MC_CAP = cLanguage.GetCaptionDesc(LangTable, MC_CAP_ID);

      PQ_GROUP_CAP = cLanguage.GetCaptionDesc(LangTable, PQ_GROUP_CAP_ID);
      PQ_TYPE_CAP = cLanguage.GetCaptionDesc(LangTable, PQ_TYPE_CAP_ID);
      PQ_MSU_CAP = cLanguage.GetCaptionDesc(LangTable, PQ_MSU_CAP_ID);

      // DATA_VT_CAP is the only array filled in the middle of the scalar fields. Its position
      // makes no difference, because no scalar assignment reads it, and its slots take keys from
      // DATA_VT_CAP_ID at the same index.
      for (pi = 0; pi < DATA_VT_CAP.Length; pi++)  DATA_VT_CAP[pi] = cLanguage.GetCaptionDesc(LangTable, DATA_VT_CAP_ID[pi]);

      // DATA_STATE_CAP and the seven DATA_STATE_*_CAP fields with short suffixes are read with
      // keys of the same names. Here the suffixes only pair each field with its key; no mapping
      // between them is built in this method.
      DATA_DT_ROW_CAP = cLanguage.GetCaptionDesc(LangTable, DATA_DT_ROW_CAP_ID);
      DATA_DT_COL_CAP = cLanguage.GetCaptionDesc(LangTable, DATA_DT_COL_CAP_ID);
      DATA_DT_AUTO_CAP = cLanguage.GetCaptionDesc(LangTable, DATA_DT_AUTO_CAP_ID);
      DATA_SHOW_STATE_CAP = cLanguage.GetCaptionDesc(LangTable, DATA_SHOW_STATE_CAP_ID);
      DATA_STATE_CAP = cLanguage.GetCaptionDesc(LangTable, DATA_STATE_CAP_ID);
      DATA_STATE_N_CAP = cLanguage.GetCaptionDesc(LangTable, DATA_STATE_N_CAP_ID);
      DATA_STATE_W_CAP = cLanguage.GetCaptionDesc(LangTable, DATA_STATE_W_CAP_ID);
      DATA_STATE_UN_CAP = cLanguage.GetCaptionDesc(LangTable, DATA_STATE_UN_CAP_ID);
      DATA_STATE_C_CAP = cLanguage.GetCaptionDesc(LangTable, DATA_STATE_C_CAP_ID);
      DATA_STATE_IN_CAP = cLanguage.GetCaptionDesc(LangTable, DATA_STATE_IN_CAP_ID);
      DATA_STATE_M_CAP = cLanguage.GetCaptionDesc(LangTable, DATA_STATE_M_CAP_ID);
      DATA_STATE_I_CAP = cLanguage.GetCaptionDesc(LangTable, DATA_STATE_I_CAP_ID);

      JOURNAL_REQ_DEEP_CAP = cLanguage.GetCaptionDesc(LangTable, JOURNAL_REQ_DEEP_CAP_ID);

      //=== Текстовые элементы Форм Заданий ===========
      TASK_PROPERTY_CAP = cLanguage.GetCaptionDesc(LangTable, TASK_PROPERTY_CAP_ID);
      TASK_ACTION_LIST_CAP = cLanguage.GetCaptionDesc(LangTable, TASK_ACTION_LIST_CAP_ID);

      //== Свойства задания
      TASK_NAME_CAP = cLanguage.GetCaptionDesc(LangTable, TASK_NAME_CAP_ID);
      TASK_DESC_CAP = cLanguage.GetCaptionDesc(LangTable, TASK_DESC_CAP_ID);
      // PRIORITY_CAP is followed by five level captions, from PRIORITY_LOW_CAP to
      // PRIORITY_HIGHT_CAP. They are separate fields, so their order in these lines is only for
      // reading, and no index links a level to its text.
      QUEUE_NUMBER_CAP = cLanguage.GetCaptionDesc(LangTable, QUEUE_NUMBER_CAP_ID);
      PRIORITY_CAP = cLanguage.GetCaptionDesc(LangTable, PRIORITY_CAP_ID);
      PRIORITY_LOW_CAP = cLanguage.GetCaptionDesc(LangTable, PRIORITY_LOW_CAP_ID);
      PRIORITY_LOWMID_CAP = cLanguage.GetCaptionDesc(LangTable, PRIORITY_LOWMID_CAP_ID);
      PRIORITY_MID_CAP = cLanguage.GetCaptionDesc(LangTable, PRIORITY_MID_CAP_ID);
      PRIORITY_HIMID_CAP = cLanguage.GetCaptionDesc(LangTable, PRIORITY_HIMID_CAP_ID);
      PRIORITY_HIGHT_CAP = cLanguage.GetCaptionDesc(LangTable, PRIORITY_HIGHT_CAP_ID);
      TASK_EXCECUTE_TYPE_CAP = cLanguage.GetCaptionDesc(LangTable, TASK_EXCECUTE_TYPE_CAP_ID);
      REQUEST_EXCECUTE_CAP = cLanguage.GetCaptionDesc(LangTable, REQUEST_EXCECUTE_CAP_ID);
      AUTO_EXCECUTE_CAP = cLanguage.GetCaptionDesc(LangTable, AUTO_EXCECUTE_CAP_ID);
      TASK_EXCECUTE_PARAM_CAP = cLanguage.GetCaptionDesc(LangTable, TASK_EXCECUTE_PARAM_CAP_ID);
      
      // START_POINT_CAP is followed by six level captions, from MIN_START_POINT_CAP to
      // CENT_START_POINT_CAP, each read once. As with the priority levels, none is computed from
      // another.
      START_POINT_CAP = cLanguage.GetCaptionDesc(LangTable, START_POINT_CAP_ID);
      MIN_START_POINT_CAP = cLanguage.GetCaptionDesc(LangTable, MIN_START_POINT_CAP_ID);
      HOUR_START_POINT_CAP = cLanguage.GetCaptionDesc(LangTable, HOUR_START_POINT_CAP_ID);
      DAY_START_POINT_CAP = cLanguage.GetCaptionDesc(LangTable, DAY_START_POINT_CAP_ID);
      MONTH_START_POINT_CAP = cLanguage.GetCaptionDesc(LangTable, MONTH_START_POINT_CAP_ID);
      YEAR_START_POINT_CAP = cLanguage.GetCaptionDesc(LangTable, YEAR_START_POINT_CAP_ID);
      CENT_START_POINT_CAP = cLanguage.GetCaptionDesc(LangTable, CENT_START_POINT_CAP_ID);
      PERIOD_TYPE_CAP = cLanguage.GetCaptionDesc(LangTable, PERIOD_TYPE_CAP_ID);
      PERIOD_COUNT_CAP = cLanguage.GetCaptionDesc(LangTable, PERIOD_COUNT_CAP_ID);
      
      //== Настройка и список действий заданий 
      MAIN_SETTING_CAP = cLanguage.GetCaptionDesc(LangTable, MAIN_SETTING_CAP_ID);
      // PATH_CAP through TASK_ACTION_DELAY_CAP hold both general button texts, such as ADD_CAP and
      // DELETE_CAP, and task-action variants, such as TASK_ACTION_ADD_CAP. Each is looked up on
      // its own, so the general and task texts can differ.
      PATH_CAP = cLanguage.GetCaptionDesc(LangTable, PATH_CAP_ID);
      ADD_CAP = cLanguage.GetCaptionDesc(LangTable, ADD_CAP_ID);
      DELETE_CAP = cLanguage.GetCaptionDesc(LangTable, DELETE_CAP_ID);
      UP_CAP = cLanguage.GetCaptionDesc(LangTable, UP_CAP_ID);
      DOWN_CAP = cLanguage.GetCaptionDesc(LangTable, DOWN_CAP_ID);
      APPLY_CAP = cLanguage.GetCaptionDesc(LangTable, APPLY_CAP_ID);
      TASK_ACTION_ADD_CAP = cLanguage.GetCaptionDesc(LangTable, TASK_ACTION_ADD_CAP_ID);
      TASK_ACTION_DELETE_CAP = cLanguage.GetCaptionDesc(LangTable, TASK_ACTION_DELETE_CAP_ID);
      TASK_ACTION_UP_CAP = cLanguage.GetCaptionDesc(LangTable, TASK_ACTION_UP_CAP_ID);
      TASK_ACTION_DOWN_CAP = cLanguage.GetCaptionDesc(LangTable, TASK_ACTION_DOWN_CAP_ID);
      TASK_ACTION_DESC_CAP = cLanguage.GetCaptionDesc(LangTable, TASK_ACTION_DESC_CAP_ID);
      GENERAL_SETTING_CAP = cLanguage.GetCaptionDesc(LangTable, GENERAL_SETTING_CAP_ID);
      TASK_ACTION_NAME_CAP = cLanguage.GetCaptionDesc(LangTable, TASK_ACTION_NAME_CAP_ID);
      TASK_ACTION_KIND_CAP = cLanguage.GetCaptionDesc(LangTable, TASK_ACTION_KIND_CAP_ID);
      TASK_ACTION_DELAY_CAP = cLanguage.GetCaptionDesc(LangTable, TASK_ACTION_DELAY_CAP_ID);
      

      //=== Текстовые элементы главной Формы (frmMain) ==========
      TABLE_VIEW_CAP = cLanguage.GetCaptionDesc(LangTable, TABLE_VIEW_CAP_ID);
      // The view captions down to STOP_CAP are read with keys of their own names.
      // PANEL_ALIGN_TOP_CAP and PANEL_ALIGN_LEFT_CAP are separate from the ITM_*ALIGN_CAP menu
      // texts read further down.
      TABLE_VIEW_PAGE_CAP = cLanguage.GetCaptionDesc(LangTable, TABLE_VIEW_PAGE_CAP_ID);
      TABLE_VIEW_TAB_CAP = cLanguage.GetCaptionDesc(LangTable, TABLE_VIEW_TAB_CAP_ID);
      DATA_VIEW_CAP = cLanguage.GetCaptionDesc(LangTable, DATA_VIEW_CAP_ID);
      DATA_VIEW_FORMAT_CAP = cLanguage.GetCaptionDesc(LangTable, DATA_VIEW_FORMAT_CAP_ID);
      DATA_VIEW_FIXED_CAP = cLanguage.GetCaptionDesc(LangTable, DATA_VIEW_FIXED_CAP_ID);
      DATA_VIEW_GENERAL_CAP = cLanguage.GetCaptionDesc(LangTable, DATA_VIEW_GENERAL_CAP_ID);
      NUMBERS_COUNT_CAP = cLanguage.GetCaptionDesc(LangTable, NUMBERS_COUNT_CAP_ID);
      REQ_PANEL_ALIGN_CAP = cLanguage.GetCaptionDesc(LangTable, REQ_PANEL_ALIGN_CAP_ID);
      PANEL_ALIGN_TOP_CAP = cLanguage.GetCaptionDesc(LangTable, PANEL_ALIGN_TOP_CAP_ID);
      PANEL_ALIGN_LEFT_CAP = cLanguage.GetCaptionDesc(LangTable, PANEL_ALIGN_LEFT_CAP_ID);
      EXCHANGE_PROCESS_CAP = cLanguage.GetCaptionDesc(LangTable, EXCHANGE_PROCESS_CAP_ID);
      STOP_CAP = cLanguage.GetCaptionDesc(LangTable, STOP_CAP_ID);

      GRAPHIC_FILE_FILTER_CAP = cLanguage.GetCaptionDesc(LangTable, GRAPHIC_FILE_FILTER_CAP_ID);
      // The graphic captions from here to ITM_SET_DEF_SCALE_CAP follow the same one-call-per-field
      // rule. The extra space before the parenthesis in some calls has no effect on the call.
      GRAPHIC_SETTING_CAP = cLanguage.GetCaptionDesc (LangTable, GRAPHIC_SETTING_CAP_ID);
      ITM_COPY_TO_BUFFER_CAP = cLanguage.GetCaptionDesc (LangTable, ITM_COPY_TO_BUFFER_CAP_ID);
      ITM_SAVE_PICTIRE_AS_CAP = cLanguage.GetCaptionDesc (LangTable, ITM_SAVE_PICTIRE_AS_CAP_ID);
      ITM_PAGE_PRINT_SETTING_CAP = cLanguage.GetCaptionDesc (LangTable, ITM_PAGE_PRINT_SETTING_CAP_ID);
      ITM_PRINT_PICTURE_CAP = cLanguage.GetCaptionDesc (LangTable, ITM_PRINT_PICTURE_CAP_ID);
      ITM_SHOW_VALUE_HINT_CAP = cLanguage.GetCaptionDesc (LangTable, ITM_SHOW_VALUE_HINT_CAP_ID);
      ITM_REVERT_ZOOM_PAN_CAP = cLanguage.GetCaptionDesc (LangTable, ITM_REVERT_ZOOM_PAN_CAP_ID);
      ITM_REVERT_ALL_ZOOM_PAN_CAP = cLanguage.GetCaptionDesc (LangTable, ITM_REVERT_ALL_ZOOM_PAN_CAP_ID);
      ITM_SET_DEF_SCALE_CAP = cLanguage.GetCaptionDesc(LangTable, ITM_SET_DEF_SCALE_CAP_ID);

      //=== Тексты главного меню ==========
      TABLE_CAP = cLanguage.GetCaptionDesc(LangTable, TABLE_CAP_ID);
      // GRAPHIC_CAP, COLOR_CAP and BTN_COLOR_CHANGE_CAP are read after TABLE_CAP in the main menu
      // group. Each field gets its own key, so no main menu text is shared with the graphic
      // captions read above.
      GRAPHIC_CAP = cLanguage.GetCaptionDesc(LangTable, GRAPHIC_CAP_ID);
      COLOR_CAP = cLanguage.GetCaptionDesc(LangTable, COLOR_CAP_ID);
      BTN_COLOR_CHANGE_CAP = cLanguage.GetCaptionDesc(LangTable, BTN_COLOR_CHANGE_CAP_ID);

      ITM_DIRECTORY_CAP = cLanguage.GetCaptionDesc(LangTable, ITM_DIRECTORY_CAP_ID);

      // ITM_SERVICE_CAP uses the literal key 100000, while the other menu items around it use
      // named constants. This line must be kept in step with its row in table 1 by hand.
      ITM_SERVICE_CAP = cLanguage.GetCaptionDesc(LangTable, 100000);
      ITM_VIEW_CAP = cLanguage.GetCaptionDesc(LangTable, ITM_VIEW_CAP_ID);
      ITM_MOVE_CAP = cLanguage.GetCaptionDesc(LangTable, ITM_MOVE_CAP_ID);
      ITM_INFO_CAP = cLanguage.GetCaptionDesc(LangTable, ITM_INFO_CAP_ID);
      ITM_ACTION_CAP = cLanguage.GetCaptionDesc(LangTable, ITM_ACTION_CAP_ID);
      ITM_PROTOCOL_CAP = cLanguage.GetCaptionDesc(LangTable, ITM_PROTOCOL_CAP_ID);
      ITM_COMMCHAN_CAP = cLanguage.GetCaptionDesc(LangTable, ITM_COMMCHAN_CAP_ID);
      ITM_SETT_PROPERTY_CAP = cLanguage.GetCaptionDesc(LangTable, ITM_SETT_PROPERTY_CAP_ID);
      ITM_STORAGE_CAP = cLanguage.GetCaptionDesc(LangTable, ITM_STORAGE_CAP_ID);
      ITM_USERS_CAP = cLanguage.GetCaptionDesc(LangTable, ITM_USERS_CAP_ID);
      ITM_LANGUAGE_CAP = cLanguage.GetCaptionDesc(LangTable, ITM_LANGUAGE_CAP_ID);
      ITM_EXIT_CAP = cLanguage.GetCaptionDesc(LangTable, ITM_EXIT_CAP_ID);

      // The view menu texts from ITM_TOOLBAR_CAP to ITM_BUTTONHINT_CAP are twelve separate fields.
      // The icon and list mode names each have their own key, so a new view mode needs both a
      // field and a line here.
      ITM_TOOLBAR_CAP = cLanguage.GetCaptionDesc(LangTable, ITM_TOOLBAR_CAP_ID);
      ITM_STATUSBAR_CAP = cLanguage.GetCaptionDesc(LangTable, ITM_STATUSBAR_CAP_ID);
      ITM_PANELS_CAP = cLanguage.GetCaptionDesc(LangTable, ITM_PANELS_CAP_ID);
      ITM_TILEICON_CAP = cLanguage.GetCaptionDesc(LangTable, ITM_TILEICON_CAP_ID);
      ITM_LARGEICON_CAP = cLanguage.GetCaptionDesc(LangTable, ITM_LARGEICON_CAP_ID);
      ITM_SMALLICON_CAP = cLanguage.GetCaptionDesc(LangTable, ITM_SMALLICON_CAP_ID);
      ITM_LIST_CAP = cLanguage.GetCaptionDesc(LangTable, ITM_LIST_CAP_ID);
      ITM_REPORT_CAP = cLanguage.GetCaptionDesc(LangTable, ITM_REPORT_CAP_ID);
      ITM_TOOLBARSHOW_CAP = cLanguage.GetCaptionDesc(LangTable, ITM_TOOLBARSHOW_CAP_ID);
      ITM_PATHSHOW_CAP = cLanguage.GetCaptionDesc(LangTable, ITM_PATHSHOW_CAP_ID);
      ITM_BUTTONTEXT_CAP = cLanguage.GetCaptionDesc(LangTable, ITM_BUTTONTEXT_CAP_ID);
      ITM_BUTTONHINT_CAP = cLanguage.GetCaptionDesc(LangTable, ITM_BUTTONHINT_CAP_ID);

      ITM_DEVICE_PARAM_CAP = cLanguage.GetCaptionDesc(LangTable, ITM_DEVICE_PARAM_CAP_ID);
      ITM_JOURNAL_CAP = cLanguage.GetCaptionDesc(LangTable, ITM_JOURNAL_CAP_ID);

      ITM_BACK_CAP = cLanguage.GetCaptionDesc(LangTable, ITM_BACK_CAP_ID);
      ITM_FORWARD_CAP = cLanguage.GetCaptionDesc(LangTable, ITM_FORWARD_CAP_ID);
      ITM_UP_CAP = cLanguage.GetCaptionDesc(LangTable, ITM_UP_CAP_ID);

      ITM_ABOUT_CAP = cLanguage.GetCaptionDesc(LangTable, ITM_ABOUT_CAP_ID);
      
      //=== Кнопки панели инструментов ======
      TSB_UP_CAP = cLanguage.GetCaptionDesc(LangTable, TSB_UP_CAP_ID);
      // The TSB_* toolbar texts are separate from the ITM_* menu texts and use their own keys. A
      // toolbar button and a menu item for the same word, such as TSB_JOURNAL_CAP and
      // ITM_JOURNAL_CAP, can therefore show different text.
      TSB_JOURNAL_CAP = cLanguage.GetCaptionDesc(LangTable, TSB_JOURNAL_CAP_ID);
      TSB_PROTOCOL_CAP= cLanguage.GetCaptionDesc(LangTable, TSB_PROTOCOL_CAP_ID);
      TSB_STORAGE_CAP = cLanguage.GetCaptionDesc(LangTable, TSB_STORAGE_CAP_ID);
      TSB_LANGUAGE_CAP= cLanguage.GetCaptionDesc(LangTable, TSB_LANGUAGE_CAP_ID);
      LB_PATH_CAP = cLanguage.GetCaptionDesc(LangTable, LB_PATH_CAP_ID);
      

      //=== Тексты меню задания Таблицы заданий ==========
      ITM_EXECUTETASK_CAP = cLanguage.GetCaptionDesc(LangTable, ITM_EXECUTETASK_CAP_ID);
      // The task table menu texts, down to ITM_LOAD_FROM_FILE_CAP, and the four alignment texts
      // after them each come from their own key, independent of the TSB_* task buttons read below.
      ITM_NEWTASK_CAP = cLanguage.GetCaptionDesc(LangTable, ITM_NEWTASK_CAP_ID);
      ITM_DELETETASK_CAP = cLanguage.GetCaptionDesc(LangTable, ITM_DELETETASK_CAP_ID);
      ITM_EDITTASK_CAP = cLanguage.GetCaptionDesc(LangTable, ITM_EDITTASK_CAP_ID);
      ITM_SAVE_TO_FILE_CAP = cLanguage.GetCaptionDesc(LangTable, ITM_SAVE_TO_FILE_CAP_ID);
      ITM_LOAD_FROM_FILE_CAP = cLanguage.GetCaptionDesc(LangTable, ITM_LOAD_FROM_FILE_CAP_ID);

      ITM_TOPALIGN_CAP = cLanguage.GetCaptionDesc(LangTable, ITM_TOPALIGN_CAP_ID);
      ITM_BUTTOMALIGN_CAP = cLanguage.GetCaptionDesc(LangTable, ITM_BUTTOMALIGN_CAP_ID);
      ITM_LEFTALIGN_CAP = cLanguage.GetCaptionDesc(LangTable, ITM_LEFTALIGN_CAP_ID);
      ITM_RIGHTALIGN_CAP = cLanguage.GetCaptionDesc(LangTable, ITM_RIGHTALIGN_CAP_ID);

      //== Кнопки Tool-bar-а задания
      TSB_EXECUTETASK_CAP = cLanguage.GetCaptionDesc(LangTable, TSB_EXECUTETASK_CAP_ID);
      // TSB_NEWTASK_CAP and the other task toolbar texts mirror the ITM_* task menu fields above
      // but read separate keys. Changing a menu row in table 1 leaves the matching button text as
      // it was.
      TSB_NEWTASK_CAP = cLanguage.GetCaptionDesc(LangTable, TSB_NEWTASK_CAP_ID);
      TSB_DELETETASK_CAP = cLanguage.GetCaptionDesc(LangTable, TSB_DELETETASK_CAP_ID);
      TSB_SAVETASK_CAP = cLanguage.GetCaptionDesc(LangTable, TSB_SAVETASK_CAP_ID);
      TSB_LOADTASK_CAP = cLanguage.GetCaptionDesc(LangTable, TSB_LOADTASK_CAP_ID);



      //=== ТЕКСТОВЫЕ ЭЛЕМЕНТЫ ДЛЯ ФОРМЫ Настройки сети ===========
      NETWORK_CAP = cLanguage.GetCaptionDesc(LangTable, NETWORK_CAP_ID);
      // The network form captions start here. NETWORK_OBJECT_CAP and NETWORK_CAP are read with
      // their own keys, and the file filter on the next line comes from table 1 like every other
      // caption, with no default filter supplied here.
      NETWORK_OBJECT_CAP = cLanguage.GetCaptionDesc(LangTable, NETWORK_OBJECT_CAP_ID);

      NETWORK_FILE_FILTER_CAP = cLanguage.GetCaptionDesc (LangTable, NETWORK_FILE_FILTER_CAP_ID);

      // The network load, save and delete texts are each read once. The object and device delete
      // questions use separate keys, so the two confirmations can be worded differently.
      NETWORK_LOAD_SETTING_ERROR = cLanguage.GetCaptionDesc(LangTable, NETWORK_LOAD_SETTING_ERROR_ID);
      NETWORK_SAVE_SETTING_ERROR = cLanguage.GetCaptionDesc(LangTable, NETWORK_SAVE_SETTING_ERROR_ID);
      NETWORK_LOAD_QUESTION = cLanguage.GetCaptionDesc(LangTable, NETWORK_LOAD_QUESTION_ID);
      NETWORK_OBLECT_DELETE_QUESTION = cLanguage.GetCaptionDesc(LangTable, NETWORK_OBLECT_DELETE_QUESTION_ID);
      NETWORK_DEVICE_DELETE_QUESTION = cLanguage.GetCaptionDesc(LangTable, NETWORK_DEVICE_DELETE_QUESTION_ID);

      // The caption and address error texts come in object and device pairs, plus two
      // computer/device address texts. Each of the eight fields down to NETWORK_DEVICE_USER_CAP
      // reads its own key.
      NETWORK_OBJECT_CAPTION_ERR_CAP = cLanguage.GetCaptionDesc(LangTable, NETWORK_OBJECT_CAPTION_ERR_CAP_ID);
      NETWORK_DEVICE_CAPTION_ERR_CAP = cLanguage.GetCaptionDesc(LangTable, NETWORK_DEVICE_CAPTION_ERR_CAP_ID);
      NETWORK_OBJECT_ADDRESS_ERR_CAP = cLanguage.GetCaptionDesc(LangTable, NETWORK_OBJECT_ADDRESS_ERR_CAP_ID);
      NETWORK_DEVICE_ADDRESS_ERR_CAP = cLanguage.GetCaptionDesc(LangTable, NETWORK_DEVICE_ADDRESS_ERR_CAP_ID);
      NETWORK_COMPUTER_DEVICE_ADDRESS_ERR_CAP = cLanguage.GetCaptionDesc (LangTable, NETWORK_COMPUTER_DEVICE_ADDRESS_ERR_CAP_ID );
      NETWORK_DEVICE_COMPUTER_ADDRESS_ERR_CAP = cLanguage.GetCaptionDesc (LangTable, NETWORK_DEVICE_COMPUTER_ADDRESS_ERR_CAP_ID );
      NETWORK_DEVICE_SESSION_STATE_CAP = cLanguage.GetCaptionDesc (LangTable, NETWORK_DEVICE_SESSION_STATE_CAP_ID );
      NETWORK_DEVICE_TIMEOUT_CAP = cLanguage.GetCaptionDesc (LangTable, NETWORK_DEVICE_TIMEOUT_CAP_ID );
      NETWORK_DEVICE_USER_CAP = cLanguage.GetCaptionDesc (LangTable, NETWORK_DEVICE_USER_CAP_ID );

      NETWORK_DEVICE_EXCHANGE_STATE_CAP = cLanguage.GetCaptionDesc (LangTable, NETWORK_DEVICE_EXCHANGE_STATE_CAP_ID );
      NETWORK_DEVICE_EXCHANGE_RESULT_CAP = cLanguage.GetCaptionDesc (LangTable, NETWORK_DEVICE_EXCHANGE_RESULT_CAP_ID);
      

      // The settings labels from NETWORK_OBJECT_SETTING_CAP to NETWORK_SESSION_PARAM_CAP are
      // eleven independent fields. The object and device variants of name, address and ident never
      // share a key.
      NETWORK_OBJECT_SETTING_CAP = cLanguage.GetCaptionDesc(LangTable, NETWORK_OBJECT_SETTING_CAP_ID);
      NETWORK_DEVICE_SETTING_CAP = cLanguage.GetCaptionDesc(LangTable, NETWORK_DEVICE_SETTING_CAP_ID);
      NETWORK_DEVICE_INFO_CAP = cLanguage.GetCaptionDesc(LangTable, NETWORK_DEVICE_INFO_CAP_ID);
      NETWORK_OBJECT_NAME_CAP = cLanguage.GetCaptionDesc(LangTable, NETWORK_OBJECT_NAME_CAP_ID);
      NETWORK_OBJECT_ADDRESS_CAP = cLanguage.GetCaptionDesc(LangTable, NETWORK_OBJECT_ADDRESS_CAP_ID);
      NETWORK_OBJECT_IDENT_CAP = cLanguage.GetCaptionDesc(LangTable, NETWORK_OBJECT_IDENT_CAP_ID);
      NETWORK_COMP_ADDRESS_CAP = cLanguage.GetCaptionDesc(LangTable, NETWORK_COMP_ADDRESS_CAP_ID);
      NETWORK_DEVICE_NAME_CAP = cLanguage.GetCaptionDesc(LangTable, NETWORK_DEVICE_NAME_CAP_ID);
      NETWORK_DEVICE_ADDRESS_CAP = cLanguage.GetCaptionDesc(LangTable, NETWORK_DEVICE_ADDRESS_CAP_ID);
      NETWORK_DEVICE_IDENT_CAP = cLanguage.GetCaptionDesc(LangTable, NETWORK_DEVICE_IDENT_CAP_ID);
      NETWORK_SESSION_PARAM_CAP = cLanguage.GetCaptionDesc(LangTable, NETWORK_SESSION_PARAM_CAP_ID);


      // The add, delete, property and session texts down to NETWORK_SESSION_CLOSE_CAP are thirteen
      // fields with thirteen keys. NETWORK_NO_DEVICE_CAP and NETWORK_IS_DEVICE_CAP are an opposite
      // pair, each with its own text.
      NETWORK_ADD_OBJECT_CAP = cLanguage.GetCaptionDesc(LangTable, NETWORK_ADD_OBJECT_CAP_ID);
      NETWORK_ADD_DEVICE_CAP = cLanguage.GetCaptionDesc(LangTable, NETWORK_ADD_DEVICE_CAP_ID);
      NETWORK_ADD_GROUP_DEVICE_CAP = cLanguage.GetCaptionDesc(LangTable, NETWORK_ADD_GROUP_DEVICE_CAP_ID); 
      NETWORK_DELETE_OBJECT_CAP = cLanguage.GetCaptionDesc(LangTable, NETWORK_DELETE_OBJECT_CAP_ID);
      NETWORK_DELETE_DEVICE_CAP = cLanguage.GetCaptionDesc(LangTable, NETWORK_DELETE_DEVICE_CAP_ID);
      NETWORK_OBJECT_PROPERTY_CAP = cLanguage.GetCaptionDesc(LangTable, NETWORK_OBJECT_PROPERTY_CAP_ID);
      NETWORK_DEVICE_PROPERTY_CAP = cLanguage.GetCaptionDesc(LangTable, NETWORK_DEVICE_PROPERTY_CAP_ID);
      NETWORK_NO_DEVICE_CAP = cLanguage.GetCaptionDesc(LangTable, NETWORK_NO_DEVICE_CAP_ID);
      NETWORK_IS_DEVICE_CAP = cLanguage.GetCaptionDesc(LangTable, NETWORK_IS_DEVICE_CAP_ID);
      NETWORK_DEV_EXCHANGE_CAP = cLanguage.GetCaptionDesc(LangTable, NETWORK_DEV_EXCHANGE_CAP_ID);
      NETWORK_DEV_EXCHANGE_ERR_CAP = cLanguage.GetCaptionDesc(LangTable, NETWORK_DEV_EXCHANGE_ERR_CAP_ID);
      NETWORK_SESSION_OPEN_CAP = cLanguage.GetCaptionDesc(LangTable, NETWORK_SESSION_OPEN_CAP_ID);
      NETWORK_SESSION_CLOSE_CAP = cLanguage.GetCaptionDesc(LangTable, NETWORK_SESSION_CLOSE_CAP_ID);

      //== Добавление новых приборов
      NETWORK_NEW_DEVICES_PARAMETERS_CAP = cLanguage.GetCaptionDesc(LangTable, NETWORK_NEW_DEVICES_PARAMETERS_CAP_ID);
      // The new-devices texts, from NETWORK_NEW_DEVICES_ADDRESS_CAP to
      // NETWORK_NEW_DEVICES_CREATE_PROCESS_CAP, are labels only. No count, step or address value
      // is read or set by this method.
      NETWORK_NEW_DEVICES_ADDRESS_CAP = cLanguage.GetCaptionDesc(LangTable, NETWORK_NEW_DEVICES_ADDRESS_CAP_ID);
      NETWORK_NEW_DEVICES_IDENT_CAP = cLanguage.GetCaptionDesc(LangTable, NETWORK_NEW_DEVICES_IDENT_CAP_ID);
      NETWORK_NEW_DEVICES_COUNT_CAP = cLanguage.GetCaptionDesc(LangTable, NETWORK_NEW_DEVICES_COUNT_CAP_ID);
      NETWORK_NEW_DEVICES_ADDRESS_STEP_CAP = cLanguage.GetCaptionDesc(LangTable, NETWORK_NEW_DEVICES_ADDRESS_STEP_CAP_ID);
      NETWORK_NEW_DEVICES_ADD_IDENT_ADDR_CAP = cLanguage.GetCaptionDesc(LangTable, NETWORK_NEW_DEVICES_ADD_IDENT_ADDR_CAP_ID);
      NETWORK_NEW_DEVICES_CREATE_PROCESS_CAP = cLanguage.GetCaptionDesc(LangTable, NETWORK_NEW_DEVICES_CREATE_PROCESS_CAP_ID);

      // The three NETWORK_DEVICES_EXIST_QUESTION*_CAP parts are stored as three separate strings.
      // This method does not join them, so each holds only its own row of table 1.
      NETWORK_DEVICES_EXIST_QUESTION1_CAP = cLanguage.GetCaptionDesc(LangTable, NETWORK_DEVICES_EXIST_QUESTION1_CAP_ID);
      NETWORK_DEVICES_EXIST_QUESTION2_CAP = cLanguage.GetCaptionDesc(LangTable, NETWORK_DEVICES_EXIST_QUESTION2_CAP_ID);
      NETWORK_DEVICES_EXIST_QUESTION3_CAP = cLanguage.GetCaptionDesc(LangTable, NETWORK_DEVICES_EXIST_QUESTION3_CAP_ID);
      
      //== Текст для функции копирования и переименования записей сети
      SUBCOPY_CAP = cLanguage.GetCaptionDesc (LangTable, SUBCOPY_CAP_ID );
      ADD_COPY_CAP = cLanguage.GetCaptionDesc (LangTable, ADD_COPY_CAP_ID );
      RENAME_CAP = cLanguage.GetCaptionDesc (LangTable, RENAME_CAP_ID );

      // Protocol, comm channel and storage each get a copy question, a delete question and a
      // caption error. The key names copy each field name exactly, including NETWORK_COMCHAN with
      // one M beside NETWORK_COMMCHAN, so search by the field's own spelling.
      NETWORK_PROTOCOL_COPY_QUESTION = cLanguage.GetCaptionDesc (LangTable, NETWORK_PROTOCOL_COPY_QUESTION_ID );
      NETWORK_PROTOCOL_DELETE_QUESTION = cLanguage.GetCaptionDesc (LangTable, NETWORK_PROTOCOL_DELETE_QUESTION_ID );
      NETWORK_PROTOCOL_CAPTION_ERR_CAP = cLanguage.GetCaptionDesc (LangTable, NETWORK_PROTOCOL_CAPTION_ERR_CAP_ID );

      NETWORK_COMCHAN_COPY_QUESTION = cLanguage.GetCaptionDesc (LangTable, NETWORK_COMCHAN_COPY_QUESTION_ID );
      NETWORK_COMCHAN_DELETE_QUESTION = cLanguage.GetCaptionDesc (LangTable, NETWORK_COMCHAN_DELETE_QUESTION_ID );
      NETWORK_COMMCHAN_CAPTION_ERR_CAP = cLanguage.GetCaptionDesc (LangTable, NETWORK_COMMCHAN_CAPTION_ERR_CAP_ID );

      NETWORK_STORAGE_COPY_QUESTION = cLanguage.GetCaptionDesc (LangTable, NETWORK_STORAGE_COPY_QUESTION_ID );
      NETWORK_STORAGE_DELETE_QUESTION = cLanguage.GetCaptionDesc (LangTable, NETWORK_STORAGE_DELETE_QUESTION_ID );
      NETWORK_STORAGE_CAPTION_ERR_CAP = cLanguage.GetCaptionDesc (LangTable, NETWORK_STORAGE_CAPTION_ERR_CAP_ID );

      // The three device errors here and the two object errors below name which link is missing.
      // Each is read with its own key, so object and device wording can differ for the same link.
      NETWORK_DEVICE_PROTOCOL_ERR_CAP = cLanguage.GetCaptionDesc (LangTable, NETWORK_DEVICE_PROTOCOL_ERR_CAP_ID );
      NETWORK_DEVICE_COMMCHAN_ERR_CAP = cLanguage.GetCaptionDesc (LangTable, NETWORK_DEVICE_COMMCHAN_ERR_CAP_ID );
      NETWORK_DEVICE_STORAGE_ERR_CAP = cLanguage.GetCaptionDesc (LangTable, NETWORK_DEVICE_STORAGE_ERR_CAP_ID );

      NETWORK_OBJECT_COMMCHAN_ERR_CAP = cLanguage.GetCaptionDesc (LangTable, NETWORK_OBJECT_COMMCHAN_ERR_CAP_ID );
      NETWORK_OBJECT_STORAGE_ERR_CAP = cLanguage.GetCaptionDesc (LangTable, NETWORK_OBJECT_STORAGE_ERR_CAP_ID );

      // The three DLL load error texts, and DEVICE_DLL_LOAD_ERR_CAP two lines down, are separate
      // from the *_DLL_NOT_SET texts read near the top, with different keys, so "not set" and
      // "failed to load" can be worded apart.
      PROTOCOL_DLL_LOAD_ERR_CAP = cLanguage.GetCaptionDesc (LangTable, PROTOCOL_DLL_LOAD_ERR_CAP_ID );
      COMM_DLL_LOAD_ERR_CAP = cLanguage.GetCaptionDesc (LangTable, COMM_DLL_LOAD_ERR_CAP_ID );
      STORAGE_DLL_LOAD_ERR_CAP = cLanguage.GetCaptionDesc (LangTable, STORAGE_DLL_LOAD_ERR_CAP_ID );

      NETWORK_DEVICE_SERIAL_CAP = cLanguage.GetCaptionDesc (LangTable, NETWORK_DEVICE_SERIAL_CAP_ID );
      DEVICE_DLL_LOAD_ERR_CAP = cLanguage.GetCaptionDesc (LangTable, DEVICE_DLL_LOAD_ERR_CAP_ID );

      // GROUP_BY_TYPE_CAP through EXECUTE_TASK_NOSTOP_CAP are short labels, each read once. Their
      // grouping into blocks here is only for reading; no line depends on any other.
      GROUP_BY_TYPE_CAP = cLanguage.GetCaptionDesc (LangTable, GROUP_BY_TYPE_CAP_ID);
      NETWORK_DEVICE_SESSION_USE_CAP = cLanguage.GetCaptionDesc (LangTable, NETWORK_DEVICE_SESSION_USE_CAP_ID);

      NETWORK_LOAD_SETTING_CAP = cLanguage.GetCaptionDesc (LangTable, NETWORK_LOAD_SETTING_CAP_ID);
      NETWORK_SAVE_SETTING_CAP = cLanguage.GetCaptionDesc (LangTable, NETWORK_SAVE_SETTING_CAP_ID);

      MOVE_UP_CAP = cLanguage.GetCaptionDesc (LangTable, MOVE_UP_CAP_ID);
      MOVE_DOWN_CAP = cLanguage.GetCaptionDesc (LangTable, MOVE_DOWN_CAP_ID);

      DEVICE_CONTINUE_NOTE_CAP = cLanguage.GetCaptionDesc (LangTable, DEVICE_CONTINUE_NOTE_CAP_ID);

      TYPE_CAP = cLanguage.GetCaptionDesc (LangTable, TYPE_CAP_ID);
      DEVICE_TYPE_CAP = cLanguage.GetCaptionDesc (LangTable, DEVICE_TYPE_CAP_ID);
      ADDRESS_CAP = cLanguage.GetCaptionDesc (LangTable, ADDRESS_CAP_ID);
      IDENTIFIER_CAP = cLanguage.GetCaptionDesc (LangTable, IDENTIFIER_CAP_ID);
      EXECUTE_TASK_CYCLE_CAP = cLanguage.GetCaptionDesc (LangTable, EXECUTE_TASK_CYCLE_CAP_ID);
      EXECUTE_TASK_NOSTOP_CAP = cLanguage.GetCaptionDesc (LangTable, EXECUTE_TASK_NOSTOP_CAP_ID);

      // The REPORT_* texts from here to REPORT_MC_DEVICE_IDENTIFIER_CAP all read keys named as the
      // field plus _ID. Each tariff column text, T1 to T4, for both the CE and TD sets, has its
      // own key.
      REPORT_SESSION_PARAM_ADD_QUESTION_CAP = cLanguage.GetCaptionDesc (LangTable, REPORT_SESSION_PARAM_ADD_QUESTION_CAP_ID);
      REPORT_ADDRESS_ERROR_CAP = cLanguage.GetCaptionDesc (LangTable, REPORT_ADDRESS_ERROR_CAP_ID);
      REPORT_SET_DEFAULT_SETTING_CAP = cLanguage.GetCaptionDesc (LangTable, REPORT_SET_DEFAULT_SETTING_CAP_ID);
      REPORT_SEARCH_CAP = cLanguage.GetCaptionDesc (LangTable, REPORT_SEARCH_CAP_ID);
      REPORT_ADD_OBJECT_CAP = cLanguage.GetCaptionDesc (LangTable, REPORT_ADD_OBJECT_CAP_ID);

      REPORT_VIEWER_CAP = cLanguage.GetCaptionDesc (LangTable, REPORT_VIEWER_CAP_ID);
      REPORT_CE_CAP = cLanguage.GetCaptionDesc (LangTable, REPORT_CE_CAP_ID);
      REPORT_FIRST_DEVICE_ADDRESS_CAP = cLanguage.GetCaptionDesc (LangTable, REPORT_FIRST_DEVICE_ADDRESS_CAP_ID);
      REPORT_LAST_DEVICE_ADDRESS_CAP = cLanguage.GetCaptionDesc (LangTable, REPORT_LAST_DEVICE_ADDRESS_CAP_ID);
      REPORT_DEVICE_TYPE_NAME_CAP = cLanguage.GetCaptionDesc (LangTable, REPORT_DEVICE_TYPE_NAME_CAP_ID);
      REPORT_DEVICE_ADDRESS_CAP = cLanguage.GetCaptionDesc (LangTable, REPORT_DEVICE_ADDRESS_CAP_ID);

      REPORT_DEVICE_SERIAL_CAP = cLanguage.GetCaptionDesc (LangTable, REPORT_DEVICE_SERIAL_CAP_ID);
      REPORT_DEVICE_CE_S_CAP = cLanguage.GetCaptionDesc (LangTable, REPORT_DEVICE_CE_S_CAP_ID);
      REPORT_DEVICE_CE_T1_CAP = cLanguage.GetCaptionDesc (LangTable, REPORT_DEVICE_CE_T1_CAP_ID);
      REPORT_DEVICE_CE_T2_CAP = cLanguage.GetCaptionDesc (LangTable, REPORT_DEVICE_CE_T2_CAP_ID);
      REPORT_DEVICE_CE_T3_CAP = cLanguage.GetCaptionDesc (LangTable, REPORT_DEVICE_CE_T3_CAP_ID);
      REPORT_DEVICE_CE_T4_CAP = cLanguage.GetCaptionDesc (LangTable, REPORT_DEVICE_CE_T4_CAP_ID);

      REPORT_DEVICE_TD_T1_CAP = cLanguage.GetCaptionDesc (LangTable, REPORT_DEVICE_TD_T1_CAP_ID);
      REPORT_DEVICE_TD_T2_CAP = cLanguage.GetCaptionDesc (LangTable, REPORT_DEVICE_TD_T2_CAP_ID);
      REPORT_DEVICE_TD_T3_CAP = cLanguage.GetCaptionDesc (LangTable, REPORT_DEVICE_TD_T3_CAP_ID);
      REPORT_DEVICE_TD_T4_CAP = cLanguage.GetCaptionDesc (LangTable, REPORT_DEVICE_TD_T4_CAP_ID);
      REPORT_SAVE_ERR_CAP = cLanguage.GetCaptionDesc (LangTable, REPORT_SAVE_ERR_CAP_ID);
      REPORT_NETWORK_STRUCT_CAP = cLanguage.GetCaptionDesc (LangTable, REPORT_NETWORK_STRUCT_CAP_ID);

      REPORT_MC_DEVICE_NUMBER_CAP = cLanguage.GetCaptionDesc (LangTable, REPORT_MC_DEVICE_NUMBER_CAP_ID);
      REPORT_MC_DEVICE_OBJECT_ADDRESS_CAP = cLanguage.GetCaptionDesc (LangTable, REPORT_MC_DEVICE_OBJECT_ADDRESS_CAP_ID);
      REPORT_MC_DEVICE_ADDRESS_CAP = cLanguage.GetCaptionDesc (LangTable, REPORT_MC_DEVICE_ADDRESS_CAP_ID);
      REPORT_MC_DEVICE_IDENTIFIER_CAP = cLanguage.GetCaptionDesc (LangTable, REPORT_MC_DEVICE_IDENTIFIER_CAP_ID);
      // REPORT_EMPTY_VALUE reads REPORT_EMPTY_VALUE_CAP_ID. Its key name adds _CAP_ID to the field
      // name, unlike the REPORT_* lines above.
      REPORT_EMPTY_VALUE = cLanguage.GetCaptionDesc (LangTable, REPORT_EMPTY_VALUE_CAP_ID);

      //=== Текстовые элементы Формы монитора линий связи ==========
      EXCHANGE_MONITOR_CAP = cLanguage.GetCaptionDesc(LangTable, EXCHANGE_MONITOR_CAP_ID);
      // The exchange monitor captions start here. COMM_OPEN_CAP and COMM_CLOSE_CAP are separate
      // fields with separate keys, so each state of the connection gets its own text.
      COMM_OPEN_CAP = cLanguage.GetCaptionDesc(LangTable, COMM_OPEN_CAP_ID);
      COMM_CLOSE_CAP = cLanguage.GetCaptionDesc(LangTable, COMM_CLOSE_CAP_ID);
      BITMAP_CAP = cLanguage.GetCaptionDesc(LangTable, BITMAP_CAP_ID);

      DEVICE_CONNECTION_STATE_CAP = cLanguage.GetCaptionDesc(LangTable, DEVICE_CONNECTION_STATE_CAP_ID);

      // The phase and short quantity captions, from PHASE_A_CAP to Q_CAP, pair each field with the
      // key of the same name plus _ID. That name is the only link between a short field and its
      // row in table 1.
      PHASE_A_CAP = cLanguage.GetCaptionDesc(LangTable, PHASE_A_CAP_ID);
      PHASE_B_CAP = cLanguage.GetCaptionDesc(LangTable, PHASE_B_CAP_ID);
      PHASE_C_CAP = cLanguage.GetCaptionDesc(LangTable, PHASE_C_CAP_ID);
      I_CAP = cLanguage.GetCaptionDesc(LangTable, I_CAP_ID);
      U_CAP = cLanguage.GetCaptionDesc(LangTable, U_CAP_ID);
      S_CAP = cLanguage.GetCaptionDesc(LangTable, S_CAP_ID);
      P_CAP = cLanguage.GetCaptionDesc(LangTable, P_CAP_ID);
      Q_CAP = cLanguage.GetCaptionDesc(LangTable, Q_CAP_ID);

      IU_CAP = cLanguage.GetCaptionDesc(LangTable, IU_CAP_ID);
      UU_CAP = cLanguage.GetCaptionDesc(LangTable, UU_CAP_ID);
      F_CAP = cLanguage.GetCaptionDesc(LangTable, F_CAP_ID);
      // UU_AB_CAP, UU_BC_CAP and UU_CA_CAP are three fields with three keys. None is built from
      // the phase captions above, so each text comes whole from its own row.
      UU_AB_CAP = cLanguage.GetCaptionDesc(LangTable, UU_AB_CAP_ID);
      UU_BC_CAP = cLanguage.GetCaptionDesc(LangTable, UU_BC_CAP_ID);
      UU_CA_CAP = cLanguage.GetCaptionDesc(LangTable, UU_CA_CAP_ID);
      DEVICE_DT_CAP = cLanguage.GetCaptionDesc(LangTable, DEVICE_DT_CAP_ID);

      //=== Текстовые элементы диаграммы ==========
      DIAGRAMM_TEST_CAP = cLanguage.GetCaptionDesc(LangTable, DIAGRAMM_TEST_CAP_ID);
      // The diagram test texts, from DIAGRAMM_TEST_OK_CAP to DIAGRAMM_I_VECTOR_TEST_CAP, each read
      // their own key. The OK and ERR results are separate texts, not one text with a suffix added
      // here.
      DIAGRAMM_TEST_OK_CAP = cLanguage.GetCaptionDesc(LangTable, DIAGRAMM_TEST_OK_CAP_ID);
      DIAGRAMM_TEST_ERR_CAP = cLanguage.GetCaptionDesc(LangTable, DIAGRAMM_TEST_ERR_CAP_ID);
      DIAGRAMM_PHASE_TEST_CAP = cLanguage.GetCaptionDesc(LangTable, DIAGRAMM_PHASE_TEST_CAP_ID);
      DIAGRAMM_PHASE_ANGLE_TEST_CAP = cLanguage.GetCaptionDesc(LangTable, DIAGRAMM_PHASE_ANGLE_TEST_CAP_ID);
      DIAGRAMM_I_VALUE_TEST_CAP = cLanguage.GetCaptionDesc(LangTable, DIAGRAMM_I_VALUE_TEST_CAP_ID);
      DIAGRAMM_U_LIMIT_TEST_CAP = cLanguage.GetCaptionDesc(LangTable, DIAGRAMM_U_LIMIT_TEST_CAP_ID);
      DIAGRAMM_I_VECTOR_TEST_CAP = cLanguage.GetCaptionDesc(LangTable, DIAGRAMM_I_VECTOR_TEST_CAP_ID);

      DIAGRAMM_LINE_WIDTH_CAP = cLanguage.GetCaptionDesc(LangTable, DIAGRAMM_LINE_WIDTH_CAP_ID);

      // DIAGRAMM_VIEW_CAP, DIAGRAMM_PARAMETERS_CAP and DIAGRAMM_NO_BACKGROUND_CAP are read after
      // the line width caption. Like the rest of the diagram group, they use the DIAGRAMM spelling
      // in both field and key.
      DIAGRAMM_VIEW_CAP = cLanguage.GetCaptionDesc(LangTable, DIAGRAMM_VIEW_CAP_ID);
      DIAGRAMM_PARAMETERS_CAP = cLanguage.GetCaptionDesc(LangTable, DIAGRAMM_PARAMETERS_CAP_ID);
      DIAGRAMM_NO_BACKGROUND_CAP = cLanguage.GetCaptionDesc(LangTable, DIAGRAMM_NO_BACKGROUND_CAP_ID);

      //=== Текстовые элементы элемента отображения лога обмена ==========
      MONOTOR_ALIGN_NONE_CAP = cLanguage.GetCaptionDesc(LangTable, MONOTOR_ALIGN_NONE_CAP_ID);
      // The log monitor captions keep the MONOTOR spelling in both field and key names, so a
      // search for the usual spelling finds none of them. Each of the alignment, filter and
      // display option texts has its own key.
      MONOTOR_ALIGN_RIGHT_CAP = cLanguage.GetCaptionDesc(LangTable, MONOTOR_ALIGN_RIGHT_CAP_ID);
      MONOTOR_ALIGN_BOTTOM_CAP = cLanguage.GetCaptionDesc(LangTable, MONOTOR_ALIGN_BOTTOM_CAP_ID);
      MONOTOR_CLEAR_CAP = cLanguage.GetCaptionDesc(LangTable, MONOTOR_CLEAR_CAP_ID);
      MONOTOR_FILTER_CAP = cLanguage.GetCaptionDesc(LangTable, MONOTOR_FILTER_CAP_ID);
      MONOTOR_SHOW_DEVICE_ACTONS_CAP = cLanguage.GetCaptionDesc(LangTable, MONOTOR_SHOW_DEVICE_ACTONS_CAP_ID);
      MONOTOR_SHOW_PROTOCOL_ACTONS_CAP = cLanguage.GetCaptionDesc(LangTable, MONOTOR_SHOW_PROTOCOL_ACTONS_CAP_ID);
      MONOTOR_SHOW_COMM_ACTONS_CAP = cLanguage.GetCaptionDesc(LangTable, MONOTOR_SHOW_COMM_ACTONS_CAP_ID);
      MONOTOR_SHOW_STORAGE_ACTONS_CAP = cLanguage.GetCaptionDesc(LangTable, MONOTOR_SHOW_STORAGE_ACTONS_CAP_ID);
      MONOTOR_SHOW_MODULE_NAME_CAP = cLanguage.GetCaptionDesc(LangTable, MONOTOR_SHOW_MODULE_NAME_CAP_ID);
      MONOTOR_SHOW_DT_CAP = cLanguage.GetCaptionDesc(LangTable, MONOTOR_SHOW_DT_CAP_ID);
      MONOTOR_SHOW_DIGIT_CAP = cLanguage.GetCaptionDesc(LangTable, MONOTOR_SHOW_DIGIT_CAP_ID);
      MONOTOR_SHOW_HEX_CAP = cLanguage.GetCaptionDesc(LangTable, MONOTOR_SHOW_HEX_CAP_ID);
      MONOTOR_SHOW_DECIMAL_CAP = cLanguage.GetCaptionDesc(LangTable, MONOTOR_SHOW_DECIMAL_CAP_ID);
      MONOTOR_SHOW_ASCII_CAP = cLanguage.GetCaptionDesc(LangTable, MONOTOR_SHOW_ASCII_CAP_ID);
      MONOTOR_UNITE_PACKAGE_CAP = cLanguage.GetCaptionDesc(LangTable, MONOTOR_UNITE_PACKAGE_CAP_ID);
      MONOTOR_STRING_MAX_LENGTH_CAP = cLanguage.GetCaptionDesc(LangTable, MONOTOR_STRING_MAX_LENGTH_CAP_ID);
      MONOTOR_STRINGS_MAX_COUNT_CAP = cLanguage.GetCaptionDesc(LangTable, MONOTOR_STRINGS_MAX_COUNT_CAP_ID);
      MONOTOR_AUTOSCROLL_CAP = cLanguage.GetCaptionDesc(LangTable, MONOTOR_AUTOSCROLL_CAP_ID);
      MONOTOR_SEMPLE_FONT_SIZE_CAP = cLanguage.GetCaptionDesc(LangTable, MONOTOR_SEMPLE_FONT_SIZE_CAP_ID);
      // The five *_COLOR_CAP texts and the five label texts from MONOTOR_INFO_CAP to
      // MONOTOR_R_PACKAGE_CAP form two parallel sets of five. They read ten different keys, so a
      // colour setting and its label can be worded differently.
      MONOTOR_INFO_COLOR_CAP = cLanguage.GetCaptionDesc(LangTable, MONOTOR_INFO_COLOR_CAP_ID);
      MONOTOR_WARNING_COLOR_CAP = cLanguage.GetCaptionDesc(LangTable, MONOTOR_WARNING_COLOR_CAP_ID);
      MONOTOR_ERROR_COLOR_CAP = cLanguage.GetCaptionDesc(LangTable, MONOTOR_ERROR_COLOR_CAP_ID);
      MONOTOR_SPACKAGE_COLOR_CAP = cLanguage.GetCaptionDesc(LangTable, MONOTOR_SPACKAGE_COLOR_CAP_ID);
      MONOTOR_RPACKAGE_COLOR_CAP = cLanguage.GetCaptionDesc(LangTable, MONOTOR_RPACKAGE_COLOR_CAP_ID);
      MONOTOR_INFO_CAP = cLanguage.GetCaptionDesc(LangTable, MONOTOR_INFO_CAP_ID);
      MONOTOR_WARNING_CAP = cLanguage.GetCaptionDesc(LangTable, MONOTOR_WARNING_CAP_ID);
      MONOTOR_ERROR_CAP = cLanguage.GetCaptionDesc(LangTable, MONOTOR_ERROR_CAP_ID);
      MONOTOR_S_PACKAGE_CAP = cLanguage.GetCaptionDesc(LangTable, MONOTOR_S_PACKAGE_CAP_ID);
      MONOTOR_R_PACKAGE_CAP = cLanguage.GetCaptionDesc(LangTable, MONOTOR_R_PACKAGE_CAP_ID);

      //=== Тексты Help-а для системы ==========
      ITM_HELP_CAP = cLanguage.GetCaptionDesc(LangTable, ITM_HELP_CAP_ID);
      // PROGRAMM_DEST_CAP and PROGRAMM_DEST_DESC_CAP are the last pair before the closing error
      // texts, which use the same one-call-per-field form. The method returns nothing, so a caller
      // learns of a failed lookup only through an exception thrown out of it.
      PROGRAMM_DEST_CAP = cLanguage.GetCaptionDesc(LangTable, PROGRAMM_DEST_CAP_ID);
      PROGRAMM_DEST_DESC_CAP = cLanguage.GetCaptionDesc(LangTable, PROGRAMM_DEST_DESC_CAP_ID);

      //======ТЕКСТ ОШИБКИ  ДЛЯ ВТОРОГО ЗАПУСКА ПРИЛОЖЕНИЯ==============================================
      ERR_SECOND_INSTANSE = cLanguage.GetCaptionDesc (LangTable, ERR_SECOND_INSTANSE_CAP_ID);
      //======ТЕКСТ ОШИБКИ  СООБЩАЮЩЕЙ, ЧТО НЕТ ФАЙЛА HELPА==============================================
      ERR_HELP_FILE_IS_APSENT_CAP = cLanguage.GetCaptionDesc (LangTable,ERR_HELP_FILE_IS_APSENT_ID);

      //== Текст сообщения о невозможности прочитать данные измерений
      ERR_OUT_OF_MEMORY_READ_MEAS_DATA_CAP = cLanguage.GetCaptionDesc (LangTable, ERR_OUT_OF_MEMORY_READ_MEAS_DATA_ID);

      //== Текст сообщения об ошибке указанного для вывода в промежуточную таблицу столбца для параметра
      ERR_COLUMN_NUMBER_ERR_CAP = cLanguage.GetCaptionDesc(LangTable, ERR_COLUMN_NUMBER_ERR_ID);
      //== Текст сообщения о том, что номер столбца должен быть не меньше единицы
      ERR_COLUMN_NUMBER_VAL_SMALLER_THEN_ONE_ERR_CAP = cLanguage.GetCaptionDesc(LangTable, ERR_COLUMN_NUMBER_VAL_SMALLER_THEN_ONE_ERR_ID);
      //== Текст сообщения об ошибке количества строк
      ERR_ROWS_AMMOUNT_ERR_CAP = cLanguage.GetCaptionDesc(LangTable, ERR_ROWS_AMMOUNT_ERR_ID);
      //== Текст сообщения об ошибке для вывода таблицы в БД
      ERR_IMPORT_ASSOCIATION_CAP = cLanguage.GetCaptionDesc(LangTable, ERR_IMPORT_ASSOCIATION_ID);
      //== Текст сообщения об ошибке для вывода таблицы в БД
      ERR_DB_CONNECTION_CAP = cLanguage.GetCaptionDesc(LangTable, ERR_DB_CONNECTION_ID);
      //== Сообщения об отсутствии настроек каналов в БД
      MEAS_CHANNELS_SETTINGS_NOT_READ = cLanguage.GetCaptionDesc(LangTable, MEAS_CHANNELS_SETTINGS_NOT_READ_ID);
      //== Сообщения о том, что год должен быть больше 2001
      ERR_YEAR_OUGHT_TO_BE_MORE_THEN_2001 = cLanguage.GetCaptionDesc(LangTable, ERR_YEAR_OUGHT_TO_BE_MORE_THEN_2001_ID);
    }
  }
}
