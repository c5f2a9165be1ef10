/*
 * Reads and writes a radio setting as a BCD string at the parameter's command. A value of VType 1
 * is treated as a frequency and scaled by FREQUENCY_SCALE; any other type is a plain integer.
 */
using ZALTETRA.Config;
namespace v1
{
    class RFParameter
    {
        public unsafe static void ReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            VALUE* v = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0);
            long? x = ConfigValue.BCD(ConfigValue.ReadDIString(Session, sender.Command));
            if (v != null && x != null)
                ConfigValue.SetDouble(v, v->VType == 1 ? x.Value / FREQUENCY_SCALE : x.Value);
        }
        public unsafe static void WriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            VALUE* v = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0);
            long x = v == null ? 0 : v->VType == 1 ? (long)System.Math.Round(ConfigValue.GetDouble(v) * FREQUENCY_SCALE) : ConfigValue.GetLong(v);
            // The number of BCD digits is twice ReadLength, and at least 2. ReadLength 4 gives 8
            // digits, so 433.2 is written as 43320000.
            if (v != null && ConfigValue.WriteDIString(Session, sender.Command, ConfigValue.ToBCD(x, 2 * System.Math.Max(sender.ReadLength, 1))))
                v->State = 1;
        }

        //частота (значение дробное, МГц) - BCD в единицах 10 Гц
        const double FREQUENCY_SCALE = 100000;
    }
}
