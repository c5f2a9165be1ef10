namespace v1;

using System.Collections.Generic;
using ZALTETRA;
using ZALTETRA.Data;

// Показатели качества электроэнергии (данные 20) и несимметрия напряжений (данные 51);
// каналы - таблица Data_v1.createQual (MultitoolData.Data.cs).
internal partial class ReadDataQual
{
    /// <summary>
    /// Position i is channel 1500+i (45 entries), and the same order indexes qualValues. Types 24
    /// and 40 appear more than once.
    /// </summary>
    private static readonly int[] pqTypes = { 27, 28, 29, 34, 35, 36, 33, 57, 58, 59, 60, 61, 62, 63, 64, 65, 66, 67, 68, 69, 70, 71, 72,
        49, 50, 51, 52, 53, 54, 55, 56, 22, 23, 24, 24, 37, 38, 39, 30, 32, 31, 40, 40, 40, 40 };

    public ReadDataQual()
    {
    }

    public unsafe DataItem CreateItem(int id)
    {
        var readCmd = new DataItem(id, 1400, true);
        readCmd.InitDataItem(true, false, 0, 6, 1);
        readCmd.AddTarif(251);
        for (var i = 0; i < pqTypes.Length; i++)
        {
            // PQMSU 10 only for positions 7..30; all others get 0.
            readCmd.AddMC(new DataMC(1500 + i, 3, pqTypes[i], (i >= 7 && i < 31) ? 10 : 0, false));
        }
        // Channel 1545 is position 45, which matches the last qualValues entry.
        readCmd.AddMC(new DataMC(1545, 5, 10, 0, false));
        readCmd.OnGetData += GetQualData;
        return readCmd;
    }

    // несимметрия напряжений: каналы 1531-1534 таблицы качества (PQType 22-24)
    public unsafe DataItem CreateItemAsymmetryVola(int id)
    {
        var readCmd = new DataItem(id, 1400, true);
        readCmd.InitDataItem(true, false, 0, 6, 1);
        readCmd.AddTarif(251);
        // These four channels have MCID 0..3 in this item, so GetAsymmetryData adds offset 31 to
        // reach the ASYMU entries.
        for (var i = 31; i < 35; i++)
        {
            readCmd.AddMC(new DataMC(1500 + i, 3, pqTypes[i], 0, false));
        }
        readCmd.OnGetData += GetAsymmetryData;
        return readCmd;
    }

    // значение счётчика для каждого показателя таблицы качества (индекс - как в pqTypes, последний - 1545): "ИМЯ:номер значения",
    // "" - счётчик его не даёт
    private static readonly string[] qualValues =
    {
        "VOLTA:0", "VOLTA:1", "VOLTA:2",                    // напряжения фаз
        "CURRE:0", "CURRE:1", "CURRE:2",                    // токи фаз
        "FREQU:0",                                          // частота
        "POWPP:0", "POWPP:1", "POWPP:2", "POWEP:0",         // активная мощность фаз и сумма
        "POWPQ:0", "POWPQ:1", "POWPQ:2", "POWEQ:0",         // реактивная мощность фаз и сумма
        "", "", "", "",                                     // полная мощность
        "COS_f:0", "COS_f:1", "COS_f:2", "",                // коэффициенты мощности фаз и общий
        "", "", "", "", "", "", "", "",
        "ASYMU:0", "ASYMU:1", "ASYMU:2", "ASYMU:3",         // несимметрия напряжений
        "", "", "", "", "", "", "", "", "", "", ""          // коэффициенты искажения, отклонения напряжения и др.
    };

    // чтение показателей качества (текущие значения): показатель MCID - строка таблицы qualValues с номера first
    internal unsafe void GetQualData(SESSION Session, List<CData> datas, void* pProcessCallBack, bool* IsOpenSes)
    {
        GetQualData(Session, datas, IsOpenSes, 0);
    }

    // несимметрия напряжений - показатели 31-34 таблицы
    private unsafe void GetAsymmetryData(SESSION Session, List<CData> datas, void* pProcessCallBack, bool* IsOpenSes)
    {
        GetQualData(Session, datas, IsOpenSes, 31);
    }

    private unsafe void GetQualData(SESSION Session, List<CData> datas, bool* IsOpenSes, int first)
    {
        ReadDataTools.OpenSes(Session, IsOpenSes);
        var read = new Dictionary<string, string[]>();
        foreach (var data in datas)
        {
            // The offset must match the item: 0 for the full table, 31 for asymmetry.
            var index = first + data.MCID;
            // An empty entry means the meter gives no value, so the record is left unchanged.
            if (index >= qualValues.Length || qualValues[index].Length == 0)
                continue;
            var name = qualValues[index].Split(':')[0];
            var n = int.Parse(qualValues[index].Split(':')[1]);
            string[] vals;
            // One reply serves every channel that shares a name, for example the three phases of
            // VOLTA.
            if (!read.TryGetValue(name, out vals))
                read[name] = vals = ReadDataTools.ReadValues(Session, name + "()");
            // A value number beyond the reply, including an empty reply, leaves the record
            // unchanged.
            if (n < vals.Length)
            {
                data.Value = Tools.ToDouble(vals[n]);
                data.State = 0;
            }
        }
    }
}
