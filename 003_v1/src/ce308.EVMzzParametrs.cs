using System;
using System.Collections.Generic;

using ZALTETRA;
using ZALTETRA.Config;

namespace v1
{
    class EVMzz_Parametr
    {
        public unsafe static List<string> GetToReadParam(
            ConfigParametr sender,
            SESSION Session,
            int ConfigID,
            int GroupID,
            int ParameterID,
            Dictionary<string, IntPtr> cValueList,
            void* pProcessCallBack)
        {
            List<string> str_to_read = new List<string>();
            VALUE* selected = ConfigSection.GetValueFomDict(cValueList, ConfigID, GroupID, ParameterID, 0);
            if (selected->SelectedIndex == 1) return str_to_read;

            Int32 pIndex = sender.paramIndex0;
            if (pIndex < 0)
                str_to_read.Add(String.Format("{0}()", sender.paramName));
            else
                str_to_read.Add(String.Format("{0}({1})", sender.paramName, pIndex));
            return str_to_read;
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
