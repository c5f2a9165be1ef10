/*
 * Fills read-only counters: each parameter reads its own BCD field from the device and stores the
 * result as a long in value slot 0.
 */
using ZALTETRA;
using ZALTETRA.Config;
using ZALTETRA.Information;
using ZALTETRA.Configurator;
using ZALTETRA.Communications;
using ZALTETRA.CommDevice;
using v1;

namespace v1
{
	class ParametrCurrentTariffStat
	{
		public unsafe static void ReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
		{
			//04.00.02.(n+1): параметр n группы - число зон, суточных таблиц, периодов, тарифов, праздников, гармоник (BCD)
			long? x = ConfigValue.BCD(ConfigValue.ReadDIString(Session, ConfigValue.DI(0x04, 0x00, 0x02, ParameterID + 1)));
			// When BCD yields null the slot keeps its previous value. ParameterID + 1 selects the
			// field, so parameters 0..5 address indices 1..6.
			if (x != null)
				ConfigValue.SetLong(ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0), x.Value);
		}
	}
}
