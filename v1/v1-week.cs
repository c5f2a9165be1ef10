/*
 * Converts a week table row between a 14-character hex string and seven tariff values in slots
 * 0..6. WeekValue keeps them in gr, and the string form puts gr[6] first, then gr[0]..gr[5].
 * ParametrWeek reverses the parsed bytes into a buffer, and WeekValue's byte constructor undoes
 * that reversal, so reading and writing use the same layout.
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
	class WeekValue
	{
		public int[] gr = new int[7];

		/// <summary>
		/// Takes row index from a buffer of 7-byte rows: byte id+6 goes to gr[6] and bytes id+5..id
		/// fill gr[0]..gr[5].
		/// </summary>
		public WeekValue(byte[] b, int index)
		{
			int id = index * 7;
			gr[6] = b[id + 6];
			gr[0] = b[id + 5];
			gr[1] = b[id + 4];
			gr[2] = b[id + 3];
			gr[3] = b[id + 2];
			gr[4] = b[id + 1];
			gr[5] = b[id];
		}

		public WeekValue()
		{
			int i;
			for (i = 0; i < 7; i++)
			{
				gr[i] = 0;
			}
		}

		public String GetWriteValue()
		{
			int index;
			String addnull = "";
			index = gr[6];
			// E.g. gr = {1,2,3,4,5,6,0} gives "00010203040506".
			addnull = addnull + index.ToString("X2");
			for (int i = 0; i < 6; i++)
			{
				index = gr[i];
				addnull = addnull + index.ToString("X2");
			}
			return addnull;
		}

		public bool isnull()
		{
			for (int i = 0; i < 7; i++)
			{
				if (gr[i] != 0)
				{
					return false;
				}
			}
			return true;
		}


	}

	class ParametrWeek
	{
		public unsafe static void ReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
		{
			string hex = ConfigValue.ReadDIString(Session, Table(sender, ParameterID));
			// A reply shorter than 14 characters holds fewer than seven bytes, so the read is
			// dropped.
			if (hex == null || hex.Length < 14)
				return;
			byte[] b = new byte[7];
			for (int i = 0; i < 7; i++)
				b[6 - i] = System.Convert.ToByte(hex.Substring(2 * i, 2), 16);
			WeekValue w = new WeekValue(b, 0);
			for (int i = 0; i < 7; i++)
				ConfigValue.SetLong(ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, i), w.gr[i]);
		}
		public unsafe static void WriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
		{
			WeekValue w = new WeekValue();
			for (int i = 0; i < 7; i++)
			{
				VALUE* v = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, i);
				// A missing slot ends the write before anything is sent.
				if (v == null)
					return;
				w.gr[i] = (int)ConfigValue.GetLong(v);
			}
			// All seven slots are marked only after a successful write.
			if (ConfigValue.WriteDIString(Session, Table(sender, ParameterID), w.GetWriteValue()))
				for (int i = 0; i < 7; i++)
					ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, i)->State = 1;
		}

		//недельный график n набора NumTable (идентификатор выбран здесь по образцу суточных таблиц)
		static byte[] Table(ZALTETRA.Config.ConfigParametr sender, int ParameterID)
		{
			return ConfigValue.DI(0x04, 0x01 + sender.NumTable, 0x01, ParameterID + 1);
		}
	}
}
