/*
 * Writes one access-level parameter to the meter; this handler has only a write path.
 */
using System.Collections.Generic;
using ZALTETRA.Config;
using System;
using ipVALUE = System.Collections.Generic.Dictionary<string, System.IntPtr>;
using item = System.Collections.Generic.KeyValuePair<string, System.IntPtr>;

// Синхронизация времени при включении питания
namespace v1
{
	class CPSWParametr
	{
		public unsafe static void WriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
		{
			//PSW0n(уровень): уровень доступа группы пользователей n
			VALUE* v = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0);
			// Name and index are joined without padding, so "PSW0" with index 2 gives "PSW02".
			// State becomes 1 only if the write succeeds.
			if (v != null && ConfigValue.Write(sender.paramName + sender.paramIndex0, ConfigValue.ToMeter(null, v)))
				v->State = 1;
		}
	}
}
