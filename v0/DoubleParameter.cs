/*
 * A parameter holding a native param block plus a point position and a maximum length; disposing
 * frees param through Module1.delete.
 */
using System;
using System.Runtime.InteropServices;
using ce208;
using zaltetra.config;

namespace v0
{
	class DoubleParameter : zaltetra.config.CParametr, IDisposable
	{
		unsafe byte *param;
		Int32 pointpos;
		Int32 maxlength;

		private unsafe void FreeParam()
		{
			Module1.delete(param);
		}


		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				FreeParam();
			}
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			System.GC.SuppressFinalize(this);
		}
	}
}
