/*
 * Four InfoItem subclasses with the same shape. Each owns an unmanaged byte pointer, param, and
 * passes it to Module1.delete both from Afteradding and from Dispose(true). Only InfoItemSN
 * declares a constructor, which forwards captionID to the base. Dispose() calls Dispose(true) and
 * then GC.SuppressFinalize, so the runtime skips finalization for the object afterwards.
 */
using System;
using ZALTETRA;
using ZALTETRA.Config;
using ZALTETRA.Information;
using ZALTETRA.Communications;
using ZALTETRA.CommDevice;

namespace v1
{
	class InfoItemSimple : InfoItem, IDisposable
	{
		//Задаем поведение инфоитема после заполнения информации
		unsafe byte* param;

		unsafe void Afteradding()
		{
			Module1.delete(param);
		}

		#region IDisposable Members

		protected virtual unsafe void Dispose(bool disposing)
		{
			// With disposing false, nothing is released.
			if (disposing)
			{
				Module1.delete(param);
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion
	}

	class InfoItemSN : InfoItem, IDisposable
	{
		//заводской номер счётчика (SNUMB)
		public InfoItemSN(int captionID) : base(captionID) { }

		//Задаем поведение инфоитема после заполнения информации
		unsafe byte* param;
		unsafe void Afteradding()
		{
			Module1.delete(param);
		}

		#region IDisposable Members

		protected virtual unsafe void Dispose(bool disposing)
		{
			// With disposing false, nothing is released.
			if (disposing)
			{
				Module1.delete(param);
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion
	}

	class InfoItemSCSD : InfoItem, IDisposable
	{
		//Задаем поведение инфоитема после заполнения информации
		unsafe byte* param;
		unsafe void Afteradding()
		{
			Module1.delete(param);
		}

		#region IDisposable Members

		protected virtual unsafe void Dispose(bool disposing)
		{
			// With disposing false, nothing is released.
			if (disposing)
			{
				Module1.delete(param);
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion
	}

	class InfoCRC : InfoItem, IDisposable
	{
		//Задаем поведение инфоитема после заполнения информации
		unsafe byte* param;
		unsafe void Afteradding()
		{
			Module1.delete(param);
		}

		#region IDisposable Members

		protected virtual unsafe void Dispose(bool disposing)
		{
			// With disposing false, nothing is released.
			if (disposing)
			{
				Module1.delete(param);
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion
	}
}
