/*
 * Builds the CDTItem configuration item. The constructor initialises the base ConfigItem, then
 * InitGeneral registers list, range and double editors on the item and adds three parameter groups
 * that use them. Each AddEditor call returns a number, and the group builders pass that number to
 * ConfigParametr.AddEditor, so an editor has to be registered before the group that uses it is
 * built. CreateCORTIGroup makes one parameter with the CDoubleDeConfigParametr handlers.
 * CreateTRSUMGroup makes three parameters: two use the CDWIN_Sync_Parametr handlers and one uses
 * CHexParametr. InitGeneral calls it twice, with a different set of editors each time.
 */
namespace v1
{
	using System.Runtime.CompilerServices;
	using System.Windows.Forms;
	using ZALTETRA.Config;
	using ZALTETRA.Host;

	internal partial class CDTItem : ConfigItem
{
		public CDTItem(int idItem, int captionID)
		{
			// Stays false until Init and InitGeneral have both returned; if either throws, the
			// finally block disposes the half-built item and the exception still reaches the
			// caller.
			bool flag1 = false;
			try
			{
				this.Init(idItem, 0xe24, true);
				this.InitGeneral();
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

		private unsafe ConfigGroup CreateCORTIGroup(int eCORTI_ID)
		{
			// Group 0xe10 holds the single value 0x1772, the same value id that each TRSUM group
			// adds.
			ConfigGroup group1 = new ConfigGroup(0xe10);
			group1.AddValue(0x1772);
			// A single parameter whose read, write, get-to-read and set-read-data events all go to
			// the static CDoubleDeConfigParametr handlers; the editor number passed in is attached
			// to it.
			ConfigParametr param1 = new ConfigParametr(0xe19, 2, -1, "CORTI", 10);
			param1.OnRead += new ConfigParametr.ExecuteValueHandler(CDoubleDeConfigParametr.ReadValue);
			param1.OnWrite += new ConfigParametr.ExecuteValueHandler(CDoubleDeConfigParametr.WriteValue);
			param1.OnGetToRead += new ConfigParametr.GetToReadValueHandler(CDoubleDeConfigParametr.GetToReadParam);
			param1.OnSetReadData += new ConfigParametr.ExecuteValueHandler(CDoubleDeConfigParametr.SetReadValue);
			param1.AddEditor(eCORTI_ID);
			group1.AddParametr(param1);
			return group1;
		}

		private unsafe ConfigGroup CreateTRSUMGroup(int eSyncID, int eBtnID,
			int eLIMSYID)
		{
			ConfigParametr param1, param2, param3;
			ConfigGroup group1 = new ConfigGroup(0x170c);
			group1.AddValue(0x1772);
			// Parameters are added in this order: 0x165c with eBtnID and 0x165b with eSyncID, both
			// using the CDWIN_Sync_Parametr handlers, then 0x165e (LIMSY) with the CHexParametr
			// handlers.
			param3 = new ConfigParametr(0x165c, 2, -1, "CDWIN", -1);
			param3.OnRead += new ConfigParametr.ExecuteValueHandler(CDWIN_Sync_Parametr.ReadValue);
			param3.OnWrite += new ConfigParametr.ExecuteValueHandler(CDWIN_Sync_Parametr.WriteValue);
			param3.OnGetToRead += new ConfigParametr.GetToReadValueHandler(CDWIN_Sync_Parametr.GetToReadParam);
			param3.OnSetReadData += new ConfigParametr.ExecuteValueHandler(CDWIN_Sync_Parametr.SetReadValue);
			param3.AddEditor(eBtnID);
			group1.AddParametr(param3);
			param2 = new ConfigParametr(0x165b, 2, -1, "CDWIN", -1);
			param2.OnRead += new ConfigParametr.ExecuteValueHandler(CDWIN_Sync_Parametr.ReadValue);
			param2.OnWrite += new ConfigParametr.ExecuteValueHandler(CDWIN_Sync_Parametr.WriteValue);
			param2.OnGetToRead += new ConfigParametr.GetToReadValueHandler(CDWIN_Sync_Parametr.GetToReadParam);
			param2.OnSetReadData += new ConfigParametr.ExecuteValueHandler(CDWIN_Sync_Parametr.SetReadValue);
			param2.AddEditor(eSyncID);
			group1.AddParametr(param2);
			param1 = new ConfigParametr(0x165e, 2, -1, "LIMSY", -1);
			param1.OnRead += new ConfigParametr.ExecuteValueHandler(CHexParametr.ReadValue);
			param1.OnWrite += new ConfigParametr.ExecuteValueHandler(CHexParametr.WriteValue);
			param1.OnGetToRead += new ConfigParametr.GetToReadValueHandler(CHexParametr.GetToReadParam);
			param1.OnSetReadData += new ConfigParametr.ExecuteValueHandler(CHexParametr.SetReadValue);
			param1.AddEditor(eLIMSYID);
			group1.AddParametr(param1);
			return group1;
		}

		//группа TRSUM с четырьмя редакторами: те же CDWIN (кнопка, синхронизация) и LIMSY; значения для второго редактора (eSyncCurrID) у счётчика нет
		private unsafe ConfigGroup CreateTRSUMGroup(int eSyncID, int eSyncCurrID, int eBtnID,
			int eLIMSYID)
		{
			return this.CreateTRSUMGroup(eSyncID, eBtnID, eLIMSYID);
		}

		private void InitGeneral()
		{
			int num1, num2, num3, num4, num5;
			uint num6;
			int num7;
			ConfigListEditor pVolta, pCURRE, pSyncE, pLim, pSyncCurr, pBtnCurr;
			int num8;
			IntRangeEditor qDTW_Txt;
			int num9, num10, num11, num12, num13, num14, num15;
			// Bounds -11 and 5.5 and the format string F1 go to the editor; the number AddEditor
			// returns is what links it to the CORTI parameter.
			ConfigDoubleEditor count1 = new ConfigDoubleEditor(-11d, 5.5, "F1");
			num15 = this.AddEditor(count1);
			this.AddGroup(this.CreateCORTIGroup(num15));
			pLim = new ConfigListEditor();
			// Twelve items: the do-while counts num6 down from 12, and each pass pairs num7 with
			// num7 - 0x667, so 0x668 gets value 1 and 0x673 gets value 12.
			num7 = 0x668;
			num6 = 12u;
			do
			{
				pLim.AddItem(num7, num7 - 0x667);
				num7++;
				num6--;
			}
			while (num6 > 0u);
			num14 = this.AddEditor(pLim);
			pBtnCurr = new ConfigListEditor();
			// 32 items with values 0 to 31; the first argument is offset by 0x802, so it runs from
			// 0x802 to 0x821.
			num5 = 0;
			do
			{
				pBtnCurr.AddItem(num5 + 0x802, num5);
				num5++;
			}
			while (num5 < 0x20);
			num13 = this.AddEditor(pBtnCurr);
			pSyncCurr = new ConfigListEditor();
			// 24 items, values 0 to 23, first arguments 0x834 to 0x84b.
			num4 = 0;
			do
			{
				pSyncCurr.AddItem(num4 + 0x834, num4);
				num4++;
			}
			while (num4 < 0x18);
			num12 = this.AddEditor(pSyncCurr);
			pSyncE = new ConfigListEditor();
			// Two items: 0x674 with value 0 and 0x675 with value 1.
			num3 = 0;
			do
			{
				pSyncE.AddItem(num3 + 0x674, num3);
				num3++;
			}
			while (num3 < 2);
			num11 = this.AddEditor(pSyncE);
			// Through the four-argument overload, parameter 0x165c gets the 32-item list, 0x165b
			// the two-item list and LIMSY the 12-item list.
			this.AddGroup(this.CreateTRSUMGroup(num11, num12, num13, num14));
			// pVolta and pCURRE each hold two items, 0x1676/0x1677 and 0x1678/0x1679, with values
			// 0 and 1.
			pVolta = new ConfigListEditor();
			num2 = 0;
			do
			{
				pVolta.AddItem(num2 + 0x1676, num2);
				num2++;
			}
			while (num2 < 2);
			num10 = this.AddEditor(pVolta);
			pCURRE = new ConfigListEditor();
			num1 = 0;
			do
			{
				pCURRE.AddItem(num1 + 0x1678, num1);
				num1++;
			}
			while (num1 < 2);
			num9 = this.AddEditor(pCURRE);
			// Integer range 0 to 65535; it becomes the LIMSY editor of the second TRSUM group.
			qDTW_Txt = new IntRangeEditor(0L, 65535L);
			num8 = this.AddEditor(qDTW_Txt);
			// The second TRSUM group reuses the same three parameter ids: 0x165c is edited with
			// pCURRE, 0x165b with pVolta, and LIMSY with the range editor.
			this.AddGroup(this.CreateTRSUMGroup(num10, num9, num8));
		}

}
}
