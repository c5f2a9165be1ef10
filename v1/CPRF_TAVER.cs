/*
 * Handlers for a parameter that takes one whole element of the PROFI(n) reply as a single value,
 * instead of the three-element blocks used by CPRF_Parametr. Only parameter 0 produces the
 * request. ReadValue, SetReadValue and WriteValue use element max(paramIndex0, 0) through
 * ConfigValue's single-value helpers. BeforeReadValue does nothing.
 */
using System;
using System.Collections.Generic;

using ZALTETRA.Config;

namespace v1
{
    class CPRF_TAVER_Parametr
    {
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

            // Other parameters produce no request, so PROFI is requested once per group through
            // parameter 0.
            if (ParameterID > 0)
                return resList;

            resList.Add(string.Format("{0}({1})", "PROFI", sender.paramIndex0));

            return resList;
        }

        public unsafe static void BeforeReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            //до чтения обмена нет
        }
        //PROFI(n) - шестнадцатеричное число
        public unsafe static void ReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            // paramIndex0 selects both n in PROFI(n) and the element that is read, e.g. 3 reads
            // element 3 of PROFI(3).
            ConfigValue.ReadMeter(GetToReadParam(sender, Session, ConfigID, GroupID, ParameterID, cValueList, pProcessCallBack), Math.Max(sender.paramIndex0, 0), cValueList, ConfigID, GroupID, ParameterID);
        }
        public unsafe static void SetReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            ConfigValue.GroupMeter("PROFI", Math.Max(sender.paramIndex0, 0), cValueList, ConfigID, GroupID, ParameterID);
        }
        public unsafe static void WriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            // Writes element max(paramIndex0, 0) of PROFI from the stored value.
            ConfigValue.WriteMeter("PROFI", Math.Max(sender.paramIndex0, 0), cValueList, ConfigID, GroupID, ParameterID);
        }
    }
}
