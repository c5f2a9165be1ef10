/*
 * Concrete wrapper over ZALTETRA. Its constructor runs Init again and disposes the base if that
 * fails, and its disposal frees the loaded library before the base disposal runs.
 */
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace ZALTETRABridge
{
    public class Communication : ZALTETRA
    {
        public Communication()
        {
            bool initialized = false;
            try
            {
                this.Init();
                initialized = true;
            }
            finally
            {
                if (!initialized)
                {
                    // If Init throws, base disposal runs first and the exception still propagates
                    // from the constructor.
                    base.Dispose(true);
                }
            }
        }

        private void Cleanup()
        {
            this.FreeDll();
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.Cleanup();
                }
                finally
                {
                    // The base Dispose calls FreeDll again, which does nothing once the handle has
                    // been cleared.
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
