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
			if (ConfigSection.GetValueFomDict(cValueList, ConfigID, GroupID, ParameterID,  0)->State == 0x01) return ToReadParam;
			if (ParameterID > 0) return ToReadParam;
			ToReadParam.Add(string.Format("HID{0:D2}()",sender.paramIndex0)); 
            return ToReadParam;
		}

		public unsafe static void ReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
		{
			foreach (string request in GetToReadParam(sender, Session, ConfigID, GroupID, ParameterID, cValueList, pProcessCallBack))
				SetValues(sender, ConfigValue.Read(request), ConfigID, GroupID, ParameterID, cValueList);
		}
		public unsafe static void SetReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
		{
			if (!ConfigValue.IsDone(ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0)))
				SetValues(sender, ConfigValue.Group(String.Format("HID{0:D2}", sender.paramIndex0)), ConfigID, GroupID, ParameterID, cValueList);
		}
		public unsafe static void WriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
		{
			VALUE* v = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0);
			if (v != null && ConfigValue.WriteAt(String.Format("HID{0:D2}", sender.paramIndex0), 0, old => ConfigValue.ToMeter(old, v)))
				v->State = 1;
		}

		//HIDnn - шестнадцатеричное число
		unsafe static void SetValues(ConfigParametr sender, string[] values, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList)
		{
			ConfigValue.SetMeter(ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0), ConfigValue.At(values, 0));
		}
	}
}
