/*
 * Builds reports over a network scheme of objects and devices. It picks the selected devices that
 * suit a report type, connects to each one through the device, protocol and channel DLLs held in
 * cSetting and cMain, and fills a result record per device in Devices. ExecuteReport drives the
 * run: it calls LoadDeviceList when Devices is empty, and for state reports it calls
 * FillCurrentStateStruct and then FillDeviceValues. Much of the state is shared through
 * class-level members of cGroup and cMain, and cMain.RequestType at zero means stop.
 * SaveNetworkToFile writes cGroup.Network plus the gathered data as a line-based text file, and
 * LoadNetworkFromFile reads that layout back into this class's own Network.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO;

namespace AdminTools
{
    /// <summary>
    /// Класс отчетов
    /// </summary>
    public class cReport
    {
        //Типы сетевых структур
        public const byte NETWORK_SEARCH = 0;           //Структура для поиска
        /// <summary>
        /// The three report-type codes arrive as ReportType in LoadDeviceList and ExecuteReport and
        /// choose which devices are listed and which request sequence runs. A code outside 0 to 2
        /// lists only devices with the placeholder module description, and it matches no case of
        /// the request switch in ExecuteReport.
        /// </summary>
        public const byte NETWORK_STATE_REPORT = 1;     //Структура для отчета по состоянию
        public const byte NETWORK_STRUCT_REPORT = 2;    //Структура для тополоической диаграммы
        /// <summary>
        /// Per-object save mask built by SaveNetworkToFile. SaveObject marks an object that has at
        /// least one device to write. SaveDevice holds one flag per device of that object.
        /// SaveDeviceCount counts the set flags, so the device count line can be written before the
        /// device records that follow it.
        /// </summary>
        private struct NET_OBJECT
        {
            public bool SaveObject;                     // Флаг сохранения объекта
            public int SaveDeviceCount;                 // Количество устройств объекта для сохранения
            public bool[] SaveDevice;                   // Массив флагов сохранения устройств объекта
        }
        // Константы для определения минимально необходимого
        // числа СИ в массиве для корректного сохранения пакета
        public const int USPD_MIN_MC_COUNT = 256;       // Минимальное количество СИ в массиве uSPD
        //Переменные для работы с таймером прогресса выполнения запросов
        private int AllCount;               //Количество выполняемых команд
        /// <summary>
        /// AllCount is set to Devices.Length and CurrCount to zero at the start of ExecuteReport,
        /// and AddToProgress adds to CurrCount. Both values only mean something while a report run
        /// is in progress.
        /// </summary>
        private int CurrCount;              //Текущая команда
        /// <summary>
        /// Optional progress callback. When it returns false, ExecuteReport leaves its device loop
        /// at that point, and the end-of-run cleanup still runs. When it is null, AddToProgress
        /// skips it and reports success, so the run cannot be stopped this way.
        /// </summary>
        public fSetProgress SetProgress;    //Установить прогресс
        //Типы функций
        public delegate void dlgNetReportInitProgres(int startVaue, int maxValue);
        public delegate void dlgNetReportProgresAddValue(int value);
        /// <summary>
        /// Receives a whole percentage from 0 to 100 and returns whether the report should
        /// continue.
        /// </summary>
        public delegate bool fSetProgress(int ExecutePercent);
        //----------------------------------------------------------------------------------
        //
        //      Добавление значения выполнения в прогрессбар
        //
        //----------------------------------------------------------------------------------
        private bool AddToProgress(int ExecuteCount)
        {
            // Progress is counted only when a callback is attached: with SetProgress null, neither
            // CurrCount nor any percentage changes. It is only called from inside the device loop
            // of ExecuteReport, so AllCount is at least 1 there and the division has a nonzero
            // divisor.
            if (SetProgress != null)
            {
                int perc = 0;
                CurrCount += ExecuteCount;
                // The ratio is computed in double and truncated by the int cast. For example,
                // AllCount 8 and CurrCount 3 give 37.5, which becomes 37. The last step gives
                // exactly 100.
                perc = (int)((double)CurrCount / (double)AllCount * 100);
                // The cap keeps the value at 100 if more steps are added than AllCount counted.
                if (perc > 100) perc = 100;
                // The callback's answer is passed straight back; callers treat false as a request
                // to end the whole run.
                return SetProgress(perc);
            }
            return true;
        }
        //----------------------------------------------------------------------------------
        //
        //      Загрузка списка устройств из схемы сети
        //
        //----------------------------------------------------------------------------------
        public void LoadDeviceList(int ObjectIndex, byte ReportType)
        {
            // Works in two passes over the same selection. The first pass only counts matching
            // devices so that Devices can be sized. The second pass fills the entries. Both passes
            // must apply identical tests, otherwise the second pass writes past the array or
            // leaves default entries with null strings. Devices is replaced outright, so results
            // from an earlier run are dropped. ObjectIndex only chooses which selected-device
            // count is used, and entries are still fetched by position through
            // cGroup.GetSelectedDevice.
            int i = 0;
            int a = 0;
            int v = 0;
            int x = 0;
            int count = 0;
            int SelectedCount = 0;
            //Проверяем количество выбранных устройств
            if (ObjectIndex >= 0)
            {                                   //Выбран конкретный объект
                SelectedCount = cGroup.GetObjectSelectedDeviceCount(ObjectIndex);
            }
            else
            {                                   //Выбраны все объекты
                SelectedCount = cGroup.GetSelectedDeviceCount();
            }
            //Количество устройств = 0
            count = 0;
            //Ищем устройства 
            for (i = 0; i < SelectedCount; i++)
            {
                // Entries whose Result flag is false are neither counted nor listed, so Devices
                // can end up shorter than SelectedCount.
                cGroup.SELECTED_DEVICE device = cGroup.GetSelectedDevice(i);
                //Проверяем существует ли устройство
                if (device.Result)
                {
                    //если устройство не пустое
                    if (cGroup.Network.Objects[device.ObjIdx].Devices[device.DevIdx].ModuleDesc != "__________")
                    {
                        //Получаем индекс устройства
                        for (a = 0; a <= cSetting.DeviceDllList.Length - 1; a++)
                        {
                            // A device with a real module description is considered only when that
                            // description matches the ModuleName of a loaded DLL entry by exact
                            // string comparison. With no match, the device is left out for every
                            // report type.
                            if (cGroup.Network.Objects[device.ObjIdx].Devices[device.DevIdx].ModuleDesc == cSetting.DeviceDllList[a].ModuleName)
                            {
                                // Search counts every device whose module is known. A state report
                                // needs a matching version whose Section[2] has an item with ID
                                // 10000. A structure report needs a matching version whose
                                // Section[3] has at least one item. A version description that
                                // matches nothing leaves the device out.
                                switch (ReportType)
                                {
                                    case NETWORK_SEARCH:
                                        count++;
                                        // The goto leaves all nested loops at once and moves to
                                        // the next selected device, so a device is counted at most
                                        // once even if several DLL entries share one module name.
                                        goto EndLoop;
                                    case NETWORK_STATE_REPORT:
                                        //Ищем индекс версии устройства
                                        for (v = 0; v <= cSetting.DeviceDllList[a].Device.Length - 1; v++)
                                        {
                                            if (cGroup.Network.Objects[device.ObjIdx].Devices[device.DevIdx].VersionDesc == cSetting.DeviceDllList[a].Device[v].Desc)
                                            {
                                                //Ищем данные текущего состояния
                                                for (x = 0; x <= cSetting.DeviceDllList[a].Device[v].Section[2].Item.Length - 1; x++)
                                                {
                                                    // Only whether an item with ID 10000 exists matters
                                                    // here; its position is not kept.
                                                    if (cSetting.DeviceDllList[a].Device[v].Section[2].Item[x].ID == 10000)
                                                    {
                                                        count++;
                                                        goto EndLoop;
                                                    }
                                                }
                                                goto EndLoop;
                                            }
                                        }
                                        goto EndLoop;
                                    case NETWORK_STRUCT_REPORT:
                                        //Ищем индекс версии устройства
                                        for (v = 0; v <= cSetting.DeviceDllList[a].Device.Length - 1; v++)
                                        {
                                            if (cGroup.Network.Objects[device.ObjIdx].Devices[device.DevIdx].VersionDesc == cSetting.DeviceDllList[a].Device[v].Desc)
                                            {
                                                if (cSetting.DeviceDllList[a].Device[v].Section[3].Item.Length > 0)
                                                {
                                                    count++;
                                                }
                                                goto EndLoop;
                                            }
                                        }
                                        goto EndLoop;
                                }
                            }
                        }
                    }
                    else
                    {
                        //если устройство пустое
                        count++;
                    }
                }
                // Shared target of every goto in the counting pass. The empty statement is needed
                // because a label must precede a statement.
                EndLoop:
                    ;
            }
            //Выделяем память
            Devices = new REPORT_DEVICE[count];
            //Сбрасываем счетчик
            count = 0;
            //Ищем устройства - заполняем список
            for (i = 0; i < SelectedCount; i++)
            {
                // Second pass. The selection is queried again and must return the same devices in
                // the same order as the counting pass, because count here indexes the array sized
                // there.
                cGroup.SELECTED_DEVICE device = cGroup.GetSelectedDevice(i);
                //Проверяем существует ли устройство
                if (device.Result)
                {
                    //если устройство не пустое
                    if (cGroup.Network.Objects[device.ObjIdx].Devices[device.DevIdx].ModuleDesc != "__________")
                    {
                        //Получаем индекс устройства
                        for (a = 0; a <= cSetting.DeviceDllList.Length - 1; a++)
                        {
                            if (cGroup.Network.Objects[device.ObjIdx].Devices[device.DevIdx].ModuleDesc == cSetting.DeviceDllList[a].ModuleName)
                            {
                                switch (ReportType)
                                {
                                    case NETWORK_SEARCH:
                                        //заполняем список
                                        Devices[count].RequestDone = false;
                                        Devices[count].ObjectIdx = device.ObjIdx;
                                        Devices[count].DeviceIdx = device.DevIdx;
                                        Devices[count].Caption = cGroup.Network.Objects[device.ObjIdx].Devices[device.DevIdx].Caption;
                                        Devices[count].Address = cGroup.Network.Objects[device.ObjIdx].Devices[device.DevIdx].Address.ToString();
                                        Devices[count].TypeName = "";
                                        Devices[count].SerialNumber = "";
                                        Devices[count].DT = "";
                                        // Every new entry starts with five empty meter strings in
                                        // CE and four empty tariff strings. FillDeviceValues later
                                        // copies state values into exactly these slots, so the
                                        // sizes 5 and 4 must stay in step with it.
                                        Devices[count].CE = new string[5];
                                        for (v = 0; v < Devices[count].CE.Length; v++)
                                        {
                                            Devices[count].CE[v] = "";
                                        }
                                        Devices[count].TariffDesc = new string[4];
                                        for (v = 0; v < Devices[count].TariffDesc.Length; v++)
                                        {
                                            Devices[count].TariffDesc[v] = "";
                                        }
                                        // DataInfo starts as an empty array rather than null.
                                        // SaveNetworkToFile can then write its Length for devices
                                        // the report never reached.
                                        Devices[count].DataInfo = new DATA_INFO[0];
                                        Devices[count].ShowMCDevice = false;
                                        count++;
                                        goto EndLoop;
                                    case NETWORK_STATE_REPORT:
                                        //Ищем индекс версии устройства
                                        for (v = 0; v <= cSetting.DeviceDllList[a].Device.Length - 1; v++)
                                        {
                                            if (cGroup.Network.Objects[device.ObjIdx].Devices[device.DevIdx].VersionDesc == cSetting.DeviceDllList[a].Device[v].Desc)
                                            {
                                                //Ищем данные текущего состояния
                                                for (x = 0; x <= cSetting.DeviceDllList[a].Device[v].Section[2].Item.Length - 1; x++)
                                                {
                                                    if (cSetting.DeviceDllList[a].Device[v].Section[2].Item[x].ID == 10000)
                                                    {
                                                        //заполняем список
                                                        Devices[count].RequestDone = false;
                                                        Devices[count].ObjectIdx = device.ObjIdx;
                                                        Devices[count].DeviceIdx = device.DevIdx;
                                                        Devices[count].Caption = cGroup.Network.Objects[device.ObjIdx].Devices[device.DevIdx].Caption;
                                                        Devices[count].Address = cGroup.Network.Objects[device.ObjIdx].Devices[device.DevIdx].Address.ToString();
                                                        Devices[count].TypeName = "";
                                                        Devices[count].SerialNumber = "";
                                                        Devices[count].DT = "";
                                                        Devices[count].CE = new string[5];
                                                        // The version loop variable v is reused for the
                                                        // string loops here. This is harmless because a goto
                                                        // follows right after and leaves the version loop.
                                                        for (v = 0; v < Devices[count].CE.Length; v++)
                                                        {
                                                            Devices[count].CE[v] = "";
                                                        }
                                                        Devices[count].TariffDesc = new string[4];
                                                        for (v = 0; v < Devices[count].TariffDesc.Length; v++)
                                                        {
                                                            Devices[count].TariffDesc[v] = "";
                                                        }
                                                        Devices[count].DataInfo = new DATA_INFO[0];
                                                        Devices[count].ShowMCDevice = false;
                                                        count++;
                                                        goto EndLoop;
                                                    }
                                                }
                                                goto EndLoop;
                                            }
                                        }
                                        goto EndLoop;
                                    case NETWORK_STRUCT_REPORT:
                                        //Ищем индекс версии устройства
                                        for (v = 0; v <= cSetting.DeviceDllList[a].Device.Length - 1; v++)
                                        {
                                            if (cGroup.Network.Objects[device.ObjIdx].Devices[device.DevIdx].VersionDesc == cSetting.DeviceDllList[a].Device[v].Desc)
                                            {
                                                if (cSetting.DeviceDllList[a].Device[v].Section[3].Item.Length > 0)
                                                {
                                                    //заполняем список
                                                    Devices[count].RequestDone = false;
                                                    Devices[count].ObjectIdx = device.ObjIdx;
                                                    Devices[count].DeviceIdx = device.DevIdx;
                                                    Devices[count].Caption = cGroup.Network.Objects[device.ObjIdx].Devices[device.DevIdx].Caption;
                                                    Devices[count].Address = cGroup.Network.Objects[device.ObjIdx].Devices[device.DevIdx].Address.ToString();
                                                    Devices[count].TypeName = "";
                                                    Devices[count].SerialNumber = "";
                                                    Devices[count].DT = "";
                                                    Devices[count].CE = new string[5];
                                                    for (v = 0; v < Devices[count].CE.Length; v++)
                                                    {
                                                        Devices[count].CE[v] = "";
                                                    }
                                                    Devices[count].TariffDesc = new string[4];
                                                    for (v = 0; v < Devices[count].TariffDesc.Length; v++)
                                                    {
                                                        Devices[count].TariffDesc[v] = "";
                                                    }
                                                    Devices[count].DataInfo = new DATA_INFO[0];
                                                    Devices[count].ShowMCDevice = false;
                                                    count++;
                                                }
                                                goto EndLoop;
                                            }
                                        }
                                        goto EndLoop;
                                }
                            }
                        }
                    }
                    else
                    {
                        //если устройство пустое
                        //заполняем список
                        Devices[count].RequestDone = false;
                        // Devices with the placeholder module description are listed for every
                        // report type without any DLL lookup. Unless a DLL entry carries that same
                        // module name, ExecuteReport finds no module for them and tries the
                        // ConnectSetting candidates.
                        Devices[count].ObjectIdx = device.ObjIdx;
                        Devices[count].DeviceIdx = device.DevIdx;
                        Devices[count].Caption = cGroup.Network.Objects[device.ObjIdx].Devices[device.DevIdx].Caption;
                        Devices[count].Address = cGroup.Network.Objects[device.ObjIdx].Devices[device.DevIdx].Address.ToString();
                        Devices[count].TypeName = "";
                        Devices[count].SerialNumber = "";
                        Devices[count].DT = "";
                        Devices[count].CE = new string[5];
                        for (v = 0; v < Devices[count].CE.Length; v++)
                        {
                            Devices[count].CE[v] = "";
                        }
                        Devices[count].TariffDesc = new string[4];
                        for (v = 0; v < Devices[count].TariffDesc.Length; v++)
                        {
                            Devices[count].TariffDesc[v] = "";
                        }
                        Devices[count].DataInfo = new DATA_INFO[0];
                        Devices[count].ShowMCDevice = false;
                        count++;
                    }
                }
                // Shared target of every goto in the filling pass. It mirrors the label of the
                // counting pass.
                EndLoop:
                    ;
            }
        }
        //----------------------------------------------------------------------------------
        //
        //      Выполнение отчета по сети
        //
        //----------------------------------------------------------------------------------
        public int ExecuteReport(int ObjectIndex, bool[] DeviceType, CONNECT_SETTING[] ConnectSetting, byte ReportType)
        {
            // Returns the Result of the last device processed, not a summary of the run. Earlier
            // failures are shown in the error dialog and recorded on the network device, and
            // per-device success is in Devices[i].RequestDone. The list is only built when Devices
            // is empty, so a caller that changes ObjectIndex or ReportType must clear Devices
            // first. cMain.RequestType doubles as a run flag: it is set nonzero here, and zero
            // means stop.
            int i = 0;
            int a = 0;
            int v = 0;
            int m = 0;
            int d = 0;
            // A value of -1 means no protocol or channel has been chosen yet; the real values are
            // picked per device below.
            int ProtocolID = -1;
            int CommChanID = -1;
            int Result = 0;
            string ResultDesc = "";
            // TempConnectState records whether this method opened a device connection, so that the
            // connection can be closed after the last device or on stop. It is declared outside
            // the loop and keeps its value from one device to the next.
            byte PrevConnectState = 0;
            byte TempConnectState = 0;
            cMain.RESULT R;
            cSetting.SESSION ss = new cSetting.SESSION();
            IntPtr ptr;
            IntPtr ptr1;
            string str = "";
            string str2 = "";
            //Обнуление времени отчета
            ReportDT = DateTime.MinValue;
            //Загрузка списка устройств
            if (Devices.Length == 0)
            {
                // ReportDT stays at DateTime.MinValue while the run lasts and receives the finish
                // time at the end.
                LoadDeviceList(ObjectIndex, ReportType);
            }
            //Инициализация прогресса
            AllCount = Devices.Length;
            // Every device counts as one progress step, whether it is processed, filtered out or
            // skipped.
            CurrCount = 0;
            //Чтение информации об устройствах
            for (i = 0; i < Devices.Length; i++)
            {
                // Results of a previous run are cleared here. The CE and TariffDesc arrays are
                // kept and emptied in place, so they keep the sizes set by LoadDeviceList.
                Devices[i].RequestDone = false;
                Devices[i].TypeName = "";
                Devices[i].SerialNumber = "";
                Devices[i].DT = "";
                for (a = 0; a < Devices[i].CE.Length; a++)
                {
                    Devices[i].CE[a] = "";
                }
                for (a = 0; a < Devices[i].TariffDesc.Length; a++)
                {
                    Devices[i].TariffDesc[a] = "";
                }
                Devices[i].DataInfo = new DATA_INFO[0];
                Devices[i].ShowMCDevice = false;
            }
            //Сбрасываем информацию об активном модуле
            cGroup.ActiveModule.ModuleName = "";
            // With ModuleIdx and VersionIdx at -1, the first device always differs from the active
            // module. This forces ChangeActiveDevice to run for it.
            cGroup.ActiveModule.ModuleIdx = -1;
            cGroup.ActiveModule.VersionIdx = -1;
            cGroup.ActiveModule.ProtocolID = -1;
            cGroup.ActiveModule.CommChanID = -1;
            cGroup.ActiveModule.StorageID = -1;
            //Инициализация представления запроса на доступ к устройству
            cMain.RequestType = 26;
            //Выполнение отчета
            for (i = 0; i < Devices.Length; i++)
            {
                // A request type of zero ends the loop before the next device starts. It is set
                // back to 26 for each device that does start.
                if (cMain.RequestType == 0)
                {
                    break;
                }
                //Инициализация переменных
                Application.DoEvents();
                // Result and ResultDesc are per device. A value left over from the previous device
                // would otherwise lead to the error path.
                Result = 0;
                ResultDesc = "";
                cMain.RequestType = 26;
                // cMain.DeviceDesc is the shared description of the current device. It is copied
                // from the network scheme before any module, protocol or channel is switched.
                cMain.DeviceDesc.UniqueKey = cGroup.Network.Objects[Devices[i].ObjectIdx].Devices[Devices[i].DeviceIdx].UniqueKey;
                cMain.DeviceDesc.ObjectName = cGroup.Network.Objects[Devices[i].ObjectIdx].Caption;
                cMain.DeviceDesc.DeviceName = cGroup.Network.Objects[Devices[i].ObjectIdx].Devices[Devices[i].DeviceIdx].Caption;
                cMain.DeviceDesc.sObjAddress = cGroup.Network.Objects[Devices[i].ObjectIdx].Address;
                cMain.DeviceDesc.dObjAddress = cGroup.Network.Objects[Devices[i].ObjectIdx].Address;
                // The source address is the object's computer address and the destination is the
                // device's own address. Both network addresses are set to the object address.
                cMain.DeviceDesc.sAddress = cGroup.Network.Objects[Devices[i].ObjectIdx].ComputerAddress;
                cMain.DeviceDesc.dAddress = cGroup.Network.Objects[Devices[i].ObjectIdx].Devices[Devices[i].DeviceIdx].Address;
                cMain.DeviceDesc.Identifier = cGroup.Network.Objects[Devices[i].ObjectIdx].Devices[Devices[i].DeviceIdx].Identifier;
                cMain.DeviceDesc.SerialNumber = cGroup.Network.Objects[Devices[i].ObjectIdx].Devices[Devices[i].DeviceIdx].SerialNumber;
                cMain.DeviceDesc.VersionDesc = cGroup.Network.Objects[Devices[i].ObjectIdx].Devices[Devices[i].DeviceIdx].VersionDesc;
                cMain.DeviceDesc.SessionState = cGroup.Network.Objects[Devices[i].ObjectIdx].Devices[Devices[i].DeviceIdx].SessionState;
                cMain.DeviceDesc.State = cGroup.Network.Objects[Devices[i].ObjectIdx].Devices[Devices[i].DeviceIdx].ExchangeState;
                cMain.DeviceDesc.ErrorDescription = cGroup.Network.Objects[Devices[i].ObjectIdx].Devices[Devices[i].DeviceIdx].ErrorDescription;
                ss.sNetAddress = cMain.DeviceDesc.sObjAddress;
                ss.sAddress = cMain.DeviceDesc.sAddress;
                ss.dNetAddress = cMain.DeviceDesc.dObjAddress;
                ss.dAddress = cMain.DeviceDesc.dAddress;
                // The three string fields of the session are passed as BSTRs allocated with
                // Marshal.StringToBSTR. The matching FreeBSTR calls sit at the end of the request
                // block below.
                ss.Identifier = Marshal.StringToBSTR(cMain.DeviceDesc.Identifier);
                ss.UserType = cMain.User.Type;
                ss.UserName = Marshal.StringToBSTR(cGroup.Network.Objects[Devices[i].ObjectIdx].Devices[Devices[i].DeviceIdx].UserName);
                ss.UserPass = Marshal.StringToBSTR(cGroup.Network.Objects[Devices[i].ObjectIdx].Devices[Devices[i].DeviceIdx].UserPass);
                ss.TimeOut = cGroup.Network.Objects[Devices[i].ObjectIdx].Devices[Devices[i].DeviceIdx].SessionTimeOut;
                //Ищем модуль и версию устройства по описанию
                int ModuleIdx = -1;
                int VersionIdx = -1;
                // The module is looked up by exact module name, and the version within that module
                // by description. The search stops at the first module with that name, so
                // VersionIdx stays -1 when that module lacks the version.
                for (a = 0; a < cSetting.DeviceDllList.Length; a++)
                {
                    if (cSetting.DeviceDllList[a].ModuleName == cGroup.Network.Objects[Devices[i].ObjectIdx].Devices[Devices[i].DeviceIdx].ModuleDesc)
                    {
                        ModuleIdx = a;
                        for (v = 0; v < cSetting.DeviceDllList[a].Device.Length; v++)
                        {
                            if (cSetting.DeviceDllList[a].Device[v].Desc == cGroup.Network.Objects[Devices[i].ObjectIdx].Devices[Devices[i].DeviceIdx].VersionDesc)
                            {
                                VersionIdx = v;
                                break;
                            }
                        }
                        break;
                    }
                    // Application.DoEvents processes pending window messages so the form stays
                    // responsive, and a stop can be requested during the long loop.
                    Application.DoEvents();
                }
                //Если устройство существует
                if ((ModuleIdx >= 0) && (ModuleIdx < cSetting.DeviceDllList.Length))
                {
                    //Если версия устройства существует
                    if (((VersionIdx >= 0) && (VersionIdx < cSetting.DeviceDllList[ModuleIdx].Device.Length)) || (ReportType == NETWORK_SEARCH))
                    {
                        //Задаем название устройства для модуля dll
                        if ((VersionIdx >= 0) && (VersionIdx < cSetting.DeviceDllList[ModuleIdx].Device.Length))
                        {
                            // A missing version is accepted only for a search report. In that case
                            // VersionIdx -1 is passed on to ActiveModule, and the type name stays
                            // empty until the search request below fills it.
                            if (ReportType == NETWORK_SEARCH)
                            {
                                Devices[i].TypeName = cSetting.DeviceDllList[ModuleIdx].Device[VersionIdx].Caption;
                            }
                        }
                        //Изменяем модуль
                        if ((cGroup.ActiveModule.ModuleIdx != ModuleIdx) || (cGroup.ActiveModule.VersionIdx != VersionIdx))
                        {
                            // Runs only when module or version differ from the active ones, so
                            // consecutive devices of the same kind skip the switch.
                            // ChangeActiveDevice receives the new and the previously active module
                            // index. A failure clears the device parameters and ends this device
                            // with code -10000, which sends it to the error dialog below.
                            if (cMain.ChangeActiveDevice(ModuleIdx, cGroup.ActiveModule.ModuleIdx))
                            {
                                cGroup.ActiveModule.VersionIdx = VersionIdx;
                                cGroup.ActiveModule.ObjectIndex = Devices[i].ObjectIdx;
                                cGroup.ActiveModule.DeviceIndex = Devices[i].DeviceIdx;
                            }
                            else
                            {
                                cMain.ClearDeviceParameters();
                                Result = -10000;
                                ResultDesc = cConst.DEVICE_DLL_LOAD_ERR_CAP;
                            }
                        }
                    }
                    else
                    {
                        Result = -10000;
                        ResultDesc = cConst.DEVICE_DLL_LOAD_ERR_CAP;
                    }
                    if ((Result == 0) && (cMain.RequestType != 0))
                    {
                        // Channel precedence, traced: the module default is taken first, a
                        // non-negative object CommChanID overrides it, and a non-negative device
                        // CommChanID overrides both. For example, module 2, object 5 and device -1
                        // give 5. The protocol comes from the module unless the device sets one of
                        // 0 or more.
                        ProtocolID = cGroup.ActiveModule.ProtocolID;
                        CommChanID = cGroup.ActiveModule.CommChanID;
                        if (cGroup.Network.Objects[Devices[i].ObjectIdx].Devices[Devices[i].DeviceIdx].ProtocolID >= 0)
                        {
                            ProtocolID = cGroup.Network.Objects[Devices[i].ObjectIdx].Devices[Devices[i].DeviceIdx].ProtocolID;
                        }
                        if (cGroup.Network.Objects[Devices[i].ObjectIdx].CommChanID >= 0)
                        {
                            CommChanID = cGroup.Network.Objects[Devices[i].ObjectIdx].CommChanID;
                        }
                        if (cGroup.Network.Objects[Devices[i].ObjectIdx].Devices[Devices[i].DeviceIdx].CommChanID >= 0)
                        {
                            CommChanID = cGroup.Network.Objects[Devices[i].ObjectIdx].Devices[Devices[i].DeviceIdx].CommChanID;
                        }
                        Application.DoEvents();
                        //Изменяем протокол связи
                        R = cMain.ChangeActiveProtocol(ProtocolID, cGroup.ActiveModule.ProtocolID);
                        // On failure the active protocol is set to -1, so the next device passes
                        // -1 as the previous protocol. The channel is changed only after the
                        // protocol change succeeded.
                        if (R.Code == 0)
                        {
                            cGroup.ActiveModule.ProtocolID = ProtocolID;
                        }
                        else
                        {
                            cGroup.ActiveModule.ProtocolID = -1;
                        }
                        if (R.Code == 0)
                        {
                            //Изменяем канал связи
                            R = cMain.ChangeActiveCommChan(CommChanID, cGroup.ActiveModule.CommChanID);
                            if (R.Code == 0)
                            {
                                cGroup.ActiveModule.CommChanID = CommChanID;
                            }
                            else
                            {
                                cGroup.ActiveModule.CommChanID = -1;
                            }
                            // From here on, Result carries the outcome of the channel change
                            // together with its description.
                            Result = R.Code;
                            ResultDesc = R.Description;
                            //Задаем каналы связи в dll устройства
                            if ((Result == 0) && (!cGroup.ActiveModule.SettingSet))
                            {
                                // The protocol and channel are handed to the device DLL only while
                                // ActiveModule.SettingSet is false. That flag is not cleared in
                                // this method, so its value depends on the code that switches
                                // modules.
                                Result = cSetting.SetProtocolAndCommChan(cGroup.ActiveModule.ProtocolID, cGroup.ActiveModule.CommChanID, false);
                                if (Result == 0)
                                {
                                    cGroup.ActiveModule.SettingSet = true;
                                }
                                else
                                {
                                    ResultDesc = cSetting.GetError(Result);
                                }
                            }
                            Application.DoEvents();
                            //Устанавливаем соединение
                            if (Result == 0)
                            {
                                //Проверяем состояние соединения с устройством
                                PrevConnectState = cSetting.CheckConnection(4);
                                // A CheckConnection(4) result of 1 is taken as an existing link,
                                // and SetConnection is called only for any other value. Result
                                // stays 0 when the link already exists.
                                if (PrevConnectState != 1)
                                {    //Соединения нет?
                                    Result = cSetting.SetConnection(0, 4, false, false, cMain.ParentControl.Handle);
                                }
                                if (Result == 0)
                                {
                                    // CommConnectToDevice(1, …) opens the session to the device
                                    // with the BSTR session data. On success, TempConnectState is
                                    // set so that CommConnectToDevice(0, …) is issued later.
                                    Result = cSetting.CommConnectToDevice(1, ss, cMain.ParentControl.Handle);
                                    if (Result == 0)
                                    {
                                        TempConnectState = 1;
                                    }
                                    else
                                    {
                                        ResultDesc = cSetting.GetError(Result);
                                        TempConnectState = 0;
                                    }
                                }
                                else
                                {
                                    ResultDesc = cSetting.GetError(Result);
                                }
                            }
                            Application.DoEvents();
                        }
                        else
                        {
                            //Ошибка выбора канал или протокола
                            Result = R.Code;
                            ResultDesc = R.Description;
                        }
                    }
                }
                else
                {
                    //Перебор каналов связи
                    if (ConnectSetting != null)
                    {
                        // Reached when no DLL module matches the device. Each CONNECT_SETTING pair
                        // is tried in order, and the first pair that identifies the device wins.
                        // The loop condition reads RequestDone, which is set only when a returned
                        // description matches a known version.
                        for (d = 0; (Devices[i].RequestDone == false) && (d < ConnectSetting.Length); d++)
                        {
                            Application.DoEvents();
                            //Изменяем протокол связи
                            R = cMain.ChangeActiveProtocol(ConnectSetting[d].ProtocolID, cGroup.ActiveModule.ProtocolID);
                            if (R.Code == 0)
                            {
                                cGroup.ActiveModule.ProtocolID = ConnectSetting[d].ProtocolID;
                            }
                            else
                            {
                                // A failed protocol change leaves -1 as the active protocol, so
                                // the next candidate passes -1 as the previous one.
                                cGroup.ActiveModule.ProtocolID = -1;
                            }
                            if (R.Code == 0)
                            {
                                //Изменяем канал связи
                                R = cMain.ChangeActiveCommChan(ConnectSetting[d].CommChanID, cGroup.ActiveModule.CommChanID);
                                if (R.Code == 0)
                                {
                                    cGroup.ActiveModule.CommChanID = ConnectSetting[d].CommChanID;
                                }
                                else
                                {
                                    cGroup.ActiveModule.CommChanID = -1;
                                }
                                Result = R.Code;
                                ResultDesc = R.Description;
                                //Устанавливаем dll в драйвер связи
                                if (Result == 0)
                                {
                                    // The channel DLL path is found from the type description of
                                    // the now active channel in cGroup.Network.CommChan. It is
                                    // passed to the protocol as a BSTR that is freed right after
                                    // the call.
                                    string DeviceDllPath = cMain.GetDllPathByName(4, cGroup.GetTypeDesctiptionByID(cGroup.Network.CommChan, cGroup.ActiveModule.CommChanID));
                                    ptr = Marshal.StringToBSTR(DeviceDllPath);
                                    Result = cSetting.ProtocolSetCommunications(ptr);
                                    Marshal.FreeBSTR(ptr);
                                }
                                else
                                {
                                    ResultDesc = cSetting.GetError(Result);
                                }
                                Application.DoEvents();
                                //Устанавливаем соединение
                                if (Result == 0)
                                {
                                    //Проверяем состояние соединения с устройством
                                    PrevConnectState = cSetting.CheckConnection(4);
                                    if (PrevConnectState != 1)
                                    {    //Соединения нет?
                                        Result = cSetting.SetConnection(0, 4, false, false, cMain.ParentControl.Handle);
                                    }
                                    if (Result == 0)
                                    {
                                        Result = cSetting.CommConnectToDevice(1, ss, cMain.ParentControl.Handle);
                                        if (Result == 0)
                                        {
                                            TempConnectState = 1;
                                        }
                                        else
                                        {
                                            ResultDesc = cSetting.GetError(Result);
                                            TempConnectState = 0;
                                        }
                                    }
                                    else
                                    {
                                        ResultDesc = cSetting.GetError(Result);
                                    }
                                }
                            }
                            else
                            {
                                //Ошибка выбора канал или протокола
                                Result = R.Code;
                                ResultDesc = R.Description;
                            }
                            //Устанавливаем модули связи в dll устройства
                            //В случае возникновения ошибки - ищем наличие в сети
                            //нового устройства с другим типом
                            if (Result == 0)
                            {
                                Application.DoEvents();
                                // The BSTR built from cConst.MAX_STRING serves as the output
                                // buffer for ProtocolDeviceDetermination. The reply is read back
                                // from the same pointer with PtrToStringUni, and the buffer is
                                // freed after the success or failure branch.
                                str2 = cConst.MAX_STRING;
                                ptr = Marshal.StringToBSTR(str2);
                                Result = cSetting.ProtocolDeviceDetermination(ss, ptr);
                                Application.DoEvents();
                                if (Result == 0)
                                {
                                    str = Marshal.PtrToStringUni(ptr);
                                    for (a = 0; a < cSetting.DeviceDllList.Length; a++)
                                    {
                                        for (v = 0; v < cSetting.DeviceDllList[a].Device.Length; v++)
                                        {
                                            // The reply is compared with the version descriptions
                                            // of every module, and the first exact match decides
                                            // both module and version.
                                            if (str == cSetting.DeviceDllList[a].Device[v].Desc)
                                            {
                                                //Запоминаем модуль и версию
                                                ModuleIdx = a;
                                                VersionIdx = v;
                                                // The identified device is written back into
                                                // cGroup.Network, so the scheme keeps the new
                                                // module, version and caption and the protocol and
                                                // channel pair that worked. The caption is the
                                                // module's DevCaption plus the address; for example,
                                                // address 12 gives the suffix " (#12)".
                                                Devices[i].Caption = cSetting.DeviceDllList[ModuleIdx].DevCaption + " (#" + cGroup.Network.Objects[Devices[i].ObjectIdx].Devices[Devices[i].DeviceIdx].Address.ToString() + ")";
                                                cGroup.Network.Objects[Devices[i].ObjectIdx].Devices[Devices[i].DeviceIdx].Caption = Devices[i].Caption;
                                                cGroup.Network.Objects[Devices[i].ObjectIdx].Devices[Devices[i].DeviceIdx].ModuleDesc = cSetting.DeviceDllList[a].ModuleName;
                                                cGroup.Network.Objects[Devices[i].ObjectIdx].Devices[Devices[i].DeviceIdx].VersionDesc = cSetting.DeviceDllList[a].Device[v].Desc;
                                                cGroup.Network.Objects[Devices[i].ObjectIdx].Devices[Devices[i].DeviceIdx].ProtocolID = ConnectSetting[d].ProtocolID;
                                                cGroup.Network.Objects[Devices[i].ObjectIdx].Devices[Devices[i].DeviceIdx].CommChanID = ConnectSetting[d].CommChanID;
                                                if (ReportType == NETWORK_SEARCH)
                                                {
                                                    Devices[i].TypeName = cSetting.DeviceDllList[ModuleIdx].Device[VersionIdx].Caption;
                                                }
                                                // RequestDone marks the match and ends both search
                                                // loops and the candidate loop. A later DLL load
                                                // failure resets it to false through the Result
                                                // check after the loop, so no further candidates are
                                                // tried for this device.
                                                Devices[i].RequestDone = true;
                                                break;
                                            }
                                            Application.DoEvents();
                                        }
                                        if (Devices[i].RequestDone == true)
                                        {
                                            break;
                                        }
                                    }
                                    //Если определение прошло успешно
                                    if (Devices[i].RequestDone == true)
                                    {
                                        //Загружаем ресурсы
                                        if (cSetting.LoadModuleLanguage(2, cSetting.DeviceDllList[ModuleIdx].ModuleName) == true)
                                        {
                                            // The device DLL is loaded from its ModulePath only
                                            // after its language resources load. Either failure
                                            // unloads the device DLL, clears the active module and
                                            // ends the device with -10000.
                                            ptr1 = Marshal.StringToBSTR(cSetting.DeviceDllList[ModuleIdx].ModulePath);
                                            Result = cSetting.LoadDll(2, 0, ptr1);
                                            Marshal.FreeBSTR(ptr1);
                                            if (Result == 0)
                                            {
                                                //Важно! Задаем устройство в текущем состоянии
                                                cGroup.ActiveModule.ModuleName = cSetting.DeviceDllList[ModuleIdx].ModuleName;
                                                // The active module is set here without calling
                                                // ChangeActiveDevice. A following device with the
                                                // same module and version therefore needs no switch.
                                                cGroup.ActiveModule.ModuleIdx = ModuleIdx;
                                                cGroup.ActiveModule.VersionIdx = VersionIdx;
                                                Result = cSetting.SetProtocolAndCommChan(cGroup.ActiveModule.ProtocolID, cGroup.ActiveModule.CommChanID, false);
                                                if (Result == 0)
                                                {
                                                    cGroup.ActiveModule.SettingSet = true;
                                                }
                                                else
                                                {
                                                    ResultDesc = cSetting.GetError(Result);
                                                    cMain.FreeDeviceDll();
                                                }
                                            }
                                            else
                                            {
                                                //Если dll ресурс не загружен - выгружаем устройсво из памяти
                                                cMain.FreeDeviceDll();
                                                cGroup.ActiveModule.ModuleName = "";
                                                cGroup.ActiveModule.ModuleIdx = -1;
                                                cGroup.ActiveModule.VersionIdx = -1;
                                                //Задаем ошибку соединения
                                                Result = -10000;
                                                ResultDesc = cConst.DEVICE_DLL_LOAD_ERR_CAP;
                                            }
                                        }
                                        else
                                        {
                                            //Если ресурс не загружен - выгружаем устройсво из памяти
                                            cMain.FreeDeviceDll();
                                            cGroup.ActiveModule.ModuleName = "";
                                            cGroup.ActiveModule.ModuleIdx = -1;
                                            cGroup.ActiveModule.VersionIdx = -1;
                                            //Задаем ошибку соединения
                                            Result = -10000;
                                            ResultDesc = cConst.DEVICE_DLL_LOAD_ERR_CAP;
                                        }
                                    }
                                    Application.DoEvents();
                                }
                                else
                                {
                                    ResultDesc = cSetting.GetError(Result);
                                }
                                Marshal.FreeBSTR(ptr);
                            }
                            //Если все шаги выполнены успешно - прерываем перебор
                        }
                        //Если все циклы определения прошли невыполнены - пропускаем прибор
                        if (Result != 0)
                        {
                            // Any failure left in Result overrides a successful match. The device
                            // is then skipped without an error dialog and only counts as a
                            // progress step.
                            Devices[i].RequestDone = false;
                        }
                        if (Devices[i].RequestDone == false)
                        {
                            //Выполняем обновление прогресса
                            if (!AddToProgress(1))
                            {
                                break;
                            }
                            continue;
                        }
                        //Пропуск устройства - переход к следующему
                    }
                    else
                    {
                        //Выполняем обновление прогресса
                        if (!AddToProgress(1))
                        {
                            // Without candidate settings, a device with an unknown module is
                            // skipped silently apart from its progress step. A false from the
                            // progress callback ends the whole run.
                            break;
                        }
                        continue;
                    }
                }
                //Проверяем фильтры типов отчетов
                if (DeviceType != null)
                {
                    // DeviceType is indexed by module position in cSetting.DeviceDllList. A device
                    // whose module index is outside the array, or whose flag is false, is skipped
                    // as one progress step. A null DeviceType disables this filter.
                    if ((ModuleIdx >= 0) && (ModuleIdx < DeviceType.Length))
                    {
                        if (DeviceType[ModuleIdx])
                        {
                            //Тип устройства задействован в отчете
                        }
                        else
                        {
                            Devices[i].RequestDone = false;
                            //Выполняем обновление прогресса
                            if (!AddToProgress(1))
                            {
                                break;
                            }
                            continue;
                        }
                    }
                    else
                    {
                        Devices[i].RequestDone = false;
                        //Выполняем обновление прогресса
                        if (!AddToProgress(1))
                        {
                            break;
                        }
                        continue;
                    }
                }
                Application.DoEvents();
                //Выполним запросы
                if ((Result == 0) && (cMain.RequestType != 0))
                {
                    string[] StrArr;
                    // ExchangeMode is forced to 1 for the requests and restored afterwards, so
                    // SaveNetworkToFile later sees the caller's mode.
                    byte exch_mode = cGroup.ExchangeMode;
                    cGroup.ExchangeMode = 1;
                    switch (ReportType)
                    {
                        case NETWORK_SEARCH:
                            //Читаем номер устройства..............................
                            cMain.DeviceDesc.VersionDesc = cGroup.Network.Objects[Devices[i].ObjectIdx].Devices[Devices[i].DeviceIdx].VersionDesc;
                            // The fifth argument is false here, whereas the other report types
                            // pass whether this is the last device in the list.
                            Result = cMain.ExecuteDeviceRequest(1, ss, Devices[i].ObjectIdx, Devices[i].DeviceIdx, false, true);
                            Application.DoEvents();
                            //Если устройство определить не удалось - установим текущее как активное
                            if (Result == 0)
                            {
                                //Ищем устройство
                                if (cGroup.ActiveModule.VersionIdx < 0)
                                {
                                    // When the active version is still unknown after the request,
                                    // the version is looked up again from the network device's
                                    // VersionDesc. If nothing matches, the type column shows a
                                    // dash string.
                                    VersionIdx = -1;
                                    for (a = 0; a < cSetting.DeviceDllList.Length; a++)
                                    {
                                        if (cSetting.DeviceDllList[a].ModuleName == cGroup.Network.Objects[Devices[i].ObjectIdx].Devices[Devices[i].DeviceIdx].ModuleDesc)
                                        {
                                            ModuleIdx = a;
                                            for (v = 0; v < cSetting.DeviceDllList[a].Device.Length; v++)
                                            {
                                                if (cSetting.DeviceDllList[a].Device[v].Desc == cGroup.Network.Objects[Devices[i].ObjectIdx].Devices[Devices[i].DeviceIdx].VersionDesc)
                                                {
                                                    VersionIdx = v;
                                                    break;
                                                }
                                            }
                                            break;
                                        }
                                        Application.DoEvents();
                                    }
                                    //Устанавливаем версию
                                    cGroup.ActiveModule.VersionIdx = VersionIdx;

                                    if (cGroup.ActiveModule.VersionIdx >= 0)
                                    {
                                        Devices[i].TypeName = cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].Device[cGroup.ActiveModule.VersionIdx].Caption;
                                    }
                                    else
                                    {
                                        Devices[i].TypeName = "---------------";
                                    }
                                }
                            }
                            else
                            {
                                // A failed search request only clears RequestDone. The error
                                // dialog is in the else branch of the request block, so it is not
                                // shown for this device.
                                Devices[i].RequestDone = false;
                            }
                            break;
                        case NETWORK_STATE_REPORT:
                            //Открываем сессию
                            cGroup.SetSessionState(Devices[i].ObjectIdx, Devices[i].DeviceIdx, 1);
                            Application.DoEvents();
                            // The session is opened through cGroup.SetSessionState before the
                            // state request and closed after it, even when the request fails.
                            // DeviceDesc then receives the session state the network device holds
                            // after opening.
                            if ((Result == 0) && (cMain.RequestType != 0))
                            {
                                //Получаем информацию о текущем состоянии
                                cMain.DeviceDesc.SessionState = cGroup.Network.Objects[Devices[i].ObjectIdx].Devices[Devices[i].DeviceIdx].SessionState;
                                R = FillCurrentStateStruct();
                                Result = R.Code;
                                ResultDesc = R.Description;
                                // The state request works through a file keyed by the device's
                                // UniqueKey. The prepared state is saved, request 16 runs, and the
                                // state is loaded back from the same file before FillDeviceValues
                                // reads it.
                                if (Result == 0)
                                {
                                    //Читаем текущее состояние   
                                    cMain.SaveStateToFile(0, cMain.DeviceDesc.UniqueKey);
                                    Result = cMain.ExecuteDeviceRequest(16, ss, Devices[i].ObjectIdx, Devices[i].DeviceIdx, i == Devices.Length - 1, true);
                                }
                                if (Result == 0)
                                {
                                    //Загружаем текущее состояние
                                    cMain.LoadStateFromFile(0, cMain.DeviceDesc.UniqueKey);
                                    //Заполняем свойства устройства в список
                                    FillDeviceValues(i);
                                }
                                Application.DoEvents();
                            }
                            //Закрываем соединение
                            cGroup.SetSessionState(Devices[i].ObjectIdx, Devices[i].DeviceIdx, 0);
                            Application.DoEvents();
                            break;
                        case NETWORK_STRUCT_REPORT:
                            //Читаем номер устройства..............................
                            cMain.DeviceDesc.VersionDesc = cGroup.Network.Objects[Devices[i].ObjectIdx].Devices[Devices[i].DeviceIdx].VersionDesc;
                            // Structure reports run request 1 and then request 2, each only if the
                            // previous one succeeded and no stop was requested.
                            Result = cMain.ExecuteDeviceRequest(1, ss, Devices[i].ObjectIdx, Devices[i].DeviceIdx, i == Devices.Length - 1, true);
                            Application.DoEvents();
                            //Если устройство определено - читаем маркер (нужно для УСПД)
                            if ((Result == 0) && (cMain.RequestType != 0))
                            {
                                Result = cMain.ExecuteDeviceRequest(2, ss, Devices[i].ObjectIdx, Devices[i].DeviceIdx, i == Devices.Length - 1, true);
                            }
                            Application.DoEvents();
                            //Читаем серийные номера всех УО............................
                            StrArr = new string[0];
                            // StrArr stays empty unless the device has one of the two version
                            // descriptions below. An empty StrArr leaves the DeviceSerial
                            // placeholders untouched later.
                            if ((Result == 0) && (cMain.RequestType != 0))
                            {
                                cMain.DeviceDesc.SessionState = cGroup.Network.Objects[Devices[i].ObjectIdx].Devices[Devices[i].DeviceIdx].SessionState;
                                if ((cGroup.Network.Objects[Devices[i].ObjectIdx].Devices[Devices[i].DeviceIdx].VersionDesc == "1_2.50.06") ||
                                    (cGroup.Network.Objects[Devices[i].ObjectIdx].Devices[Devices[i].DeviceIdx].VersionDesc == "5_2.51.0"))
                                {
                                    //Получение информации о текущем состоянии
                                    cMain.StateStructInit();
                                    // State structure 1 is loaded for the active module and
                                    // version, and every parameter of group 0 is checked. Request
                                    // 16 then runs, and the first value of each parameter is kept
                                    // in StrArr at the same position.
                                    Result = cMain.LoadStateStruct(cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].Device[cGroup.ActiveModule.VersionIdx].ID, 1);
                                    if (Result == 0)
                                    {
                                        cMain.ResetStateStruct(0);
                                        //Читаем серийные номера УО
                                        if (cMain.State.Group.Length > 0)
                                        {
                                            StrArr = new string[cMain.State.Group[0].Parameter.Length];
                                            for (a = 0; a < StrArr.Length; a++)
                                            {
                                                StrArr[a] = "";
                                                cMain.State.Group[0].Parameter[a].Checked = true;
                                            }
                                        }
                                        cMain.SaveStateToFile(0, cMain.DeviceDesc.UniqueKey);
                                        Result = cMain.ExecuteDeviceRequest(16, ss, Devices[i].ObjectIdx, Devices[i].DeviceIdx, i == Devices.Length - 1, true);
                                        if (Result == 0)
                                        {
                                            cMain.LoadStateFromFile(0, cMain.DeviceDesc.UniqueKey);
                                            for (a = 0; a < StrArr.Length; a++)
                                            {
                                                StrArr[a] = cMain.State.Group[0].Parameter[a].Value[0].Value;
                                            }
                                        }
                                        cMain.StateStructInit();
                                    }
                                }
                            }
                            //Читаем информацию о каналах ТИ............................
                            if ((Result == 0) && (cMain.RequestType != 0))
                            {
                                //Читаем список групп тересующих данных
                                cMain.DeviceDesc.SessionState = cGroup.Network.Objects[Devices[i].ObjectIdx].Devices[Devices[i].DeviceIdx].SessionState;
                                // Two passes again. The first pass counts Section[3] items with
                                // ItemType 1 and Visible set whose data structure loads with no AP
                                // entries. The second pass fills DataInfo in the same order, so
                                // LoadDataStruct must give the same outcome both times for m to
                                // match.
                                m = 0;
                                for (a = 0; a < cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].Device[cGroup.ActiveModule.VersionIdx].Section[3].Item.Length; a++)
                                {
                                    if (cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].Device[cGroup.ActiveModule.VersionIdx].Section[3].Item[a].ItemType == 1)
                                    {
                                        if (cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].Device[cGroup.ActiveModule.VersionIdx].Section[3].Item[a].Visible == true)
                                        {
                                            Result = cMain.LoadDataStruct(cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].Device[cGroup.ActiveModule.VersionIdx].ID, cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].Device[cGroup.ActiveModule.VersionIdx].Section[3].Item[a].ID);
                                            if ((Result == 0) && (cMain.Data.AP.Length == 0))
                                            {
                                                m++;
                                            }
                                        }
                                    }
                                }
                                cMain.DataStructInit();
                                Devices[i].ShowMCDevice = false;
                                // DataInfo is resized for this device, so items from an earlier
                                // run are dropped; ShowMCDevice starts false and can only turn
                                // true below.
                                Devices[i].DataInfo = new DATA_INFO[m];
                                m = 0;
                                //Читаем данные
                                for (a = 0; a < cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].Device[cGroup.ActiveModule.VersionIdx].Section[3].Item.Length; a++)
                                {
                                    if (cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].Device[cGroup.ActiveModule.VersionIdx].Section[3].Item[a].ItemType == 1)
                                    {
                                        if (cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].Device[cGroup.ActiveModule.VersionIdx].Section[3].Item[a].Visible == true)
                                        {
                                            Result = cMain.LoadDataStruct(cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].Device[cGroup.ActiveModule.VersionIdx].ID, cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].Device[cGroup.ActiveModule.VersionIdx].Section[3].Item[a].ID);
                                            if ((Result == 0) && (cMain.Data.AP.Length == 0))
                                            {
                                                if (Devices[i].ShowMCDevice == false)
                                                {
                                                    // ShowMCDevice becomes true once any counted item
                                                    // has USPD_MIN_MC_COUNT or more entries, that is 256
                                                    // or more MC records. It is not reset for this
                                                    // device afterwards.
                                                    Devices[i].ShowMCDevice = (cMain.Data.MC.Length >= USPD_MIN_MC_COUNT);
                                                }
                                                Devices[i].DataInfo[m].ID = cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].Device[cGroup.ActiveModule.VersionIdx].Section[3].Item[a].ID;
                                                Devices[i].DataInfo[m].Caption = cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].Device[cGroup.ActiveModule.VersionIdx].Section[3].Item[a].Caption;
                                                Devices[i].DataInfo[m].ValType = cMain.Data.ValType;
                                                Devices[i].DataInfo[m].PeriodType = cMain.Data.PeriodType;
                                                Devices[i].DataInfo[m].PeriodCount = cMain.Data.PeriodCount;
                                                Devices[i].DataInfo[m].MC = new MC_INFO[cMain.Data.MC.Length];
                                                Devices[i].DataInfo[m].Tariff = new TARIFF_INFO[cMain.Data.Tariff.Length];
                                                // Selection rule, traced: for the first item the
                                                // test is always true. A later item with fewer than
                                                // 256 MC entries, or with a count different from
                                                // item 0, is checked and read. A later item with 256
                                                // or more entries and the same count as item 0 is
                                                // left unchecked and copies item 0's details. For
                                                // example, item 0 with 300 and item 1 with 300 make
                                                // item 1 copy.
                                                for (d = 0; d < Devices[i].DataInfo[m].MC.Length; d++)
                                                {
                                                    //Первое устройство или все устройства
                                                    if ((m == 0 && Devices[i].DataInfo[m].MC.Length >= USPD_MIN_MC_COUNT) ||
                                                        (Devices[i].DataInfo[m].MC.Length < USPD_MIN_MC_COUNT ||
                                                        Devices[i].DataInfo[m].MC.Length != Devices[i].DataInfo[0].MC.Length))
                                                    {
                                                        // The Checked flags are set in the shared
                                                        // cMain.Data, which is saved to the file before
                                                        // request 20, so the flags travel with that data.
                                                        cMain.Data.MC[d].Checked = true;
                                                    }
                                                    else
                                                    {
                                                        cMain.Data.MC[d].Checked = false;
                                                    }
                                                    Devices[i].DataInfo[m].MC[d].Caption = cSetting.GetCaption(2, 0, cMain.Data.MC[d].CaptionID);
                                                    Devices[i].DataInfo[m].MC[d].ID = cMain.Data.MC[d].ID;
                                                    Devices[i].DataInfo[m].MC[d].PQGroup = cMain.Data.MCInfo[d].PQGroup;
                                                    Devices[i].DataInfo[m].MC[d].PQType = cMain.Data.MCInfo[d].PQType;
                                                    Devices[i].DataInfo[m].MC[d].PQMSU = cMain.Data.MCInfo[d].PQMSU;
                                                    Devices[i].DataInfo[m].MC[d].DeviceID = (int)cMain.Data.MCDevice[d].ID;
                                                    Devices[i].DataInfo[m].MC[d].DeviceNetAddress = cMain.Data.MCDevice[d].NetAddress;
                                                    Devices[i].DataInfo[m].MC[d].DeviceAddress = cMain.Data.MCDevice[d].Address;
                                                    Devices[i].DataInfo[m].MC[d].DeviceIdentifier = cMain.Data.MCDevice[d].Identifier;
                                                    // The serial starts as a dash placeholder and is
                                                    // replaced only for the two version descriptions
                                                    // that read serials into StrArr.
                                                    Devices[i].DataInfo[m].MC[d].DeviceSerial = "----------";
                                                }
                                                for (d = 0; d < cMain.Data.Tariff.Length; d++)
                                                {
                                                    // All tariffs are checked. Tariff captions come from
                                                    // the caption table through cSetting.GetCaption,
                                                    // like the MC captions.
                                                    cMain.Data.Tariff[d].Checked = true;
                                                    Devices[i].DataInfo[m].Tariff[d].Caption = cSetting.GetCaption(2, 0, cMain.Data.Tariff[d].CaptionID);
                                                    Devices[i].DataInfo[m].Tariff[d].ID = cMain.Data.Tariff[d].ID;
                                                }
                                                Application.DoEvents();
                                                //Читаем счетчики и аналоговые
                                                if ((Result == 0) && (cMain.RequestType != 0))
                                                {
                                                    // The data exchange mirrors the state case. The
                                                    // prepared data is saved to the UniqueKey file,
                                                    // request 20 runs, and the reply is loaded back from
                                                    // the file before the values are copied.
                                                    cMain.SaveDataToFile(0, cMain.DeviceDesc.UniqueKey);
                                                    Result = cMain.ExecuteDeviceRequest(20, ss, Devices[i].ObjectIdx, Devices[i].DeviceIdx, i == Devices.Length - 1, true);
                                                    if (Result == 0)
                                                    {
                                                        cMain.LoadDataFromFile(0, cMain.DeviceDesc.UniqueKey);
                                                        Devices[i].DataInfo[m].ValType = cMain.Data.ValType;
                                                        Devices[i].DataInfo[m].PeriodType = cMain.Data.PeriodType;
                                                        Devices[i].DataInfo[m].PeriodCount = cMain.Data.PeriodCount;
                                                        for (d = 0; d < Devices[i].DataInfo[m].MC.Length; d++)
                                                        {
                                                            //Первое устройство или все устройства
                                                            if ((m == 0 && Devices[i].DataInfo[m].MC.Length >= USPD_MIN_MC_COUNT) ||
                                                                (Devices[i].DataInfo[m].MC.Length < USPD_MIN_MC_COUNT ||
                                                                Devices[i].DataInfo[m].MC.Length != Devices[i].DataInfo[0].MC.Length))
                                                            {
                                                                Devices[i].DataInfo[m].MC[d].PQGroup = cMain.Data.MCInfo[d].PQGroup;
                                                                Devices[i].DataInfo[m].MC[d].PQType = cMain.Data.MCInfo[d].PQType;
                                                                Devices[i].DataInfo[m].MC[d].PQMSU = cMain.Data.MCInfo[d].PQMSU;
                                                                Devices[i].DataInfo[m].MC[d].DeviceID = (int)cMain.Data.MCDevice[d].ID;
                                                                Devices[i].DataInfo[m].MC[d].DeviceNetAddress = cMain.Data.MCDevice[d].NetAddress;
                                                                Devices[i].DataInfo[m].MC[d].DeviceAddress = cMain.Data.MCDevice[d].Address;
                                                                Devices[i].DataInfo[m].MC[d].DeviceIdentifier = cMain.Data.MCDevice[d].Identifier;
                                                                // The serial lookup uses the device ID before the
                                                                // module-specific rebasing below, so this order must
                                                                // stay. For example, with offset 17, ID 20 picks
                                                                // StrArr[3] and ID 5 gets an empty serial.
                                                                if (StrArr.Length > 0)
                                                                {
                                                                    if (cGroup.Network.Objects[Devices[i].ObjectIdx].Devices[Devices[i].DeviceIdx].VersionDesc == "1_2.50.06")
                                                                    {
                                                                        if (Devices[i].DataInfo[m].MC[d].DeviceID >= 17 && Devices[i].DataInfo[m].MC[d].DeviceID - 17 < StrArr.Length)
                                                                        {
                                                                            Devices[i].DataInfo[m].MC[d].DeviceSerial = StrArr[Devices[i].DataInfo[m].MC[d].DeviceID - 17];
                                                                        }
                                                                        else
                                                                        {
                                                                            Devices[i].DataInfo[m].MC[d].DeviceSerial = "";
                                                                        }
                                                                    }
                                                                    if (cGroup.Network.Objects[Devices[i].ObjectIdx].Devices[Devices[i].DeviceIdx].VersionDesc == "5_2.51.0")
                                                                    {
                                                                        if (Devices[i].DataInfo[m].MC[d].DeviceID >= 9 && Devices[i].DataInfo[m].MC[d].DeviceID - 9 < StrArr.Length)
                                                                        {
                                                                            Devices[i].DataInfo[m].MC[d].DeviceSerial = StrArr[Devices[i].DataInfo[m].MC[d].DeviceID - 9];
                                                                        }
                                                                        else
                                                                        {
                                                                            Devices[i].DataInfo[m].MC[d].DeviceSerial = "";
                                                                        }
                                                                    }
                                                                }
                                                                // DeviceID is then rebased by a module-specific
                                                                // offset of 17, 9 or 5, and IDs below the offset
                                                                // become -1. For example, with offset 17, ID 17
                                                                // becomes 0 and ID 3 becomes -1. Other modules keep
                                                                // the ID as read.
                                                                if (cGroup.Network.Objects[Devices[i].ObjectIdx].Devices[Devices[i].DeviceIdx].ModuleDesc == "uspd164_01")
                                                                {
                                                                    if (Devices[i].DataInfo[m].MC[d].DeviceID >= 17)
                                                                    {
                                                                        Devices[i].DataInfo[m].MC[d].DeviceID -= 17;
                                                                    }
                                                                    else
                                                                    {
                                                                        Devices[i].DataInfo[m].MC[d].DeviceID = -1;
                                                                    }
                                                                }
                                                                if (cGroup.Network.Objects[Devices[i].ObjectIdx].Devices[Devices[i].DeviceIdx].ModuleDesc == "uspd164_01m")
                                                                {
                                                                    if (Devices[i].DataInfo[m].MC[d].DeviceID >= 9)
                                                                    {
                                                                        Devices[i].DataInfo[m].MC[d].DeviceID -= 9;
                                                                    }
                                                                    else
                                                                    {
                                                                        Devices[i].DataInfo[m].MC[d].DeviceID = -1;
                                                                    }
                                                                }
                                                                if (cGroup.Network.Objects[Devices[i].ObjectIdx].Devices[Devices[i].DeviceIdx].ModuleDesc == "ce805")
                                                                {
                                                                    if (Devices[i].DataInfo[m].MC[d].DeviceID >= 5)
                                                                    {
                                                                        Devices[i].DataInfo[m].MC[d].DeviceID -= 5;
                                                                    }
                                                                    else
                                                                    {
                                                                        Devices[i].DataInfo[m].MC[d].DeviceID = -1;
                                                                    }
                                                                }
                                                            }
                                                            else
                                                            {
                                                                // Copies come from item 0, which is always filled
                                                                // first. The equal MC counts make index d valid in
                                                                // both arrays.
                                                                Devices[i].DataInfo[m].MC[d].PQGroup = Devices[i].DataInfo[0].MC[d].PQGroup;
                                                                Devices[i].DataInfo[m].MC[d].PQType = Devices[i].DataInfo[0].MC[d].PQType;
                                                                Devices[i].DataInfo[m].MC[d].PQMSU = Devices[i].DataInfo[0].MC[d].PQMSU;
                                                                Devices[i].DataInfo[m].MC[d].DeviceID = Devices[i].DataInfo[0].MC[d].DeviceID;
                                                                Devices[i].DataInfo[m].MC[d].DeviceNetAddress = Devices[i].DataInfo[0].MC[d].DeviceNetAddress;
                                                                Devices[i].DataInfo[m].MC[d].DeviceAddress = Devices[i].DataInfo[0].MC[d].DeviceAddress;
                                                                Devices[i].DataInfo[m].MC[d].DeviceIdentifier = Devices[i].DataInfo[0].MC[d].DeviceIdentifier;
                                                                Devices[i].DataInfo[m].MC[d].DeviceSerial = Devices[i].DataInfo[0].MC[d].DeviceSerial;
                                                            }
                                                        }
                                                    }
                                                }
                                                // m advances for every counted item even when
                                                // request 20 fails, so the filled entries stay
                                                // aligned with the count from the first pass.
                                                m++;
                                            }
                                        }
                                    }
                                    Application.DoEvents();
                                }
                            }
                            //Закрываем соединение
                            if ((Result == 0) && (cMain.RequestType != 0))
                            {
                                // Request 3 ends the structure sequence and is sent only when
                                // everything before it succeeded.
                                Result = cMain.ExecuteDeviceRequest(3, ss, Devices[i].ObjectIdx, Devices[i].DeviceIdx, i == Devices.Length - 1, true);
                            }
                            Application.DoEvents();
                            break;
                    }
                    cGroup.ExchangeMode = exch_mode;
                    //Данные обновлены
                    if ((Result == 0) && (cMain.RequestType != 0))
                    {
                        // RequestDone is the per-device success marker that SaveNetworkToFile uses
                        // when ExchangeMode is 0.
                        Devices[i].RequestDone = true;
                    }
                    // A connection opened by this method stays open between devices. It is closed
                    // only after the last device or once a stop has been requested.
                    if ((TempConnectState == 1) && (i == Devices.Length - 1 || cMain.RequestType == 0))
                    {
                        cSetting.CommConnectToDevice(0, ss, cMain.ParentControl.Handle);
                    }
                    Marshal.FreeBSTR(ss.Identifier);
                    Marshal.FreeBSTR(ss.UserName);
                    Marshal.FreeBSTR(ss.UserPass);
                }
                else
                {
                    //Выдаем сообщение об ошибке
                    if (cMain.RequestType != 0)
                    {
                        // The dialog is told whether more devices remain. Answering No sets
                        // RequestType to 0, which skips the progress step below and ends the loop
                        // before the next device. The network device is then marked with exchange
                        // state 3 and given the error text.
                        if (cMain.ShowExchangeErrorDlg(ResultDesc, i < Devices.Length - 1) == DialogResult.No)
                        {
                            cMain.RequestType = 0;
                        }
                        cGroup.SetExchangeState(Devices[i].ObjectIdx, Devices[i].DeviceIdx, 3);
                        cGroup.SetErrorDescription(Devices[i].ObjectIdx, Devices[i].DeviceIdx, ResultDesc);
                    }
                }
                //Выполняем обновление прогресса
                if (cMain.RequestType != 0)
                {
                    // After a stop, no progress step is added, so the reported percentage can end
                    // below 100.
                    if (!AddToProgress(1))
                    {
                        break;
                    }
                }
            }
            //Установка времени отчета
            ReportDT = DateTime.Now;
            // Every run ends with RequestType at 0 and the shared state and data structures
            // reinitialised, including runs ended by the progress callback.
            cMain.RequestType = 0;
            cMain.StateStructInit();
            cMain.DataStructInit();
            // The last active protocol and channel are read before ActiveModule is cleared and are
            // then passed to LoadDefaultSetting, so this order must be kept.
            ProtocolID = cGroup.ActiveModule.ProtocolID;
            CommChanID = cGroup.ActiveModule.CommChanID;
            cGroup.ActiveModule.ModuleName = "";
            cGroup.ActiveModule.ModuleIdx = -1;
            cGroup.ActiveModule.VersionIdx = -1;
            cGroup.ActiveModule.CommChanID = -1;
            cGroup.ActiveModule.ProtocolID = -1;
            cGroup.ActiveModule.StorageID = -1;
            cMain.LoadDefaultSetting(ProtocolID, CommChanID, -1);
            return Result;
        }
        //----------------------------------------------------------------------------------
        //
        //      Заполнение структуры текущего состояния для текущего объекта
        //
        //----------------------------------------------------------------------------------
        private cMain.RESULT FillCurrentStateStruct()
        {
            // Prepares the shared cMain.State for the state request. It loads state structure
            // 10000 for the active module and version and checks only the first parameter of the
            // first group. It indexes DeviceDllList with the active indexes, so
            // ActiveModule.ModuleIdx and VersionIdx must both be valid when it is called. On a
            // load failure, the description comes from cSetting.GetError and the code is returned
            // unchanged.
            cMain.RESULT R;
            int ID = 10000;
            R.Code = 0;
            R.Description = cConst.REQ_OK_CAP;
            //Получение информации о текущем состоянии
            R.Code = cMain.LoadStateStruct(cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].Device[cGroup.ActiveModule.VersionIdx].ID, ID);
            if (R.Code == 0)
            {
                cMain.ResetStateStruct(0);
                if ((cMain.State.Group.Length > 0) && (cMain.State.Group[0].Parameter.Length > 0))
                {
                    // Only this one parameter is selected; all others keep the state
                    // ResetStateStruct gave them.
                    cMain.State.Group[0].Parameter[0].Checked = true;
                }
            }
            else
            {
                R.Description = cSetting.GetError(R.Code);
            }
            return R;
        }
        //----------------------------------------------------------------------------------
        //
        //      Заполнение свойст устройств
        //
        //----------------------------------------------------------------------------------
        private cMain.RESULT FillDeviceValues(int DevIdx)
        {
            // Copies the state read for entry DevIdx into Devices, but only when cMain.State holds
            // structure 10000 and its first parameter has exactly 12 values; anything else leaves
            // the entry blank. Layout, traced: value 0 is the type, 1 the serial, 2 the date-time,
            // 3 to 7 fill the five CE slots and 8 to 11 the four tariff slots, since 3 + 5 = 8 and
            // 8 + 4 = 12. ExecuteReport does not use the returned result.
            int i;
            cMain.RESULT R;
            int ID = 10000;
            R.Code = 0;
            R.Description = cConst.REQ_OK_CAP;
            if (cMain.State.ID == ID)
            {
                if (cMain.State.Group.Length > 0)
                {
                    if ((cMain.State.Group[0].Parameter.Length > 0) && (cMain.State.Group[0].Parameter[0].Value.Length == 12))
                    {
                        Devices[DevIdx].TypeName = cMain.State.Group[0].Parameter[0].Value[0].Value;
                        Devices[DevIdx].SerialNumber = cMain.State.Group[0].Parameter[0].Value[1].Value;
                        Devices[DevIdx].DT = cMain.State.Group[0].Parameter[0].Value[2].Value;
                        for (i = 0; i < Devices[DevIdx].CE.Length; i++)
                        {
                            // The offset 3 skips the type, serial and date-time values that come
                            // first.
                            Devices[DevIdx].CE[i] = cMain.State.Group[0].Parameter[0].Value[i + 3].Value;
                        }
                        for (i = 0; i < Devices[DevIdx].TariffDesc.Length; i++)
                        {
                            Devices[DevIdx].TariffDesc[i] = cMain.State.Group[0].Parameter[0].Value[i + 8].Value;
                            // An empty tariff description is shown as a dash string.
                            if (Devices[DevIdx].TariffDesc[i] == "")
				            {
					            Devices[DevIdx].TariffDesc[i] = "---------------";
				            }
                        }
                    }
                }
                else
                {
                    // With no groups, the description is looked up for code 0, and the code itself
                    // stays 0.
                    R.Description = cSetting.GetError(R.Code);
                }
            }
            return R;
        }
        //----------------------------------------------------------------------------------
        //
        //      Сброс схемы сети
        //
        //----------------------------------------------------------------------------------
        private void ResetNetwork()
        {
            // Clears this class's own Network, not cGroup.Network. The result is an empty scheme
            // with the default caption and zero-length arrays, so its array fields are empty
            // rather than null.
            Network.Caption = cConst.NETWORK_CAP;
            Network.Objects = new OBJECT[0];
            Network.DeviceSetting = new DEVICE_SETTING[0];
            Network.Protocol = new MODULE_SETTING[0];
            Network.CommChan = new MODULE_SETTING[0];
            Network.Storage = new MODULE_SETTING[0];
        }
        //----------------------------------------------------------------------------------
        //
        //      Загрузка схемы сети из файла
        //
        //----------------------------------------------------------------------------------
        public bool LoadNetworkFromFile(string FilePath)
        {
            // Reads the line-based layout written by SaveNetworkToFile into this class's Network.
            // The file holds a header, then counted sections for device settings, protocols,
            // channels and storages, then objects with nested devices, data items, MC records and
            // tariffs. Each count line sizes the next array, so reader and writer must agree line
            // for line. Any parse error or early end of file lands in the catch, which clears
            // Network and returns false.
            bool Result = false;
            StreamReader File = null;
            if (System.IO.File.Exists(FilePath))
            {
                try
                {
                    // File.OpenText detects a byte order mark, so the UTF-16 file written by
                    // SaveNetworkToFile is read with the right encoding. An open failure simply
                    // returns false and leaves Network as it was.
                    File = System.IO.File.OpenText(FilePath); //Открываем файл
                }
                catch
                {
                    File = null;
                }
            }
            if (File != null)
            {
                Cursor.Current = Cursors.WaitCursor;
                // Network is cleared before parsing, so a partial read never mixes with a previous
                // scheme.
                ResetNetwork();
                try
                {
                    //Читаем заголовок
                    File.ReadLine(); //Версия файла
                    // The version line is read and discarded; nothing in the layout depends on it.
                    Network.Caption = File.ReadLine();
                    //Устройства сети
                    string Temp;
                    int i, a, p, n;
                    // Count is reused for every nested count. The loops run on array Length, so
                    // overwriting Count inside a loop does not disturb the outer loops.
                    int Count = int.Parse(File.ReadLine());
                    Network.DeviceSetting = new DEVICE_SETTING[Count];
                    //Настройки устройства
                    for (i = 0; i < Network.DeviceSetting.Length; i++)
                    {
                        Network.DeviceSetting[i].ModuleDesc = File.ReadLine();
                        Network.DeviceSetting[i].ProtocolID = int.Parse(File.ReadLine());
                        Network.DeviceSetting[i].CommChanID = int.Parse(File.ReadLine());
                        Network.DeviceSetting[i].StorageID = int.Parse(File.ReadLine());
                    }
                    //Настройки протоколов
                    Count = int.Parse(File.ReadLine());
                    Network.Protocol = new MODULE_SETTING[Count];
                    for (i = 0; i < Network.Protocol.Length; i++)
                    {
                        Network.Protocol[i].ID = int.Parse(File.ReadLine());
                        Network.Protocol[i].TypeDescription = File.ReadLine();
                        Network.Protocol[i].Caption = File.ReadLine();
                        Network.Protocol[i].Description = File.ReadLine();
                        Network.Protocol[i].Setting = new byte[int.Parse(File.ReadLine())];
                        Temp = File.ReadLine();
                        for (a = 0; a < Network.Protocol[i].Setting.Length; a++)
                        {
                            // Setting bytes sit on one line, each followed by a pipe. For example,
                            // "10|0|255|" with length 3 gives 10, 0 and 255. A value without its
                            // trailing pipe makes IndexOf return -1 and Substring throw, which
                            // ends the load through the catch.
                            Network.Protocol[i].Setting[a] = byte.Parse(Temp.Substring(0, Temp.IndexOf("|")));
                            Temp = Temp.Substring(Temp.IndexOf("|") + 1, Temp.Length - Temp.IndexOf("|") - 1);
                        }
                    }
                    //Настройки каналов связи
                    Count = int.Parse(File.ReadLine());
                    Network.CommChan = new MODULE_SETTING[Count];
                    for (i = 0; i < Network.CommChan.Length; i++)
                    {
                        Network.CommChan[i].ID = int.Parse(File.ReadLine());
                        Network.CommChan[i].TypeDescription = File.ReadLine();
                        Network.CommChan[i].Caption = File.ReadLine();
                        Network.CommChan[i].Description = File.ReadLine();
                        Network.CommChan[i].Setting = new byte[int.Parse(File.ReadLine())];
                        Temp = File.ReadLine();
                        for (a = 0; a < Network.CommChan[i].Setting.Length; a++)
                        {
                            Network.CommChan[i].Setting[a] = byte.Parse(Temp.Substring(0, Temp.IndexOf("|")));
                            Temp = Temp.Substring(Temp.IndexOf("|") + 1, Temp.Length - Temp.IndexOf("|") - 1);
                        }
                    }
                    //Настройки способов хранения информации
                    Count = int.Parse(File.ReadLine());
                    Network.Storage = new MODULE_SETTING[Count];
                    for (i = 0; i < Network.Storage.Length; i++)
                    {
                        Network.Storage[i].ID = int.Parse(File.ReadLine());
                        Network.Storage[i].TypeDescription = File.ReadLine();
                        Network.Storage[i].Caption = File.ReadLine();
                        Network.Storage[i].Description = File.ReadLine();
                        Network.Storage[i].Setting = new byte[int.Parse(File.ReadLine())];
                        Temp = File.ReadLine();
                        for (a = 0; a < Network.Storage[i].Setting.Length; a++)
                        {
                            Network.Storage[i].Setting[a] = byte.Parse(Temp.Substring(0, Temp.IndexOf("|")));
                            Temp = Temp.Substring(Temp.IndexOf("|") + 1, Temp.Length - Temp.IndexOf("|") - 1);
                        }
                    }
                    //Чтение объектов
                    Count = int.Parse(File.ReadLine());
                    Network.Objects = new OBJECT[Count];
                    for (i = 0; i < Network.Objects.Length; i++)
                    {
                        Network.Objects[i].Caption = File.ReadLine();
                        // Addresses are parsed as uint, so a negative or oversized value fails the
                        // whole load.
                        Network.Objects[i].Address = uint.Parse(File.ReadLine());
                        Network.Objects[i].Identifier = File.ReadLine();
                        Network.Objects[i].ComputerAddress = uint.Parse(File.ReadLine());
                        Network.Objects[i].CommChanID = int.Parse(File.ReadLine());
                        Network.Objects[i].StorageID = int.Parse(File.ReadLine());
                        Count = int.Parse(File.ReadLine());
                        // The device count read here covers only the devices that were written,
                        // which may be fewer than the object had when it was saved.
                        Network.Objects[i].Devices = new DEVICE[Count];
                        //Чтение устройств
                        for (a = 0; a < Network.Objects[i].Devices.Length; a++)
                        {
                            Network.Objects[i].Devices[a].UniqueKey = File.ReadLine();
                            Network.Objects[i].Devices[a].ModuleDesc = File.ReadLine();
                            Network.Objects[i].Devices[a].VersionDesc = File.ReadLine();
                            Network.Objects[i].Devices[a].Caption = File.ReadLine();
                            Network.Objects[i].Devices[a].Address = uint.Parse(File.ReadLine());
                            Network.Objects[i].Devices[a].Identifier = File.ReadLine();
                            Network.Objects[i].Devices[a].SerialNumber = File.ReadLine();
                            Network.Objects[i].Devices[a].UserName = File.ReadLine();
                            Network.Objects[i].Devices[a].UserPass = File.ReadLine();
                            Network.Objects[i].Devices[a].SessionTimeOut = uint.Parse(File.ReadLine());
                            Network.Objects[i].Devices[a].ProtocolID = int.Parse(File.ReadLine());
                            Network.Objects[i].Devices[a].CommChanID = int.Parse(File.ReadLine());
                            Network.Objects[i].Devices[a].StorageID = int.Parse(File.ReadLine());
                            Count = int.Parse(File.ReadLine());
                            Network.Objects[i].Devices[a].Data = new DATA_INFO[Count];
                            //Чтение настроек информации об устройстве
                            for (p = 0; p < Network.Objects[i].Devices[a].Data.Length; p++)
                            {
                                Network.Objects[i].Devices[a].Data[p].Caption = File.ReadLine();
                                Network.Objects[i].Devices[a].Data[p].ID = int.Parse(File.ReadLine());
                                Network.Objects[i].Devices[a].Data[p].ValType = byte.Parse(File.ReadLine());
                                Network.Objects[i].Devices[a].Data[p].PeriodType = byte.Parse(File.ReadLine());
                                Network.Objects[i].Devices[a].Data[p].PeriodCount = ushort.Parse(File.ReadLine());
                                Count = int.Parse(File.ReadLine());
                                Network.Objects[i].Devices[a].Data[p].MC = new MC_INFO[Count];
                                //Чтение информации об устройстве
                                for (n = 0; n < Network.Objects[i].Devices[a].Data[p].MC.Length; n++)
                                {
                                    Network.Objects[i].Devices[a].Data[p].MC[n].Caption = File.ReadLine();
                                    Network.Objects[i].Devices[a].Data[p].MC[n].ID = int.Parse(File.ReadLine());
                                    Network.Objects[i].Devices[a].Data[p].MC[n].PQGroup = int.Parse(File.ReadLine());
                                    Network.Objects[i].Devices[a].Data[p].MC[n].PQType = int.Parse(File.ReadLine());
                                    Network.Objects[i].Devices[a].Data[p].MC[n].PQMSU = int.Parse(File.ReadLine());
                                    Network.Objects[i].Devices[a].Data[p].MC[n].DeviceID = int.Parse(File.ReadLine());
                                    Network.Objects[i].Devices[a].Data[p].MC[n].DeviceNetAddress = uint.Parse(File.ReadLine());
                                    Network.Objects[i].Devices[a].Data[p].MC[n].DeviceAddress = uint.Parse(File.ReadLine());
                                    Network.Objects[i].Devices[a].Data[p].MC[n].DeviceIdentifier = File.ReadLine();
                                    Network.Objects[i].Devices[a].Data[p].MC[n].DeviceSerial = File.ReadLine();
                                }
                                Count = int.Parse(File.ReadLine());
                                Network.Objects[i].Devices[a].Data[p].Tariff = new TARIFF_INFO[Count];
                                //Чтение информации о тарифах
                                for (n = 0; n < Network.Objects[i].Devices[a].Data[p].Tariff.Length; n++)
                                {
                                    Network.Objects[i].Devices[a].Data[p].Tariff[n].Caption = File.ReadLine();
                                    Network.Objects[i].Devices[a].Data[p].Tariff[n].ID = int.Parse(File.ReadLine());
                                }
                            }
                        }
                    }
                    // Result becomes true only after every section has been read. Lines after the
                    // last object are ignored.
                    Result = true;
                    File.Close(); //Закрываем файл
                }
                catch
                {
                    File.Close(); //Закрываем файл
                    ResetNetwork();
                    // A failed load leaves an empty scheme instead of a partly filled one.
                    Result = false;
                }
                Cursor.Current = Cursors.Default;
                return Result;
            }
            else
            {
                return Result;
            }
        }
        //----------------------------------------------------------------------------------
        //
        //      Сохранение схемы сети в файл
        //
        //----------------------------------------------------------------------------------
        public bool SaveNetworkToFile(string FilePath)
        {
            // Writes cGroup.Network in the layout LoadNetworkFromFile reads, but only the objects
            // and devices that appear in Devices. With ExchangeMode 1, every listed device is
            // written; with 0, only those whose request succeeded; any other mode writes no
            // objects. The data section of each device comes from the report's DataInfo, not from
            // the scheme's own Data. Returns false only when the file cannot be created.
            int i, a, v, o, d;
            NET_OBJECT[] SaveInfo;
            StreamWriter File = null;
            string str;
            // The version string goes on the first line, where the loader reads and discards it.
            string strVersionFile = "3.3"; // Используем для добавления в отчет 135EF информации по количеству точек учета
            //Открытие файла для записи
            try
            {
                // The file is created as UTF-16 with append off, so an existing file is
                // overwritten.
                File = new StreamWriter(FilePath, false, Encoding.Unicode);
            }
            catch
            {
                File = null;
            }
            if (File != null)
            {
                Cursor.Current = Cursors.WaitCursor;
                //Запись структуры в файл........................................
                //Записываем заголовок
                File.WriteLine(strVersionFile); //Версия файла
                File.WriteLine(cGroup.Network.Caption);
                //Записываем настройки устройств
                File.WriteLine(cGroup.Network.DeviceSetting.Length.ToString());
                for (i = 0; i < cGroup.Network.DeviceSetting.Length; i++)
                {
                    File.WriteLine(cGroup.Network.DeviceSetting[i].ModuleDesc);
                    File.WriteLine(cGroup.Network.DeviceSetting[i].ProtocolID.ToString());
                    File.WriteLine(cGroup.Network.DeviceSetting[i].CommChanID.ToString());
                    File.WriteLine(cGroup.Network.DeviceSetting[i].StorageID.ToString());
                }
                //Записываем настройки протоколов связи
                File.WriteLine(cGroup.Network.Protocol.Length);
                for (i = 0; i < cGroup.Network.Protocol.Length; i++)
                {
                    File.WriteLine(cGroup.Network.Protocol[i].ID.ToString());
                    File.WriteLine(cGroup.Network.Protocol[i].TypeDescription);
                    File.WriteLine(cGroup.Network.Protocol[i].Caption);
                    File.WriteLine(cGroup.Network.Protocol[i].Description);
                    File.WriteLine(cGroup.Network.Protocol[i].Setting.Length.ToString());
                    str = "";
                    for (a = 0; a < cGroup.Network.Protocol[i].Setting.Length; a++)
                    {
                        // Each setting byte is written with a trailing pipe, which the loader
                        // needs to split the line. For example, bytes 10, 0 and 255 become
                        // "10|0|255|".
                        str += cGroup.Network.Protocol[i].Setting[a].ToString() + "|";
                    }
                    File.WriteLine(str);
                }
                //Записываем настройки каналов связи
                File.WriteLine(cGroup.Network.CommChan.Length);
                for (i = 0; i < cGroup.Network.CommChan.Length; i++)
                {
                    File.WriteLine(cGroup.Network.CommChan[i].ID.ToString());
                    File.WriteLine(cGroup.Network.CommChan[i].TypeDescription);
                    File.WriteLine(cGroup.Network.CommChan[i].Caption);
                    File.WriteLine(cGroup.Network.CommChan[i].Description);
                    File.WriteLine(cGroup.Network.CommChan[i].Setting.Length.ToString());
                    str = "";
                    for (a = 0; a < cGroup.Network.CommChan[i].Setting.Length; a++)
                    {
                        str += cGroup.Network.CommChan[i].Setting[a].ToString() + "|";
                    }
                    File.WriteLine(str);
                }
                //Записываем настройки сохранения данных
                File.WriteLine(cGroup.Network.Storage.Length);
                for (i = 0; i < cGroup.Network.Storage.Length; i++)
                {
                    File.WriteLine(cGroup.Network.Storage[i].ID.ToString());
                    File.WriteLine(cGroup.Network.Storage[i].TypeDescription);
                    File.WriteLine(cGroup.Network.Storage[i].Caption);
                    File.WriteLine(cGroup.Network.Storage[i].Description);
                    File.WriteLine(cGroup.Network.Storage[i].Setting.Length.ToString());
                    str = "";
                    for (a = 0; a < cGroup.Network.Storage[i].Setting.Length; a++)
                    {
                        str += cGroup.Network.Storage[i].Setting[a].ToString() + "|";
                    }
                    File.WriteLine(str);
                }
                //Записываем схему сети...................................
                //Переносим информацию об объектах и устройствах
                v = 0;
                // v counts objects with at least one device to write. It is written before the
                // object records so the loader knows how many to read.
                SaveInfo = new NET_OBJECT[cGroup.Network.Objects.Length];
                for (i = 0; i < cGroup.Network.Objects.Length; i++)
                {
                    SaveInfo[i].SaveObject = false;
                    SaveInfo[i].SaveDeviceCount = 0;
                    SaveInfo[i].SaveDevice = new bool[cGroup.Network.Objects[i].Devices.Length];
                    for (a = 0; a < SaveInfo[i].SaveDevice.Length; a++)
                    {
                        SaveInfo[i].SaveDevice[a] = false;
                    }
                }
                for (i = 0; i < Devices.Length; i++)
                {
                    // ObjectIdx and DeviceIdx index SaveInfo directly, so Devices must still match
                    // the positions in cGroup.Network. Each device is marked only once even if
                    // Devices lists it twice, so SaveDeviceCount equals the number of device
                    // records written.
                    if ((cGroup.ExchangeMode == 1) || (Devices[i].RequestDone && (cGroup.ExchangeMode == 0)))
                    {
                        if (SaveInfo[Devices[i].ObjectIdx].SaveObject == false)
                        {
                            SaveInfo[Devices[i].ObjectIdx].SaveObject = true;
                            v++;
                        }
                        if (SaveInfo[Devices[i].ObjectIdx].SaveDevice[Devices[i].DeviceIdx] == false)
                        {
                            SaveInfo[Devices[i].ObjectIdx].SaveDevice[Devices[i].DeviceIdx] = true;
                            SaveInfo[Devices[i].ObjectIdx].SaveDeviceCount++;
                        }
                    }
                }
                //Записываем количество ключей объектов
                File.WriteLine(v.ToString());
                //Переносим информацию об объекте
                for (i = 0; i < cGroup.Network.Objects.Length; i++)
                {
                    // Objects are written in scheme order, not in Devices order, and so are the
                    // devices within each object.
                    if (SaveInfo[i].SaveObject)
                    {
                        File.WriteLine(cGroup.Network.Objects[i].Caption);
                        File.WriteLine(cGroup.Network.Objects[i].Address.ToString());
                        File.WriteLine(cGroup.Network.Objects[i].Identifier);
                        File.WriteLine(cGroup.Network.Objects[i].ComputerAddress.ToString());
                        File.WriteLine(cGroup.Network.Objects[i].CommChanID.ToString());
                        File.WriteLine(cGroup.Network.Objects[i].StorageID.ToString());
                        // This count must equal the device records written below, or the loader
                        // reads the following object's lines as device fields.
                        File.WriteLine(SaveInfo[i].SaveDeviceCount.ToString());
                        //Сравнение устройств
                        for (o = 0; o < cGroup.Network.Objects[i].Devices.Length; o++)
                        {
                            if (SaveInfo[i].SaveDevice[o])
                            {
                                //Записываем информацию об устройстве
                                File.WriteLine(cGroup.Network.Objects[i].Devices[o].UniqueKey);
                                File.WriteLine(cGroup.Network.Objects[i].Devices[o].ModuleDesc);
                                File.WriteLine(cGroup.Network.Objects[i].Devices[o].VersionDesc);
                                File.WriteLine(cGroup.Network.Objects[i].Devices[o].Caption);
                                File.WriteLine(cGroup.Network.Objects[i].Devices[o].Address.ToString());
                                File.WriteLine(cGroup.Network.Objects[i].Devices[o].Identifier);
                                File.WriteLine(cGroup.Network.Objects[i].Devices[o].SerialNumber);
                                File.WriteLine(cGroup.Network.Objects[i].Devices[o].UserName);
                                File.WriteLine(cGroup.Network.Objects[i].Devices[o].UserPass);
                                File.WriteLine(cGroup.Network.Objects[i].Devices[o].SessionTimeOut.ToString());
                                File.WriteLine(cGroup.Network.Objects[i].Devices[o].ProtocolID.ToString());
                                File.WriteLine(cGroup.Network.Objects[i].Devices[o].CommChanID.ToString());
                                File.WriteLine(cGroup.Network.Objects[i].Devices[o].StorageID.ToString());
                                //Определение устройства
                                d = -1;
                                // The first Devices entry for this object and device supplies the
                                // data section. Otherwise a zero data count keeps the layout
                                // readable by the loader.
                                for (a = 0; a < Devices.Length; a++)
                                {
                                    if (Devices[a].ObjectIdx == i && Devices[a].DeviceIdx == o)
                                    {
                                        d = a;
                                        break;
                                    }
                                }
                                if (d >= 0)
                                {
                                    //Записываем информацию о данных
                                    File.WriteLine(Devices[d].DataInfo.Length.ToString());
                                    for (a = 0; a < Devices[d].DataInfo.Length; a++)
                                    {
                                        File.WriteLine(Devices[d].DataInfo[a].Caption);
                                        File.WriteLine(Devices[d].DataInfo[a].ID.ToString());
                                        File.WriteLine(Devices[d].DataInfo[a].ValType.ToString());
                                        File.WriteLine(Devices[d].DataInfo[a].PeriodType.ToString());
                                        File.WriteLine(Devices[d].DataInfo[a].PeriodCount.ToString());
                                        File.WriteLine(Devices[d].DataInfo[a].MC.Length.ToString());
                                        //Записываем информацию об СИ
                                        for (v = 0; v < Devices[d].DataInfo[a].MC.Length; v++)
                                        {
                                            File.WriteLine(Devices[d].DataInfo[a].MC[v].Caption);
                                            File.WriteLine(Devices[d].DataInfo[a].MC[v].ID.ToString());
                                            File.WriteLine(Devices[d].DataInfo[a].MC[v].PQGroup.ToString());
                                            File.WriteLine(Devices[d].DataInfo[a].MC[v].PQType.ToString());
                                            File.WriteLine(Devices[d].DataInfo[a].MC[v].PQMSU.ToString());
                                            File.WriteLine(Devices[d].DataInfo[a].MC[v].DeviceID.ToString());
                                            File.WriteLine(Devices[d].DataInfo[a].MC[v].DeviceNetAddress.ToString());
                                            File.WriteLine(Devices[d].DataInfo[a].MC[v].DeviceAddress.ToString());
                                            // A null MC identifier is written as a dash string so
                                            // that the loader still finds a line at this place.
                                            if (Devices[d].DataInfo[a].MC[v].DeviceIdentifier != null)
                                            {
                                                File.WriteLine(Devices[d].DataInfo[a].MC[v].DeviceIdentifier.ToString());
                                            }
                                            else
                                            {
                                                File.WriteLine("----------");
                                            }
                                            File.WriteLine(Devices[d].DataInfo[a].MC[v].DeviceSerial.ToString());
                                        }
                                        //Записываем информацию о тарифах
                                        File.WriteLine(Devices[d].DataInfo[a].Tariff.Length.ToString());
                                        for (v = 0; v < Devices[d].DataInfo[a].Tariff.Length; v++)
                                        {
                                            File.WriteLine(Devices[d].DataInfo[a].Tariff[v].Caption);
                                            File.WriteLine(Devices[d].DataInfo[a].Tariff[v].ID.ToString());
                                        }
                                    }
                                }
                                else
                                {
                                    File.WriteLine("0");
                                }
                            }
                        }
                    }
                }
                // Close flushes the buffered lines to the file before success is reported.
                File.Close(); //Закрываем файл
                Cursor.Current = Cursors.Default;
                return true;
            }
            else
            {
                return false;
            }
        }
        //Переменные модуля
        public DateTime ReportDT = DateTime.MinValue;               //Время формирования отчета
        /// <summary>
        /// Devices is the working list shared by ExecuteReport, LoadDeviceList and
        /// SaveNetworkToFile. It starts empty, and ExecuteReport rebuilds it only while it is
        /// empty.
        /// </summary>
        public REPORT_DEVICE[] Devices = new REPORT_DEVICE[0];      //Информация об устройствах
        /// <summary>
        /// Network is filled only by LoadNetworkFromFile and ResetNetwork. The report and save code
        /// in this class use cGroup.Network instead.
        /// </summary>
        public NETWORK Network;                                     //Схема сети
        //Структуры модуля
        public struct REPORT_DEVICE                                 //Тип информации по устройству
        {
            /// <summary>
            /// Set true when the request sequence for the device ends with Result 0 and no stop. It
            /// is also set during candidate identification and cleared again by a later failure or
            /// by the type filter.
            /// </summary>
            public bool RequestDone;                                //Признак выполнения запроса
            /// <summary>
            /// ObjectIdx and DeviceIdx are positions in cGroup.Network.Objects and that object's
            /// Devices, so an entry is valid only while the scheme keeps that order.
            /// </summary>
            public int ObjectIdx;                                   //Индекс объекта
            public int DeviceIdx;                                   //Индекс устройства
            public string Caption;                                  //Описание устройства из схемы сети
            public string TypeName;                                 //Тип устройства
            public string Address;                                  //Сетевой адрес устройства
            public string SerialNumber;                             //Серийный номер
            public string DT;                                       //Дата-время
            /// <summary>
            /// Always five entries, filled from state values 3 to 7.
            /// </summary>
            public string[] CE;                                     //Показания счетчиков энергии
            /// <summary>
            /// Always four entries, filled from state values 8 to 11; empty descriptions become a
            /// dash string.
            /// </summary>
            public string[] TariffDesc;                             //Описание загруженных тарифов устройства
            public DATA_INFO[] DataInfo;                            //Информация о загруженных значениях устройства
            /// <summary>
            /// Set when any data item of the device has at least USPD_MIN_MC_COUNT MC records.
            /// </summary>
            public bool ShowMCDevice;                               //Флаг наличия в группе СИ значений номера устр-ва
        }
        /// <summary>
        /// The scheme layout that the file methods read and write section by section, in this field
        /// order after the caption.
        /// </summary>
        public struct NETWORK                                       //Структура сети
        {
            public string Caption;                                  //Описание объекта
            public OBJECT[] Objects;                                //Объекты сети
            public DEVICE_SETTING[] DeviceSetting;                  //Настройки модулей устройств
            public MODULE_SETTING[] Protocol;                       //Настройки протоколов связи
            public MODULE_SETTING[] CommChan;                       //Настройки каналов связи
            public MODULE_SETTING[] Storage;                        //Настройки хранения данных
        }
        /// <summary>
        /// One protocol and channel pair that ExecuteReport tries when a device's module is
        /// unknown. On success, both IDs are written back to the network device.
        /// </summary>
        public struct CONNECT_SETTING                               //Настройка соединения
        {
            public int ProtocolID;
            public int CommChanID;
        }
        /// <summary>
        /// One data item of a device. ID and Caption come from Section[3] of the device version;
        /// ValType, PeriodType and PeriodCount come from the loaded data structure; MC and Tariff
        /// lists sit beside them.
        /// </summary>
        public struct DATA_INFO                                     //Информация о данных устройства
        {
            public string Caption;
            public int ID;
            public byte ValType;
            public byte PeriodType;
            public ushort PeriodCount;
            public MC_INFO[] MC;
            public TARIFF_INFO[] Tariff;
        }
        /// <summary>
        /// A device record of the scheme, stored in the file in this field order. A negative
        /// ProtocolID or CommChanID means ExecuteReport uses the object or module defaults.
        /// </summary>
        public struct DEVICE                                        //Устройство сети
        {
            public string UniqueKey;
            public string ModuleDesc;
            public string VersionDesc;
            public string Caption;
            public uint Address;
            public string Identifier;
            public string SerialNumber;
            public string UserName;
            public string UserPass;
            public uint SessionTimeOut;
            public int ProtocolID;
            public int CommChanID;
            public int StorageID;
            public DATA_INFO[] Data;
        }
        /// <summary>
        /// Per-module default protocol, channel and storage IDs, written as four lines per entry.
        /// </summary>
        public struct DEVICE_SETTING                                //Настройки модуля устройства
        {
            public string ModuleDesc;
            public int ProtocolID;
            public int CommChanID;
            public int StorageID;
        }
        /// <summary>
        /// DeviceID holds the number rebased by ExecuteReport and is -1 when the raw ID was below
        /// the module offset. DeviceSerial is a dash string when no serial was read.
        /// </summary>
        public struct MC_INFO                                       //Информация о СИ
        {
            public string Caption;
            public int ID;
            public int PQGroup;
            public int PQType;
            public int PQMSU;
            public int DeviceID;
            public uint DeviceNetAddress;
            public uint DeviceAddress;
            public string DeviceIdentifier;
            public string DeviceSerial;
        }
        /// <summary>
        /// Setting is the raw byte block of the module, stored as one pipe-terminated line.
        /// </summary>
        public struct MODULE_SETTING                                //Настройки модуля
        {
            public int ID;
            public string TypeDescription;
            public string Caption;
            public string Description;
            public byte[] Setting;
        }
        /// <summary>
        /// A CommChanID of 0 or more overrides the module channel for every device of the object,
        /// unless the device sets its own.
        /// </summary>
        public struct OBJECT                                        //Объект сети
        {
            public string Caption;
            public uint Address;
            public string Identifier;
            public uint ComputerAddress;
            public int CommChanID;
            public int StorageID;
            public DEVICE[] Devices;
        }
        /// <summary>
        /// Caption comes from the device caption table through cSetting.GetCaption.
        /// </summary>
        public struct TARIFF_INFO                                   //Информация о тарифе
        {
            public string Caption;
            public int ID;
        }
    }
}
