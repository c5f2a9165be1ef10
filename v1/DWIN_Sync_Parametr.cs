/*
 * Reads and writes the second value of the CDWIN reply under the parameter's own name.
 * GetToReadParam asks for "NAME()" unless State is already 0x01. ReadValue passes that request to
 * ConfigValue.ReadMeter, SetReadValue fills from group data, and WriteValue sends with WriteMeter,
 * all at position 1. The window handler builds the same request and takes position 0, so both
 * parameters are served by one reply.
 */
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
			// State 0x01 gives an empty list, and no request is made for this value.
			if (ConfigSection.GetValueFomDict(cValueList, ConfigID, GroupID, ParameterID,  0)->State == 0x01) return ToReadParam;
			// The parameter is also named "CDWIN", so this builds the same "CDWIN()" request as
			// the window parameter.
			ToReadParam.Add(string.Format("{0}()",sender.paramName)); 
            return ToReadParam;
		}

		//CDWIN(окно)(синхронизация): синхронизация - значение 1, шестнадцатеричное
		public unsafe static void ReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
		{
			// Position 1 selects the second value, and position 0 of the same reply belongs to the
			// window parameter.
			ConfigValue.ReadMeter(GetToReadParam(sender, Session, ConfigID, GroupID, ParameterID, cValueList, pProcessCallBack), 1, cValueList, ConfigID, GroupID, ParameterID);
		}
		public unsafe static void SetReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
		{
			ConfigValue.GroupMeter(sender.paramName, 1, cValueList, ConfigID, GroupID, ParameterID);
		}
		public unsafe static void WriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
		{
			ConfigValue.WriteMeter(sender.paramName, 1, cValueList, ConfigID, GroupID, ParameterID);
		}
	}
}
