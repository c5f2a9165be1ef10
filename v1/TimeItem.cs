/*
 * Builds the clock configuration item with two groups. The first is a switch that turns the
 * summer/winter changeover on or off. The second is a table with one summer row and one winter
 * row. InitGeneral creates list and date editors, registers them, and passes the returned IDs to
 * the group builders. Each row's six editors match value indices 0..5 of ParameterSummerWinter.
 * The constructor disposes the base object if initialization throws.
 */
namespace v1
{
    using System;
    using System.Runtime.CompilerServices;
    using ZALTETRA;
    using ZALTETRA.Config;

    internal unsafe class CTimeItem : ConfigItem
    {
        public CTimeItem(int idItem, byte sectionType)
        {
            bool flag = false;
            try
            {
                this.Init(idItem, 0xfe, 1, -1, 1, sectionType);
                this.InitGeneral();
                flag = true;
            }
            finally
            {
                if (!flag)
                {
                    base.Dispose(true);
                }
            }
        }

        private void InitGeneral()
        {
            IntListEditor switchEditor = new IntListEditor();
            switchEditor.AddItem(0x1432, (long) 0L);
            switchEditor.AddItem(0x1433, (long) 1L);
            DateTimeEditor yearEditor = new DateTimeEditor("yyyy");
            IntListEditor monthEditor = new IntListEditor();
            uint monthCount = 12;
            // Months map captions 0x1d7..0x1e2 to values 1..12; for example, 0x1d7 - 0x1d6 = 1.
            int monthValue = 0x1d7;
            while (monthCount > 0)
            {
                monthEditor.AddItem(monthValue, (long)(monthValue - 0x1d6));
                monthValue++;
                monthCount--;
            }
            IntListEditor weekEditor = new IntListEditor();
            uint weekCount = 5;
            // Weeks map captions 0x1464..0x1468 to values 0xD1..0xD5; for example, 0x1464 - 0x1393
            // = 0xD1 = 209. ParameterSummerWinter subtracts WEEK_BASE to get weeks 1..5.
            int weekValue = 0x1464;
            while (weekCount > 0)
            {
                weekEditor.AddItem(weekValue, (long)(weekValue - 0x1393));
                weekValue++;
                weekCount--;
            }
            IntListEditor dayWeekEditor = new IntListEditor();
            uint dayCount = 6;
            // Days map captions 0x8ca..0x8cf to values 1..6, and the extra item below adds 0x8d0
            // with value 0.
            int dayValue = 0x8ca;
            while (dayCount > 0)
            {
                dayWeekEditor.AddItem(dayValue, (long)(dayValue - 0x8c9));
                dayValue++;
                dayCount--;
            }
            dayWeekEditor.AddItem(0x8d0, (long) 0L);
            // Summer bounds run from 01:00 on the lower date (year 0x7d0 = 2000) to 22:00 on the
            // upper date (0x833 = 2099). Winter bounds run from 02:00 to 23:00 on the same dates.
            // The HH:mm format shows only the time.
            DateTimeEditor summerTimeEditor = new DateTimeEditor(new DateTime(0x7d0, 12, 1, 1, 0, 0), new DateTime(0x833, 12, 1, 22, 0, 0), "HH:mm");
            DateTime winterTimeMax = new DateTime(0x833, 12, 1, 23, 0, 0);
            DateTime winterTimeMin = new DateTime(0x7d0, 12, 1, 2, 0, 0);
            DateTimeEditor winterTimeEditor = new DateTimeEditor(winterTimeMin, winterTimeMax, "HH:mm");
            int switchEditorID = this.AddEditor(switchEditor);
            int yearEditorID = this.AddEditor(yearEditor);
            // The same month editor instance is registered twice, giving the summer and winter
            // rows separate IDs.
            int monthSummerEditorID = this.AddEditor(monthEditor);
            int monthWinterEditorID = this.AddEditor(monthEditor);
            int weekEditorID = this.AddEditor(weekEditor);
            int dayWeekEditorID = this.AddEditor(dayWeekEditor);
            int timeWinterEditorID = this.AddEditor(winterTimeEditor);
            int timeSummerEditorID = this.AddEditor(summerTimeEditor);
            this.CreateGroupSwitch(switchEditorID);
            this.CreateGroupSummerWinter(switchEditorID, yearEditorID, monthSummerEditorID, monthWinterEditorID, weekEditorID, dayWeekEditorID, timeWinterEditorID, timeSummerEditorID);
        }

        private void CreateGroupSummerWinter(int everyYearEditor_ID, int yearEditor_ID, int monthEditorSummer_ID, int monthEditorWinter_ID, int weekEditor_ID, int dayWeekEditor_ID, int timeEditorWinter_ID, int timeEditorSummer_ID)
        {
            ConfigGroup gr = new ConfigGroup(0x141e);
            gr.AddValue(0x1C1A); //Ежегодно, Год, Месяц, Неделя, День недели, Время (0x1450-0x1455 - столбцы журналов ce308)
            gr.AddValue(0x1C1B);
            gr.AddValue(0x1C1C);
            gr.AddValue(0x1C1D);
            gr.AddValue(0x1C1E);
            gr.AddValue(0x1C1F);
            // Summer row. The six editors are added in value-index order: every-year flag, year,
            // month, week, weekday, time.
            ConfigParametr par = new ConfigParametr(0x1420, (byte)2, -1, "04.00.05.B0");
            par.OnRead += new ConfigParametr.ExecuteValueHandler(ParameterSummerWinter.ReadValue);
            par.OnWrite += new ConfigParametr.ExecuteValueHandler(ParameterSummerWinter.WriteValue);
            // The before-execute handler has an empty body.
            par.OnBeforeExecute += new ConfigParametr.ExecuteValueHandler(ParameterSummerWinter.BeforWriteValue);
            par.AddEditor(everyYearEditor_ID);
            par.AddEditor(yearEditor_ID);
            par.AddEditor(monthEditorSummer_ID);
            par.AddEditor(weekEditor_ID);
            par.AddEditor(dayWeekEditor_ID);
            par.AddEditor(timeEditorSummer_ID);
            gr.AddParametr(par);
            // The winter row differs from the summer row only in its caption, DI string, month
            // editor ID and time editor.
            ConfigParametr par2 = new ConfigParametr(0x1421, (byte)2, -1, "04.00.05.B1");
            par2.OnRead += new ConfigParametr.ExecuteValueHandler(ParameterSummerWinter.ReadValue);
            par2.OnWrite += new ConfigParametr.ExecuteValueHandler(ParameterSummerWinter.WriteValue);
            par2.OnBeforeExecute += new ConfigParametr.ExecuteValueHandler(ParameterSummerWinter.BeforWriteValue);
            par2.AddEditor(everyYearEditor_ID);
            par2.AddEditor(yearEditor_ID);
            par2.AddEditor(monthEditorWinter_ID);
            par2.AddEditor(weekEditor_ID);
            par2.AddEditor(dayWeekEditor_ID);
            par2.AddEditor(timeEditorWinter_ID);
            gr.AddParametr(par2);
            this.AddGroup(gr);
        }

        private void CreateGroupSwitch(int perehEditor_ID)
        {
            ConfigGroup gr = new ConfigGroup(0x141f);
            gr.AddValue(0xfb);
            // The every-year switch editor is reused here as a single on/off value.
            ConfigParametr par = new ConfigParametr(0x141f, (byte)2, -1, "04.00.06.FF");
            par.OnRead += new ConfigParametr.ExecuteValueHandler(ParameterIsSwitchSummerWinter.ReadValue);
            par.OnWrite += new ConfigParametr.ExecuteValueHandler(ParameterIsSwitchSummerWinter.WriteValue);
            par.AddEditor(perehEditor_ID);
            gr.AddParametr(par);
            this.AddGroup(gr);
        }
    }
}
