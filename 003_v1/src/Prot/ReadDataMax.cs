namespace v1;

using ce308;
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
                readCmd.AddTarif(num + 1320);
                num++;
            }
            while (num < 3);
            readCmd.AddMC(new DataMC(1100, 3, 1, 10, false));
            readCmd.OnGetData += GetMaxData;
            return readCmd;
        }
    }

    //чтение максимумов мощности - задача чтения данных
    private unsafe void GetMaxData(SESSION Session, System.Collections.Generic.List<CData> datas, void* pProcessCallBack, bool* IsOpenSes)
    {
        throw new System.NotImplementedException();
    }
}
