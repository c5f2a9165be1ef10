using System;
using System.Runtime.InteropServices;
using AdminTools;

// Описатель загруженного модуля (HMODULE); модули - управляемые объекты модулей хоста (cSetting.DllModules)
public struct HINSTANCE__
{
    /// <summary>
    /// Only the pointer type is used: hdll holds a GCHandle value cast to it, and no field is read
    /// through it.
    /// </summary>
    public int unused;
}

namespace ZALTETRABridge
{
    public partial class ZALTETRA
    {
        //точки входа модуля (GetProcAddress): методы модуля с этими именами
        private Func<byte> fGetDllType;
        /// <summary>
        /// Optional entry points are null when the module has no matching method; calls that need
        /// one go through Proc and throw instead.
        /// </summary>
        private Func<string> fGetDllDescription;
        private Func<int, int> fSetUserType;
        private Func<uint, int> fSetLanguage;
        private Func<IntPtr, int> fShowSetting;
        private Func<int, string> fGetErrorDescription;
        private Func<int, string> fGetCaptionDescription;

        /// <summary>Загрузка модуля канала связи по пути (LoadLibrary): модуль хоста с именем файла</summary>
        public unsafe void Load(string path)
        {
            this.FreeDll();
            string name = cMain.GetDllNameFromPath(path);
            cSetting.DLL_MODULE module = cSetting.DllModules.Find(m => m.DllType == cConst.DLL_COMM && m.Name == name);
            if (module == null)
            {
                // RiseException always throws, so module is non-null below.
                RiseException(cSetting.ERR_DLL_NOT_FOUND);
            }
            // The handle keeps the created module object reachable, and GetProc turns it back into
            // that object; the pointer value is a handle, not an address.
            this.hdll = (HINSTANCE__*)GCHandle.ToIntPtr(GCHandle.Alloc(module.Create())).ToPointer();
            this.dllName = name + ".dll";
            this.fGetDllType = this.GetProc<Func<byte>>("GetDllType");
            this.fGetDllDescription = this.GetProc<Func<string>>("GetDllDescription");
            this.fSetUserType = this.GetProc<Func<int, int>>("SetUserType");
            this.fSetLanguage = this.GetProc<Func<uint, int>>("SetLanguage");
            this.fShowSetting = this.GetProc<Func<IntPtr, int>>("ShowSetting");
            this.fGetErrorDescription = this.GetProc<Func<int, string>>("GetErrorDescription");
            this.fGetCaptionDescription = this.GetProc<Func<int, string>>("GetCaptionDescription");
        }

        //функция модуля по имени или null
        protected unsafe T GetProc<T>(string name) where T : class
        {
            if (this.hdll == null)
            {
                RiseException(cSetting.ERR_DLL_NOT_LOADED);
            }
            object module = GCHandle.FromIntPtr(new IntPtr(this.hdll)).Target;
            // With throwOnBindFailure false, CreateDelegate returns null when the module has no
            // instance method with this exact name and a matching signature.
            return Delegate.CreateDelegate(typeof(T), module, name, false, false) as T;
        }

        //функция модуля, которая должна быть
        protected T Proc<T>(string name) where T : class
        {
            T proc = this.GetProc<T>(name);
            if (proc == null)
            {
                RiseException(cSetting.ERR_FUNCTION_NOT_FOUND);
            }
            return proc;
        }

        /// <summary>Исключение с описанием ошибки модуля (или загрузки модуля)</summary>
        protected unsafe void RiseException(int code)
        {
            string text;
            // Module text is used only when a module is loaded and has GetErrorDescription;
            // otherwise every code except ERR_FUNCTION_NOT_FOUND gets the not-loaded text.
            if (this.hdll != null && this.fGetErrorDescription != null)
            {
                text = this.fGetErrorDescription(code);
            }
            else
            {
                text = code == cSetting.ERR_FUNCTION_NOT_FOUND ? "Функция модуля не найдена" : "Модуль не загружен";
            }
            throw new Exception(text);
        }

        //код ошибки модуля - исключение
        private void Check(int result)
        {
            // Zero is success; any other value is a module error code passed on to RiseException.
            if (result != 0)
            {
                RiseException(result);
            }
        }

        public void ShowSetting()
        {
            if (this.fShowSetting == null)
            {
                RiseException(cSetting.ERR_FUNCTION_NOT_FOUND);
            }
            this.fShowSetting(IntPtr.Zero);
        }

        public byte[] GetSettings()
        {
            return this.Proc<Func<byte[]>>("GetSettings")();
        }

        public void SetSettings(byte[] settings)
        {
            this.Check(this.Proc<Func<byte[], int>>("SetSettings")(settings));
        }

        public string[] GetModulesDescriptions()
        {
            return this.Proc<Func<string[]>>("GetModulesDescriptions")();
        }

        public void Activate()
        {
            this.Check(this.Proc<Func<int>>("Activate")());
        }

        public void DeActivate()
        {
            this.Check(this.Proc<Func<int>>("DeActivate")());
        }

        public void Connect(bool open, string id)
        {
            this.Check(this.Proc<Func<bool, string, int>>("Connect")(open, id));
        }

        public void Send(byte[] data)
        {
            this.Check(this.Proc<Func<byte[], int, int>>("Send")(data, data.Length));
        }

        private delegate int ReceiveProc(byte[] buffer, int count, int timeOut, out int receiveCount);

        /// <summary>Принятые байты: ждёт первые не дольше timeOut мс (ничего не принято - пустой массив)</summary>
        public byte[] Receive(int timeOut)
        {
            // At most 1024 bytes per call; the result is trimmed to the count the module reports,
            // so 0 gives an empty array.
            byte[] buffer = new byte[1024];
            int count;
            this.Check(this.Proc<ReceiveProc>("Receive")(buffer, buffer.Length, timeOut, out count));
            byte[] result = new byte[count];
            Array.Copy(buffer, result, count);
            return result;
        }
    }
}
