using System.Collections.Generic;
using ZALTETRA.Config;
using System;
using SESSION = System.IntPtr;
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
			if (*((byte*)(void*)ConfigSection.GetValueFomDict(cValueList, ConfigID, GroupID, ParameterID,  0) + 24) == 0x01) return ToReadParam;
			ToReadParam.Add(string.Format("{0}()",sender.paramName)); 
            return ToReadParam;
		}
	}
}
