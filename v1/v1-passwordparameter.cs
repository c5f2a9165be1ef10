/*
 * Only writes passwords; there is no read handler. The level sets both the identifier index and a
 * two-digit prefix. E.g. ParameterID 2 gives level 4, identifier 04.00.0C.05, and "04" before the
 * trimmed password text.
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
	class PasswordParameter
	{
		public unsafe static void WriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
		{
			//04.00.0C.nn (пароль уровня nn - 1): PA + 6 цифр; параметры группы - уровни 0, 1, 4 (651, 652, 655)
			VALUE* v = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0);
			int level = ParameterID == 2 ? 4 : ParameterID;
			if (v != null && ConfigValue.WriteDIString(Session, ConfigValue.DI(0x04, 0x00, 0x0C, level + 1), level.ToString("D2") + ConfigValue.GetString(v).Trim()))
				v->State = 1;
		}
	}
}
