/*
 * Builds the read request for date and time parameters. Nothing is returned once the parameter's
 * first value has state 1, and only parameter 0 ever yields a request, the single "TSUWI()", so
 * one reply covers the whole group.
 */
using System;
using System.Collections.Generic;
using ZALTETRA.Colncts;
using ZALTETRA.Config;

namespace v1
{
    class CDTParametr
    {
        //-----------------------------------------------------
        unsafe public static List<String> GetToReadParam(ConfigParametr sender, SESSION Session, int ConfigID
            , int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            List<String> list = new List<string>();
            byte isRead = ConfigSection.GetValueFomDict(cValueList, ConfigID, GroupID, (int)ParameterID, 0)->State;

            if (isRead == (byte)1)
                return list; //параметр уже читали
            if (ParameterID != 0)
                return list; //все параметры даты времени считываются одной командой

            list.Add(String.Format("{0}()", "TSUWI"));

            return list;
        }
    }
}
