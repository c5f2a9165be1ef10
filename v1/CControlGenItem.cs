/*
 * Builds a configuration item with two seven-parameter groups that share three choice editors. The
 * editors are registered first because their IDs are passed into CreategroupMDENR. If any step
 * throws, the finally block disposes the partly built item before the exception propagates.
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


	unsafe class CControlGenItem : ConfigItem
	{
		public CControlGenItem(int idItem)
		{
			bool isInited = false;
			try
			{
				{
					Init(idItem, 4308, true);
					int eDateTimeType_ID, eCurWinter_ID, eValueCalcClock_ID;
					MIntItems eDateTimeType = new MIntItems();
					eDateTimeType.AddItem(4262, 0);
					eDateTimeType.AddItem(4261, 1);
					eDateTimeType_ID = this.AddEditor(eDateTimeType);

					MIntItems eCurWinter = new MIntItems();
					eCurWinter.AddItem(4560, 0);
					eCurWinter.AddItem(4561, 1);
					eCurWinter_ID = this.AddEditor(eCurWinter);

					MIntItems eValueCalcClock = new MIntItems();
					// Builds eleven entries, with captions 3052 to 3062 and values 0 to 10.
					for (int i = 0; i < 11; i++)
					{
						eValueCalcClock.AddItem(3052 + i, i);
					}
					eValueCalcClock_ID = this.AddEditor(eValueCalcClock);

					// Group 4365 is built with flag 1 and group 4366 with flag 0. The three editor
					// IDs go, in order, to eCheck_ID, eModeEnergy_ID and eHeapEnergy_ID.
					AddGroup(CreategroupMDENR(4365, 1, eDateTimeType_ID, eCurWinter_ID, eValueCalcClock_ID));
					AddGroup(CreategroupMDENR(4366, 0, eDateTimeType_ID, eCurWinter_ID, eValueCalcClock_ID));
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

		private ConfigGroup CreategroupMDENR(int groupCaptionID,
			int group_activPassiv,
			int eCheck_ID, int eModeEnergy_ID, int eHeapEnergy_ID)
		{
			ConfigParametr param;
			int index;
			ConfigGroup groupMDENR = new ConfigGroup(groupCaptionID);
			groupMDENR.AddValue(6002);
			groupMDENR.isOneBefore = true;
			// Flag 0 gives paramIndex 0 and access byte 2; any other flag gives paramIndex 1 and
			// access byte 0.
			int paramIndex = group_activPassiv == 0 ? 0 : 1;
			byte PW = (byte)(group_activPassiv == 0 ? 2 : 0);
			for (index = 0; index < 7; index++)
			{
				param = new ConfigParametr(4530 + index,
					PW, 0, "", paramIndex, 0, 0, true);
				// All seven parameters share the same CMDENR_Parametr handlers, including the
				// before-execute hook.
				param.OnBeforeExecute += new ConfigParametr.ExecuteValueHandler(CMDENR_Parametr.BeforWriteValue);
				param.OnRead += new ConfigParametr.ExecuteValueHandler(CMDENR_Parametr.ReadValue);
				param.OnWrite += new ConfigParametr.ExecuteValueHandler(CMDENR_Parametr.WriteValue);
				param.OnGetToRead += new ConfigParametr.GetToReadValueHandler(CMDENR_Parametr.GetToReadParam);
				param.OnSetReadData += new ConfigParametr.ExecuteValueHandler(CMDENR_Parametr.SetReadValueInOneItem);
				// Parameters 4530 to 4534 get the first editor, 4535 the second and 4536 the
				// third.
				switch (index)
				{
					case 5:
						param.AddEditor(eModeEnergy_ID);
						break;
					case 6:
						param.AddEditor(eHeapEnergy_ID);
						break;

					default:
						param.AddEditor(eCheck_ID);
						break;
				}

				groupMDENR.AddParametr(param);
			}
			return groupMDENR;
		}

		private void InitBuff()
		{

		}


	}
}
