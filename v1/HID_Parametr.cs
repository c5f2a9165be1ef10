/*
 * Maps each parameter of a HID group to a field of one hexadecimal word keyed "HIDnn". Only the
 * parameter with ParameterID 0 issues the read request. ReadValue, SetReadValue and WriteValue all
 * pass the whole Bits table, the key and the group position to ConfigValue.ReadField or
 * WriteField. ReadValue and SetReadValue differ only in the flag they give ReadField.
 */
using System.Collections.Generic;
using ZALTETRA.Config;
using System;
using ipVALUE = System.Collections.Generic.Dictionary<string, System.IntPtr>;
using item = System.Collections.Generic.KeyValuePair<string, System.IntPtr>;

// Идентификатор события
namespace v1
{
	class CHIDParametr
	{
		public unsafe static List<string> GetToReadParam(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID,  int ParameterID, ipVALUE cValueList, void* pProcessCallBack)
		{
			List<string> ToReadParam = new List<string>();
			// State 0x01 gives an empty list, so a settled value is not requested again.
			if (ConfigSection.GetValueFomDict(cValueList, ConfigID, GroupID, ParameterID,  0)->State == 0x01) return ToReadParam;
			// Later parameters return no request, so the group's word is asked for once and not
			// once per bit.
			if (ParameterID > 0) return ToReadParam;
			// paramIndex0 3 gives "HID03()".
			ToReadParam.Add(string.Format("HID{0:D2}()",sender.paramIndex0)); 
            return ToReadParam;
		}

		//HIDnn - шестнадцатеричное слово: параметр n группы - бит n
		static readonly int[,] Bits = { { 0, 1 }, { 1, 1 }, { 2, 1 }, { 3, 1 }, { 4, 1 }, { 5, 1 }, { 6, 1 }, { 7, 1 }, { 8, 1 }, { 9, 1 }, { 10, 1 }, { 11, 1 }, { 12, 1 }, { 13, 1 }, { 14, 1 } };

		public unsafe static void ReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
		{
			// This passes false, while SetReadValue passes true; nothing else differs between
			// them.
			ConfigValue.ReadField(String.Format("HID{0:D2}", sender.paramIndex0), false, Bits, cValueList, ConfigID, GroupID, ParameterID);
		}
		public unsafe static void SetReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
		{
			ConfigValue.ReadField(String.Format("HID{0:D2}", sender.paramIndex0), true, Bits, cValueList, ConfigID, GroupID, ParameterID);
		}
		public unsafe static void WriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
		{
			// Writing uses the same key and Bits table as reading, so both directions agree on
			// where each parameter sits.
			ConfigValue.WriteField(String.Format("HID{0:D2}", sender.paramIndex0), Bits, cValueList, ConfigID, GroupID, ParameterID);
		}
	}
}
