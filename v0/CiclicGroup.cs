/*
 * A group that keeps its own copy of a four-byte native parameter block, allocated with
 * Module1.@new and freed with Module1.delete on dispose, together with a read length and a value
 * count.
 */
using System;
using System.Runtime.InteropServices;

namespace v0
{
	class CiclicGroup : zaltetra.config.CGroup, IDisposable
	{
		unsafe byte* param;

		Int32 ReadLength;
		Int32 ValuesCount;
		private unsafe void FreeParam()
		{
			Module1.delete(param);
		}
		/// <summary>
		/// param must point to at least four readable bytes; exactly four are copied.
		/// </summary>
		public unsafe CiclicGroup(Int32 CaptionID, byte* param, Int32 ReadLength, Int32 ValuesCount)
		{
			Init(CaptionID);
			this.param = (byte*)(Module1.@new(4));
			Int32 i = 0;
			do
			{
				*((byte*)(this.param) + i * 1) = *((byte*)(param) + i * 1);
				i = i + 1;
			} while (i < 4);
				this.ReadLength = ReadLength;
			this.ValuesCount = ValuesCount;
		}

		protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				Module1.delete(param);
			}
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			System.GC.SuppressFinalize(this);
		}
	}
}
