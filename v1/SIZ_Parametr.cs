/*
 * Reads and writes all values of one "NAMEnn" parameter as a set, using the plural
 * ReadMeterValues, GroupMeterValues and WriteMeterValues from position 0. GetToReadParam builds
 * the request from the name and a two-digit index unless State is 0x01. ReadValue passes it to the
 * meter, SetReadValue fills from group data under the key without parentheses, and WriteValue
 * sends under that same key.
 */
using System.Collections.Generic;
using ZALTETRA.Config;
using System;
using ipVALUE = System.Collections.Generic.Dictionary<string, System.IntPtr>;
using item = System.Collections.Generic.KeyValuePair<string, System.IntPtr>;

//  Дата, время и ползразмер записи с событием
namespace v1
{
	class CSIZParametr
	{
		public unsafe static List<string> GetToReadParam(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID,  int ParameterID, ipVALUE cValueList, void* pProcessCallBack)
		{
			List<string> ToReadParam = new List<string>();
			// State 0x01 gives an empty list, so no request goes out for this value.
			if (ConfigSection.GetValueFomDict(cValueList, ConfigID, GroupID, ParameterID,  0)->State == 0x01) return ToReadParam;
			// Name "SIZ" and index 5 give "SIZ05()". D2 only sets a minimum width, so an index
			// above 99 prints in full.
			ToReadParam.Add(string.Format("{0}{1:D2}()",sender.paramName, sender.paramIndex0)); 
            return ToReadParam;
		}

		//SIZnn(вкл.)(время) - значения параметра по порядку, шестнадцатеричные
		public unsafe static void ReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
		{
			// Position 0 is where the set of values starts in the response.
			ConfigValue.ReadMeterValues(GetToReadParam(sender, Session, ConfigID, GroupID, ParameterID, cValueList, pProcessCallBack), 0, cValueList, ConfigID, GroupID, ParameterID);
		}
		public unsafe static void SetReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
		{
			ConfigValue.GroupMeterValues(String.Format("{0}{1:D2}", sender.paramName, sender.paramIndex0), 0, cValueList, ConfigID, GroupID, ParameterID);
		}
		public unsafe static void WriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
		{
			ConfigValue.WriteMeterValues(String.Format("{0}{1:D2}", sender.paramName, sender.paramIndex0), 0, cValueList, ConfigID, GroupID, ParameterID);
		}
	}
}
