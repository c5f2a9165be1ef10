/*
 * Builds a ConfigItem with two groups: one combining two QUALU parameters with two indexed LQB
 * bytes, and one holding a single QUALD parameter. InitBuff registers a two-entry list, a
 * 0.01..300000 double editor, a 0..255 byte editor and a seven-entry list, then passes their IDs
 * to the group builders. QUALU parameters go through QUALUParametr, LQB through
 * CHexParametrWithIndex and QUALD through CHexParametr. The group number stored by the constructor
 * sets the byte and index for every parameter, and a failed setup disposes the item.
 */
using System;
using ZALTETRA.Config;
using ZALTETRA;
using static ce308.Prot;
using System.Windows.Forms;


namespace v1
{
    unsafe class CPKEItem : ConfigItem
    {
        /// <summary>
        /// Group number from the constructor; the builders derive per-parameter settings from it.
        /// </summary>
        private Int32 group;
        public CPKEItem(Int32 idItem, Int32 group)
        {
            // True only once InitBuff finishes, so any exception during setup makes the finally
            // block dispose the item.
            Boolean flag = false;
            try
            {
                Init(idItem, 5820, true);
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



        void InitBuff()
        {
            // Two entries: 4261 with value 0 and 4262 with value 1.
            ConfigListEditor ps = new ConfigListEditor();//CtrlOnOff
            ps.AddItem(4261, 0);
            ps.AddItem(4262, 1);
            Int32 eCtrlOnOff_ID = AddEditor(ps);

            ConfigDoubleEditor dd = new ConfigDoubleEditor(0.01,300000.0,"F2");//fNumber
            Int32 eQUALU_ID = AddEditor(dd);

            IntRangeEditor qq = new IntRangeEditor(0,255);//Byte
            Int32 eLQBzz_ID = AddEditor(qq);


            ConfigListEditor pp = new ConfigListEditor();//BufSizeProfile
            // Seven entries, 601..607: the first six carry values 1..6 and the last carries 0.
            for (int i = 0; i < 7; i++)
            {
                Int32 data = 0;
                if (i < 6)
                {
                    // For example, i = 0 gives item 601 with value 1, while i = 6 skips this
                    // branch, so 607 maps to 0.
                    data = i + 1;
                }
                pp.AddItem(i + 601, data);
            }
            Int32 eSelProfile_ID = AddEditor(pp);

            // The QUALU group is added before the QUALD group; each builder receives only the
            // editor IDs it attaches.
            AddGroup(CreateGroupQUALU(eCtrlOnOff_ID, eQUALU_ID, eLQBzz_ID));
            AddGroup(CreateGroupQUALD(eSelProfile_ID));
        }



        /// <summary>
        /// Group 4565 with one value. Both QUALU entries share the name QUALU, and QUALUParametr
        /// picks value slot 3 when ParameterID is 0 and slot 0 otherwise.
        /// </summary>
        ConfigGroup CreateGroupQUALU(Int32 eCtrlOnOff_ID,Int32 eQUALU_ID, Int32 eLQBzz_ID)
        {
            ConfigParametr cp;

            ConfigGroup group = new ConfigGroup(4565);
            group.AddValue(6002);
          

            #region  (4263) - QUALU
            // Group 0 gives byte 2 and index -1, and a nonzero group gives byte 0 and index 1, so
            // the read request becomes QUALU() or QUALU(1).
            int num3 = (int)(this.group == 0 ? 2 : 0);
            Int32 paramIndex3 = -1;
            if (this.group != 0)
            {
                paramIndex3 = -paramIndex3;
            }
            cp = new ConfigParametr(4263, (byte)num3, 1, "QUALU", paramIndex3);
            cp.OnRead += new ConfigParametr.ExecuteValueHandler(QUALUParametr.ReadValue);
            cp.OnWrite += new ConfigParametr.ExecuteValueHandler(QUALUParametr.WriteValue);
            cp.OnGetToRead += new ConfigParametr.GetToReadValueHandler(QUALUParametr.GetToReadParam);
            cp.OnSetReadData += new ConfigParametr.ExecuteValueHandler(QUALUParametr.SetReadValue);
            cp.AddEditor(eCtrlOnOff_ID);
            group.AddParametr(cp);
            #endregion




           
                #region  (4311) - QUALU
                Int32 num5 = (int)(this.group == 0 ? 2 : 0);
                Int32 paramIndex5 = -1;
                if (this.group != 0)
                {
                    paramIndex5 = -paramIndex5;
                }
                // Same name and settings as the previous entry, but with ID 4311 and the double
                // editor.
                cp = new ConfigParametr(4311, (byte)num5, 1, "QUALU", paramIndex5);
                cp.OnRead += new ConfigParametr.ExecuteValueHandler(QUALUParametr.ReadValue);
                cp.OnWrite += new ConfigParametr.ExecuteValueHandler(QUALUParametr.WriteValue);
                cp.OnGetToRead += new ConfigParametr.GetToReadValueHandler(QUALUParametr.GetToReadParam);
                cp.OnSetReadData += new ConfigParametr.ExecuteValueHandler(QUALUParametr.SetReadValue);
                cp.AddEditor(eQUALU_ID);
                group.AddParametr(cp);
                #endregion


           
            #region (4563-4564) - LQB  (индесы 1-2)

            // IDs 4563 and 4564 give LQB sub-indexes 1 and 2 (i - 4562), both using the 0..255
            // editor.
            for (int i = 4563; i < 4565; i++)
            {

                int num6 = (int)(this.group == 0 ? 2 : 0);
                int num7 = -1;
                if (this.group != 0)
                {
                    num7 = -num7;
                }
                cp = new ConfigParametr(i, (byte)num6 , -1, "LQB", i - 4562, num7, 0, false);
                cp.OnRead += new ConfigParametr.ExecuteValueHandler(CHexParametrWithIndex.ReadValue);
                cp.OnWrite += new ConfigParametr.ExecuteValueHandler(CHexParametrWithIndex.WriteValue);
                cp.OnGetToRead += new ConfigParametr.GetToReadValueHandler(CHexParametrWithIndex.GetToReadParam);
                cp.OnSetReadData += new ConfigParametr.ExecuteValueHandler(CHexParametrWithIndex.SetReadValue);

                cp.AddEditor(eLQBzz_ID);

                group.AddParametr(cp);

            }
            #endregion


            return group;
        }

        
        /// <summary>
        /// QUALD is a single hex-handled parameter, 4310, using the seven-entry list editor passed
        /// in.
        /// </summary>
        ConfigGroup CreateGroupQUALD(Int32 eQUALD_ID)
        {
            ConfigGroup group = new ConfigGroup(4566);
            group.AddValue(6002);

            Int32 imemtype0 = (int)(this.group == 0 ? 2 : 0);
            Int32 num2 = -1;
            if (this.group != 0)
            {
                num2 = -num2;
            }
            ConfigParametr cp = new ConfigParametr(4310, (byte)imemtype0, -1, "QUALD", num2);
            cp.OnRead += new ConfigParametr.ExecuteValueHandler(CHexParametr.ReadValue);
            cp.OnWrite += new ConfigParametr.ExecuteValueHandler(CHexParametr.WriteValue);
            cp.OnGetToRead += new ConfigParametr.GetToReadValueHandler(CHexParametr.GetToReadParam);
            cp.OnSetReadData += new ConfigParametr.ExecuteValueHandler(CHexParametr.SetReadValue);
            cp.AddEditor(eQUALD_ID);
            group.AddParametr(cp);
            return group;
        }
    }
}
