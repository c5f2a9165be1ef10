/*
 * Runs one user-chosen request against one device in the network tree, and turns command-mode
 * values into native buffers for the device library. ExecuteDeviceRequest stores the request type
 * in cMain and resolves the device's numeric id by matching its saved module and version
 * descriptions against cSetting.DeviceDllList. It then sends the request to a cMain routine or to
 * ExecuteCommand, writes the outcome back into that device's cGroup entry, and logs an audit
 * event. ExecuteCommand calls WriteCommandValueToBuffer once per command value, passes the pinned
 * array to the native command call, then frees every buffer it allocated. cMain.RequestType,
 * DeviceDesc, the command tables and the progress dialog are static state shared by these calls.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Runtime.InteropServices;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraEditors;
using DevExpress.XtraPrinting;
using AdminTools;
using static AdminTools.cMain;

namespace counterChanger
{
    public partial class UcCounterChanger : UserControl
    {
        #region КЛАССЫ ОПЕРАЦИЙ
        #region обработка запроса с выбранного устройства
        /// <summary>
        /// Runs request reqType for device devIdx of object objIdx and returns the result code,
        /// which is RES_EXCEPT when the session check below rejects the request. lastDevice and
        /// showError only shape the error dialogs: a dialog is shown only when showError is true,
        /// and it offers to go on to the next device only while lastDevice is false. On every path
        /// that reaches the device, the cGroup entry's exchange state and error text are rewritten.
        /// </summary>
        public static int ExecuteDeviceRequest(int reqType, cSetting.SESSION session, int objIdx, int devIdx,
                                                               bool lastDevice, bool showError)
        {
            // Stays 0 if reqType matches none of the switch cases, so an unlisted request is
            // reported with whatever code 0 means.
            int retVal = 0;
            byte storageType;
            string retMessage = "";
            // Stays -1 if no module or no device in the DLL list matches the saved descriptions,
            // and the device calls below then receive -1.
            int deviceId = -1;
            string dllPath = "";
            //установка выбранного пользователем типа запроса на выполнения операции
            cMain.RequestType = reqType;
            //добавляем одно деление на 100% в прогрессбар 
            AddToProgressDlg(0, false);
            //получить тип хранилища запрашиваемой команды
            storageType = GetStorageTypeFromRequest(reqType);
            //если тип хранилища - настроечные параметры
            if (storageType == cConst.STT_E_SETTING)
                cSetting.SetStorageDeviceDll(cConst.STT_N_SETTING);
            //если прибор не поддерживает конкретный протокол 
            //или это не команда чтения параметров доступа (или ни одно из событий)-тогда программа пытается зайти в каждый протокол
            if ((DeviceDesc.SessionState > 0) || (reqType == cConst.REQ_CONNECT) || (reqType == cConst.REQ_SEARCH) || (storageType == cConst.STT_E_CONFIGURATION) || (storageType == cConst.STT_E_STATE))
            {
                //задаем состояния обмена, описание ошибки
                cGroup.SetExchangeState(objIdx, devIdx, cConst.ES_EXCHANGE);
                cGroup.SetErrorDescription(objIdx, devIdx, "");
                //даем возможность отрисовать задним формам, показать прогрессбар
                Application.DoEvents();
                //заполняем параметры команды DeviceID, если не выполняется наш любимый поиск по всем доступным протоколам		
                for (int i = 0; i < cSetting.DeviceDllList.Length; i++)
                {
                    // In channel mode a module is matched by its path, otherwise by its name,
                    // against the ModuleDesc saved for this device.
                    if (cGroup.ExchangeMode == cConst.EXM_CHANNEL_MODE)//алгоритм для перебора по портам
                        dllPath = cSetting.DeviceDllList[i].ModulePath;
                    else//алгоритм для перебора по группам
                        dllPath = cSetting.DeviceDllList[i].ModuleName;
                    //название протокола сверяем с запоминающимся при поиске
                    if (dllPath == cGroup.Network.Objects[objIdx].Devices[devIdx].ModuleDesc) 
                    {
                        // Inside the matching module the device list is searched for a Desc equal
                        // to the saved VersionDesc.
                        for (int j = 0; j < cSetting.DeviceDllList[i].Device.Length; j++)
                        {
                            //название прибора ищем
                            if (cSetting.DeviceDllList[i].Device[j].Desc == cGroup.Network.Objects[objIdx].Devices[devIdx].VersionDesc)
                            {
                                // Example: if the matching module lists Desc "A" with ID 3 and
                                // Desc "B" with ID 7, and the saved VersionDesc is "B", deviceId
                                // becomes 7.
                                deviceId = cSetting.DeviceDllList[i].Device[j].ID;
                                break;
                            }
                        }
                        // The outer loop stops at the first module whose description matches,
                        // whether or not a device inside it matched, so a later module with the
                        // same description is never tried.
                        break;
                    }
                }    
                //наш любимый swith начался		
                switch (reqType)
                {
                    //search without filter
                    case cConst.REQ_SEARCH:
                        {
                            //или ищется по всем сразу, или определенному устройству
                            if (cGroup.Network.Objects[objIdx].Devices[devIdx].VersionDesc == "__________")
                                retVal = cMain.SearchEx(session);
                            else
                                retVal = cMain.Search(session, deviceId);
                            // When the saved version description is the run of underscores,
                            // SearchEx is called without a device id; any other description
                            // searches with the deviceId resolved above.
                            break;
                        }
                    //connect
                    case cConst.REQ_CONNECT:
                        {
                            //также либо по всем сразу, либо определенному устройству
                            if (cGroup.Network.Objects[objIdx].Devices[devIdx].VersionDesc == "__________")
                                retVal = cMain.ConnectEx(session);
                            else
                                retVal = cMain.Connect(session, deviceId);
                            // Connect follows the same rule: ConnectEx for the underscore
                            // description, Connect with the resolved id otherwise.
                            break;
                        }
                    //disconnect
                    case cConst.REQ_DISCONNECT:
                        {
                            // Disconnect always passes the resolved id, even when the saved
                            // version is the underscore string, in which case that id may be -1.
                            retVal = cMain.Disconnect(session, deviceId);
                            break;
                        }                    
                    //get date/time
                    case cConst.REQ_GET_DATETIME:
                        {
                            retVal = cMain.GetDateTime(session, deviceId);
                            break;
                        }
                    //set date/time
                    case cConst.REQ_SET_DATETIME:
                        {
                            // After a successful set the clock is read back, so the stored date
                            // and time come from the device; a failed set skips the read and keeps
                            // its own error code.
                            retVal = cMain.SetDateTime(session, deviceId);
                            if (retVal == cConst.RES_OK)
                                retVal = cMain.GetDateTime(session, deviceId);
                            break;
                        }
                    //correction of date/time
                    case cConst.REQ_CORRECTING_TIME:
                        {
                            // Same read-back as for setting the time: GetDateTime runs only when
                            // the correction returned RES_OK.
                            retVal = cMain.CorrectionTime(session, deviceId);                            
                            if (retVal == cConst.RES_OK)
                                retVal = cMain.GetDateTime(session, deviceId);
                            break;
                        }
                    //get serial number of device
                    case cConst.REQ_GET_NUMBER_VERSION:
                        {
                            // The three information requests differ only in the INF_ constant
                            // passed; storageType comes from GetStorageTypeFromRequest for this
                            // reqType.
                            retVal = cMain.ExecuteInformation(session, cConst.INF_E_DEVICE, deviceId, storageType);
                            break;
                        }
                    //get device info
                    case cConst.REQ_GET_INFO:
                    // The plain and EX forms share one call, so any difference between them can
                    // come only from the storageType derived from reqType.
                    case cConst.REQ_GET_INFO_EX:
                        {
                            retVal = cMain.ExecuteInformation(session, cConst.INF_E_TYPE, deviceId, storageType);
                            break;
                        }
                    //get interface info
                    case cConst.REQ_GET_INTERFACE_INFO:
                        {
                            retVal = cMain.ExecuteInformation(session, cConst.INF_E_INTERFACE, deviceId, storageType);
                            break;
                        }
                    //get command info
                    case cConst.REQ_GET_COMMAND_INFO:
                        {
                            // Goes to ExecuteCommand in this class, which builds its value buffers
                            // from cMain.Command rather than from the device entry.
                            retVal = ExecuteCommand(session, deviceId);
                            break;
                        }
                    //read configuration
                    case cConst.REQ_READ_CONFIGURATION:                    
                    case cConst.REQ_READ_CONFIGURATION_EX:
                        {
                            // Reading and writing configuration differ only in the CON_REQ_R and
                            // CON_REQ_W flag.
                            retVal = ExecuteConfiguration(session, cConst.CON_REQ_R, deviceId, storageType);
                            break;
                        }
                    //write configuration
                    case cConst.REQ_WRITE_CONFIGURATION:
                    case cConst.REQ_WRITE_CONFIGURATION_EX:
                        {
                            //запись настроек, если наши настройки - это установка параметров обмена
                            retVal = ExecuteConfiguration(session, cConst.CON_REQ_W, deviceId, storageType);
                            break;
                        }
                    case cConst.REQ_SET_EXCHANGE_PARAM:
                        {
                            // Unlike the other configuration cases, this one always writes and
                            // passes the fixed storage value 2 instead of storageType.
                            retVal = cMain.ExecuteConfiguration(session, cConst.CON_REQ_W, deviceId, 2);
                            break;
                        }
                    //read device state
                    case cConst.REQ_READ_STATE:
                    case cConst.REQ_READ_STATE_EX:
                        {
                            // STA_REQ_E reads the state; the reset case below passes STA_REQ_R to
                            // the same routine.
                            retVal = cMain.ExecuteState(session, cConst.STA_REQ_E, deviceId, storageType);
                            break;
                        }
                    //reset device state
                    case cConst.REQ_RESET_STATE:
                        {
                            retVal = cMain.ExecuteState(session, cConst.STA_REQ_R, deviceId, storageType);
                            break;
                        }
                    //get device current data
                    case cConst.REQ_READ_PARAM:
                        {
                            // Current data is read through ExecuteData alone, without first
                            // reading the recording settings.
                            retVal = cMain.ExecuteData(session, cConst.DAT_REQ_R, deviceId, storageType);
                            break;
                        }
                    //get device recording data setting
                    case cConst.REQ_READ_RECORD_SETTING:
                        {
                            retVal = cMain.ExecuteDataSetting(session, cConst.DAT_REQ_R, deviceId, storageType);
                            break;
                        }
                    //get current data
                    case cConst.REQ_GET_RECORD:
                        {
                            // Recording settings are read first and the data only on success, so a
                            // failure stops at the settings step and returns that code.
                            retVal = cMain.ExecuteDataSetting(session, cConst.DAT_REQ_R, deviceId, storageType);
                            if (retVal == cConst.RES_OK)
                                retVal = cMain.ExecuteData(session, cConst.DAT_REQ_R, deviceId, storageType);
                            break;
                        }
                    //write device setting of recording data
                    case cConst.REQ_WRITE_RECORD_SETTING:
                        {
                            // Writing keeps the same order: settings first, then data, and the
                            // data write is skipped if the settings write fails.
                            retVal = cMain.ExecuteDataSetting(session, cConst.DAT_REQ_W, deviceId, storageType);
                            if (retVal == cConst.RES_OK)
                                retVal = cMain.ExecuteData(session, cConst.DAT_REQ_W, deviceId, storageType);
                            break;
                        }
                    //read journal descriptions
                    case cConst.REQ_READ_JOURNAL_SETTING:
                    case cConst.REQ_READ_JOURNAL_SETTING_EX:
                        {
                            // Journal read and write differ only in the JRN_REQ_R and JRN_REQ_W
                            // flag passed to ExecuteJournal.
                            retVal = cMain.ExecuteJournal(session, cConst.JRN_REQ_R, deviceId, storageType);
                            break;
                        }
                    //write journal descriptions
                    case cConst.REQ_WRITE_JOURNAL_SETTING:
                        {
                            retVal = cMain.ExecuteJournal(session, cConst.JRN_REQ_W, deviceId, storageType);
                            break;
                        }
                }
                //если не пытались сбросить сеанс связи, то выполняем операции по всему наотведенному алгоритму SWITCH
                if (cMain.RequestType != cConst.REQ_UNDEFINED)
                {
                    //операция выполнена успешно
                    if (retVal == cConst.RES_OK)
                    {
                        // On RES_OK the message becomes REQ_OK_CAP and the exchange state ES_OK.
                        // Search and connect also copy into the entry the serial number and
                        // version that the device call left in DeviceDesc.
                        retMessage = cConst.REQ_OK_CAP;
                        cGroup.SetExchangeState(objIdx, devIdx, cConst.ES_OK);
                        //если была выполнена команда поиск 
                        if(reqType == cConst.REQ_SEARCH)
                        {
                            cGroup.SetSerialNumber(objIdx, devIdx, DeviceDesc.SerialNumber);
                            cGroup.SetVersionDesc(objIdx, devIdx, DeviceDesc.VersionDesc);
                        }
                        //если была выполнена команда соединить
                        if (reqType == cConst.REQ_CONNECT)
                        {
                            //переводим состояние обмена в "сеанс установлен"
                            cGroup.SetSessionState(objIdx, devIdx, cConst.ES_OK);
                            cGroup.SetSerialNumber(objIdx, devIdx, DeviceDesc.SerialNumber);
                            cGroup.SetVersionDesc(objIdx, devIdx, DeviceDesc.VersionDesc);
                            //сохраняем параметры сеанса обмена
                            if (!cGroup.Network.Objects[objIdx].Devices[devIdx].UseSessionParam)
                            {
                                // Credentials and timeout from cMain.SessionParam are saved in the
                                // device entry only when the device is not flagged
                                // UseSessionParam.
                                cGroup.SetSessionUserName(objIdx, devIdx, cMain.SessionParam.UserName);
                                cGroup.SetSessionUserPass(objIdx, devIdx, cMain.SessionParam.UserPass);
                                cGroup.SetSessionTimeOut(objIdx, devIdx, cMain.SessionParam.TimeOut);
                            }
                        }
                        //если была выполнена команда развыполнить
                        if (reqType == cConst.REQ_DISCONNECT)
                        {
                            //переводим состояние обмена в "сеанс неустановлен"
                            cGroup.SetSessionState(objIdx, devIdx, cConst.ES_UNDEFINED);
                        }
                    }

                    else
                    {
                        // The error text is looked up from the code by cSetting.GetError and is
                        // also what the dialogs and the audit log receive.
                        retMessage = cSetting.GetError(retVal);
                        if(reqType == cConst.REQ_SEARCH)
                        {
                            // A failed search still copies the DeviceDesc values, and it resets
                            // both the session and the exchange state to ES_UNDEFINED rather than
                            // marking ES_ERROR.
                            cGroup.SetSerialNumber(objIdx, devIdx, DeviceDesc.SerialNumber);
                            cGroup.SetVersionDesc(objIdx, devIdx, DeviceDesc.VersionDesc);
                            cGroup.SetSessionState(objIdx, devIdx, cConst.ES_UNDEFINED);
                            cGroup.SetExchangeState(objIdx, devIdx, cConst.ES_UNDEFINED);
                            //если поиск по одной группе выдал ошибку, то выводим на экран сообщение
                            if (cMain.CheckCount == cConst.USE_ONE)
                            {
                                // The search error dialog appears only when CheckCount equals
                                // USE_ONE, this is the last device and showError is set; it is
                                // shown without the option to go on, and its answer is not used.
                                if (lastDevice)
                                {
                                    if (showError)
                                        ShowExchangeErrorDlg(retMessage, false);
                                }
                            }
                        }
                        
                        //ошибка обмена
                        else
                        {
                            // A failed connect copies DeviceDesc and clears the session state, and
                            // a failed disconnect also clears it. Every failure other than a
                            // search marks the exchange state ES_ERROR.
                            if (reqType == cConst.REQ_CONNECT)
                            {
                                cGroup.SetSerialNumber(objIdx, devIdx, DeviceDesc.SerialNumber);
                                cGroup.SetVersionDesc(objIdx, devIdx, DeviceDesc.VersionDesc);
                                cGroup.SetSessionState(objIdx, devIdx, cConst.ES_UNDEFINED);
                            }
                            if (reqType == cConst.REQ_DISCONNECT)
                                    cGroup.SetSessionState(objIdx, devIdx, cConst.ES_UNDEFINED);
                            cGroup.SetExchangeState(objIdx, devIdx, cConst.ES_ERROR);
                            //выдаем диалог ошибки и, если нажимают кнопку Отмена, то прекращаем выполнение запроса
                            if (showError)
                            {
								if(ShowErrors)
								{
									// Passing !lastDevice lets the dialog offer to continue.
									// Answering No sets the shared request type to REQ_UNDEFINED
									// to record the stop. ShowErrors is set back to true after the
									// dialog whatever the answer.
									if (ShowExchangeErrorDlg(retMessage, !lastDevice) == DialogResult.No)
										cMain.RequestType = cConst.REQ_UNDEFINED;
									ShowErrors = true;
								}
                            }
                        }
                    }
                    // Success and failure both store retMessage as the error description, so a
                    // successful request shows REQ_OK_CAP there.
                    cGroup.SetErrorDescription(objIdx, devIdx, retMessage);
                }
                else
                {
                    //выполняемый запрос был отменен
                    retMessage = cConst.REQ_CANCEL_CAP;
                    // Reached when cMain.RequestType reads REQ_UNDEFINED after the switch. The
                    // check reads the shared field, not reqType, so it catches a value passed in
                    // as well as one set while the switch ran. The entry takes its session state
                    // from DeviceDesc and is marked ES_OK with the cancel caption.
                    cGroup.SetSessionState(objIdx, devIdx, DeviceDesc.SessionState);
                    cGroup.SetExchangeState(objIdx, devIdx, cConst.ES_OK);
                    cGroup.SetErrorDescription(objIdx, devIdx, retMessage);
                }
            }
            //если сеанс не был установлен, то мы автоматом переходим к следующей группе.
			else
            {
                // Reached when DeviceDesc.SessionState is not positive, the request is neither
                // connect nor search, and its storage is neither configuration nor state. No
                // device call is made, and the request fails with RES_EXCEPT.
                retVal = cConst.RES_EXCEPT;
                retMessage = cConst.SESSION_ERR_CAP;
                // Here the progress dialog is advanced by cMain.RequestCount instead of one step,
                // because no device call runs to move it.
                AddToProgressDlg(cMain.RequestCount, false);
                if (showError)
                {
					if(ShowErrors)
					{
						// Same continue-or-stop dialog as an exchange error, where No sets
						// REQ_UNDEFINED, but here ShowErrors is left unchanged.
						if (ShowExchangeErrorDlg(retMessage, !lastDevice) == DialogResult.No)
							cMain.RequestType = cConst.REQ_UNDEFINED;
					}
                }
                // Every branch then reaches the audit call below with the final code and message.
                // Afterwards, setting-type requests call SetStorageDeviceDll again, this time with
                // STT_E_SETTING.
                cGroup.SetExchangeState(objIdx, devIdx, cConst.ES_ERROR);
                cGroup.SetErrorDescription(objIdx, devIdx, retMessage);
            }
            //добавление в журнал
            cMain.AddAuditEvent(retVal, retMessage, reqType);
            //если тип запрашиваемых данных - параметры запроса или Все параметры - значит мы ведем переборы по всем модулям
            if (storageType == cConst.STT_E_SETTING)
                //перебор отключен, выполняется поиск только того модуля, что использовался в начале запроса
                cSetting.SetStorageDeviceDll(cConst.STT_E_SETTING);
            //возвращаем результат выполнения запросов
            return retVal;
        }
        #endregion
        #region обработка вопроса командного режима
        /// <summary>
        /// Converts the text in cMain.Command.Value[valueId] into a typed value chosen by the
        /// EditorType of its EditorID. It copies that value into a newly allocated unmanaged BSTR
        /// buffer and returns it with a type code and byte size. The caller owns VBuffer and must
        /// release it with Marshal.FreeBSTR. An editor type outside the listed cases returns the
        /// struct with no buffer allocated.
        /// </summary>
        static cMain.EXT_VALUE WriteCommandValueToBuffer(int valueId)
        {
            cMain.EXT_VALUE ValueBuffer;
            ValueBuffer = new cMain.EXT_VALUE();
            int i;
            string str;
            byte valByte = 0;
            // These are the fallbacks. Parse errors inside the try blocks are swallowed, so an
            // unparsable number is sent as 0, and an out-of-range list index leaves 0 or an empty
            // string.
            long val1 = 0;
            double val2 = 0;
            string val3 = "";
            // dt2 holds the fallback date that is sent when a time value fails to parse or its
            // list index is out of range.
            DateTime dt2 = new DateTime(2001, 1, 1);
            cSetting.DATETIME dt = new cSetting.DATETIME();
            char[] var_masssign = new char[0];
            byte[] val1a = new byte[0];
            long[] val1i = new long[0];
            double[] val1f = new double[0];
            DateTime[] val1t = new DateTime[0];
            int val0 = 0;
            switch(cMain.CommandEditor[cMain.Command.Value[valueId].EditorID].EditorType)
            {
                case cConst.CE_CHECK_BOX:
                    // Only text equal to SET_CV_ON counts as checked; any other text, including an
                    // empty one, sends 0.
                    if (cMain.Command.Value[valueId].Value == cConst.SET_CV_ON)
                    {
                       val1 = 1;
                    }
                    else
                    {
                       val1 = 0;
                    }
                    break;
                case cConst.CE_CHECK_LIST:
                    // For list editors the stored text is an index into the editor's Item array.
                    // int.Parse is outside any try, so a non-numeric index throws, while an
                    // out-of-range index keeps the default. Example: "2" with four items selects
                    // Item[2].Value, parsed here as a long.
                    val0 = int.Parse(cMain.Command.Value[valueId].Value);
                    if ((val0 >= 0) && (val0 < cMain.CommandEditor[cMain.Command.Value[valueId].EditorID].Item.Length))
                    {
                        try
                        {
                            val1 = long.Parse(cMain.CommandEditor[cMain.Command.Value[valueId].EditorID].Item[val0].Value);
                        }
                        catch
                        {}
                    }
                    break;
                case cConst.CE_COMBO_BOX:
                    // Same index lookup as the check list, but the selected item's text is parsed
                    // as a double.
                    val0 = int.Parse(cMain.Command.Value[valueId].Value);
                    if ((val0 >= 0) && (val0 < cMain.CommandEditor[cMain.Command.Value[valueId].EditorID].Item.Length))
                    {
                        try
                        {
                            val2 = double.Parse(cMain.CommandEditor[cMain.Command.Value[valueId].EditorID].Item[val0].Value);
                        }
                        catch
                        {}
                    }
                    break;
                case cConst.CE_LIST_BOX:
                    val0 = int.Parse(cMain.Command.Value[valueId].Value);
                    // The list box keeps the selected item's text as a string; nothing is parsed.
                    if ((val0 >= 0) && (val0 < cMain.CommandEditor[cMain.Command.Value[valueId].EditorID].Item.Length))
                        val3 = cMain.CommandEditor[cMain.Command.Value[valueId].EditorID].Item[val0].Value;
                    break;
                case cConst.CE_TIME_PICKER:
                    val0 = int.Parse(cMain.Command.Value[valueId].Value);
                    // The time picker also selects an item by index and parses its text as a date.
                    if ((val0 >= 0) && (val0 < cMain.CommandEditor[cMain.Command.Value[valueId].EditorID].Item.Length))
                    {
                        try
                        {
                            dt2 = DateTime.Parse(cMain.CommandEditor[cMain.Command.Value[valueId].EditorID].Item[val0].Value);
                        }
                        catch
                        {}
                    }
                    // Each DATETIME field takes a narrowing cast from the DateTime part: the year
                    // and milliseconds go to ushort, the rest to byte.
                    dt.Year  = (ushort)dt2.Year;
                    dt.Month = (byte)dt2.Month;
                    dt.Day   = (byte)dt2.Day;
                    dt.Hour  = (byte)dt2.Hour;
                    dt.Min   = (byte)dt2.Minute;
                    dt.Sec   = (byte)dt2.Second;
                    dt.MSec = (ushort)dt2.Millisecond;
                    break;
                case cConst.CE_EDIT_INTEGER:
                    try
                    {
                        // Integer and float editors parse the stored text itself, not an item from
                        // the editor's list.
                        val1 = long.Parse(cMain.Command.Value[valueId].Value);
                    }
                    catch
                    {}
                    break;
                case cConst.CE_EDIT_FLOAT:
                    try
                    {
                        val2 = double.Parse(cMain.Command.Value[valueId].Value);
                    }
                    catch
                    {}
                    break;
                case cConst.CE_EDIT_PASS:
                    // Password and string editors pass the text through unchanged.
                    val3 = cMain.Command.Value[valueId].Value;
                    break;
                case cConst.CE_EDIT_STRING:
                    val3 = cMain.Command.Value[valueId].Value;
                    break;
                case cConst.CE_EDIT_TIME:
                    try
                    {
                        dt2 = DateTime.Parse(cMain.Command.Value[valueId].Value);
                    }
                    catch
                    {}
                    dt.Year = (ushort)dt2.Year;
                    dt.Month = (byte)dt2.Month;
                    dt.Day = (byte)dt2.Day;
                    dt.Hour = (byte)dt2.Hour;
                    dt.Min = (byte)dt2.Minute;
                    dt.Sec = (byte)dt2.Second;
                    dt.MSec = (ushort)dt2.Millisecond;
                    break;
                case cConst.CE_EDIT_MASSBYTE:
                    // Mass editors build one element per editor item, each starting at MinLimit.
                    // The stored text is a mask: where character i equals MASS_MSK_SIGN, element i
                    // takes Item[i].Value. Example: items "5","6","7", MinLimit "0", and a mask
                    // with the sign at positions 0 and 2 give 5,0,7. A mask shorter than the item
                    // count leaves every element at MinLimit. These parses are not in a try, so a
                    // bad limit or item throws.
                    var_masssign = cMain.Command.Value[valueId].Value.ToCharArray();
                    val1a = new byte[cMain.CommandEditor[cMain.Command.Value[valueId].EditorID].Item.Length];
                    for (i = 0; i < val1a.Length; i++)
                        val1a[i] = byte.Parse(cMain.CommandEditor[cMain.Command.Value[valueId].EditorID].MinLimit);
                    if (var_masssign.Length >= val1a.Length)
                        for (i = 0; i < val1a.Length; i++)
                        {
                            if (var_masssign[i] == cConst.MASS_MSK_SIGN)
                                val1a[i] = byte.Parse(cMain.CommandEditor[cMain.Command.Value[valueId].EditorID].Item[i].Value);
                        }
                    break;
                case cConst.CE_EDIT_MASSINTEGER:
                    var_masssign =  cMain.Command.Value[valueId].Value.ToCharArray();
                    // Same mask rule, with elements parsed as long.
                    val1i = new long[cMain.CommandEditor[cMain.Command.Value[valueId].EditorID].Item.Length];
                    for (i = 0; i < val1i.Length; i++)
                        val1i[i] = long.Parse(cMain.CommandEditor[cMain.Command.Value[valueId].EditorID].MinLimit);
                    if (var_masssign.Length >= val1i.Length)
                        for (i = 0; i < val1i.Length; i++)
                        {
                            if (var_masssign[i] == cConst.MASS_MSK_SIGN)
                                val1i[i] = long.Parse(cMain.CommandEditor[cMain.Command.Value[valueId].EditorID].Item[i].Value);
                        }
                    break;
                case cConst.CE_EDIT_MASSFLOAT:
                    var_masssign =  cMain.Command.Value[valueId].Value.ToCharArray();
                    // Same mask rule, with elements parsed as double.
                    val1f = new double[cMain.CommandEditor[cMain.Command.Value[valueId].EditorID].Item.Length];
                    for (i = 0; i < val1f.Length; i++)
                        val1f[i] = double.Parse(cMain.CommandEditor[cMain.Command.Value[valueId].EditorID].MinLimit);
                        if (var_masssign.Length >= val1f.Length)
                       for (i = 0; i < val1f.Length; i++)
                        {
                            if (var_masssign[i] == cConst.MASS_MSK_SIGN)
                                val1f[i] = double.Parse(cMain.CommandEditor[cMain.Command.Value[valueId].EditorID].Item[i].Value);
                        }
                    break;
                case cConst.CE_EDIT_MASSTIME:
                    var_masssign = cMain.Command.Value[valueId].Value.ToCharArray();
                    // Same mask rule, with elements parsed as dates.
                    val1t = new DateTime[cMain.CommandEditor[cMain.Command.Value[valueId].EditorID].Item.Length];
                    for (i = 0; i < val1t.Length; i++)
                        val1t[i] = DateTime.Parse(cMain.CommandEditor[cMain.Command.Value[valueId].EditorID].MinLimit);
                    if (var_masssign.Length >= val1t.Length)
                        for (i = 0; i < val1t.Length; i++)
                        {
                            if (var_masssign[i] == cConst.MASS_MSK_SIGN)
                                val1t[i] = DateTime.Parse(cMain.CommandEditor[cMain.Command.Value[valueId].EditorID].Item[i].Value);
                        }
                    break;
            }
            // Each fixed-size buffer is allocated as a BSTR of VSize null characters. Each
            // character takes two bytes, so the allocation holds at least VSize bytes, which are
            // then overwritten one at a time with the value's raw memory.
            switch (cMain.CommandEditor[cMain.Command.Value[valueId].EditorID].EditorType)
            {
                case cConst.CE_CHECK_BOX:
                case cConst.CE_CHECK_LIST:
                case cConst.CE_EDIT_INTEGER:
                    // The check box and check list were turned into a long above, so they share
                    // the integer path: VSize is 8, and val1's bytes are copied in machine byte
                    // order.
                    ValueBuffer.VType = cConst.CMD_VT_INTEGER;
                    ValueBuffer.VSize = Marshal.SizeOf(val1);
                    str = new string('\0', ValueBuffer.VSize);
                    ValueBuffer.VBuffer = Marshal.StringToBSTR(str);
                    for (i = 0; i < Marshal.SizeOf(val1); i++)
                        unsafe { Marshal.WriteByte(ValueBuffer.VBuffer, i, *((byte*)(&val1) + i)); }
                    break;
                case cConst.CE_COMBO_BOX:
                case cConst.CE_EDIT_FLOAT:
                    ValueBuffer.VType = cConst.CMD_VT_FLOAT;
                    // A double also gives VSize 8, copied byte by byte from val2.
                    ValueBuffer.VSize = Marshal.SizeOf(val2);
                    str = new string('\0', ValueBuffer.VSize);
                    ValueBuffer.VBuffer = Marshal.StringToBSTR(str);
                    for (i = 0; i < Marshal.SizeOf(val2); i++)
                        unsafe { Marshal.WriteByte(ValueBuffer.VBuffer, i, *((byte*)(&val2) + i)); }
                    break;
                case cConst.CE_LIST_BOX:
                case cConst.CE_EDIT_PASS:
                case cConst.CE_EDIT_STRING:
                    ValueBuffer.VType = cConst.CMD_VT_STRING;
                    // VSize counts two bytes per character and no terminator, so "abc" gives 6;
                    // the buffer is the BSTR of the text itself.
                    ValueBuffer.VSize = val3.Length*2;
                    ValueBuffer.VBuffer = Marshal.StringToBSTR(val3);
                    break;
                case cConst.CE_TIME_PICKER:
                case cConst.CE_EDIT_TIME:
                    ValueBuffer.VType = cConst.CMD_VT_DATE;
                    // The DATETIME struct is copied raw, with its size taken from Marshal.SizeOf,
                    // so the field order and padding of its layout reach the device as they are.
                    ValueBuffer.VSize = Marshal.SizeOf(dt);
                    str = new string('\0', ValueBuffer.VSize);
                    ValueBuffer.VBuffer = Marshal.StringToBSTR(str);
                    for (i = 0; i < Marshal.SizeOf(dt); i++)
                        unsafe { Marshal.WriteByte(ValueBuffer.VBuffer, i, *((byte*)(&dt) + i)); }
                    break;
                case cConst.CE_EDIT_MASSBYTE:
                    ValueBuffer.VType = cConst.CMD_VT_MASS;
                    // One byte per editor item, so three items give VSize 3, written straight from
                    // val1a.
                    ValueBuffer.VSize = cMain.CommandEditor[cMain.Command.Value[valueId].EditorID].Item.Length * Marshal.SizeOf(valByte);
                    str = new string('\0', ValueBuffer.VSize);
                    ValueBuffer.VBuffer = Marshal.StringToBSTR(str);
                    for (i = 0; i < val1a.Length; i++)
                        Marshal.WriteByte(ValueBuffer.VBuffer, i, val1a[i]);
                    break;
                case cConst.CE_EDIT_MASSINTEGER:
                    ValueBuffer.VType = cConst.CMD_VT_MASS;
                    // VSize is the item count times 8. Element i is written at offset i*8, so the
                    // third element fills bytes 16 to 23. val1 is reused as the scratch value for
                    // each element.
                    ValueBuffer.VSize = cMain.CommandEditor[cMain.Command.Value[valueId].EditorID].Item.Length * Marshal.SizeOf(val1);
                    str = new string('\0', ValueBuffer.VSize);
                    ValueBuffer.VBuffer = Marshal.StringToBSTR(str);
                    for (i = 0; i < val1i.Length; i++)
                    {
                        {
                            val1 = val1i[i];
                            for (int j = 0; j < Marshal.SizeOf(val1); j++)
                                unsafe { Marshal.WriteByte(ValueBuffer.VBuffer, i * Marshal.SizeOf(val1) + j, *((byte*)(&val1) + j)); }
                        }
                    }
                    break;
                case cConst.CE_EDIT_MASSFLOAT:
                    ValueBuffer.VType = cConst.CMD_VT_MASS;
                    // Same layout as the long array, with each double staged through val2.
                    ValueBuffer.VSize = cMain.CommandEditor[cMain.Command.Value[valueId].EditorID].Item.Length * Marshal.SizeOf(val2);
                    str = new string('\0', ValueBuffer.VSize);
                    ValueBuffer.VBuffer = Marshal.StringToBSTR(str);
                    for (i = 0; i < val1f.Length; i++)
                    {
                        {
                            val2 = val1f[i];
                            for (int j = 0; j < Marshal.SizeOf(val2); j++)
                                unsafe { Marshal.WriteByte(ValueBuffer.VBuffer, i * Marshal.SizeOf(val2) + j, *((byte*)(&val2) + j)); }
                        }
                    }
                    break;
                case cConst.CE_EDIT_MASSTIME:
                    ValueBuffer.VType = cConst.CMD_VT_MASS;
                    // Each DateTime is converted into the reused dt, then copied at offset i times
                    // the struct size.
                    ValueBuffer.VSize = cMain.CommandEditor[cMain.Command.Value[valueId].EditorID].Item.Length * Marshal.SizeOf(dt);
                    str = new string('\0', ValueBuffer.VSize);
                    ValueBuffer.VBuffer = Marshal.StringToBSTR(str);
                    for (i = 0; i < val1t.Length; i++)
                    {
                        dt.Year = (ushort)val1t[i].Year;
                        dt.Month = (byte)val1t[i].Month;
                        dt.Day = (byte)val1t[i].Day;
                        dt.Hour = (byte)val1t[i].Hour;
                        dt.Min = (byte)val1t[i].Minute;
                        dt.Sec = (byte)val1t[i].Second;
                        dt.MSec = (ushort)val1t[i].Millisecond;
                        for (int j = 0; j < Marshal.SizeOf(dt); j++)
                            unsafe { Marshal.WriteByte(ValueBuffer.VBuffer, i * Marshal.SizeOf(dt) + j, *((byte*)(&dt) + j)); }
                    }
                    break;
            }
            // The buffer in the result is unmanaged memory that is not freed here.
            return ValueBuffer;
        }

        /// <summary>
        /// Sends the current cMain.Command to the device. It builds one COMMAND_VALUE per command
        /// value, with ValueID set to its index and the type, size and buffer taken from
        /// WriteCommandValueToBuffer.
        /// </summary>
        public static unsafe int ExecuteCommand(cSetting.SESSION session, int deviceId)
        {
            int retVal = 0;
            int i;
            uint valueCount = 0;
            cMain.EXT_VALUE ValueBuffer;
            cSetting.COMMAND_VALUE[] command_value;
            command_value = new cSetting.COMMAND_VALUE[cMain.Command.Value.Length];
            valueCount = (uint)cMain.Command.Value.Length;
            for (i = 0; i < cMain.Command.Value.Length; i++ )
            {
               ValueBuffer = WriteCommandValueToBuffer(i);
               command_value[i].ValueID = i;
               command_value[i].VType = ValueBuffer.VType;
               command_value[i].VSize = (uint)ValueBuffer.VSize;
               command_value[i].VBuffer = ValueBuffer.VBuffer;
            }
            // fixed pins the array so the native call gets a stable pointer to the contiguous
            // structs while it runs; valueCount tells it how many there are.
            fixed (cSetting.COMMAND_VALUE* pBuffer = command_value)
               retVal = cSetting.DeviceExecuteCommand(session, deviceId, cMain.Command.ID, pBuffer, valueCount);
            // ExecuteDT is stamped only when the device reports RES_OK.
            if (retVal == cConst.RES_OK)
                cMain.Command.ExecuteDT = DateTime.Now;
            // The buffers are freed only after the native call returns, whatever its result;
            // freeing them earlier would hand the device library released memory.
            for (i = 0; i < command_value.Length; i++ )
                 Marshal.FreeBSTR(command_value[i].VBuffer);
            // Advances the progress dialog by one step per executed command.
            AddToProgressDlg(1, false);
            return retVal;
        }
        #endregion
        #endregion
    }
}
