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
            //до записи обмена нет
        }
        public unsafe static void ReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            foreach (string request in GetToReadParam(sender, Session, ConfigID, GroupID, ParameterID, cValueList, pProcessCallBack))
                SetValues(sender, ConfigValue.Read(request), ConfigID, GroupID, ParameterID, cValueList);
        }
        public unsafe static void SetReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            if (!ConfigValue.IsDone(ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0)))
                SetValues(sender, ConfigValue.Group(sender.paramName), ConfigID, GroupID, ParameterID, cValueList);
        }
        public unsafe static void WriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            VALUE* v = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0);
            if (v != null && ConfigValue.WriteAt(sender.paramName, 0, old => ConfigValue.ToMeter(old, v)))
                v->State = 1;
        }


        //коэффициент трансформации FSCnn - дробное число с точкой

        unsafe static void SetValues(ConfigParametr sender, string[] values, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList)

        {

            ConfigValue.SetMeter(ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0), ConfigValue.At(values, 0));

        }
    }
}
