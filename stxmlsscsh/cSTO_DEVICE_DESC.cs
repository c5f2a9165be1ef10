/*
 * Declares plain data holders with public fields: a device key made of a string identifier and two
 * unsigned addresses, and two descriptions of data behaviour that share value type, period type
 * and period count, all numeric fields defaulting to zero.
 */
using System;

namespace stxmlsscsh
{
    public class ST_DEVICE_KEY
    {
        /// <summary>
        /// DeviceID stays null until assigned, unlike the numeric fields, which start at 0.
        /// </summary>
        public string DeviceID;
        public uint dNetAddress;
        public uint dAddress;

        public ST_DEVICE_KEY()
            :base()
        {
        }
    }

    public class mDataInfo
    {
        public int DataID = 0;

        #region логика поведения данных
        public byte ValueType = 0;
        public byte PeriodType = 0;
        public ushort PeriodCount = 0;
        #endregion

        public mDataInfo()
        {
        }
    }

    public class mDataDesc
    {
        public int MCCount = 0;
        public int TariffCount = 0;
        public byte EditType = 0;

        #region логика поведения данных
        public byte ValueType = 0;
        public byte PeriodType = 0;
        public ushort PeriodCount = 0;
        #endregion

        public mDataDesc()
        {
        }
    }
    
}
