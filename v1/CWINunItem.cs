/*
 * Builds the CWINItem configuration item. The constructor initialises the base ConfigItem and runs
 * InitItem, and it disposes the item if either step throws. AddWIN fills one group with 43 WIN
 * parameters taken from caller-supplied arrays. Each parameter is wired to the WINzz_Parametr
 * handlers and gets five editors.
 */
namespace v1
{
	using System.Runtime.CompilerServices;
	using System.Windows.Forms;
	using ZALTETRA.Config;
	using ZALTETRA.Host;

	internal partial class CWINItem : ConfigItem
{
		public CWINItem(int idItem)
		{
			bool flag1 = false;
			try
			{
				this.Init(idItem, 0x155e, true);
				this.InitItem();
				flag1 = true;
			}
			finally
			{
				if (!flag1)
				{
					base.Dispose(true);
				}
			}
		}

		/// <summary>
		/// Each of the four pointers must address at least 43 ints, because the loop reads indices
		/// 0 to 42 through them unchecked; element i of every array describes the i-th parameter.
		/// </summary>
		private unsafe void AddWIN(int* wins_ids, int* wins_id, int* wins_defaults,
			int eWinNumGr_ID, int epriznak_ID, int eShowDef_ID,
			int eShowNDef_ID, int* wins_bat_defs)
		{
			ConfigParametr param1;
			int num1;
			ConfigGroup group1 = new ConfigGroup(0x155e);
			group1.AddValue(0x15bc);
			group1.AddValue(0x15bb);
			group1.AddValue(0x15ba);
			group1.AddValue(0x15b9);
			group1.AddValue(0x15b8);
			num1 = 0;
			do
			{
				// The name is WIN followed by wins_id[i] padded to at least two digits, so 7 gives
				// WIN07 and 123 gives WIN123.
				param1 = new ConfigParametr(wins_ids[num1], 2, -1,
					string.Format("WIN{0:D2}", wins_id[num1]), -1);
				param1.paramIndex3 = wins_defaults[num1];
				param1.OnRead += new ConfigParametr.ExecuteValueHandler(WINzz_Parametr.ReadValue);
				// Unlike the CDTItem parameters, these also subscribe OnBeforeExecute.
				param1.OnBeforeExecute += new ConfigParametr.ExecuteValueHandler(WINzz_Parametr.BeforeWriteValue);
				param1.OnWrite += new ConfigParametr.ExecuteValueHandler(WINzz_Parametr.WriteValue);
				param1.OnGetToRead += new ConfigParametr.GetToReadValueHandler(WINzz_Parametr.GetToReadParam);
				param1.OnSetReadData += new ConfigParametr.ExecuteValueHandler(WINzz_Parametr.SetReadValue);
				param1.AddEditor(wins_bat_defs[num1]);
				// Editor order per parameter: the wins_bat_defs entry, then eShowDef_ID for
				// parameter 0 and epriznak_ID for all later ones, then eShowNDef_ID, epriznak_ID
				// and eWinNumGr_ID.
				int d = (num1 != 0) ? (int)epriznak_ID : (int)eShowDef_ID;
				param1.AddEditor(d);
				int t = (int)eShowNDef_ID;
				param1.AddEditor(t);
				param1.AddEditor(epriznak_ID);
				param1.AddEditor(eWinNumGr_ID);
				group1.AddParametr(param1);
				num1++;
			}
			while (num1 < 0x2b);
			// The group is added to the item only once, after all 43 parameters are in it.
			this.AddGroup(group1);
		}

}
}
