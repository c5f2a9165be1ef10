/*
 * Moves a decimal limit between slot 0 and the device as a BCD digit string with an implied
 * decimal point set by sender.Pointpos. Reading divides the decoded integer by 10^Pointpos.
 * Writing formats the double with Pointpos decimals, strips the separator and left-pads with zeros
 * to Maxlength.
 */
using System;
using ZALTETRA;
using ZALTETRA.Config;
using ZALTETRA.Information;
using ZALTETRA.Configurator;
using ZALTETRA.Communications;
using ZALTETRA.CommDevice;
using v1;
namespace v1
{
	class LossPhaseUILimit
	{
		private static String GetWriteFromDouble(double intvalue, int pointpos, int maxlength)
		{
			String rdata = "";

			// E.g. 230.5 with pointpos 2 and maxlength 6 goes "230.50" to "23050" to "023050".
			// Both "." and "," are removed because ToString uses the current culture's separator.
			// A result already longer than maxlength is returned unchanged.
			rdata = intvalue.ToString("F" + pointpos);
			rdata=rdata.Replace(".","");
			rdata=rdata.Replace(",","");
			if (rdata.Length < maxlength)
			{
				do
				{
					rdata = rdata.Insert(0, "0");
				} while (rdata.Length < maxlength);
			}
			return rdata;
		}

		public unsafe static void ReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
		{
			VALUE* v = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0);
			long? x = ConfigValue.BCD(ConfigValue.ReadDIString(Session, sender.Command));
			// E.g. BCD 23050 with Pointpos 2 gives 230.5.
			if (v != null && x != null)
				ConfigValue.SetDouble(v, x.Value / System.Math.Pow(10, sender.Pointpos));
		}
		public unsafe static void WriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
		{
			VALUE* v = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0);
			if (v != null && ConfigValue.WriteDIString(Session, sender.Command, GetWriteFromDouble(ConfigValue.GetDouble(v), sender.Pointpos, sender.Maxlength)))
				v->State = 1;
		}
	}
}
