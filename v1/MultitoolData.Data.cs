/*
 * Defines the load-profile and quality data items and the date and value helpers used while
 * filling CData records. Each create method builds a DataItem with one tariff and a list of DataMC
 * channels, then attaches event handlers. The handlers only forward to readDataPrf and
 * readDataQual, which do the reading. The static fields minMC, maxMC, taver and dtFind are inputs
 * for the single-argument predicate methods. Being static, they are shared by all Data_v1
 * instances and must be set before a predicate is used.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;

namespace v1
{
    /// <summary>
    /// One fixation time and five readings. The time starts at the fixed midnight built in the
    /// constructor, and the readings start at 0.0.
    /// </summary>
    class ReadEnergyValue
    {
        public DateTime fixDT;
        public double[] value;
        public ReadEnergyValue()
        {
            DateTime dt = new DateTime(2000, 1, 1, 0, 0, 0);
            fixDT = dt;
            value = new double[5];
        }
    }

    unsafe partial class Data_v1
    {
        /// <summary>
        /// Static because each predicate method below receives only the CData entity, so its other
        /// inputs have to come from shared fields.
        /// </summary>
        private static int minMC = 0;
        private static int maxMC = 0;
        private static int taver = 0;
        private static byte[] profConfigfVal = new byte[6]{0,0,0,0,0,0};
        private static DateTime dtFind = new DateTime(2000, 1, 1);

        // раздел data_section и конструктор (дерево 1310-1312, архивы, качество, профили) - в части класса Data_v1.cs

        public ZALTETRA.Data.DataItem createPRF()
        {
            // Profile item with tariff 251 and four DataMC channels. GetProfDataInfo answers the
            // info request and GetPRFDataXX answers the data request.
            ZALTETRA.Data.DataItem item = new ZALTETRA.Data.DataItem(
                25, 3504, 1, 1, 1, 3);
            item.InitDataItem(false, false, 1, 1, 30);
            item.AddTarif(251);
            item.AddMC(new ZALTETRA.Data.DataMC(610, 3, 254, 10, false));
            item.AddMC(new ZALTETRA.Data.DataMC(611, 3, 255, 10, false));
            item.AddMC(new ZALTETRA.Data.DataMC(612, 3, 256, 10, false));
            item.AddMC(new ZALTETRA.Data.DataMC(613, 3, 257, 10, false));
            item.OnGetDataInfo += new ZALTETRA.Data.GetDataInfoEventHandler(this.GetProfDataInfo);
            item.OnGetData += new ZALTETRA.Data.GetDataItemEventHandler(this.GetPRFDataXX);
            return item;
        }

        public ZALTETRA.Data.DataItem createPRF25()
        {
        	// Same tariff, channels and info handler as createPRF. Only the ID 26, the caption
        	// 3590 and the data handler GetPRF25Data differ.
        	ZALTETRA.Data.DataItem item = new ZALTETRA.Data.DataItem(
				   26, 3590, 1, 1, 1, 3);
        	item.InitDataItem(false, false, 1, 1, 30);
			item.AddTarif(251);
			item.AddMC(new ZALTETRA.Data.DataMC(610, 3, 254, 10, false));
			item.AddMC(new ZALTETRA.Data.DataMC(611, 3, 255, 10, false));
			item.AddMC(new ZALTETRA.Data.DataMC(612, 3, 256, 10, false));
			item.AddMC(new ZALTETRA.Data.DataMC(613, 3, 257, 10, false));
        	item.OnGetDataInfo += new ZALTETRA.Data.GetDataInfoEventHandler(this.GetProfDataInfo);
			item.OnGetData += new ZALTETRA.Data.GetDataItemEventHandler(this.GetPRF25Data);
			return item;
        }
        
        public ZALTETRA.Data.DataItem createQual()
        {
            ZALTETRA.Data.DataItem item;
            // Unlike the profile items, this item registers no OnGetDataInfo handler, only
            // OnGetData.
            item = new ZALTETRA.Data.DataItem(20, 1400, 1, 2, 1, 3);
            item.InitDataItem(true, false, 0, 6, 1);
            item.AddTarif(251);
            item.AddMC(new ZALTETRA.Data.DataMC(1500, 3, 27, 0, false));
            item.AddMC(new ZALTETRA.Data.DataMC(1501, 3, 28, 0, false));
            item.AddMC(new ZALTETRA.Data.DataMC(1502, 3, 29, 0, false));

            item.AddMC(new ZALTETRA.Data.DataMC(1503, 3, 34, 0, false));
            item.AddMC(new ZALTETRA.Data.DataMC(1504, 3, 35, 0, false));
            item.AddMC(new ZALTETRA.Data.DataMC(1505, 3, 36, 0, false));
            item.AddMC(new ZALTETRA.Data.DataMC(1506, 3, 33, 0, false));
            item.AddMC(new ZALTETRA.Data.DataMC(1507, 3, 57, 10, false));
            item.AddMC(new ZALTETRA.Data.DataMC(1508, 3, 58, 10, false));
            item.AddMC(new ZALTETRA.Data.DataMC(1509, 3, 59, 10, false));
            item.AddMC(new ZALTETRA.Data.DataMC(1510, 3, 60, 10, false));
            item.AddMC(new ZALTETRA.Data.DataMC(1511, 3, 61, 10, false));
            item.AddMC(new ZALTETRA.Data.DataMC(1512, 3, 62, 10, false));
            item.AddMC(new ZALTETRA.Data.DataMC(1513, 3, 63, 10, false));
            item.AddMC(new ZALTETRA.Data.DataMC(1514, 3, 64, 10, false));
            item.AddMC(new ZALTETRA.Data.DataMC(1515, 3, 65, 10, false));
            item.AddMC(new ZALTETRA.Data.DataMC(1516, 3, 66, 10, false));
            item.AddMC(new ZALTETRA.Data.DataMC(1517, 3, 67, 10, false));
            item.AddMC(new ZALTETRA.Data.DataMC(1518, 3, 68, 10, false));
            item.AddMC(new ZALTETRA.Data.DataMC(1519, 3, 69, 10, false));
            item.AddMC(new ZALTETRA.Data.DataMC(1520, 3, 70, 10, false));
            item.AddMC(new ZALTETRA.Data.DataMC(1521, 3, 71, 10, false));
            item.AddMC(new ZALTETRA.Data.DataMC(1522, 3, 72, 10, false));
            
            item.AddMC(new ZALTETRA.Data.DataMC(1523, 3, 49, 10, false));
            item.AddMC(new ZALTETRA.Data.DataMC(1524, 3, 50, 10, false));
            item.AddMC(new ZALTETRA.Data.DataMC(1525, 3, 51, 10, false));
            item.AddMC(new ZALTETRA.Data.DataMC(1526, 3, 52, 10, false));
            item.AddMC(new ZALTETRA.Data.DataMC(1527, 3, 53, 10, false));
            item.AddMC(new ZALTETRA.Data.DataMC(1528, 3, 54, 10, false));
            item.AddMC(new ZALTETRA.Data.DataMC(1529, 3, 55, 10, false));
            item.AddMC(new ZALTETRA.Data.DataMC(1530, 3, 56, 10, false));
            
            // The first argument differs for every channel, but 1533 and 1534 both pass 24, and
            // 1541 to 1544 further down all pass 40.
            item.AddMC(new ZALTETRA.Data.DataMC(1531, 3, 22, 0, false));
            item.AddMC(new ZALTETRA.Data.DataMC(1532, 3, 23, 0, false));
            item.AddMC(new ZALTETRA.Data.DataMC(1533, 3, 24, 0, false));
            item.AddMC(new ZALTETRA.Data.DataMC(1534, 3, 24, 0, false));

            item.AddMC(new ZALTETRA.Data.DataMC(1535, 3, 37, 0, false));
            item.AddMC(new ZALTETRA.Data.DataMC(1536, 3, 38, 0, false));
            item.AddMC(new ZALTETRA.Data.DataMC(1537, 3, 39, 0, false));

            item.AddMC(new ZALTETRA.Data.DataMC(1538, 3, 30, 0, false));
            item.AddMC(new ZALTETRA.Data.DataMC(1539, 3, 32, 0, false));
            item.AddMC(new ZALTETRA.Data.DataMC(1540, 3, 31, 0, false));

            item.AddMC(new ZALTETRA.Data.DataMC(1541, 3, 40, 0, false));
            item.AddMC(new ZALTETRA.Data.DataMC(1542, 3, 40, 0, false));
            item.AddMC(new ZALTETRA.Data.DataMC(1543, 3, 40, 0, false));
            item.AddMC(new ZALTETRA.Data.DataMC(1544, 3, 40, 0, false));

            item.AddMC(new ZALTETRA.Data.DataMC(1545, 5, 10, 0, false));

            item.OnGetData += new ZALTETRA.Data.GetDataItemEventHandler(this.GetQualData);
            return item;
        }

        /// <summary>
        /// Maps a value type to the start of its period. Type 1 gives the first of the month at
        /// 00:00, and passing 0, 0 to GetCurrentMonth means it never moves to the next month. Type
        /// 2 gives GetCurrentYear, and any other type gives midnight of the same day.
        /// </summary>
        private static DateTime GetCurrentDateTime(byte valueType, DateTime currentDT)
        {
            switch (valueType)
            {
                case 1:
                    return GetCurrentMonth(currentDT, 0, 0);
                case 2:
                    return GetCurrentYear(currentDT);
                default:
                    return GetCurrentDate(currentDT);
            }
        }

        /// <summary>
        /// With dd at most 1 and hh equal to 0, returns the first of dt's month. Otherwise it moves
        /// to the first of the next month only when the day is past dd and the hour is past hh.
        /// Example with dd 25 and hh 12: day 26 at 14:00 gives the next month, and day 26 at 09:00
        /// gives the current month.
        /// </summary>
        private static DateTime GetCurrentMonth(DateTime dt, int dd, int hh)
        {
            DateTime dt1 = new DateTime(dt.Year, dt.Month, 1, 0, 0, 0);
            if (dd <= 1 && hh == 0)
                return dt1;
            if (dt.Day > dd && dt.Hour > hh)
                return dt1.AddMonths(1);
            return dt1;
        }

        private static DateTime GetCurrentDate(DateTime dt)
        {
            DateTime dt1 = new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0);
            return dt1;
        }

        /// <summary>
        /// Returns 00:00 on the second day of January of dt's year.
        /// </summary>
        private static DateTime GetCurrentYear(DateTime dt)
        {
            DateTime dt1 = new DateTime(dt.Year, 1, 2, 0, 0, 0);
            return dt1;
        }

        /// <summary>
        /// Resets State to 0 on every call, then either accumulates (isByDate) or keeps the larger
        /// value. Example with a stored 5: value 3 gives 8 when accumulating and leaves 5
        /// otherwise; value 7 gives 12 or 7. A cntInLST above 1 sets flag 8, but only when
        /// accumulating. A record dated after DTcurr also gets flags 2 and 16.
        /// </summary>
        private unsafe void SetValueToDayData(double value, ZALTETRA.Data.CData data, DateTime DTcurr, int cntInLST, bool isByDate)
        {
            data.pdata->State = 0;
            {
                if (isByDate)
                {
                    double* pData = &data.pdata->Value;
                    *pData += value;
                    if (cntInLST > 1)
                        data.pdata->State |= 8;
                }
                else
                {
                    double* pData = &data.pdata->Value;
                    if (value > *pData)
                        *pData = value;
                }
                if (data.DT > DTcurr)
                {
                    data.pdata->State |= 2;
                    data.pdata->State |= 16;
                }
            }
        }

        private void SetValueToDayData(string val, ZALTETRA.Data.CData data, DateTime DTcurr, int cntInLST, bool isByDate)
        {
            double dVal = ZALTETRA.Tools.ToDouble(val);
            SetValueToDayData(dVal, data, DTcurr, cntInLST, isByDate);
        }

        /// <summary>
        /// Matches only when MCID equals minMC and DT equals dtFind exactly.
        /// </summary>
        private static bool FindByDT_MCID(ZALTETRA.Data.CData entity)
        {
            return entity.MCID == minMC && entity.DT == dtFind;
        }

        /// <summary>
        /// Moves the record time back by taver minutes before comparing; the four-argument TimeSpan
        /// takes days, hours, minutes, seconds. Example: with taver 30, a record at 10:30 matches a
        /// dtFind of 10:00.
        /// </summary>
        private static bool FindByProfilDT_MCID(ZALTETRA.Data.CData entity)
        {
            TimeSpan ts = new TimeSpan(0, 0, taver, 0);
            DateTime dt = entity.DT - ts;
            return entity.MCID == minMC && dt == dtFind;
        }

        /// <summary>
        /// Writes value as one line, creating the file if it does not exist and appending
        /// otherwise. An empty value writes nothing. Any exception inside the try is swallowed, and
        /// the writer is disposed in finally.
        /// </summary>
        private static void SaveConstToFile(string fileName, string value)
        {
            StreamWriter r = null;
            if (value.Length > 0)
            {
                try
                {
                    if (!File.Exists(fileName))
                    {
                        r = File.CreateText(fileName);
                    }
                    else
                    {
                        r = File.AppendText(fileName);
                    }
                    r.WriteLine(string.Format("{0}", value));
                }
                catch (Exception)
                {
                }
                finally
                {
                    if (r != null)
                        r.Dispose();
                }
            }
        }

        /// <summary>
        /// Inclusive on both ends: with minMC 1500 and maxMC 1502, MCIDs 1500, 1501 and 1502 all
        /// match.
        /// </summary>
        private static bool FindMCIDbyInterval(ZALTETRA.Data.CData entity)
        {
            return entity.MCID >= minMC && entity.MCID <= maxMC;
        }

        //чтение показателей качества, профилей нагрузки (PRF, PRF25) и описание данных профиля - читатели ReadDataQual, ReadDataPrf
        private unsafe void GetQualData(SESSION Session, List<ZALTETRA.Data.CData> datas, void* pProcessCallBack, bool* IsOpenSes)
        {
            readDataQual.GetQualData(Session, datas, pProcessCallBack, IsOpenSes);
        }

        private unsafe void GetPRFDataXX(SESSION Session, List<ZALTETRA.Data.CData> datas, void* pProcessCallBack, bool* IsOpenSes)
        {
            readDataPrf.GetProfData(Session, datas, pProcessCallBack, IsOpenSes);
        }

        private unsafe void GetPRF25Data(SESSION Session, List<ZALTETRA.Data.CData> datas, void* pProcessCallBack, bool* IsOpenSes)
        {
            readDataPrf.GetProf25Data(Session, datas, pProcessCallBack, IsOpenSes);
        }

        /// <summary>
        /// createPRF and createPRF25 both attach this handler, so the two profile items get their
        /// data description from the same readDataPrf call.
        /// </summary>
        private unsafe void GetProfDataInfo(SESSION Session, DATA_INFO* pDataInfo, bool* IsOpenSes)
        {
            readDataPrf.GetProfDataInfo(Session, pDataInfo, IsOpenSes);
        }
    }
}
