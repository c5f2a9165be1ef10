/*
 * Builds a configuration item with two three-parameter LEN groups that share one decimal editor,
 * plus a group holding the hex PERCE parameter. InitBuff runs inside the try so that, if Init or
 * InitBuff throws, the finally block disposes the partly built item.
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

	unsafe class CEnLimItem : ConfigItem
	{
		public CEnLimItem(int idItem)
		{
			bool isInited = false;
			try
			{
				Init(idItem, 895, true);
				InitBuff();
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

		public ConfigGroup CreateGroupLEN(int CaptionId, int eLEN_ID, int groupId)
		{
			ConfigParametr paramLEN;
			ConfigGroup groupEditMG = new ConfigGroup(CaptionId);
			groupEditMG.isOneBefore = true;
			groupEditMG.isStopByGroup = true;
			groupEditMG.AddValue(6005);

			int itemID;
			int paramIndex;
			// groupId 0 gives access byte 2 and parameter index -1; any other value gives access
			// byte 0 and parameter index 1.
			byte accessLevel = groupId == 0 ? (byte)2 : (byte)0;
			paramIndex = groupId == 0 ? -1 : 1;
			for (itemID = 4450; itemID < 4450 + 3; itemID++)
			{
				// The tag name is the offset from 4449 written as two hex digits: itemID 4450
				// gives "LEN01" and 4452 gives "LEN03".
				paramLEN = new ConfigParametr(itemID, accessLevel, -1, string.Format("LEN{0:X2}", itemID - 4449), paramIndex);
				paramLEN.isTag = true;
				paramLEN.OnRead += new ConfigParametr.ExecuteValueHandler(CDoubleParametr.ReadValue);
				paramLEN.OnWrite += new ConfigParametr.ExecuteValueHandler(CDoubleParametr.WriteValue);
				paramLEN.OnGetToRead += new ConfigParametr.GetToReadValueHandler(CDoubleParametr.GetToReadParam);
				paramLEN.OnSetReadData += new ConfigParametr.ExecuteValueHandler(CDoubleParametr.SetReadValue);
				paramLEN.AddEditor(eLEN_ID);
				groupEditMG.AddParametr(paramLEN);
			}
			return groupEditMG;
		}

		public void InitBuff()
		{
			int eLEN_ID;
			MDouble eLEN = new MDouble(0, 9999.999, "F3");
			eLEN_ID = this.AddEditor(eLEN);
			// One MDouble editor, 0 to 9999.999 with three decimals, serves both groups: 4369
			// built with groupId 1 and 4382 built with groupId 0.
			this.AddGroup(CreateGroupLEN(4369, eLEN_ID, 1));
			this.AddGroup(CreateGroupLEN(4382, eLEN_ID, 0));

			ConfigGroup Group = new ConfigGroup(4253);
			Group.AddValue(6005);
			this.AddGroup(Group);

			int StopByteID;
			int code = 4253;
			// PERCE accepts any byte from 0x00 to 0xFF and uses caption 4253, the same number as
			// its group.
			MHex eStopByte = new MHex(0x00, 0xFF);
			StopByteID = this.AddEditor(eStopByte);
			ConfigParametr PERCE = new ConfigParametr(code, (byte)0x02, -1, "PERCE", -1);
			PERCE.OnRead += new ConfigParametr.ExecuteValueHandler(CHexParametr.ReadValue);
			PERCE.OnWrite += new ConfigParametr.ExecuteValueHandler(CHexParametr.WriteValue);
			PERCE.OnGetToRead += new ConfigParametr.GetToReadValueHandler(CHexParametr.GetToReadParam);
			PERCE.OnSetReadData += new ConfigParametr.ExecuteValueHandler(CHexParametr.SetReadValue);
			PERCE.AddEditor(StopByteID);
			Group.AddParametr(PERCE);
		}

	}
}
