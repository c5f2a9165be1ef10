using System;



namespace ce308
{
    public partial class Protocol : IDisposable
    {
        public unsafe Protocol()
		{
		}
		public bool isRadioChanel = false;
		unsafe void ReleaseResources()
		{
			// hProt is the only guard; once it is cleared below, a second Dispose skips the
			// release.
			if(hProt != IntPtr.Zero)
			{
				Module1.FreeLibrary(0);
			}
			// Cleared even when nothing was released, so repeated calls stay harmless.
			hProt = IntPtr.Zero;
		}
		public string GetError()
		{
			return errorCaption;
		}
		private IntPtr hProt = IntPtr.Zero;
		private IntPtr hComm = IntPtr.Zero;
		private string errorCaption = "";
		public unsafe byte[] Read(char* pIdentifier, byte* param, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool isoterwise)
		{
			return Read(pIdentifier, 0, param, isoterwise);
		}
		public unsafe void ReadMAKAddress(char* pIdentifier)
		{
			ZALTETRA.Tools.StrToWchar(GetCEAddress(), pIdentifier);
		}
		public unsafe string ReadToString(char* pIdentifier, byte* param, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool isoterwise)
		{
            byte[] b = Read(pIdentifier, param, isoterwise);
			return ZALTETRA.Tools.ToString(b, (uint)b.Length);
		}
		protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			// Resources are released only on an explicit Dispose; the false path does nothing.
			if(disposing)
			{
				ReleaseResources();
			}
		}
		public void Dispose()
		{

			Dispose(true);

            GC.SuppressFinalize(this);
        }
	}
}
