using System;
using System.Collections.Generic;
using ZALTETRA.Config;
using ZALTETRA;
using ce308.Prot;
using System.Windows.Forms;
namespace v1
{
    class QUALUParametr
    {
        unsafe public static List<string> GetToReadParam(ConfigParametr sender, SESSION Session, Int32 ConfigID, Int32 GroupID, Int32 ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {

            List<string> strList = new List<string>();

            IntPtr pParameter = ConfigSection.GetValueFomDict(cValueList, ConfigID, GroupID, ParameterID, 0);
            if ((*(Byte*)(pParameter + 24)) == 1)
            { return strList; }

            Int32 index = sender.paramIndex0;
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

        
    }
}
