/*
 * Builds a state item that shows lists of dates read from the meter, one group per list, and fills
 * each group's values when they are requested. Each group's read handler calls the shared
 * GetDatEventExecute with a list name and a maximum count. That method opens the session if
 * needed, fetches up to count entries and writes entry i into the value with ID i. The profile
 * group first reads the profile setting to work out how many entries to fetch.
 */
namespace v0
{
	using System;
	using System.Collections.Generic;
	using ZALTETRA;
	using ZALTETRA.State;
	using ZALTETRA.Config;
	using ZALTETRA.Device;
	using System.Windows.Forms;
	using ce308;
	using static ce308.Prot;

	unsafe partial class DateStateItem
	{
		/// <summary>
		/// Groups are added in caption order 2001, 2002, 2004, 2003, 2005. Their loops add 40, 128,
		/// 10, 256 and 13 values, matching the counts their handlers pass. For the profile group,
		/// 256 is used only when its handler passes 0.
		/// </summary>
		public static StateItem GetDATEMItem(int idItem)
		{
			StateItem dateItem = new StateItem(idItem, 2000, true);
			DateViewer att = new DateViewer(0, 50);

			dateItem.AddViewer(att);
			StateGroup datemGroup;
			datemGroup = new StateGroup(2001);
			datemGroup.OnGetGroupValue += new StateGroup.GetGroupValueExecute(GetDatemEventExecute);
			StateParametr datepar, timepar;
			datepar = new StateParametr(2001, 0);	// дата события макс.мощности  int 
			timepar = new StateParametr(2011, 0);	// время события макс.мощности  int            
			// Each pass adds one value to the group and one viewer entry 0 to each parameter, so
			// every parameter has as many viewer entries as its group has values.
			for (int i = 0; i < 40; i++)
			{
				datemGroup.AddValue(i + 6100);	// Макс мощность
				timepar.AddViewer(0);
				datepar.AddViewer(0);
			}
			datemGroup.AddParametr(datepar);
			datemGroup.AddParametr(timepar);
			dateItem.AddGroup(datemGroup);

            StateGroup datedGroup;
			datedGroup = new StateGroup(2002);
			datedGroup.OnGetGroupValue += new StateGroup.GetGroupValueExecute(GetDatedEventExecute);
			StateParametr datedpar;// время события лимита мощности
			datedpar = new StateParametr(2002, -1);	// время события лимита мощности  и Hex
			for (int i = 0; i < 128; i++)
			{
				datedGroup.AddValue(i + 6100);// Время лимита
				datedpar.AddViewer(0);
			}
			datedGroup.AddParametr(datedpar);
            dateItem.AddGroup(datedGroup);

			StateGroup datycurGroup;
			datycurGroup = new StateGroup(2004);
			datycurGroup.OnGetGroupValue += new StateGroup.GetGroupValueExecute(GetDatYearEventExecute);
			StateParametr curime, curdate;// время  даты на начало текущего года
			curime = new StateParametr(2004, 1);	// время даты на начало текущего года    ent и HEX           
			curdate = new StateParametr(2012, 1);	// дата даты на начало текущего года  
            for (int i = 0; i < 10; i++)
			{
                datycurGroup.AddValue(i + 6100);
                curime.AddViewer(0);
                curdate.AddViewer(0);
			}
            datycurGroup.AddParametr(curime);
            datycurGroup.AddParametr(curdate);
            dateItem.AddGroup(datycurGroup);

            StateGroup datepGroup;
			datepGroup = new StateGroup(2003);
			datepGroup.OnGetGroupValue += new StateGroup.GetGroupValueExecute(GetDatPrfEventExecute);
			StateParametr profpar;
            profpar = new StateParametr(2003, -1);	//профиль нагрузки time обработано
			for (int i = 0; i < 256; i++)
			{
				datepGroup.AddValue(i + 6100);	// профиль мощности
				profpar.AddViewer(0);
			}
			datepGroup.AddParametr(profpar);
			dateItem.AddGroup(datepGroup);

			StateGroup datmaxGroup;
			datmaxGroup = new StateGroup(2005);
			datmaxGroup.OnGetGroupValue += new StateGroup.GetGroupValueExecute(GetDatMaxEventExecute);
			StateParametr maxpar;
			maxpar = new StateParametr(2005, -1);   //Max за месяц        
			for (int i = 0; i < 13; i++)
			{
				datmaxGroup.AddValue(i + 6100);
				maxpar.AddViewer(0);
			}
			datmaxGroup.AddParametr(maxpar);
			dateItem.AddGroup(datmaxGroup);
			return dateItem;
		}

		internal static void GetDatedEventExecute(object sender, SESSION Session, List<IntPtr> values, void* pProcessCallBack, bool* IsOpenSes)
		{
			GetDatEventExecute("LST01", 128, sender, Session, values, pProcessCallBack, IsOpenSes);
		}

		private static void GetDatEventEventExecute(object sender, SESSION Session, List<IntPtr> values, void* pProcessCallBack, bool* IsOpenSes)
		{
			GetDatEventExecute("LST06", 20, sender, Session, values, pProcessCallBack, IsOpenSes);
		}

		private static void GetDatMaxEventExecute(object sender, SESSION Session, List<IntPtr> values, void* pProcessCallBack, bool* IsOpenSes)
		{
			GetDatEventExecute("LST05", 13, sender, Session, values, pProcessCallBack, IsOpenSes);
		}

		private static void GetDatPrfEventExecute(object sender, SESSION Session, List<IntPtr> values, void* pProcessCallBack, bool* IsOpenSes)
		{
			int countLine = 0;
			// The profile setting is read only in group-read or PLC mode. Otherwise countLine
			// stays 0, and GetDatEventExecute falls back to the group's 256 values.
			if (dll.IsGroupRead() || dll.IsPLC())
			{
				// The session is opened here at most once per request, and the flag is set so the
				// later steps of the same request are told it is already open.
				if (!*IsOpenSes)
				{
					dll.OpenSesWhithIdentif(Session, true);
					*IsOpenSes = true;
				}
				dll.Read("PROFI(1)");
				string[] temp = dll.valuesArr[0].Split(new char[]{':','-','.',','});
				// The first field of the reply is parsed as hex. For example, "1E:..." gives 0x1E
				// = 30, so countLine = 1440 / 30 = 48 dates.
				countLine = 1440 / int.Parse(temp[0], System.Globalization.NumberStyles.HexNumber);
			}
			GetDatEventExecute("LST04", countLine, sender, Session, values, pProcessCallBack, IsOpenSes);
		}

		//чтение значений группы состояния: даты списка paramName (не больше count, 0 - по числу значений группы);
		//значение i - i-я дата списка, для всех параметров группы
		private static unsafe void GetDatEventExecute(string paramName, int count, object sender, SESSION Session, System.Collections.Generic.List<System.IntPtr> values, void* pProcessCallBack, bool* IsOpenSes)
		{
			// A count of 0 or less means as many as the group has values, for example 256 for the
			// profile group.
			if (count <= 0)
				count = ((StateGroup)sender).ValueCount;
			StateValue.Open(Session, IsOpenSes);
			// GetList is asked for count entries but may return fewer, which the bounds check
			// below allows for.
			List<string> dates = SYMONStateItem.GetList(Session, paramName, count);
			foreach (IntPtr ptr in values)
			{
				STATE_VALUE* sv = StateValue.Get(ptr);
				// Values whose ID is negative, past the returned list or past count keep their
				// previous content. For example, with count 40 and 38 dates read, IDs 38 and 39
				// are left unset.
				if (sv->ValueID >= 0 && sv->ValueID < dates.Count && sv->ValueID < count)
					StateValue.Set(ptr, dates[sv->ValueID]);
			}
		}

		//даты месячных архивов (LST02, 40 месяцев)
		internal static unsafe void GetDatemEventExecute(object sender, SESSION Session, System.Collections.Generic.List<System.IntPtr> values, void* pProcessCallBack, bool* IsOpenSes)
		{
			GetDatEventExecute("LST02", 40, sender, Session, values, pProcessCallBack, IsOpenSes);
		}

		//даты годовых архивов (LST03, 10 лет)
		private static unsafe void GetDatYearEventExecute(object sender, SESSION Session, System.Collections.Generic.List<System.IntPtr> values, void* pProcessCallBack, bool* IsOpenSes)
		{
			GetDatEventExecute("LST03", 10, sender, Session, values, pProcessCallBack, IsOpenSes);
		}
	}
}
