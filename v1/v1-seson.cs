/*
 * Maps season table entries between six-character mmddgg fields (gg is the week table number in
 * hex) and a date plus week number per parameter. SesonValue parses, clamps and formats one entry.
 * ParametrSeson reads the whole table string and picks entry ParameterID counting from the end. On
 * write it rereads the table, replaces that one field and writes the whole block back, so the
 * other entries keep their values.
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
	class SesonValue
	{
		public int dd;
		public int mm;
		public int gr;

		public SesonValue(int dd, int mm, int gr)
		{
			this.dd = dd;
			this.mm = mm;
			this.gr = gr;
		}

		public SesonValue(String data, int valueI)
		{
			try
			{
				// Field valueI starts at valueI*6. Any parse failure sets gr to 1 and keeps
				// whatever mm and dd were parsed so far, and the clamping below then turns any
				// leftover zero into 1.
				int iValueI = valueI * 6;

				mm = int.Parse(data.Substring(iValueI, 2));
				dd = int.Parse(data.Substring(iValueI + 2, 2));
				String cc = data.Substring(iValueI + 4, 2);
				gr = int.Parse(cc, System.Globalization.NumberStyles.HexNumber);
			}
			catch (Exception)
			{
				gr = 1;
			}

			int _t1, _t2, _t3, _t4, _t5, _t6, _t7;
			// A month of 0 or above 12 becomes 1, and a day of 0 or above 31 becomes 1; e.g.
			// "130000" gives 1 January.
			_t2 = (_t1 = ((_t4 = (_t3 = mm) != 0 ? _t3 : 1) <= 12 ? _t4 : 1));
			mm = _t2;
			_t6 = (_t5 = dd) != 0 ? _t5 : 1;
			_t7 = (_t6 <= 31) ? _t6 : 1;
			dd = _t7;

			return;
		}

		public SesonValue()
		{
		}

		public String GetWriteValue()
		{
			int _d = dd, _m = mm;
			// 1 January with week 0 is the empty entry and is written as "000000"; otherwise e.g.
			// mm 4, dd 15, gr 10 gives "04150A".
			if ((_d == 1) && (_m == 1) && (gr == 0))
				return "000000";
			return string.Format("{0:D2}{1:D2}{2:X2}", _m, _d, gr);
		}

		public bool isnull()
		{
			if ((dd == 1) && (mm == 1) && (gr == 0))
				return true;
			return false;
		}

		public static bool operator == (SesonValue x, SesonValue y)
		{
			if ((x.dd == y.dd) && (x.mm == y.mm) && (x.gr == y.gr))
				return true;
			else
				return false;
		}

		public static bool operator != (SesonValue x, SesonValue y)
		{
			return !(x == y);
		}

		public int GetDT()
		{
			return mm + dd + 256;
		}

		public Byte[] GetWriteBuffer()
		{
			byte[] ToReturn;
			if (isnull())
			{
				ToReturn = new byte[3] { 0, 0, 0 };
				return ToReturn;
			}
			ToReturn = new byte[3];
			ToReturn[0] = (byte)gr;
			ToReturn[1] = (byte)Tools.DecToBCD(dd);
			ToReturn[2] = (byte)Tools.DecToBCD(mm);
			return ToReturn;
		}
	}

	class ParametrSeson
	{
		/// <summary>
		/// Sorts empty entries last and orders the rest by mm*256+dd, which is month first and then
		/// day.
		/// </summary>
		public static int CompareSesByDate(SesonValue x, SesonValue y)
		{
			if (x.isnull() && y.isnull())
				return 0;
			else if (x.isnull())
				return 1;
			else if (y.isnull())
				return -1;
			else return (x.mm * 256 + x.dd).CompareTo(y.mm * 256 + y.dd);
		}

		public unsafe static void ReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
		{
			string hex = ConfigValue.ReadDIString(Session, Table(sender));
			// n counts whole six-character fields; a missing reply gives 0, so the method returns
			// without setting anything.
			int n = hex == null ? 0 : hex.Length / 6;
			if (ParameterID >= n)
				return;
			// Entry ParameterID is field n-1-ParameterID, so parameter 0 is the last field.
			SesonValue s = new SesonValue(hex, n - 1 - ParameterID);
			// The year is fixed at 2000; only month and day carry data.
			ConfigValue.SetDate(ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0), new System.DateTime(2000, s.mm, s.dd));
			ConfigValue.SetLong(ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 1), s.gr);
		}
		public unsafe static void WriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
		{
			//запись блока: прочитанные записи, запись n заменяется
			VALUE* date = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0);
			VALUE* week = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 1);
			if (date == null || week == null)
				return;
			// A short or missing reply is left-padded with zeros to 12 fields (72 characters), so
			// pos stays non-negative for ParameterID 0..11.
			string hex = (ConfigValue.ReadDIString(Session, Table(sender)) ?? "").PadLeft(6 * SESON_COUNT, '0');
			int n = hex.Length / 6;
			System.DateTime dt = ConfigValue.GetDate(date);
			// E.g. ParameterID 0 with n 12 gives pos 66, which replaces the last field.
			int pos = (n - 1 - ParameterID) * 6;
			hex = hex.Substring(0, pos) + new SesonValue(dt.Day, dt.Month, (int)ConfigValue.GetLong(week)).GetWriteValue() + hex.Substring(pos + 6);
			if (ConfigValue.WriteDIString(Session, Table(sender), hex))
				date->State = week->State = 1;
		}

		/// <summary>
		/// Number of season entries; it matches the 12 rows CTarifItem builds.
		/// </summary>
		const int SESON_COUNT = 12;

		//таблица сезонов набора NumTable: 04.01.00.00 - первый набор, 04.02.00.00 - второй
		static byte[] Table(ZALTETRA.Config.ConfigParametr sender)
		{
			return ConfigValue.DI(0x04, 0x01 + sender.NumTable, 0x00, 0x00);
		}
	}
}
