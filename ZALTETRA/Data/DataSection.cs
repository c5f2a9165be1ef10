/*
 * Groups DataItems into a section that takes arrays of native records, splits them by DataID and
 * passes each item its share. For each item the whole array is scanned again, so the work grows
 * with items times records, and items with no matching records are not called. The static readMC
 * flag is cleared after the two data reads and at the start of GetDataDesc and GetDataInfo. Items
 * are looked up by ID through the base class GetItem and itemsDict.
 */
namespace ZALTETRA.Data
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.CompilerServices;
	using System.Runtime.Versioning;
	using ZALTETRA;

	public class DataSection : Section
	{
		public static bool readMC;

		public DataSection()
		{
		}

		/// <summary>
		/// Example: records with DataIDs 5, 7, 5 give item 5 a list of two CData objects and item 7
		/// a list of one; each CData is built from its native entry.
		/// </summary>
		public unsafe void GetData(SESSION Session, DATA* pData, uint Count, void* pProcessCallBack, bool* isOpenses)
		{
			for (int index = 0; index < base.itemsList.Count; index++)
			{
				List<CData> cDatas = new List<CData>();
				// The pointer is reset for each item, because every item scans the array from its
				// first entry.
				DATA* entry = pData;
				for (uint i = Count; i > 0; i = i - 1)
				{
					if (entry->DataID == base.itemsList[index].ItemID)
					{
						cDatas.Add(new CData(entry));
					}
					entry = entry + 1;
				}
				if (cDatas.Count > 0)
				{
					((DataItem)base.itemsList[index]).GetData(Session, cDatas, pProcessCallBack, isOpenses);
				}
			}
			DataSection.readMC = false;
		}

		/// <summary>
		/// Same grouping as GetData, using DATA40 entries and CData40 objects.
		/// </summary>
		public unsafe void GetData40(SESSION Session, DATA40* pData, uint Count, void* pProcessCallBack, bool* isOpenses)
		{
			for (int index = 0; index < base.itemsList.Count; index++)
			{
				List<CData40> cData40s = new List<CData40>();
				DATA40* entry = pData;
				for (uint i = Count; i > 0; i = i - 1)
				{
					if (entry->DataID == base.itemsList[index].ItemID)
					{
						cData40s.Add(new CData40(entry));
					}
					entry = entry + 1;
				}
				if (cData40s.Count > 0)
				{
					((DataItem)base.itemsList[index]).GetData40(Session, cData40s, pProcessCallBack, isOpenses);
				}
			}
			DataSection.readMC = false;
		}

		public unsafe void GetDataDesc(int DataID, DATA_DESC* pDesc)
		{
			DataSection.readMC = false;
			((DataItem)this.GetItem(DataID)).GetDataDesc(pDesc);
		}

		/// <summary>
		/// Every item gets the full array and searches it for its own ID, so each item fills at
		/// most the first entry with that ID.
		/// </summary>
		public unsafe void GetDataInfo(SESSION Session, DATA_INFO* pDataInfo, uint Count, bool* isOpenses)
		{
			DataSection.readMC = false;
			for (int i = 0; i < base.itemsList.Count; i++)
			{
				((DataItem)base.itemsList[i]).GetDataInfo(Session, pDataInfo, Count, isOpenses);
			}
		}

		public unsafe void GetMCDesc(int DataID, int Index, MC_DESC* pDesc)
		{
			((DataItem)this.GetItem(DataID)).GetMCDesc(Index, pDesc);
		}

		/// <summary>
		/// The handlers receive pointers into the caller's array rather than copied entries.
		/// </summary>
		public unsafe void GetMCInfo(SESSION Session, MC_INFO* pMCInfo, uint Count, void* pProcessCallBack, bool* isOpenses)
		{
			List<IntPtr> intPtrs;
			for (int index = 0; index < base.itemsList.Count; index++)
			{
				int itemID = base.itemsList[index].ItemID;
				intPtrs = new List<IntPtr>();
				intPtrs.Clear();
				MC_INFO* entry = pMCInfo;
				for (uint i = Count; i > 0; i = i - 1)
				{
					if (entry->DataID == itemID)
					{
						intPtrs.Add(new IntPtr(entry));
					}
					entry = entry + 1;
				}
				if (intPtrs.Count > 0)
				{
					((DataItem)base.itemsList[index]).GetMCInfo(Session, intPtrs, pProcessCallBack, isOpenses);
				}
				intPtrs.Clear();
			}
		}

		public unsafe void GetTariffDesc(int DataID, int Index, TARIFF_DESC* pDesc)
		{
			((DataItem)this.GetItem(DataID)).GetTariffDesc(Index, pDesc);
		}

		/// <summary>
		/// Only the dictionary is checked; itemsList is not searched.
		/// </summary>
		public bool IsItem(int DataID)
		{
			return this.itemsDict.ContainsKey(DataID);
		}
	}
}
