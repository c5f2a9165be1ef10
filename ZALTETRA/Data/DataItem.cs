/*
 * A tree node for one data ID that answers data requests either by raising its own events or by
 * splitting records among its child DataMC objects. InitDataItem must run before AddMC, AddTarif
 * or any query, because it creates the MC and tariff lists and sets the readByMC and isFixedPeriod
 * flags that steer GetData, GetData40 and GetDataInfo. When readByMC is set, records are grouped
 * by MCID, which matches each MC's position in MCList because AddMC assigns it that way. The
 * descriptor methods copy counts and settings into structs supplied by the caller.
 */
namespace ZALTETRA.Data
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.CompilerServices;
	using System.Runtime.Versioning;
	using ZALTETRA;

	public class DataItem : TreeItem
	{
		public event GetDataItemEventHandler OnGetData;

		public event GetDataInfoEventHandler OnGetDataInfo;

		public event GetDataItem40EventHandler OnGetData40;

		public event GetDataLastIndexEventHandler OnGetDataLastIndex;

		/// <summary>
		/// The position in this list is the MC's MCID, and GetData and GetMCInfo rely on that to
		/// find an MC from the ID stored in a record.
		/// </summary>
		public List<DataMC> MCList;

		private List<int> TarifsList;

		/// <summary>
		/// Static and shared by all instances; it is set just before each FindAll so the static
		/// predicates, which cannot capture a loop variable, know which MC index to match.
		/// </summary>
		private static int mcIsCurr = 0;

		private byte EditType;

		private byte ValueType;

		private byte PeriodType;

		private ushort PeriodCount;

		private bool isFixedPeriod;

		private bool readByMC;

		public DataItem(int ID, int CaptionID, byte Visible, int ParentID, byte ItemType, byte sectionType)
		{
			this.Init(ID, CaptionID, Visible, ParentID, ItemType, sectionType);
		}

		public DataItem(int ID, int CaptionID, bool Visible)
		{
			this.Init(ID, CaptionID, Visible);
		}

		/// <summary>
		/// MCID is taken from the count before the add, so the first MC gets 0, the second 1, and
		/// so on.
		/// </summary>
		public void AddMC(DataMC mc)
		{
			mc.MCID = this.MCList.Count;
			this.MCList.Add(mc);
		}

		/// <summary>
		/// A tariff's ID is its position in this list, as GetTariffDesc reports.
		/// </summary>
		public void AddTarif(int TarifCaptionID)
		{
			this.TarifsList.Add(TarifCaptionID);
		}

		private static bool FindMCID(CData entity)
		{
			return entity.MCID == DataItem.mcIsCurr;
		}

		private static bool FindMCID40(CData40 entity)
		{
			return entity.MCID == DataItem.mcIsCurr;
		}

		/// <summary>
		/// The event is copied to a local before the null check, so a handler removed between the
		/// check and the call cannot cause a null invocation.
		/// </summary>
		protected unsafe void raise_OnGetData(SESSION session, List<CData> datas, void* pProcessCallBack, bool* isOpenSes)
		{
			GetDataItemEventHandler handler = this.OnGetData;
			if (handler != null)
			{
				handler(session, datas, pProcessCallBack, isOpenSes);
			}
		}

		protected unsafe void raise_OnGetDataInfo(SESSION session, DATA_INFO* pDataInfo, bool* isOpenSes)
		{
			GetDataInfoEventHandler handler = this.OnGetDataInfo;
			if (handler != null)
			{
				handler(session, pDataInfo, isOpenSes);
			}
		}

		protected unsafe void raise_OnGetData40(SESSION session, List<CData40> datas, void* pProcessCallBack, bool* isOpenSes)
		{
			GetDataItem40EventHandler handler = this.OnGetData40;
			if (handler != null)
			{
				handler(session, datas, pProcessCallBack, isOpenSes);
			}
		}

		/// <summary>
		/// Returns 0 when no handler is attached.
		/// </summary>
		protected uint raise_OnGetDataLastIndex()
		{
			GetDataLastIndexEventHandler handler = this.OnGetDataLastIndex;
			if (handler != null)
			{
				return handler();
			}
			return 0;
		}

		/// <summary>
		/// Without readByMC the whole list goes to OnGetData. Otherwise each MC index collects the
		/// records with that MCID, and MCs with no records are skipped. Example: MCIDs 0, 2, 0 with
		/// three MCs give MC 0 two records, MC 2 one and MC 1 none. A record whose MCID is outside
		/// 0..Count-1 goes nowhere.
		/// </summary>
		public unsafe void GetData(SESSION Session, List<CData> datas, void* pProcessCallBack, bool* IsOpenSes)
		{
			if (!this.readByMC)
			{
				this.raise_OnGetData(Session, datas, pProcessCallBack, IsOpenSes);
				return;
			}
			for (int index = 0; index < this.MCList.Count; index++)
			{
				DataItem.mcIsCurr = index;
				List<CData> lists = datas.FindAll(new Predicate<CData>(DataItem.FindMCID));
				if (lists.Count > 0)
				{
					this.MCList[index].GetData(Session, lists, pProcessCallBack, IsOpenSes);
				}
			}
		}

		/// <summary>
		/// Same split as GetData, for CData40 records and OnGetData40.
		/// </summary>
		public unsafe void GetData40(SESSION Session, List<CData40> datas, void* pProcessCallBack, bool* IsOpenSes)
		{
			if (!this.readByMC)
			{
				this.raise_OnGetData40(Session, datas, pProcessCallBack, IsOpenSes);
				return;
			}
			for (int index = 0; index < this.MCList.Count; index++)
			{
				DataItem.mcIsCurr = index;
				List<CData40> lists = datas.FindAll(new Predicate<CData40>(DataItem.FindMCID40));
				if (lists.Count > 0)
				{
					this.MCList[index].GetData40(Session, lists, pProcessCallBack, IsOpenSes);
				}
			}
		}

		public unsafe void GetDataDesc(DATA_DESC* pDesc)
		{
			pDesc->MCCount = this.MCList.Count;
			pDesc->TariffCount = this.TarifsList.Count;
			// EditType is reported as 1 for a variable period and 0 for a fixed one; it is derived
			// from isFixedPeriod, not from the EditType field.
			int variablePeriod = ((!this.isFixedPeriod) ? 1 : 0);
			pDesc->EditType = (byte)variablePeriod;
			pDesc->ValType = this.ValueType;
			pDesc->PeriodType = this.PeriodType;
			pDesc->PeriodCount = this.PeriodCount;
		}

		/// <summary>
		/// Only the first of the Count entries whose DataID equals ItemID is used; if Count is 0 or
		/// nothing matches, nothing is written. A fixed-period item fills that entry from its
		/// stored settings, and any other item leaves it to OnGetDataInfo.
		/// </summary>
		public unsafe void GetDataInfo(SESSION Session, DATA_INFO* pDataInfo, uint Count, bool* IsOpenSes)
		{
			uint index = 0;
			if (Count <= 0)
			{
				return;
			}
			while (true)
			{
				if (pDataInfo[index].DataID == this.ItemID)
				{
					break;
				}
				index++;
				if (index >= Count)
				{
					return;
				}
			}
			DATA_INFO* info = pDataInfo + index;
			if (this.isFixedPeriod)
			{
				info->ValType = this.ValueType;
				info->PeriodType = this.PeriodType;
				info->PeriodCount = this.PeriodCount;
				return;
			}
			this.raise_OnGetDataInfo(Session, info, IsOpenSes);
		}

		public uint GetDataLastIndex()
		{
			if (this.OnGetDataLastIndex != null)
			{
				return this.raise_OnGetDataLastIndex();
			}
			return 0;
		}

		/// <summary>
		/// Index is used directly as the list position, so an out-of-range value throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public unsafe void GetMCDesc(int Index, MC_DESC* pDesc)
		{
			pDesc->CaptionID = this.MCList[Index].GetCaptionID();
			pDesc->MCID = this.MCList[Index].MCID;
		}

		public unsafe void GetMCInfo(SESSION Session, List<IntPtr> mcInfos, void* pProcessCallBack, bool* isOpenSes)
		{
			for (int index = 0; index < mcInfos.Count; index++)
			{
				// Each IntPtr points at an MC_INFO entry in the caller's array, and that entry's
				// MCID picks the MC by list position.
				MC_INFO* mcInfo = (MC_INFO*)mcInfos[index].ToPointer();
				this.MCList[mcInfo->MCID].GetMCInfo(Session, isOpenSes, mcInfo);
			}
		}

		public unsafe void GetTariffDesc(int Index, TARIFF_DESC* pDesc)
		{
			pDesc->TariffID = Index;
			pDesc->CaptionID = this.TarifsList[Index];
		}

		/// <summary>
		/// Calling this again replaces both lists, which drops any MCs and tariffs added earlier.
		/// The sbyte is cast to byte, so -1 is stored as 255.
		/// </summary>
		public void InitDataItem(bool isFixedPeriod, bool readByMC, sbyte ValueType, byte PeriodType, ushort PeriodCount)
		{
			this.ValueType = (byte)ValueType;
			this.PeriodType = PeriodType;
			this.PeriodCount = PeriodCount;
			this.isFixedPeriod = isFixedPeriod;
			this.readByMC = readByMC;
			this.TarifsList = new List<int>();
			this.MCList = new List<DataMC>();
		}
	}
}
