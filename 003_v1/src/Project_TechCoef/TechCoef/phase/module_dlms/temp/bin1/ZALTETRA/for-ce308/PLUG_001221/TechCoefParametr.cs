using System;
using System.Collections.Generic;
using ZALTETRA.Config;
using ce308.Prot;
using System.Windows.Forms;
namespace v1
{
    partial class TechCoefParametr
    {

        unsafe public static List<string> GetToReadParam(ConfigParametr sender, SESSION Session, Int32 ConfigID, Int32 GroupID, Int32 ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {

            List<string> list = new List<string>();

            IntPtr pParameter = ConfigSection.GetValueFomDict(cValueList, ConfigID, GroupID, ParameterID, 0);
            if ((*(Byte*)(pParameter + 24)) == 1)
            { return list; }
            list.Add(String.Format("{0}()", sender.paramName));


            return list;
        }

        unsafe public static void SetReadValue(ConfigParametr sender, SESSION Session, Int32 ConfigID, Int32 GroupID, Int32 ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
         
            IntPtr pParameter = ConfigSection.GetValueFomDict(cValueList, ConfigID, GroupID, ParameterID, 0);
            if ((*(Byte*)(pParameter + 24)) == 1)
            { return; }

             String[] des = null;
            if ( dll.groupValues.TryGetValue( sender.paramName, out des) )
            {

                AddReadValue(des[0], sender, Session, ConfigID, GroupID, ParameterID, cValueList, pProcessCallBack);
            }
        }

    }
}
