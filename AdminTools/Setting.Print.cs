using System;
using System.Runtime.InteropServices;
using AdminTools.Stubs;

namespace AdminTools
{
    /// <summary>
    /// Печать конфигурации (бывший print.dll): вызовы Print* передаются модулю печати
    /// </summary>
    public partial class cSetting
    {
        /// <summary>
        /// ParentHWND is accepted but never passed on, so the print module activates without a
        /// parent window.
        /// </summary>
        public static int PrintActivate(IntPtr ParentHWND)
        {
            return TextPrint.Activate();
        }

        public static int PrintDeActivate()
        {
            return TextPrint.DeActivate();
        }

        /// <summary>Устройство печати: строка "путь модуля устройств|номер версии"</summary>
        public static int PrintLoadDevice(IntPtr pFileName)
        {
            // A null pointer is passed on as an empty string, so TextPrint.LoadDevice never
            // receives null.
            return TextPrint.LoadDevice(pFileName == IntPtr.Zero ? "" : Marshal.PtrToStringUni(pFileName));
        }

        public static int PrintFreeDevice()
        {
            return TextPrint.FreeDevice();
        }

        /// <summary>
        /// The pointer is passed through unchanged. The caller owns the DEVICE_INFORMATION buffer
        /// and must keep it valid for the whole call.
        /// </summary>
        public static unsafe int PrintExecuteDeviceInfo(byte Action, STORAGE_DEVICE StorageDevice, DEVICE_INFORMATION* pInfo)
        {
            return TextPrint.ExecuteDeviceInfo(Action, StorageDevice, pInfo);
        }

        public static unsafe int PrintExecuteValue(byte Action, STORAGE_DEVICE StorageDevice, REQ_VALUE* Value, uint Count, ptrProcessCallBack fProcessCallBack)
        {
            return TextPrint.ExecuteValue(Action, StorageDevice, Value, Count, fProcessCallBack);
        }
    }
}
