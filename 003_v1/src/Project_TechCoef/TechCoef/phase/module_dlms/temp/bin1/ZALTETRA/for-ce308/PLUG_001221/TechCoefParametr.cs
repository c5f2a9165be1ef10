using System;
using System.Collections.Generic;
using ZALTETRA.Config;
using static ce308.Prot;
using System.Windows.Forms;
namespace v1
{
    partial class TechCoefParametr
    {

        unsafe public static List<string> GetToReadParam(ConfigParametr sender, SESSION Session, Int32 ConfigID, Int32 GroupID, Int32 ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {

            List<string> list = new List<string>();

            VALUE* pParameter = ConfigSection.GetValueFomDict(cValueList, ConfigID, GroupID, ParameterID, 0);
            if (pParameter->State == 1)
            { return list; }
            list.Add(String.Format("{0}()", sender.paramName));


            return list;
        }

        unsafe public static void SetReadValue(ConfigParametr sender, SESSION Session, Int32 ConfigID, Int32 GroupID, Int32 ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
         
            VALUE* pParameter = ConfigSection.GetValueFomDict(cValueList, ConfigID, GroupID, ParameterID, 0);
            if (pParameter->State == 1)
            { return; }

             String[] des = null;
            if ( dll.groupValues.TryGetValue( sender.paramName, out des) )
            {

                AddReadValue(des[0], sender, Session, ConfigID, GroupID, ParameterID, cValueList, pProcessCallBack);
            }
        }

        public unsafe static void ReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            throw new System.NotImplementedException(); //обмен со счётчиком - задача чтения/записи параметров
        }
        public unsafe static void WriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            throw new System.NotImplementedException(); //обмен со счётчиком - задача чтения/записи параметров
        }

        //прочитанное значение в ячейку - задача чтения параметров
        unsafe static void AddReadValue(String val, ConfigParametr sender, SESSION Session, Int32 ConfigID, Int32 GroupID, Int32 ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            throw new NotImplementedException();
        }
    }
}
