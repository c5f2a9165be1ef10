/*
 * Fills the limit configuration item. InitLimit registers the shared editors and keeps the IDs
 * they return. Each Add method then builds one group whose parameters refer to those IDs and whose
 * read and write handlers move values between the host value table and the meter. Groups are added
 * in the order the table methods run, followed by the access group from CreateACSESSGroup. The
 * constructor chains to a two-argument constructor and then sets the parent node.
 */
namespace v1
{
    partial class CLimitItem :ZALTETRA.Config.ConfigItem 
    {
        //Лимиты потребления и непревышения (элемент 3 конфигурации) в узле дерева parentId
        public CLimitItem(int parentId)
            : this(3, 1)
        {
            // Runs after the chained constructor has finished, so the parent ID is set last.
            SetParentID(parentId);
        }

        //таблицы лимитов и группа доступа (пароли)
        unsafe void InitLimit()
        {
            // AddEditor returns the ID that parameters use to reference an editor, so one editor
            // can serve several parameters. For example, judgingEditorID is passed for both
            // arguments of AddLossZeroTables.
            int checkEditorID = AddEditor(new ZALTETRA.Config.CheckEditor());
            // The allowed inputs are power 0..99.9999 with four decimals, voltage 0..999.9 with
            // one, and current 0..99.999 with three.
            int powerEditorID = AddEditor(new ZALTETRA.Config.DoubleRangeEditor(0, 99.9999, "0.0000"));
            int voltaEditorID = AddEditor(new ZALTETRA.Config.DoubleRangeEditor(0, 999.9, "0.0"));
            int curreEditorID = AddEditor(new ZALTETRA.Config.DoubleRangeEditor(0, 99.999, "0.000"));
            int timeEditorID = AddEditor(new ZALTETRA.Config.IntRangeEditor(0, 99));
            // Integer judging time is limited to 0..9999; the time editor above is limited to
            // 0..99.
            int judgingEditorID = AddEditor(new ZALTETRA.Config.IntRangeEditor(0, 9999));
            int idpasEditorID = AddEditor(new ZALTETRA.Config.StringLengthEditor(0, 16));
            int pswEditorID = AddEditor(new ZALTETRA.Config.PasswordEditor(6, 6));
            // Tables are added in call order, and the access group comes last.
            AddPowLimitTable_Full(checkEditorID, powerEditorID, timeEditorID, judgingEditorID);
            AddLossPhaseLimitTables(voltaEditorID, curreEditorID, judgingEditorID);
            AddLossZeroTables(judgingEditorID, judgingEditorID);
            AddCurreLimitTables(curreEditorID, judgingEditorID);
            AddGroup(CreateACSESSGroup(idpasEditorID, pswEditorID));
        }

        //Добавить таблицу максимальной мощности
        unsafe void AddPowLimitTable_Full(int LimEnabledEditor_ID, int P_LimEditorID,
            int Average_TimesEditorID, int Judging_Time_LimEditorID)
        {
            ZALTETRA.Config.ConfigParametr par;
            // Power limit table: four column captions and five rows, each row taking its four
            // values through four editors in column order.
            ZALTETRA.Config.ConfigGroup gr = new ZALTETRA.Config.ConfigGroup(701);
            gr.AddValue(727);
            gr.AddValue(742);
            gr.AddValue(726);
            gr.AddValue(725);
            // Row captions run 702..706 for i = 0..4, and all rows share the ParametrPowLimFull
            // handlers.
            for(int i=0; i<5; i++)
            {
                par = new ZALTETRA.Config.ConfigParametr(702+i, 2, -1);
                par.OnRead += new ZALTETRA.Config.ConfigParametr.ExecuteValueHandler(ParametrPowLimFull.ReadValue);
                par.OnWrite += new ZALTETRA.Config.ConfigParametr.ExecuteValueHandler(ParametrPowLimFull.WriteValue);
                par.AddEditor(LimEnabledEditor_ID);
                par.AddEditor(P_LimEditorID);
                par.AddEditor(Average_TimesEditorID);
                par.AddEditor(Judging_Time_LimEditorID);
                gr.AddParametr(par);
            }
            AddGroup(gr);
        }
        
        /// <summary>
        /// Loss-phase table: voltage and current thresholds, each on its own DI string, and a
        /// judging time in one column.
        /// </summary>
        unsafe void AddLossPhaseLimitTables(int U_LimEditorID, int I_LimEditorID, int Judging_Time_LimEditorID)
        {

            ZALTETRA.Config.ConfigGroup gr = new ZALTETRA.Config.ConfigGroup(830);
            gr.AddValue(742);
            
            ZALTETRA.Config.ConfigParametr par=null;
            ZALTETRA.Config.ConfigParametr par1 = null;
            par = new ZALTETRA.Config.ConfigParametr(831, 2, -1, "04.09.04.01", 2, 6);
            par.OnRead += new ZALTETRA.Config.ConfigParametr.ExecuteValueHandler(LossPhaseUILimit.ReadValue);
            par.OnWrite += new ZALTETRA.Config.ConfigParametr.ExecuteValueHandler(LossPhaseUILimit.WriteValue);
            par.AddEditor(U_LimEditorID);
            gr.AddParametr(par);

            // The current row differs from the voltage row only in its caption, DI string, the
            // number after it, and its editor; both rows use LossPhaseUILimit.
            par1 = new ZALTETRA.Config.ConfigParametr(832, 2, -1, "04.09.04.02", 3, 6);
            par1.OnRead += new ZALTETRA.Config.ConfigParametr.ExecuteValueHandler(LossPhaseUILimit.ReadValue);
            par1.OnWrite += new ZALTETRA.Config.ConfigParametr.ExecuteValueHandler(LossPhaseUILimit.WriteValue);
            par1.AddEditor(I_LimEditorID);
            gr.AddParametr(par1);

            // Caption 725 is also a column caption in the power table and in the loss-zero table.
            par = new ZALTETRA.Config.ConfigParametr(725, 2, -1, "04.09.04.03", 2);
            par.OnRead += new ZALTETRA.Config.ConfigParametr.ExecuteValueHandler(IntParameter.ReadValue);
            par.OnWrite += new ZALTETRA.Config.ConfigParametr.ExecuteValueHandler(IntParameter.WriteValue);
            par.AddEditor(Judging_Time_LimEditorID);
            gr.AddParametr(par);
             
            AddGroup(gr);
        }

        /// <summary>
        /// The first argument is the editor for row 797 and the second for row 796; InitLimit
        /// passes the same editor for both.
        /// </summary>
        unsafe void AddLossZeroTables(int zeroJudging_Time_LimEditorID, int Judging_Time_LimEditorID)
        {
            ZALTETRA.Config.ConfigGroup gr = new ZALTETRA.Config.ConfigGroup(795);
            gr.AddValue(725);
            
            ZALTETRA.Config.ConfigParametr par;
            ZALTETRA.Config.ConfigParametr par1;
            // par1 is added before par, so row 797 comes before row 796 in the group.
            par1 = new ZALTETRA.Config.ConfigParametr(797, 2, -1, "04.09.17.02", 2);
            par1.OnRead += new ZALTETRA.Config.ConfigParametr.ExecuteValueHandler(IntParameter.ReadValue);
            par1.OnWrite += new ZALTETRA.Config.ConfigParametr.ExecuteValueHandler(IntParameter.WriteValue);
            par1.AddEditor(zeroJudging_Time_LimEditorID);
            gr.AddParametr(par1);

            par = new ZALTETRA.Config.ConfigParametr(796, 2, -1, "04.09.14.01", 2);
            par.OnRead += new ZALTETRA.Config.ConfigParametr.ExecuteValueHandler(IntParameter.ReadValue);
            par.OnWrite += new ZALTETRA.Config.ConfigParametr.ExecuteValueHandler(IntParameter.WriteValue);
            par.AddEditor(Judging_Time_LimEditorID);
            gr.AddParametr(par);

            AddGroup(gr);
        }

        /// <summary>
        /// Current-limit table: a single row with two DI strings and two editors, a current
        /// threshold and a judging time, read and written by ParametrVoltaLimit.
        /// </summary>
        unsafe void AddCurreLimitTables( int I_LimEditorID,
             int Judging_Time_LimEditorID)
        {
           
            ZALTETRA.Config.ConfigParametr par;
            ZALTETRA.Config.ConfigGroup gr = new ZALTETRA.Config.ConfigGroup(820);
            gr.AddValue(251);
            gr.AddValue(725);
            par = new ZALTETRA.Config.ConfigParametr(821, 2, -1, "04.09.08.01", "04.09.08.02", 3,6);
            par.OnRead += new ZALTETRA.Config.ConfigParametr.ExecuteValueHandler(ParametrVoltaLimit.ReadValue);
            par.OnWrite += new ZALTETRA.Config.ConfigParametr.ExecuteValueHandler(ParametrVoltaLimit.WriteValue);
            par.AddEditor(I_LimEditorID);
            par.AddEditor(Judging_Time_LimEditorID);
            gr.AddParametr(par);

            AddGroup(gr);
        }

        
    }
}
