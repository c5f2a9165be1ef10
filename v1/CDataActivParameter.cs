/*
 * Builds the configuration tree for one relay, chosen by relNumb, and supplies the handlers that
 * read and write its activation date. The constructor registers editors and keeps the indices
 * AddEditor returns. It then adds groups of ConfigParametr objects, wiring each to the static
 * read, write, get-to-read and set-read handlers of a parameter class.
 * RCOValuesStateUpdatedHandler shows or hides the parameter after the relay mode, depending on the
 * mode value read. CDataActivParameter converts between a mode/date value pair and the "dd.MM.yy"
 * text, where "00.00.00" means no date.
 */
using System;
using System.Collections.Generic;
using ZALTETRA.Config;

namespace v1
{
    internal unsafe partial class CReleItemByIndex : ConfigItem
    {
        /// <summary>
        /// The relay number becomes the last constructor argument of most parameters. It also
        /// decides which mode and check items exist and which RCO group variant is built.
        /// </summary>
        private int relNumb;
        /// <summary>
        /// Groups are added in the order of these calls: the RCO group and group 3106 from
        /// InitRele, then the activation group 5509, then the event group 5506.
        /// </summary>
        public CReleItemByIndex(int ID,int relNumber,int captionID)
        {
            relNumb = relNumber;
            Init(ID, captionID,true);
            InitRele();
            CreateGroupActiv();
            this.AddEventGroup();
            
        }



        /// <summary>
        /// Used for relNumb 2 and above. It builds only the mode parameter 3120 and the hidden
        /// 3122, both handled by CRCO34Parametr, with no 3121 parameter.
        /// </summary>
        ConfigGroup CreateRCOGroupForRele34(int EditoreModeRele, int EditoreEventTM0, int AckRetKey)
        {
            ConfigParametr pParam;
            ConfigGroup pGroup = new ConfigGroup(3105);
            pGroup.AddValue(6002);

            pParam = new ConfigParametr(3120, (byte)ZALTETRA.Config.ConstDataParametr.HexParam, 1, "", relNumb);
            pParam.OnRead += CRCO34Parametr.ReadValue;
            pParam.OnWrite += CRCO34Parametr.WriteValue;
            pParam.OnGetToRead += CRCO34Parametr.GetToReadParam;
            pParam.OnSetReadData += CRCO34Parametr.SetReadValue;
            pParam.AddEditor(EditoreModeRele);
            pParam.OnValuesStateUpdated += RCOValuesStateUpdatedHandler34;

            ConfigParametr pParam2 = new ConfigParametr(3122, (byte)ZALTETRA.Config.ConstDataParametr.HexParam, 1, "", relNumb);
            pParam2.OnRead += CRCO34Parametr.ReadValue;
            pParam2.OnWrite += CRCO34Parametr.WriteValue;
            pParam2.OnGetToRead += CRCO34Parametr.GetToReadParam;
            pParam2.OnSetReadData += CRCO34Parametr.SetReadValue;
            pParam2.AddEditor(AckRetKey);

            pGroup.AddParametr(pParam);
            pGroup.AddParametr(pParam2);
            // Parameter Visible is a byte and group Visible is a bool. 3122 starts hidden until
            // the state handler on 3120 sets it from the mode value.
            pParam2.Visible = 0;
            pGroup.Visible = true;

            return pGroup;
        }

        /// <summary>
        /// Used for relNumb 0 and 1. It builds three parameters handled by CRCOParametr: mode 3120,
        /// 3121 with the EditoreEventTM0 editor, and 3122 with the AckRetKey editor.
        /// </summary>
        ConfigGroup CreateRCOGroup(int EditoreModeRele, int EditoreEventTM0, int AckRetKey)
        {
            ConfigParametr pParam;
            ConfigParametr pParam2;
            ConfigGroup pGroup = new ConfigGroup(3105);
            pGroup.AddValue(6002);

            pParam = new ConfigParametr(3120, (byte)ZALTETRA.Config.ConstDataParametr.HexParam, 1, "", relNumb);
            pParam.OnRead +=CRCOParametr.ReadValue;
            pParam.OnWrite += CRCOParametr.WriteValue;
            pParam.OnGetToRead += CRCOParametr.GetToReadParam;
            pParam.OnSetReadData += CRCOParametr.SetReadValue;
            pParam.AddEditor(EditoreModeRele);
            pParam.OnValuesStateUpdated += RCOValuesStateUpdatedHandler;


            pParam2 = new ConfigParametr(3121, (byte)ZALTETRA.Config.ConstDataParametr.HexParam, 1, "", relNumb);
            pParam2.OnRead += CRCOParametr.ReadValue;
            pParam2.OnWrite += CRCOParametr.WriteValue;
            pParam2.OnGetToRead += CRCOParametr.GetToReadParam;
            pParam2.OnSetReadData += CRCOParametr.SetReadValue;
            pParam2.AddEditor(EditoreEventTM0);


            ConfigParametr pParam3 = new ConfigParametr(3122, (byte)ZALTETRA.Config.ConstDataParametr.HexParam, 1, "", relNumb);
            pParam3.OnRead += CRCOParametr.ReadValue;
            pParam3.OnWrite += CRCOParametr.WriteValue;
            pParam3.OnGetToRead += CRCOParametr.GetToReadParam;
            pParam3.OnSetReadData += CRCOParametr.SetReadValue;
            pParam3.AddEditor(AckRetKey);

            pGroup.AddParametr(pParam);
            pGroup.AddParametr(pParam2);
            pGroup.AddParametr(pParam3);
            // Both follow-up parameters start hidden. The handler on 3120 changes only the one it
            // reaches through ParameterID + 1.
            pParam2.Visible = 0;
            pParam3.Visible = 0;
            pGroup.Visible = true;

            return pGroup;
        }

        ConfigGroup CreateRCTGroup(int eSelectStateID, int eNormCloseID)
        {
            ConfigParametr param;
            ConfigGroup group = new ConfigGroup(3200);
            group.AddValue(6002);

            param = new ConfigParametr(3202, (byte)ZALTETRA.Config.ConstDataParametr.HexParam, 1, "", relNumb);
            param.OnRead += CRCT_1Parametr.ReadValue;
            param.OnWrite += CRCT_1Parametr.WriteValue;
            param.OnGetToRead += CRCT_1Parametr.GetToReadParam;
            param.OnSetReadData += CRCT_1Parametr.SetReadValue;
            // The editor index is the literal 3 rather than one of the method's arguments, so it
            // depends on what this item registered under index 3.
            param.AddEditor(3);
            group.AddParametr(param);
            group.Visible = false;

            return group;
        }

        /// <summary>
        /// Builds four parameters with IDs 3101 to 3104. Each shares paramName, and its index is
        /// myID - 3100.
        /// </summary>
        ConfigGroup CreateTimeGroup(string paramName,int ID_Capt,int eID)
        {
            ConfigParametr param;
            ConfigGroup group = new ConfigGroup(ID_Capt);
            group.AddValue(6002);
            int myID = 3101;
            uint i ;
			// i only counts the four passes while myID advances. For example, the first pass gives
			// ID 3101 with index 1 and the last gives ID 3104 with index 4.
			for (i = 4; i > 0; myID++, i--)
			{
				
                param = new ConfigParametr(myID, (byte)ZALTETRA.Config.ConstDataParametr.HexParam, -1, paramName, myID - 3100);
				param.OnRead += CHexParametrWithIndex.ReadValue;
                param.OnWrite += CHexParametrWithIndex.WriteValue;
                param.OnGetToRead += CHexParametrWithIndex.GetToReadParam;
                param.OnSetReadData += CHexParametrWithIndex.SetReadValue;
                param.AddEditor(eID);
				group.AddParametr(param);
			}
            return group;
        }


        /// <summary>
        /// Registers a three-item mode list and a "dd.MM.yy" date editor, then builds the single
        /// DATCF parameter 4633. Its two editors line up with the value slots CDataActivParameter
        /// uses: slot 0 is the mode and slot 1 is the date.
        /// </summary>
        void CreateGroupActiv()
        {
           
            ConfigParametr paramActiv; 

            ConfigGroup groupActiv2 = new ConfigGroup(5509);
            groupActiv2.AddValue(4634);
            groupActiv2.AddValue(451);

            Editors eModeActiv = new Editors();
            // The list offers mode 2, but SetValues only ever stores 0 or 1. WriteValueCnfg treats
            // any non-zero mode as "write the date".
            eModeActiv.AddItem(4635, 0);
            eModeActiv.AddItem(4636, 1);
            eModeActiv.AddItem(4637, 2);
			int textEditorActiv = this.AddEditor(eModeActiv);
            
            DateTimeEditor dataeditor = new DateTimeEditor("dd.MM.yy");
            
            int dataEdit= AddEditor(dataeditor);

            paramActiv = new ConfigParametr(4633, (byte)ZALTETRA.Config.ConstDataParametr.ConvertParam, 2, "DATCF", 1);
            // The Conf/Cnfg variants are wired directly. ReadValue and WriteValue in
            // CDataActivParameter only forward to them.
            paramActiv.OnRead += CDataActivParameter.ReadValueConf;
            paramActiv.OnWrite += CDataActivParameter.WriteValueCnfg;
            paramActiv.OnGetToRead += CDataActivParameter.GetToReadParam;
            paramActiv.OnSetReadData += CDataActivParameter.SetReadValue;
            paramActiv.AddEditor(textEditorActiv);
            paramActiv.AddEditor(dataEdit);
            paramActiv.IsDLMS = true;

            groupActiv2.AddParametr(paramActiv);
            
            groupActiv2.Visible = false;
            this.AddGroup(groupActiv2);
        }
        /// <summary>
        /// Builds the hidden event group 5506 with 25 EVM parameters: 24 from the loop and one
        /// extra for EVM32. Every slot of each parameter uses the two-item on/off list.
        /// </summary>
        private void AddEventGroup()
        {
            int i;
			ConfigParametr paramEVM;
			ConfigGroup groupGeneral;
			int textEditor;
			Editors eMode = new Editors();

			eMode.AddItem(5508, 0);
			eMode.AddItem(5507, 1);
			textEditor = this.AddEditor(eMode);


			groupGeneral = new ConfigGroup(5506);
			groupGeneral.AddValue(5504);
			groupGeneral.AddValue(5505);

			
			// Values of i from 24 to 28 are skipped, so the loop creates only i = 0..23.
			for (i = 0; i < 29; i++)
			{
				switch (i)
				{
					case 24:
                    case 25:
                    case 26:
                    case 27:
                    case 28:
						break;
					default:
                        // The ID is i + 5601 and the name uses i + 1 padded to two digits. For
                        // example, i = 0 gives ID 5601 and name "EVM01", and i = 23 gives 5624 and
                        // "EVM24".
                        paramEVM = new ConfigParametr(i + 5601, (byte)ZALTETRA.Config.ConstDataParametr.HexParam, -1, string.Format("EVM{0:D2}", i + 5601 - 5600), -1);
						paramEVM.OnRead += EVMzz_RELE_Parametr.ReadValue;
						paramEVM.OnWrite += EVMzz_RELE_Parametr.WriteValue;
						paramEVM.paramIndex2 = i;
                        paramEVM.paramIndex3 = relNumb;
						// The same editor index is added twice, so both editor slots of the
						// parameter use the on/off list.
						paramEVM.AddEditor(textEditor);
						paramEVM.AddEditor(textEditor);
						groupGeneral.AddParametr(paramEVM);
						break;
				}
			}
			paramEVM = new ConfigParametr(5632, (byte)ZALTETRA.Config.ConstDataParametr.HexParam, -1, string.Format("EVM{0:D2}", 32), -1);
			paramEVM.OnRead += EVMzz_RELE_Parametr.ReadValue;
			paramEVM.OnWrite += EVMzz_RELE_Parametr.WriteValue;
			paramEVM.AddEditor(textEditor);
			paramEVM.AddEditor(textEditor);
			// 31 follows the loop's rule paramIndex2 = ID - 5601, since 5632 - 5601 = 31.
			paramEVM.paramIndex2 = 31;
            paramEVM.paramIndex3 = relNumb;
			groupGeneral.AddParametr(paramEVM);
		
			groupGeneral.Visible = false;

			this.AddGroup(groupGeneral);

		
        }

        /// <summary>
        /// Registers every editor the relay groups refer to, then adds the RCO group variant for
        /// this relay and the hidden group 3106. The order of AddEditor calls decides the index
        /// each editor receives.
        /// </summary>
        private void InitRele()
        {
            int editorMode;
			int EditorIndex;
            int EditorMinMaxPusk;
			Editors mode;
			Editors Index;
            Editors RTT;
			Editors eCheck;
			ItemListEditor IndexSum;
            ConfigParametr tmpParam;
			ConfigGroup groupRCO;
			ConfigParametr pRelCTParam;
			ConfigParametr relKSDataParam;
            ConfigParametr relCTParam; 
            ConfigParametr RTTParam;

			mode = new Editors();
			mode.AddItem(3150, 0);
            // Only relays 0 and 1 get mode value 1. Higher relays offer modes 0, 2 and 3.
            if (relNumb<2) 
            mode.AddItem(3151, 1);
			mode.AddItem(3152, 2);
			mode.AddItem(3153, 3);
			editorMode = this.AddEditor(mode);

			Index = new Editors();
			int j;
            // Builds eight items, with caption 3170 + j and value j for j = 0..7.
            for (j = 0; j < 8;j++) 
				Index.AddItem(3170 + j, j);
            EditorIndex = this.AddEditor(Index);

            RTT = new Editors();
            for (j = 0; j < 3; j++) 
                RTT.AddItem(3203 + j, j);
            // The index returned for this editor is not kept.
            this.AddEditor(RTT);

			eCheck = new Editors();

            // Relay 3 gets only the item with value 1. Every other relay offers both 0 and 1.
            if (relNumb != 3)
                eCheck.AddItem(3206, 0);
			eCheck.AddItem(3207, 1);

			int eSelectStateID = this.AddEditor(eCheck);

			// Both items carry value 1. Per SetEditorDesc in ItemListEditor, the lower bound
			// reported for this editor is 0.
			IndexSum = new ItemListEditor();
			IndexSum.AddItem(3141, 1);
			IndexSum.AddItem(3142, 1);
            EditorMinMaxPusk = this.AddEditor(IndexSum);

			// One 0..15 range editor is shared by parameters 3221 and 3224.
			Range range = new Range(0, 15);
			int EditorRel_i_kS = this.AddEditor(range);

			// RTC and RTD each get their own 0..255 range editor, even though the bounds are the
			// same.
			Range range2 = new Range(0, 255);
			int eCOUNTER13H = this.AddEditor(range2);

			Range range3 = new Range(0, 255);
			int eCOUNTER14H = this.AddEditor(range3);


            
            // For example, relNumb 1 takes CreateRCOGroup with parameter 3121, and relNumb 2 takes
            // CreateRCOGroupForRele34 without it. The event editor argument is ignored in the
            // second variant.
            if (relNumb < 2)
                this.AddGroup(CreateRCOGroup(editorMode, EditorIndex, EditorMinMaxPusk));
            else
                this.AddGroup(CreateRCOGroupForRele34(editorMode, EditorIndex, EditorMinMaxPusk));
			
			

            groupRCO = new ConfigGroup(3106);
			groupRCO.AddValue(6002);

            pRelCTParam = new ConfigParametr(3202, (byte)ZALTETRA.Config.ConstDataParametr.HexParam, 1, "", relNumb);
			pRelCTParam.OnRead += CRCT_1Parametr.ReadValue;
			pRelCTParam.OnWrite += CRCT_1Parametr.WriteValue;
			pRelCTParam.OnGetToRead += CRCT_1Parametr.GetToReadParam;
			pRelCTParam.OnSetReadData += CRCT_1Parametr.SetReadValue;
            pRelCTParam.AddEditor(eSelectStateID);
            
			groupRCO.AddParametr(pRelCTParam);

            relKSDataParam = new ConfigParametr(3221, (byte)ZALTETRA.Config.ConstDataParametr.HexParam, 3, "", relNumb);
            relKSDataParam.OnRead += CRTPParametr.ReadValue;
            relKSDataParam.OnWrite += CRTPParametr.WriteValue;
            relKSDataParam.OnGetToRead += CRTPParametr.GetToReadParam;
            relKSDataParam.OnSetReadData += CRTPParametr.SetReadValue;
            relKSDataParam.AddEditor(EditorRel_i_kS);
			groupRCO.AddParametr(relKSDataParam);


            tmpParam = new ConfigParametr(3224, (byte)ZALTETRA.Config.ConstDataParametr.HexParam, 3, "", relNumb);
            tmpParam.OnRead += CRTPParametr.ReadValue;
            tmpParam.OnWrite += CRTPParametr.WriteValue;
            tmpParam.OnGetToRead += CRTPParametr.GetToReadParam;
            tmpParam.OnSetReadData += CRTPParametr.SetReadValue;
            tmpParam.AddEditor(EditorRel_i_kS);
            groupRCO.AddParametr(tmpParam);

         
            // RTC and RTD are indexed by relNumb + 1, so relay 0 reads RTC and RTD with index 1.
            RTTParam = new ConfigParametr(3222, (byte)ZALTETRA.Config.ConstDataParametr.HexParam, -1, "RTC", relNumb + 1);
            RTTParam.OnRead += CHexParametrWithIndex.ReadValue;
            RTTParam.OnWrite += CHexParametrWithIndex.WriteValue;
            RTTParam.OnGetToRead += CHexParametrWithIndex.GetToReadParam;
            RTTParam.OnSetReadData += CHexParametrWithIndex.SetReadValue;
            RTTParam.AddEditor(eCOUNTER13H);
            groupRCO.AddParametr(RTTParam);

            relCTParam = new ConfigParametr(3223, (byte)ZALTETRA.Config.ConstDataParametr.HexParam, -1, "RTD", relNumb + 1);
            relCTParam.OnRead += CHexParametrWithIndex.ReadValue;
            relCTParam.OnWrite += CHexParametrWithIndex.WriteValue;
            relCTParam.OnGetToRead += CHexParametrWithIndex.GetToReadParam;
            relCTParam.OnSetReadData += CHexParametrWithIndex.SetReadValue;
            relCTParam.AddEditor(eCOUNTER14H);
			groupRCO.AddParametr(relCTParam);

			groupRCO.Visible = false;

			this.AddGroup(groupRCO);

			// The check editor is registered last, and its index is not kept here.
			CheckEditor check = new CheckEditor();

			this.AddEditor(check);



		}

        

        //режим реле прочитан: параметр подтверждения (следующий в группе) виден только при ненулевом режиме
        unsafe void RCOValuesStateUpdatedHandler(object sender, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, REFRESH_VIEW* pView)
        {
            // Reads value slot 0 of the mode parameter that raised the event. Nothing changes when
            // that slot or its buffer is missing.
            VALUE* mode = ConfigSection.GetValueFomDict(cValueList, ConfigID, GroupID, ParameterID, 0);
            if (mode == null || mode->VBuffer == IntPtr.Zero)
                return;
            // The buffer is read as a long. Any non-zero mode, such as 2, makes the next parameter
            // visible (1), and mode 0 hides it (0). Refresh is then set so the view is redrawn.
            GetGroup(GroupID).GetParametr(ParameterID + 1).Visible = (byte)(*(long*)mode->VBuffer != 0 ? 1 : 0);
            pView->Refresh = true;
        }

        /// <summary>
        /// Registered on the relay-2-and-up variant and behaves exactly like
        /// RCOValuesStateUpdatedHandler.
        /// </summary>
        unsafe void RCOValuesStateUpdatedHandler34(object sender, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, REFRESH_VIEW* pView)
        {
            RCOValuesStateUpdatedHandler(sender, ConfigID, GroupID, ParameterID, cValueList, pView);
        }
	}

    //параметры активации данных реле (DATCF, RCO...): чтение/запись значения и конфигурации
    class CDataActivParameter
    {
        /// <summary>
        /// Returns the request strings that ConfigValue.ToRead builds for this parameter.
        /// ReadValueConf executes each one.
        /// </summary>
        public unsafe static List<string> GetToReadParam(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            return ConfigValue.ToRead(sender, cValueList, ConfigID, GroupID, ParameterID);
        }

        /// <summary>
        /// Forwards to ReadValueConf, so the parameter can be wired to either name.
        /// </summary>
        public unsafe static void ReadValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            ReadValueConf(sender, Session, ConfigID, GroupID, ParameterID, cValueList, pProcessCallBack);
        }

        /// <summary>
        /// Forwards to WriteValueCnfg in the same way.
        /// </summary>
        public unsafe static void WriteValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            WriteValueCnfg(sender, Session, ConfigID, GroupID, ParameterID, cValueList, pProcessCallBack);
        }

        public unsafe static void SetReadValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            // Values are applied only when slot 0 is not yet marked done. They come from the group
            // of values ConfigValue stores under paramName.
            if (!ConfigValue.IsDone(ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0)))
                SetValues(sender, ConfigValue.Group(sender.paramName), ConfigID, GroupID, ParameterID, cValueList);
        }

        public unsafe static void ReadValueConf(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            // Each request's answer goes through SetValues in turn, so a later answer overwrites
            // what an earlier one set.
            foreach (string request in GetToReadParam(sender, Session, ConfigID, GroupID, ParameterID, cValueList, pProcessCallBack))
                SetValues(sender, ConfigValue.Read(request), ConfigID, GroupID, ParameterID, cValueList);
        }

        public unsafe static void WriteValueCnfg(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            // Slot 0 holds the mode and slot 1 holds the date. Without a mode slot nothing is
            // written.
            VALUE* mode = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0);
            VALUE* date = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 1);
            if (mode == null)
                return;
            // Mode 0, or a missing date slot, writes "00.00.00". Otherwise the date is formatted
            // "dd.MM.yy" with ConfigValue.Inv, so the text does not depend on the current culture.
            string value = ConfigValue.GetLong(mode) == 0 || date == null ? "00.00.00" : ConfigValue.GetDate(date).ToString("dd.MM.yy", ConfigValue.Inv);
            // A negative paramIndex0 writes at position 0. The lambda ignores the old text and
            // replaces it with value.
            if (ConfigValue.WriteAt(sender.paramName, Math.Max(sender.paramIndex0, 0), old => value))
            {
                // Both slots are marked with state 1 only when WriteAt succeeds. On failure their
                // states stay as they were.
                mode->State = 1;
                if (date != null) date->State = 1;
            }
        }

        //DATCF(): дата активации "dd.MM.yy", значение paramIndex0 ответа; "00.00.00" - даты нет (режим 0), иначе режим 1 - по дате
        unsafe static void SetValues(ConfigParametr sender, string[] values, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList)
        {
            // Takes the answer element at paramIndex0, clamped to 0, and falls back to element 0
            // when that is null. When neither exists nothing is set.
            string s = ConfigValue.At(values, Math.Max(sender.paramIndex0, 0)) ?? ConfigValue.At(values, 0);
            if (s == null)
                return;
            DateTime dt;
            // "00.00.00" has day and month 0, so TryParseExact rejects it. That answer therefore
            // yields mode 0.
            bool isDate = DateTime.TryParseExact(s.Trim(), "dd.MM.yy", ConfigValue.Inv, System.Globalization.DateTimeStyles.None, out dt);
            ConfigValue.SetLong(ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0), isDate ? 1 : 0);
            VALUE* date = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 1);
            // Without a parsed date, the date slot only gets state 1, if the slot exists. Its
            // value is left as it was.
            if (isDate) ConfigValue.SetDate(date, dt); else if (date != null) date->State = 1;
        }
    }
}
