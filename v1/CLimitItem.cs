using ZALTETRA;
using ZALTETRA.Config;


namespace v1
{
    internal partial class CLimitItem : ZALTETRA.Config.ConfigItem
    {
        public CLimitItem(int idItem, byte sectionType)
        {
            bool flag = false;
            try
            {
                Init(idItem, 0x1068, 1, -1, 1, sectionType);
                InitLimit();
                flag = true;
            }
            finally
            {
                // If Init or InitLimit threw, the half-built item is disposed before the exception
                // leaves the constructor; flag is set only after both succeed.
                if (!flag)
                {
                    base.Dispose(true);
                }
            }
        }

        private ConfigGroup CreateACSESSGroup(int eIDPAS_ID, int ePSW_ID)
        {
            CStringParametr str3;
            ConfigGroup group = new ConfigGroup(0x1005);
            group.AddValue(0x1772);
            CStringParametr parameter = new CStringParametr("IDPAS", -1, 0x1006, 2, -1);
            parameter.AddEditor(eIDPAS_ID);
            group.AddParametr(parameter);
            CStringParametr str2 = new CStringParametr("PSW", 1, 0x1007, 1, -1);
            str2.AddEditor(ePSW_ID);
            group.AddParametr(str2);
            // Same name and editor as the previous PSW entry; only the second argument and id
            // differ.
            str3 = new CStringParametr("PSW", 2, 0x1008, 1, -1);
            str3.AddEditor(ePSW_ID);
            group.AddParametr(str3);
            return group;
        }
    }
}
