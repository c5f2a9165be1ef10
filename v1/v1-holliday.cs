/*
 * Maps each special-day entry between an eight-character string yyMMddgg (gg is the table number
 * in hex) and three values: date, active flag and table number. HolidayValue parses and formats
 * one entry and can also pack it into four bytes. ParametrHoliday reads one entry per parameter
 * and writes it back, sending an all-zero string for an inactive day. The table number doubles as
 * the active marker, since gr 0 means empty.
 */
using System;
using ZALTETRA;
using ZALTETRA.Config;
using ZALTETRA.Information;
using ZALTETRA.Configurator;
using ZALTETRA.Communications;
using ZALTETRA.CommDevice;
using v1;
namespace v1
{
	class HolidayValue : IComparable<HolidayValue>
	{
		public int dd;
		public int mm;
		public int yy;
		public int gr;
		/// <summary>
		/// status is month*100+day, e.g. 25 December gives 1225; only the four-argument constructor
		/// sets it.
		/// </summary>
		private int status;

		private void EnvaluateStatus()
		{
			status = mm * 100 + dd;
		}

		public HolidayValue(int dd, int mm, int gr, int yy)
		{
			this.dd = dd;
			this.mm = mm;
			this.gr = gr;
			this.yy = yy;
			EnvaluateStatus();
		}

		public HolidayValue(String data)
		{
			// Year, month and day are read as decimal digits and the year is moved into
			// 2000..2099; the group byte is read as hex.
			yy = int.Parse(data.Substring(0, 2));
			mm = int.Parse(data.Substring(2, 2));
			dd = int.Parse(data.Substring(4, 2));
			gr = int.Parse(data.Substring(6, 2),
				System.Globalization.NumberStyles.HexNumber);
			yy = yy + 2000;
			int _t1, _t2, _t3, _t4, _t5, _t6, _t7;
			// Month 00 becomes 1, and day 00 below does too, so an all-zero entry parses as 1
			// January 2000 with group 0.
			_t2 = (_t1 = ((_t5 = (_t4 = mm) != 0 ? _t4 : 1))); mm = _t2;
			_t6 = (_t3 = dd) != 0 ? _t3 : 1;
			_t7 = (_t6);
			dd = _t7;
		}

		public HolidayValue()
		{
		}

		#region IComparable<HolidayValue> Members

		/// <summary>
		/// Returns 1, 0 or -1 by status; ~(-1) is 0, so equal statuses give 0.
		/// </summary>
		public virtual int CompareTo(HolidayValue tmpMyClass)
		{
			int val = status;
			int val2 = tmpMyClass.status;
			if (val > val2)
				return 1;
			int num = -1;
			if (val >= val2)
				num = ~num;
			return num;
		}

		public String GetWriteValue()
		{
			// gr.ToString("X2") yields a string, so {3:D2} does not change it and it is inserted
			// as two hex digits; e.g. yy 7, mm 3, dd 5, gr 11 gives "0703050B".
			if (gr != 0)
			{
				return string.Format("{0:D2}{1:D2}{2:D2}{3:D2}",
					yy, mm, dd, gr.ToString("X2"));
			}
			return "00000000";
		}


		#endregion

		public Byte[] GetWriteBuffer()
		{
			byte[] ToReturn, ToReturn2;
			
			// The byte order is group, day, month, year, the reverse of the string form; a year of
			// 255 is copied as is instead of being BCD-converted.
			if (gr == 0) 
			{
				ToReturn2 = new byte[4] { 0, 0, 0, 0 }; 
				return ToReturn2;
			}
			
			ToReturn = new byte[4];
			ToReturn[0] = (byte)gr;
			ToReturn[1] = (byte)Tools.DecToBCD(dd);
			ToReturn[2] = (byte)Tools.DecToBCD(mm);
			int _yy = yy, _t;
			_t = _yy != 255 ? _t = Tools.DecToBCD(_yy) : 255;
			ToReturn[3] = (byte)_t;
			
			return ToReturn;
		}

		public bool isnull()
		{
			if (gr == 0)
				return true;
			else
				return false;
		}

		public static bool operator == (HolidayValue x, HolidayValue y)
		{
			if ((x.dd == y.dd) &&
				(x.mm == y.mm) &&
				(x.gr == y.gr) &&
				(x.yy == y.yy))
				return true;
			else
				return false;
		}

		public static bool operator != (HolidayValue x, HolidayValue y)
		{
			return !(x == y);
		}
	}

	class ParametrHoliday
	{
		public unsafe static void ReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
		{
			string hex = ConfigValue.ReadDIString(Session, Day(sender, ParameterID));
			// A reply shorter than eight characters is treated as no reply.
			if (hex == null || hex.Length < 8)
				return;
			HolidayValue h = new HolidayValue(hex);
			System.DateTime dt;
			// The date comes from the first six characters; one that does not parse, such as
			// 000000, falls back to 1 January 2000.
			if (!System.DateTime.TryParseExact(hex.Substring(0, 6), "yyMMdd", ConfigValue.Inv, System.Globalization.DateTimeStyles.None, out dt))
				dt = new System.DateTime(2000, 1, 1);
			ConfigValue.SetDate(ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0), dt);
			// Active is derived rather than stored: 1 when the group byte is nonzero.
			ConfigValue.SetLong(ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 1), h.isnull() ? 0 : 1);
			ConfigValue.SetLong(ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 2), h.gr);
		}
		public unsafe static void WriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
		{
			VALUE* date = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0);
			VALUE* active = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 1);
			VALUE* table = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 2);
			if (date == null || active == null || table == null)
				return;
			System.DateTime dt = ConfigValue.GetDate(date);
			// An inactive entry gets group 0, which makes isnull true and writes "00000000"
			// whatever the date.
			HolidayValue h = new HolidayValue(dt.Day, dt.Month, ConfigValue.GetLong(active) == 0 ? 0 : (int)ConfigValue.GetLong(table), dt.Year % 100);
			// All three slots are marked only after a successful write.
			if (ConfigValue.WriteDIString(Session, Day(sender, ParameterID), h.isnull() ? "00000000" : h.GetWriteValue()))
				date->State = active->State = table->State = 1;
		}

		//особый день n набора NumTable: 04.03.00.(n+1) (первый набор), 04.03.01.(n+1) (второй)
		static byte[] Day(ZALTETRA.Config.ConfigParametr sender, int ParameterID)
		{
			return ConfigValue.DI(0x04, 0x03, sender.NumTable, ParameterID + 1);
		}
	}
}
