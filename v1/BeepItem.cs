/*
 * Builds two ConfigItem subclasses whose parameters are bound to static handler classes that map
 * the request names TIMBP, CDWIN and CDUSE to parameter values and back. Each item's constructor
 * runs Init and then InitGeneral, which registers editors first, keeps the ids they return, and
 * then builds groups of ConfigParametr objects whose OnGetToRead, OnRead, OnSetReadData and
 * OnWrite events all point at one handler class. GetToReadParam yields a request only while the
 * stored CONFIG_VALUE is not marked read, so ReadValue sends nothing for a parameter already read.
 * CBeepParametr packs two fields into one hexadecimal value itself; the other two handlers pass
 * fixed arguments to ConfigValue helpers.
 */
using System;
using System.Collections.Generic;
using ZALTETRA.Config;
using static ce308.Prot;

namespace v1
{
    /// <summary>
    /// Handles both parameters of group 1351, which share one TIMBP value; ParameterID 0 selects
    /// the 3-bit field at shift 6 and any other ID selects the 6-bit field at shift 0.
    /// </summary>
    class CBeepParametr
    {
        public static unsafe List<string> GetToReadParam(ConfigParametr sender, SESSION Session, Int32 ConfigID, Int32 GroupID, Int32 ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            List<string> fnList = new List<string>();
            // When IsRead is 1 the list comes back empty, so the foreach in ReadValue runs zero
            // times and the stored value is left as it is.
            if (((CONFIG_VALUE*)ConfigSection.GetValueFomDict(cValueList, ConfigID, GroupID, ParameterID))->IsRead == 1) return fnList;
            fnList.Add("TIMBP()");
            return fnList;

        }

        /// <summary>
        /// Each returned request goes through ConfigValue.Read, and SetValues takes only the first
        /// string of each result.
        /// </summary>
        public unsafe static void ReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            foreach (string request in GetToReadParam(sender, Session, ConfigID, GroupID, ParameterID, cValueList, pProcessCallBack))
                SetValues(sender, ConfigValue.Read(request), ConfigID, GroupID, ParameterID, cValueList);
        }
        /// <summary>
        /// Fills the value from the grouped TIMBP data only when ConfigValue.IsDone reports the
        /// stored value as not done, so a value that is already done is not overwritten.
        /// </summary>
        public unsafe static void SetReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            if (!ConfigValue.IsDone(ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0)))
                SetValues(sender, ConfigValue.Group("TIMBP"), ConfigID, GroupID, ParameterID, cValueList);
        }
        /// <summary>
        /// Rewrites only this parameter's bits in the TIMBP text and leaves the other field as it
        /// was.
        /// </summary>
        public unsafe static void WriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            VALUE* v = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0);
            // For ParameterID 0 this gives shift 6 and mask 7, which clears 0x1C0; for any other
            // ID it gives shift 0 and mask 0x3F, which clears 0x3F.
            int shift = ParameterID == 0 ? 6 : 0, mask = ParameterID == 0 ? 7 : 0x3F;
            // Old text that is null counts as 0. Example: old 0xC5, parameter 0 set to 5: 0xC5 &
            // ~0x1C0 = 0x05, (5 & 7) << 6 = 0x140, giving 0x145. State is set to 1 only when v is
            // non-null and WriteAt returns true.
            if (v != null && ConfigValue.WriteAt("TIMBP", 0, old => ConfigValue.LikeHex(old, ((old == null ? 0 : ConfigValue.Hex(old)) & ~((long)mask << shift)) | ((ConfigValue.GetLong(v) & mask) << shift))))
                v->State = 1;
        }

        //TIMBP: звук (параметр 0 группы) - биты 6-8, длительность (параметр 1) - биты 0-5 шестнадцатеричного числа
        unsafe static void SetValues(ConfigParametr sender, string[] values, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList)
        {
            // A missing first element makes s null, and the stored value then stays unchanged.
            string s = ConfigValue.At(values, 0);
            // Example with hex C5 (197): parameter 0 gets (197 >> 6) & 7 = 3, and parameter 1 gets
            // 197 & 0x3F = 5.
            if (s != null)
                ConfigValue.SetLong(ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0), ParameterID == 0 ? (ConfigValue.Hex(s) >> 6) & 7 : ConfigValue.Hex(s) & 0x3F);
        }
    }

    /// <summary>
    /// Drives the single parameter of group 1361 through CDWIN, always passing the fixed number 1
    /// to the ConfigValue meter helpers.
    /// </summary>
    class CBeepClrParametr
    {
        public static unsafe List<string> GetToReadParam(ConfigParametr sender, SESSION Session, Int32 ConfigID, Int32 GroupID, Int32 ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            List<string> fnList = new List<string>();
            // As in CBeepParametr, a parameter already marked read gets an empty request list.
            if (((CONFIG_VALUE*)ConfigSection.GetValueFomDict(cValueList, ConfigID, GroupID, ParameterID))->IsRead == 1) return fnList;
            fnList.Add("CDWIN()");
            return fnList;

        }

        //очистка: CDWIN(окно)(очистка) - значение 1
        public unsafe static void ReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            // The request list from GetToReadParam is handed over as is, so an already read value
            // sends no CDWIN request.
            ConfigValue.ReadMeter(GetToReadParam(sender, Session, ConfigID, GroupID, ParameterID, cValueList, pProcessCallBack), 1, cValueList, ConfigID, GroupID, ParameterID);
        }
        public unsafe static void SetReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            // Uses the same name and number as ReadValue and WriteValue; if the number changes in
            // one of these three places, it must change in the other two.
            ConfigValue.GroupMeter("CDWIN", 1, cValueList, ConfigID, GroupID, ParameterID);
        }
        public unsafe static void WriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            ConfigValue.WriteMeter("CDWIN", 1, cValueList, ConfigID, GroupID, ParameterID);
        }
    }

    /// <summary>
    /// Serves all three parameters of group 960, each holding one bit of the shared CDUSE value,
    /// and passes the Field table below to the ConfigValue field helpers.
    /// </summary>
    class CCDUserParametr
    {
        public static unsafe List<string> GetToReadParam(ConfigParametr sender, SESSION Session, Int32 ConfigID, Int32 GroupID, Int32 ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            List<string> fnList = new List<string>();
            if (((CONFIG_VALUE*)ConfigSection.GetValueFomDict(cValueList, ConfigID, GroupID, ParameterID))->IsRead == 1) return fnList;
            fnList.Add("CDUSE()");
            return fnList;

        }

        //CDUSE - шестнадцатеричное число: режим (параметр 0 группы), вариант (1), значение (2) - биты 0, 1, 2
        static readonly int[,] Field = { { 0, 1 }, { 1, 1 }, { 2, 1 } };
        /// <summary>
        /// Field has one row per parameter of the group, in the order of the comment above.
        /// ReadValue and SetReadValue differ only in the boolean flag they pass, false here and
        /// true there.
        /// </summary>
        public unsafe static void ReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            ConfigValue.ReadField("CDUSE", false, Field, cValueList, ConfigID, GroupID, ParameterID);
        }
        public unsafe static void SetReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            ConfigValue.ReadField("CDUSE", true, Field, cValueList, ConfigID, GroupID, ParameterID);
        }
        /// <summary>
        /// All three parameters write back into the same CDUSE value and use the same Field table
        /// to find their own bit.
        /// </summary>
        public unsafe static void WriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            ConfigValue.WriteField("CDUSE", Field, cValueList, ConfigID, GroupID, ParameterID);
        }
    }

    /// <summary>
    /// Holds the beep setting in group 1351 and the clear-data action in group 1361.
    /// </summary>
    unsafe class CBeepItem : ConfigItem
    {

        /// <summary>
        /// If Init or InitGeneral throws, successed stays false, the finally block disposes the
        /// half-built item, and the exception still propagates to the caller.
        /// </summary>
        public CBeepItem(int idItem)
            : base()
        {
            bool successed = false;
            try
            {
                Init(idItem, 1350);

                InitGeneral();
                successed = true;
            }
            finally
            {
                if (!successed)
                {
                    this.Dispose(true);
                }
            }
        }

        /// <summary>
        /// AddEditor returns the id that AddEditor on a ConfigParametr later takes, so each editor
        /// is registered before the parameters that use it are built.
        /// </summary>
        private void InitGeneral()
        {
            int pEditor_id;
            int intEditor;
            int pEditor_id1;

            {
                ConfigListEditor pEditor = new ConfigListEditor();
                {
                    // List entries 1352 to 1356 map to the stored values 0 to 4.
                    for (int i = 0; i < 5; i++)
                        pEditor.AddItem(1352 + i, i);

                }
                pEditor_id = this.AddEditor(pEditor);

                // The range 0..0x3F fits the 6-bit mask that CBeepParametr applies to any
                // ParameterID other than 0.
                IntRangeEditor configEditor2 = new IntRangeEditor(0x0, 0x3F);
                intEditor = this.AddEditor(configEditor2);
            }

            {
                ConfigListEditor pEditor = new ConfigListEditor();
                {
                    // Entries 1362 and 1363 map to the values 0 and 1.
                    for (int i = 0; i < 2; i++)
                        pEditor.AddItem(1362 + i, i);

                }
                pEditor_id1 = this.AddEditor(pEditor);
            }
            {
                ConfigGroup configGroup22_1 = new ConfigGroup(1351); //Группа 1351: Тональный сигнал
                configGroup22_1.AddValue(6002);
                {
                    // Gets the list editor and the 3-bit field, which the TIMBP comment calls
                    // parameter 0 of the group.
                    ConfigParametr configParametr33 = new ConfigParametr(1351, 0x2, 0);
                    configParametr33.OnRead += new ConfigParametr.ExecuteValueHandler(CBeepParametr.ReadValue);
                    configParametr33.OnWrite += new ConfigParametr.ExecuteValueHandler(CBeepParametr.WriteValue);
                    configParametr33.OnGetToRead += new ConfigParametr.GetToReadValueHandler(CBeepParametr.GetToReadParam);
                    configParametr33.OnSetReadData += new ConfigParametr.ExecuteValueHandler(CBeepParametr.SetReadValue);
                    configParametr33.AddEditor(pEditor_id);
                    // Uses the same four handlers as parameter 1351, so the two parameters differ
                    // only in their editor and in the ParameterID they are called with.
                    ConfigParametr configParametr3333 = new ConfigParametr(1360, 0x2, 0);
                    configParametr3333.OnRead += new ConfigParametr.ExecuteValueHandler(CBeepParametr.ReadValue);
                    configParametr3333.OnWrite += new ConfigParametr.ExecuteValueHandler(CBeepParametr.WriteValue);
                    configParametr3333.OnGetToRead += new ConfigParametr.GetToReadValueHandler(CBeepParametr.GetToReadParam);
                    configParametr3333.OnSetReadData += new ConfigParametr.ExecuteValueHandler(CBeepParametr.SetReadValue);
                    configParametr3333.AddEditor(intEditor);
                    // Parameters are added in the order the TIMBP comment gives, sound first and
                    // duration second.
                    configGroup22_1.AddParametr(configParametr33);
                    configGroup22_1.AddParametr(configParametr3333);
                }
                this.AddGroup(configGroup22_1);
            }

            {
                ConfigGroup configGroup22_1 = new ConfigGroup(1361); //Группа 1361: Очистить данные
                configGroup22_1.AddValue(6002);
                {
                    // The only parameter in this group; its two-entry list editor offers the
                    // values 0 and 1.
                    ConfigParametr configParametr33 = new ConfigParametr(1361, 0x2, 0);
                    configParametr33.OnRead += new ConfigParametr.ExecuteValueHandler(CBeepClrParametr.ReadValue);
                    configParametr33.OnWrite += new ConfigParametr.ExecuteValueHandler(CBeepClrParametr.WriteValue);
                    configParametr33.OnGetToRead += new ConfigParametr.GetToReadValueHandler(CBeepClrParametr.GetToReadParam);
                    configParametr33.OnSetReadData += new ConfigParametr.ExecuteValueHandler(CBeepClrParametr.SetReadValue);
                    configParametr33.AddEditor(pEditor_id1);
                    configGroup22_1.AddParametr(configParametr33);
                }
                this.AddGroup(configGroup22_1);
            }
        }
    }



    /// <summary>
    /// Holds the three one-bit CDUSE parameters in group 960, each with its own two-entry list
    /// editor.
    /// </summary>
    unsafe class CUCHETItem : ConfigItem
    {

        public CUCHETItem(int idItem)
            : base()
        {
            bool successed = false;
            try
            {
                // Uses the same dispose-on-failure pattern as the CBeepItem constructor.
                Init(idItem, 950);

                InitGeneral();
                successed = true;
            }
            finally
            {
                if (!successed)
                {
                    this.Dispose(true);
                }
            }
        }

        private void InitGeneral()
        {
            int pEditor_id;
            int pEditor_id1;
            int pEditor_id2;

            {
                // The three editors are alike: each maps two names from the 952, 955 and 958
                // ranges to the values 0 and 1.
                ConfigListEditor pEditor = new ConfigListEditor();
                {
                    for (int i = 0; i < 2; i++)
                        pEditor.AddItem(952 + i, i);

                }
                pEditor_id = this.AddEditor(pEditor);
            }
            {
                ConfigListEditor pEditor = new ConfigListEditor();
                {
                    for (int i = 0; i < 2; i++)
                        pEditor.AddItem(955 + i, i);

                }
                pEditor_id1 = this.AddEditor(pEditor);
            }
            {
                ConfigListEditor pEditor = new ConfigListEditor();
                {
                    for (int i = 0; i < 2; i++)
                        pEditor.AddItem(958 + i, i);

                }
                pEditor_id2 = this.AddEditor(pEditor);
            }
            {
                ConfigGroup configGroup9_1 = new ConfigGroup(960);
                {
                    configGroup9_1.AddValue(6002);
                    {
                        // Parameters 951, 954 and 957 share every handler and differ only in their
                        // editor.
                        ConfigParametr configParametr26 = new ConfigParametr(951, 0x2, 0);
                        configParametr26.OnRead += new ConfigParametr.ExecuteValueHandler(CCDUserParametr.ReadValue);
                        configParametr26.OnWrite += new ConfigParametr.ExecuteValueHandler(CCDUserParametr.WriteValue);
                        configParametr26.OnGetToRead += new ConfigParametr.GetToReadValueHandler(CCDUserParametr.GetToReadParam);
                        configParametr26.OnSetReadData += new ConfigParametr.ExecuteValueHandler(CCDUserParametr.SetReadValue);
                        configParametr26.AddEditor(pEditor_id);

                        ConfigParametr configParametr36 = new ConfigParametr(954, 0x2, 0);
                        configParametr36.OnRead += new ConfigParametr.ExecuteValueHandler(CCDUserParametr.ReadValue);
                        configParametr36.OnWrite += new ConfigParametr.ExecuteValueHandler(CCDUserParametr.WriteValue);
                        configParametr36.OnGetToRead += new ConfigParametr.GetToReadValueHandler(CCDUserParametr.GetToReadParam);
                        configParametr36.OnSetReadData += new ConfigParametr.ExecuteValueHandler(CCDUserParametr.SetReadValue);
                        configParametr36.AddEditor(pEditor_id1);

                        ConfigParametr configParametr46 = new ConfigParametr(957, 0x2, 0);
                        configParametr46.OnRead += new ConfigParametr.ExecuteValueHandler(CCDUserParametr.ReadValue);
                        configParametr46.OnWrite += new ConfigParametr.ExecuteValueHandler(CCDUserParametr.WriteValue);
                        configParametr46.OnGetToRead += new ConfigParametr.GetToReadValueHandler(CCDUserParametr.GetToReadParam);
                        configParametr46.OnSetReadData += new ConfigParametr.ExecuteValueHandler(CCDUserParametr.SetReadValue);
                        configParametr46.AddEditor(pEditor_id2);
                        // The order of these AddParametr calls matches the rows of
                        // CCDUserParametr.Field, in the order the CDUSE comment gives: mode,
                        // variant, value.
                        configGroup9_1.AddParametr(configParametr26);
                        configGroup9_1.AddParametr(configParametr36);
                        configGroup9_1.AddParametr(configParametr46);
                    }
                }
                this.AddGroup(configGroup9_1);
            }
        }
    }

}
