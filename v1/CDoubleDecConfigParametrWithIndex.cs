/*
 * Handlers for a configuration parameter holding a decimal number. It is addressed as paramName
 * plus paramIndex0 in two hex digits, with an optional index taken from paramIndex1.
 * GetToReadParam builds the request. ReadValue sends it, and SetReadValue or SetReadValueGR take
 * the group reply; all three paths end in SetValues, which scales the number by paramDivider.
 * WriteValue formats the value with as many decimals as the divider has powers of ten, and marks
 * it written only when the write succeeds.
 */
using System;
using System.Collections.Generic;
using ZALTETRA.Config;

namespace v1
{
    class CDoubleDecConfigParametrWithIndex
    {
        /// <summary>
        /// Обработчик для команды запроса данных
        /// </summary>
        public unsafe static System.Collections.Generic.List<string> GetToReadParam
            (ConfigParametr sender,
            SESSION Session, int ConfigID, int GroupID, int ParameterID,
            Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            List<string> resList = new List<string>();

            // A disabled value produces no request, so ReadValue then reads nothing.
            sbyte Disable = ((VALUE*)ConfigSection.GetValueFomDict
                 (cValueList, ConfigID, GroupID, ParameterID, 0))->m_Disable;
            if (Disable == 1)
                return resList;

            // e.g. paramName "ABC", paramIndex0 10 and paramIndex1 2 give "ABC0A(2)"; with
            // paramIndex1 -1 the request is "ABC0A()".
            int index1 = sender.paramIndex1;
            if (index1 >= 0)
                resList.Add(string.Format("{0}{1:X2}({2})", sender.paramName, sender.paramIndex0,index1));
            else
                resList.Add(string.Format("{0}{1:X2}()", sender.paramName, sender.paramIndex0));

            return resList;
        }

        public unsafe static void ReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            foreach (string request in GetToReadParam(sender, Session, ConfigID, GroupID, ParameterID, cValueList, pProcessCallBack))
                SetValues(sender, ConfigValue.Read(request), ConfigID, GroupID, ParameterID, cValueList);
        }
        public unsafe static void SetReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            // Skipped when the value is already done. The group reply is looked up by name and hex
            // index without the bracketed index, e.g. "ABC0A".
            if (!ConfigValue.IsDone(ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0)))
                SetValues(sender, ConfigValue.Group(String.Format("{0}{1:X2}", sender.paramName, sender.paramIndex0)), ConfigID, GroupID, ParameterID, cValueList);
        }
        public unsafe static void SetReadValueGR(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            // Same lookup and guard as SetReadValue.
            if (!ConfigValue.IsDone(ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0)))
                SetValues(sender, ConfigValue.Group(String.Format("{0}{1:X2}", sender.paramName, sender.paramIndex0)), ConfigID, GroupID, ParameterID, cValueList);
        }
        public unsafe static void WriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            VALUE* v = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0);
            // Decimals come from the divider: 1000 gives log10 = 3, so three places. A divider of
            // 0 or below counts as 1 and gives none. Other dividers are rounded, e.g. 50 gives 2.
            int decimals = (int)Math.Round(Math.Log10(Math.Max(sender.paramDivider, 1)));
            // WriteAt replaces element max(paramIndex1, 0) of the named list. The old text is
            // ignored, and the new text uses the invariant format, e.g. 1.5 with divider 100
            // becomes "1.50".
            if (v != null && ConfigValue.WriteAt(String.Format("{0}{1:X2}", sender.paramName, sender.paramIndex0), Math.Max(sender.paramIndex1, 0), old => ConfigValue.GetDouble(v).ToString("F" + decimals, ConfigValue.Inv)))
                v->State = 1;
        }

        //NAMEnn(idx): дробное с точкой (знаков после точки - по делителю paramDivider); целое без точки делится на paramDivider
        unsafe static void SetValues(ConfigParametr sender, string[] values, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList)
        {
            // Takes element paramIndex1, or element 0 when that is absent. When neither exists,
            // the stored value is left as it was.
            string s = ConfigValue.At(values, Math.Max(sender.paramIndex1, 0)) ?? ConfigValue.At(values, 0);
            if (s == null)
                return;
            double x = ConfigValue.Dbl(s);
            // Text containing a point is taken as is. Text without one is a scaled integer, e.g.
            // "1234" with divider 100 gives 12.34, while "12.34" stays 12.34. A divider of 0 or
            // less leaves the number unscaled.
            if (s.IndexOf('.') < 0 && sender.paramDivider > 0)
                x /= sender.paramDivider;
            ConfigValue.SetDouble(ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0), x);
        }
    }
}
