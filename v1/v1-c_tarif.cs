/*
 * Builds the configuration item for one tariff schedule set. The constructor picks its Init values
 * by numTarifTable, then registers four groups in order: daily schedules, week table, season table
 * and holiday table. Each Add...Table method first registers its shared editors with AddEditor and
 * keeps the returned indices, then attaches those indices to every parameter in its group, so the
 * editors must exist before parameters refer to them. Every parameter gets access value 2 for a
 * nonzero set and 0 for set zero, and receives numTarifTable as its last constructor argument.
 */
using ZALTETRA;
using ZALTETRA.Config;
using ZALTETRA.Information;
using ZALTETRA.Configurator;
using ZALTETRA.Communications;
using ZALTETRA.CommDevice;
using v1;
namespace v1
{
	internal class CTarifItem: ConfigItem
	{
		/// <summary>
		/// Schedule set index: 0 selects one set of Init values and any other value the second;
		/// passed as the last ConfigParametr argument of every parameter built here.
		/// </summary>
		int numTarifTable;
		public CTarifItem(int parentId, int numTarifTable): base()
		{
			// __completed stays false if any step throws, so the finally block calls Dispose(true)
			// only when construction failed part way.
			bool __completed = false;
			try
			{
				this.numTarifTable = numTarifTable;
				// Set 0 and any other set differ only in the first two Init arguments (11/2035
				// versus 12/2037).
				if (numTarifTable == 0)
				{
					Init(11, 2035, 1, parentId, 1, 1);
				}
				else
				{
					Init(12, 2037, 1, parentId, 1, 1);
				}
				//Тарифное расписание
				AddGraffTabel();
				AddWeekTable();
				AddSesonTable();
				AddHolidayTable();
				__completed = true;
			}
			finally
			{
				if (!__completed)
				{
					Dispose(true);
				}
			}
		}

		/// <summary>
		/// Builds the holiday group: a date editor, a check editor and a 37-entry tariff list, then
		/// 64 identical rows. Each row uses the three editors in the order date, active, tariff,
		/// which matches value slots 0, 1 and 2 in ParametrHoliday.
		/// </summary>
		unsafe void AddHolidayTable()
		{
			DateTimeEditor startTimeEditor = new DateTimeEditor("dd.MM.yy");
			int startTimeEditorIndex = AddEditor(startTimeEditor);
			CheckEditor activeEditor = new CheckEditor();
			int activeEditorIndex = AddEditor(activeEditor);
			ZALTETRA.Config.IntListEditor TarifEditor = new ZALTETRA.Config.IntListEditor();
			int i;
			// Items map value i to caption 2049+i for i from 0 to 36.
			for (i = 0; i < 37; i++)
			{
				TarifEditor.AddItem(i + 2049, i);
			}
			int TarifEditorIndex = AddEditor(TarifEditor);
			ConfigGroup holidayTable = new ConfigGroup(2096);
			holidayTable.AddValue(2093);
			holidayTable.AddValue(2094);
			holidayTable.AddValue(2095);
			// The predecrementing do/while runs the body 64 times, counting from 64 down to 1.
			int endPosition = 64;
			do
			{
				int accessValue = numTarifTable != 0 ? 2 : 0;
				// All 64 rows share the first argument 0x12C, while the season and week rows use a
				// first argument that grows with the row counter.
				ConfigParametr pr0 = new ConfigParametr(0x12C, (byte)accessValue, 1, numTarifTable);
				pr0.OnRead += new ConfigParametr.ExecuteValueHandler(ParametrHoliday.ReadValue);
				pr0.OnWrite += new ConfigParametr.ExecuteValueHandler(ParametrHoliday.WriteValue);
				pr0.AddEditor(startTimeEditorIndex);
				pr0.AddEditor(activeEditorIndex);
				pr0.AddEditor(TarifEditorIndex);
				holidayTable.AddParametr(pr0);
			} while (--endPosition > 0);
			AddGroup(holidayTable);
		}

		/// <summary>
		/// Builds the season group: a day.month date editor and a 13-entry list of week table
		/// numbers (values 0..12), then 12 rows with editors date then week, matching slots 0 and 1
		/// in ParametrSeson.
		/// </summary>
		unsafe void AddSesonTable()
		{
			DateTimeEditor startDateEditor = new DateTimeEditor("dd.MM");
			int startDateEditorIndex = AddEditor(startDateEditor);
			ZALTETRA.Config.IntListEditor SesonEditor = new ZALTETRA.Config.IntListEditor();
			int i;
			for (i = 0; i < 13; i++)
			{
				SesonEditor.AddItem(i + 2130, i);
			}
			int SesonEditorIndex = AddEditor(SesonEditor);
			ConfigGroup sesonTable = new ConfigGroup(2090);
			sesonTable.AddValue(2091);
			sesonTable.AddValue(2092);
			int numPos = 0;
			// Twelve rows match SESON_COUNT in ParametrSeson, which pads the table string it
			// rewrites to that many fields.
			do
			{
				int accessAccess = numTarifTable != 0 ? 2 : 0;
				ConfigParametr pr0 = new ConfigParametr(numPos + 2021, (byte)accessAccess, 1, numTarifTable);
				pr0.OnRead += new ConfigParametr.ExecuteValueHandler(ParametrSeson.ReadValue);
				pr0.OnWrite += new ConfigParametr.ExecuteValueHandler(ParametrSeson.WriteValue);
				pr0.AddEditor(startDateEditorIndex);
				pr0.AddEditor(SesonEditorIndex);

				sesonTable.AddParametr(pr0);
			} while (++numPos < 12);
			AddGroup(sesonTable);
		}

		/// <summary>
		/// Builds the week group: seven column values, then 12 rows that each carry seven
		/// references to the same 37-entry tariff list, one per day, matching the seven slots
		/// ParametrWeek reads and writes.
		/// </summary>
		unsafe void AddWeekTable()
		{
			int i;
			ZALTETRA.Config.IntListEditor tarifEditor = new ZALTETRA.Config.IntListEditor();
			for (i = 0; i < 37; i++)
			{
				tarifEditor.AddItem(i + 2049, i);
			}
			int tarifEditorIndex = AddEditor(tarifEditor);
			ConfigGroup weekTable = new ConfigGroup(2107);
			i = 0;
			do
			{
				// 0x8CA is 2250, so the columns are 2250..2256, directly after the daily-schedule
				// columns.
				weekTable.AddValue(i + 0x8CA);
			} while (++i < 7);
			int numPos = 0;
			do
			{
				int accessLevel = numTarifTable != 0 ? 2:0;
				// Row numPos gets numPos+2021 as its first argument, the same base that the season
				// rows use.
				ConfigParametr pr0 = new ConfigParametr(numPos + 2021, (byte)accessLevel, 1, numTarifTable);
				pr0.OnRead += new ConfigParametr.ExecuteValueHandler(ParametrWeek.ReadValue);
				pr0.OnWrite += new ConfigParametr.ExecuteValueHandler(ParametrWeek.WriteValue);
				// i is reused as a counter; predecrementing from 7 adds the tariff editor seven
				// times.
				i = 7;
				do
				{
					pr0.AddEditor(tarifEditorIndex);

				} while (--i > 0);
				weekTable.AddParametr(pr0);
			} while (++numPos < 12);
			AddGroup(weekTable);
		}

		/// <summary>
		/// Builds the daily schedule group: 48 column values, then 36 rows that each hold 32
		/// time/tariff editor pairs, giving 64 value slots per row. ParametrGrf reads slot 2k as
		/// the time and slot 2k+1 as the tariff of entry k.
		/// </summary>
		unsafe void AddGraffTabel()
		{
			int i;
			DateTimeEditor _timeEditor = new DateTimeEditor("HH:mm");
			int _timeEditorIndex = AddEditor(_timeEditor);
			ZALTETRA.Config.IntListEditor _tarifEditor = new ZALTETRA.Config.IntListEditor();
			// Five tariff choices, values 0..4 with captions 2100..2104.
			for (i = 0; i < 5; i++)
				_tarifEditor.AddItem(i + 2100, i);
			int _tarifEditorIndex = AddEditor(_tarifEditor);
			ConfigGroup _graffGroup = new ConfigGroup(2048);
			i = 0;
			// 0x89A is 2202, so the 48 columns run 2202..2249.
			do
				_graffGroup.AddValue(i + 0x89A);
			while (++i < 48);
			int n = 0;
			do
			{
				int _access = numTarifTable != 0 ? 2 : 0;
				// Rows get n+2050 (2050..2085) and -1 as the third argument, where the week,
				// season and holiday rows pass 1.
				ConfigParametr paramGraff = new ConfigParametr(n + 2050, (byte)_access, -1, numTarifTable);
				paramGraff.OnRead += new ConfigParametr.ExecuteValueHandler(ParametrGrf.ReadValue);
				paramGraff.OnWrite += new ConfigParametr.ExecuteValueHandler(ParametrGrf.WriteValue);
				// Counts down from 32, so 32 pairs are added.
				i = 32; //0x20
				do
				{
					paramGraff.AddEditor(_timeEditorIndex);
					paramGraff.AddEditor(_tarifEditorIndex);
				} while (--i > 0);
				_graffGroup.AddParametr(paramGraff);
			} while (++n < 36);
			AddGroup(_graffGroup);
		}

	}
}
