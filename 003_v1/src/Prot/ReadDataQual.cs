namespace v1;

using System.Collections.Generic;
using ZALTETRA;
using ZALTETRA.Data;

// Показатели качества электроэнергии (данные 20) и несимметрия напряжений (данные 51);
// каналы - таблица Data_v1.createQual (004 Result/v1/MultitoolData.Data.cs).
internal partial class ReadDataQual
{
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
            readCmd.AddMC(new DataMC(1500 + i, 3, pqTypes[i], (i >= 7 && i < 31) ? 10 : 0, false));
        }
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
        for (var i = 31; i < 35; i++)
        {
            readCmd.AddMC(new DataMC(1500 + i, 3, pqTypes[i], 0, false));
        }
        readCmd.OnGetData += GetQualData;
        return readCmd;
    }

    // чтение показателей качества - задача чтения данных
    private unsafe void GetQualData(SESSION Session, List<CData> datas, void* pProcessCallBack, bool* IsOpenSes)
    {
        throw new System.NotImplementedException();
    }
}
