/*
 * Builds a configuration item with one group, caption 897 and value 6005, holding two parameters.
 * LIMLE is a decimal from 0 to 65535 with three decimals, and TIMLE is a hex value limited to 0x00
 * through 0x2D (45). If Init or InitBuff throws, the finally block disposes the item.
 */
namespace v1
{
	using ce308;
	using ce308.MeteringDevice.Config;
	using System.Windows.Forms;
	using static ce308.Prot;

	unsafe class CMinLimItem : ZALTETRA.Config.ConfigItem
	{
		public CMinLimItem(int idItem)
		{
			bool isInited = false;
			try
			{
				Init(idItem, 897, true);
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
			ZALTETRA.Config.ConfigParametr TIMLE, LIMLE;

			int eTIMLE_ID;
			int eLIMLE_ID;
			ZALTETRA.Config.MHex eTIMLE = new ZALTETRA.Config.MHex(0, 0x2D);
			// The TIMLE editor is registered before the LIMLE editor, but the parameters are added
			// LIMLE first. This works because each parameter is tied to its editor through the ID
			// it is given, not by the order of registration.
			eTIMLE_ID = this.AddEditor(eTIMLE);
			ZALTETRA.Config.MDouble eLIMLE = new ZALTETRA.Config.MDouble(0, 65535, "F3");
			eLIMLE_ID = this.AddEditor(eLIMLE);

			ZALTETRA.Config.ConfigGroup Group = new ZALTETRA.Config.ConfigGroup(897);
			Group.AddValue(6005);
			this.AddGroup(Group);

			// Both parameters use access byte 2 and index -1, and both are added to the same
			// single group.
			LIMLE = new ZALTETRA.Config.ConfigParametr(4254,
				(byte)2, -1, "LIMLE", -1);
			LIMLE.OnRead += new ZALTETRA.Config.ConfigParametr.ExecuteValueHandler(CDoubleParametr.ReadValue);
			LIMLE.OnWrite += new ZALTETRA.Config.ConfigParametr.ExecuteValueHandler(CDoubleParametr.WriteValue);
			LIMLE.OnGetToRead += new ZALTETRA.Config.ConfigParametr.GetToReadValueHandler(CDoubleParametr.GetToReadParam);
			LIMLE.OnSetReadData += new ZALTETRA.Config.ConfigParametr.ExecuteValueHandler(CDoubleParametr.SetReadValue);
			LIMLE.AddEditor(eLIMLE_ID);
			Group.AddParametr(LIMLE);

			TIMLE = new ZALTETRA.Config.ConfigParametr(4250,
				(byte)2, -1, "TIMLE", -1);
			TIMLE.OnRead += new ZALTETRA.Config.ConfigParametr.ExecuteValueHandler(CHexParametr.ReadValue);
			TIMLE.OnWrite += new ZALTETRA.Config.ConfigParametr.ExecuteValueHandler(CHexParametr.WriteValue);
			TIMLE.OnGetToRead += new ZALTETRA.Config.ConfigParametr.GetToReadValueHandler(CHexParametr.GetToReadParam);
			TIMLE.OnSetReadData += new ZALTETRA.Config.ConfigParametr.ExecuteValueHandler(CHexParametr.SetReadValue);
			TIMLE.AddEditor(eTIMLE_ID);
			Group.AddParametr(TIMLE);
		}

	}
}
