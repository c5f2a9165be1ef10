using System;
using System.Collections.Generic;

using ZALTETRA;
using ZALTETRA.Config;

namespace v1
{
    //шестнадцатеричный параметр "NAME(idx)"
    class CHexParametr
    {
        /// <summary>
        /// The whole request list comes from ConfigValue.ToRead.
        /// </summary>
        public unsafe static List<string> GetToReadParam(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            return ConfigValue.ToRead(sender, cValueList, ConfigID, GroupID, ParameterID);
        }

        public unsafe static void ReadValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            foreach (string request in GetToReadParam(sender, Session, ConfigID, GroupID, ParameterID, cValueList, pProcessCallBack))
                SetValue(ConfigValue.Read(request), ConfigID, GroupID, ParameterID, cValueList);
        }

        public unsafe static void WriteValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            VALUE* v = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0);
            // State becomes 1 only when value 0 exists and WriteAt succeeds. LikeHex receives both
            // the old text and the new number.
            if (v != null && ConfigValue.WriteAt(sender.paramName, 0, old => ConfigValue.LikeHex(old, ConfigValue.GetLong(v))))
                v->State = 1;
        }

        public unsafe static void SetReadValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            if (!ConfigValue.IsDone(ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0)))
                SetValue(ConfigValue.Group(sender.paramName), ConfigID, GroupID, ParameterID, cValueList);
        }

        /// <summary>
        /// This variant behaves exactly like SetReadValue.
        /// </summary>
        public unsafe static void SetReadValueTAVER(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            SetReadValue(sender, Session, ConfigID, GroupID, ParameterID, cValueList, pProcessCallBack);
        }
    
        //значение счётчика - шестнадцатеричное число
        unsafe static void SetValue(string[] values, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList)
        {
            long x;
            // A null response, or a values[0] that is not valid hex, leaves the value unchanged.
            // HexNumber accepts no "0x" prefix and no sign. For example, "1A" gives 26, and more
            // than 16 digits fails.
            if (values != null && long.TryParse(values[0], System.Globalization.NumberStyles.HexNumber, null, out x))
                ConfigValue.SetLong(ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0), x);
        }
    }
}
