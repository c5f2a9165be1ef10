/*
 * Builds a state item with a single group and a single value, whose two time parameters are filled
 * by one PURTM() read. The item's viewer is an ATT range editor spanning plus or minus 10 000 000
 * 000.
 */
namespace v0
{
	using ZALTETRA;
	using ZALTETRA.State;
	using ZALTETRA.Config;
	using ZALTETRA.Device;
	using System.Windows.Forms;

	unsafe partial class PURStateItem
	{
		public static StateItem GetPURStateItem(int idItem)
		{
			StateGroup purGroup;
			StateItem purItem = new StateItem(idItem, 5376, true);

			purGroup = new StateGroup(5369);
			purGroup.AddValue(6002);
			// These limits exceed the 32-bit range, which is why ATT keeps them as Int64.
			ATT att = new ATT(-10000000000L, 10000000000L);
			purGroup.OnGetGroupValue += new StateGroup.GetGroupValueExecute(GetFixedEventExecute);
			purItem.AddViewer(att);

			StateParametr curETime; // текущее время
			curETime = new StateParametr(5372, -1);
			// curETime is added before curEndTime, so they become the handler's parameter 0 and
			// parameter 1 respectively.
			purGroup.AddParametr(curETime);
			curETime.AddViewer(0);
			StateParametr curEndTime; // установленное время конца лимита
			curEndTime = new StateParametr(5373, -1);
			purGroup.AddParametr(curEndTime);
			curEndTime.AddViewer(0);
			purItem.AddGroup(purGroup);
			return purItem;
		}

		//чтение значений группы состояния: PURTM - текущее время и установленное время конца лимита (параметры 0 и 1)
		private static unsafe void GetFixedEventExecute(object sender, SESSION Session, System.Collections.Generic.List<System.IntPtr> values, void* pProcessCallBack, bool* IsOpenSes)
		{
			StateValue.ReadByParameter(Session, "PURTM()", values, IsOpenSes);
		}
	}
}
