/*
 * Builds the six energy archive items (day, month and year, each in a fixed and a by-date form)
 * and fills their records from the meter. CreateItem attaches one handler per id. Each handler
 * calls GetDayDataXXMask with a list number, the size limit of that list and whether values are
 * summed by date. The router picks how to fetch the list of archive dates, and every route ends in
 * SetDayData. SetDayData reads the current period start and archive name, requests one archive per
 * distinct date and writes tariff values into the matching records.
 */
namespace v1;

using ce308;
using static ce308.Prot;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Windows.Forms;
using ZALTETRA;
using ZALTETRA.Data;
using ZALTETRA.Prot.DLMS;

internal partial class ReadDataArhiv
{
    public ReadDataArhiv()
    {
    }

    /// <summary>
    /// id selects the handler, while valueType and periodType only go to InitDataItem; channel and
    /// value setup is shared with the current-data reader.
    /// </summary>
    public unsafe DataItem CreateItem(int id, int captID, int valueType, int periodType)
    {
        var readCmd = new DataItem(id, captID, true);
        readCmd.InitDataItem(true, false, (sbyte)valueType, (byte)periodType, 1);
        ReadDataCurrent.AddArhiveChanelAndValue(readCmd);
        checked
        {
            // Mapping: 10 day fixed, 11 day by date, 12 month fixed, 13 month by date, 14 year
            // fixed, 15 year by date. Only id 12 also gets a last-index and a DATA40 handler, and
            // any other id leaves the item without a handler.
            switch (id - 10)
            {
                case 0:
                    readCmd.OnGetData += GetDayDateFix;
                    break;
                case 1:
                    readCmd.OnGetData += GetDayDateBy;
                    break;
                case 2:
                    readCmd.OnGetData += GetMonthDateFix;
                    readCmd.OnGetDataLastIndex += this.GetDataLastIndexMonth;
                    readCmd.OnGetData40 += GetMonthDateFix40;
                    break;
                case 3:
                    readCmd.OnGetData += GetMonthDateBy;
                    break;
                case 4:
                    readCmd.OnGetData += GetYearDateFix;
                    break;
                case 5:
                    readCmd.OnGetData += GetYearDateBy;
                    break;
            }
        }

        return readCmd;
    }

    private unsafe void GetDayDateFix(SESSION Session, List<CData> datas, void* pProcessCallBack, bool* IsOpenSes)
    {
        // Arguments are list number, by-date flag, list limit and period kind. Days use LST01 with
        // at most 128 dates and kind 0, months LST02 with 40 and kind 1, years LST03 with 10 and
        // kind 2.
        GetDayDataXXMask(Session, 1, false, 128, datas, pProcessCallBack, IsOpenSes, 0);
    }

    private unsafe void GetDayDateBy(SESSION Session, List<CData> datas, void* pProcessCallBack, bool* IsOpenSes)
    {
        // Same as the fixed day read but with isByDate true, so values are summed per record
        // instead of keeping the largest.
        GetDayDataXXMask(Session, 1, true, 128, datas, pProcessCallBack, IsOpenSes, 0);
    }

    private unsafe void GetMonthDateFix(SESSION Session, List<CData> datas, void* pProcessCallBack, bool* IsOpenSes)
    {
        GetDayDataXXMask(Session, 2, false, 40, datas, pProcessCallBack, IsOpenSes, 1);
    }

    private unsafe void GetMonthDateBy(SESSION Session, List<CData> datas, void* pProcessCallBack, bool* IsOpenSes)
    {
        GetDayDataXXMask(Session, 2, true, 40, datas, pProcessCallBack, IsOpenSes, 1);
    }

    private unsafe void GetYearDateFix(SESSION Session, List<CData> datas, void* pProcessCallBack, bool* IsOpenSes)
    {
        GetDayDataXXMask(Session, 3, false, 10, datas, pProcessCallBack, IsOpenSes, 2);
    }

    private unsafe void GetYearDateBy(SESSION Session, List<CData> datas, void* pProcessCallBack, bool* IsOpenSes)
    {
        GetDayDataXXMask(Session, 3, true, 10, datas, pProcessCallBack, IsOpenSes, 2);
    }

    private unsafe void GetDayDataXXMask(SESSION Session, int listNumb, bool isByDate, int maxRetroLength, List<CData> datas, void* pProcessCallBack, bool* IsOpenSes, int valueType)
    {
        // Only the monthly archive (period kind 1) on a DLMS link takes the DLMS route. Otherwise
        // the dates come through the PLC list reader without group reading and through the group
        // reader with it.
        if (dll.IsDLMS() && valueType == 1)
        {
            GetDayDataXXDLMS(Session, listNumb, isByDate, maxRetroLength, datas, pProcessCallBack, IsOpenSes, 1);
        }
        else if (!dll.IsGroupRead() && !dll.IsGroupRead())
        {
            GetDayDataXXGroupPLC(Session, listNumb, isByDate, maxRetroLength, datas, pProcessCallBack, IsOpenSes, valueType);
        }
        else if (dll.IsGroupRead())
        {
            GetDayDataXXGroup(Session, listNumb, isByDate, maxRetroLength, datas, pProcessCallBack, IsOpenSes, valueType);
        }
        else
        {
            GetDayDataXXNormal(Session, listNumb, isByDate, maxRetroLength, datas, pProcessCallBack, IsOpenSes, valueType);
        }
    }

    private uint GetDataLastIndexMonth()
    {
        return (uint)Globals.ce;
    }

    /// <summary>
    /// Writes two outputs through pointers: DTcurr, the start of the period in progress, and param,
    /// the archive command name that SetDayData formats with a date.
    /// </summary>
    private unsafe void GetDTCurrAndParamName(SESSION Session, int valueType, DateTime* DTcurr, string* param)
    {
        checked
        {
            switch (valueType)
            {
                // Day archives take today's date derived from the time returned by
                // GetCurrentDTTime.
                case 0:
                    *DTcurr = ReadDataTools.GetCurrentDate(ReadDataTools.GetCurrentDTTime(Session));
                    *param = "EMD";
                    break;
                case 1:
                {
                    *param = "EMM";
                    dll.Read("BILNG(1)");
                    // The billing day arrives as hexadecimal text, so a reply of "1A" gives 26. A
                    // non-hex reply throws FormatException, and an empty reply throws before any
                    // archive is read.
                    var billingDay = int.Parse(dll.valuesArr[0], NumberStyles.HexNumber);
                    var currentDTTime2 = ReadDataTools.GetCurrentDTTime(Session);
                    var currentMonth = ReadDataTools.GetCurrentMonth(currentDTTime2, billingDay);
                    *DTcurr = currentMonth;
                    break;
                }
                case 2:
                {
                    *param = "EMY";
                    dll.Read("BILNG(1)");
                    var billingDay2 = int.Parse(dll.valuesArr[0], NumberStyles.HexNumber);
                    var currentDTTime = ReadDataTools.GetCurrentDTTime(Session);
                    var currentYear = ReadDataTools.GetCurrentYear(currentDTTime, billingDay2);
                    *DTcurr = currentYear;
                    break;
                }
            }
        }
    }

    private static unsafe void SetValueToDayData(string val, CData data, DateTime DTcurr, int cntInLST, bool isByDate, void* pProcessCallBack)
    {
        var v = Tools.ToDouble(val);
        SetValueToDayData(v, data, DTcurr, cntInLST, isByDate, pProcessCallBack);
    }

    private static unsafe void SetValueToDayData40(string val, CData40 data, DateTime DTcurr, int cntInLST, bool isByDate, void* pProcessCallBack)
    {
        var v = Tools.ToDouble(val);
        SetValueToDayData40(v, data, DTcurr, cntInLST, isByDate, pProcessCallBack);
    }

    //чтение архивов энергии: DLMS-обмена у протокола нет (ce308.Protocol говорит IEC 61107), читается как обычно
    private unsafe void GetDayDataXXDLMS(SESSION Session, int listNumb, bool isByDate, int maxRetroLength, System.Collections.Generic.List<CData> datas, void* pProcessCallBack, bool* IsOpenSes, int valueType)
    {
        // The chain runs through GetDayDataXXNormal into GetDayDataXXGroup, so a change there also
        // changes this route.
        GetDayDataXXNormal(Session, listNumb, isByDate, maxRetroLength, datas, pProcessCallBack, IsOpenSes, valueType);
    }

    //список дат архивов - частями по 10 (PLC)
    private unsafe void GetDayDataXXGroupPLC(SESSION Session, int listNumb, bool isByDate, int maxRetroLength, System.Collections.Generic.List<CData> datas, void* pProcessCallBack, bool* IsOpenSes, int valueType)
    {
        // IsOpenSes is shared by pointer with the caller, so whatever OpenSes records there is
        // visible after return.
        ReadDataTools.OpenSes(Session, IsOpenSes);
        // The list name is LST0 plus the list number, e.g. listNumb 2 gives LST02; maxRetroLength
        // is passed to the list reader as well.
        var dates = v0.SYMONStateItem.GetListPLC(Session, "LST0" + listNumb, maxRetroLength);
        SetDayData(Session, dates, isByDate, maxRetroLength, datas, pProcessCallBack, valueType);
    }

    //список дат архивов - групповым чтением с продолжением (ERR22)
    private unsafe void GetDayDataXXGroup(SESSION Session, int listNumb, bool isByDate, int maxRetroLength, System.Collections.Generic.List<CData> datas, void* pProcessCallBack, bool* IsOpenSes, int valueType)
    {
        ReadDataTools.OpenSes(Session, IsOpenSes);
        var dates = v0.SYMONStateItem.GetList(Session, "LST0" + listNumb, maxRetroLength);
        SetDayData(Session, dates, isByDate, maxRetroLength, datas, pProcessCallBack, valueType);
    }

    private unsafe void GetDayDataXXNormal(SESSION Session, int listNumb, bool isByDate, int maxRetroLength, System.Collections.Generic.List<CData> datas, void* pProcessCallBack, bool* IsOpenSes, int valueType)
    {
        GetDayDataXXGroup(Session, listNumb, isByDate, maxRetroLength, datas, pProcessCallBack, IsOpenSes, valueType);
    }

    //архивы по датам списка LST0n (не больше maxRetroLength): запись данных периода, который кончается в её DT,
    //берёт значение архива EMD/EMM/EMY(дата начала периода): сумма и тарифы по порядку (TariffID)
    private unsafe void SetDayData(SESSION Session, List<string> dates, bool isByDate, int maxRetroLength, List<CData> datas, void* pProcessCallBack, int valueType)
    {
        DateTime DTcurr;
        string param;
        // Read once before the loop, so for months and years the BILNG request is made once per
        // call.
        GetDTCurrAndParamName(Session, valueType, &DTcurr, &param);
        // Keeps only the first maxRetroLength entries; e.g. 150 day entries with a limit of 128
        // drop the last 22.
        if (dates.Count > maxRetroLength)
            dates.RemoveRange(maxRetroLength, dates.Count - maxRetroLength);
        // done holds parsed dates already handled, so a date listed twice triggers only one
        // archive request.
        var done = new List<DateTime>();
        foreach (var date in dates)
        {
            var dt = ReadDataTools.ToDate(date);
            if (done.Contains(dt))
                continue;
            done.Add(dt);
            // Matches records whose own period start lies in the same day, month or year as the
            // listed date, as decided by SamePeriod.
            var forDate = datas.FindAll(d => SamePeriod(ReadDataTools.GetPeriodStart(d.DT, valueType), dt, valueType));
            if (forDate.Count == 0)
                continue;
            // Counts every entry of the trimmed list with this date, duplicates included; a count
            // above 1 marks the record with state 8 in by-date mode.
            var cntInLST = dates.FindAll(d => ReadDataTools.ToDate(d) == dt).Count;
            // Only the part before the first comma is sent as the archive argument, e.g. "EMM(x)"
            // for an entry "x,y".
            var vals = ReadDataTools.ReadValues(Session, string.Format("{0}({1})", param, date.Split(',')[0]));
            foreach (var data in forDate)
            {
                // vals is indexed by TariffID; a record whose tariff has no element in the reply
                // is left as it was.
                if (data.TariffID < vals.Length)
                    SetValueToDayData(vals[data.TariffID], data, DTcurr, cntInLST, isByDate, pProcessCallBack);
            }
        }
    }

    //одни сутки, один месяц или один год
    private static bool SamePeriod(DateTime a, DateTime b, int valueType)
    {
        // valueType 0 compares year, month and day, 1 year and month, 2 year only; any other value
        // compares year and month.
        return a.Year == b.Year && (valueType == 2 || a.Month == b.Month) && (valueType != 0 || a.Day == b.Day);
    }

    //записи DATA40 начинаются полями DATA: читаются как DATA
    private unsafe void GetMonthDateFix40(SESSION Session, System.Collections.Generic.List<CData40> datas, void* pProcessCallBack, bool* IsOpenSes)
    {
        // Each DATA40 record is wrapped as a CData over the same pdata pointer and passed to the
        // monthly fixed read.
        GetMonthDateFix(Session, datas.ConvertAll(d => new CData((DATA*)d.pdata)), pProcessCallBack, IsOpenSes);
    }

    //значение архива в запись данных: по дате - сумма (8 - несколько значений), иначе - максимум; 2|16 - период не завершён
    private static unsafe void SetValueToDayData(double value, CData data, DateTime DTcurr, int cntInLST, bool isByDate, void* pProcessCallBack)
    {
        // State is reset on every call, so the flags left on a record are those of the last value
        // applied to it.
        data.State = 0;
        if (isByDate)
        {
            // By-date mode adds to what the record already holds: two matching dates with 5 and 3
            // on a record starting at 0 give 8. Otherwise the larger value is kept, so stored 4
            // and archive 2.5 leave 4.
            data.Value += value;
            if (cntInLST > 1)
                data.State |= 8;
        }
        else if (value > data.Value)
            data.Value = value;
        if (data.DT > DTcurr)
            data.State |= 2 | 16;
    }

    //записи DATA40 начинаются полями DATA: как у DATA
    private static unsafe void SetValueToDayData40(double value, CData40 data, DateTime DTcurr, int cntInLST, bool isByDate, void* pProcessCallBack)
    {
        SetValueToDayData(value, new CData((DATA*)data.pdata), DTcurr, cntInLST, isByDate, pProcessCallBack);
    }
}
