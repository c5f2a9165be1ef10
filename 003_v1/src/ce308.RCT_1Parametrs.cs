using System;
using System.Collections.Generic;

using ZALTETRA;
using ZALTETRA.Config;

namespace v1
{
    class CRCT_1Parametr
    {
        public unsafe static List<string> GetToReadParam(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            List<string> str_to_read = new List<string>();
            VALUE* selected = ConfigSection.GetValueFomDict(cValueList, ConfigID, GroupID, ParameterID, 0);
            if (selected->SelectedIndex == 1) return str_to_read;

            if (ParameterID != 0) return str_to_read;
            str_to_read.Add(String.Format("RCT{0:D2}()", sender.paramIndex0 + 1));
            return str_to_read;
        }

        public unsafe static void ReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            VALUE* v = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0);
            if (!ConfigValue.IsDone(v))
                SetValue(v, ParameterID, ConfigValue.Read(Name(sender) + "()"));
        }
        public unsafe static void SetReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            VALUE* v = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0);
            if (!ConfigValue.IsDone(v))
                SetValue(v, ParameterID, ConfigValue.Group(Name(sender)));
        }
        public unsafe static void WriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            VALUE* v = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0);
            if (v != null && ParameterID < Field.GetLength(0) && ConfigValue.WriteAt(Name(sender), 0, old =>
                {
                    long x = old == null ? 0 : ConfigValue.Hex(old);
                    long value = v->VType == 4 ? ConfigValue.GetFlags(v) : ConfigValue.GetLong(v);
                    x = (x & ~((long)Field[ParameterID, 1] << Field[ParameterID, 0])) | ((value & Field[ParameterID, 1]) << Field[ParameterID, 0]);
                    return ConfigValue.LikeHex(old, x);
                }))
                v->State = 1;
        }

        //поля слова RCTnn (шестнадцатеричное) по параметрам группы: сдвиг, маска
        static readonly int[,] Field = { { 0, 0xFF } };

        static string Name(ConfigParametr sender)
        {
            return String.Format("RCT{0:D2}", sender.paramIndex0 + 1);
        }

        unsafe static void SetValue(VALUE* v, int ParameterID, string[] values)
        {
            if (values == null || ParameterID >= Field.GetLength(0))
                return;
            long x = (ConfigValue.Hex(values[0]) >> Field[ParameterID, 0]) & Field[ParameterID, 1];
            if (v->VType == 4) ConfigValue.SetFlags(v, x); else ConfigValue.SetLong(v, x);
        }
    }
}
