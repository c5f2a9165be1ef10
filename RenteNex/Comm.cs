/*
 * Keeps one shared Comm object in Comm_Dll.dll and gives Comm a dispose pattern that, when
 * disposing, resets the stored handle hComm to IntPtr.Zero.
 */
using System;
using System.Runtime.InteropServices;

namespace RenteNex
{
    class Comm_Dll
    {
        /// <summary>
        /// Single static instance used by every caller, such as Exchange.Send.
        /// </summary>
        public static Comm dll = new Comm();
    }

    partial class Comm: IDisposable
    {
        unsafe IntPtr hComm;
        public unsafe Comm()
        {
            hComm = IntPtr.Zero;
        }

        private unsafe void dk()
        {
            if (hComm != IntPtr.Zero)
            {
                Module1.FreeLibrary(IntPtr.Zero);
            }
            hComm = IntPtr.Zero;
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                dk();
            }
        }

        /// <summary>
        /// Runs the disposing cleanup, then tells the runtime not to finalize this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
