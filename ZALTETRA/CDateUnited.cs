/*
 * Indexes a caller-owned array of DATA records by a text key of DataID, MCID, TariffID and the
 * record time down to the minute, and then sets the state field of matching records in bulk.
 * CreateDict must run first, because it is the only place the dictionary is created.
 * SetAllByDTPriznak walks the stored addresses and writes straight into the caller's records, so
 * that array must stay in place while this object is used. Dispose only empties the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ZALTETRA
{
	internal class CDateUnited : IDisposable
	{
		/// <summary>
		/// Maps each key to the address of the first DATA record that produced it; the records
		/// themselves belong to the caller.
		/// </summary>
		private Dictionary<string, IntPtr> cValueList;

		private int count;

		public CDateUnited()
		{
		}

		private void ClearValues()
		{
			this.cValueList.Clear();
		}

		/// <summary>
		/// When keys repeat, only the first address is kept, for example for two records with the
		/// same IDs whose times differ only in seconds. A Count of zero or less leaves an empty
		/// dictionary.
		/// </summary>
		public unsafe void CreateDict(DATA* data, int Count)
		{
			this.cValueList = new Dictionary<string, IntPtr>(500);
			if (0 < Count)
			{
				DATA* dataPointer = data;
				int count = Count;
				do
				{
					string key = CDateUnited.MakeKeyValue(dataPointer);
					if (!this.cValueList.ContainsKey(key))
					{
						IntPtr intPtr = new IntPtr((void*)dataPointer);
						this.cValueList.Add(key, intPtr);
					}
					dataPointer++;
					count--;
				}
				while (count > 0);
			}
		}

		/// <summary>
		/// An MCID or TariffID below zero matches any value. priznak chooses which record times are
		/// updated relative to dt: 0 later, 1 later or equal, 2 earlier, 3 earlier or equal, 4
		/// equal; any other value updates none. For example, priznak 1 with dt at 12:00 updates
		/// records at 12:00 and 13:00 but not one at 11:59. The match count is written to findCount
		/// even when it is zero.
		/// </summary>
		public unsafe void SetAllByDTPriznak(int DataID, int MCID, int TariffID, DateTime dt, int statevalue, int priznak, int* findCount)
		{
			int num = 0;
			Dictionary<string, IntPtr>.Enumerator enumerator = this.cValueList.GetEnumerator();
			if (enumerator.MoveNext())
			{
				do
				{
					IntPtr value = enumerator.Current.Value;
					DATA* dataPointer = (DATA*)((void*)value);
					if (dataPointer->DataID == DataID && (MCID < 0 || dataPointer->MCID == MCID) && (TariffID < 0 || dataPointer->TariffID == TariffID))
					{
						DateTime dateTime = Tools.ToDateTime(dataPointer->DT);
						int num1 = priznak;
						if (num1 == 0)
						{
							if (dateTime <= dt)
							{
								continue;
							}
						}
						else if (num1 == 1)
						{
							if (dateTime < dt)
							{
								continue;
							}
						}
						else if (num1 == 2)
						{
							if (dateTime >= dt)
							{
								continue;
							}
						}
						else if (num1 == 3)
						{
							if (dateTime > dt)
							{
								continue;
							}
						}
						else if (num1 != 4 || dateTime != dt)
						{
							continue;
						}
						num = num + 1;
						dataPointer->state = statevalue;
					}
				}
				while (enumerator.MoveNext());
			}
			*findCount = num;
		}

		private static string MakeKeyValue(int DataID, int MCID, int TariffID, DateTime dt)
		{
			return CDateUnited.MakeKeyValue(DataID, MCID, TariffID, (ushort)dt.Year, (ushort)dt.Month, (ushort)dt.Day, (ushort)dt.Hour, (ushort)dt.Minute);
		}

		private static unsafe string MakeKeyValue(DATA* data)
		{
			return CDateUnited.MakeKeyValue(data->DataID, data->MCID, data->TariffID, data->DT.Year, data->DT.Month, data->DT.Day, data->DT.Hour, data->DT.Minute);
		}

		/// <summary>
		/// Fields are joined by a comma and a space with no zero padding, so DataID 1, MCID 2,
		/// TariffID 3 at 10:05 gives a key starting "1, 2, 3, " and ending ", 10, 5".
		/// </summary>
		private static string MakeKeyValue(int DataID, int MCID, int TariffID, ushort Year, ushort Month, ushort Day, ushort Hour, ushort Min)
		{
			object[] dataID = new object[] { DataID, MCID, TariffID, Year, Month, Day, Hour, Min };
			return string.Format("{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}", dataID);
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				this.cValueList.Clear();
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
