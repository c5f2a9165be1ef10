/*
 * Declare the unsafe callback signatures for requesting data, data info, MC info and information
 * records for a SESSION. Most of them return results through raw pointers and a bool* IsOpenSes.
 * GetDataLastIndexEventHandler is the only one that takes no arguments; it returns a UInt32.
 */
namespace ZALTETRA.Data
{
    using System;
    using System.Data.OleDb;
    using System.Collections.Generic;
    using ZALTETRA.Command;

    /// <summary>
    /// Each 40 and non-40 handler pair differs only in its list element type: CData40 versus CData.
    /// </summary>
    public unsafe delegate void GetData40ByMCEventHandler(SESSION Session, List<CData40> datas, void* pProcessCallBack, bool* IsOpenSes);
    public unsafe delegate void GetDataByMCEventHandler(SESSION Session, List<CData> datas, void* pProcessCallBack, bool* IsOpenSes);
    public unsafe delegate void GetDataInfoEventHandler(SESSION Session, DATA_INFO* pDataInfo, bool* IsOpenSes);
    public unsafe delegate void GetDataItem40EventHandler(SESSION Session, List<CData40> datas, void* pProcessCallBack, bool* IsOpenSes);
    public unsafe delegate void GetDataItemEventHandler(SESSION Session, List<CData> datas, void* pProcessCallBack, bool* IsOpenSes);
    public delegate UInt32 GetDataLastIndexEventHandler();
    public unsafe delegate void GetMCInfoEventHandler(Object sender, SESSION Session, bool* IsOpenSes, MC_INFO* pDesc);
}

namespace ZALTETRA.Information
{
    using System;
    using System.Collections.Generic;

    public unsafe delegate void GetInformationEventHandler(SESSION Session, INFO_DESC* pInfo, UInt32 Count, void* pProcessCallBack);
}
