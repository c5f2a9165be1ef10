/*
 * Handles a parameter whose value is one hexadecimal number of flag bits, keyed by the parameter's
 * own name. GetToReadParam requests "NAME()" unless State is 0x01. The value is read by ReadMeter,
 * filled from group data by GroupMeter and written by WriteMeter, always at position 0. WEN01 and
 * WEN02 use it, sharing a four-item check editor for the bits.
 */
using System.Collections.Generic;
using ZALTETRA.Config;
using System;
using ipVALUE = System.Collections.Generic.Dictionary<string, System.IntPtr>;
using item = System.Collections.Generic.KeyValuePair<string, System.IntPtr>;

// Флаги входов
namespace v1
{
	class CWENParametr
	{
		public unsafe static List<string> GetToReadParam(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID,  int ParameterID, ipVALUE cValueList, void* pProcessCallBack)
		{
			List<string> ToReadParam = new List<string>();
			// State 0x01 gives an empty list, so nothing is requested for it.
			if (ConfigSection.GetValueFomDict(cValueList, ConfigID, GroupID, ParameterID,  0)->State == 0x01) return ToReadParam;
			// paramName "WEN01" gives "WEN01()".
			ToReadParam.Add(string.Format("{0}()",sender.paramName)); 
            return ToReadParam;
		}

		//NAMEnn: флажки - биты шестнадцатеричного числа
		public unsafe static void ReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
		{
			// The whole number is the first value of the reply, so position 0 is passed.
			ConfigValue.ReadMeter(GetToReadParam(sender, Session, ConfigID, GroupID, ParameterID, cValueList, pProcessCallBack), 0, cValueList, ConfigID, GroupID, ParameterID);
		}
		public unsafe static void SetReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
		{
			ConfigValue.GroupMeter(sender.paramName, 0, cValueList, ConfigID, GroupID, ParameterID);
		}
		public unsafe static void WriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
		{
			ConfigValue.WriteMeter(sender.paramName, 0, cValueList, ConfigID, GroupID, ParameterID);
		}
	}
}
