using System;
using System.Collections.Generic;
using ZALTETRA.Config;
using ce308.Prot;
using System.Windows.Forms;
namespace v1
{
    class DZN_Parametr
    {
        unsafe public static List<string> GetToReadParam(ConfigParametr sender, SESSION Session, Int32 ConfigID, Int32 GroupID, Int32 ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {

            List<string> list = new List<string>();

            IntPtr pParameter = ConfigSection.GetValueFomDict(cValueList, ConfigID, GroupID, ParameterID, 0);
            if ((*(Byte*)(pParameter + 24)) == 1)
            { return list; }
            
            Int32 index = sender.paramIndex0;
            if (index < 0)
            {

                list.Add(String.Format("DZN{0}()", sender.paramName));
                list.Add(String.Format("LZN{0}()", sender.paramName));
            }
            else
            {
                list.Add(String.Format("DZN{0}({1})", sender.paramName, index));
                list.Add(String.Format("LZN{0}({1})", sender.paramName, ((ConfigParametr)sender).paramIndex0));
            }


            return list;
        }

    }
}
