/*
 * Builds the monthly power-maximum item with three tariffs and one measurement channel. Its
 * handler reads the month list LST05, then requests one MAXPE archive for each listed month that
 * has matching records.
 */
namespace v1;

using ce308;
using System.Collections.Generic;
using ZALTETRA;
using ZALTETRA.Data;

internal partial class ReadDataMax
{
    public ReadDataMax()
    {
    }

    public unsafe DataItem CreateItem(int id, int captID)
    {
        var readCmd = new DataItem(id, captID, true);
        readCmd.InitDataItem(true, false, 2, 4, 1);
        var num = 0;
        checked
        {
            do
            {
                // Tariff codes 1320, 1321 and 1322 are added in that order.
                readCmd.AddTarif(num + 1320);
                num++;
            }
            while (num < 3);
            readCmd.AddMC(new DataMC(1100, 3, 1, 10, false));
            readCmd.OnGetData += GetMaxData;
            return readCmd;
        }
    }

    //чтение максимумов мощности по месяцам списка LST05: MAXPE(01.mm.yy) - значение и время максимума;
    //запись месяца, который кончается в её DT, получает значение (сумма, тариф 0) и время максимума в DT
    private unsafe void GetMaxData(SESSION Session, System.Collections.Generic.List<CData> datas, void* pProcessCallBack, bool* IsOpenSes)
    {
        ReadDataTools.OpenSes(Session, IsOpenSes);
        List<string> months = v0.SYMONStateItem.GetList(Session, "LST05", 13);
        foreach (var month in months)
        {
            var dt = ReadDataTools.ToDate(month);
            // Only tariff-0 records are filled; a record matches when its period start for period
            // kind 1 equals the first day of the listed month.
            var forMonth = datas.FindAll(d => d.TariffID == 0 && ReadDataTools.GetPeriodStart(d.DT, 1) == new System.DateTime(dt.Year, dt.Month, 1));
            if (forMonth.Count == 0)
                continue;
            var vals = ReadDataTools.ReadValues(Session, string.Format("MAXPE({0})", month.Split(',')[0]));
            if (vals.Length == 0)
                continue;
            foreach (var data in forMonth)
            {
                data.Value = Tools.ToDouble(vals[0]);
                data.State = 0;
                // The second reply element, in dd.MM.yy,HH:mm form, overwrites the record's DT
                // field in place; any other shape makes ParseExact throw FormatException.
                if (vals.Length > 1)
                    Tools.SetDateToBuffer(&data.pdata->DT, System.DateTime.ParseExact(vals[1], "dd.MM.yy,HH:mm", System.Globalization.CultureInfo.InvariantCulture));
            }
        }
    }
}
