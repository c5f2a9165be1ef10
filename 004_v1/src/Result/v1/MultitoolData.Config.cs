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
            Config_section.AddItem(new CGeneralItem(0, 1));//Основные настройки
            Config_section.AddItem(new CTimeItem(2, 1));//Настрйка времени, дата, перевод на з/л
            int ii = Config_section.AddTreeItem(1, 1000, 1, -1, 1);
            Config_section.AddItem(new CTarifPereclItem(ii));//Описание настройки тарификации
            Config_section.AddItem(new CTarifItem(ii, 0));//Настройки тарификации  энергии
            Config_section.AddItem(new CTarifItem(ii, 1));//Настройки тарификации  мощности
            Config_section.AddItem(new CLimitItem(-1));//Лимиты потреблени и непревышения 
            Config_section.AddItem(new CReleItem(7, 1));//Сезоны
            Config_section.AddItem(new CRFItem(8, 1));//Настройка параметров РЧ
            Config_section.AddItem(new CJKIItem(9, 1, -1));//Параметры коммуникатора
        }
    }
}
