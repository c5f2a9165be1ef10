/*
 * Reads and writes the reactive energy setting as a bit field of the mode word at sender.Command,
 * passing 0 and 3 as the bit arguments; ParametrImpOut passes 2 and 1.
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
	class ParametrReactEnergy
	{
		public unsafe static void ReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
		{
			//слово режимов 04.00.06.FF: часы реактивной энергии - биты 0-1
			VALUE* v = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0);
			// The device is queried only when slot 0 exists, and a null result leaves the slot
			// unchanged.
			long? x = v == null ? null : ConfigValue.ReadBits(Session, sender.Command, 0, 3);
			if (x != null)
				ConfigValue.SetLong(v, x.Value);
		}
		public unsafe static void WriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
		{
			VALUE* v = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0);
			// State 1 is set only when WriteBits reports success.
			if (v != null && ConfigValue.WriteBits(Session, sender.Command, 0, 3, ConfigValue.GetLong(v)))
				v->State = 1;
		}
	}
}
