/*
 * Builds the command section. Each CommandItem gets one editor; the index that AddEditor returns
 * is given to the command value so the value refers to that editor, and the item is then added to
 * the section. For that reason the editor must be added before the value is created.
 */
using System.Windows.Forms;
using ZALTETRA.Command;
using ZALTETRA.Config;

namespace v1
{
    class Commands_v1
    {
        public ZALTETRA.Command.CommandSection ConfigSection;

        public Commands_v1()
        {
            ConfigSection = new ZALTETRA.Command.CommandSection();
            
            //переключение тарифа
            CommandItem com1 = new CommandItem(0, 3505, 1, -1, 1, 0);
            IntListEditor seasons = new IntListEditor();
            seasons.AddItem(3506, 0);
            seasons.AddItem(3507, 1);
            // ri ties the CommandRelay to the seasons editor, which holds two choices with
            // captions 3506 and 3507 and values 0 and 1.
            int ri = com1.AddEditor(seasons);
            CommandRelay rel = new CommandRelay(3508, ri);
            com1.AddValue(rel);
            ConfigSection.AddItem(com1);

            //УСТАНОВКА МАС
            CommandItem com2 = new CommandItem(5, 1707, 1, -1, 1, 0);
            // Equal minimum and maximum lengths, so only a 12-character entry is accepted by
            // length; the serial-number editor below allows 0 to 16.
            StringLengthEditor mac = new StringLengthEditor(12, 12);
            int ri2 = com2.AddEditor(mac);
            CommandMAK c_mak = new CommandMAK(1708, ri2);
            com2.AddValue(c_mak);
            ConfigSection.AddItem(com2);

            //УСТАНОВКА ЗАВОДСКОГО НОМЕРА
            CommandItem com3 = new CommandItem(10, 1607, 1, -1, 1, 0);
            StringLengthEditor serNum = new StringLengthEditor(0, 16);
            int ri3 = com3.AddEditor(serNum);
            CommandSNUMB c_snum = new CommandSNUMB(1607, ri3);
            com3.AddValue(c_snum);
            ConfigSection.AddItem(com3);

            //КОМАНДА РЕЛЕ n (CMDCT(n), ce308): реле 1, 2; значение редактора команда не использует
            for (int i = 0; i < 2; i++)
            {
                // i = 0 gives item 15, caption 3101 and relN 1; i = 1 gives item 16, caption 3102
                // and relN 2.
                CommandItem com = new CommandItem(15 + i, 3101 + i, 1, -1, 1, 0);
                int re = com.AddEditor(new CheckEditor());
                ELPLCommandValue rele = new ELPLCommandValue { relN = i + 1 };
                rele.Init(3850, re);
                com.AddValue(rele);
                ConfigSection.AddItem(com);
            }
        }
    }
}
