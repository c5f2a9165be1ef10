using System;
using System.Collections.Generic;
using ZALTETRA.Config;
using static ce308.Prot;
using System.Windows.Forms;
namespace v1
{
    class DZN_Parametr
    {
        unsafe public static List<string> GetToReadParam(ConfigParametr sender, SESSION Session, Int32 ConfigID, Int32 GroupID, Int32 ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {

            List<string> list = new List<string>();

            VALUE* pParameter = ConfigSection.GetValueFomDict(cValueList, ConfigID, GroupID, ParameterID, 0);
            if (pParameter->State == 1)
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
                SetValues(sender, ConfigValue.Group("DZN" + sender.paramName), ConfigID, GroupID, ParameterID, cValueList);
        }
        public unsafe static void WriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            VALUE* v = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0);
            if (v != null && ConfigValue.WriteAt("DZN" + sender.paramName, Math.Max(sender.paramIndex0, 0), old => ConfigValue.ToMeter(old, v)))
                v->State = 1;
        }

        //DZNnn(дата)(время), LZNnn(предел): значение параметра - первое
        unsafe static void SetValues(ConfigParametr sender, string[] values, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList)
        {
            ConfigValue.SetMeter(ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0), ConfigValue.At(values, Math.Max(sender.paramIndex0, 0)));
        }
    }
}
