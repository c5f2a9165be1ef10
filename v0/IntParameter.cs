/*
 * An integer parameter that copies a four-byte native parameter block into its own allocation and
 * frees it with Module1.delete on dispose.
 */
using System;
using System.Runtime.InteropServices;

namespace v0
{
	class IntParameter : zaltetra.config.CParametr, IDisposable
	{
		unsafe byte* param;
		Int32 ReadLength;

		private unsafe void FreeParam()

		{
			Module1.delete(param);
		}
		/// <summary>
		/// Init runs first to set the caption, type and subgroup; the source param must supply at
		/// least four bytes, of which exactly four are copied.
		/// </summary>
		public unsafe void InitInt(Int32 CaptionID, byte ParamType, Int32 SubGroupIndex, byte* param, Int32 ReadLength)
		{
			Init(CaptionID, ParamType, SubGroupIndex);
			this.param = (byte*)(Module1.@new(4));
			Int32 i = 0;
			do
			{
				*((byte*)(this.param) + i * 1) = *((byte*)(param) + i * 1);
				i = i + 1;
			} while (i < 4);
				this.ReadLength = ReadLength;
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
