/*
 * Configuration item with one group of three parameters: an MDTAR word edited as flags, plus GETAR
 * and EXTAR, each chosen from a list. The constructor runs Init, stores group and calls InitDop,
 * and disposes the item if any step throws. InitDop registers three editors in order and passes
 * their IDs to CreateGroupDopTarif. That method wires MDTAR to the CMDTAR_Parametr handlers and
 * GETAR and EXTAR to the CHexParametr handlers. group decides the read type and the last
 * constructor argument of all three parameters.
 */
using ZALTETRA.Config;

namespace v1
{
    unsafe class CDopTarifItem : ConfigItem
    {
        private int group;
        public CDopTarifItem(int captionID, int idItem, int group)
        {
            // Set only after every step succeeds. An exception leaves it false, so finally
            // disposes the partly built item, and the exception still propagates.
            bool bDispose = false;
            try
            {
                Init(idItem, captionID, true);
                // Stored before InitDop, because CreateGroupDopTarif reads it.
                this.group = group;
                InitDop();

                bDispose = true;
            }
            finally
            {
                if (!bDispose)
                {
                    Dispose(true);
                }

            }
        }

        #region Выбор доп. тарифов
        private ConfigGroup CreateGroupDopTarif(int eGETAR_ID, int eEXTAR_ID, int eMDTAR_ID)
        {
            ConfigParametr lGETAR_cpEstetPeriod;
            ConfigParametr lEXTAR_cpEstetPeriod;
            ConfigParametr lMDTAR_cpEstetPeriod;

            ConfigGroup lGroup = new ConfigGroup(0x10e0);
            lGroup.AddValue(6002);

            // A nonzero group gives read type 0 and a zero group gives 2. Here the last argument
            // is group itself, while GETAR and EXTAR below get 1 or -1.
            lMDTAR_cpEstetPeriod = new ConfigParametr(0x10d0, (byte)((group != 0) ? 0 : 2), -1, "", group);
            lMDTAR_cpEstetPeriod.OnRead += new ConfigParametr.ExecuteValueHandler(CMDTAR_Parametr.ReadValue);
            lMDTAR_cpEstetPeriod.OnWrite += new ConfigParametr.ExecuteValueHandler(CMDTAR_Parametr.WriteValue);
            lMDTAR_cpEstetPeriod.OnGetToRead += new ConfigParametr.GetToReadValueHandler(CMDTAR_Parametr.GetToReadParam);
            lMDTAR_cpEstetPeriod.OnSetReadData += new ConfigParametr.ExecuteValueHandler(CMDTAR_Parametr.SetReadValue);
            lMDTAR_cpEstetPeriod.AddEditor(eMDTAR_ID);
            lGroup.AddParametr(lMDTAR_cpEstetPeriod);

            // -(-1) is 1, so the last argument is 1 when group is set and -1 otherwise.
            lGETAR_cpEstetPeriod = new ConfigParametr(0x10ce, (byte)((group != 0) ? 0 : 2), -1, "GETAR", (group != 0) ? -(-1) : -1);
			lGETAR_cpEstetPeriod.OnRead += new ConfigParametr.ExecuteValueHandler(v1.CHexParametr.ReadValue);
			lGETAR_cpEstetPeriod.OnWrite += new ConfigParametr.ExecuteValueHandler(v1.CHexParametr.WriteValue);
			lGETAR_cpEstetPeriod.OnGetToRead += new ConfigParametr.GetToReadValueHandler(v1.CHexParametr.GetToReadParam);
			lGETAR_cpEstetPeriod.OnSetReadData += new ConfigParametr.ExecuteValueHandler(v1.CHexParametr.SetReadValue);
            lGETAR_cpEstetPeriod.AddEditor(eGETAR_ID);
            lGroup.AddParametr(lGETAR_cpEstetPeriod);

            lEXTAR_cpEstetPeriod = new ConfigParametr(0x10cf, (byte)((group != 0) ? 0 : 2), -1, "EXTAR", (group != 0) ? -(-1) : -1);
			lEXTAR_cpEstetPeriod.OnRead += new ConfigParametr.ExecuteValueHandler(v1.CHexParametr.ReadValue);
			lEXTAR_cpEstetPeriod.OnWrite += new ConfigParametr.ExecuteValueHandler(v1.CHexParametr.WriteValue);
			lEXTAR_cpEstetPeriod.OnGetToRead += new ConfigParametr.GetToReadValueHandler(v1.CHexParametr.GetToReadParam);
			lEXTAR_cpEstetPeriod.OnSetReadData += new ConfigParametr.ExecuteValueHandler(v1.CHexParametr.SetReadValue);
            lEXTAR_cpEstetPeriod.AddEditor(eEXTAR_ID);
            lGroup.AddParametr(lEXTAR_cpEstetPeriod);

            return lGroup;
        }
        private void InitDop()
        {
            ConfigListEditor lspEditor = new ConfigListEditor();

            // List items with captions 1201..1208 and values 1..8; e.g. caption 1203 carries value
            // 3.
            for (int i = 1201; i <= 1208; i++)
            {
                lspEditor.AddItem(i, i - 1200);
            }


            int eGETAR_ID = AddEditor(lspEditor);
            ConfigListEditor lspEditor1 = new ConfigListEditor();
            // EXTAR's list puts caption 1218 with value 0 ahead of the same 1..8 entries, so 0 can
            // be chosen only for EXTAR.
            lspEditor1.AddItem(1218, 0);
     
            for (int i = 1201; i <= 1208; i++)
            {
                lspEditor1.AddItem(i, i - 1200);
            }

            int eEXTAR_ID = AddEditor(lspEditor1);

            // Three flags with captions 0x10e1..0x10e3, used as the editor of the MDTAR parameter.
            ConfigCheckEditor lEditor = new ConfigCheckEditor();
            for (int i = 0; i < 3; i++)
            {
                lEditor.AddItem(0x10e1 + i, 1);
            }
            int ecmd = AddEditor(lEditor);

            // Editor IDs come from the AddEditor order and are passed as GETAR, EXTAR and then the
            // check editor, matching the method's parameter order.
            AddGroup(CreateGroupDopTarif(eGETAR_ID, eEXTAR_ID,ecmd));

        }
        #endregion
    }
}
