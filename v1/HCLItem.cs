/*
 * Builds a config item of two check-box groups in which each box is one bit of a hex word read by
 * an HCLnn request. CHLCParametr builds the request from paramName and paramIndex0 as two digits.
 * It picks the bit from paramIndex1, or from ParameterID when paramIndex1 is negative, and decodes
 * or rewrites only that bit. Only the first parameter of a group lists the request, and
 * SetReadValue then takes each bit from the shared group data.
 */
using System;
using System.Collections.Generic;
using ZALTETRA.Config;
using static ce308.Prot;

namespace v1
{
    /// <summary>
    /// Handlers shared by every HCL check box; everything they need comes from the sender parameter
    /// and the value dictionary.
    /// </summary>
    class CHLCParametr
    {
        public static unsafe List<string> GetToReadParam(ConfigParametr sender, SESSION Session, Int32 ConfigID, Int32 GroupID, Int32 ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            List<string> fnList = new List<string>();
            if (((CONFIG_VALUE*)ConfigSection.GetValueFomDict(cValueList, ConfigID, GroupID, ParameterID))->IsRead == 1) return fnList;
            // Only ParameterID 0 adds the request; the other boxes of the group take their bits
            // from the same word through SetReadValue.
            if (ParameterID > 0) return fnList;
            // With paramName HCL and paramIndex0 2 the request is "HCL02()".
            fnList.Add(String.Format("{0}{1:D2}()", sender.paramName, sender.paramIndex0));
            return fnList;

        }

        public unsafe static void ReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            VALUE* v = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0);
            // Once the value is done, no device read is made.
            if (!ConfigValue.IsDone(v))
                SetValues(sender, ConfigValue.Read(String.Format("{0}{1:D2}", sender.paramName, sender.paramIndex0) + "()"), ConfigID, GroupID, ParameterID, cValueList);
        }
        public unsafe static void SetReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            if (!ConfigValue.IsDone(ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0)))
                SetValues(sender, ConfigValue.Group(String.Format("{0}{1:D2}", sender.paramName, sender.paramIndex0)), ConfigID, GroupID, ParameterID, cValueList);
        }
        public unsafe static void WriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            VALUE* v = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0);
            int bit = Bit(sender, ParameterID);
            // Read-modify-write of one bit: the old word, or 0 when absent, has the bit cleared
            // and the low bit of the new value put there. Example: old 0x5, bit 1 and new 1 give
            // (5 & ~2) | (1 << 1) = 7. State becomes 1 only when WriteAt succeeds.
            if (v != null && ConfigValue.WriteAt(String.Format("{0}{1:D2}", sender.paramName, sender.paramIndex0), 0, old => ConfigValue.LikeHex(old, ((old == null ? 0 : ConfigValue.Hex(old)) & ~(1L << bit)) | ((ConfigValue.GetLong(v) & 1) << bit))))
                v->State = 1;
        }

        //HCLnn: параметр группы - бит paramIndex1 (без него - бит номера параметра) шестнадцатеричного числа
        static int Bit(ConfigParametr sender, int ParameterID)
        {
            return sender.paramIndex1 >= 0 ? sender.paramIndex1 : ParameterID;
        }

        unsafe static void SetValues(ConfigParametr sender, string[] values, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList)
        {
            string s = ConfigValue.At(values, 0);
            if (s != null)
                ConfigValue.SetLong(ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0), (ConfigValue.Hex(s) >> Bit(sender, ParameterID)) & 1);
        }
    }

    unsafe class CHCLItem : ConfigItem
    {

        public CHCLItem(int idItem)
            : base()
        {
            bool successed = false;
            try
            {
                // Failure in Init or InitGeneral disposes the item in the finally block, as in the
                // other items.
                Init(idItem, 3400);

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
            ConfigParametr configParametr;
            ConfigParametr configParametr1;
            int check_id;
            {
                // One check editor is shared by every box in both groups.
                CheckEditor checkEditor = new CheckEditor();
                check_id = this.AddEditor(checkEditor);
            }
            {
                ConfigGroup configGroup34_1 = new ConfigGroup(3402); //Группа 3402
                configGroup34_1.AddValue(3403);
                {
                    for (int i = 0; i < 34; i++)
                    {
                        // Parameter ids run from 3460 to 3493, except that box 7 uses 4836 instead
                        // of 3467.
                        int id = (int)i + 3460;
                        id = i == 7 ? 4836 : id;
                        configParametr = new ConfigParametr(id, 0x2, (Int32)1, "HCL", (Int32)2);
                        // paramIndex1 = i puts box i on bit i of the word, whatever position the
                        // parameter has in the group.
                        configParametr.paramIndex1 = (Int32)i;
                        configParametr.OnRead += new ConfigParametr.ExecuteValueHandler(CHLCParametr.ReadValue);
                        configParametr.OnWrite += new ConfigParametr.ExecuteValueHandler(CHLCParametr.WriteValue);
                        configParametr.OnGetToRead += new ConfigParametr.GetToReadValueHandler(CHLCParametr.GetToReadParam);
                        configParametr.OnSetReadData += new ConfigParametr.ExecuteValueHandler(CHLCParametr.SetReadValue);
                        configParametr.AddEditor(check_id);
                        configGroup34_1.AddParametr(configParametr);
                    }
                }
                this.AddGroup(configGroup34_1);
            }

            {
                ConfigGroup configGroup34_2 = new ConfigGroup(3401); //Группа 3401
                configGroup34_2.AddValue(3403);
                {
                    for (int i = 0; i < 34; i++)
                    {
                        // Box 20 is left out, so this group gets 33 parameters with ids 3410 to
                        // 3443 minus 3430; paramIndex1 is not set here.
                        if (i != 20)
                        {
                            configParametr1 = new ConfigParametr(i + 3410, 0x2, 0, "HCL", (Int32)1);
                            configParametr1.OnRead += new ConfigParametr.ExecuteValueHandler(CHLCParametr.ReadValue);
                            configParametr1.OnWrite += new ConfigParametr.ExecuteValueHandler(CHLCParametr.WriteValue);
                            configParametr1.OnGetToRead += new ConfigParametr.GetToReadValueHandler(CHLCParametr.GetToReadParam);
                            configParametr1.OnSetReadData += new ConfigParametr.ExecuteValueHandler(CHLCParametr.SetReadValue);
                            configParametr1.AddEditor(check_id);
                            configGroup34_2.AddParametr(configParametr1);
                        }
                    }
                }
                this.AddGroup(configGroup34_2);
            }
        }
    }
}
