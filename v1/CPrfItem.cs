/*
 * Builds a ConfigItem for a profile period and six profile channels. InitBuff registers three
 * range editors (1..60, 0..3 and 0..255) and adds three groups: TAVER, the six-channel PRF group
 * with three values per channel, and a second group of the same six channels with one value. TAVER
 * and the PRF channels are flagged IsDLMS and run CPRF_TAVER_Parametr.BeforeReadValue before
 * reading; the PRF channels also run CPRF_Parametr.BeforeWriteValue before execution. The group
 * number from the constructor sets the byte and the 0/1 state given to each parameter.
 */
using System;
using ZALTETRA.Config;
using ZALTETRA;
using static ce308.Prot;
using System.Windows.Forms;
namespace v1
{
    unsafe partial class CPrfItem : ConfigItem
    {
        /// <summary>
        /// Group number from the constructor: zero selects byte 2 and state 0, anything else byte 0
        /// and state 1.
        /// </summary>
        private Int32 group;
        public CPrfItem(Int32 idItem, Int32 group)
        {
            // Set only once InitBuff returns, so a throw during setup disposes the item in finally
            // and still propagates.
            Boolean flag = false;
            try
            {
                Init(idItem, 4502, true);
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

        ConfigGroup CreateGroupTAVER(Int32 eTAVER_ID)
        {
            ConfigGroup group = new ConfigGroup(4305);
            group.AddValue(6002);
            // Here the last constructor argument is 0 or 1, not the -1/1 index used in the other
            // items: group 0 gives 0 and group 4 gives 1.
            Int32 state0 = (int)(this.group != 0 ? 1 : 0); 
            Int32 imemtype0 = (int)(this.group == 0 ? 2 : 0);

            ConfigParametr cp = new ConfigParametr(4305,(byte)imemtype0, -1, "TAVER", state0);
            cp.OnRead += new ConfigParametr.ExecuteValueHandler(CPRF_TAVER_Parametr.ReadValue);
            cp.OnWrite += new ConfigParametr.ExecuteValueHandler(CPRF_TAVER_Parametr.WriteValue);
            cp.OnGetToRead += new ConfigParametr.GetToReadValueHandler(CPRF_TAVER_Parametr.GetToReadParam);
            cp.OnSetReadData += new ConfigParametr.ExecuteValueHandler(CPRF_TAVER_Parametr.SetReadValue);
            cp.OnBeforeRead += new ConfigParametr.ExecuteValueHandler(CPRF_TAVER_Parametr.BeforeReadValue);
            cp.AddEditor(eTAVER_ID);
            cp.IsDLMS = true;
            group.AddParametr(cp);
            return group;
        }

        /// <summary>
        /// Six parameters, 4510..4515, with empty names; each gets three editors, attached in order
        /// next to the three values 4361..4363.
        /// </summary>
        ConfigGroup CreateGroupPRF(Int32 eNameProf_ID,Int32 eIdFaz_ID,Int32 eCondProf_ID)
        {
            ConfigGroup group = new ConfigGroup(4364);     
            group.AddValue(4361);
            group.AddValue(4362);
            group.AddValue(4363);
           
            for (int i = 0; i < 6; i++)
            {
                Int32 state = (int)(this.group != 0 ? 1 : 0);
                Int32 imemtype = (int)((this.group == 0) ? 2 : 0);
                ConfigParametr cp = new ConfigParametr(i + 4510, (byte)imemtype, 0, "", state);
                cp.OnRead += new ConfigParametr.ExecuteValueHandler(CPRF_Parametr.ReadValue);
                cp.OnWrite += new ConfigParametr.ExecuteValueHandler(CPRF_Parametr.WriteValue);
                cp.OnGetToRead += new ConfigParametr.GetToReadValueHandler(CPRF_Parametr.GetToReadParam);
                cp.OnSetReadData += new ConfigParametr.ExecuteValueHandler(CPRF_Parametr.SetReadValue);
                cp.OnBeforeExecute += new ConfigParametr.ExecuteValueHandler(CPRF_Parametr.BeforeWriteValue);
                cp.IsDLMS = true;
                cp.OnBeforeRead += new ConfigParametr.ExecuteValueHandler(CPRF_TAVER_Parametr.BeforeReadValue);
                cp.AddEditor(eNameProf_ID);
                cp.AddEditor(eIdFaz_ID);
                cp.AddEditor(eCondProf_ID);
                group.AddParametr(cp);
            }
            return group;
        }

        /// <summary>
        /// Builds a second group with ID 4364 and the same parameters 4510..4515, but with one
        /// value, one editor, no before-hooks and no IsDLMS flag.
        /// </summary>
        ConfigGroup CreateGroupPRF_List(Int32 eProfi_ID)
        {
            ConfigGroup group = new ConfigGroup(4364);
            group.AddValue(6002);

            for (int i = 0; i < 6; i++)
            {
                Int32 state = (int)(this.group != 0 ? 1 : 0);
                Int32 imemtype = (int)((this.group == 0) ? 2 : 0);
                ConfigParametr cp = new ConfigParametr(i + 4510, (byte)imemtype, 0, "", state);
                cp.OnRead += new ConfigParametr.ExecuteValueHandler(CPRF_Parametr.ReadValue);
                cp.OnWrite += new ConfigParametr.ExecuteValueHandler(CPRF_Parametr.WriteValue);
                cp.OnGetToRead += new ConfigParametr.GetToReadValueHandler(CPRF_Parametr.GetToReadParam);
                cp.OnSetReadData += new ConfigParametr.ExecuteValueHandler(CPRF_Parametr.SetReadValue);
                cp.AddEditor(eProfi_ID);
                group.AddParametr(cp);
            }
            return group;
        }

        //редакторы групп: период профиля PROFI (минуты, как TAVER у CControlItem), фаза канала (0 - сумма, 1..3 - A..C),
        //имя, условие и код канала профиля - байт
        void InitBuff()
        {
            Int32 eTAVER_ID = AddEditor(new IntRangeEditor(1, 60));
            Int32 eIdFaz_ID = AddEditor(new IntRangeEditor(0, 3));
            Int32 eCode_ID = AddEditor(new IntRangeEditor(0, 0xFF));

            AddGroup(CreateGroupTAVER(eTAVER_ID));
            // The byte editor is passed for both the first and third editor slots, with the 0..3
            // editor in the middle.
            AddGroup(CreateGroupPRF(eCode_ID, eIdFaz_ID, eCode_ID));
            AddGroup(CreateGroupPRF_List(eCode_ID));
        }
    }
}
