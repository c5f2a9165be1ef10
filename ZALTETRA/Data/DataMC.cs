using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;


namespace ZALTETRA.Data
{
	/// <summary>
	/// Wraps one native DATA40 record. State, Value, OldDataFl and Index read and write through
	/// pdata, so the record must stay allocated while the wrapper is used. MCID, TariffID and the
	/// dates are copied once here.
	/// </summary>
	public class CData40
	{
		public unsafe CData40(DATA40* pData)
		{
			pdata = pData;
			MCID = pData->MCID;
			TariffID = pData->TariffID;
			dt = Tools.ToDateTime(pData->DT);
			// Drops the time of day. A timestamp at 14:30 on day 17 gives midnight of day 17 for
			// dtByEndDay and midnight of day 1 of that month for dtByEndMonth.
			System.DateTime day = new System.DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0);
			dtByEndDay = new System.DateTime(day.Year, day.Month, day.Day, 0, 0, 0);
			dtByEndMonth = new System.DateTime(day.Year, day.Month, 1, 0, 0, 0);
		}
		public unsafe int State
		{
			get
			{
				return pdata->State;
			}
			set
			{
				pdata->State = value;
			}
		}
		public unsafe double Value
		{
			get
			{
				return pdata->Value;
			}
			set
			{
				pdata->Value = value;
			}
		}
		/// <summary>
		/// Holds only the copy made in the constructor. Setting it does not change the native
		/// record.
		/// </summary>
		public DateTime DTbyEndDate
		{
			get
			{
				return dtByEndDay;
			}
			set
			{
				dtByEndDay = value;
			}
		}
		public System.DateTime DTbyEndMonth
		{
			get
			{
				return dtByEndMonth;
			}
			set
			{
				dtByEndMonth = value;
			}
		}
		public DateTime DT
		{
			get
			{
				return dt;
			}
		}
		public unsafe bool OldDataFl
		{
			// U1 marshals the flag as a single byte in both directions.
			[param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			set
			{
				pdata->OldDataFl = value;
			}
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get
			{
				return pdata->OldDataFl;
			}
		}
		public unsafe uint Index
		{
			get
			{
				return pdata->Index;
			}
			set
			{
				pdata->Index = value;
			}
		}
		public unsafe DATA40* pdata = null;
		public int MCID = 0;
		public int TariffID = 0;
		public int Tag = 0;
		private DateTime dt;
		private DateTime dtByEndMonth;
		private DateTime dtByEndDay;
	}
	/// <summary>
	/// Same wrapper as CData40 for the DATA record, without OldDataFl and Index.
	/// </summary>
	public class CData
	{
		public unsafe CData(DATA* pData)
		{
			pdata = pData;
			MCID = pData->MCID;
			TariffID = pData->TariffID;
			dt = Tools.ToDateTime(pData->DT);
			// A timestamp at 14:30 on day 17 gives midnight of day 17 and midnight of day 1 of
			// that month.
			System.DateTime day = new System.DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0);
			dtByEndDay = new System.DateTime(day.Year, day.Month, day.Day, 0, 0, 0);
			dtByEndMonth = new System.DateTime(day.Year, day.Month, 1, 0, 0, 0);
		}
		public unsafe int State
		{
			get
			{
				return pdata->State;
			}
			set
			{
				pdata->State = value;
			}
		}
		public unsafe double Value
		{
			get
			{
				return pdata->Value;
			}
			set
			{
				pdata->Value = value;
			}
		}
		public DateTime DTbyEndDate
		{
			get
			{
				return dtByEndDay;
			}
			set
			{
				dtByEndDay = value;
			}
		}
		public System.DateTime DTbyEndMonth
		{
			get
			{
				return dtByEndMonth;
			}
			set
			{
				dtByEndMonth = value;
			}
		}
		public DateTime DT
		{
			get
			{
				return dt;
			}
		}

		public unsafe DATA* pdata;
		public int MCID;
		public int TariffID;
		public int Tag;
		private DateTime dt;
		private DateTime dtByEndMonth;
		private DateTime dtByEndDay;

	}

	/// <summary>
	/// One MC of a data item. It answers MC info either from the fixed PQ values given at
	/// construction or through OnGetMCInfo, and forwards data reads to its own handlers.
	/// </summary>
	public class DataMC
	{
		/// <summary>
		/// neenReadMCInfo chooses the source of MC info: false copies PQGroup, PQType and PQMSU,
		/// true asks the OnGetMCInfo handler.
		/// </summary>
		public DataMC(int CaptionID, int PQGroup, int PQType, int PQMSU, [MarshalAs(UnmanagedType.U1)] bool neenReadMCInfo)
		{
			this.CaptionID = CaptionID;
			this.PQType = PQType;
			this.PQGroup = PQGroup;
			this.PQMSU = PQMSU;
			this.neenReadMCInfo = neenReadMCInfo;
		}
		public unsafe void GetMCInfo(SESSION Session, bool* IsOpenSes, MC_INFO* pDesc)
		{
			// Copying the delegate first means a concurrent remove cannot null it between the
			// check and the call.
			GetMCInfoEventHandler getMCInfoEventHandler = onGetMCInfo;
            // When the flag is false, a subscribed handler is never called. When it is true and
            // nothing is subscribed, pDesc is left as the caller passed it.
            if (!neenReadMCInfo)
            {
                pDesc->PQGroup = PQGroup;
                pDesc->PQType = PQType;
                pDesc->PQMSU = PQMSU;
            }
            else
            {
                if (getMCInfoEventHandler != null)
                {
                    getMCInfoEventHandler(this, Session, IsOpenSes, pDesc);
                }
            }
		}
		/// <summary>
		/// With no handler subscribed, the records are returned unchanged.
		/// </summary>
		public unsafe void GetData(SESSION Session, System.Collections.Generic.List<CData> datas, void* pProcessCallBack, bool* IsOpenSes)
		{
			GetDataByMCEventHandler getDataByMCEventHandler = onGetData;
			if(getDataByMCEventHandler != null)
			{
				getDataByMCEventHandler(Session, datas, pProcessCallBack, IsOpenSes);
			}
		}
		public unsafe void GetData40(SESSION Session, System.Collections.Generic.List<CData40> datas, void* pProcessCallBack, bool* IsOpenSes)
		{
			GetData40ByMCEventHandler getData40ByMCEventHandler = onGetData40;
			if(getData40ByMCEventHandler != null)
			{
				getData40ByMCEventHandler(Session, datas, pProcessCallBack, IsOpenSes);
			}
		}
		public int GetCaptionID()
		{
			return CaptionID;
		}
		public event GetMCInfoEventHandler OnGetMCInfo
		{
			// Synchronized on an instance accessor locks the whole object while the delegate list
			// is rebuilt.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				onGetMCInfo = (GetMCInfoEventHandler)Delegate.Combine(onGetMCInfo, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				onGetMCInfo = (GetMCInfoEventHandler)Delegate.Remove(onGetMCInfo, value);
			}
		}
		/// <summary>
		/// Same null-checked, copy-first call that GetMCInfo makes inline. Here the sender is
		/// passed in explicitly.
		/// </summary>
		[SpecialName]
		protected unsafe void raise_OnGetMCInfo(object value0, SESSION value1, bool* value2, MC_INFO* value3)
		{
			GetMCInfoEventHandler getMCInfoEventHandler = onGetMCInfo;
			if(getMCInfoEventHandler != null)
			{
				getMCInfoEventHandler(value0, value1, value2, value3);
			}
		}
		public event GetDataByMCEventHandler OnGetData
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				onGetData = (GetDataByMCEventHandler)Delegate.Combine(onGetData, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				onGetData = (GetDataByMCEventHandler)Delegate.Remove(onGetData, value);
			}
		}
		[SpecialName]
		protected unsafe void raise_OnGetData(SESSION value0, System.Collections.Generic.List<CData> value1, void* value2, bool* value3)
		{
			GetDataByMCEventHandler getDataByMCEventHandler = onGetData;
			if(getDataByMCEventHandler != null)
			{
				getDataByMCEventHandler(value0, value1, value2, value3);
			}
		}
		public event GetData40ByMCEventHandler OnGetData40
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				onGetData40 = (GetData40ByMCEventHandler)Delegate.Combine(onGetData40, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				onGetData40 = (GetData40ByMCEventHandler)Delegate.Remove(onGetData40, value);
			}
		}
		[SpecialName]
		protected unsafe void raise_OnGetData40(SESSION value0, System.Collections.Generic.List<CData40> value1, void* value2, bool* value3)
		{
			GetData40ByMCEventHandler getData40ByMCEventHandler = onGetData40;
			if(getData40ByMCEventHandler != null)
			{
				getData40ByMCEventHandler(value0, value1, value2, value3);
			}
		}
		private GetMCInfoEventHandler onGetMCInfo;
		private GetDataByMCEventHandler onGetData;
		private GetData40ByMCEventHandler onGetData40;
		/// <summary>
		/// Assigned by DataItem.AddMC as this MC's index in the owning item's MCList.
		/// </summary>
		public int MCID = 0;
		private int CaptionID = 0;
		private bool neenReadMCInfo = false;
		private int PQGroup = 0;
		private int PQType = 0;
		private int PQMSU = 0;
		private int tarifCnt = 0;
	}
}
