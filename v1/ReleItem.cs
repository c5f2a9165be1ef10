/*
 * Builds the relay configuration item. The constructor runs Init and InitRele and disposes the
 * base object if either throws. InitRele registers five editors and adds three groups in order:
 * the user-permission bit, ten per-event enable bits, and the auto-recovery record. The first two
 * groups use ParametrReleEvent, so they read and write the same relay word. The third uses
 * ParametrReleAutoRecover.
 */
namespace v1
{
    using ZALTETRA;
    using ZALTETRA.Config;

    internal unsafe partial class CReleItem : ConfigItem
    {
        public CReleItem(int idItem, byte sectionType)
        {
            // flag stays false if Init or InitRele throws; the finally block then disposes the
            // partly built item, and the exception still propagates.
            bool flag = false;
            try
            {
                this.Init(idItem, 0x1518, 1, -1, 1, sectionType);
                this.InitRele();
                flag = true;
            }
            finally
            {
                if (!flag)
                {
                    base.Dispose(true);
                }
            }
        }

        private void InitRele()
        {
            // Maps two captions to the values 0 and 1, the bit value written to the relay word.
            IntListEditor releOnUserEditor = new IntListEditor();
            releOnUserEditor.AddItem(0x304, (long) 0L);
            releOnUserEditor.AddItem(0x305, (long) 1L);
            int releOnUserEditorID = this.AddEditor(releOnUserEditor);
            IntListEditor userApplyEditor = new IntListEditor();
            userApplyEditor.AddItem(0x151a, (long) 0L);
            userApplyEditor.AddItem(0x151b, (long) 1L);
            int userApplyEditorID = this.AddEditor(userApplyEditor);
            // Delay range is 30..9999 (0x270f). The count editor below allows 0..9999.
            IntRangeEditor delayEditor = new IntRangeEditor(30L, 0x270fL);
            int delayEditorID = this.AddEditor(delayEditor);
            IntListEditor autoRecoverEditor = new IntListEditor();
            autoRecoverEditor.AddItem(0x151d, (long) 0L);
            autoRecoverEditor.AddItem(0x151e, (long) 1L);
            int autoRecoverEditorID = this.AddEditor(autoRecoverEditor);
            IntRangeEditor countEditor = new IntRangeEditor(0L, 0x270fL);
            int countEditorID = this.AddEditor(countEditor);
            // The user-permission group gets the userApply list, and the event group gets the
            // releOnUser list.
            this.AddReleUserApplyGroup(userApplyEditorID);
            this.AddReleONEventSettGroup(releOnUserEditorID);
            this.AddReleAutoRecoverGroup(delayEditorID, autoRecoverEditorID, countEditorID);
        }

        private void AddReleONEventSettGroup(int releOnUserEditorID)
        {
            ConfigGroup gr = new ConfigGroup(0x302);
            gr.AddValue(0x303);
            // Ten rows with captions 780..789. ParametrReleEvent picks each row's bit from the
            // GroupID and ParameterID the host passes.
            for (int i = 0; i < 10; i++)
            {
                ConfigParametr par = new ConfigParametr(780 + i, (byte)2, 0);
                par.OnRead += new ConfigParametr.ExecuteValueHandler(ParametrReleEvent.ReadValue);
                par.OnWrite += new ConfigParametr.ExecuteValueHandler(ParametrReleEvent.WriteValue);
                par.AddEditor(releOnUserEditorID);
                gr.AddParametr(par);
            }
            this.AddGroup(gr);
        }

        private void AddReleUserApplyGroup(int releOnUserEditorID)
        {
            ConfigGroup gr = new ConfigGroup(0x1519);
            gr.AddValue(0xfb);
            // A single row that shares its caption with the group and uses the same handlers as
            // the event rows.
            ConfigParametr par = new ConfigParametr(0x1519, (byte)2, -1);
            par.OnRead += new ConfigParametr.ExecuteValueHandler(ParametrReleEvent.ReadValue);
            par.OnWrite += new ConfigParametr.ExecuteValueHandler(ParametrReleEvent.WriteValue);
            par.AddEditor(releOnUserEditorID);
            gr.AddParametr(par);
            this.AddGroup(gr);
        }

        //автовозврат реле: разрешение, задержка и число попыток - одним параметром
        private void AddReleAutoRecoverGroup(int delayEditorID, int autoRecoverEditorID, int countEditorID)
        {
            // Three column captions for the three values of one row.
            ConfigGroup gr = new ConfigGroup(0x151c);
            gr.AddValue(0x151c);
            gr.AddValue(0xfb);
            gr.AddValue(0xfb);
            ConfigParametr par = new ConfigParametr(0x151c, (byte)2, -1);
            par.OnRead += new ConfigParametr.ExecuteValueHandler(ParametrReleAutoRecover.ReadValue);
            par.OnWrite += new ConfigParametr.ExecuteValueHandler(ParametrReleAutoRecover.WriteValue);
            // Editors are added in the order of value indices 0, 1 and 2 that
            // ParametrReleAutoRecover uses: enable flag, delay, count.
            par.AddEditor(autoRecoverEditorID);
            par.AddEditor(delayEditorID);
            par.AddEditor(countEditorID);
            gr.AddParametr(par);
            this.AddGroup(gr);
        }
    }
}
