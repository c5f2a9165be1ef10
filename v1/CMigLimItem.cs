/*
 * Builds a configuration item with one group, caption 892 and value 6005, holding two parameters.
 * LIMMP is a decimal from 0 to 65535 shown with three decimals, and TIMMP is a hex byte from 0x00
 * to 0xFF. Init and InitBuff run inside the try so that a failure in either disposes the partly
 * built item.
 */
namespace v1
{
	using ce308;
	using ce308.MeteringDevice.Config;
	using System.Windows.Forms;
	using static ce308.Prot;

	unsafe class CMigLimItem : ZALTETRA.Config.ConfigItem
	{
		public CMigLimItem(int idItem)
		{
			bool isInited = false;
			try
			{
				Init(idItem, 892, true);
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
		public void InitBuff()
		{
			ZALTETRA.Config.ConfigParametr TIMMP, LIMMP;

			int eTIMMP_ID;
			int eLIMMP_ID;
			ZALTETRA.Config.MDouble eLIMMP = new ZALTETRA.Config.MDouble(0, 65535, "F3");
			// Editor IDs are kept in locals and passed to each parameter through AddEditor, so an
			// editor must be registered before the parameter that uses it.
			eLIMMP_ID = this.AddEditor(eLIMMP);

			ZALTETRA.Config.ConfigGroup Group = new ZALTETRA.Config.ConfigGroup(892);
			Group.AddValue(6005);
			this.AddGroup(Group);

			ZALTETRA.Config.MHex eTIMMP = new ZALTETRA.Config.MHex(0x00, 0xFF);
			eTIMMP_ID = this.AddEditor(eTIMMP);

			// Both parameters use access byte 2 and index -1, and LIMMP is added to the group
			// before TIMMP.
			LIMMP = new ZALTETRA.Config.ConfigParametr(4255,
				(byte)2, -1, "LIMMP", -1);
			LIMMP.OnRead += new ZALTETRA.Config.ConfigParametr.ExecuteValueHandler(CDoubleParametr.ReadValue);
			LIMMP.OnWrite += new ZALTETRA.Config.ConfigParametr.ExecuteValueHandler(CDoubleParametr.WriteValue);
			LIMMP.OnGetToRead += new ZALTETRA.Config.ConfigParametr.GetToReadValueHandler(CDoubleParametr.GetToReadParam);
			LIMMP.OnSetReadData += new ZALTETRA.Config.ConfigParametr.ExecuteValueHandler(CDoubleParametr.SetReadValue);
			LIMMP.AddEditor(eLIMMP_ID);
			Group.AddParametr(LIMMP);
			TIMMP = new ZALTETRA.Config.ConfigParametr(4251,
				(byte)2, -1, "TIMMP", -1);
			TIMMP.OnRead += new ZALTETRA.Config.ConfigParametr.ExecuteValueHandler(CHexParametr.ReadValue);
			TIMMP.OnWrite += new ZALTETRA.Config.ConfigParametr.ExecuteValueHandler(CHexParametr.WriteValue);
			TIMMP.OnGetToRead += new ZALTETRA.Config.ConfigParametr.GetToReadValueHandler(CHexParametr.GetToReadParam);
			TIMMP.OnSetReadData += new ZALTETRA.Config.ConfigParametr.ExecuteValueHandler(CHexParametr.SetReadValue);
			TIMMP.AddEditor(eTIMMP_ID);
			Group.AddParametr(TIMMP);
		}

	}
}
