using System;
using System.Collections.Generic;

using ZALTETRA.Config;

namespace v1
{
    class CMDTAR_Parametr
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

            sbyte Disable = ((VALUE*)ConfigSection.GetValueFomDict
                 (cValueList, ConfigID, GroupID, ParameterID, 0))->m_Disable;
            if (Disable == 1)
                return resList;
            resList.Add(string.Format("{0}({1})", "MDTAR", sender.paramIndex0));

            return resList;
        }

        public unsafe static void ReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            foreach (string request in GetToReadParam(sender, Session, ConfigID, GroupID, ParameterID, cValueList, pProcessCallBack))
                SetValues(sender, ConfigValue.Read(request), ConfigID, GroupID, ParameterID, cValueList);
        }
        public unsafe static void SetReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            if (!ConfigValue.IsDone(ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0)))
                SetValues(sender, ConfigValue.Group("MDTAR"), ConfigID, GroupID, ParameterID, cValueList);
        }
        public unsafe static void WriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            VALUE* v = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0);
            if (v != null && ConfigValue.WriteAt("MDTAR", Math.Max(sender.paramIndex0, 0), old => ConfigValue.ToMeter(old, v)))
                v->State = 1;
        }

        //MDTAR(n): флажки тарифов - биты шестнадцатеричного числа, значение n ответа
        unsafe static void SetValues(ConfigParametr sender, string[] values, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList)
        {
            ConfigValue.SetMeter(ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0), ConfigValue.At(values, Math.Max(sender.paramIndex0, 0)));
        }
    }
}
