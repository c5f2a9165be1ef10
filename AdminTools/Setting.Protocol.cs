using System;
using System.Runtime.InteropServices;

namespace AdminTools
{
    /// <summary>
    /// Функции протокола хоста (модуль типа 3, ce308.Protocol: IEC61107 или DLT645): канал связи протокола
    /// и определение устройства по ответу на идентификацию (поиск в сети, cReport)
    /// </summary>
    public partial class cSetting
    {
        /// <summary>Канал связи загруженного протокола: модуль типа 4 по его пути</summary>
        public static unsafe int ProtocolSetCommunications(IntPtr pFileName)
        {
            // The communication module belongs to the loaded protocol, so nothing can be set until
            // a protocol module is loaded.
            LOADED_DLL Dll = GetLoadedDll(cConst.DLL_PROTOCOL, MAIN_DLL);
            if (Dll == null) return ERR_DLL_NOT_LOADED;
            // Only the file name taken from the path is checked against the communication module
            // list. A null pointer is read as an empty path.
            string Name = cMain.GetDllNameFromPath(Marshal.PtrToStringUni(pFileName) ?? "");
            if (GetDllList(cConst.DLL_COMM).Find(m => m.Name == Name) == null) return ERR_DLL_NOT_FOUND;
            // The protocol receives the caller's original pointer, not the converted string.
            return ((ce308.Protocol)Dll.Instance).SetCommDll((char*)pFileName);
        }

        /// <summary>
        /// Определение устройства по адресу сессии: описание версии (DeviceDllList[].Device[].Desc), в котором есть модель
        /// из ответа на идентификацию; нет такой версии - ERR_NO_DEVICE
        /// </summary>
        public static int ProtocolDeviceDetermination(SESSION Session, IntPtr Description)
        {
            LOADED_DLL Dll = GetLoadedDll(cConst.DLL_PROTOCOL, MAIN_DLL);
            if (Dll == null) return ERR_DLL_NOT_LOADED;
            ce308.Protocol Protocol = (ce308.Protocol)Dll.Instance;
            try
            {
                // The session is always closed in the finally block, on error and on success
                // alike. So by the time the search below runs, no session is open.
                Protocol.OpenSesWhithIdentif(Session, true);
            }
            catch (ce308.ProtocolException Ex)
            {
                // Only ERR_DEVICE keeps its message in DeviceErrorText. Other codes are returned
                // with no text.
                if (Ex.Code == ERR_DEVICE) DeviceErrorText = Ex.Message;
                return Ex.Code;
            }
            finally
            {
                Protocol.CloseSes();
            }
            // Null module or device lists count as empty. The first description that contains the
            // model wins, so when several match, the order of DeviceDllList decides.
            foreach (DEV_DLL_DESC Module in DeviceDllList ?? new DEV_DLL_DESC[0])
                foreach (TREE_DEVICE_DESC Device in Module.Device ?? new TREE_DEVICE_DESC[0])
                    if (Protocol.Model != "" && Device.Desc != null && Device.Desc.IndexOf(Protocol.Model, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        // The buffer length is MAX_STRING.Length, 256 characters.
                        WriteBuffer(Description, Device.Desc, cConst.MAX_STRING.Length);
                        return 0;
                    }
            return ERR_NO_DEVICE;
        }
    }
}
