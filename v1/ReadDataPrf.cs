/*
 * Builds the two load-profile items and reads their values. ReadTaver reads PROFI(1) once, keeping
 * the averaging period in minutes and up to six channel codes in static fields shared by every
 * instance. It then sets DataSection.readMC so later calls reuse them. The data handler maps each
 * record's MCID to a channel code, the code to a daily profile command, and the record's DT to an
 * interval index in that day's reply. The MC info handler reports the same channel code as the
 * measurement type.
 */
namespace v1;

using ce308;
using static ce308.Prot;
using System;
using System.Globalization;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Forms;
using ZALTETRA;
using ZALTETRA.Data;
using ZALTETRA.Prot.DLMS;

internal partial class ReadDataPrf
{
    /// <summary>
    /// Profile period in minutes; it stays 0 until PROFI(1) has been read.
    /// </summary>
    private static int taver;

    /// <summary>
    /// Channel codes by MC index; only elements 0..5 are written or read.
    /// </summary>
    private static byte[] profConfigfVal;

    private static string[] profObis;

    public ReadDataPrf()
    {
    }

    public unsafe DataItem CreateItem(int id, int captID)
    {
        var readCmd = new DataItem(id, captID, true);
        readCmd.InitDataItem(false, false, 1, 1, 30);
        readCmd.AddTarif(6002);
        // The first channel is created with false as its last argument, the other five with true.
        var dataMC = new DataMC(7916, 3, 1, 10, false);
        readCmd.AddMC(dataMC);
        var dataMC2 = new DataMC(7911, 3, 1, 10, true);
        readCmd.AddMC(dataMC2);
        var dataMC3 = new DataMC(7912, 3, 1, 10, true);
        readCmd.AddMC(dataMC3);
        var dataMC4 = new DataMC(7913, 3, 1, 10, true);
        readCmd.AddMC(dataMC4);
        var dataMC5 = new DataMC(7914, 3, 1, 10, true);
        readCmd.AddMC(dataMC5);
        var dataMC6 = new DataMC(7915, 3, 1, 10, true);
        readCmd.AddMC(dataMC6);
        checked
        {
            var num = 0;
            do
            {
                readCmd.MCList[num].OnGetMCInfo += GetProfMCInfo;
                num++;
            }
            while (num < 6);
            readCmd.OnGetData += GetProfData;
            readCmd.OnGetDataInfo += GetProfDataInfo;
            return readCmd;
        }
    }

    public unsafe DataItem CreateItemProfil25(int id, int captID)
    {
        var readCmd = new DataItem(id, captID, true);
        readCmd.InitDataItem(false, false, 1, 1, 30);
        readCmd.AddTarif(6002);
        // Same layout as CreateItem, except that the first channel's last argument is true and
        // data comes from GetProf25Data.
        var dataMC = new DataMC(7916, 3, 1, 10, true);
        readCmd.AddMC(dataMC);
        var dataMC2 = new DataMC(7911, 3, 1, 10, true);
        readCmd.AddMC(dataMC2);
        var dataMC3 = new DataMC(7912, 3, 1, 10, true);
        readCmd.AddMC(dataMC3);
        var dataMC4 = new DataMC(7913, 3, 1, 10, true);
        readCmd.AddMC(dataMC4);
        var dataMC5 = new DataMC(7914, 3, 1, 10, true);
        readCmd.AddMC(dataMC5);
        var dataMC6 = new DataMC(7915, 3, 1, 10, true);
        readCmd.AddMC(dataMC6);
        checked
        {
            var num = 0;
            do
            {
                readCmd.MCList[num].OnGetMCInfo += GetProfMCInfo;
                num++;
            }
            while (num < 6);
            readCmd.OnGetData += GetProf25Data;
            readCmd.OnGetDataInfo += GetProfDataInfo;
            return readCmd;
        }
    }

    private unsafe void ReadTaver(SESSION Session, bool* IsOpenSes, [MarshalAs(UnmanagedType.U1)] bool needClose)
    {
        // Once readMC is true nothing is read, so taver and the channel codes keep their last
        // values.
        var v = ZALTETRA.Data.DataSection.readMC;
        if (!v)
        {
            if (dll.IsDLMS())
            {
                this.ReadTaverDLMS(Session, IsOpenSes, needClose);
            }
            else
            {
                var v2 = !*IsOpenSes;
                if (v2)
                {
                    dll.OpenSesWhithIdentif(Session, true);
                    *IsOpenSes = true;
                }

                dll.Read("PROFI(1)");
                // The reply is split on ':', '-', '.' and ','. The first part is the period and
                // the next up to six parts are channel codes, all hexadecimal. For example,
                // "1E:1:2:3:4" gives taver 30 and codes 1, 2, 3, 4, 0, 0.
                var array = dll.valuesArr[0].Split(':', '-', '.', ',');
                taver = int.Parse(array[0], NumberStyles.HexNumber);
                checked
                {
                    var num2 = 0;
                    do
                    {
                        var num3 = num2 + 1 < array.Length ? int.Parse(array[num2 + 1], NumberStyles.HexNumber) : 0;
                        // Missing parts become 0; inside the checked block a code above 255 throws
                        // OverflowException on the byte cast.
                        profConfigfVal[num2] = (byte)num3;
                        num2++;
                    }
                    while (num2 < 6);
                    var isOpenSes = *IsOpenSes;
                    // needClose false lets the data handlers keep the session open for the profile
                    // reads that follow.
                    if (isOpenSes && needClose)
                    {
                        dll.CloseSes();
                        *IsOpenSes = false;
                    }
                }
            }

            ZALTETRA.Data.DataSection.readMC = true;
        }
    }

    internal unsafe void GetProfDataInfo(SESSION Session, DATA_INFO* pDataInfo, bool* IsOpenSes)
    {
        // needClose is true here, so ReadTaver closes the session after a read it performs.
        ReadTaver(Session, IsOpenSes, true);
        pDataInfo->PeriodType = 1;
        pDataInfo->PeriodCount = (ushort)taver;
        pDataInfo->ValType = 5;
    }

    /// <summary>
    /// Sets a DLMS selective-access range with selector 2; the same value bounds both ends of the
    /// range.
    /// </summary>
    private static unsafe void SetSelectParam(SelAccessParams* selParams_p, int fromEntry, int toEntry, int numbval)
    {
        selParams_p->FromEntry = fromEntry;
        selParams_p->ToEntry = toEntry;
        var value = (ushort)numbval;
        selParams_p->FromValue = value;
        selParams_p->ToValue = value;
        selParams_p->AccessSelector = 2;
    }

    /// <summary>
    /// An unknown status code, including 0, yields 1.
    /// </summary>
    private static uint GetDLMSState(int stat)
    {
        return stat switch
        {
            1 => 0U,
            2 => 16U,
            3 => 8U,
            4 => 4U,
            _ => 1U,
        };
    }

    static ReadDataPrf()
    {
        taver = 0;
        profConfigfVal = new byte[8];
        profObis = new string[8] { "", "", "", "", "", "", "", "" };
    }

    //профили по коду канала профиля (PROFI(1): период:коды каналов 1..6): 1 - активная прямая, 2 - активная обратная,
    //3 - реактивная прямая, 4 - реактивная обратная; значения суток - NAME(dd.mm.yy), по периоду профиля от 00:00
    private static readonly string[] profNames = { "GRAPE", "GRAPI", "GRAQE", "GRAQI" };

    //чтение профиля нагрузки: показатель (MCID) - канал профиля; запись периода, который кончается в её DT
    internal unsafe void GetProfData(SESSION Session, System.Collections.Generic.List<CData> datas, void* pProcessCallBack, bool* IsOpenSes)
    {
        ReadDataTools.OpenSes(Session, IsOpenSes);
        ReadTaver(Session, IsOpenSes, false);
        if (taver <= 0)
            return;
        // Caches each day's reply by command text, so records of the same channel and day cause
        // only one request.
        var days = new System.Collections.Generic.Dictionary<string, string[]>();
        foreach (var data in datas)
        {
            // Records with MCID 6 or above, or with a channel code outside 1..4, are skipped.
            var code = data.MCID < 6 ? profConfigfVal[data.MCID] : 0;
            if (code < 1 || code > profNames.Length)
                continue;
            // The interval start is taver minutes before DT, and it decides both the day requested
            // and the index.
            var start = data.DT.AddMinutes(-taver);
            var param = string.Format(CultureInfo.InvariantCulture, "{0}({1:dd.MM.yy})", profNames[code - 1], start);
            string[] vals;
            if (!days.TryGetValue(param, out vals))
                days[param] = vals = ReadDataTools.ReadValues(Session, param);
            // Example with taver 30: DT 10:30 gives start 10:00, 600 minutes, index 20. DT 00:00
            // gives start 23:30 of the previous day, index 47 in that day's list.
            var index = (int)(start - start.Date).TotalMinutes / taver;
            // An index beyond the reply length leaves the record unchanged.
            if (index < vals.Length)
            {
                data.Value = Tools.ToDouble(vals[index]);
                data.State = 0;
            }
        }
    }

    //профиль 25 - те же каналы профиля
    internal unsafe void GetProf25Data(SESSION Session, System.Collections.Generic.List<CData> datas, void* pProcessCallBack, bool* IsOpenSes)
    {
        GetProfData(Session, datas, pProcessCallBack, IsOpenSes);
    }

    //описание показателя - по коду его канала профиля (группа 3, тип - код канала)
    private unsafe void GetProfMCInfo(object sender, SESSION Session, bool* IsOpenSes, MC_INFO* pDesc)
    {
        // May trigger the PROFI(1) read, and does not close the session.
        ReadTaver(Session, IsOpenSes, false);
        var mcid = ((DataMC)sender).MCID;
        pDesc->PQGroup = 3;
        // MCID 6 or above reports type 0.
        pDesc->PQType = mcid < 6 ? profConfigfVal[mcid] : 0;
        pDesc->PQMSU = 10;
    }

    //DLMS-обмена у протокола нет (ce308.Protocol говорит IEC 61107): период и каналы профиля - из PROFI(1), как обычно
    private unsafe void ReadTaverDLMS(SESSION Session, bool* IsOpenSes, bool needClose)
    {
        // Opens the session through ReadDataTools.OpenSes, then splits and assigns the reply the
        // same way ReadTaver does.
        ReadDataTools.OpenSes(Session, IsOpenSes);
        dll.Read("PROFI(1)");
        var array = dll.valuesArr[0].Split(':', '-', '.', ',');
        taver = int.Parse(array[0], NumberStyles.HexNumber);
        for (var i = 0; i < 6; i++)
            profConfigfVal[i] = (byte)(i + 1 < array.Length ? int.Parse(array[i + 1], NumberStyles.HexNumber) : 0);
        if (*IsOpenSes && needClose)
        {
            dll.CloseSes();
            *IsOpenSes = false;
        }
    }
}
