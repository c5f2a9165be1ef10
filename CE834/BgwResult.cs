/*
 * Holds an integer error code, zero by default, and an optional message, with a disposal pattern
 * whose overridable hook does nothing.
 */
using System;
using System.Runtime.InteropServices;

namespace CE834
{
    public class BgwResult : IDisposable
    {
        public int ErrorCode;
        public string ErrorMessage;
        /// <summary>
        /// Copies only ErrorCode, so the new instance's ErrorMessage stays null.
        /// </summary>
        public BgwResult(BgwResult other)
        {
            ErrorCode = other.ErrorCode;
        }

        public BgwResult() =>
            ErrorCode = 0;

        private void InitializeComponent()
        {
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
