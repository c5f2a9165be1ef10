using System;
using System.Runtime.InteropServices;

namespace AdminTools
{
    /// <summary>
    /// Соединения хоста: канал связи (модуль типа 4) и хранилище (модуль типа 5) - состояние, подключение,
    /// связь с устройством и передача пакетов обмена монитору программы
    /// </summary>
    public partial class cSetting
    {
        #region Коды ошибок соединений, хранилища и печати (тексты - в языковом модуле хоста)
        public const int ERR_NOT_CONNECTED = 5;
        public const int ERR_CONNECT = 6;
        public const int ERR_EXCHANGE = 7;
        public const int ERR_TIMEOUT = 8;
        public const int ERR_NO_DEVICE = 9;
        public const int ERR_FILE = 10;
        public const int ERR_CANCELED = 11;
        #endregion

        #region Действия монитора обмена
        public const byte MONITOR_SEND = 3;
        public const byte MONITOR_RECEIVE = 4;
        #endregion

        /// <summary>Соединение модуля канала связи или хранилища</summary>
        public interface IConnection
        {
            bool Connected { get; }
            int Activate(byte[] Setting);
            int DeActivate();
        }

        /// <summary>Канал связи (модуль типа 4). Протокол получает подключённый канал из ConnectedChannel</summary>
        public interface ICommChannel : IConnection
        {
            //Action: 1 - связь с устройством, 0 - завершение связи
            int ConnectToDevice(byte Action, byte[] Setting);
            int Send(byte[] Buffer, int Count);
            //ждёт первые байты не дольше TimeOut мс и возвращает принятые (не более Count)
            int Receive(byte[] Buffer, int Count, int TimeOut, out int ReceiveCount);
        }

        /// <summary>Загруженный и подключённый канал связи (null - канала нет или он не подключён)</summary>
        public static ICommChannel ConnectedChannel()
        {
            LOADED_DLL Dll;
            // Returns null when no comm module is loaded, when its instance is not an
            // ICommChannel, or when it is not connected, so callers only need to test for null.
            ICommChannel Channel = GetConnection(cConst.DLL_COMM, out Dll) as ICommChannel;
            return Channel != null && Channel.Connected ? Channel : null;
        }

        //Соединение загруженного модуля канала связи или хранилища
        private static IConnection GetConnection(byte DllType, out LOADED_DLL Dll)
        {
            // Only comm and storage types are looked up. Any other type gives a null Dll, which
            // the Activate and DeActivate wrappers report as ERR_DLL_NOT_LOADED.
            Dll = (DllType == cConst.DLL_COMM || DllType == cConst.DLL_STORAGE) ? GetLoadedDll(DllType, MAIN_DLL) : null;
            return Dll == null ? null : Dll.Instance as IConnection;
        }

        public static unsafe int GetConnectionState(byte DllType, byte* pState)
        {
            LOADED_DLL Dll;
            IConnection Connection = GetConnection(DllType, out Dll);
            *pState = 0;
            if (DllType != cConst.DLL_COMM && DllType != cConst.DLL_STORAGE) return ERR_FUNCTION_NOT_FOUND;
            if (Connection != null && Connection.Connected) *pState = cConst.CONNECTED;
            return 0;
        }

        public static int ActivateConnection(byte DllType, IntPtr ParentHWND)
        {
            LOADED_DLL Dll;
            IConnection Connection = GetConnection(DllType, out Dll);
            if (Dll == null) return ERR_DLL_NOT_LOADED;
            if (Connection == null) return ERR_FUNCTION_NOT_FOUND;
            // Activate receives the module's stored Setting bytes, and its result code is returned
            // unchanged.
            return Connection.Activate(Dll.Setting);
        }

        public static int DeActivateConnection(byte DllType)
        {
            LOADED_DLL Dll;
            IConnection Connection = GetConnection(DllType, out Dll);
            if (Dll == null) return ERR_DLL_NOT_LOADED;
            if (Connection == null) return ERR_FUNCTION_NOT_FOUND;
            return Connection.DeActivate();
        }

        /// <summary>Связь канала с устройством сессии (Action 1) и её завершение (0)</summary>
        public static int CommConnectToDevice(byte Action, SESSION Session, IntPtr ParentHWND)
        {
            LOADED_DLL Dll;
            ICommChannel Channel = GetConnection(cConst.DLL_COMM, out Dll) as ICommChannel;
            if (Dll == null) return ERR_DLL_NOT_LOADED;
            if (Channel == null) return ERR_FUNCTION_NOT_FOUND;
            return Channel.ConnectToDevice(Action, Dll.Setting);
        }

        /// <summary>Передать пакет обмена (MONITOR_SEND, MONITOR_RECEIVE) монитору программы, если он задан для типа модуля</summary>
        public static void ExchangeMonitor(byte DllType, string DllName, byte Action, byte[] Package, int Count)
        {
            // These are skipped silently: module types beyond the MonitorCallBack array, types
            // with no callback, and an empty or negative Count.
            ptrMonitorCallBack fMonitor = DllType < MonitorCallBack.Length ? MonitorCallBack[DllType] : null;
            if (fMonitor == null || Count <= 0) return;

            // The stamp is local time with milliseconds, and each field is narrowed to ushort.
            DateTime Now = DateTime.Now;
            DATETIME DT = new DATETIME();
            DT.Year = (ushort)Now.Year;
            DT.Month = (ushort)Now.Month;
            DT.Day = (ushort)Now.Day;
            DT.Hour = (ushort)Now.Hour;
            DT.Min = (ushort)Now.Minute;
            DT.Sec = (ushort)Now.Second;
            DT.MSec = (ushort)Now.Millisecond;

            // The name and the package are copied to unmanaged memory that lives only for the
            // callback. The finally block frees both even if the copy or the callback throws.
            IntPtr pName = Marshal.StringToHGlobalUni(DllName);
            IntPtr pPackage = Marshal.AllocHGlobal(Count);
            try
            {
                Marshal.Copy(Package, 0, pPackage, Count);
                // The name length is in UTF-16 characters, not bytes. A Count above Package.Length
                // makes Marshal.Copy throw before the callback runs.
                fMonitor(DllType, pName, (uint)DllName.Length, Action, DT, pPackage, (uint)Count);
            }
            finally
            {
                Marshal.FreeHGlobal(pPackage);
                Marshal.FreeHGlobal(pName);
            }
        }
    }
}
