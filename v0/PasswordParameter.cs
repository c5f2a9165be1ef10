/*
 * A parameter whose read does nothing, so reading a password value leaves the value buffer
 * untouched.
 */
using System;
using System.Collections.Generic;

namespace v0
{
	class PasswordParameter : zaltetra.config.CParametr
	{
		unsafe public override void ReadValue(SESSION Session, Int32 ConfigID, Int32 GroupID, Int32 ParameterID, Dictionary<String,IntPtr> cValueList, void * pProcessCallBack)
		{
		}//empty
	}
}
