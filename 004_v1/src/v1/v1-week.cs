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
			throw new System.NotImplementedException(); //обмен со счётчиком - задача чтения/записи параметров
		}
		public unsafe static void WriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
		{
			throw new System.NotImplementedException(); //обмен со счётчиком - задача чтения/записи параметров
		}
	}
}
