using System;
using System.Collections.Generic;
using ZALTETRA.Colncts;
using ZALTETRA.Config;

namespace v1
{
    class CDoubleDeConfigParametr
    {
        //-----------------------------------------------------

        unsafe public static List<String> GetToReadParam(ConfigParametr sender, SESSION Session, int ConfigID
            , int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            List<String> list = new List<string>();
            byte isRead = *(byte*)(ConfigSection.GetValueFomDict(cValueList, ConfigID, GroupID, (int)ParameterID, 0) + (int)CELL_VALUE_FIELDS.READ_ING);
            if (isRead == (byte)1)
                return list; //параметр уже читали
            list.Add(String.Format("{0}()", sender.paramName));
            return list;
        }
        //-----------------------------------------------------
    }

    class CHexDoubleDeConfigParametr
    {
        //-----------------------------------------------------

        unsafe public static List<String> GetToReadParam(ConfigParametr sender, SESSION Session, int ConfigID
            , int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            List<String> list = new List<string>();
            byte isRead = *(byte*)(ConfigSection.GetValueFomDict(cValueList, ConfigID, GroupID, (int)ParameterID, 0) + (int)CELL_VALUE_FIELDS.READ_ING);
            if (isRead == (byte)1)
                return list; //параметр уже читали
            list.Add(String.Format("{0}()", sender.paramName));
            return list;
        }
        //-----------------------------------------------------
    }

}
