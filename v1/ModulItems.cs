using System;
using ZALTETRA;
using ZALTETRA.Information;
using ZALTETRA.Command;
using ZALTETRA.Data;

namespace v1
{
    /// <summary>
    /// Информация модели прибора для DLMS протокола
    /// </summary>
    class InfoItemDlmsModel : ZALTETRA.Information.InfoItem
    {
        /*! OBIS код информации */
        private string obis;
    }

    /// <summary>
    /// Информация модели прибора для IEC протокола
    /// </summary>
    class InfoItemDlmsModelIec : ZALTETRA.Information.InfoItem
    {
        /*! OBIS код информации */
        private string obis;

        //модель и версия прибора из ответа на идентификацию
        public InfoItemDlmsModelIec(int captionID) : base(captionID) { }
    }

    /// <summary>
    /// These command values only carry their fields. Everything else is inherited from
    /// ZALTETRA.Command.CommandValue.
    /// </summary>
    class SUBSCCommandValue : ZALTETRA.Command.CommandValue
    {
        private string param;
    }
    
    class PRPAYCommandValue : ZALTETRA.Command.CommandValue
    {
        private string param;
    }

    class CMDRCommandValue : ZALTETRA.Command.CommandValue
    {
        /// <summary>
        /// This field is public, so the relay number can be set with an object initializer.
        /// </summary>
        public Int32 relN;
    }

    class RelayCommandValue : ZALTETRA.Command.CommandValue
    {
        public Int32 relN;
    }

    class ReleBtnCommandValue : ZALTETRA.Command.CommandValue
    {
        public Int32 relN;
    }

    class CDUSECommandValue : ZALTETRA.Command.CommandValue
    {
        private String param;
        private Int32 EnaClrEnVal;
    }
}
