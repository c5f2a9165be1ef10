/*
 * Builds the read request for a word named by paramName plus paramIndex0 in two digits. No read,
 * write or parse handler is defined in this class.
 */
using System;
using System.Collections.Generic;

using ZALTETRA;
using ZALTETRA.Config;

namespace v1
{
    class CPRTParametrWithIndex
    {
        public unsafe static List<string> GetToReadParam(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            List<string> str_to_read = new List<string>();
            VALUE* selected = ConfigSection.GetValueFomDict(cValueList, ConfigID, GroupID, ParameterID, 0);
            if (selected->SelectedIndex == 1) return str_to_read;

            Int32 pIndex = sender.paramIndex1;

            // paramIndex0 = 7 with paramIndex1 = -1 gives name07(). A paramIndex1 of 0 or more
            // goes inside the parentheses, and a SelectedIndex of 1 returns an empty list.
            if (pIndex < 0)
                str_to_read.Add(String.Format("{0}{1:D2}()", sender.paramName, sender.paramIndex0));
            else
                str_to_read.Add(String.Format("{0}{1:D2}({2})", sender.paramName, sender.paramIndex0, pIndex));
            return str_to_read;
        }
    }
}
