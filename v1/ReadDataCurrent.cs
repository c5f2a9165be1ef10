namespace v1;

using System.Collections.Generic;
using ZALTETRA;
using ZALTETRA.Data;

// Текущие показания энергии (данные 5) и каналы учёта архивов энергии (ReadDataArhiv).
internal partial class ReadDataCurrent
{
    public ReadDataCurrent()
    {
    }

    public unsafe DataItem CreateItem(int id, int captID)
    {
        var readCmd = new DataItem(id, captID, true);
        readCmd.InitDataItem(true, false, 4, 6, 1);
        AddArhiveChanelAndValue(readCmd);
        readCmd.OnGetData += GetCurrentData;
        return readCmd;
    }

    // каналы и тарифы архивов энергии: те же, что у данных максимальной мощности (ReadDataMax) - тарифы 1320..,
    // канал 1100 (PQGroup 3, PQType 1, PQMSU 10)
    public static void AddArhiveChanelAndValue(DataItem readCmd)
    {
        for (var num = 0; num < 3; num++)
        {
            readCmd.AddTarif(num + 1320);
        }
        readCmd.AddMC(new DataMC(1100, 3, 1, 10, false));
    }

    // чтение текущих показаний энергии ET0PE (сумма и тарифы по порядку, как в архивах EMD/EMM/EMY)
    private unsafe void GetCurrentData(SESSION Session, List<CData> datas, void* pProcessCallBack, bool* IsOpenSes)
    {
        // The session stays open after this call; the caller closes it by *IsOpenSes.
        ReadDataTools.OpenSes(Session, IsOpenSes);
        var vals = ReadDataTools.ReadValues(Session, "ET0PE()");
        foreach (var data in datas)
        {
            // Only sum-level records (MCID 0) are filled. TariffID indexes the ET0PE reply in
            // order, so tariff 0 takes the first value. A tariff beyond the reply length keeps its
            // previous value and state.
            if (data.MCID == 0 && data.TariffID < vals.Length)
            {
                data.Value = Tools.ToDouble(vals[data.TariffID]);
                data.State = 0;
            }
        }
    }
}
