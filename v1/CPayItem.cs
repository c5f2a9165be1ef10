/*
 * Builds a configuration item with four groups: two of eight CTE parameters and two of two CEN
 * parameters. Each kind of group is built once with flag 1 and once with flag 0. CTE parameters
 * use a 0 to 1 000 000 editor with three decimals, and CEN parameters use a 0 to 10 000 000 editor
 * with two decimals. Every parameter reads and writes through the indexed decimal handlers and
 * runs CMDENR_Parametr's before-write hook.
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
	using ce308.MeteringDevice.Config;

	unsafe class CPayItem: ConfigItem
	{
		public CPayItem(int idItem)
		{
			bool isInited = false;
			try
			{
				{
					Init(idItem, 896, true);
					InitBuff();
					isInited = true;
				}
			}
			finally
			{
				if (!isInited)
				{
					this.Dispose(true);
				}
			}
		}

		public void InitBuff()
		{
			int eActiveTE_ID;
			int eTECost_ID;

			MDouble eActiveTE = new MDouble(0, 1000000, "F3");
			eActiveTE_ID = this.AddEditor(eActiveTE);

			MDouble eTECost = new MDouble(0, 10000000, "F2");
			eTECost_ID = this.AddEditor(eTECost);

			// The groups are added in this order: 4383 CTE (flag 1, id -1), 4385 CEN (flag 1, id
			// -1), 4384 CTE (flag 0, id 0) and 4386 CEN (flag 0, id 1).
			AddGroup(CreateGroupCTE(1, eActiveTE_ID, -1, 4383));
			AddGroup(CreateGroupCEN(1, eTECost_ID, -1, 4385));
			AddGroup(CreateGroupCTE(0, eActiveTE_ID, 0, 4384));
			AddGroup(CreateGroupCEN(0, eTECost_ID, 1, 4386));
		}

		public ConfigGroup CreateGroupCTE(int groupID, int eCTE_ID, int id, int captionID)
		{
			ConfigParametr CTE;
			ConfigGroup groupCTE = new ConfigGroup(captionID);
			groupCTE.AddValue(6002);
			groupCTE.isOneBefore = true;
			groupCTE.isStopByGroup = true;
			int itemID, Simvol, Index;
			// groupID 0 gives access byte 2 and Index -1; any other value gives access byte 0 and
			// Index 1.
			byte accessLevel = groupID == 0 ? (byte)2 : (byte)0;
			Index = groupID == 0 ? -1 : 1;
			// The bound is inclusive, so eight parameters, 1201 to 1208, are built. Simvol runs
			// from 1 to 8; for example, 1205 gives 5.
			for (itemID = 1201; itemID <= 1201 + 7; itemID++)
			{
				Simvol = itemID - 1200;
				CTE = new ConfigParametr(itemID, accessLevel, -1, "CTE", Simvol, Index, 1000, false);
				// The id argument is stored in paramIndex3 for every parameter of the group.
				CTE.paramIndex3 = id;
				CTE.OnRead += new ZALTETRA.Config.ConfigParametr.ExecuteValueHandler(CDoubleDecConfigParametrWithIndex.ReadValue);
				CTE.OnWrite += new ZALTETRA.Config.ConfigParametr.ExecuteValueHandler(CDoubleDecConfigParametrWithIndex.WriteValue);
				CTE.OnGetToRead += new ZALTETRA.Config.ConfigParametr.GetToReadValueHandler(CDoubleDecConfigParametrWithIndex.GetToReadParam);
				CTE.OnSetReadData += new ZALTETRA.Config.ConfigParametr.ExecuteValueHandler(CDoubleDecConfigParametrWithIndex.SetReadValueGR);
				CTE.OnBeforeExecute += new ZALTETRA.Config.ConfigParametr.ExecuteValueHandler(CMDENR_Parametr.BeforWriteValue);
				CTE.AddEditor(eCTE_ID);
				groupCTE.AddParametr(CTE);
			}
			return groupCTE;
		}
		public ConfigGroup CreateGroupCEN(int groupID, int eCTE_ID, int id, int captionID)
		{
			ConfigParametr CEN;
			ConfigGroup groupCEN = new ConfigGroup(captionID);
			groupCEN.isOneBefore = true;
			groupCEN.isStopByGroup = true;
			groupCEN.AddValue(6002);
			int itemID, Simvol, Index;
			byte accessLevel = groupID == 0 ? (byte)2 : (byte)0;
			Index = groupID == 0 ? -1 : 1;
			// The bound is inclusive here too, giving two parameters, 4317 and 4318, with Simvol 1
			// and 2. The seventh constructor argument is 100 here, against 1000 for CTE.
			for (itemID = 4317; itemID <= 4317 + 1; itemID++)
			{
				Simvol = itemID - 4316;
				CEN = new ConfigParametr(itemID, accessLevel, -1, "CEN", Simvol, Index, 100, false);
				CEN.paramIndex3 = id;
				CEN.OnRead += new ZALTETRA.Config.ConfigParametr.ExecuteValueHandler(CDoubleDecConfigParametrWithIndex.ReadValue);
				CEN.OnWrite += new ZALTETRA.Config.ConfigParametr.ExecuteValueHandler(CDoubleDecConfigParametrWithIndex.WriteValue);
				CEN.OnBeforeExecute += new ZALTETRA.Config.ConfigParametr.ExecuteValueHandler(CMDENR_Parametr.BeforWriteValue);
				CEN.OnGetToRead += new ZALTETRA.Config.ConfigParametr.GetToReadValueHandler(CDoubleDecConfigParametrWithIndex.GetToReadParam);
				CEN.OnSetReadData += new ZALTETRA.Config.ConfigParametr.ExecuteValueHandler(CDoubleDecConfigParametrWithIndex.SetReadValueGR);
				CEN.AddEditor(eCTE_ID);
				groupCEN.AddParametr(CEN);
			}
			return groupCEN;
		}
	}
}
