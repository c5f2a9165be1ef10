namespace v1;

using ce308;
using ce308.Prot;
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

    private unsafe void GePAVERDataInfo(SESSION Session, DATA_INFO* pDataInfo, bool* IsOpenSes)
    {
        var v4 = !*IsOpenSes;
        if (v4)
        {
            dll.OpenSesWhithIdentif(Session, true);
            *IsOpenSes = true;
        }

        dll.Read("TAVER(1)");
        var taver = int.Parse(dll.valuesArr[0], NumberStyles.HexNumber);
        var isOpenSes = *IsOpenSes;
        if (isOpenSes)
        {
            dll.CloseSes();
            *IsOpenSes = false;
        }

        *(sbyte*)((nint)pDataInfo + 5L) = (sbyte)1;
        *(short*)((nint)pDataInfo + 6L) = (short)taver;
        *(sbyte*)((nint)pDataInfo + 4L) = (sbyte)7;
    }

    private unsafe void GetPAVERMCInfo(object sender, SESSION Session, bool* IsOpenSes, MC_INFO* pDesc)
    {
        *(int*)((nint)pDesc + 8L) = 3;
        *(int*)((nint)pDesc + 12L) = 57;
        *(int*)((nint)pDesc + 16L) = 10;
    }
}
