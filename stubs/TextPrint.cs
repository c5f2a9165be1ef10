// Заглушка print.dll (печать конфигурации устройства): вместо печати пишет переданные программой сведения об устройстве
// и значения конфигурации в текстовый файл папки программы PRINT\<идентификатор>_<дата>.txt (UTF-8).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace AdminTools.Stubs
{
    public static unsafe class TextPrint
    {
        public const string FOLDER = "PRINT";

        private static bool Active = false;
        private static string Device = "";      //модуль устройств и версия
        private static string FileName = "";    //файл печатаемого документа

        public static int Activate()
        {
            Active = true;
            FileName = "";
            return 0;
        }

        public static int DeActivate()
        {
            Active = false;
            Device = "";
            FileName = "";
            return 0;
        }

        //Устройство: строка "путь модуля устройств|номер версии"
        public static int LoadDevice(string Name)
        {
            if (!Active) return cSetting.ERR_NOT_CONNECTED;
            int Bar = Name.LastIndexOf('|');
            if (Bar <= 0) return cSetting.ERR_NO_DEVICE;
            string Module = Name.Substring(0, Bar);
            Module = Module.Substring(Module.LastIndexOfAny(new[] { '\\', '/' }) + 1);
            if (Module.LastIndexOf('.') > 0) Module = Module.Substring(0, Module.LastIndexOf('.'));
            Device = Module + ", версия " + Name.Substring(Bar + 1);
            FileName = "";
            return 0;
        }

        public static int FreeDevice()
        {
            Device = "";
            FileName = "";
            return 0;
        }

        public static int ExecuteDeviceInfo(byte Action, cSetting.STORAGE_DEVICE StorageDevice, cSetting.DEVICE_INFORMATION* pInfo)
        {
            int Result = Begin(StorageDevice);
            if (Result != 0) return Result;
            return Write("Описание: " + ReadText(pInfo->Description), "Заводской номер: " + ReadText(pInfo->SerialNumber), "");
        }

        public static int ExecuteValue(byte Action, cSetting.STORAGE_DEVICE StorageDevice, cSetting.REQ_VALUE* Value, uint Count, cSetting.ptrProcessCallBack fProcessCallBack)
        {
            int Result = FileName == "" ? Begin(StorageDevice) : 0;
            for (int i = 0; i < Count && Result == 0; i++)
            {
                Result = Write("Конфигурация " + Value[i].ID + ", группа " + Value[i].GroupID + ", параметр " + Value[i].ParameterID + ", значение " + Value[i].ValueID + ": " + ValueText(Value[i]));
                if (Result == 0) Value[i].State = 1;
                if (Result == 0 && fProcessCallBack != null && fProcessCallBack(1) == 0) Result = cSetting.ERR_CANCELED;
            }
            return Result;
        }

        //Новый документ: PRINT\<идентификатор или адрес>_<дата>.txt с заголовком
        private static int Begin(cSetting.STORAGE_DEVICE StorageDevice)
        {
            if (!Active) return cSetting.ERR_NOT_CONNECTED;
            if (Device == "") return cSetting.ERR_NO_DEVICE;
            string Identifier = ReadText(StorageDevice.pIdentifier).Trim();
            string Name = Identifier != "" ? Identifier : StorageDevice.dNetAddress + "_" + StorageDevice.dAddress;
            foreach (char c in Path.GetInvalidFileNameChars().Concat(new[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' })) Name = Name.Replace(c, '_');
            DateTime Now = DateTime.Now;
            FileName = Path.Combine(cMain.PROG_FOLDER, FOLDER, Name + "_" + Now.ToString("yyyyMMdd_HHmmss") + ".txt");
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(FileName));
                File.WriteAllText(FileName, "", Encoding.UTF8);
            }
            catch (Exception)
            {
                FileName = "";
                return cSetting.ERR_FILE;
            }
            return Write("Устройство: " + Device, "Идентификатор: " + Identifier + ", сетевой адрес: " + StorageDevice.dNetAddress + ", адрес: " + StorageDevice.dAddress, "Дата: " + Now.ToString("dd.MM.yyyy HH:mm:ss"));
        }

        private static int Write(params string[] Lines)
        {
            try
            {
                File.AppendAllLines(FileName, Lines, Encoding.UTF8);
            }
            catch (Exception)
            {
                return cSetting.ERR_FILE;
            }
            return 0;
        }

        private static string ReadText(IntPtr pText)
        {
            return pText == IntPtr.Zero ? "" : Marshal.PtrToStringUni(pText);
        }

        //Значение по типу буфера конфигурации: 0 - целое, 1 - дробное, 2 - дата и время, 3 - строка, иначе - байты
        private static string ValueText(cSetting.REQ_VALUE Value)
        {
            if (Value.VBuffer == IntPtr.Zero) return "";
            if (Value.VType == 0 && Value.VSize >= 8) return Marshal.ReadInt64(Value.VBuffer).ToString();
            if (Value.VType == 1 && Value.VSize >= 8) return BitConverter.Int64BitsToDouble(Marshal.ReadInt64(Value.VBuffer)).ToString(CultureInfo.CurrentCulture);
            if (Value.VType == 2 && Value.VSize >= sizeof(cSetting.DATETIME))
            {
                cSetting.DATETIME DT = *(cSetting.DATETIME*)Value.VBuffer;
                return DT.Day.ToString("D2") + "." + DT.Month.ToString("D2") + "." + DT.Year.ToString("D4") + " " + DT.Hour.ToString("D2") + ":" + DT.Min.ToString("D2") + ":" + DT.Sec.ToString("D2");
            }
            if (Value.VType == 3) return Marshal.PtrToStringUni(Value.VBuffer, (int)Value.VSize / 2).TrimEnd('\0');
            byte[] Bytes = new byte[Value.VSize];
            Marshal.Copy(Value.VBuffer, Bytes, 0, Bytes.Length);
            return BitConverter.ToString(Bytes);
        }
    }
}
