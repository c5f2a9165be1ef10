/*
 * Builds the limits-and-zones configuration item for one of two groups, chosen by the group number
 * passed to the constructor. InitBuff registers the editors first, then adds five groups in order:
 * the MDENR pair, the activation dates, twelve LZN limits, the TAVER setting and twelve DZN zone
 * schedules. The group number decides the caption and the activation group layout. Through the
 * groupID field it also decides two values every parameter is built with: group 0 gives watch 2
 * and index -1, any other group gives watch 0 and index 1. The read and write logic lives in other
 * handler classes; this code only wires it to parameters and editors.
 */
using System;
using ZALTETRA.Config;
using static ce308.Prot;

namespace v1
{
    unsafe partial class CLimZoneItem_ : ConfigItem
    {
        /// <summary>
        /// Set by the constructor before InitBuff runs, and read by the group builders to pick
        /// watch and index.
        /// </summary>
        Int32 groupID;

        public CLimZoneItem_(int idItem, int group)
            : base()
        {
            bool successed = false;
            try
            {
                Int32 CaptionID;
                // Group 1 gets caption 4508; 0 and every other value fall to the default 4509.
                switch (group)
                {
                    default:
                        CaptionID = 4509;
                        break;
                    case 1:
                        CaptionID = 4508;
                        break;
                }


                // Init must run first and is inside the try, so a failure there also disposes the
                // item.
                Init(idItem, CaptionID);

                // Must be assigned before InitBuff, because the builders it calls read groupID.
                this.groupID = group;
                this.InitBuff();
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
        private void InitLimit()
        {
            ConfigGroup configGroup = new ConfigGroup(4256);
            configGroup.AddValue(6005);

            this.AddGroup(configGroup);

            ConfigParametr configParametr;
            int hexEditor;
            {
                IntRangeEditor hexEditor1 = new IntRangeEditor(0x0, 0xFF);
                hexEditor = this.AddEditor(hexEditor1);

                configParametr = new ConfigParametr(4252, 0x2, -1, "PERCP", -1);
                configParametr.OnRead += new ConfigParametr.ExecuteValueHandler(CHexParametr.ReadValue);
                configParametr.OnWrite += new ConfigParametr.ExecuteValueHandler(CHexParametr.WriteValue);
                configParametr.OnGetToRead += new ConfigParametr.GetToReadValueHandler(CHexParametr.GetToReadParam);
                configParametr.OnSetReadData += new ConfigParametr.ExecuteValueHandler(CHexParametr.SetReadValue);
                configParametr.AddEditor(hexEditor);
                configGroup.AddParametr(configParametr);
            }
        }

        private ConfigGroup CreategroupMDENR(Int32 groupCaptionID, int group_activPassiv,
            Int32 eCheck_ID, Int32 eModeEnergy_ID, Int32 eHeapEnergy_ID)
        {


            ConfigParametr parametr;

            ConfigGroup conGeneral = new ConfigGroup(groupCaptionID);
            conGeneral.AddValue(6002);
            conGeneral.isOneBefore = true;

            Int32 mode;
            Int32 watch;
            // Group 0 gives mode 0 and watch 2; any other value gives mode 1 and watch 0.
            if (group_activPassiv == 0)
            {
                mode = 0;
                watch = 2;
            }
            else
            {
                mode = 1;
                watch = 0;
            }
            for (int i = 0; i < 2; i++)
            {
                // Two parameters, ids 4530 and 4531, with an empty name and the mode as index;
                // both use the same check editor.
                parametr = new ConfigParametr((Int32)i + 4530, (Byte)watch, 0, "", (Int32)mode, 0, 0, true);
                // Besides the usual four handlers these parameters run a before-execute handler,
                // and group data is filled through SetReadValueInOneItem.
                parametr.OnBeforeExecute += new ConfigParametr.ExecuteValueHandler(CMDENR_DZN_Parametr.BeforWriteValue);
                parametr.OnRead += new ConfigParametr.ExecuteValueHandler(CMDENR_DZN_Parametr.ReadValue);
                parametr.OnWrite += new ConfigParametr.ExecuteValueHandler(CMDENR_DZN_Parametr.WriteValue);
                parametr.OnGetToRead += new ConfigParametr.GetToReadValueHandler(CMDENR_DZN_Parametr.GetToReadParam);
                parametr.OnSetReadData += new ConfigParametr.ExecuteValueHandler(CMDENR_DZN_Parametr.SetReadValueInOneItem);

                parametr.AddEditor(eCheck_ID);

                conGeneral.AddParametr(parametr);
            }
            return conGeneral;
        }

        private ConfigGroup CreateGroupActivRead(Int32 EditorTime)
        {
            //Читаю
            ConfigParametr parametr;
            ConfigParametr parametr1;
            //CAPTION1
            ConfigGroup conActiv = new ConfigGroup((Int32)4632); // Дата и время активизации ч
            conActiv.AddValue(451);

            Int32 sd;
            Byte watch;
            Int32 groupDeclaration;
            groupDeclaration = groupID;
            // groupID 0 gives watch 2; any other value gives 0.
            switch (groupDeclaration)
            {
                case 0:
                    watch = 2;
                    break;
                default:
                    watch = 0;
                    break;
            }
            sd = -1;
            // sd starts at -1 and is negated for any group but 0, so groupID 1 gives sd = 1.
            switch (groupDeclaration)
            {
                case 0:
                    break;
                default:
                    sd = -sd;
                    break;
            }
            // The DATCF date is marked IsDLMS and handled by CDataActivParameter directly; it gets
            // only the date editor, matching the group's single caption 451.
            parametr = new ConfigParametr(4640, watch, 2, "DATCF", (Int32)sd);
            parametr.OnRead += new ConfigParametr.ExecuteValueHandler(CDataActivParameter.ReadValueConf);
            parametr.OnWrite += new ConfigParametr.ExecuteValueHandler(CDataActivParameter.WriteValueCnfg);
            parametr.OnGetToRead += new ConfigParametr.GetToReadValueHandler(CDataActivParameter.GetToReadParam);
            parametr.OnSetReadData += new ConfigParametr.ExecuteValueHandler(CDataActivParameter.SetReadValue);
            parametr.IsDLMS = true;
            parametr.AddEditor(EditorTime);
            conActiv.AddParametr(parametr);

            // The DATZN date goes through CDataActiv, which builds its own request and forwards
            // the rest to the DATCF routines.
            parametr1 = new ConfigParametr(4638, watch, 2, "DATZN", (Int32)sd);
            parametr1.OnRead += new ConfigParametr.ExecuteValueHandler(CDataActiv.ReadValue);
            parametr1.OnWrite += new ConfigParametr.ExecuteValueHandler(CDataActiv.WriteValue);
            parametr1.OnGetToRead += new ConfigParametr.GetToReadValueHandler(CDataActiv.GetToReadParam);
            parametr1.OnSetReadData += new ConfigParametr.ExecuteValueHandler(CDataActiv.SetReadValue);
            parametr1.AddEditor(EditorTime);
            conActiv.AddParametr(parametr1);
            return conActiv;
        }

        private ConfigGroup CreateGroupActiv(Int32 EditorTime, Int32 activEditor_ID)
        {
            //Читаю
            ConfigParametr parametr;
            ConfigParametr parametr1;
            //CAPTION
            ConfigGroup conActiv = new ConfigGroup((Int32)4633); // Дата и время активизации
            // Two captions, 4634 and 451, matching the two editors each parameter below gets:
            // activation mode first, then date.
            conActiv.AddValue(4634);
            conActiv.AddValue(451);

            Int32 sd;
            Byte watch;
            Int32 groupDeclaration;
            groupDeclaration = groupID;
            switch (groupDeclaration)
            {
                case 0:
                    watch = 2;
                    break;
                default:
                    watch = 0;
                    break;
            }
            sd = -1;
            switch (groupDeclaration)
            {
                case 0:
                    break;
                default:
                    sd = -sd;
                    break;
            }
            parametr = new ConfigParametr(4641, watch, 2, "DATCF", (Int32)sd);
            parametr.OnRead += new ConfigParametr.ExecuteValueHandler(CDataActivParameter.ReadValueConf);
            parametr.OnWrite += new ConfigParametr.ExecuteValueHandler(CDataActivParameter.WriteValueCnfg);
            parametr.OnGetToRead += new ConfigParametr.GetToReadValueHandler(CDataActivParameter.GetToReadParam);
            parametr.OnSetReadData += new ConfigParametr.ExecuteValueHandler(CDataActivParameter.SetReadValue);
            // Mode editor before date editor, in the same order as the captions.
            parametr.AddEditor(activEditor_ID);
            parametr.AddEditor(EditorTime);
            parametr.IsDLMS = true;
            conActiv.AddParametr(parametr);

            parametr1 = new ConfigParametr(4639, watch, 2, "DATZN", (Int32)sd);
            parametr1.OnRead += new ConfigParametr.ExecuteValueHandler(CDataActiv.ReadValue);
            parametr1.OnWrite += new ConfigParametr.ExecuteValueHandler(CDataActiv.WriteValue);
            parametr1.OnGetToRead += new ConfigParametr.GetToReadValueHandler(CDataActiv.GetToReadParam);
            parametr1.OnSetReadData += new ConfigParametr.ExecuteValueHandler(CDataActiv.SetReadValue);
            // The DATZN parameter gets the same two editors in the same order.
            parametr1.AddEditor(activEditor_ID);
            parametr1.AddEditor(EditorTime);
            conActiv.AddParametr(parametr1);
            return conActiv;
        }

        private ConfigGroup CreateGroupActiv_DATCF(Int32 EditorTime, Int32 activEditor_ID)
        {
            ConfigParametr parametr;
            //CAPTION1
            ConfigGroup conActiv = new ConfigGroup((Int32)4641); // Дата и время активизации ч
            conActiv.AddValue(4634);
            conActiv.AddValue(451);

            Int32 sd;
            Byte watch;
            Int32 groupDeclaration;
            groupDeclaration = groupID;
            switch (groupDeclaration)
            {
                case 0:
                    watch = 2;
                    break;
                default:
                    watch = 0;
                    break;
            }
            sd = -1;
            switch (groupDeclaration)
            {
                case 0:
                    break;
                default:
                    sd = -sd;
                    break;
            }
            parametr = new ConfigParametr(4633, watch, 2, "DATCF", (Int32)sd);
            parametr.OnRead += new ConfigParametr.ExecuteValueHandler(CDataActivParameter.ReadValueConf);
            parametr.OnWrite += new ConfigParametr.ExecuteValueHandler(CDataActivParameter.WriteValueCnfg);
            parametr.OnGetToRead += new ConfigParametr.GetToReadValueHandler(CDataActivParameter.GetToReadParam);
            parametr.OnSetReadData += new ConfigParametr.ExecuteValueHandler(CDataActivParameter.SetReadValue);
            parametr.AddEditor(activEditor_ID);
            parametr.AddEditor(EditorTime);
            parametr.IsDLMS = true;
            conActiv.AddParametr(parametr);

            return conActiv;
        }

        private ConfigGroup CreateGroupLZN(Int32 dznEnabledEditor_ID, Int32 LnzEditor_ID)
        {
            ConfigParametr configParametr;
            //Captions
            ConfigGroup configGroup23 = new ConfigGroup(4333);

            // Three captions, 4620 to 4622, one for each editor on every LZN parameter.
            for (int i = 0; i < 3; i++)
            {
                configGroup23.AddValue((int)i + 4620);
            }

            Int32 sd;
            Byte watch;
            Int32 groupDeclaration;
            groupDeclaration = groupID;
            switch (groupDeclaration)
            {
                case 0:
                    watch = 2;
                    break;
                default:
                    watch = 0;
                    break;
            }
            sd = -1;
            switch (groupDeclaration)
            {
                case 0:
                    break;
                default:
                    sd = -sd;
                    break;
            }

            // Twelve parameters, all with id 346, named LZN01 to LZN12 from ind = i + 1.
            for (int i = 0; i < 12; i++)
            {
                int ind = i + 1;
                configParametr = new ConfigParametr(346, watch, -1, String.Format("LZN{0:D2}", ind), (Int32)sd);
                configParametr.OnRead += new ConfigParametr.ExecuteValueHandler(LNZ_Parametr1.ReadValue);
                configParametr.OnWrite += new ConfigParametr.ExecuteValueHandler(LNZ_Parametr1.WriteValue);
                configParametr.OnGetToRead += new ConfigParametr.GetToReadValueHandler(LNZ_Parametr1.GetToReadParam);
                configParametr.OnSetReadData += new ConfigParametr.ExecuteValueHandler(LNZ_Parametr1.SetReadValue);

                // Three editors per parameter, all the 0 to 9999.999 limit editor.
                for (UInt32 i2 = 0; i2 < 3; i2++)
                    configParametr.AddEditor(LnzEditor_ID);

                configGroup23.AddParametr(configParametr);
            }
            return configGroup23;
        }

        private ConfigGroup CreateGroupTAVER(Int32 captionID, Int32 eTAVER_ID, int group)
        {
            ConfigParametr configParametr;
            //Captions
            ConfigGroup configGroup23 = new ConfigGroup(captionID);
            configGroup23.AddValue((int)6002);
            configGroup23.isOneBefore = true;

            // Uses its own group argument rather than groupID, with the same mapping: 0 gives sd
            // -1 and watch 2, anything else sd 1 and watch 0.
            Int32 sd; Int32 watch;
            if (group == 0)
            {
                sd = -1;
                watch = (Int32)2;
            }
            else
            {
                sd = (Int32)1;
                watch = (Int32)0;
            }
            configParametr = new ConfigParametr(4354, (Byte)watch, -1, "TAVER", (Int32)sd);
            // Reading and filling from group data go through CHexParametr (with
            // SetReadValueTAVER), while writing and the before-execute step go through
            // CMDENR_Parametr.
            configParametr.OnRead += new ConfigParametr.ExecuteValueHandler(CHexParametr.ReadValue);
            configParametr.OnWrite += new ConfigParametr.ExecuteValueHandler(CMDENR_Parametr.WriteValueWithApply);
            configParametr.OnGetToRead += new ConfigParametr.GetToReadValueHandler(CHexParametr.GetToReadParam);
            configParametr.OnSetReadData += new ConfigParametr.ExecuteValueHandler(CHexParametr.SetReadValueTAVER);
            configParametr.OnBeforeExecute += new ConfigParametr.ExecuteValueHandler(CMDENR_Parametr.BeforWriteValue);
            configParametr.isTag = true;

            // The editor is the 1 to 60 range editor made in InitBuff.
            configParametr.AddEditor(eTAVER_ID);
            configGroup23.AddParametr(configParametr);
            return configGroup23;
        }

        private ConfigGroup CreateGroupDZN(Int32 dznEnabledEditor_ID,
            Int32 zoneEnabledEditor_ID,
            Int32 zonaPereclEditor_ID,
            Int32 timePereclEditor_ID,
            Int32 LnzEditor_ID)
        {
            ConfigParametr configParametr;
            //Captions
            ConfigGroup configGroup23 = new ConfigGroup(4314);
            {
                // Fourteen captions: two for the whole schedule, then three blocks of four, one
                // block per zone, ending in 4620, 4621 and 4622.
                configGroup23.AddValue(4338);
                configGroup23.AddValue(4326);
                configGroup23.AddValue(4334);
                configGroup23.AddValue(4327);
                configGroup23.AddValue(4328);
                configGroup23.AddValue(4620);

                configGroup23.AddValue(4335);
                configGroup23.AddValue(4329);
                configGroup23.AddValue(4330);
                configGroup23.AddValue(4621);

                configGroup23.AddValue(4336);
                configGroup23.AddValue(4331);
                configGroup23.AddValue(4332);
                configGroup23.AddValue(4622);
            }
            Int32 sd; Byte watch;
            Int32 groupDeclaration;
            groupDeclaration = groupID;
            switch (groupDeclaration)
            {
                case 0:
                    watch = 2;
                    break;
                default:
                    watch = 0;
                    break;
            }
            sd = -1;
            switch (groupDeclaration)
            {
                case 0:
                    break;
                default:
                    sd = -sd;
                    break;
            }

            // Parameters 4470 to 4481 named "01" to "12"; ind 3, for example, gives id 4472 and
            // name "03".
            for (int i = 4470, ind = 1; ind <= 12; i++, ind++)
            {
                configParametr = new ConfigParametr(i, (Byte)watch, -1, String.Format("{0:D2}", ind), (Int32)sd);
                configParametr.OnRead += new ConfigParametr.ExecuteValueHandler(DZN_Parametr.ReadValue);
                configParametr.OnWrite += new ConfigParametr.ExecuteValueHandler(DZN_Parametr.WriteValue);
                configParametr.OnGetToRead += new ConfigParametr.GetToReadValueHandler(DZN_Parametr.GetToReadParam);
                configParametr.OnSetReadData += new ConfigParametr.ExecuteValueHandler(DZN_Parametr.SetReadValue);
                configParametr.OnBeforeExecute += new ConfigParametr.ExecuteValueHandler(DZN_Parametr.BeforWriteValue);

                {
                    // Fourteen editors in caption order: dznEnabledEditor_ID and
                    // zonaPereclEditor_ID, then for each of three zones zoneEnabledEditor_ID,
                    // timePereclEditor_ID twice and LnzEditor_ID.
                    configParametr.AddEditor(dznEnabledEditor_ID);
                    configParametr.AddEditor(zonaPereclEditor_ID);

                    configParametr.AddEditor(zoneEnabledEditor_ID);
                    configParametr.AddEditor(timePereclEditor_ID);
                    configParametr.AddEditor(timePereclEditor_ID);
                    configParametr.AddEditor(LnzEditor_ID);

                    configParametr.AddEditor(zoneEnabledEditor_ID);
                    configParametr.AddEditor(timePereclEditor_ID);
                    configParametr.AddEditor(timePereclEditor_ID);
                    configParametr.AddEditor(LnzEditor_ID);

                    configParametr.AddEditor(zoneEnabledEditor_ID);
                    configParametr.AddEditor(timePereclEditor_ID);
                    configParametr.AddEditor(timePereclEditor_ID);
                    configParametr.AddEditor(LnzEditor_ID);
                }

                configGroup23.AddParametr(configParametr);
            }
            return configGroup23;
        }

        //редакторы групп: вкл/выкл (режимы учёта - как у CControlItem; зоны DZN), режим и дата активизации (как у CActiveItem),
        //дата и время перехода зоны, предел LZN, TAVER; редакторы режима и накопления энергии группа MDENR не использует
        private void InitBuff()
        {
            // Check values with caption 4262 for 0 and 4261 for 1; this editor serves the MDENR
            // parameters and the check-box slots of the DZN schedule.
            MIntItems eCheck = new MIntItems();
            eCheck.AddItem(4262, 0);
            eCheck.AddItem(4261, 1);
            Int32 eCheck_ID = AddEditor(eCheck);
            // Activation mode choices, captions 4635 to 4637 with values 0 to 2.
            ConfigListEditor eActiv = new ConfigListEditor();
            eActiv.AddItem(4635, 0);
            eActiv.AddItem(4636, 1);
            eActiv.AddItem(4637, 2);
            Int32 eActiv_ID = AddEditor(eActiv);
            // The date editors differ only by format: dd.MM.yy for activation dates, dd.MM for the
            // zone switch date and HH:mm for zone times.
            Int32 eTime_ID = AddEditor(new DateTimeEditor("dd.MM.yy"));
            Int32 eZonaPerecl_ID = AddEditor(new DateTimeEditor("dd.MM"));
            Int32 eTimePerecl_ID = AddEditor(new DateTimeEditor("HH:mm"));
            // Limit editor from 0 to 9999.999 shown with three decimals, used by LZN and by the
            // DZN zone limits.
            Int32 eLnz_ID = AddEditor(new MDouble(0, 9999.999, "F3"));
            Int32 eTAVER_ID = AddEditor(new IntRangeEditor(1, 60));

            // The check editor id is passed for all three editor slots of the MDENR group.
            AddGroup(CreategroupMDENR(4308, groupID, eCheck_ID, eCheck_ID, eCheck_ID));
            // Group 1 gets the activation group with date editors only; every other group also
            // gets the three-way activation mode editor.
            AddGroup(groupID == 1 ? CreateGroupActivRead(eTime_ID) : CreateGroupActiv(eTime_ID, eActiv_ID));
            AddGroup(CreateGroupLZN(eCheck_ID, eLnz_ID));
            AddGroup(CreateGroupTAVER(4316, eTAVER_ID, groupID));
            AddGroup(CreateGroupDZN(eCheck_ID, eCheck_ID, eZonaPerecl_ID, eTimePerecl_ID, eLnz_ID));
        }
    }
}
