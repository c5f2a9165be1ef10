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
			if(hProt != null)
			{
				Module1.FreeLibrary(0);
			}
			hProt = null;
		}
		public string GetError()
		{
			return errorCaption;
		}
		private unsafe HINSTANCE__* hProt = null;
		private unsafe HINSTANCE__* hComm = null;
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
