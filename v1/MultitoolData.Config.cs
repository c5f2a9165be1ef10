using System.Windows.Forms;
using ZALTETRA.Config;


namespace v1
{
    class Config_v1
    {
        public ZALTETRA.Config.ConfigSection Config_section;
        public Config_v1()
        {
            Config_section = new ZALTETRA.Config.ConfigSection();
            // Items are added in this order, and each constructor is given its own number.
            Config_section.AddItem(new CGeneralItem(0, 1));//Основные настройки
            Config_section.AddItem(new CTimeItem(2, 1));//Настрйка времени, дата, перевод на з/л
            // The tree node index returned here is the parent of the three tariff items below, so
            // it must be created before them.
            int ii = Config_section.AddTreeItem(1, 1000, 1, -1, 1);
            Config_section.AddItem(new CTarifPereclItem(ii));//Описание настройки тарификации
            // The second argument is 0 for energy tariffing and 1 for power tariffing.
            Config_section.AddItem(new CTarifItem(ii, 0));//Настройки тарификации  энергии
            Config_section.AddItem(new CTarifItem(ii, 1));//Настройки тарификации  мощности
            // Passing -1 gives no tree parent, so the limits sit outside the tariff node.
            Config_section.AddItem(new CLimitItem(-1));//Лимиты потреблени и непревышения 
            Config_section.AddItem(new CReleItem(7, 1));//Сезоны
            Config_section.AddItem(new CRFItem(8, 1));//Настройка параметров РЧ
            Config_section.AddItem(new CJKIItem(9, 1, -1));//Параметры коммуникатора
            //Настройки ce308
            Config_section.AddItem(new CEnLimItem(20));//Лимиты энергии
            // The ce308 items take consecutive numbers from 20 through 42.
            Config_section.AddItem(new CMigLimItem(21));//Лимит мощности
            Config_section.AddItem(new CMinLimItem(22));//Лимит мощности (LIMLE)
            Config_section.AddItem(new CPayItem(23));//Предоплата
            Config_section.AddItem(new TechnolItem(24));//Технологические настройки
            Config_section.AddItem(new CControlGenItem(25));//Общие настройки
            Config_section.AddItem(new CTransfItem(26, 0));//Коэффициенты трансформации
            Config_section.AddItem(new CEventItem(0xaf8, 27, 0));//Пороги событий
            Config_section.AddItem(new CDopTarifItem(0x10e0, 28, 0));//Дополнительные тарифы
            Config_section.AddItem(new CReleItemByIndex(29, 0, 3105));//Реле
            Config_section.AddItem(new CProtItem(30));//Протокол
            Config_section.AddItem(new CBeepItem(31));//Звуковой сигнал
            Config_section.AddItem(new CUCHETItem(32));//Учёт
            Config_section.AddItem(new CHCLItem(33));//HCL
            Config_section.AddItem(new CActiveItem(34, 0));//Активация данных
            Config_section.AddItem(new CCENItem(35, 0));//Стоимость энергии
            Config_section.AddItem(new CPKEItem(36, 0));//Показатели качества
            Config_section.AddItem(new CControlItem(37, 0));//Учёт: расчётный день, усреднение, тарифы, лимиты
            Config_section.AddItem(new CPrfItem(38, 0));//Профиль нагрузки: период, каналы
            Config_section.AddItem(new CLimZoneItem_(39, 0));//Зоны лимитов: режимы учёта, активизация, пределы, TAVER, зоны
            // Both interfaces use the same class. The interface number (1 or 2) and the last
            // argument tell them apart.
            Config_section.AddItem(new CPortItem(40, 1, 4110));//Интерфейс 1: CDP01, SIZ01, HID01
            Config_section.AddItem(new CPortItem(41, 2, 4111));//Интерфейс 2: CDP02, SIZ02, HID02
            Config_section.AddItem(new CDTItem(42, 0xe24));//Коррекция времени: CORTI, CDWIN, LIMSY
        }
    }
}
