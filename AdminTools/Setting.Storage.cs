using System;
using System.Runtime.InteropServices;

namespace AdminTools
{
    /// <summary>
    /// Хранилище хоста: вызовы Storage* передаются загруженному и подключённому модулю хранилища (тип 5)
    /// </summary>
    public partial class cSetting
    {
        /// <summary>
        /// Модуль хранилища. Устройство (модуль|версия) задаёт LoadDevice, прибор - STORAGE_DEVICE;
        /// Action: 0 - чтение из хранилища в структуры вызывающего, 1 - запись
        /// </summary>
        public unsafe interface IStorageModule : IConnection
        {
            int LoadDevice(string FileName);
            int FreeDevice();
            int ExecuteDeviceInfo(byte Action, STORAGE_DEVICE StorageDevice, DEVICE_INFORMATION* pInfo);
            int ExecuteInformation(byte Action, STORAGE_DEVICE StorageDevice, INFO_DESC* pInfoDesc, uint Count, ptrProcessCallBack fProcessCallBack);
            int ExecuteValue(byte Action, STORAGE_DEVICE StorageDevice, REQ_VALUE* Value, uint Count, ptrProcessCallBack fProcessCallBack);
            int ExecuteState(byte Action, STORAGE_DEVICE StorageDevice, REQ_VALUE* Value, uint Count, ptrProcessCallBack fProcessCallBack);
            int ExecuteDataInfo(byte Action, STORAGE_DEVICE StorageDevice, DATA_INFO* pDataInfo, uint Count);
            int ExecuteMCInfo(byte Action, STORAGE_DEVICE StorageDevice, MC_INFO* pMCInfo, uint Count);
            int ExecuteMCDevice(byte Action, STORAGE_DEVICE StorageDevice, MC_DEVICE* pMCDevice, uint Count);
            int SaveTariffInfo(STORAGE_DEVICE StorageDevice, STORAGE_TARIFF_DESC* pDesc, uint Count);
            int ExecuteData(byte Action, STORAGE_DEVICE StorageDevice, REQ_DATA* pReqData, uint Count, ptrProcessCallBack fProcessCallBack);
            /// <summary>
            /// Takes no Action, so it only ever writes. It handles one event value per call.
            /// </summary>
            int ExecuteJournalEvents(STORAGE_DEVICE StorageDevice, int JournalID, int SourceIndex, DATETIME EventDT, EVENT_VALUE* RValue, bool IsLast);
        }

        //Загруженный модуль хранилища; для обмена данными он должен быть подключён (ActivateConnection(5))
        private static IStorageModule GetStorage(bool NeedConnection, out int Result)
        {
            // Failures are checked in this order: module not loaded, then wrong module type, then
            // not connected.
            LOADED_DLL Dll = GetLoadedDll(cConst.DLL_STORAGE, MAIN_DLL);
            // Using "as" turns a module that does not implement IStorageModule into
            // ERR_FUNCTION_NOT_FOUND instead of an exception.
            IStorageModule Storage = Dll == null ? null : Dll.Instance as IStorageModule;
            Result = Dll == null ? ERR_DLL_NOT_LOADED : (Storage == null ? ERR_FUNCTION_NOT_FOUND : 0);
            // The connection is checked only when the caller needs it.
            if (Result == 0 && NeedConnection && !Storage.Connected) Result = ERR_NOT_CONNECTED;
            // A module is returned only when Result is 0, so callers may test either value.
            return Result == 0 ? Storage : null;
        }

        //Вызов модуля хранилища; нет модуля (или подключения, если оно нужно) - код ошибки
        private static int WithStorage(bool NeedConnection, Func<IStorageModule, int> Call)
        {
            int Result;
            IStorageModule Storage = GetStorage(NeedConnection, out Result);
            // On any failure Call is never invoked, so buffers passed by the caller are left
            // untouched.
            return Storage == null ? Result : Call(Storage);
        }

        /// <summary>Устройство хранилища: строка "путь модуля устройств|номер версии"</summary>
        public static int StorageLoadDevice(IntPtr pFileName)
        {
            // Setting or freeing the device needs no connection, so the device can be chosen
            // before connecting.
            return WithStorage(false, Storage => Storage.LoadDevice(pFileName == IntPtr.Zero ? "" : Marshal.PtrToStringUni(pFileName)));
        }

        public static int StorageFreeDevice()
        {
            return WithStorage(false, Storage => Storage.FreeDevice());
        }

        public static unsafe int StorageExecuteDeviceInfo(byte Action, STORAGE_DEVICE StorageDevice, DEVICE_INFORMATION* pInfo)
        {
            // Every Execute call needs a connection. Without one it returns ERR_NOT_CONNECTED
            // before the pointer is used.
            return WithStorage(true, Storage => Storage.ExecuteDeviceInfo(Action, StorageDevice, pInfo));
        }

        public static unsafe int StorageExecuteInformation(byte Action, STORAGE_DEVICE StorageDevice, INFO_DESC* pInfoDesc, uint Count, ptrProcessCallBack fProcessCallBack)
        {
            return WithStorage(true, Storage => Storage.ExecuteInformation(Action, StorageDevice, pInfoDesc, Count, fProcessCallBack));
        }

        public static unsafe int StorageExecuteValue(byte Action, STORAGE_DEVICE StorageDevice, REQ_VALUE* Value, uint Count, ptrProcessCallBack fProcessCallBack)
        {
            // The lambda runs before the method returns. The caller's buffer, Count elements long,
            // only has to live for this call.
            return WithStorage(true, Storage => Storage.ExecuteValue(Action, StorageDevice, Value, Count, fProcessCallBack));
        }

        public static unsafe int StorageExecuteState(byte Action, STORAGE_DEVICE StorageDevice, REQ_VALUE* Value, uint Count, ptrProcessCallBack fProcessCallBack)
        {
            return WithStorage(true, Storage => Storage.ExecuteState(Action, StorageDevice, Value, Count, fProcessCallBack));
        }

        public static unsafe int StorageExecuteDataInfo(byte Action, STORAGE_DEVICE StorageDevice, DATA_INFO* pDataInfo, uint Count)
        {
            return WithStorage(true, Storage => Storage.ExecuteDataInfo(Action, StorageDevice, pDataInfo, Count));
        }

        public static unsafe int StorageExecuteMCInfo(byte Action, STORAGE_DEVICE StorageDevice, MC_INFO* pMCInfo, uint Count)
        {
            return WithStorage(true, Storage => Storage.ExecuteMCInfo(Action, StorageDevice, pMCInfo, Count));
        }

        public static unsafe int StorageExecuteMCDevice(byte Action, STORAGE_DEVICE StorageDevice, MC_DEVICE* pMCDevice, uint Count)
        {
            return WithStorage(true, Storage => Storage.ExecuteMCDevice(Action, StorageDevice, pMCDevice, Count));
        }

        public static unsafe int StorageSaveTariffInfo(STORAGE_DEVICE StorageDevice, STORAGE_TARIFF_DESC* pDesc, uint Count)
        {
            // Takes no Action: tariff information is only ever written.
            return WithStorage(true, Storage => Storage.SaveTariffInfo(StorageDevice, pDesc, Count));
        }

        public static unsafe int StorageExecuteData(byte Action, STORAGE_DEVICE StorageDevice, REQ_DATA* pReqData, uint Count, ptrProcessCallBack fProcessCallBack)
        {
            return WithStorage(true, Storage => Storage.ExecuteData(Action, StorageDevice, pReqData, Count, fProcessCallBack));
        }

        /// <summary>Запись одного значения события журнала; IsLast - последнее значение, записи сохраняются</summary>
        public static unsafe int StorageExecuteJournalEvents(STORAGE_DEVICE StorageDevice, int JournalID, int SourceIndex, DATETIME EventDT, EVENT_VALUE* RValue, bool IsLast)
        {
            // Records are kept only when the call with IsLast set arrives.
            return WithStorage(true, Storage => Storage.ExecuteJournalEvents(StorageDevice, JournalID, SourceIndex, EventDT, RValue, IsLast));
        }
    }
}
