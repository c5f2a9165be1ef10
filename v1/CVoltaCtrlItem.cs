/*
 * Creates the item with caption 898 through Init and InitBuff, and disposes it again if either
 * call throws.
 */
namespace v1
{
	using ce308;
	using ce308.MeteringDevice.Config;
	using System.Windows.Forms;
	using static ce308.Prot;

	unsafe partial class CVoltaCtrlItem : ZALTETRA.Config.ConfigItem
	{
		public CVoltaCtrlItem(int idItem)
		{
			bool isInited = false;
			try
			{
				Init(idItem, 898, true);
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

	}
}
