/*
 * Builds the configuration item for one relay, identified by relNumb, which most builders read.
 * The constructor runs Init and then adds, in order, the mode group chosen by relay number, the
 * hidden relay-settings group, the hidden EVM event group and the hidden date-activation group.
 * Editors are registered on the item with AddEditor and attached to parameters by the returned id.
 * Relays 0 and 1 get the three-parameter CRCOParametr group and an extra mode option. Higher
 * numbers get the two-parameter CRCO34Parametr group.
 */
using System;
using ZALTETRA.Config;

namespace v1
{
    partial class CReleItemByIndexFunc : ConfigItem
    {
        /// <summary>
        /// Relay number. It is passed as paramIndex0 to mode and settings parameters and as
        /// paramIndex3 to EVM parameters.
        /// </summary>
        int relNumb;
        public CReleItemByIndexFunc(int ID, int relNumber, int captionID)
            : base()
        {
            bool bComplete = false;
            try
            {
                // relNumb must be set before InitRele and AddEventGroup, because both read it.
                relNumb = relNumber;
                Init(ID, captionID, true);
                InitRele();
                AddEventGroup();
                CreateGroupActiv();
                bComplete = true;
            }
            finally
            {
                // If any builder throws, the half-built item is disposed and the exception
                // propagates.
                if (!bComplete)
                {
                    Dispose(true);
                }
            }
        }
        unsafe ConfigGroup CreateRCOGroupForRele34(int EditoreModeRele, int EditoreEventTM0, int AckRetKey)
        {
            ConfigParametr rcoCtr;
            ConfigParametr modeRele;
            ConfigGroup rcoGroup = new ConfigGroup(3105);
            rcoGroup.AddValue(6002);
            // The name is empty, the subgroup is 1 and paramIndex0 is relNumb. CRCO34Parametr
            // serves both parameters of this group.
            modeRele = new ConfigParametr(3120, (byte)2, 1, "", relNumb) { OnRead   = CRCO34Parametr.ReadValue,
                OnWrite  = CRCO34Parametr.WriteValue,
                OnGetToRead = CRCO34Parametr.GetToReadParam,
                OnSetReadData = CRCO34Parametr.SetReadValue};
            modeRele.AddEditor(EditoreModeRele);
            // Changes to the mode's value state are reported to RCOValuesStateUpdatedHandler34.
            modeRele.OnValuesStateUpdated += RCOValuesStateUpdatedHandler34;
            rcoCtr = new ConfigParametr(3122, (byte)2, 1, "", relNumb)
            {
                OnRead = CRCO34Parametr.ReadValue,
                OnWrite = CRCO34Parametr.WriteValue,
                OnGetToRead = CRCO34Parametr.GetToReadParam,
                OnSetReadData = CRCO34Parametr.SetReadValue
            }; rcoCtr.AddEditor(AckRetKey);
            rcoGroup.AddParametr(modeRele);
            rcoGroup.AddParametr(rcoCtr);
            // Only the mode parameter shows; the control parameter stays hidden inside the visible
            // group.
            rcoCtr.Visible = 0;
            rcoGroup.Visible = true;
            return rcoGroup;
        }
        unsafe ConfigGroup CreateRCOGroup(int EditoreModeRele, int EditoreEventTM0, int AckRetKey)
        {
            ConfigParametr RCOCtr;
            ConfigParametr RCOCMD;
            ConfigParametr modeRele;
            ConfigGroup RCOGroup = new ConfigGroup(3105);
            RCOGroup.AddValue(6002);
            // Same layout as the variant for higher relays, but with CRCOParametr handlers and
            // RCOValuesStateUpdatedHandler. It also has an extra command parameter, 3121, with the
            // event list editor.
            modeRele = new ConfigParametr(3120, (byte)2, 1, "", relNumb) { OnRead = CRCOParametr.ReadValue, OnWrite = CRCOParametr.WriteValue, OnGetToRead = CRCOParametr.GetToReadParam, OnSetReadData = CRCOParametr.SetReadValue };
            modeRele.AddEditor(EditoreModeRele);
            modeRele.OnValuesStateUpdated += RCOValuesStateUpdatedHandler;
            RCOCMD = new ConfigParametr(3121, (byte)2, 1, "", relNumb) { OnRead = CRCOParametr.ReadValue, OnWrite = CRCOParametr.WriteValue, OnGetToRead = CRCOParametr.GetToReadParam, OnSetReadData = CRCOParametr.SetReadValue }; RCOCMD.AddEditor(EditoreEventTM0);
            RCOCtr = new ConfigParametr(3122, (byte)2, 1, "", relNumb) { OnRead = CRCOParametr.ReadValue, OnWrite = CRCOParametr.WriteValue, OnGetToRead = CRCOParametr.GetToReadParam, OnSetReadData = CRCOParametr.SetReadValue }; RCOCtr.AddEditor(AckRetKey);
            RCOGroup.AddParametr(modeRele);
            RCOGroup.AddParametr(RCOCMD);
            RCOGroup.AddParametr(RCOCtr);
            // Command and control parameters are hidden, leaving only the mode visible.
            RCOCMD.Visible = 0;
            RCOCtr.Visible = 0;
            RCOGroup.Visible = true;
            return RCOGroup;
        }
        unsafe ConfigGroup CreateRCTGroup(int eSelectStateID, int eNormCloseID)
        {
            ConfigParametr rct;
            ConfigGroup RCTGroup = new ConfigGroup(3200);
            RCTGroup.AddValue(6002);
            // This takes editor id 3 as a literal, not an id returned by AddEditor. The group is
            // hidden.
            rct = new ConfigParametr(3202, (byte)2, 1, "", relNumb) { OnRead = CRCT_1Parametr.ReadValue, OnWrite = CRCT_1Parametr.WriteValue, OnGetToRead = CRCT_1Parametr.GetToReadParam, OnSetReadData = CRCT_1Parametr.SetReadValue }; rct.AddEditor(3);
            RCTGroup.AddParametr(rct);
            RCTGroup.Visible = false;
            return RCTGroup;
        }
        unsafe ConfigGroup CreateTimeGroup(string paramName, int ID_Capt, int eID)
        {
            ConfigParametr time;
            ConfigGroup timeGroup = new ConfigGroup(ID_Capt);
            timeGroup.AddValue(6002);
            // id runs from 3101 to 3104 while i2 counts 4 down to 1. This makes four parameters
            // with paramIndex0 1 to 4 (id - 3100), all sharing editor eID.
            for (int id = 3101, i2 = 4; i2 > 0; --i2, id++)
            {
                time = new ConfigParametr(id, (byte)2, -1, paramName, id - 3100)
                {
                    OnRead = CHexParametrWithIndex.ReadValue,
                    OnWrite = CHexParametrWithIndex.WriteValue,
                    OnGetToRead = CHexParametrWithIndex.GetToReadParam,
                    OnSetReadData = CHexParametrWithIndex.SetReadValue
                };
                time.AddEditor(eID);
                timeGroup.AddParametr(time);
            }
            return timeGroup;
        }
        unsafe void CreateGroupActiv()
        {
            ConfigParametr dataActivParam;
            ConfigGroup dataActivGroup;
            ConfigListEditor dataActivItems = new ConfigListEditor();
            // List values 0, 1 and 2 use captions 4635 to 4637.
            dataActivItems.AddItem(4635, 0); dataActivItems.AddItem(4636, 1); dataActivItems.AddItem(4637, 2);
            // The date editor formats with the "dd.MM.yy" pattern.
            int editID = AddEditor(dataActivItems); DateTimeEditor dateTimeEditor; int dateTimeEditorID = AddEditor(dateTimeEditor = new DateTimeEditor("dd.MM.yy"));
            dataActivGroup = new ConfigGroup(5509); dataActivGroup.AddValue(4634); dataActivGroup.AddValue(451);
            // DATCF uses ParamType 1 and subgroup 2, unlike the type-2 parameters elsewhere in
            // this class.
            dataActivParam = new ConfigParametr(4633, (byte)1, 2, "DATCF", 1)
            {
                OnRead = CDataActivParameter.ReadValueConf,
                OnWrite = CDataActivParameter.WriteValueCnfg,
                OnGetToRead = CDataActivParameter.GetToReadParam,
                OnSetReadData = CDataActivParameter.SetReadValue
            };
            // The list editor is attached first and the date editor second.
            dataActivParam.AddEditor(editID); dataActivParam.AddEditor(dateTimeEditorID);
            // Within this class only DATCF has IsDLMS set.
            dataActivParam.IsDLMS = true;
            dataActivGroup.AddParametr(dataActivParam);
            dataActivGroup.Visible = false;
            AddGroup(dataActivGroup);
        }
        unsafe void AddEventGroup()
        {
            ConfigParametr evmparam;
            ConfigParametr param;
            int i;
            ConfigGroup EVMGroup;
            ConfigListEditor paramnump;
            int paramID;
            paramnump = new ConfigListEditor();
            paramnump.AddItem(5508, 0); paramnump.AddItem(5507, 1);
            paramID = AddEditor(paramnump);
            EVMGroup = new ConfigGroup(5506); EVMGroup.AddValue(5504); EVMGroup.AddValue(5505);
            // i runs 0 to 28 and 28 is skipped, so 28 parameters are built. They are EVM01 to
            // EVM28, with ids 5601 to 5628 and paramIndex2 0 to 27. For example, i 4 gives id 5605
            // and name "EVM05".
            for (i = 0; i < 29; i++)
            {
                if (i != 28)
                {
                    // Only read and write handlers are set; EVM parameters get no OnGetToRead or
                    // OnSetReadData.
                    param = new ConfigParametr(i + 5601, (byte)2, -1, string.Format("EVM{0:D2}", i + 5601 - 5600), -1) { OnRead = EVMzz_RELE_Parametr.ReadValue, OnWrite = EVMzz_RELE_Parametr.WriteValue, paramIndex2 = i, paramIndex3 = relNumb };
                    param.AddEditor(paramID);
                    param.AddEditor(paramID);
                    EVMGroup.AddParametr(param);
                }
            }
            // EVM32 is added on its own with id 5632 and paramIndex2 31, so EVM29 to EVM31 do not
            // exist.
            evmparam = new ConfigParametr(5632, (byte)2, -1, string.Format("EVM{0:D2}", 32), -1) { OnRead = EVMzz_RELE_Parametr.ReadValue, OnWrite = EVMzz_RELE_Parametr.WriteValue }; evmparam.AddEditor(paramID);
            evmparam.AddEditor(paramID);
            evmparam.paramIndex2 = 31;
            evmparam.paramIndex3 = relNumb;
            EVMGroup.AddParametr(evmparam);
            EVMGroup.Visible = false;
            AddGroup(EVMGroup);
        }
        unsafe void InitRele()
        {
            ConfigGroup ReleGroup;
            ConfigParametr rTD;
            ConfigParametr rTC;
            ConfigParametr rtp0;
            ConfigParametr typeActions;
            int i, j;

            ConfigListEditor OEP = new ConfigListEditor();
            OEP.AddItem(3150, 0);

            // Caption 3151 with value 1 exists only for relays 0 and 1. Higher relays therefore
            // have three mode choices: 0, 2 and 3.
            if (relNumb < 2)
                OEP.AddItem(3151, 1);
            OEP.AddItem(3152, 2);
            OEP.AddItem(3153, 3);

            int EditoreModeRele = AddEditor(OEP);
            ConfigListEditor PertEditor = new ConfigListEditor();
            // Eight list items, captions 3170 to 3177, hold values 0 to 7.
            for (i = 0; i < 8; ++i)
            {
                PertEditor.AddItem(i + 3170, i);
            }
            int EditoreEventTM0 = AddEditor(PertEditor);

            ConfigListEditor CDEditor = new ConfigListEditor();
            // Three list items, captions 3203 to 3205, hold values 0 to 2.
            for (j = 0; j < 3; ++j)
            {
                CDEditor.AddItem(j + 3203, j);
            }

            AddEditor(CDEditor);

            ConfigListEditor pTypeActions = new ConfigListEditor();

            // Relay 3 lacks value 0, so its action type can only be 1.
            if (relNumb != 3)
                pTypeActions.AddItem(3206, 0);

            pTypeActions.AddItem(3207, 1);
            int typeActionsId = AddEditor(pTypeActions);

            ConfigCheckEditor RCOEditor = new ConfigCheckEditor();
            // Two check items, 3141 and 3142, serve the control parameter of the mode group.
            RCOEditor.AddItem(3141, 1); RCOEditor.AddItem(3142, 1);
            int AckRetKey = AddEditor(RCOEditor);

            // This 0–15 range is shared by both CRTPParametr parameters.
            IntRangeEditor i2Item = new IntRangeEditor(0, 15);
            int itemid2 = AddEditor(i2Item);

            IntRangeEditor iItem1 = new IntRangeEditor(0, 255);
            int itemid = AddEditor(iItem1);

            // RTD gets its own 0–255 editor, separate from RTC's one with the same range.
            IntRangeEditor iRTD = new IntRangeEditor(0, 255);
            int rtdID = AddEditor(iRTD);

            // Relays 0 and 1 get the group with the command parameter, and other relays get the
            // two-parameter variant.
            if (relNumb < 2)
            {
                AddGroup(CreateRCOGroup(EditoreModeRele, EditoreEventTM0, AckRetKey));
            }
            else
            {
                AddGroup(CreateRCOGroupForRele34(EditoreModeRele, EditoreEventTM0, AckRetKey));
            }

            ReleGroup = new ConfigGroup(3106); ReleGroup.AddValue(6002);

            // Caption 3202 uses the action-type editor, which offers only value 1 for relay 3.
            rTD = new ConfigParametr(3202, (byte)2, 1, "", relNumb) { OnRead = CRCT_1Parametr.ReadValue, OnWrite = CRCT_1Parametr.WriteValue, OnGetToRead = CRCT_1Parametr.GetToReadParam, OnSetReadData = CRCT_1Parametr.SetReadValue }; rTD.AddEditor(typeActionsId);
            
            ReleGroup.AddParametr(rTD);
            typeActions = new ConfigParametr(3221, (byte)2, 3, "", relNumb) { OnRead = CRTPParametr.ReadValue, OnWrite = CRTPParametr.WriteValue, OnGetToRead = CRTPParametr.GetToReadParam, OnSetReadData = CRTPParametr.SetReadValue }; typeActions.AddEditor(itemid2);
            ReleGroup.AddParametr(typeActions);
            rtp0 = new ConfigParametr(3224, (byte)2, 3, "", relNumb) { OnRead = CRTPParametr.ReadValue, OnWrite = CRTPParametr.WriteValue, OnGetToRead = CRTPParametr.GetToReadParam, OnSetReadData = CRTPParametr.SetReadValue }; rtp0.AddEditor(itemid2);
            ReleGroup.AddParametr(rtp0);
            // RTC and RTD use index relNumb + 1, so relay 0 maps to index 1.
            rTC = new ConfigParametr(3222, (byte)2, -1, "RTC", relNumb + 1) { OnRead = CHexParametrWithIndex.ReadValue, OnWrite = CHexParametrWithIndex.WriteValue, OnGetToRead = CHexParametrWithIndex.GetToReadParam, OnSetReadData = CHexParametrWithIndex.SetReadValue }; rTC.AddEditor(itemid);
            ReleGroup.AddParametr(rTC);
            // rTD is reused for a new parameter; the first one is already in the group.
            rTD = new ConfigParametr(3223, (byte)2, -1, "RTD", relNumb + 1) { OnRead = CHexParametrWithIndex.ReadValue, OnWrite = CHexParametrWithIndex.WriteValue, OnGetToRead = CHexParametrWithIndex.GetToReadParam, OnSetReadData = CHexParametrWithIndex.SetReadValue }; rTD.AddEditor(rtdID);
            ReleGroup.AddParametr(rTD);
            ReleGroup.Visible = false;
            AddGroup(ReleGroup);

            CheckEditor timeCheck = new CheckEditor();

            // A plain CheckEditor is registered last, after all groups are built.
            AddEditor(timeCheck);
        }
    }
}
