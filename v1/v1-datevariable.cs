/*
 * Reads and writes the single switch-over date and time as a ten-character yyMMddHHmm string at
 * the fixed identifier Perecl. Both directions pass the same culture object, ConfigValue.Inv, so
 * parsing and formatting agree.
 */
using ZALTETRA;
using ZALTETRA.Config;
using ZALTETRA.Information;
using ZALTETRA.Configurator;
using ZALTETRA.Communications;
using ZALTETRA.CommDevice;

namespace v1
{
	class DatePerecl
	{
		public unsafe static void ReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
		{
			//04.00.01.06: дата и время перехода на второй набор расписаний YYMMDDhhmm (BCD)
			string hex = ConfigValue.ReadDIString(Session, Perecl);
			System.DateTime dt;
			// A reply that does not parse exactly, such as a string with month 00, leaves the
			// value unchanged.
			if (hex != null && System.DateTime.TryParseExact(hex, "yyMMddHHmm", ConfigValue.Inv, System.Globalization.DateTimeStyles.None, out dt))
				ConfigValue.SetDate(ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0), dt);
		}
		public unsafe static void WriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
		{
			VALUE* v = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0);
			// State is set to 1 only when the write reports success.
			if (v != null && ConfigValue.WriteDIString(Session, Perecl, ConfigValue.GetDate(v).ToString("yyMMddHHmm", ConfigValue.Inv)))
				v->State = 1;
		}

		/// <summary>
		/// Built once, when the class is first used, and shared by both handlers.
		/// </summary>
		static readonly byte[] Perecl = ConfigValue.DI(0x04, 0x00, 0x01, 0x06);
	}
}
