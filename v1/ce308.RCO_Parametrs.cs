/*
 * Maps bit fields of an RCO word, read and written as hexadecimal, onto the parameters of a group.
 * Each class keeps a Field table with a shift and a mask per parameter. It passes that table, with
 * the word name from CRCOParametr.Name, to ConfigValue.ReadField and WriteField, which do the
 * per-parameter work. Only parameter 0 issues the read request, because every parameter of the
 * group shares one word. CRCO34Parametr uses the same word with a shorter table that leaves out
 * bits 2-4.
 */
using System;
using System.Collections.Generic;

using ZALTETRA;
using ZALTETRA.Config;

namespace v1
{
    class CRCOParametr
    {
        public unsafe static List<string> GetToReadParam(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            List<string> str_to_read = new List<string>();
            VALUE* selected = ConfigSection.GetValueFomDict(cValueList, ConfigID, GroupID, ParameterID, 0);
            if (selected->SelectedIndex == 1) return str_to_read;

            // The other parameters of the group would ask for the same word, so only parameter 0
            // requests it.
            if (ParameterID != 0) return str_to_read;
            // paramIndex0 is counted from zero, so 0 gives RCO01().
            str_to_read.Add(String.Format("RCO{0:D2}()", sender.paramIndex0 + 1));
            return str_to_read;
        }

        public unsafe static void ReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            // ReadValue and SetReadValue differ only in the boolean passed to ReadField.
            ConfigValue.ReadField(Name(sender), false, Field, cValueList, ConfigID, GroupID, ParameterID);
        }
        public unsafe static void SetReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            ConfigValue.ReadField(Name(sender), true, Field, cValueList, ConfigID, GroupID, ParameterID);
        }
        public unsafe static void WriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            ConfigValue.WriteField(Name(sender), Field, cValueList, ConfigID, GroupID, ParameterID);
        }

        //RCOnn: режим - биты 0-1, событие - биты 2-4, флажки подтверждения - биты 5-6
        //поля слова RCOnn (шестнадцатеричное) по параметрам группы: сдвиг, маска
        static readonly int[,] Field = { { 0, 3 }, { 2, 7 }, { 5, 3 } };

        /// <summary>
        /// Internal so that CRCO34Parametr builds the same name, for example RCO03 for paramIndex0
        /// = 2.
        /// </summary>
        internal static string Name(ConfigParametr sender)
        {
            return String.Format("RCO{0:D2}", sender.paramIndex0 + 1);
        }
    }

    /// <summary>
    /// Uses the same request and handlers as CRCOParametr; only the Field table differs.
    /// </summary>
    class CRCO34Parametr
    {
        public unsafe static List<string> GetToReadParam(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            List<string> str_to_read = new List<string>();
            VALUE* selected = ConfigSection.GetValueFomDict(cValueList, ConfigID, GroupID, ParameterID, 0);
            if (selected->SelectedIndex == 1) return str_to_read;

            if (ParameterID != 0) return str_to_read;
            str_to_read.Add(String.Format("RCO{0:D2}()", sender.paramIndex0 + 1));
            return str_to_read;
        }

        public unsafe static void ReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            ConfigValue.ReadField(CRCOParametr.Name(sender), false, Field, cValueList, ConfigID, GroupID, ParameterID);
        }
        public unsafe static void SetReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            ConfigValue.ReadField(CRCOParametr.Name(sender), true, Field, cValueList, ConfigID, GroupID, ParameterID);
        }
        public unsafe static void WriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            ConfigValue.WriteField(CRCOParametr.Name(sender), Field, cValueList, ConfigID, GroupID, ParameterID);
        }

        //RCOnn реле 3, 4: режим - биты 0-1, флажки подтверждения - биты 5-6
        //поля слова RCOnn (шестнадцатеричное) по параметрам группы: сдвиг, маска
        static readonly int[,] Field = { { 0, 3 }, { 5, 3 } };
    }
}
