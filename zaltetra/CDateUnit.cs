/*
 * Indexes an array of native DATA records by a text key and sets their state in bulk by comparing
 * times. Accumulates energy values per tariff and time and copies them back into DATA records.
 * Fills native journal descriptors by writing fields at fixed byte offsets. CDateUnited and
 * EnergyValues each keep one dictionary that must be filled before it is queried and that Dispose
 * only clears.
 */
using System;
using System.Collections.Generic;
using zaltetra.config;

namespace zaltetra
{
	unsafe class CDateUnited : IDisposable
	{	
		#region ПОЛЕ
		/// <summary>
		/// Maps a key to a pointer into the caller's DATA array; entries refer to the records
		/// themselves, so the array must stay alive and unmoved while the dictionary is in use.
		/// </summary>
		Dictionary<String,IntPtr> cValueList;
		int count;
		#endregion
		#region КОНСТРУКТОР
		public CDateUnited()
		{
		}
		#endregion
		#region ОЧИСТКА СЛОВАРЯ
		private void cValueListClear ()
		{
			cValueList.Clear();
		}
		#endregion
		#region СОЗДАНИЕ СЛОВАРЯ ПО ДАННЫМ
		/// <summary>
		/// Each call replaces the dictionary. A Count of zero or less leaves it empty; for
		/// duplicate keys only the first record is kept, so later duplicates are never reached by
		/// SetAllByDTPriznak.
		/// </summary>
		public void CreateDict( DATA* data, Int32 Count )
		{
			cValueList = new Dictionary<String, IntPtr>(500);
			if ( 0 < Count )
			{
				DATA* p = data;
				for ( int i = Count; i > 0; --i )
				{
					String key = MakeKeyValue( p );
					if ( !cValueList.ContainsKey ( key ) )
					{
						IntPtr pData = new IntPtr ( p );
						cValueList.Add( key, pData );
					}
					p += 1;
				}
			}
		}
		#endregion
		#region УСТАНОВКА СОСТОЯНИЯ ВСЕМ ТАРИФАМ МОМЕНТА
		/// <summary>
		/// Requires CreateDict first. DataID must match exactly, while a negative MCID or TariffID
		/// matches any value. priznak selects the test of each record's time against dt: 0 greater,
		/// 1 greater or equal, 2 less, 3 less or equal, 4 equal; any other value skips every
		/// record. Matching records get statevalue, and the number changed, zero included, is
		/// written to findCount.
		/// </summary>
		public void SetAllByDTPriznak( int DataID, int MCID, int TariffID, DateTime dt, int statevalue, int priznak, int* findCount)
		{
			int count = 0;
			
			foreach ( KeyValuePair<String, IntPtr> oNode in cValueList )
			{
				IntPtr pValue = oNode.Value;
				DATA* pData = (DATA*) pValue.ToPointer();
				if(pData->dataID == DataID )
				if(MCID < 0 || pData->McID == MCID )
				if(TariffID < 0 || pData->TariffID == TariffID ){
					DateTime dt_curr = ce208.Tools.ToDateTime( pData->DateTime );
					Boolean ablyv;
					switch (priznak)
					{
						case 0:
							ablyv = dt_curr > dt;
							break;
						case 1:
							ablyv = dt_curr >= dt;
							break;
						case 2:
							ablyv = dt_curr < dt;
							break;
						case 3:
							ablyv = dt_curr <= dt;
							break;
						case 4:
							ablyv = dt_curr == dt;
							break;
						default:
							// This continue applies to the foreach, so the record is skipped
							// without being counted.
							continue;
					};
					if(ablyv)
					{
						count++;
						pData->state = statevalue;
					}
				}
			}
			*findCount = count;
		}
		#endregion
		#region СОЗДАНИЕ КЛЮЧА ПО ВХОДНЫМВ ДАННЫМ
		/// <summary>
		/// Seconds and smaller parts of dt are dropped, so the key matches one built from a DATA
		/// record's minute-level fields.
		/// </summary>
		private static string MakeKeyValue ( int DataID, int MCID, int TariffID, DateTime dt )
		{
			return MakeKeyValue( DataID, MCID, TariffID,
			                     (UInt16) dt.Year,
			                     (UInt16) dt.Month,
			                     (UInt16) dt.Day,
			                     (UInt16) dt.Hour,
			                     (UInt16) dt.Minute );
		}
		#endregion
		#region СОЗДАНИЕ КЛЮЧА ИЗ СТРУКТУРЫ
		private static string MakeKeyValue ( DATA* data )
		{
			return MakeKeyValue( data->dataID,
			                     data->McID,
			                     data->TariffID,
			                     data->DateTime.Year,
			                     data->DateTime.Month,
			                     data->DateTime.Day,
			                     data->DateTime.Hour,
			                     data->DateTime.Min );
		}
		#endregion
		#region СОЗДАНИЕ КЛЮЧА ПО ВХОДНЫМ ПАРАМЕТРАМ
		private static string MakeKeyValue ( int DataID,
		                                    int MCID,
		                                    int TariffID,
		                                    UInt16 Year,
		                               		UInt16 Month,
		                               		UInt16 Day,
		                               		UInt16 Hour,
		                               		UInt16 Min )
		{
			// Fields are joined with commas in a fixed order, so two records share a key only when
			// all eight values agree.
			return string.Format( "{0},{1},{2},{3},{4},{5},{6},{7}",
			                      DataID,
			                      MCID,
			                      TariffID,
			                      Year,
			                      Month,
			                      Day,
			                      Hour,
			                      Min    );
		}
		#endregion
		
		#region Реализация Интерфейса IDisposable
		/// <summary>
		/// Clearing drops only the stored pointers; the DATA records themselves are left to their
		/// owner.
		/// </summary>
		protected virtual void Dispose( Boolean disposing )
		{
			if ( disposing )
			{
				cValueList.Clear();
			}
			else
			{    }
		}
		public void Dispose()
		{
			Dispose( true );
			GC.SuppressFinalize( this );
		}
		#endregion
	}
}
namespace zaltetra
{
	class EnergyValue
	{
		double value;
		DateTime dt;
		int state;
		int tarifID;

		/// <summary>
		/// A value dated at or before currentDT starts with state 0, and a later one with 6.
		/// </summary>
		public EnergyValue (int tarifID, Double value, DATETIME dt, DateTime currentDT)
		{
			this.value = value;
			this.dt = this.dt=ce208.Tools.ToDateTime( dt );
			this.tarifID = tarifID;
			state = (  this.dt <= currentDT
			  ? 0x00
			  : 0x06 );
		}
		public EnergyValue()
		{}
		static public string GetKey( DATETIME dt, int tarifID)
		{
			return GetKey( ce208.Tools.ToDateTime( dt ), tarifID);
		}
		static public string GetKey( DateTime dt, int tarifID )
		{
			// Keys have the form tariff:day.month.year hour:minute:second, so unlike CDateUnited
			// keys they keep seconds and leave out MCID.
			return string.Format("{0}:{1:D2}.{2:D2}.{3:D4} {4:D2}:{5:D2}:{6:D2}",
			                     tarifID, dt.Day, dt.Month, dt.Year,
			                     dt.Hour, dt.Minute, dt.Second );
		}
		public string GetKey()
		{
			return GetKey( dt, tarifID );
		}
		/// <summary>
		/// Adds to the stored value and sets bits 0x0C; a future value that started at 0x06 becomes
		/// 0x0E.
		/// </summary>
		public void Add( double value )
		{
			this.value = this.value + value;
			state = state | 0x0c;
		}
		/// <summary>
		/// Keeps the larger of the stored and new values and sets bit 0x04.
		/// </summary>
		public void AddAndSravn( double value )
		{
			this.value = (value > this.value) ?( value) :this.value;
			state = state | 0x04;
		}
		public double GetValue()
		{
			return value;
		}
		public int GetState()
		{
			return state;
		}
	}
	
	unsafe class EnergyValues : IDisposable
	{
		#region ПОЛЯ
		Dictionary<string,EnergyValue> cDict;
		#endregion
		#region КОНСТРУКТОР
		public EnergyValues()
		{
			cDict = new Dictionary<string,EnergyValue>(500);
		}
		#endregion
		#region ОЧИСТКА СЛОВАРЯ
		private void cDictClear()
		{
			cDict.Clear();
		}
		#endregion
		#region ДОБАВЛЕНИЕ ЗНАЧЕНИЯ В СЛОВАРЬ
		/// <summary>
		/// The first value for a tariff and time creates the entry with its own starting state;
		/// later values are summed, so 1.5 then 2.0 gives 3.5.
		/// </summary>
		public void AddValue ( int tarifId, Double value, DATETIME dt, DateTime currentDT )
		{
			EnergyValue e;
			string key = ( EnergyValue.GetKey ( ce208.Tools.ToDateTime( dt ), tarifId ) );
			if ( cDict.ContainsKey(key) )
			{	//  ключ имеетьтся - суммируем с первым слагаемым.
				key = EnergyValue.GetKey( ce208.Tools.ToDateTime( dt ), tarifId );
				e = cDict[key];
				e.Add(value);
			}
			else
			{	// Суммирования нет, добавляем в словарь
				e = new EnergyValue( tarifId, value, dt, currentDT );
				cDict.Add( e.GetKey(), e );
			}
		}
		#endregion
		#region ДОБАВЛЕНИЕ ЗНАЧЕНИЯ В СЛОВАРЬ ПО СРАВНЕНИЮ
		/// <summary>
		/// Same as AddValue, except that repeated values keep the maximum, so 1.5, then 2.0, then
		/// 1.0 gives 2.0.
		/// </summary>
		public void AddAndSravnValue ( int tarifId, Double value, DATETIME dt, DateTime currentDT)
		{
			EnergyValue e;
			string key = ( EnergyValue.GetKey ( ce208.Tools.ToDateTime( dt ), tarifId ) );
			if ( cDict.ContainsKey ( key ) )
			{	
				key = EnergyValue.GetKey( ce208.Tools.ToDateTime( dt ), tarifId );
				e = cDict [ key ];
				e.AddAndSravn( value );
			}
			else
			{	// Суммирования нет, добавляем в словарь
				e  = new EnergyValue(tarifId, value, dt, currentDT);
				cDict.Add(e.GetKey(), e);
			}
		}
		#endregion
		#region ЗАМЕНА ЗНАЧЕНИЯ В СУЩЕСТВУЮЩЕЙ СТРУКТУРЕ
		public void ApplyValue( DATA* data, DateTime currentDT )
		{
			int state;
			EnergyValue e;
			DATETIME* p;
			Double value;
			// The lookup id combines the two fields as McID*16+TariffID, so McID 2 and TariffID 3
			// give 35; values must have been added under that same combined id to be found.
			int tariffID = data->McID * 16 + data->TariffID;
			p = &(data->DateTime);
			string key = EnergyValue.GetKey( ce208.Tools.ToDateTime( *p ), tariffID );
			if ( cDict.ContainsKey( key ) )
			{
				e = cDict[key];
				data->value = e.GetValue();
				data->state = e.GetState();
			}
			else
			{
				// With no entry, the value is left as it was, and the state becomes 3 at or after
				// currentDT and 1 before it.
				state = ( ce208.Tools.ToDateTime( *p ) >= currentDT
				  ? 0x03 
				  : 0x01 );
				data->state = state;
			}
		}
		#endregion
		#region ПРОВЕРКА ЗНАЧЕНИЯ В СЛОВАРЕ
		/// <summary>
		/// Copies value and state only when an entry exists and reports whether it did; a missing
		/// entry leaves the record untouched.
		/// </summary>
		public Boolean IsApplyValue( DATA* data, DateTime currentDT )
		{
			EnergyValue e;
			DATETIME* p;
			int tariffID = data->McID * 16 + data->TariffID;
			p = &(data->DateTime);
			string key = EnergyValue.GetKey ( ce208.Tools.ToDateTime( *p ), tariffID );
			if ( cDict.ContainsKey( key ) )
			{
				e = cDict[key];
				data->value = e.GetValue();
				data->state = e.GetState();
				return true;
			}
			return false;
		}
		#endregion
		#region ПРОВЕРКА ПУСТОТЫ ДАННЫХ ЗНАЧЕНИЯ В СЛОВАРЕ
		/// <summary>
		/// The converse of IsApplyValue: sets the 3-or-1 state only when no entry exists, then
		/// returns true.
		/// </summary>
		public Boolean IsNotDataValue( DATA* data, DateTime currentDT )
		{
			int state;
			EnergyValue e;
			DATETIME* p;
			int tariffID = data->McID * 16 + data->TariffID;
			p = &(data->DateTime);
			string key = EnergyValue.GetKey ( ce208.Tools.ToDateTime( *p ), tariffID );
			if ( !cDict.ContainsKey( key ) ) 
			{
				state = ( ce208.Tools.ToDateTime( *p ) >= currentDT
				  ? 0x03 	: 0x01 );
				data->state = state;
				return true;
			}
			return false;
		}
		#endregion

		#region Реализация Инерфейса IDisposable
		protected virtual void Dispose( Boolean disposing )
		{
			if ( disposing )
			{
				cDict.Clear();
			}
			else
			{    }
		}
		public void Dispose()
		{
			Dispose( true );
			GC.SuppressFinalize( this );
		}
		#endregion
	}
	}

namespace zaltetra.journal
{
	unsafe class JEventValue
	{
		private List<Int32> items;
		private Int32 CaptionID;
		private String Format;
		private ViewerTypes vt;
		public enum ViewerTypes: int
		{
			Int64TextBox,
			DoubleTextBox,
			StringTextBox,
			DateTimePicker,
			ListBox
		}
		public JEventValue(Int32 captionID, String format, ViewerTypes vt)
		{
			this.CaptionID =(Int32) captionID;
			this.Format = format;
			this.vt = vt;
			items = new List<Int32>();
		}
		public void AddItem(Int32 ItemCaptionID)
		{
			items.Add(ItemCaptionID);
		}
		
		/// <summary>
		/// Writes the caption at offset 0, the viewer code as one byte at offset 4 and the item
		/// count at offset 12, then passes Format and the Int32 already held at offset 8 to
		/// StrToWchar.
		/// </summary>
		public void GetEventValueDesc (EVENT_VALUE_DESC * pDesc )
		{
			*((Int32 * )pDesc) = CaptionID;
			*(byte *)((IntPtr )pDesc+4) = (byte) GetViewerType(vt);
			*(Int32 *)((IntPtr )pDesc+12) = (int) items.Count;
			ce208.Tools.StrToWchar(Format, *(Int32 *)((IntPtr )pDesc+8));
		}
		/// <summary>
		/// An ItemID at or beyond the item count leaves *pCaptionID unchanged; a negative one makes
		/// the list indexer throw.
		/// </summary>
		public void GetEventValueItemDesc( Int32 ItemID, Int32 * pCaptionID )
		{
			if ( ItemID < items.Count)
			{
				*pCaptionID = items[ItemID];
			}
		}
		/// <summary>
		/// Codes 0 to 4 follow the enum's declaration order; any value outside the enum yields 0.
		/// </summary>
		private static byte GetViewerType(ViewerTypes vt)
		{
			switch(vt)
			{
				case ViewerTypes.Int64TextBox:
					return 0;
				case  ViewerTypes.DoubleTextBox:
					return 1;
				case ViewerTypes.StringTextBox:
					return 2;
				case ViewerTypes.DateTimePicker:
					return 3;
				case ViewerTypes.ListBox:
					return 4;
			}
			return 0;
		}
	}
}

namespace zaltetra.journal
{
	unsafe class JSource
	{
		protected Int32 CaptionID;
		protected Int32 SourceID;
		public JSource( Int32 CaptionID, Int32 SourceID )
		{
			this.CaptionID = CaptionID;
			this.SourceID = SourceID;
		}
		public JSource()
		{}
		public Int32 GetID()
		{
		   return 	this.SourceID;
		}
		public void Init(Int32 CaptionID, Int32 SourceID)
		{
			this.CaptionID = CaptionID;
			this.SourceID = SourceID;
		}
		/// <summary>
		/// Writes the caption at offset 0 and the source id at offset 4.
		/// </summary>
		public void GetJournalSourceDesc( JOURNAL_SOURCE_DESC* pDesc )
		{
			*((Int32 *)pDesc) = CaptionID;
			*((Int32 *)((IntPtr )pDesc+4)) = SourceID;
		}
		/// <summary>
		/// These base versions do nothing and leave their output pointers unwritten.
		/// </summary>
		public virtual void GetJournalEvents( SESSION Session, DATETIME StartDT, DATETIME EndDT, UInt32 * pCount, void * pProcessCallBack )
		{}
		public virtual void GetJournalEventDesc( Int32 EventID, DATETIME * pEventDT, EVENT_VALUE * pValue, UInt32 Count )
		{}
		public virtual void GetJournalEventCode( Int32 EventID, DATETIME * pEventDT, Int64 * pCode )
		{}
	}
}
