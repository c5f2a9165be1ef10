/*
 * Splits an RTP word into two 4-bit fields mapped to parameters 1 and 2 of the group. The word is
 * named RTP plus paramIndex0 + 1 in two digits. ReadField and WriteField apply the Field table per
 * parameter, and parameter 1 requests the word.
 */
using System;
using System.Collections.Generic;

using ZALTETRA;
using ZALTETRA.Config;

namespace v1
{
    class CRTPParametr
    {
        public unsafe static List<string> GetToReadParam(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            List<string> str_to_read = new List<string>();
            VALUE* selected = ConfigSection.GetValueFomDict(cValueList, ConfigID, GroupID, ParameterID, 0);
            if (selected->SelectedIndex == 1) return str_to_read;
            
            // Parameter 1 sends the request instead of parameter 0, because parameter 0's Field
            // row has mask 0 and carries no bits.
            if (ParameterID != 1) return str_to_read;
            str_to_read.Add(String.Format("RTP{0:D2}()", sender.paramIndex0 + 1));
            return str_to_read;
        }

        public unsafe static void ReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            ConfigValue.ReadField(Name(sender), false, Field, cValueList, ConfigID, GroupID, ParameterID);
        }
        public unsafe static void SetReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            ConfigValue.ReadField(Name(sender), true, Field, cValueList, ConfigID, GroupID, ParameterID);
        }
        public unsafe static void WriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            ConfigValue.WriteField(Name(sender), Field, cValueList, ConfigID, GroupID, ParameterID);
        }

        //RTPnn: параметр 1 группы - младшая тетрада, параметр 2 - старшая
        //поля слова RTPnn (шестнадцатеричное) по параметрам группы: сдвиг, маска
        static readonly int[,] Field = { { 0, 0 }, { 0, 0xF }, { 4, 0xF } };

        static string Name(ConfigParametr sender)
        {
            return String.Format("RTP{0:D2}", sender.paramIndex0 + 1);
        }
    }
}
