/*
 * Declares handler signatures for data requests. Most receive a SESSION together with either a
 * list of CData or CData40 items or a pointer to an MC_INFO or DATA_INFO record, plus a bool
 * pointer named IsOpenSes. The list-based handlers also take an untyped callback pointer, and one
 * returns only an unsigned index.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Security;

namespace ZALTETRA.Data
{
	public delegate uint GetDataLastIndexEventHandler();

	public unsafe delegate void GetDataByMCEventHandler(SESSION Session, List<CData> datas, void* pProcessCallBack, bool* IsOpenSes);

	public unsafe delegate void GetDataItemEventHandler(SESSION Session, List<CData> datas, void* pProcessCallBack, bool* IsOpenSes);

	public unsafe delegate void GetData40ByMCEventHandler(SESSION Session, List<CData40> datas, void* pProcessCallBack, bool* IsOpenSes);

	public unsafe delegate void GetDataItem40EventHandler(SESSION Session, List<CData40> datas, void* pProcessCallBack, bool* IsOpenSes);

	public unsafe delegate void GetMCInfoEventHandler(object sender, SESSION Session, bool* IsOpenSes, MC_INFO* pDesc);

	public unsafe delegate void GetDataInfoEventHandler(SESSION Session, DATA_INFO* pDataInfo, bool* IsOpenSes);
}
