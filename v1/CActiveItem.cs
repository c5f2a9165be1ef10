/*
 * Builds a ConfigItem with one configuration group for the DATCF value, wired to
 * CDataActivParameter handlers that read, write, list read requests and store read results. The
 * constructor calls Init and stores the group number, then InitDop registers a three-entry list
 * editor and a dd.MM.yy date editor and adds one group. That group is the date-only variant when
 * the group number is 1, and the variant taking both editors otherwise. The stored group number
 * decides the byte and index passed to each ConfigParametr, so it is assigned before InitDop runs.
 * If any step throws, the partly built item is disposed and the exception still propagates.
 */
using System;
using ZALTETRA.Config;
using ZALTETRA;
using static ce308.Prot;
using System.Windows.Forms;

namespace v1
{
    unsafe class CActiveItem : ConfigItem
    {
        /// <summary>
        /// Group number passed to the constructor; every group builder reads it, so it is assigned
        /// before InitDop.
        /// </summary>
        private Int32 groupID;

        public CActiveItem(Int32 idItem, Int32 group)
        {
            // Set only after all setup steps succeed; if Init or InitDop throws, the finally block
            // disposes the partly initialised item, and with no catch the exception still leaves
            // the constructor.
            Boolean flag = false;
            try
            {
                Init(idItem, 4501, true);
                this.groupID = group;
                InitDop();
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

       
        #region вкладка "Активизация"
        /// <summary>
        /// Builds the group used when the group number is not 1: one DATCF parameter with two
        /// values, the list editor attached first and the date editor second.
        /// </summary>
        ConfigGroup CreateGroupActiv(Int32 EditorTime, Int32 activEditor_ID)
        {

            ConfigGroup group = new ConfigGroup(450);
            ConfigParametr cp;

            group.AddValue(4634);
            group.AddValue(451);

            #region Запись
                #region  (4633) - Кнопка
                // Group 0 gives 2 and any other group gives 0; the index starts at -1 and is
                // negated to 1 for a nonzero group, so group 0 yields (2, -1) and group 2 yields
                // (0, 1).
                Int32 state9 = (int)(this.groupID == 0 ? 2 : 0);
                Int32 paramIndex9 = -1;
                if (this.groupID != 0)
                {
                    paramIndex9 = -paramIndex9;
                }
                cp = new ConfigParametr(4633, (byte)state9, 2, "DATCF", paramIndex9);
                cp.OnRead += new ConfigParametr.ExecuteValueHandler(CDataActivParameter.ReadValueConf);
                cp.OnWrite += new ConfigParametr.ExecuteValueHandler(CDataActivParameter.WriteValueCnfg);
                cp.OnGetToRead += new ConfigParametr.GetToReadValueHandler(CDataActivParameter.GetToReadParam);
               cp.OnSetReadData += new ConfigParametr.ExecuteValueHandler(CDataActivParameter.SetReadValue);
                cp.AddEditor(activEditor_ID);
                cp.AddEditor(EditorTime);
                cp.IsDLMS = true;
                group.AddParametr(cp);
                #endregion
            #endregion
            return group;
        }
        #endregion

        /// <summary>
        /// Overload taking the group ID from the caller; it attaches the date editor before a
        /// second editor and adds values 451 and 452.
        /// </summary>
        ConfigGroup CreateGroupActiv(Int32 CaptionID,Int32 EditorTime,Int32 EditorPriznak)
        {


            ConfigGroup group = new ConfigGroup(CaptionID);
            group.AddValue(451);
            group.AddValue(452);

            #region Запись
            #region  (450) - DATCF
            // Uses <= 0 and > 0 instead of the == 0 test in the other builders: group -1 gives
            // byte 2 and index 0, while group 3 gives byte 0 and index 1.
            Int32 state9 = (int)(this.groupID <= 0 ? 2 : 0);
            ConfigParametr cp = new ConfigParametr(450, (byte)state9, -1, "DATCF", ((this.groupID > 0) ? 1 : 0));
            cp.OnRead += new ConfigParametr.ExecuteValueHandler(CDataActivParameter.ReadValueConf);
            cp.OnWrite += new ConfigParametr.ExecuteValueHandler(CDataActivParameter.WriteValueCnfg);
            cp.IsDLMS = true;
            cp.OnGetToRead += new ConfigParametr.GetToReadValueHandler(CDataActivParameter.GetToReadParam);
            cp.OnSetReadData += new ConfigParametr.ExecuteValueHandler(CDataActivParameter.SetReadValue);
            cp.AddEditor(EditorTime);
            cp.AddEditor(EditorPriznak);
            group.AddParametr(cp);

            #endregion
            #endregion
            return group;
        }


        /// <summary>
        /// Editors are registered before the group is built because the builders need the IDs that
        /// AddEditor returns.
        /// </summary>
        void InitDop()
        {
           
            // List editor with three entries whose values are 0, 1 and 2.
            ConfigListEditor ss = new ConfigListEditor();
            ss.AddItem(4635,0);
            ss.AddItem(4636, 1);
            ss.AddItem(4637, 2);

            Int32 eActivEditor_ID = AddEditor(ss);

            DateTimeEditor ee = new DateTimeEditor("dd.MM.yy");
            Int32 eTime_ID = AddEditor(ee);


            // Group 1 gets the date-only group; every other group number, including 0, gets the
            // two-editor group.
            if (groupID == 1) AddGroup(CreateGroupActivRead(eTime_ID));
            else AddGroup(CreateGroupActiv(eTime_ID, eActivEditor_ID));

        }

        /// <summary>
        /// Date-only variant: one parameter with ID 4632 and a single value, attached to the date
        /// editor alone.
        /// </summary>
        private ConfigGroup CreateGroupActivRead(Int32 EditorTime)
        {
            ConfigGroup group = new ConfigGroup(450);         
            group.AddValue(451);
            
            #region  (450) - DATCF
            // Reached only from InitDop with group number 1, so this always yields byte 0 and
            // index 1.
            Int32 state9 = (int)(this.groupID == 0 ? 2 : 0);
            Int32 paramIndex9 = -1;
            if (this.groupID != 0)
            {
                paramIndex9 = -paramIndex9;
            }
            ConfigParametr cp = new ConfigParametr(4632, (byte)state9, 2, "DATCF", paramIndex9);
            cp.OnRead += new ConfigParametr.ExecuteValueHandler(CDataActivParameter.ReadValueConf);
            cp.OnWrite += new ConfigParametr.ExecuteValueHandler(CDataActivParameter.WriteValueCnfg);
            cp.OnGetToRead += new ConfigParametr.GetToReadValueHandler(CDataActivParameter.GetToReadParam);
            cp.OnSetReadData += new ConfigParametr.ExecuteValueHandler(CDataActivParameter.SetReadValue);
            cp.IsDLMS = true;
            cp.AddEditor(EditorTime);

            group.AddParametr(cp);
            #endregion
            
            return group;
        }
    }
}
