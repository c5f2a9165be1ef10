using System.Collections.Generic;

namespace counterChanger
{
    /// <summary>УСПД, счётчики которых меняет UcCounterChanger</summary>
    public enum UspdNames
    {
        USPD805,
        USPD805M,
        uspd164_01m_un
    }

    /// <summary>Тип УСПД: модуль устройств, конфигурация со списком счётчиков и поле номера счётчика в ней</summary>
    public class UspdType
    {
        /// <summary>
        /// ConfigId and CountersField differ per module: 19 and 3 for ce805 and uspd164_01m_un, 6
        /// and 2 for CE805M, as set in uspdTypesInit.
        /// </summary>
        public int ConfigId;        //конфигурация (пункт раздела настроек модуля)
        public int PageId;          //страница программы
        public UspdNames Name;
        public string ModuleName;   //модуль устройств
        public string Title;
        public int CountersField;   //значение параметра (счётчика) с его номером
    }

    /// <summary>Строка сетки: счётчик УСПД (параметр конфигурации) и его номер</summary>
    public class Counters
    {
        public int Number { get; set; }
        public string Name { get; set; }
        public string Counter { get; set; }
    }

    /// <summary>Прибор сети, канал связи которого заменён на время работы UcCounterChanger</summary>
    public class ChangedDevices
    {
        /// <summary>
        /// Position in cGroup.Network.Objects and its Devices. RestoreComChannels writes Channel
        /// back to this position.
        /// </summary>
        public int ObjectIndex;
        public int DeviceIndex;
        public int Channel;         //прежний канал связи прибора
    }

    public partial class UcCounterChanger
    {
        //типы УСПД по номеру модуля устройств в cSetting.DeviceDllList
        private static Dictionary<int, UspdType> dUSPDS = new Dictionary<int, UspdType>();
    }
}
