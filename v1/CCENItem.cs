/*
 * Builds a ConfigItem with two groups of indexed decimal values, both handled by
 * CDoubleDecConfigParametrWithIndex: eight CTE entries and two CEN entries. The constructor calls
 * Init and stores the group number. InitBuff then registers two double editors, one with three
 * decimals and one with two, and adds the CTE group before the CEN group. The stored group number
 * picks the byte and index given to every parameter. A failure during setup disposes the item and
 * lets the exception propagate.
 */
using System;
using ZALTETRA.Config;
using ZALTETRA;
using static ce308.Prot;
using System.Windows.Forms;
namespace v1
{
    unsafe class CCENItem : ConfigItem
    {
        /// <summary>
        /// Group number from the constructor; zero and nonzero select different parameter settings
        /// in both builders.
        /// </summary>
        private Int32 groupId;
        public CCENItem(Int32 idItem, Int32 group)
        {
            // Becomes true only after setup completes, so the finally block disposes the item
            // exactly when construction throws.
            Boolean flag = false;
            try
            {
                Init(idItem, 4290, true);
                this.groupId = group;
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



        #region CTE1-8  (1201-1208) - группа 1 со значениями
        /// <summary>
        /// Loop bounds 0x4b1..0x4b8 are 1201..1208 in decimal; each parameter is named CTE with
        /// sub-index i - 1200, so 1201 becomes CTE index 1 and 1208 index 8, and each passes 1000
        /// as a further argument.
        /// </summary>
        private ConfigGroup CreateGroupCTE(Int32 eCTE_ID)
        {
            ConfigParametr cp;
            ConfigGroup group = new ConfigGroup(4312);
            group.AddValue(6002);
            // Group 0 gives byte 2 and index -1; a nonzero group gives byte 0 and index 1 after
            // the negation.
            Int32 imemtype0 = (int)(this.groupId == 0 ? 2 : 0);
            Int32 paramIndex = -1;
            if (this.groupId != 0)
            {
                paramIndex = -paramIndex;
            }
            for (int i = 0x4b1; i <= 0x4b8; i++)
            {
                cp = new ConfigParametr(i, (byte)imemtype0, -1, "CTE", i - 1200, paramIndex, 1000, false);
                cp.OnRead += new ConfigParametr.ExecuteValueHandler(CDoubleDecConfigParametrWithIndex.ReadValue);
                cp.OnWrite += new ConfigParametr.ExecuteValueHandler(CDoubleDecConfigParametrWithIndex.WriteValue);
                cp.OnGetToRead += new ConfigParametr.GetToReadValueHandler(CDoubleDecConfigParametrWithIndex.GetToReadParam);
                cp.OnSetReadData += new ConfigParametr.ExecuteValueHandler(CDoubleDecConfigParametrWithIndex.SetReadValue);
                cp.AddEditor(eCTE_ID);
                group.AddParametr(cp);
            }
            return group;
        }
        #endregion CTE1-8  (1201-1208) - группа 1 со значениями

        #region CE1-2 (4317, 4318) - группа 2 со значениями
        private ConfigGroup CreateGroupCEN(Int32 eCTE_ID)
        {
            ConfigParametr cp;
            ConfigGroup group = new ConfigGroup(4313);
            group.AddValue(6002);
            Int32 imemtype0 = (int)(this.groupId == 0 ? 2 : 0);
            Int32 paramIndex = -1;
            if (this.groupId != 0)
            {
                paramIndex = -paramIndex;
            }
            // Two parameters, 4317 and 4318, become CEN indexes 1 and 2 (i - 4316), passing 100
            // where the CTE group passes 1000.
            for (int i = 4317; i <= 4318; i++)
            {
                cp = new ConfigParametr(i, (byte)imemtype0, -1, "CEN", i - 4316, paramIndex, 100, false);
                cp.OnRead += new ConfigParametr.ExecuteValueHandler(CDoubleDecConfigParametrWithIndex.ReadValue);
                cp.OnWrite += new ConfigParametr.ExecuteValueHandler(CDoubleDecConfigParametrWithIndex.WriteValue);
                cp.OnGetToRead += new ConfigParametr.GetToReadValueHandler(CDoubleDecConfigParametrWithIndex.GetToReadParam);
                cp.OnSetReadData += new ConfigParametr.ExecuteValueHandler(CDoubleDecConfigParametrWithIndex.SetReadValue);
                cp.AddEditor(eCTE_ID);
                group.AddParametr(cp);
            }
            return group;
        }
        #endregion CE1-2 (4317, 4318) - группа 2 со значениями

        void InitBuff()
        {

            // CTE values range from 0 to 1,000,000 and show three decimals; the CEN editor below
            // ranges from 0 to 10,000,000 with two.
            ConfigDoubleEditor eEditCTE = new ConfigDoubleEditor(0.0, 1000000, "F3");
            Int32 eCTE_ID = AddEditor(eEditCTE);

            ConfigDoubleEditor eEditCEN = new ConfigDoubleEditor(0.0, 10000000.0, "F2");
            Int32 eCEN_ID = AddEditor(eEditCEN);

            #region первый пакет
            // The CTE group is added first and the CEN group second, each given only its own
            // editor ID.
            AddGroup(this.CreateGroupCTE(eCTE_ID));
            #endregion первый пакет
            #region второй пакет
            AddGroup(this.CreateGroupCEN(eCEN_ID));

            #endregion второй пакет
        }
   }
}
