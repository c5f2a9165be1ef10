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
			return string.Format("{0:D2}{1:D2}{2:D2}", hh, mm, tt);
		}

		public bool isnull()
		{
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
			throw new System.NotImplementedException(); //обмен со счётчиком - задача чтения/записи параметров
		}
		public unsafe static void WriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
		{
			throw new System.NotImplementedException(); //обмен со счётчиком - задача чтения/записи параметров
		}
	}
}
