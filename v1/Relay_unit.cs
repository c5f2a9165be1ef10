/*
 * Read and write handlers for CReleItem's relay settings. ParametrReleEvent maps each parameter to
 * one bit of the relay word: bit 15 when GroupID is 0, otherwise the bit numbered by ParameterID.
 * ParametrReleAutoRecover reads and writes three auto-recovery fields as one BCD string. It marks
 * all three values written only when the meter accepts the write.
 */
using ZALTETRA.Config;
namespace v1
{
    class ParametrReleEvent
    {
        //слово реле (идентификатор выбран здесь: в коде модуля его нет)
        static readonly byte[] ReleWord = ConfigValue.DI(0x04, 0xCC, 0x1B, 0x00);

        public unsafe static void ReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            //слово реле 04.CC.1B.00: включение по событию n (параметр n группы событий) - бит n, разрешение пользователю - бит 15
            VALUE* v = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0);
            // The bit number depends only on the IDs the host passes. For example, GroupID 2 with
            // ParameterID 4 reads bit 4, while GroupID 0 reads bit 15 whatever ParameterID is.
            long? x = v == null ? null : ConfigValue.ReadBits(Session, ReleWord, (GroupID == 0 ? 15 : ParameterID), 1);
            if (x != null)
                ConfigValue.SetLong(v, x.Value);
        }
        public unsafe static void WriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            VALUE* v = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0);
            // State becomes 1 only when WriteBits succeeds; otherwise it keeps its previous value.
            if (v != null && ConfigValue.WriteBits(Session, ReleWord, (GroupID == 0 ? 15 : ParameterID), 1, ConfigValue.GetLong(v)))
                v->State = 1;
        }
    }

    class ParametrReleAutoRecover
    {
        public unsafe static void ReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            //04.CC.1B.01: разрешение (1 байт), задержка, число попыток (по 2 байта BCD)
            string hex = ConfigValue.ReadDIString(Session, AutoRecover);
            // Needs 10 hex digits: 2 for the enable flag and 4 each for delay and count.
            if (hex == null || hex.Length < 10)
                return;
            for (int i = 0; i < 3; i++)
            {
                // i = 0 takes digits 0..1, i = 1 digits 2..5 and i = 2 digits 6..9. A field that
                // BCD cannot decode is skipped while the others are still set.
                long? x = ConfigValue.BCD(i == 0 ? hex.Substring(0, 2) : hex.Substring(2 + (i - 1) * 4, 4));
                if (x != null)
                    ConfigValue.SetLong(ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, i), x.Value);
            }
        }
        public unsafe static void WriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            VALUE* on = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0);
            VALUE* delay = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 1);
            VALUE* count = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 2);
            // All three values must be present because they go to the meter together as one
            // 10-digit string.
            if (on == null || delay == null || count == null)
                return;
            if (ConfigValue.WriteDIString(Session, AutoRecover, ConfigValue.ToBCD(ConfigValue.GetLong(on), 2) + ConfigValue.ToBCD(ConfigValue.GetLong(delay), 4) + ConfigValue.ToBCD(ConfigValue.GetLong(count), 4)))
                on->State = delay->State = count->State = 1;
        }

        //автовозврат реле (идентификатор выбран здесь: в коде модуля его нет)
        static readonly byte[] AutoRecover = ConfigValue.DI(0x04, 0xCC, 0x1B, 0x01);
    }
}
