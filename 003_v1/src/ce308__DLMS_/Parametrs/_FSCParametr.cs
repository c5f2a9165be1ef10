using System;
using System.Collections.Generic;
using ZALTETRA.Colncts;
using ZALTETRA.Config;

namespace v1
{
    class СFSCParametr
    {
        //-----------------------------------------------------

        unsafe public static List<String> GetToReadParam(ConfigParametr sender, SESSION Session, int ConfigID
            , int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            List<String> list = new List<string>();
            byte isRead = ConfigSection.GetValueFomDict(cValueList, ConfigID, GroupID, (int)ParameterID, 0)->State;
            if (isRead == (byte)1)
                return list; //параметр уже читали
            int index = sender.paramIndex0;
            if (index < 0)
                list.Add(String.Format("{0}()", sender.paramName));
            else
                list.Add(String.Format("{0}({1})", sender.paramName, index));
            return list;
        }
        //-----------------------------------------------------

        public unsafe static void BeforWriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            throw new System.NotImplementedException(); //обмен со счётчиком - задача чтения/записи параметров
        }
        public unsafe static void ReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            throw new System.NotImplementedException(); //обмен со счётчиком - задача чтения/записи параметров
        }
        public unsafe static void SetReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            throw new System.NotImplementedException(); //обмен со счётчиком - задача чтения/записи параметров
        }
        public unsafe static void WriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            throw new System.NotImplementedException(); //обмен со счётчиком - задача чтения/записи параметров
        }
    }
}
