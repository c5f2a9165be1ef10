/*
 * Moves one hexadecimal word between the device and three group values: event flags from bits
 * 0..8, a byte from bits 16..23 and a byte from bits 24..31. GetToReadParam builds the read
 * request. ReadValue sends that request through ConfigValue.Read and passes the reply to
 * SetValues. SetReadValue fills the same values from the data grouped under paramName, unless
 * value 0 is already done. WriteValue packs the three values back into one word and writes it at
 * position 0.
 */
using System;
using System.Collections.Generic;

using ZALTETRA;
using ZALTETRA.Config;

namespace v1
{
    class EVMzz_Parametr
    {
        public unsafe static List<string> GetToReadParam(
            ConfigParametr sender,
            SESSION Session,
            int ConfigID,
            int GroupID,
            int ParameterID,
            Dictionary<string, IntPtr> cValueList,
            void* pProcessCallBack)
        {
            List<string> str_to_read = new List<string>();
            VALUE* selected = ConfigSection.GetValueFomDict(cValueList, ConfigID, GroupID, ParameterID, 0);
            // When value 0 has SelectedIndex 1, the method returns an empty list, so ReadValue
            // sends nothing.
            if (selected->SelectedIndex == 1) return str_to_read;

            // A negative paramIndex0 asks for the whole word as name(). Otherwise the index goes
            // inside the parentheses, so index 3 gives name(3).
            Int32 pIndex = sender.paramIndex0;
            if (pIndex < 0)
                str_to_read.Add(String.Format("{0}()", sender.paramName));
            else
                str_to_read.Add(String.Format("{0}({1})", sender.paramName, pIndex));
            return str_to_read;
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
            VALUE* flags = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0);
            VALUE* time = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 1);
            VALUE* time1 = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 2);
            if (flags == null || time == null || time1 == null)
                return;
            // Packing example: flags 0x105, time 0x12 and time 1 0x34 give 0x34120105. Bits 9..15
            // of x stay zero.
            long x = (ConfigValue.GetFlags(flags) & 0x1FF) | ((ConfigValue.GetLong(time) & 0xFF) << 16) | ((ConfigValue.GetLong(time1) & 0xFF) << 24);
            // WriteAt passes the previous text to the callback, and LikeHex turns x into the text
            // to store. The three states are set to 1 only when WriteAt returns true.
            if (ConfigValue.WriteAt(sender.paramName, 0, old => ConfigValue.LikeHex(old, x)))
                flags->State = time->State = time1->State = 1;
        }

        //EVMnn: флажки событий - биты 0..8, время - байт 2, время 1 - байт 3 (число шестнадцатеричное)
        unsafe static void SetValues(ConfigParametr sender, string[] values, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList)
        {
            // A null reply leaves all three values unchanged.
            if (values == null)
                return;
            // This reverses the packing in WriteValue: 0x34120105 gives flags 0x105, time 0x12 and
            // time 1 0x34.
            long x = ConfigValue.Hex(values[0]);
            ConfigValue.SetFlags(ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0), x & 0x1FF);
            ConfigValue.SetLong(ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 1), (x >> 16) & 0xFF);
            ConfigValue.SetLong(ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 2), (x >> 24) & 0xFF);
        }
    }
}
