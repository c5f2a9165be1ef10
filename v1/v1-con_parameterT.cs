/*
 * Converts daily tariff schedules between the device string and per-entry time and tariff values.
 * GrafValue holds one entry as hour, minute and tariff and maps it to a six-digit hhmmtt field.
 * ParametrGrf reads the whole schedule string and splits it into six-character fields taken from
 * the end; on write it rebuilds the string in the same reversed order. Value slot 2k holds the
 * time of entry k and slot 2k+1 its tariff.
 */
using System;
using ZALTETRA;
using ZALTETRA.Config;
using ZALTETRA.Information;
using ZALTETRA.Configurator;
using ZALTETRA.Communications;
using ZALTETRA.CommDevice;

namespace v1
{
	class GrafValue
	{
		public int tt;
		public int hh;
		public int mm;

		public GrafValue(int hh, int mm, int tt)
		{
			this.tt = tt;
			this.hh = hh;
			this.mm = mm;
		}

		public GrafValue(String data, int valueI)
		{
			// Field valueI starts at valueI*6; e.g. valueI 2 reads characters 12..17 as decimal
			// hh, mm and tt.
			int iValueI = valueI * 6;
			hh = int.Parse(data.Substring(iValueI, 2));
			mm = int.Parse(data.Substring(iValueI + 2, 2));
			tt = int.Parse(data.Substring(iValueI + 4, 2));
		}

		public GrafValue()
		{
		}

		public String GetWriteValue()
		{
			// D2 pads each part to two digits: 7:30 with tariff 2 gives "073002".
			return string.Format("{0:D2}{1:D2}{2:D2}", hh, mm, tt);
		}

		public bool isnull()
		{
			// All three parts zero is the empty entry.
			if ((hh == 0) && (mm == 0) && (tt == 0))
				return true;
			return false;
		}

		public static bool operator == (GrafValue x, GrafValue y)
		{
			if ((x.hh == y.hh) && (x.mm == y.mm) && (x.tt == y.tt))
				return true;
			else
				return false;
		}

		public static bool operator != (GrafValue x, GrafValue y)
		{
			return !(x == y);
		}
	}

	class ParametrGrf
	{
		public unsafe static void ReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
		{
			string hex = ConfigValue.ReadDIString(Session, Table(sender, ParameterID));
			if (hex == null)
				return;
			// Counts whole six-character fields; any leftover characters are ignored.
			int n = hex.Length / 6;
			for (int k = 0; ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 2 * k) != null; k++)
			{
				// Entry k comes from field n-1-k, so the last field is entry 0, and slots beyond
				// the string get 00:00 with tariff 0. E.g. "060001220002" with k=0 takes field 1,
				// giving 22:00 and tariff 2.
				GrafValue g = k < n ? new GrafValue(hex, n - 1 - k) : new GrafValue(0, 0, 0);
				// %24 and %60 keep the DateTime constructor within its hour and minute ranges; the
				// date part is fixed.
				ConfigValue.SetDate(ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 2 * k), new System.DateTime(2000, 1, 1, g.hh % 24, g.mm % 60, 0));
				ConfigValue.SetLong(ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 2 * k + 1), g.tt);
			}
		}
		public unsafe static void WriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
		{
			string hex = "";
			VALUE* time;
			// The loop stops at the first missing time slot; a missing tariff slot writes tariff
			// 0.
			for (int k = 0; (time = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 2 * k)) != null; k++)
			{
				VALUE* tariff = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 2 * k + 1);
				System.DateTime t = ConfigValue.GetDate(time);
				// Prepending mirrors the read order, so entry 0 ends up last in the string.
				hex = new GrafValue(t.Hour, t.Minute, tariff == null ? 0 : (int)ConfigValue.GetLong(tariff)).GetWriteValue() + hex;
			}
			// Nothing is written for an empty schedule. On success every slot, tariff slots
			// included, is marked State 1.
			if (hex.Length > 0 && ConfigValue.WriteDIString(Session, Table(sender, ParameterID), hex))
				for (int i = 0; ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, i) != null; i++)
					ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, i)->State = 1;
		}

		//суточная таблица n набора NumTable: 04.01.00.(n+1) - первый набор, 04.02.00.(n+1) - второй
		static byte[] Table(ZALTETRA.Config.ConfigParametr sender, int ParameterID)
		{
			return ConfigValue.DI(0x04, 0x01 + sender.NumTable, 0x00, ParameterID + 1);
		}
	}
}
