/*
 * Handles a parameter read as a single name() request and written as a list of F4 numbers. Read
 * answers are joined with )( and passed to AddReadValue, whether ReadValue fetched them or
 * SetReadValue took them from dll.groupValues. AddReadValue splits the string again and stores the
 * i-th part as text in value i. WriteValue collects values from index 0 until ConfigValue.Get
 * returns null, and marks them all State 1 only when the write succeeds.
 */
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

            // Value 0 in State 1 means no request is produced.
            VALUE* pParameter = ConfigSection.GetValueFomDict(cValueList, ConfigID, GroupID, ParameterID, 0);
            if (pParameter->State == 1)
            { return list; }
            list.Add(String.Format("{0}()", sender.paramName));


            return list;
        }

        unsafe public static void SetReadValue(ConfigParametr sender, SESSION Session, Int32 ConfigID, Int32 GroupID, Int32 ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
         
            VALUE* pParameter = ConfigSection.GetValueFomDict(cValueList, ConfigID, GroupID, ParameterID, 0);
            // Same done check as GetToReadParam; a name absent from dll.groupValues leaves the
            // values untouched.
            if (pParameter->State == 1)
            { return; }

             String[] des = null;
            if ( dll.groupValues.TryGetValue( sender.paramName, out des) )
            {

                // Joining here and splitting in AddReadValue round-trip the parts: 1.5, 2 and 3
                // become 1.5)(2)(3 and are stored back as three values.
                AddReadValue(String.Join(")(", des), sender, Session, ConfigID, GroupID, ParameterID, cValueList, pProcessCallBack);
            }
        }

        public unsafe static void ReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            foreach (string request in GetToReadParam(sender, Session, ConfigID, GroupID, ParameterID, cValueList, pProcessCallBack))
            {
                string[] values = ConfigValue.Read(request);
                // A null answer leaves the values as they were.
                if (values != null)
                    AddReadValue(String.Join(")(", values), sender, Session, ConfigID, GroupID, ParameterID, cValueList, pProcessCallBack);
            }
        }
        public unsafe static void WriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            List<string> values = new List<string>();
            // Stops at the first index with no value, so a gap ends the list; for example, 2.5 is
            // sent as 2.5000 using ConfigValue.Inv formatting.
            for (int i = 0; ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, i) != null; i++)
                values.Add(ConfigValue.GetDouble(ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, i)).ToString("F4", ConfigValue.Inv));
            // Nothing is written for an empty list, and State 1 is set on each value only after
            // Write reports success.
            if (values.Count > 0 && ConfigValue.Write(sender.paramName, values.ToArray()))
                for (int i = 0; i < values.Count; i++)
                    ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, i)->State = 1;
        }

        //прочитанное значение в ячейку - задача чтения параметров
        unsafe static void AddReadValue(String val, ConfigParametr sender, SESSION Session, Int32 ConfigID, Int32 GroupID, Int32 ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            //val - значения ответа "(A)(B)(C)" без внешних скобок: значение i группы - фаза i
            string[] values = val.Split(new string[] { ")(" }, StringSplitOptions.None);
            for (int i = 0; i < values.Length; i++)
                ConfigValue.SetText(ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, i), values[i]);
        }
    }
}
