/*
 * Describes a configuration as editors, parameters and groups, and converts stored schedule,
 * season, holiday and weekly-tariff records between fixed-width text or bytes and fields. Each
 * item's Init method first registers editors with AddEditor and then builds groups whose
 * parameters refer to those editors by number, so editors must be added before the groups that use
 * them. Config_V0 puts every item into one CSection, which the static Config.Version0 field builds
 * once. Each value class parses one record slot from a string or byte array and can write it back
 * in the same layout.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Globalization;
using zaltetra;
using zaltetra.config;

namespace v0
{
	partial class CItemRF : CItem
	{
		private void InitItem()
		{
			Init( 4313, 1, -1, 1 );
			int EditorTime;
			int Editor;
			
			EditorTime = AddEditor( new zaltetra.config.PlaceholderEditor( 1, 65536) );
			// The RF group reaches its editors only through these two returned numbers; the range
			// editor limits input to 0 through 999.9, shown with one decimal.
			Editor = AddEditor( new zaltetra.config.RangeEditor( 0, 999.9, "F1" ) );
			
			
			AddGroup(CreateRFGroup(4310, EditorTime, Editor));
		}
	}
	
	unsafe class RFParameter:StringParameter
	{
		/// <summary>
		/// If StringParameterInit throws, Ok stays false and the finally block disposes the base
		/// object before the exception propagates; on success nothing is disposed.
		/// </summary>
		public RFParameter(int CaptionID, byte ParamType, Int32 SubGroupIndex, byte* param, Int32 ReadLength)
		{
			Boolean Ok = false;
			try
			{
				this.StringParameterInit( CaptionID, ParamType, SubGroupIndex, param, ReadLength );
				Ok = true;
			}
			finally
			{
				if(!Ok)
					base.Dispose(true);
			}
		}
		
	}

}
namespace zaltetra.config { using System;
	using System.Collections.Generic;
	using System.Windows.Forms;
	partial class RangeEditor : CEditor
	{
		/// <summary>
		/// Every range editor reports viewer type 1 with a zero parameter, whatever its limits and
		/// format.
		/// </summary>
		public override unsafe void GetViewerDesc( VIEWER_DESC* pDesc )
		{
			pDesc->type = 1;
			pDesc->param = (int)0;
		}
		private double minLimit;
		private double maxLimit;
		private string format;
	}
}
namespace v0 {
	partial class CLimitsItem:CItem
	{
		private void InitLimits()
		{
			int Caption;
			int SpinMonth;
			int MinuteSpin;
			int EditEnergy;
			Init( 4300, 1, -1, 1);
			EditEnergy=AddEditor(new zaltetra.config.RangeEditor( 0, 99.99, "F2"));
			SpinMonth=AddEditor(new zaltetra.config.PlaceholderEditor( 0, 99 ));
			MinuteSpin=AddEditor(new zaltetra.config.PlaceholderEditor( 0, 9999 ));
			Caption=AddEditor(new zaltetra.config.PlaceholderEditor( 0, 9999 ));
			
			// EditEnergy and SpinMonth are each passed twice, so both pairs of slots in the
			// current-limit group share the two-decimal energy editor and the 0 to 99 spin editor.
			AddGroup(CreateCurrentLimGroup(5009,EditEnergy,SpinMonth,EditEnergy,SpinMonth,MinuteSpin));
			// EditEnergy is reassigned only after the first group is built, so only the
			// power-limit group gets the four-decimal editor and the current-limit group keeps the
			// F2 one.
			EditEnergy=AddEditor(new zaltetra.config.RangeEditor( 0, 99.9999, "F4"));
			AddGroup(CreatePowepLimGroup(5008,EditEnergy,SpinMonth,Caption));
		}
		
	}}

namespace v0
{
	unsafe class Config_V0
	{
		#region Конструктор
		public Config_V0()
		{
			// Item keys 0 to 6 are added in order; items 2 to 4 go under the tree node returned
			// for key 1 with caption 2000, while the other items stay at the top level.
			config_section = new zaltetra.config.CSection();
			config_section.AddConfig(0, new CGeneralItem());
			Int32 iLinkGroup = config_section.AddTreeConfig(1, 2000);
			config_section.AddConfig(2, new CTarifPereclItem(), iLinkGroup);
			config_section.AddConfig(3, new CTarifItem(0), iLinkGroup);
			config_section.AddConfig(4, new CTarifItem(1), iLinkGroup);
			config_section.AddConfig(5, new CLimitsItem());
			config_section.AddConfig ( 6,new  CItemRF());
		}
		#endregion
		public zaltetra.config.CSection config_section;
	}
	class Config
	{
		public Config()
	{
	}
		/// <summary>
		/// Initialised once, when Config is first used, so every caller shares the same Config_V0
		/// and its section.
		/// </summary>
		public static Config_V0 Version0 = new Config_V0();
	}
	}

namespace v0
{
	//--------------------------------------------------------------
	partial class CTarifItem : CItem
	{
		private void InitTarif(Int32 SesonNumber)
		{
///----------------	Тарифы
			{
				// The groups at the end of this method refer to editors by the fixed numbers 0 to
				// 5 rather than by AddEditor's return values, so these three blocks, and the order
				// of the two editors within each, must stay as they are unless those numbers
				// change with them.
				AddEditor ( new zaltetra.config.DateTimeEditor ("HH:mm"));
				zaltetra.config.ItemListEditor e = new ItemListEditor();
				// Each list maps caption 2100+i to value i, giving captions 2100 to 2104 for
				// values 0 to 4.
				for(int i = 0; i < 5; ++i)
				e.AddItem(2100 + i, i );
				AddEditor ( e );
			}

///----------------	Дата сезонного	
			{
				AddEditor(new zaltetra.config.DateTimeEditor ("dd.MM"));
				zaltetra.config.ItemListEditor e = new ItemListEditor();
				// Thirteen entries: captions 2130 to 2142 for values 0 to 12.
				for(int i = 0; i < 13; ++i)
				e.AddItem(2130 + i, i );

				AddEditor ( e );
		}

///----------------	Дата контрольная
			{
				AddEditor ( new zaltetra.config.DateTimeEditor ("dd.MM.yy"));
				zaltetra.config.ItemListEditor e = new ItemListEditor();
				// Thirty-seven entries: captions 2049 to 2085 for values 0 to 36.
				for(int i = 0; i < 37; ++i)
				e.AddItem(2049 + i, i );
				AddEditor ( e );
		}

///----------------   Группа основные графики
			AddGroup(CreateGroupGRF(SesonNumber==0? 2001:2018, SesonNumber, 0, 1 ));
			// Season 0 takes the first caption of each pair and any other season number takes the
			// second; the weekly group uses only list editor 5, while the holiday group pairs it
			// with date editor 4.
			AddGroup(CreateGroupSeson(SesonNumber==0? 2090:2091, SesonNumber, 2, 3 ));
			AddGroup(CreateGroupSesWeek(SesonNumber==0? 2106:2107, SesonNumber, 5 ));
			AddGroup(CreateGroupHoliday(SesonNumber==0? 3310:3311, SesonNumber, 4, 5 ));
		}
		/// <summary>
		/// Builds a group with seven value captions, 2250 to 2256, and twelve parameters, captions
		/// 2021 to 2032, each holding the tariff editor seven times.
		/// </summary>
		CGroup CreateGroupSesWeek(Int32 CaptionID, Int32 sesonNumb, Int32 EditorTif )
		{
			Int32 i;
			SesWeekGroup g = new SesWeekGroup(CaptionID, sesonNumb);
			for(i = 0; i < 7; ++i)
				g.AddValue(2250 + i);
			for( i = 0; i < 12; ++i )
			{
				SimpleParameter p = new SimpleParameter( 2021 + i,(byte) 2, sesonNumb );
				uint j = (uint) 7;
				// The do-while runs its body before testing, so starting from 7 it adds exactly
				// seven editors; the start value must stay above zero for the count to hold.
				do 
				{
					p.AddEditor( EditorTif);
					--j;
				}while (j > 0); 

				g.AddParametr( p );
			}
			return g;
		} 
		/// <summary>
		/// Builds 36 parameters, captions 2050 to 2085, under 24 value captions, 2202 to 2225; each
		/// parameter gets 32 time and tariff pairs, so 64 editor entries, with time always before
		/// tariff.
		/// </summary>
		CGroup CreateGroupGRF( Int32 CaptionID, Int32 sesonNumb, Int32 EditorTime, Int32 EditorTarif )
		{
			Int32 i;
			CGroup g = new CGroup( CaptionID );
			for(i = 0; i < 24; ++i)
				g.AddValue(2202 + i);
			for( i = 0; i < 36; ++i )
			{
				GrfParameter p = new GrfParameter( 2050 + i, (byte) 2, -1, sesonNumb );
				uint j = (uint) 32;
				do 
				{
					p.AddEditor( EditorTime );
					p.AddEditor( EditorTarif );
					j--;
				} while ( j > 0 ); 
				g.AddParametr( p );
			}
			return g;
		} 
		/// <summary>
		/// Two value captions and twelve parameters, each with exactly one time editor and one
		/// tariff editor.
		/// </summary>
		CGroup CreateGroupSeson( Int32 CaptionID, Int32 sesonNumb, Int32 EditorTime, Int32 EditorTarif )
		{
			Int32 i;
			SesGroup g = new SesGroup ( CaptionID, sesonNumb );
			for(i = 0; i < 2; ++i)
				g.AddValue(2019 + i);
			for( i = 0; i < 12; ++i )
			{
				SimpleParameter p = new SimpleParameter( 2021 + i, (byte) 2, sesonNumb );
				p.AddEditor( EditorTime );
				p.AddEditor( EditorTarif );
				g.AddParametr( p );
			}
			return g;
		} 
		/// <summary>
		/// Two fixed value captions, 3300 and 3301, head 50 holiday parameters, captions 3200 to
		/// 3249, each with 20 time-and-tariff pairs.
		/// </summary>
		CGroup CreateGroupHoliday( Int32 CaptionID,Int32 sesonNumb, Int32 EditorTime, Int32 EditorTarif )
		{
			Int32 i;
			CGroup g = new CGroup( CaptionID );
			{
				g.AddValue(3300);
				g.AddValue(3301);
				for( i = 0; i < 50; ++i )
				{
					HolidayParameter p = new HolidayParameter( 3200 +i, (byte) 2, -1,sesonNumb );
					uint j = (uint) 20;
					do 
					{
						p.AddEditor( EditorTime );
						p.AddEditor( EditorTarif );
						j--;
					} while ( j > 0 ); 
					g.AddParametr( p );
				}
			}
			return g;
		}
	}
	//--------------------------------------------------------------
}

namespace v0
{
	#region class CTarifPereclItem

	partial class CTarifPereclItem : CItem
	{
		private void InitTarifParacl()
		{
			Init(3400, 1, -1, 1);
			AddEditor( new zaltetra.config.DateTimeEditor ( "dd.MM.yyyy HH:mm"));
			AddEditor(new zaltetra.config.PlaceholderEditor( 0, 99 ));
			
			AddGroup(CreateGroupTariffPerecl(3401, 0 ));
			AddGroup(CreateGroupCurrentTariff(3402,1));
		}
	}
	#endregion
}

namespace v0
{
	class GRAF
	{
		public int tt;
		public int hh;
		public int mm;
		public GRAF( int hh, int mm, int tt)
		{
			this.tt = tt;
			this.hh = hh;
			this.mm = mm;
		}
		/// <summary>
		/// Reads slot valueI of a concatenated record string, six digits per slot as hour, minute
		/// and tariff; slot 2, for example, reads characters 12 to 17. A short or non-numeric
		/// string makes Substring or int.Parse throw.
		/// </summary>
		public GRAF( String data, int valueI)
		{
			int i = (valueI)*6;
			hh =  int.Parse(data.Substring(0+i, 2));
			mm =  int.Parse(data.Substring(2+i, 2));
			tt =  int.Parse(data.Substring(4+i, 2));
		}
		public GRAF()
		{
		}
		/// <summary>
		/// Writes the same six-digit layout, so a slot that was read writes back unchanged when
		/// each field is 0 to 99.
		/// </summary>
		public String GetWriteValue()
		{
			return String.Format("{0:D2}{1:D2}{2:D2}", hh, mm, tt );
		}
		/// <summary>
		/// All three fields being zero marks an empty slot, which is also the state left by the
		/// parameterless constructor.
		/// </summary>
		public Boolean isnull()
		{
			return (hh == 0 && mm == 0 && tt == 0);
		}
		public static Boolean operator == ( GRAF x, GRAF y )
		{
			return (x.hh == y.hh && x.mm == y.mm && x.tt == y.tt );
		}
		public static Boolean operator != ( GRAF x, GRAF  y )
		{
			return !(x == y);
		}
	}
}

namespace v0
{
	class SesonValue
	{
		public int dd;
		public int mm;
		public int gr;
		public SesonValue( int dd, int mm, int gr )
		{
			this.dd = dd;
			this.mm = mm;
			this.gr = gr;
		}
		/// <summary>
		/// Slots are six characters: month, day, then a two-character group read as hex. The forms
		/// "0:", "0;" and "0&lt;" are accepted as 10, 11 and 12 before hex parsing is tried. Any
		/// parse failure sets the group to 1 and leaves the later fields unread.
		/// </summary>
		public SesonValue( String data, int valueI )
		{
			String s;
			int i;
			try
			{
				i = (valueI)*6;
				mm = int.Parse( data.Substring( 0+i, 2 ) );
				dd = int.Parse( data.Substring( 2+i, 2 ) );
				s = data.Substring(4+i, 2);
				if(s == "0:")
					gr = 10;
				else if(s == "0;")
					gr = 11;
				else if (s == "0<")
					gr = 12;
				else
				gr = int.Parse( s, NumberStyles.HexNumber );
			}
			catch(Exception)
			{
				this.gr = 0x01;
			}
			// Month and day are then forced into range: a month of 0 or above 12 becomes 1, and a
			// day of 0 or above 31 becomes 1, so "000000" reads as month 1, day 1, group 0.
			mm = ( mm != 0 
			      ? mm
			      : 1 
			     );
			if(mm > 12 )
				mm = 1;
			dd =( dd != 0 
			      ? dd
			      : 1 
			     );
			if(dd > 31 )
				dd = 1;
		}
		public SesonValue()
		{
		}
		/// <summary>
		/// The group is written as two hex digits, so a value read from "0:" is written back as
		/// "0A".
		/// </summary>
		public String GetWriteValue()
		{
			return String.Format("{0:D2}{1:D2}{2:X2}", mm, dd, gr );
		}
		/// <summary>
		/// Example: month 3 and day 5 give 264; any other month and day with the same sum give the
		/// same result.
		/// </summary>
		public Int32 GetDT()
		{
			return mm + dd + 256;
		}
		/// <summary>
		/// Matches the values produced by clamping an all-zero slot.
		/// </summary>
		public Boolean isnull()
		{
			return (dd == 1 && mm == 1 && gr == 0x00 );
		}
		public static Boolean operator == ( SesonValue x, SesonValue y )
		{
			return (x.dd == y.dd && x.mm == y.mm && x.gr == y.gr );
		}
		public static Boolean operator != ( SesonValue x, SesonValue  y )
		{
			return !(x == y);
		}
	}
}

namespace v0
{
	class SesGroup : CGroup
	{
		private Int32 sesNumber;
		public SesGroup( Int32 CaptionID, Int32 sesNumber )
		{
			this.Init( CaptionID);
			this.sesNumber = sesNumber;
		}
	}
	//--------------------------------------------------------------

}

namespace v0
{

	class HolidayValue
	{
		public  int dd;
		public int mm;
		public int yy;
		public int gr;
		public HolidayValue( int dd, int mm, int gr, int yy )
		{
			this.dd = dd;
			this.mm = mm;
			this.gr = gr;
			this.yy = yy;
		}
		/// <summary>
		/// Reads one eight-character record: a two-digit year offset from 2000, then month, day and
		/// a hex group. A zero month or day becomes 1, but larger values are kept as read.
		/// </summary>
		public HolidayValue( String data )
		{
			yy = int.Parse( data.Substring(0, 2 ) );
			mm = int.Parse( data.Substring(2, 2 ) );
			dd = int.Parse( data.Substring(4, 2 ) );
			gr = int.Parse(data.Substring(6, 2), NumberStyles.HexNumber);
			yy = yy + 2000;
			mm = ( mm != 0 
			      ? mm
			      : 1 
			     );
			dd =( dd != 0 
			      ? dd
			      : 1 
			     );
		}
		public HolidayValue()
		{
		}
		public String GetWriteValue()
		{
			// Inverse of the parsing constructor; the year must lie between 2000 and 2099 for its
			// field to stay two digits wide.
			return String.Format("{0:D2}{1:D2}{2:D2}{3:X2}", yy - 2000 , mm,dd ,gr);
		}
		/// <summary>
		/// Holiday slots are never treated as empty here.
		/// </summary>
		public Boolean isnull()
		{
			return false;
		}
		public static Boolean operator == ( HolidayValue x, HolidayValue y )
		{
			return (x.dd == y.dd && x.mm == y.mm && x.gr == y.gr && x.yy == y.yy );
		}
		public static Boolean operator != ( HolidayValue x, HolidayValue  y )
		{
			return !(x == y);
		}
	}
	//--------------------------------------------------------------
	partial class HolidayParameter : CParametr
	{
		private Int32 sesNumber;
		static private int vers;
	}
}

namespace v0
{
	class SesonWeekValue
	{
		public int[] gr;
		/// <summary>
		/// Takes the seven bytes at index*7 in reverse order: byte 6 goes to gr[6], and bytes 5
		/// down to 0 go to gr[0] up to gr[5].
		/// </summary>
		public SesonWeekValue( Byte [] b, int index )
		{
			gr = new Int32 [7];
			int i = (index)*7;
			gr[6] =(int) b[6+i];
			gr[0] =(int) b[5+i];
			gr[1] =(int) b[4+i];
			gr[2] =(int) b[3+i];
			gr[3] =(int) b[2+i];
			gr[4] =(int) b[1+i];
			gr[5] =(int) b[0+i];
			
		}
		public SesonWeekValue()
		{
			gr = new Int32 [7];
			for(int i = 0; i < 7; ++i)
				gr[i] = 0;
		}
		/// <summary>
		/// Writes gr[6] first, then gr[0] to gr[5], each as two hex digits, so bytes 01 02 03 04 05
		/// 06 07 give "07060504030201", the record reversed.
		/// </summary>
		public String GetWriteValue()
		{
			String s = "";
			s += gr[6].ToString("X2");
			for(int i = 0; i < 6; ++i)
			{
				int k = gr[i];
				s += k.ToString("X2");
			}
			return s;
		}
		/// <summary>
		/// True only when all seven entries are zero.
		/// </summary>
		public Boolean isnull()
		{
			int i = 0;
			do
			{
				if(gr[i] !=0 )
					return false;
				++i;
			}while(i < 7);
			return true;
		}
		
	}
	//--------------------------------------------------------------
	class SesWeekGroup : CGroup
	{
		private Int32 sesNumber;
		public SesWeekGroup( Int32 CaptionID, Int32 sesNumber )
		{
			this.Init( CaptionID);
			this.sesNumber = sesNumber;
		}
	}
	//--------------------------------------------------------------
}

namespace v0
{
	//----------------------------------------------------------------------
	//----------------------------------------------------------------------
	class TariffSetNumberParameter : CParametr
	{
		unsafe public override void WriteValue (  SESSION Session, int ConfigID , int GroupID , int ParameterID , Dictionary<string,IntPtr>cValueList, void * pProcessCallBack )
		{
			
		}
	}
}
namespace v0
{
	class PereclSesOperation : IDateParamOperation
	{
		#region TranslateRead
		/// <summary>
		/// Parses ten digits as year offset, month, day, hour and minute; a zero month or day
		/// becomes 1, and the year gets 2000 added. Values outside DateTime's ranges, such as hour
		/// 25, make the constructor throw.
		/// </summary>
		public virtual DateTime TranslateRead( String str )
		{
			int d, m, yy;
			int dd,mm;
			int h, i;
			DateTime date;

			yy = int.Parse( str.Substring(0, 2 ) );
			m = int.Parse( str.Substring(2, 2 ) );
			d = int.Parse( str.Substring(4, 2 ) );
			h = int.Parse( str.Substring(6, 2) );
			i = int.Parse( str.Substring(8, 2) );
			mm = ( m != 0 
			      ? m
			      : 1 
			     );
			dd = ( d != 0 
			      ? d
			      : 1 
			     );
			date = new DateTime (yy+2000,mm,dd,h,i,0);
			return date;
		}
		#endregion
		#region TranslateToWrite
		public virtual String TranslateToWrite( DateTime dt )
		{
			// Produces the same ten-digit layout that TranslateRead parses.
			return String.Format("{0:D2}{1:D2}{2:D2}{3:D2}{4:D2}", dt.Year - 2000, dt.Month , dt.Day, dt.Hour, dt.Minute );
		}
		#endregion
	}
}
