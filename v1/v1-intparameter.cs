/*
 * Moves an integer setting between slot 0 and the device as a BCD string at sender.Command. A read
 * leaves the slot unchanged when the slot is missing or BCD cannot decode the reply.
 */
using ZALTETRA;
using ZALTETRA.Config;
using v1;
namespace v1
{
	class IntParameter
	{
		public unsafe static void ReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
		{
			VALUE* v = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0);
			long? x = ConfigValue.BCD(ConfigValue.ReadDIString(Session, sender.Command));
			if (v != null && x != null)
				ConfigValue.SetLong(v, x.Value);
		}
		public unsafe static void WriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
		{
			//ReadLength байт BCD
			VALUE* v = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0);
			// The digit count is twice ReadLength with a minimum of 2; e.g. ReadLength 1 sends 30
			// as "30", and ReadLength 2 sends it as "0030".
			if (v != null && ConfigValue.WriteDIString(Session, sender.Command, ConfigValue.ToBCD(ConfigValue.GetLong(v), 2 * System.Math.Max(sender.ReadLength, 1))))
				v->State = 1;
		}
	}
}
