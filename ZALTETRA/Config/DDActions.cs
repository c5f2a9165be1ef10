/*
 * Declares a handler signature that receives configuration, group and parameter IDs, a
 * string-keyed pointer map and a REFRESH_VIEW pointer.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Security;

namespace ZALTETRA.Config
{
	public unsafe delegate void ValuesStateUpdatedHandler(object sender, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, REFRESH_VIEW* pView);
}
