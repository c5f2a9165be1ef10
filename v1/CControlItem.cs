/*
 * Builds a ConfigItem of six groups: BILNG, TAVER, seven MDENR mode parameters, eight CTE and two
 * CEN indexed decimals, and three LEN doubles. Each group is wired to a handler class that reads,
 * writes, lists read requests and stores read results. InitBuff registers all editors first, then
 * passes the returned IDs to the group builders and adds the groups in a fixed order. Every
 * builder turns the group number stored by the constructor into the byte and index for its
 * parameters. CBILNGParametr, in the same file, routes BILNG through ConfigValue helpers using
 * value slot 0.
 */
using System;
using System.Collections.Generic;
using ZALTETRA;
using ZALTETRA.Config;
using static ce308.Prot;
using System.Windows.Forms;
namespace v1
{
    unsafe partial class CControlItem : ConfigItem
    {
        /// <summary>
        /// Group number from the constructor; each builder tests it against 0.
        /// </summary>
        private Int32 group;
        
        
        public CControlItem(Int32 idItem, Int32 group)
        {
            // Stays false if Init or InitBuff throws, so the finally block disposes the item; the
            // exception still leaves the constructor.
            Boolean flag = false;
            try
            {
                Init(idItem, 4500, true);
                this.group = group;
                InitBuff();
                flag = true;
            }
            finally
            {
                if (!flag)
                {
                    this.Dispose(true);
                }
            }
        }

        /// <summary>
        /// One BILNG parameter, ID 4301, in a group with the same ID, using the 1..28 range editor.
        /// </summary>
        ConfigGroup CreateGroupBILNG(Int32 eBILNG_ID)
        {
            ConfigGroup group = new ConfigGroup(4301);
            group.AddValue(6002);
            // Group 0 yields byte 2 and index -1; group 5 yields byte 0 and index 1.
            Int32 num3 = (int)(this.group == 0 ? 2 : 0);
            Int32 num2 = -1;
            if (this.group != 0)
            {
                num2 = -num2;
            }
            ConfigParametr cp = new ConfigParametr(4301, (byte)num3, -1, "BILNG", num2);
            cp.OnRead += new ConfigParametr.ExecuteValueHandler(CBILNGParametr.ReadValue);
            cp.OnWrite += new ConfigParametr.ExecuteValueHandler(CBILNGParametr.WriteValue);
            cp.OnGetToRead += new ConfigParametr.GetToReadValueHandler(CBILNGParametr.GetToReadParam);
            cp.OnSetReadData += new ConfigParametr.ExecuteValueHandler(CBILNGParametr.SetReadValue);
            cp.AddEditor(eBILNG_ID);
            group.AddParametr(cp);
            return group;
        }

        /// <summary>
        /// Group 4316 holds TAVER as parameter 4354, read and written through CHexParametr with the
        /// 1..60 range editor.
        /// </summary>
        ConfigGroup CreateGroupTAVER(Int32 eTAVER_ID)
        {
            ConfigGroup group = new ConfigGroup(4316);
            group.AddValue(6002);
            Int32 imemtype0 = (int)(this.group == 0 ? 2 : 0);
            Int32 paramIndex = -1;
            if (this.group != 0)
            {
                paramIndex = -paramIndex;
            }
            ConfigParametr cp = new ConfigParametr(4354, (byte)imemtype0, -1, "TAVER", paramIndex);
            cp.OnRead += new ConfigParametr.ExecuteValueHandler(CHexParametr.ReadValue);
            cp.OnWrite += new ConfigParametr.ExecuteValueHandler(CHexParametr.WriteValue);
            cp.OnGetToRead += new ConfigParametr.GetToReadValueHandler(CHexParametr.GetToReadParam);
            cp.OnSetReadData += new ConfigParametr.ExecuteValueHandler(CHexParametr.SetReadValue);
            cp.AddEditor(eTAVER_ID);
            group.AddParametr(cp);
            return group;
        }

        /// <summary>
        /// Seven parameters 4530..4536 with an empty name; each runs
        /// CMDENR_Parametr.BeforWriteValue before execution.
        /// </summary>
        ConfigGroup CreategroupMDENR(Int32 eCheck_ID, Int32 eModeEnergy_ID, Int32 eHeapEnergy_ID)
        {
            ConfigGroup group = new ConfigGroup(4308);
            // Set on this group alone among the groups built here.
            group.isOneBefore = true;
            group.AddValue(6002);

            for (int i = 0; i < 7; i++)
            {
                // The index is 1 for a nonzero group and 0 for group 0, unlike the -1/1 pair used
                // by the other builders.
                int num = (int)(this.group != 0 ? 1 : 0);

                ConfigParametr cp = new ConfigParametr(i + 4530, (byte)(this.group == 0 ? 2 : 0), 0, "", num, 0, 0, false);

                cp.OnBeforeExecute += new ConfigParametr.ExecuteValueHandler(CMDENR_Parametr.BeforWriteValue);
    

                cp.OnRead += new ConfigParametr.ExecuteValueHandler(CMDENR_Parametr.ReadValue);
                cp.OnWrite += new ConfigParametr.ExecuteValueHandler(CMDENR_Parametr.WriteValue);
                cp.OnGetToRead += new ConfigParametr.GetToReadValueHandler(CMDENR_Parametr.GetToReadParam);
                cp.OnSetReadData += new ConfigParametr.ExecuteValueHandler(CMDENR_Parametr.SetReadValue);
                // Parameter 5 (4535) gets the mode editor, parameter 6 (4536) gets the 11-entry
                // editor, and parameters 0..4 (4530..4534) get the two-entry editor.
                switch (i)
                {
                    case 5:
                        cp.AddEditor(eModeEnergy_ID);
                        break;
                    case 6:
                        cp.AddEditor(eHeapEnergy_ID);
                        break;
                    default:
                        cp.AddEditor(eCheck_ID);
                        break;
                }
                group.AddParametr(cp);
            }
           
            return group;
        }

        /// <summary>
        /// Same CTE layout as CCENItem: 1201..1208 become CTE indexes 1..8, and 0x3e8 is 1000.
        /// </summary>
        ConfigGroup CreateGroupCTE(Int32 eCTE_ID)
        {
            ConfigGroup group = new ConfigGroup(4312);
            group.AddValue(6002);
            Int32 imemtype0 = (int)(this.group == 0 ? 2 : 0);
            Int32 num2 = -1;
            if (this.group != 0)
            {
                num2 = -num2;
            }
            for (int num = 1201; num <= 1208; num++)
            {
                ConfigParametr cp = new ConfigParametr(num, (byte)imemtype0, -1, "CTE", num - 1200, num2, 0x3e8, false);
                cp.OnRead += new ConfigParametr.ExecuteValueHandler(CDoubleDecConfigParametrWithIndex.ReadValue);
                cp.OnWrite += new ConfigParametr.ExecuteValueHandler(CDoubleDecConfigParametrWithIndex.WriteValue);
                cp.OnGetToRead += new ConfigParametr.GetToReadValueHandler(CDoubleDecConfigParametrWithIndex.GetToReadParam);
                cp.OnSetReadData += new ConfigParametr.ExecuteValueHandler(CDoubleDecConfigParametrWithIndex.SetReadValue);
                cp.AddEditor(eCTE_ID);
                group.AddParametr(cp);
            }
            return group;
        }

        /// <summary>
        /// Same CEN layout as CCENItem: 4317 and 4318 become CEN indexes 1 and 2.
        /// </summary>
        ConfigGroup CreateGroupCEN(Int32 eCTE_ID)
        {
            ConfigGroup group = new ConfigGroup(4313);
            group.AddValue(6002);
            Int32 imemtype0 = (int)(this.group == 0 ? 2 : 0);
            Int32 num2 = -1;
            if (this.group != 0)
            {
                num2 = -num2;
            }
            for (int num = 4317; num <= 4318; num++)
            {
                ConfigParametr cp = new ConfigParametr(num, (byte)imemtype0, -1, "CEN", num - 4316, num2, 100, false);
                cp.OnRead += new ConfigParametr.ExecuteValueHandler(CDoubleDecConfigParametrWithIndex.ReadValue);
                cp.OnWrite += new ConfigParametr.ExecuteValueHandler(CDoubleDecConfigParametrWithIndex.WriteValue);
                cp.OnGetToRead += new ConfigParametr.GetToReadValueHandler(CDoubleDecConfigParametrWithIndex.GetToReadParam);
                cp.OnSetReadData += new ConfigParametr.ExecuteValueHandler(CDoubleDecConfigParametrWithIndex.SetReadValue);
                cp.AddEditor(eCTE_ID);
                group.AddParametr(cp);
            }
            return group;
        }


        /// <summary>
        /// Three LEN parameters, 4450..4452, handled as plain doubles through CDoubleParametr.
        /// </summary>
        ConfigGroup CreateGroupLEN(Int32 eLEN_ID)
        {
            ConfigGroup group = new ConfigGroup(4319);
            group.AddValue(6005);
            Int32 imemtype0 = (int)(this.group == 0 ? 2 : 0);
            Int32 num2 = -1;
            if (this.group != 0)
            {
                num2 = -num2;
            }
            for (int num = 4450; num <= 4452; num++)
            {
                // The name is LEN plus the offset as two hex digits: 4450 gives LEN01, 4451 LEN02
                // and 4452 LEN03; these parameters pass no separate sub-index.
                ConfigParametr cp = new ConfigParametr(num, (byte)imemtype0, -1, string.Format("LEN{0:X2}", num - 4449), num2);
                cp.OnRead += new ConfigParametr.ExecuteValueHandler(CDoubleParametr.ReadValue);
                cp.OnWrite += new ConfigParametr.ExecuteValueHandler(CDoubleParametr.WriteValue);
                cp.OnGetToRead += new ConfigParametr.GetToReadValueHandler(CDoubleParametr.GetToReadParam);
                cp.OnSetReadData += new ConfigParametr.ExecuteValueHandler(CDoubleParametr.SetReadValue);
                cp.AddEditor(eLEN_ID);
                group.AddParametr(cp);
            }
            return group;
        }

        //редакторы групп - те же, что у CControlGenItem (режимы энергии), CCENItem (CTE, CEN) и CEnLimItem (LEN)
        void InitBuff()
        {
            // Editors are registered before any group because the builders attach editors by the
            // IDs returned here.
            Int32 eBILNG_ID = AddEditor(new IntRangeEditor(1, 28));
            Int32 eTAVER_ID = AddEditor(new IntRangeEditor(1, 60));
            MIntItems eDateTimeType = new MIntItems();
            eDateTimeType.AddItem(4262, 0);
            eDateTimeType.AddItem(4261, 1);
            Int32 eCheck_ID = AddEditor(eDateTimeType);
            MIntItems eCurWinter = new MIntItems();
            eCurWinter.AddItem(4560, 0);
            eCurWinter.AddItem(4561, 1);
            Int32 eModeEnergy_ID = AddEditor(eCurWinter);
            MIntItems eValueCalcClock = new MIntItems();
            // Eleven entries with IDs 3052..3062, mapped to values 0..10.
            for (int i = 0; i < 11; i++)
                eValueCalcClock.AddItem(3052 + i, i);
            Int32 eHeapEnergy_ID = AddEditor(eValueCalcClock);
            // CTE and CEN use the same editor settings as CCENItem; LEN is limited to 0..9999.999
            // with three decimals.
            Int32 eCTE_ID = AddEditor(new ConfigDoubleEditor(0.0, 1000000, "F3"));
            Int32 eCEN_ID = AddEditor(new ConfigDoubleEditor(0.0, 10000000.0, "F2"));
            Int32 eLEN_ID = AddEditor(new MDouble(0, 9999.999, "F3"));

            AddGroup(CreateGroupBILNG(eBILNG_ID));
            AddGroup(CreateGroupTAVER(eTAVER_ID));
            // MDENR is the only builder here that takes three editor IDs, since its parameters use
            // different editors by position.
            AddGroup(CreategroupMDENR(eCheck_ID, eModeEnergy_ID, eHeapEnergy_ID));
            AddGroup(CreateGroupCTE(eCTE_ID));
            AddGroup(CreateGroupCEN(eCEN_ID));
            AddGroup(CreateGroupLEN(eLEN_ID));
        }
   }

    //расчётный день "BILNG(idx)"
    class CBILNGParametr
    {
        /// <summary>
        /// Builds the read-request list through ConfigValue.ToRead; ReadValue reuses it, so both
        /// see the same requests.
        /// </summary>
        public unsafe static List<string> GetToReadParam(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            return ConfigValue.ToRead(sender, cValueList, ConfigID, GroupID, ParameterID);
        }

        //расчётный день BILNG - шестнадцатеричное число
        public unsafe static void ReadValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            // Reads the requests from GetToReadParam and stores the answer into value slot 0 of
            // this parameter.
            ConfigValue.ReadMeter(GetToReadParam(sender, Session, ConfigID, GroupID, ParameterID, cValueList, pProcessCallBack), 0, cValueList, ConfigID, GroupID, ParameterID);
        }

        public unsafe static void WriteValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            // Writes value slot 0 under the parameter's name; no request list is built for
            // writing.
            ConfigValue.WriteMeter(sender.paramName, 0, cValueList, ConfigID, GroupID, ParameterID);
        }

        public unsafe static void SetReadValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            // Attached as the read-result handler: passes the parameter's name and slot 0 to
            // ConfigValue.GroupMeter instead of issuing a new read.
            ConfigValue.GroupMeter(sender.paramName, 0, cValueList, ConfigID, GroupID, ParameterID);
        }
    }
}
