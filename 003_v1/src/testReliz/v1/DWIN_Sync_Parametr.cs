using System.Collections.Generic;
using ZALTETRA.Config;
using System;
using ipVALUE = System.Collections.Generic.Dictionary<string, System.IntPtr>;
using item = System.Collections.Generic.KeyValuePair<string, System.IntPtr>;

// Синхронизировать время по окончанию записи
namespace v1
{
	class CDWIN_Sync_Parametr
	{
		public unsafe static List<string> GetToReadParam(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID,  int ParameterID, ipVALUE cValueList, void* pProcessCallBack)
		{
			List<string> ToReadParam = new List<string>();
			if (ConfigSection.GetValueFomDict(cValueList, ConfigID, GroupID, ParameterID,  0)->State == 0x01) return ToReadParam;
			ToReadParam.Add(string.Format("{0}()",sender.paramName)); 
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
				SetValues(sender, ConfigValue.Group(sender.paramName), ConfigID, GroupID, ParameterID, cValueList);
		}
		public unsafe static void WriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
		{
			VALUE* v = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0);
			if (v != null && ConfigValue.WriteAt(sender.paramName, 1, old => ConfigValue.ToMeter(old, v)))
				v->State = 1;
		}

		//CDWIN(окно)(синхронизация): синхронизация - значение 1, шестнадцатеричное
		unsafe static void SetValues(ConfigParametr sender, string[] values, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList)
		{
			ConfigValue.SetMeter(ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0), ConfigValue.At(values, 1));
		}
	}
}
