/*
 * Reads and writes the two bits that each relay owns in an EVM word. Relay paramIndex3 uses bit 9
 * + 2·paramIndex3 and the bit after it, mapped to group values 0 and 1. ReadValue fetches the
 * whole word and extracts both bits. WriteValue changes only those two bits of the previous word,
 * so the flags and the other relays keep their bits. IsRead reports whether any of the first 30
 * parameters of a group is selected.
 */
using System;
using System.Collections.Generic;

using ZALTETRA;
using ZALTETRA.Config;

namespace v1
{
    class EVMzz_RELE_Parametr
    {
        /// <summary>
        /// Thirty request strings, EVM0 with indexes 0..29. EVM11 below holds the same for EVM1.
        /// </summary>
        public static List<string> EVM00 = new List<string>()
        {
            "EVM0(0)","EVM0(1)","EVM0(2)","EVM0(3)","EVM0(4)","EVM0(5)","EVM0(6)","EVM0(7)","EVM0(8)","EVM0(9)",
            "EVM0(10)","EVM0(11)","EVM0(12)","EVM0(13)","EVM0(14)","EVM0(15)","EVM0(16)","EVM0(17)","EVM0(18)","EVM0(19)",
            "EVM0(20)","EVM0(21)","EVM0(22)","EVM0(23)","EVM0(24)","EVM0(25)","EVM0(26)","EVM0(27)","EVM0(28)","EVM0(29)"
        };

        public static List<string> EVM11 = new List<string>()
        {
            "EVM1(0)","EVM1(1)","EVM1(2)","EVM1(3)","EVM1(4)","EVM1(5)","EVM1(6)","EVM1(7)","EVM1(8)","EVM1(9)",
            "EVM1(10)","EVM1(11)","EVM1(12)","EVM1(13)","EVM1(14)","EVM1(15)","EVM1(16)","EVM1(17)","EVM1(18)","EVM1(19)",
            "EVM1(20)","EVM1(21)","EVM1(22)","EVM1(23)","EVM1(24)","EVM1(25)","EVM1(26)","EVM1(27)","EVM1(28)","EVM1(29)"
        };

        public static unsafe bool IsRead(int ConfigID, int GroupID, Dictionary<string, IntPtr> cValueList)
        {
            // Missing entries are skipped. The first parameter whose value 0 has SelectedIndex 1
            // returns true; otherwise the method returns false after checking all 30.
            for (int i = 0; i < 30; i++)
            {
                VALUE* ptr = null;
                ptr = ConfigSection.GetValueFomDict(cValueList, ConfigID, GroupID, i, 0);
                if (ptr != null && ptr->SelectedIndex == 1) return true;
            }
            return false;
        }

        public unsafe static void ReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            // Nothing is read once value 0 is done.
            if (ConfigValue.IsDone(ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0)))
                return;
            string[] values = ConfigValue.Read(sender.paramName + "()");
            if (values == null)
                return;
            long x = ConfigValue.Hex(values[0]);
            // Example: paramIndex3 = 2 uses bits 13 and 14, so a word 0x2000 sets value 0 to 1 and
            // value 1 to 0.
            for (int i = 0; i < 2; i++)
                ConfigValue.SetLong(ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, i), (x >> Bit(sender, i)) & 1);
        }
        public unsafe static void WriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            VALUE* v0 = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0);
            VALUE* v1 = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 1);
            if (v0 == null || v1 == null)
                return;
            if (ConfigValue.WriteAt(sender.paramName, 0, old =>
                {
                    // A missing previous word counts as 0.
                    long x = old == null ? 0 : ConfigValue.Hex(old);
                    // Only this relay's two bits are cleared, then set from v0 and v1, each masked
                    // to one bit.
                    x &= ~((1L << Bit(sender, 0)) | (1L << Bit(sender, 1)));
                    x |= ((ConfigValue.GetLong(v0) & 1) << Bit(sender, 0)) | ((ConfigValue.GetLong(v1) & 1) << Bit(sender, 1));
                    return ConfigValue.LikeHex(old, x);
                }))
                v0->State = v1->State = 1;
        }

        //бит значения i (0 - начало, 1 - окончание события) для реле paramIndex3 в слове EVMnn
        static int Bit(ConfigParametr sender, int i)
        {
            // A negative paramIndex3 counts as relay 0, giving bits 9 and 10. Relay 3 gives bits
            // 15 and 16.
            return 9 + 2 * Math.Max(sender.paramIndex3, 0) + i;
        }
    }
}
