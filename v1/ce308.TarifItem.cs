/*
 * Assembles a tariff configuration item. It registers the editors first, then builds groups for
 * tariff activation, daily schedules, seasons, holidays and fixed-date holidays. Each parameter's
 * read, write, request and fill events are wired to its handler class. tarificationNumb decides
 * the item caption, the byte and last arguments given to each ConfigParametr, and which activation
 * group is added. Editor IDs returned by AddEditor go into the group builders, so each editor must
 * be registered before any group that uses it. In every builder, the number of captions added with
 * AddValue equals the number of editors per parameter, in the same order.
 */
using ZALTETRA;
using ZALTETRA.Config;

namespace v1
{
    class CTarifItem : ConfigItem
    {
        /// <summary>
        /// Zero versus nonzero switches the caption, the ConfigParametr arguments and the
        /// activation group. CreateGroupActiv and CreateGroupActivRead test for exactly 1.
        /// </summary>
        private int tarificationNumb;

        public CTarifItem(int ID, int tarificationNumb)
        {
            this.tarificationNumb = tarificationNumb;
            // The caption is 888 when tarificationNumb is nonzero and 887 when it is zero. Init
            // runs before InitTarif adds the editors and groups.
            Init(ID, tarificationNumb != 0 ? 888 : 887, true);
            InitTarif();
        }

        private unsafe ConfigGroup CreateGroupGRF(int CaptionID, int EditorTime, int EditorTarif)
        {
            ConfigGroup group = new ConfigGroup(CaptionID);
            // Sixteen caption pairs, 800..815 and 821..836, one pair for each time and tariff
            // editor pair added below.
            for (int i = 0; i < 16; i++)
            {
                group.AddValue(800 + i);
                group.AddValue(821 + i);
            }

            for (int i = 0; i < 32; i++)
            {
                // The byte argument is 2 when tarificationNumb is nonzero and 0 otherwise. The
                // last argument is 1 only when tarificationNumb is zero. Season and holiday
                // parameters follow the same rule.
                ConfigParametr parametr = new ConfigParametr(346, (byte)(tarificationNumb != 0 ? 2 : 0), 0, "", tarificationNumb == 0 ? 1 : 0);
                parametr.IsDLMS = true;
                parametr.OnRead += CGrfParameter.ReadValue;
                parametr.OnWrite += CGrfParameter.WriteValue;
                parametr.OnGetToRead += CGrfParameter.GetToReadParam;
                parametr.OnSetReadData += CGrfParameter.SetReadValue;
                // Each parameter gets thirty-two editors, alternating time and tariff, one for
                // each caption above.
                for (int j = 0; j < 16; j++)
                {
                    parametr.AddEditor(EditorTime);
                    parametr.AddEditor(EditorTarif);
                }
                group.AddParametr(parametr);
            }
            return group;
        }

        private unsafe ConfigGroup CreateGroupSeson(int CaptionID, int check, int EditorDT, int EditorGrf)
        {
            ConfigGroup group = new ConfigGroup(CaptionID);
            group.AddValue(6003);
            // Caption 6003 and captions 600..607 match the check editor, the date editor and the
            // seven schedule editors of each parameter.
            for (int i = 0; i < 8; i++)
                group.AddValue(600 + i);

            // Twelve season parameters, each with seven schedule list editors.
            for (int i = 0; i < 12; i++)
            {
                ConfigParametr parametr = new ConfigParametr(346, (byte)(tarificationNumb != 0 ? 2 : 0), 1, "", tarificationNumb == 0 ? 1 : 0);
                parametr.IsDLMS = true;
                parametr.OnRead += CSesParameter.ReadValue;
                parametr.OnWrite += CSesParameter.WriteValue;
                parametr.OnGetToRead += CSesParameter.GetToReadParam;
                parametr.OnSetReadData += CSesParameter.SetReadValue;
                parametr.AddEditor(check);
                parametr.AddEditor(EditorDT);
                for (int j = 0; j < 7; j++)
                    parametr.AddEditor(EditorGrf);
                group.AddParametr(parametr);
            }
            return group;
        }

        private unsafe ConfigGroup CreateGroupHoliday(int CaptionID, int check, int EditorTime, int EditorTarif)
        {
            ConfigGroup group = new ConfigGroup(CaptionID);
            group.AddValue(6003);
            group.AddValue(881);
            group.AddValue(882);

            // Sixteen holiday parameters, each with a check editor, a date editor and a schedule
            // editor.
            for (int i = 0; i < 16; i++)
            {
                ConfigParametr parametr = new ConfigParametr(346, (byte)(tarificationNumb != 0 ? 2 : 0), 2, "", tarificationNumb == 0 ? 1 : 0);
                parametr.OnRead += CExdayParameter.ReadValue;
                parametr.OnWrite += CExdayParameter.WriteValue;
                parametr.OnGetToRead += CExdayParameter.GetToReadParam;
                parametr.OnSetReadData += CExdayParameter.SetReadValue;
                parametr.AddEditor(check);
                parametr.AddEditor(EditorTime);
                parametr.AddEditor(EditorTarif);
                group.AddParametr(parametr);
            }
            return group;
        }

        private unsafe ConfigGroup CreateGroupHolidayFixed(int CaptionID, int check, int EditorTime, int EditorTarif)
        {
            ConfigGroup group = new ConfigGroup(CaptionID);
            group.AddValue(6003);
            group.AddValue(881);
            group.AddValue(882);

            // Same layout as CreateGroupHoliday, but with sixty-four entries and
            // CExdayFixedParameter handlers.
            for (int i = 0; i < 64; i++)
            {
                ConfigParametr parametr = new ConfigParametr(346, (byte)(tarificationNumb != 0 ? 2 : 0), 2, "", tarificationNumb == 0 ? 1 : 0);
                parametr.OnRead += CExdayFixedParameter.ReadValue;
                parametr.OnWrite += CExdayFixedParameter.WriteValue;
                parametr.OnGetToRead += CExdayFixedParameter.GetToReadParam;
                parametr.OnSetReadData += CExdayFixedParameter.SetReadValue;
                parametr.AddEditor(check);
                parametr.AddEditor(EditorTime);
                parametr.AddEditor(EditorTarif);
                group.AddParametr(parametr);
            }
            return group;
        }

        private unsafe ConfigGroup CreateGroupCurrTar(int CaptionID, int EditorTarif)
        {
            ConfigGroup group = new ConfigGroup(CaptionID);
            group.AddValue(6002);
            // A single parameter captioned with the group's own CaptionID and one tariff editor.
            // It has no OnWrite handler.
            ConfigParametr parametr = new ConfigParametr(CaptionID, (byte)0, -1);
            parametr.OnRead += CCurrTarParameter.ReadValue;
            parametr.OnGetToRead += CCurrTarParameter.GetToReadParam;
            parametr.OnSetReadData += CCurrTarParameter.SetReadValue;
            parametr.AddEditor(EditorTarif);
            parametr.IsDLMS = true;
            group.AddParametr(parametr);
            return group;
        }

        private void InitTarif()
        {
            // AddEditor returns the ID that the group builders later pass to each parameter's
            // AddEditor.
            int timeEditor = AddEditor(new DateTimeEditor("HH:mm"));

            ConfigListEditor tarifList = new ConfigListEditor();
            // Captions 700..708 map to tariff values 0..8.
            for (int i = 0; i < 9; i++)
                tarifList.AddItem(700 + i, i);
            int tarifEditor = AddEditor(tarifList);

            int dayMonthEditor = AddEditor(new DateTimeEditor("dd.MM"));

            ConfigListEditor grfList = new ConfigListEditor();
            // Value 0 uses caption 700, which the first tariff entry also uses. Values 1..32 use
            // captions 310..341, one for each of the schedule parameters that CreateGroupGRF
            // creates.
            grfList.AddItem(700, 0L);
            for (int i = 0; i < 32; i++)
                grfList.AddItem(310 + i, i + 1);
            int grfEditor = AddEditor(grfList);

            int dateEditor = AddEditor(new DateTimeEditor("dd.MM.yy"));
            int checkEditor = AddEditor(new CheckEditor());

            ConfigListEditor activList = new ConfigListEditor();
            activList.AddItem(4635, 0L);
            activList.AddItem(4636, 1L);
            activList.AddItem(4637, 2L);
            int activEditor = AddEditor(activList);

            // The call with two int arguments selects the CreateGroupActiv overload that takes a
            // date editor and the activation list.
            if (tarificationNumb == 0)
                AddGroup(CreateGroupActivRead(dateEditor));
            else
                AddGroup(CreateGroupActiv(dateEditor, activEditor));

            // Holidays get the dd.MM editor and fixed holidays the dd.MM.yy editor, both with the
            // schedule list. These are passed through parameters named EditorTime and EditorTarif.
            AddGroup(CreateGroupGRF(883, timeEditor, tarifEditor));
            AddGroup(CreateGroupSeson(884, checkEditor, dayMonthEditor, grfEditor));
            AddGroup(CreateGroupHoliday(880, checkEditor, dayMonthEditor, grfEditor));
            AddGroup(CreateGroupHolidayFixed(886, checkEditor, dateEditor, grfEditor));
        }

        private unsafe ConfigGroup CreateGroupActiv(int EditorTime, int activEditor_ID)
        {
            ConfigGroup group = new ConfigGroup(450);
            group.AddValue(4634);
            group.AddValue(451);
            // Unlike the schedule groups, the byte is 2 and the last argument -1 only when
            // tarificationNumb is exactly 1. Other nonzero values give 0 and 1.
            ConfigParametr parametr = new ConfigParametr(4633, (byte)(tarificationNumb == 1 ? 2 : 0), 2, "DATPR", tarificationNumb == 1 ? -1 : 1);
            parametr.IsDLMS = true;
            parametr.OnRead += CDataActivParameter.ReadValue;
            parametr.OnWrite += CDataActivParameter.WriteValue;
            parametr.OnGetToRead += CDataActivParameter.GetToReadParam;
            parametr.OnSetReadData += CDataActivParameter.SetReadValue;
            // The editors follow captions 4634 and 451: the activation list first, then the date.
            parametr.AddEditor(activEditor_ID);
            parametr.AddEditor(EditorTime);
            group.AddParametr(parametr);
            return group;
        }

        private unsafe ConfigGroup CreateGroupActiv(int CaptionID, int EditorTime, int EditorPriznak)
        {
            ConfigGroup group = new ConfigGroup(CaptionID);
            group.AddValue(451);
            group.AddValue(452);
            // Uses the nonzero rule of the schedule groups. The editors come in time-then-flag
            // order under captions 451 and 452.
            ConfigParametr parametr = new ConfigParametr(450, (byte)(tarificationNumb != 0 ? 2 : 0), 2, "DATPR", tarificationNumb == 0 ? 1 : 0);
            parametr.OnRead += CDataActivParameter.ReadValue;
            parametr.OnWrite += CDataActivParameter.WriteValue;
            parametr.OnGetToRead += CDataActivParameter.GetToReadParam;
            parametr.OnSetReadData += CDataActivParameter.SetReadValue;
            parametr.IsDLMS = true;
            parametr.AddEditor(EditorTime);
            parametr.AddEditor(EditorPriznak);
            group.AddParametr(parametr);
            return group;
        }

        private unsafe ConfigGroup CreateGroupActivRead(int EditorTime)
        {
            ConfigGroup group = new ConfigGroup(450);
            group.AddValue(451);
            // InitTarif calls this builder only when tarificationNumb is 0, so the byte is 0 and
            // the last argument 1. One date editor sits under caption 451.
            ConfigParametr parametr = new ConfigParametr(4632, (byte)(tarificationNumb == 1 ? 2 : 0), 2, "DATPR", tarificationNumb == 1 ? -1 : 1);
            parametr.OnRead += CDataActivParameter.ReadValue;
            parametr.OnWrite += CDataActivParameter.WriteValue;
            parametr.OnGetToRead += CDataActivParameter.GetToReadParam;
            parametr.OnSetReadData += CDataActivParameter.SetReadValue;
            parametr.IsDLMS = true;
            parametr.AddEditor(EditorTime);
            group.AddParametr(parametr);
            return group;
        }
    }
}
