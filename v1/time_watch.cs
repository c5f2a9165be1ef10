/*
 * Handlers for the clock item. ParameterIsSwitchSummerWinter reads and writes one bit of a mode
 * word at the parameter's command. ParameterSummerWinter turns a 10-digit rule string (year,
 * month, week, weekday, hour, minute) into a row's six values and back. A year of 00 stands for
 * the every-year setting.
 */
using ZALTETRA.Config;
namespace v1
{
    class ParameterIsSwitchSummerWinter
    {
        public unsafe static void ReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            //слово режимов 04.00.06.FF: переход на летнее/зимнее время - бит 3
            VALUE* v = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0);
            long? x = v == null ? null : ConfigValue.ReadBits(Session, sender.Command, 3, 1);
            if (x != null)
                ConfigValue.SetLong(v, x.Value);
        }
        public unsafe static void WriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            VALUE* v = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0);
            if (v != null && ConfigValue.WriteBits(Session, sender.Command, 3, 1, ConfigValue.GetLong(v)))
                v->State = 1;
        }
    }

    class ParameterSummerWinter
    {
        public unsafe static void BeforWriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            //до записи обмена нет
        }
        public unsafe static void ReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            string hex = ConfigValue.ReadDIString(Session, sender.Command);
            // A reply that is missing, shorter than 10 digits, or has an undecodable year leaves
            // all six values unchanged.
            long? yy = hex == null || hex.Length < 10 ? null : ConfigValue.BCD(hex.Substring(0, 2));
            if (yy == null)
                return;
            // int.Parse reads BCD digit pairs as decimal, so month 12 stays 12; a non-digit
            // character makes it throw FormatException.
            int month = int.Parse(hex.Substring(2, 2)), week = hex[4] - '0', day = hex[5] - '0';
            int hh = int.Parse(hex.Substring(6, 2)), mm = int.Parse(hex.Substring(8, 2));
            // Value 0 is 1 when the year is 00 and 0 otherwise. Index 1 is replaced by a date in
            // the loop. Week digit 2 is stored as WEEK_BASE + 2 = 210.
            long[] values = { yy == 0 ? 1 : 0, 0, month, week + WEEK_BASE, day };
            for (int i = 0; i < 5; i++)
                if (i == 1)
                    ConfigValue.SetDate(ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 1), new System.DateTime(yy == 0 ? 2000 : 2000 + (int)yy.Value, 1, 1));
                else
                    ConfigValue.SetLong(ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, i), values[i]);
            // The modulo keeps out-of-range fields from throwing; for example, hour 25 becomes 1.
            ConfigValue.SetDate(ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 5), new System.DateTime(2000, 12, 1, hh % 24, mm % 60, 0));
        }
        public unsafe static void WriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            // All six values must exist; if any is missing, nothing is written.
            VALUE*[] v = new VALUE*[6];
            for (int i = 0; i < 6; i++)
                if ((v[i] = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, i)) == null)
                    return;
            System.DateTime time = ConfigValue.GetDate(v[5]);
            // Week and weekday are appended as plain decimal digits. Example: every year, month 3,
            // week value 0xD5 (213), weekday 0, at 02:00 gives 00, 03, 5, 0, 02, 00, which is
            // 0003500200.
            string hex = (ConfigValue.GetLong(v[0]) != 0 ? "00" : ConfigValue.ToBCD(ConfigValue.GetDate(v[1]).Year % 100, 2)) + ConfigValue.ToBCD(ConfigValue.GetLong(v[2]), 2)
                + (ConfigValue.GetLong(v[3]) - WEEK_BASE) + ConfigValue.GetLong(v[4]) + ConfigValue.ToBCD(time.Hour, 2) + ConfigValue.ToBCD(time.Minute, 2);
            // All six values are marked written only when the meter accepts the whole string.
            if (ConfigValue.WriteDIString(Session, sender.Command, hex))
                for (int i = 0; i < 6; i++)
                    v[i]->State = 1;
        }

        //значения списка недель месяца (редактор CTimeItem: 209..213 - неделя 1..5); время - на дату границ редакторов времени (01.12.2000)
        const int WEEK_BASE = 0xD0;
    }
}
