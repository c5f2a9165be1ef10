/*
 * Builds the average-power item and answers its info and data requests. The period length comes
 * from TAVER(1), and the value from a single POVEP() reply that is copied into every record.
 */
namespace v1;

using ce308;
using static ce308.Prot;
using System;
using System.Globalization;
using System.Windows.Forms;
using ZALTETRA;
using ZALTETRA.Data;

internal partial class ReadDataPaver
{
    public ReadDataPaver()
    {
    }

    public unsafe DataItem CreateItem(int id)
    {
        var readCmd = new DataItem(id, 7930, true);
        readCmd.InitDataItem(false, false, 7, 1, 30);
        readCmd.AddTarif(6002);
        readCmd.AddMC(new DataMC(7930, 3, 57, 10, false));
        readCmd.OnGetData += GetPOVEPData;
        readCmd.OnGetDataInfo += GePAVERDataInfo;
        readCmd.MCList[0].OnGetMCInfo += GetPAVERMCInfo;
        readCmd.OnGetDataLastIndex += this.GetDataLastIndexOne;
        readCmd.OnGetData40 += GetPAVERData40;
        return readCmd;
    }

    private uint GetDataLastIndexOne()
    {
        return 1U;
    }

    /// <summary>
    /// Opens a session with identification when none is open and closes it after the read, so the
    /// caller's session is closed on return even if it was open before.
    /// </summary>
    private unsafe void GePAVERDataInfo(SESSION Session, DATA_INFO* pDataInfo, bool* IsOpenSes)
    {
        var v4 = !*IsOpenSes;
        if (v4)
        {
            dll.OpenSesWhithIdentif(Session, true);
            *IsOpenSes = true;
        }

        dll.Read("TAVER(1)");
        // TAVER is hexadecimal text, so "1E" gives a period count of 30.
        var taver = int.Parse(dll.valuesArr[0], NumberStyles.HexNumber);
        var isOpenSes = *IsOpenSes;
        if (isOpenSes)
        {
            dll.CloseSes();
            *IsOpenSes = false;
        }

        pDataInfo->PeriodType = 1;
        pDataInfo->PeriodCount = (ushort)taver;
        pDataInfo->ValType = 7;
    }

    private unsafe void GetPAVERMCInfo(object sender, SESSION Session, bool* IsOpenSes, MC_INFO* pDesc)
    {
        pDesc->PQGroup = 3;
        pDesc->PQType = 57;
        pDesc->PQMSU = 10;
    }

    //чтение средней мощности за последний период усреднения TAVER: POVEP
    private unsafe void GetPOVEPData(SESSION Session, System.Collections.Generic.List<CData> datas, void* pProcessCallBack, bool* IsOpenSes)
    {
        ReadDataTools.OpenSes(Session, IsOpenSes);
        var vals = ReadDataTools.ReadValues(Session, "POVEP()");
        // An empty reply returns early and leaves all records unchanged.
        if (vals.Length == 0)
            return;
        foreach (var data in datas)
        {
            // The same first value goes to every record, whatever its DT.
            data.Value = Tools.ToDouble(vals[0]);
            data.State = 0;
        }
    }

    //записи DATA40 начинаются полями DATA: читаются как DATA
    private unsafe void GetPAVERData40(SESSION Session, System.Collections.Generic.List<CData40> datas, void* pProcessCallBack, bool* IsOpenSes)
    {
        // Each DATA40 record is wrapped over its pdata pointer and read as ordinary data.
        GetPOVEPData(Session, datas.ConvertAll(d => new CData((DATA*)d.pdata)), pProcessCallBack, IsOpenSes);
    }
}
