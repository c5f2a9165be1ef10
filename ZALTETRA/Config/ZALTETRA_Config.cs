/*
 * Declares an unsafe callback that carries configuration, group and parameter IDs, a
 * string-to-pointer value map and a REFRESH_VIEW pointer.
 */
using System;
using System.Data.OleDb;
using System.Collections.Generic;

namespace ZALTETRA.Config
{
    public unsafe delegate void ValuesStateUpdatedHandler(Object sender, Int32 ConfigID, Int32 GroupID, Int32 ParameterID, Dictionary<String, IntPtr> cValueList, REFRESH_VIEW* pView);
}
