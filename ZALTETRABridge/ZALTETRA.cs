/*
 * Holds a native library handle, its name and a boxed ID. Init resets them to an empty state,
 * FreeDll releases the handle, and disposal frees it through the same path.
 */
using System;
using System.Runtime.InteropServices;

namespace ZALTETRABridge
{
    public partial class ZALTETRA : IDisposable
    {
        protected unsafe HINSTANCE__ *hdll;
        /// <summary>
        /// Stored as ValueType, so a Guid or any other value type is boxed here.
        /// </summary>
        private ValueType Id;
        private string dllName;

        public ZALTETRA()
        {
            this.Init();
        }

        private void Cleanup()
        {
            this.FreeDll();
        }

        public unsafe void Init()
        {
            this.hdll = null;
            this.dllName = "";
            this.Id = new Guid();
            this.fGetDllType = null;
            this.fGetDllDescription = null;
            this.fSetUserType = null;
            this.fSetLanguage = null;
            this.fShowSetting = null;
            this.fGetErrorDescription = null;
            this.fGetCaptionDescription = null;
        }

        public unsafe void FreeDll()
        {
            if (this.hdll != null)
            {
                Module1.FreeLibrary(this.hdll);
                // Clearing the handle makes repeated FreeDll calls, as in the disposal chain, do
                // nothing.
                this.hdll = null;
            }
        }

        public void SetID(ValueType idValue)
        {
            this.Id = idValue;
        }

        public ValueType GetID()
        {
            return this.Id;
        }

        public unsafe string GetName()
        {
            if (this.hdll == null)
            {
                // RiseException(1) is invoked when no library is loaded; SNReader guards its
                // GetName calls with isLoad.
                RiseException(1);
            }
            return this.dllName;
        }

        protected void InitDLL()
        {
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.Cleanup();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
