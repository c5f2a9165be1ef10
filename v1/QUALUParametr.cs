/*
 * Reads, writes and lists read requests for QUALU parameters, choosing value slot 3 for
 * ParameterID 0 and slot 0 for any other parameter.
 */
using System;
using System.Collections.Generic;
using ZALTETRA.Config;
using ZALTETRA;
using static ce308.Prot;
using System.Windows.Forms;
namespace v1
{
    class QUALUParametr
    {
        unsafe public static List<string> GetToReadParam(ConfigParametr sender, SESSION Session, Int32 ConfigID, Int32 GroupID, Int32 ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {

            List<string> strList = new List<string>();

            VALUE* pParameter = ConfigSection.GetValueFomDict(cValueList, ConfigID, GroupID, ParameterID, 0);
            // A parameter whose value 0 is already in State 1 yields no request, so ReadValue
            // reads nothing for it.
            if (pParameter->State == 1)
            { return strList; }

            Int32 index = sender.paramIndex0;
            // Index -1 gives QUALU() and index 1 gives QUALU(1).
            if (index < 0)
            {
                strList.Add(String.Format("{0}()", sender.paramName));
            }
            else
            {
                strList.Add(String.Format("{0}({1})", sender.paramName, index));
            }

            return strList;
        }

        

        //QUALU(Uном)(+откл)(-откл)(контроль): параметр 0 группы - контроль, значение 3; параметр 1 - Uном, значение 0
        public unsafe static void ReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            // Uses the same slot choice as SetReadValue and WriteValue, so all three address the
            // same value of the QUALU answer.
            ConfigValue.ReadMeter(GetToReadParam(sender, Session, ConfigID, GroupID, ParameterID, cValueList, pProcessCallBack), (ParameterID == 0 ? 3 : 0), cValueList, ConfigID, GroupID, ParameterID);
        }
        public unsafe static void SetReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            ConfigValue.GroupMeter(sender.paramName, (ParameterID == 0 ? 3 : 0), cValueList, ConfigID, GroupID, ParameterID);
        }
        public unsafe static void WriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            ConfigValue.WriteMeter(sender.paramName, (ParameterID == 0 ? 3 : 0), cValueList, ConfigID, GroupID, ParameterID);
        }
    }
}
