namespace AdminTools
{
    public partial class cGroup
    {
        /// <summary>Состояние обмена с прибором (DEVICE.ExchangeState)</summary>
        public enum EXCH_STATE : byte
        {
            /// <summary>
            /// Byte values are stored as is in DEVICE.ExchangeState and in the network file.
            /// </summary>
            esNone = 0,       //неопрашивался
            esError = 1,      //неудачная попытка связи
            esOk = 2,         //успешная связь
            esInProgress = 3  //сеанс начат; если не завершён - прерван
        }
    }
}
