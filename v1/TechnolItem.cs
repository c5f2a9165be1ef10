/*
 * Builds a configuration item with caption 7600. InitGeneral first registers a set of editors and
 * keeps their IDs. It then builds two groups that pick editors by those IDs: one holding the
 * single QUART parameter, and one holding six parameters handled by TechCoefParametr.
 * CreateACSESSGroup builds an access group from editor IDs supplied by its caller. If Init or
 * InitGeneral fails, the finally block disposes the partly built item.
 */
namespace v1
{
	using ZALTETRA;
	using ZALTETRA.Config;
	using ZALTETRA.Device;
	using ZALTETRA.Protocol;
	using System.Windows.Forms;
	using ZALTETRA.Protocol.CE303;
	using ce308;
	using static ce308.Prot;
	using ce308.MeteringDevice.Config;

	unsafe class TechnolItem : ConfigItem
	{
		public TechnolItem(int idItem)
		{
			bool isInited = false;
			try
			{
				Init(idItem, 7600, true);
				InitGeneral();
				isInited = true;
			}
			finally
			{
				if (!isInited)
				{
					this.Dispose(true);
				}
			}
		}

		private void InitGeneral()
		{
			{
				int eSWITCH_ID, eTM_ID, eTALCH_SWITCH_ID, eBOD_SWITCH_ID, eCOILSWITCH_ID,
					eSELECTPHASE_ID;
				{

					// Initialize ConfigEditors
					//
					int eChange_ID, eINFOMODE_ID;

					// [9] Access editors
					{
						// CheckBox editors
						CheckEditor eChange = new CheckEditor();
						eChange_ID = AddEditor(eChange);

						MIntItems eINFOMODE = new MIntItems();
						// Builds eight entries, with captions 7950 to 7957 and values 0 to 7.
						for (int i = 0; i < 8; i++)
						{
							eINFOMODE.AddItem(7950 + i, i);
						}
						eINFOMODE_ID = AddEditor(eINFOMODE);

					}

					MLCDPoints LCDPointsConfigEditor = new MLCDPoints();
					// Builds four entries, with captions 7961 to 7964, all carrying the value 1.
					for (int itemID = 7961; itemID <= 7961 + 3; itemID++)
					{
						LCDPointsConfigEditor.AddItem(itemID, 1);
					}
					eTM_ID = AddEditor(LCDPointsConfigEditor);

					MIntItems eTIME_THRESHOLD = new MIntItems();
					// Builds two entries each: captions 7959 and 7960 map to 0 and 1 here, and
					// 7965 and 7966 map to 0 and 1 in the loop below.
					for (int itemID = 7959; itemID <= 7959 + 1; itemID++)
					{
						eTIME_THRESHOLD.AddItem(itemID, itemID - 7959);
					}
					eTALCH_SWITCH_ID = AddEditor(eTIME_THRESHOLD);

					MIntItems eBOD_SWITCH = new MIntItems();
					for (int itemID = 7965; itemID <= 7965 + 1; itemID++)
					{
						eBOD_SWITCH.AddItem(itemID, itemID - 7965);
					}
					eBOD_SWITCH_ID = AddEditor(eBOD_SWITCH);

					// Creates two decimal editors with three decimals: 0 to 10000 for QUART, and 0
					// to 100000 for the six parameters of group 7627.
					MDouble eCOILSWITCH = new MDouble(0, 10000, "F3");
					eCOILSWITCH_ID = AddEditor(eCOILSWITCH);
					MDouble valueEditor = new MDouble(0, 100000, "F3");
					eSWITCH_ID = AddEditor(valueEditor);
				}

				// [10] Access group
				{
					ConfigParametr QUART;
					ConfigGroup groupEditMG = new ConfigGroup(7626);
					groupEditMG.AddValue(6002);
					// QUART uses access byte 0 and passes 1 as its third argument, where every
					// other parameter in this file passes -1.
					QUART = new ConfigParametr(7626, (byte)0, 1, "QUART", -1);
					QUART.OnRead += new ConfigParametr.ExecuteValueHandler(CDoubleParametr.ReadValue);
					QUART.OnWrite += new ConfigParametr.ExecuteValueHandler(CDoubleParametr.WriteValue);
					QUART.OnGetToRead += new ConfigParametr.GetToReadValueHandler(CDoubleParametr.GetToReadParam);
					QUART.OnSetReadData += new ConfigParametr.ExecuteValueHandler(CDoubleParametr.SetReadValue);
					QUART.AddEditor(eCOILSWITCH_ID);
					groupEditMG.AddParametr(QUART);
					this.AddGroup(groupEditMG);
				}
				// [11] Access group
				{
					ConfigGroup groupEditMG = new ConfigGroup(7627);

					groupEditMG.AddValue(1211);
					groupEditMG.AddValue(1212);
					groupEditMG.AddValue(1213);
					string[] parName = { "LGAIN", "UGAIN", "IGAIN", "LPHI_", "LOFFS", "ROFFS" };

					// Names are picked by offset from 7620, so parName must hold six entries in
					// itemID order: 7620 is LGAIN and 7625 is ROFFS.
					for (int itemID = 7620; itemID < 7620 + 6; itemID++)
					{
						ConfigParametr param = new ConfigParametr(itemID,
							(byte)0, -1, parName[itemID - 7620], -1);
						param.OnRead += new ConfigParametr.ExecuteValueHandler(TechCoefParametr.ReadValue);
						param.OnWrite += new ConfigParametr.ExecuteValueHandler(TechCoefParametr.WriteValue);
						param.OnGetToRead += new ConfigParametr.GetToReadValueHandler(TechCoefParametr.GetToReadParam);
						param.OnSetReadData += new ConfigParametr.ExecuteValueHandler(TechCoefParametr.SetReadValue);
						// There are three AddEditor calls, matching the group's three values 1211
						// to 1213, and all three use the same 0 to 100000 editor.
						param.AddEditor(eSWITCH_ID);
						param.AddEditor(eSWITCH_ID);
						param.AddEditor(eSWITCH_ID);
						groupEditMG.AddParametr(param);
					}
					this.AddGroup(groupEditMG);
				}
			}
		}
		private ConfigGroup CreateACSESSGroup(int eIDPAS_ID, int ePSW_ID,
			int eADLMS_ID, int ePSW_User_ID)
		{
			ConfigParametr PSW;
			ConfigParametr PSW_User;
			ConfigGroup groupACCESS = new ConfigGroup(4101);
			groupACCESS.AddValue(6002);
			// IDPAS reads and writes as a string, while ADLMS below uses the hex handlers. All
			// four parameters in this group use access byte 2.
			ConfigParametr IDPAS = new ConfigParametr(4102,
				(byte)2, -1, "IDPAS", -1);
			IDPAS.OnWrite += new ConfigParametr.ExecuteValueHandler(CStringParametr.WriteValue);
			IDPAS.OnRead += new ConfigParametr.ExecuteValueHandler(CStringParametr.ReadValue);
			IDPAS.OnGetToRead += new ConfigParametr.GetToReadValueHandler(CStringParametr.GetToReadParam);
			IDPAS.OnSetReadData += new ConfigParametr.ExecuteValueHandler(CStringParametr.SetReadValue);
			IDPAS.AddEditor(eIDPAS_ID);
			groupACCESS.AddParametr(IDPAS);
			ConfigParametr ADLMS = new ConfigParametr(4105,
				(byte)2, -1, "ADLMS", -1);
			ADLMS.OnRead += new ConfigParametr.ExecuteValueHandler(CHexParametr.ReadValue);
			ADLMS.OnWrite += new ConfigParametr.ExecuteValueHandler(CHexParametr.WriteValue);
			ADLMS.OnGetToRead += new ConfigParametr.GetToReadValueHandler(CHexParametr.GetToReadParam);
			ADLMS.OnSetReadData += new ConfigParametr.ExecuteValueHandler(CHexParametr.SetReadValue);
			ADLMS.AddEditor(eADLMS_ID);
			groupACCESS.AddParametr(ADLMS);

			// PSW and PSW_User share the tag PSW0 and differ only in index (1 and 2) and in their
			// editors. Both read as strings but write through CPSWParametr, and both are flagged
			// IsDLMS.
			PSW = new ConfigParametr(4103,
				(byte)2, -1, "PSW0", 1);
			PSW.AddEditor(ePSW_ID);
			PSW.OnRead += new ConfigParametr.ExecuteValueHandler(CStringParametr.ReadValue);
			PSW.OnGetToRead += new ConfigParametr.GetToReadValueHandler(CStringParametr.GetToReadParam);
			PSW.OnSetReadData += new ConfigParametr.ExecuteValueHandler(CStringParametr.SetReadValue);
			PSW.OnWrite += new ConfigParametr.ExecuteValueHandler(CPSWParametr.WriteValue);
			PSW.IsDLMS = true;
			groupACCESS.AddParametr(PSW);
			PSW_User = new ConfigParametr(4104,
				(byte)2, -1, "PSW0", 2);
			PSW_User.AddEditor(ePSW_User_ID);
			PSW_User.OnRead += new ConfigParametr.ExecuteValueHandler(CStringParametr.ReadValue);
			PSW_User.OnGetToRead += new ConfigParametr.GetToReadValueHandler(CStringParametr.GetToReadParam);
			PSW_User.OnSetReadData += new ConfigParametr.ExecuteValueHandler(CStringParametr.SetReadValue);
			PSW_User.OnWrite += new ConfigParametr.ExecuteValueHandler(CPSWParametr.WriteValue);
			PSW_User.IsDLMS = true;
			groupACCESS.AddParametr(PSW_User);
			return groupACCESS;
		}
	}
}
