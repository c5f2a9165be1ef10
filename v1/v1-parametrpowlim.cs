/*
 * Reads and writes a power limit record of four BCD fields at 04.09.0B.(ParameterID+1). Field
 * gives each field's start and digit count: 2, 6, 2 and 4 digits, 14 in all. Field 1 carries four
 * implied decimals and maps to a double; the other fields map to longs. IsExecutedValue scans
 * indices 0..4 through ConfigSection.GetValueFomDict and reports whether any value it returns has
 * State 1.
 */
using System;
using System.Collections.Generic;
using ZALTETRA;
using ZALTETRA.Config;
using ZALTETRA.Information;
using ZALTETRA.Configurator;
using ZALTETRA.Communications;
using ZALTETRA.CommDevice;
using v1;
namespace v1
{
	class ParametrPowLimFull
	{
		unsafe static bool IsExecutedValue(int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList)
		{
			int ValueID = 0;
			do
			{
				VALUE* pValue = ConfigSection.GetValueFomDict(cValueList, ConfigID, GroupID, ValueID, 1);
				if ((pValue != null) && (pValue->State == 1))
					return true;
				ValueID++;
			} while (ValueID < 5);
			return false;
		}

		public unsafe static void ReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
		{
			string hex = ConfigValue.ReadDIString(Session, ConfigValue.DI(0x04, 0x09, 0x0B, ParameterID + 1));
			// A reply shorter than 14 characters cannot hold all four fields, so the read is
			// dropped.
			if (hex == null || hex.Length < 14)
				return;
			for (int i = 0; i < 4; i++)
			{
				// A field that fails to decode is skipped and its slot keeps its value.
				long? x = ConfigValue.BCD(hex.Substring(Field[i, 0], Field[i, 1]));
				if (x == null)
					continue;
				VALUE* v = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, i);
				// E.g. field 1 digits "012500" give 12500 / 10000 = 1.25.
				if (i == 1) ConfigValue.SetDouble(v, x.Value / 10000.0); else ConfigValue.SetLong(v, x.Value);
			}
		}
		public unsafe static void WriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
		{
			string hex = "";
			for (int i = 0; i < 4; i++)
			{
				VALUE* v = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, i);
				if (v == null)
					return;
				// Field 1 is scaled by 10000 and rounded, e.g. 1.25 becomes 12500 and then
				// "012500". A missing slot returns before anything is sent.
				hex += ConfigValue.ToBCD(i == 1 ? (long)System.Math.Round(ConfigValue.GetDouble(v) * 10000) : ConfigValue.GetLong(v), Field[i, 1]);
			}
			// All four slots are marked together, and only after a successful write.
			if (ConfigValue.WriteDIString(Session, ConfigValue.DI(0x04, 0x09, 0x0B, ParameterID + 1), hex))
				for (int i = 0; i < 4; i++)
					ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, i)->State = 1;
		}

		//поля записи предела (идентификатор и поля выбраны здесь): начало и число цифр BCD
		static readonly int[,] Field = { { 0, 2 }, { 2, 6 }, { 8, 2 }, { 10, 4 } };
	}
}
