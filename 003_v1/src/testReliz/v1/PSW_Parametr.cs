using System.Collections.Generic;
using ZALTETRA.Config;
using System;
using SESSION = System.IntPtr;
using ipVALUE = System.Collections.Generic.Dictionary<string, System.IntPtr>;
using item = System.Collections.Generic.KeyValuePair<string, System.IntPtr>;

// Синхронизация времени при включении питания
namespace v1
{
	class CPSWParametr
	{
	}
}
