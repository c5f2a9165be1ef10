/*
 * Handles a parameter whose data spans two meter requests, DZN and LZN, both built from the
 * parameter's name. GetToReadParam produces the two requests unless value 0 is already done.
 * ReadValue reads each request and stores the answer into the value IDs chosen by whether it
 * starts with LZN. SetReadValue takes the same split from grouped results, and WriteValue sends
 * the DZN part and then the LZN part.
 */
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

            // When value 0 already has State 1 the list comes back empty, so ReadValue issues no
            // requests.
            VALUE* pParameter = ConfigSection.GetValueFomDict(cValueList, ConfigID, GroupID, ParameterID, 0);
            if (pParameter->State == 1)
            { return list; }
            
            Int32 index = sender.paramIndex0;
            // A negative paramIndex0 gives empty brackets: name nn with index 2 gives DZNnn(2) and
            // LZNnn(2), and with index -1 gives DZNnn() and LZNnn().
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
        //DZNnn(зоны вкл)(дата перехода)(зона 1 вкл)(начало)(конец)...(зона 3 ...) - значения параметра, кроме пределов зон;
        //LZNnn(предел зоны 1)(2)(3) - значения с дробным редактором; каждое - как хочет его редактор
        public unsafe static void ReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            // The StartsWith test sends LZN answers to the value IDs picked with true and DZN
            // answers to those picked with false.
            foreach (string request in GetToReadParam(sender, Session, ConfigID, GroupID, ParameterID, cValueList, pProcessCallBack))
                ConfigValue.SetMeter(ConfigValue.Read(request), 0, ConfigValue.ValueIDs(cValueList, ConfigID, GroupID, ParameterID, request.StartsWith("LZN")), cValueList, ConfigID, GroupID, ParameterID);
        }
        public unsafe static void SetReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            // Skips when value 0 is already done; otherwise it fills the DZN and LZN value sets
            // from grouped data for this name.
            if (ConfigValue.IsDone(ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0)))
                return;
            ConfigValue.SetMeter(ConfigValue.Group("DZN" + sender.paramName), 0, ConfigValue.ValueIDs(cValueList, ConfigID, GroupID, ParameterID, false), cValueList, ConfigID, GroupID, ParameterID);
            ConfigValue.SetMeter(ConfigValue.Group("LZN" + sender.paramName), 0, ConfigValue.ValueIDs(cValueList, ConfigID, GroupID, ParameterID, true), cValueList, ConfigID, GroupID, ParameterID);
        }
        public unsafe static void WriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            // Two writes in sequence, DZN first; each covers only its own set of value IDs.
            ConfigValue.WriteMeter("DZN" + sender.paramName, 0, ConfigValue.ValueIDs(cValueList, ConfigID, GroupID, ParameterID, false), cValueList, ConfigID, GroupID, ParameterID);
            ConfigValue.WriteMeter("LZN" + sender.paramName, 0, ConfigValue.ValueIDs(cValueList, ConfigID, GroupID, ParameterID, true), cValueList, ConfigID, GroupID, ParameterID);
        }
    }
}
