/*
 * Handlers for parameters that read several values from one reply named by paramName.
 * GetToReadParam builds no request for a disabled value. It requests paramName() when paramIndex0
 * is negative and paramName(n) otherwise. ReadValue, SetReadValue and WriteValue pass element
 * max(paramIndex0, 0) to ConfigValue's multi-value helpers.
 */
using System;
using System.Collections.Generic;

using ZALTETRA.Config;

namespace v1
{
    class LNZ_Parametr1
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

            
            // e.g. paramName "ABC" with paramIndex0 -1 gives "ABC()", and with 2 gives "ABC(2)".
            int index1 = sender.paramIndex0;
            if (index1 < 0)
                resList.Add(string.Format("{0}()", sender.paramName));
            else
                resList.Add(string.Format("{0}({1})", sender.paramName, index1));

            return resList;
        }

        //LZNnn(предел зоны 1)(2)(3) - дробные числа с точкой, по значению параметра
        public unsafe static void ReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            // A negative paramIndex0 requests the whole list and reads starting from element 0.
            ConfigValue.ReadMeterValues(GetToReadParam(sender, Session, ConfigID, GroupID, ParameterID, cValueList, pProcessCallBack), Math.Max(sender.paramIndex0, 0), cValueList, ConfigID, GroupID, ParameterID);
        }
        public unsafe static void SetReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            ConfigValue.GroupMeterValues(sender.paramName, Math.Max(sender.paramIndex0, 0), cValueList, ConfigID, GroupID, ParameterID);
        }
        public unsafe static void WriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            // Writes starting at the same element that ReadValue reads, so the read and written
            // positions match.
            ConfigValue.WriteMeterValues(sender.paramName, Math.Max(sender.paramIndex0, 0), cValueList, ConfigID, GroupID, ParameterID);
        }
    }
}
