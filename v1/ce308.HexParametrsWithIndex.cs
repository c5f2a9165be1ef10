/*
 * Reads and writes one hexadecimal value per parameter. The value comes from a word named by
 * paramName followed by paramIndex0 in two digits, and paramIndex1 picks the position inside that
 * word. GetToReadParam and ReadValue request the word, and SetReadValue takes it from grouped data
 * unless value 0 is done. SetValues parses the chosen element into value 0. WriteValue writes
 * value 0 back as hex at the same position.
 */
using System;
using System.Collections.Generic;

using ZALTETRA;
using ZALTETRA.Config;

namespace v1
{
    class CHexParametrWithIndex
    {
        public unsafe static List<string> GetToReadParam(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            List<string> str_to_read = new List<string>();
            VALUE* selected = ConfigSection.GetValueFomDict(cValueList, ConfigID, GroupID, ParameterID, 0);
            // When value 0 has SelectedIndex 1, the request is skipped.
            if (selected->SelectedIndex == 1) return str_to_read;

            // With paramName X, paramIndex0 = 5 and paramIndex1 = 2, the request is X05(2). A
            // paramIndex1 of -1 gives X05().
            Int32 pIndex = sender.paramIndex1;
            if (pIndex < 0)
                str_to_read.Add(String.Format("{0}{1:D2}()", sender.paramName, sender.paramIndex0));
            else
                str_to_read.Add(String.Format("{0}{1:D2}({2})", sender.paramName, sender.paramIndex0, pIndex));
            return str_to_read;
        }

        public unsafe static void ReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            foreach (string request in GetToReadParam(sender, Session, ConfigID, GroupID, ParameterID, cValueList, pProcessCallBack))
                SetValues(sender, ConfigValue.Read(request), ConfigID, GroupID, ParameterID, cValueList);
        }
        public unsafe static void SetReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            // Skipped once value 0 is done. The group name is the request name without
            // parentheses, for example X05.
            if (!ConfigValue.IsDone(ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0)))
                SetValues(sender, ConfigValue.Group(String.Format("{0}{1:D2}", sender.paramName, sender.paramIndex0)), ConfigID, GroupID, ParameterID, cValueList);
        }
        public unsafe static void WriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            VALUE* v = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0);
            string name = String.Format("{0}{1:D2}", sender.paramName, sender.paramIndex0);
            // A negative paramIndex1 writes position 0. The state is set to 1 only when v exists
            // and WriteAt returns true.
            if (v != null && ConfigValue.WriteAt(name, Math.Max(sender.paramIndex1, 0), old => ConfigValue.LikeHex(old, ConfigValue.GetLong(v))))
                v->State = 1;
        }

        //значение счётчика - шестнадцатеричное число (значение с индексом paramIndex1)
        unsafe static void SetValues(ConfigParametr sender, string[] values, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList)
        {
            // When the element at paramIndex1 is null, element 0 is used instead. When both are
            // null, value 0 is left as is.
            string s = ConfigValue.At(values, Math.Max(sender.paramIndex1, 0)) ?? ConfigValue.At(values, 0);
            if (s != null)
                ConfigValue.SetLong(ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0), ConfigValue.Hex(s));
        }
    }
}
