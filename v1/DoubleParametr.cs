/*
 * Handles decimal parameters that may carry an index. The read request is "name(index)" when
 * paramIndex0 is 0 or more and "name()" when it is negative. Reading, parsing and writing all use
 * paramIndex0, clamped to 0, as the value's position in the reply.
 */
using System;
using System.Collections.Generic;
using ZALTETRA.Config;

namespace v1
{
    class CDoubleParametr
    {
        unsafe public static List<String> GetToReadParam(ConfigParametr sender, SESSION Session, int ConfigID
            , int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            List<String> list = new List<string>();
            byte isRead = ConfigSection.GetValueFomDict(cValueList, ConfigID, GroupID, (int)ParameterID, 0)->State;
            if (isRead == (byte)1)
                return list; //параметр уже читали
            // A paramName of "PRM" with paramIndex0 2 gives "PRM(2)"; with −1 it gives "PRM()".
            int index = sender.paramIndex0;
            if (index < 0)
                list.Add(String.Format("{0}()", sender.paramName));
            else
                list.Add(String.Format("{0}({1})", sender.paramName, index));
            return list;
        }

        //дробное число с точкой: значение paramIndex0 ответа
        public unsafe static void ReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            // Math.Max turns a negative index into 0, so an unindexed parameter takes the first
            // value of the reply, while an indexed one takes the value at its index.
            ConfigValue.ReadMeter(GetToReadParam(sender, Session, ConfigID, GroupID, ParameterID, cValueList, pProcessCallBack), Math.Max(sender.paramIndex0, 0), cValueList, ConfigID, GroupID, ParameterID);
        }
        public unsafe static void SetReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            ConfigValue.GroupMeter(sender.paramName, Math.Max(sender.paramIndex0, 0), cValueList, ConfigID, GroupID, ParameterID);
        }
        public unsafe static void WriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            // Writing uses the same clamped position as reading, which keeps both directions on
            // the same value.
            ConfigValue.WriteMeter(sender.paramName, Math.Max(sender.paramIndex0, 0), cValueList, ConfigID, GroupID, ParameterID);
        }
    }
}
