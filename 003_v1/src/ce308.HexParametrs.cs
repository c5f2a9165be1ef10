using System;
using System.Collections.Generic;

using ZALTETRA;
using ZALTETRA.Config;

namespace v1
{
    //шестнадцатеричный параметр "NAME(idx)"
    class CHexParametr
    {
        public unsafe static List<string> GetToReadParam(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            List<string> str_to_read = new List<string>();
            if (ConfigSection.GetValueFomDict(cValueList, ConfigID, GroupID, ParameterID, 0)->State == 1)
                return str_to_read; //параметр уже читали
            if (sender.paramIndex0 < 0)
                str_to_read.Add(String.Format("{0}()", sender.paramName));
            else
                str_to_read.Add(String.Format("{0}({1})", sender.paramName, sender.paramIndex0));
            return str_to_read;
        }

        public unsafe static void ReadValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            throw new NotImplementedException(); //обмен со счётчиком - задача чтения/записи параметров
        }

        public unsafe static void WriteValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            throw new NotImplementedException(); //обмен со счётчиком - задача чтения/записи параметров
        }

        public unsafe static void SetReadValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            throw new NotImplementedException(); //обмен со счётчиком - задача чтения/записи параметров
        }

        public unsafe static void SetReadValueTAVER(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            throw new NotImplementedException(); //обмен со счётчиком - задача чтения/записи параметров
        }
    }
}
