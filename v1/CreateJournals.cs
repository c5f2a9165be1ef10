/*
 * Static factories, each of which builds and returns one JJournal. A factory creates the journal
 * from the given id and a fixed second number, adds the event values in the order of its
 * AddJEventValue calls, each with a viewer type, then attaches log sources in the order of its
 * AddJSource calls. Every factory adds an Int64TextBox value 0x1400 first. List-box values get
 * their items from short loops over consecutive ids. Outside CreateJournalElPl, the second source
 * argument counts up from 0 in add order. Several journals reuse sources of CreateJournalWrite or
 * CreateJournalBuffWrite, keeping the third argument but renumbering the second.
 */
namespace v1
{
	using System.Runtime.CompilerServices;
	using System.Windows.Forms;
	using ZALTETRA;
	using ZALTETRA.Journal;

	internal partial class JJournalsInits
{
		/// <summary>
		/// Event values are added as 0x1400, then the five-item list (items 0x13f9 to 0x13fd), then
		/// 0x1401, which differs from the order they are created in; the two Journal_ElPL sources
		/// differ by one in each of their first three arguments.
		/// </summary>
		public static JJournal CreateJournalElPl(int idItem)
		{
			JJournal journal1 = new JJournal(idItem, 0x13f6, true);
			JEventValue value2 = new JEventValue(0x1400, "", JEventValue.ViewerTypes.Int64TextBox);
			JEventValue value1 = new JEventValue(0x1772, "", JEventValue.ViewerTypes.ListBox);
			int num1 = 0;
			do
			{
				value1.AddItem(num1 + 0x13f9);
				num1++;
			}
			while (num1 < 5);
			JEventValue value3 = new JEventValue(0x1401, "", JEventValue.ViewerTypes.Int64TextBox);
			journal1.AddJEventValue(value2);
			journal1.AddJEventValue(value1);
			journal1.AddJEventValue(value3);
			journal1.AddJSource(new Journal_ElPL(0x13f7, 0x38, 0x1c, false, 4));
			journal1.AddJSource(new Journal_ElPL(0x13f8, 0x39, 0x1d, false, 4));
			return journal1;
		}

		/// <summary>
		/// Sources 0, 2, 3 and 5 of CreateJournalWrite reappear here as 0 to 3, keeping their third
		/// arguments 1, 3, 4 and 6.
		/// </summary>
		public static JJournal CreateJournalWriteTime(int id)
		{
			JJournal journal1 = new JJournal(id, 0x1327);
			journal1.AddJEventValue(new JEventValue(0x1400, "", JEventValue.ViewerTypes.Int64TextBox));
			// Six items, 0x1389 to 0x138e, followed by a four-item list, 0x139c to 0x139f; the
			// same pair of lists appears in CreateJournalWriteRele, CreateJournalKONTROL_W and
			// CreateJournalWrite.
			JEventValue value2 = new JEventValue(0x1451, "", JEventValue.ViewerTypes.ListBox);
			int num1 = 0;
			do
			{
				value2.AddItem(num1 + 0x1389);
				num1++;
			}
			while (num1 < 6);
			journal1.AddJEventValue(value2);
			JEventValue value1 = new JEventValue(0x1450, "", JEventValue.ViewerTypes.ListBox);
			int num2 = 0;
			do
			{
				value1.AddItem(num2 + 0x139c);
				num2++;
			}
			while (num2 < 4);
			journal1.AddJEventValue(value1);
			journal1.AddJEventValue(new JEventValue(0x1452, "", JEventValue.ViewerTypes.StringTextBox));
			journal1.AddJSource(new Journal_Write(0x12c0, 0, 1, true, 20));
			journal1.AddJSource(new Journal_Write(0x12c2, 1, 3, true, 4));
			journal1.AddJSource(new Journal_Write(0x12c3, 2, 4, true, 4));
			journal1.AddJSource(new LOG_ChangMetrol(0x1300, 3, 6, 0x147d, true, 4));
			return journal1;
		}

		/// <summary>
		/// The last two sources repeat the single source of CreateJournalTimeSUMWIN (here at index
		/// 3) and of CreateJournalRtcFail (here at index 4), with all other arguments equal.
		/// </summary>
		public static JJournal CreateJournalTimeSync(int id)
		{
			JJournal journal1 = new JJournal(id, 0x1336);
			journal1.AddJEventValue(new JEventValue(0x1400, "", JEventValue.ViewerTypes.Int64TextBox));
			journal1.AddJEventValue(new JEventValue(0x1452, "", JEventValue.ViewerTypes.StringTextBox));
			journal1.AddJSource(new LOG_SyncWatch(0x12c1, 0, 2, true, 20));
			journal1.AddJSource(new LOG_EVNUM(0x12f0, 1, 20, 0x14e7, false, 12));
			journal1.AddJSource(new LOG_EVNUM(0x12f1, 2, 21, 0x14e6, false, 12));
			journal1.AddJSource(new LOG_EVNUM(0x1331, 3, 0x17, 0x14fa, false, 4));
			journal1.AddJSource(new LOG_EVNUM(0xd85, 4, 2, 0xdde, false, 12));
			return journal1;
		}

		public static JJournal CreateJournalRtcFail(int id)
		{
			JJournal journal1 = new JJournal(id, 0xd85);
			journal1.AddJEventValue(new JEventValue(0x1400, "", JEventValue.ViewerTypes.Int64TextBox));
			journal1.AddJEventValue(new JEventValue(0x1452, "", JEventValue.ViewerTypes.StringTextBox));
			journal1.AddJSource(new LOG_EVNUM(0xd85, 0, 2, 0xdde, false, 12));
			return journal1;
		}

		/// <summary>
		/// Uses the six-argument LOG_SelfTestEvents constructor: capt_V0 is 0xde8, isWriteJournal
		/// is false, maxCount is 20, and capt_none falls back to 0x14dd, so an event whose Gethex8
		/// value is 0 shows caption 0xde8.
		/// </summary>
		public static JJournal CreateJournalSelfTest(int id)
		{
			JJournal journal1 = new JJournal(id, 0xd84);
			journal1.AddJEventValue(new JEventValue(0x1400, "", JEventValue.ViewerTypes.Int64TextBox));
			journal1.AddJEventValue(new JEventValue(0x1455, "", JEventValue.ViewerTypes.StringTextBox));
			journal1.AddJSource(new LOG_SelfTestEvents(0xd84, 0, 1, 0xde8, false, 20));
			return journal1;
		}

		public static JJournal CreateJournalClearRetro(int id)
		{
			JJournal journal1 = new JJournal(id, 0xd86);
			journal1.AddJEventValue(new JEventValue(0x1400, "", JEventValue.ViewerTypes.Int64TextBox));
			journal1.AddJEventValue(new JEventValue(0x1452, "", JEventValue.ViewerTypes.StringTextBox));
			journal1.AddJSource(new LOG_EventsDo(0xd84, 0, 3, 0xde8, false, 4));
			return journal1;
		}

		/// <summary>
		/// Three LOG_EVNUM sources at indices 0 to 2; the first passes 20 as its last argument and
		/// the other two pass 4.
		/// </summary>
		public static JJournal CreateJournalStatBattery(int id)
		{
			JJournal journal1 = new JJournal(id, 0x383);
			journal1.AddJEventValue(new JEventValue(0x1400, "", JEventValue.ViewerTypes.Int64TextBox));
			journal1.AddJEventValue(new JEventValue(0x1452, "", JEventValue.ViewerTypes.StringTextBox));
			journal1.AddJSource(new LOG_EVNUM(0x12e0, 0, 4, 0x1504, false, 20));
			journal1.AddJSource(new LOG_EVNUM(0x12e1, 1, 5, 0x1e96, false, 4));
			journal1.AddJSource(new LOG_EVNUM(0xd99, 2, 0x16, 0xdf2, false, 4));
			return journal1;
		}

		/// <summary>
		/// This factory and the next two each wrap one source of a different class (LOG_EVNUM,
		/// LOG_EventsDo, LOG_Events), each with a last argument of 12 and third arguments of 30,
		/// 0x1f and 0x20.
		/// </summary>
		public static JJournal CreateJournalExistMagnet(int id)
		{
			JJournal journal1 = new JJournal(id, 0xda1);
			journal1.AddJEventValue(new JEventValue(0x1400, "", JEventValue.ViewerTypes.Int64TextBox));
			journal1.AddJEventValue(new JEventValue(0x1452, "", JEventValue.ViewerTypes.StringTextBox));
			journal1.AddJSource(new LOG_EVNUM(0xda1, 0, 30, 0xdf7, false, 12));
			return journal1;
		}

		public static JJournal CreateJournalSwGrpTar(int id)
		{
			JJournal journal1 = new JJournal(id, 0xda2);
			journal1.AddJEventValue(new JEventValue(0x1400, "", JEventValue.ViewerTypes.Int64TextBox));
			journal1.AddJEventValue(new JEventValue(0x1452, "", JEventValue.ViewerTypes.StringTextBox));
			journal1.AddJSource(new LOG_EventsDo(0xda2, 0, 0x1f, 0xdf7, false, 12));
			return journal1;
		}

		public static JJournal CreateJournalSwGrpCfg(int id)
		{
			JJournal journal1 = new JJournal(id, 0xda3);
			journal1.AddJEventValue(new JEventValue(0x1400, "", JEventValue.ViewerTypes.Int64TextBox));
			journal1.AddJEventValue(new JEventValue(0x1452, "", JEventValue.ViewerTypes.StringTextBox));
			journal1.AddJSource(new LOG_Events(0xda3, 0, 0x20, 0x1501, false, 12));
			return journal1;
		}

		/// <summary>
		/// The extra StringTextBox value 0x1454 comes before 0x1452. The first source uses the
		/// seven-argument LOG_Events form, which has an extra 0x1ea9 before the last argument. The
		/// two LOG_TEXT sources share 0x1eaa and differ only in their next argument.
		/// </summary>
		public static JJournal CreateJournalTimeQualState(int id)
		{
			JJournal journal1 = new JJournal(id, 0x1647);
			journal1.AddJEventValue(new JEventValue(0x1400, "", JEventValue.ViewerTypes.Int64TextBox));
			journal1.AddJEventValue(new JEventValue(0x1454, "", JEventValue.ViewerTypes.StringTextBox));
			journal1.AddJEventValue(new JEventValue(0x1452, "", JEventValue.ViewerTypes.StringTextBox));
			journal1.AddJSource(new LOG_Events(0x12e6, 0, 10, 0x1ea4, false, 0x1ea9, 20));
			journal1.AddJSource(new LOG_TEXT(0x12e7, 1, 11, 0x1eaa, 0x1eab, false, 12));
			journal1.AddJSource(new LOG_TEXT(0x12e8, 2, 12, 0x1eaa, 0x1eac, false, 12));
			journal1.AddJSource(new LOG_BreakVoltaQ(0x12e9, 3, 13, false, 12));
			return journal1;
		}

		/// <summary>
		/// The single source matches index 11 of CreateJournalBuffWrite, renumbered to 0.
		/// </summary>
		public static JJournal CreateJournalTimeQualWRBuf(int id)
		{
			JJournal journal1 = new JJournal(id, 0x1646);
			journal1.AddJEventValue(new JEventValue(0x1400, "", JEventValue.ViewerTypes.Int64TextBox));
			journal1.AddJEventValue(new JEventValue(0x1454, "", JEventValue.ViewerTypes.StringTextBox));
			journal1.AddJSource(new LOG_Events(0x12dd, 0, 0x21, 0x14d0, true, 12));
			return journal1;
		}

		public static JJournal CreateJournalTimeSUMWIN(int id)
		{
			JJournal journal1 = new JJournal(id, 0x1331);
			journal1.AddJEventValue(new JEventValue(0x1400, "", JEventValue.ViewerTypes.Int64TextBox));
			journal1.AddJEventValue(new JEventValue(0x1454, "", JEventValue.ViewerTypes.StringTextBox));
			journal1.AddJSource(new LOG_EVNUM(0x1331, 0, 0x17, 0x14fa, false, 4));
			return journal1;
		}

		/// <summary>
		/// Sources match indices 9 to 12 of CreateJournalWrite, renumbered 0 to 3; all four share
		/// 0x146e and a last argument of 4.
		/// </summary>
		public static JJournal CreateJournalWriteRele(int id)
		{
			JJournal journal1 = new JJournal(id, 0x132a);
			journal1.AddJEventValue(new JEventValue(0x1400, "", JEventValue.ViewerTypes.Int64TextBox));
			JEventValue value2 = new JEventValue(0x1451, "", JEventValue.ViewerTypes.ListBox);
			int num1 = 0;
			do
			{
				value2.AddItem(num1 + 0x1389);
				num1++;
			}
			while (num1 < 6);
			journal1.AddJEventValue(value2);
			JEventValue value1 = new JEventValue(0x1450, "", JEventValue.ViewerTypes.ListBox);
			int num2 = 0;
			do
			{
				value1.AddItem(num2 + 0x139c);
				num2++;
			}
			while (num2 < 4);
			journal1.AddJEventValue(value1);
			journal1.AddJEventValue(new JEventValue(0x1452, "", JEventValue.ViewerTypes.StringTextBox));
			journal1.AddJSource(new LOG_ChangMetrol(0x12c7, 0, 10, 0x146e, true, 4));
			journal1.AddJSource(new LOG_ChangMetrol(0x12c8, 1, 11, 0x146e, true, 4));
			journal1.AddJSource(new LOG_ChangMetrol(0x12c9, 2, 12, 0x146e, true, 4));
			journal1.AddJSource(new LOG_ChangMetrol(0x12ca, 3, 13, 0x146e, true, 4));
			return journal1;
		}

		/// <summary>
		/// Four LOG_StatReleAlrm sources, one for each consecutive id from 0x12f4 to 0x12f7, with
		/// third arguments 0x18 to 0x1b.
		/// </summary>
		public static JJournal CreateJournalReleState(int id)
		{
			JJournal journal1 = new JJournal(id, 0x132b);
			journal1.AddJEventValue(new JEventValue(0x1400, "", JEventValue.ViewerTypes.Int64TextBox));
			journal1.AddJEventValue(new JEventValue(0x1453, "", JEventValue.ViewerTypes.StringTextBox));
			journal1.AddJSource(new LOG_StatReleAlrm(0x12f4, 0, 0x18, false, 12));
			journal1.AddJSource(new LOG_StatReleAlrm(0x12f5, 1, 0x19, false, 12));
			journal1.AddJSource(new LOG_StatReleAlrm(0x12f6, 2, 0x1a, false, 12));
			journal1.AddJSource(new LOG_StatReleAlrm(0x12f7, 3, 0x1b, false, 12));
			return journal1;
		}

		/// <summary>
		/// The first two sources match indices 13 and 14 of CreateJournalWrite, renumbered 0 and 1.
		/// </summary>
		public static JJournal CreateJournalKONTROL_W(int id)
		{
			JJournal journal1 = new JJournal(id, 0x132d);
			journal1.AddJEventValue(new JEventValue(0x1400, "", JEventValue.ViewerTypes.Int64TextBox));
			JEventValue value2 = new JEventValue(0x1451, "", JEventValue.ViewerTypes.ListBox);
			int num1 = 0;
			do
			{
				value2.AddItem(num1 + 0x1389);
				num1++;
			}
			while (num1 < 6);
			journal1.AddJEventValue(value2);
			JEventValue value1 = new JEventValue(0x1450, "", JEventValue.ViewerTypes.ListBox);
			int num2 = 0;
			do
			{
				value1.AddItem(num2 + 0x139c);
				num2++;
			}
			while (num2 < 4);
			journal1.AddJEventValue(value1);
			journal1.AddJEventValue(new JEventValue(0x1452, "", JEventValue.ViewerTypes.StringTextBox));
			journal1.AddJSource(new Journal_Write(0x12cb, 0, 14, true, 12));
			journal1.AddJSource(new LOG_ChangMetrol(0x12cc, 1, 15, 0x1476, true, 12));
			journal1.AddJSource(new LOG_ChangMetrol(0x12cd, 2, 0x10, 0x147a, true, 12));
			return journal1;
		}

		/// <summary>
		/// Sources are indices 6 to 10 of CreateJournalBuffWrite, renumbered 0 to 4; for example,
		/// 0x12d8 keeps third argument 0x1c but moves from index 6 to 0.
		/// </summary>
		public static JJournal CreateJournalKONTROL_WB(int id)
		{
			JJournal journal1 = new JJournal(id, 0x132e);
			journal1.AddJEventValue(new JEventValue(0x1400, "", JEventValue.ViewerTypes.Int64TextBox));
			journal1.AddJEventValue(new JEventValue(0x1454, "", JEventValue.ViewerTypes.StringTextBox));
			journal1.AddJSource(new LOG_Events(0x12d8, 0, 0x1c, 0x14a0, true, 12));
			journal1.AddJSource(new LOG_Events(0x12d9, 1, 0x1d, 0x14aa, true, 12));
			journal1.AddJSource(new LOG_Events(0x12da, 2, 30, 0x14b4, true, 12));
			journal1.AddJSource(new LOG_Events(0x12db, 3, 0x1f, 0x14be, true, 12));
			journal1.AddJSource(new LOG_Events(0x12dc, 4, 0x20, 0x14c8, true, 12));
			return journal1;
		}

		/// <summary>
		/// Ten sources at indices 0 to 9. LOG_DeviatVolta(0x12e4, 2, 8, false, 20) maps to
		/// CaptionID 0x12e4, SourceID 2, logNumber 8, isWriteJournal false and maxCount 20. The
		/// last LOG_Events call uses the seven-argument form with 0x1eb3.
		/// </summary>
		public static JJournal CreateJournalKONTROL_STAT(int id)
		{
			JJournal journal1 = new JJournal(id, 0x132f);
			journal1.AddJEventValue(new JEventValue(0x1400, "", JEventValue.ViewerTypes.Int64TextBox));
			journal1.AddJEventValue(new JEventValue(0x1454, "", JEventValue.ViewerTypes.StringTextBox));
			journal1.AddJSource(new LOG_Events(0x12e2, 0, 6, 0x1e78, false, 12));
			journal1.AddJSource(new LOG_Events(0x12e3, 1, 7, 0x1e82, false, 4));
			journal1.AddJSource(new LOG_DeviatVolta(0x12e4, 2, 8, false, 20));
			journal1.AddJSource(new LOG_DeviatCurre(0x12e5, 3, 9, false, 20));
			journal1.AddJSource(new LOG_EVNUM(0x12ea, 4, 14, 0x1e96, false, 20));
			journal1.AddJSource(new LOG_EVNUM(0x12eb, 5, 15, 0x14e6, false, 20));
			journal1.AddJSource(new LOG_EVNUM(0x12ec, 6, 0x10, 0x14e6, false, 20));
			journal1.AddJSource(new LOG_EVNUM(0x12ed, 7, 0x11, 0x1ec8, false, 4));
			journal1.AddJSource(new LOG_Events(0x12ee, 8, 0x12, 0x1ebe, false, 12));
			journal1.AddJSource(new LOG_Events(0x12ef, 9, 0x13, 0x1eb4, false, 0x1eb3, 12));
			return journal1;
		}

		/// <summary>
		/// Thirteen LOG_Events sources at indices 0 to 12, with third arguments rising in step from
		/// 0x16 to 0x22; the first four share 0x14dc.
		/// </summary>
		public static JJournal CreateJournalBuffWrite(int id)
		{
			JJournal journal1 = new JJournal(id, 0x1324, true);
			JEventValue value2 = new JEventValue(0x1400, "", JEventValue.ViewerTypes.Int64TextBox);
			JEventValue value1 = new JEventValue(0x1452, "", JEventValue.ViewerTypes.StringTextBox);
			journal1.AddJEventValue(value2);
			journal1.AddJEventValue(value1);
			journal1.AddJSource(new LOG_Events(0x12d2, 0, 0x16, 0x14dc, true, 4));
			journal1.AddJSource(new LOG_Events(0x12d3, 1, 0x17, 0x14dc, true, 4));
			journal1.AddJSource(new LOG_Events(0x12d4, 2, 0x18, 0x14dc, true, 4));
			journal1.AddJSource(new LOG_Events(0x12d5, 3, 0x19, 0x14dc, true, 12));
			journal1.AddJSource(new LOG_Events(0x12d6, 4, 0x1a, 0x148d, true, 12));
			journal1.AddJSource(new LOG_Events(0x12d7, 5, 0x1b, 0x1496, true, 12));
			journal1.AddJSource(new LOG_Events(0x12d8, 6, 0x1c, 0x14a0, true, 12));
			journal1.AddJSource(new LOG_Events(0x12d9, 7, 0x1d, 0x14aa, true, 12));
			journal1.AddJSource(new LOG_Events(0x12da, 8, 30, 0x14b4, true, 12));
			journal1.AddJSource(new LOG_Events(0x12db, 9, 0x1f, 0x14be, true, 12));
			journal1.AddJSource(new LOG_Events(0x12dc, 10, 0x20, 0x14c8, true, 12));
			journal1.AddJSource(new LOG_Events(0x12dd, 11, 0x21, 0x14d0, true, 12));
			journal1.AddJSource(new LOG_Events(0x12ff, 12, 0x22, 0x150e, true, 4));
			return journal1;
		}

		/// <summary>
		/// Twenty sources at indices 0 to 0x13, each with a third argument one greater than its
		/// index (0x13 pairs with 0x14), and each passes true as its boolean argument.
		/// </summary>
		public static JJournal CreateJournalWrite(int id)
		{
			JJournal journal1 = new JJournal(id, 0x12bf, true);
			journal1.AddJEventValue(new JEventValue(0x1400, "", JEventValue.ViewerTypes.Int64TextBox));
			JEventValue value2 = new JEventValue(0x1451, "", JEventValue.ViewerTypes.ListBox);
			int num1 = 0;
			do
			{
				value2.AddItem(num1 + 0x1389);
				num1++;
			}
			while (num1 < 6);
			journal1.AddJEventValue(value2);
			JEventValue value1 = new JEventValue(0x1450, "", JEventValue.ViewerTypes.ListBox);
			int num2 = 0;
			do
			{
				value1.AddItem(num2 + 0x139c);
				num2++;
			}
			while (num2 < 4);
			journal1.AddJEventValue(value1);
			journal1.AddJEventValue(new JEventValue(0x1452, "", JEventValue.ViewerTypes.StringTextBox));
			journal1.AddJSource(new Journal_Write(0x12c0, 0, 1, true, 20));
			journal1.AddJSource(new LOG_SyncWatch(0x12c1, 1, 2, true, 20));
			journal1.AddJSource(new Journal_Write(0x12c2, 2, 3, true, 4));
			journal1.AddJSource(new Journal_Write(0x12c3, 3, 4, true, 4));
			journal1.AddJSource(new LOG_ChangMetrol(0x12c4, 4, 5, 0x145a, true, 4));
			journal1.AddJSource(new LOG_ChangMetrol(0x1300, 5, 6, 0x147d, true, 4));
			journal1.AddJSource(new LOG_ChangMetrol(0x1301, 6, 7, 0x1481, true, 4));
			journal1.AddJSource(new LOG_ChangMetrol(0x1302, 7, 8, 0x1481, true, 4));
			journal1.AddJSource(new LOG_ChangMetrol(0x12c6, 8, 9, 0x1463, true, 12));
			journal1.AddJSource(new LOG_ChangMetrol(0x12c7, 9, 10, 0x146e, true, 4));
			journal1.AddJSource(new LOG_ChangMetrol(0x12c8, 10, 11, 0x146e, true, 4));
			journal1.AddJSource(new LOG_ChangMetrol(0x12c9, 11, 12, 0x146e, true, 4));
			journal1.AddJSource(new LOG_ChangMetrol(0x12ca, 12, 13, 0x146e, true, 4));
			journal1.AddJSource(new Journal_Write(0x12cb, 13, 14, true, 12));
			journal1.AddJSource(new LOG_ChangMetrol(0x12cc, 14, 15, 0x1476, true, 12));
			journal1.AddJSource(new LOG_ChangMetrol(0x12cd, 15, 0x10, 0x1476, true, 12));
			journal1.AddJSource(new LOG_ChangMetrol(0x12ce, 0x10, 0x11, 0x1482, true, 20));
			journal1.AddJSource(new Journal_Write(0x12cf, 0x11, 0x12, true, 12));
			journal1.AddJSource(new LOG_ChangMetrol(0x12d0, 0x12, 0x13, 0x1501, true, 12));
			journal1.AddJSource(new Journal_PayMent(0x12d1, 0x13, 0x14, true, 12));
			return journal1;
		}

		/// <summary>
		/// Here 0x1451 is a StringTextBox rather than the six-item list it is in the write
		/// journals; the two Journal_PSW sources use third arguments 0x21 and 0x22.
		/// </summary>
		public static JJournal CreateJournalPSW(int id)
		{
			JJournal journal1 = new JJournal(id, 0xda6, true);
			journal1.AddJEventValue(new JEventValue(0x1400, "", JEventValue.ViewerTypes.Int64TextBox));
			journal1.AddJEventValue(new JEventValue(0x1451, "", JEventValue.ViewerTypes.StringTextBox));
			journal1.AddJSource(new Journal_PSW(0x12fd, 0, 0x21, false, 12));
			journal1.AddJSource(new Journal_PSW(0x12fe, 1, 0x22, false, 4));
			return journal1;
		}
}
}
