/*
 * Builds the general settings item. The constructor calls Init and then InitGeneral, which
 * registers each editor with AddEditor and hands the returned index to a Create...Group helper.
 * Each helper wraps one or more parameters in a group with column value 251 and attaches
 * read/write handlers from the v1 parameter classes. Most parameters also receive a dotted
 * identifier string such as "04.00.06.FF".
 */
using ZALTETRA;
using ZALTETRA.Config;
using ZALTETRA.Information;
using ZALTETRA.Configurator;
using ZALTETRA.Communications;
using ZALTETRA.CommDevice;
using v1;

namespace v1
{
	class CGeneralItem: ConfigItem
	{
		public CGeneralItem(int idItem, byte sectionType): base()
		{
			// Dispose(true) runs only if Init or InitGeneral throws before __completed is set.
			bool __completed = false;
			try
			{
				Init(idItem, 252, 1, -1, 1, sectionType);
				InitGeneral();
				__completed = true;
			}
			finally
			{
				if (!__completed)
				{
					Dispose(true);
				}
			}
		}

		void InitGeneral()
		{
			// Seven choices listed in ascending value order 1..60; an item's position in the list,
			// not its value, is the itemID the editor reports.
			ZALTETRA.Config.IntListEditor tavEditor = new ZALTETRA.Config.IntListEditor(); 
			tavEditor.AddItem(3027, 1);
			tavEditor.AddItem(3028, 3);
			tavEditor.AddItem(3030, 5);
			tavEditor.AddItem(3032, 10);
			tavEditor.AddItem(3033, 15);
			tavEditor.AddItem(3025, 30);
			tavEditor.AddItem(3026, 60);
			AddGroup(CreateTaverGroup(3001, AddEditor(tavEditor))); 

			{
				ZALTETRA.Config.IntListEditor reactClock = new ZALTETRA.Config.IntListEditor(); 
				int z;
				// Four choices, values 0..3 with captions 5301..5304.
				for (z = 0; z < 4; z++)
				{
					reactClock.AddItem(z + 5301, z);
				}
				AddGroup(CreateReactEnergyGroup(5300, AddEditor(reactClock)));

				//Интерфейс ИМП
				ZALTETRA.Config.IntListEditor impEditor = new ZALTETRA.Config.IntListEditor();
				int e;
				int id=0;
				// The loop runs for e = 1 and then e = 0, so caption 5311 maps to value 1 and
				// caption 5312 to value 0.
				for (e = 1; e > -1; e--)
				{
					impEditor.AddItem(id + 5311, e);
					id++;
				}
				AddGroup(CreateImpGroup(5310, AddEditor(impEditor)));
			}

			// Both limits are 6, matching the six password digits that PasswordParameter's comment
			// describes.
			ZALTETRA.Config.PasswordEditor password_shablon = new ZALTETRA.Config.PasswordEditor(6, 6); 
			AddGroup(CreateGroupPassword(653, AddEditor(password_shablon)));
		}

		/// <summary>
		/// Builds one parameter with caption 5310 on "04.00.06.FF". CreateReactEnergyGroup passes
		/// the same string but uses handlers with other bit arguments (2,1 here, 0,3 there).
		/// </summary>
		unsafe ConfigGroup CreateImpGroup(int CaptionID, int impEditor_ID)
		{
			ConfigGroup group = new ConfigGroup(CaptionID);
			group.AddValue(251);
			ConfigParametr pr0 = new ConfigParametr(5310, 2, -1, "04.00.06.FF");
			pr0.OnRead += new ConfigParametr.ExecuteValueHandler(ParametrImpOut.ReadValue);
			pr0.OnWrite += new ConfigParametr.ExecuteValueHandler(ParametrImpOut.WriteValue);
			pr0.AddEditor(impEditor_ID);
			group.AddParametr(pr0);
			return group;
		}

		unsafe ConfigGroup CreateReactEnergyGroup(int CaptionID, int reactEditor_ID)
		{
			ConfigGroup group = new ConfigGroup(CaptionID);
			group.AddValue(251);
			ConfigParametr pr0 = new ConfigParametr(5300, 2, -1, "04.00.06.FF");
			pr0.OnRead += new ConfigParametr.ExecuteValueHandler(ParametrReactEnergy.ReadValue);
			pr0.OnWrite += new ConfigParametr.ExecuteValueHandler(ParametrReactEnergy.WriteValue);
			pr0.AddEditor(reactEditor_ID);
			group.AddParametr(pr0);
			return group;
		}
			
		/// <summary>
		/// Builds two parameters that share the DateParam handlers but differ in their identifier
		/// strings and operation objects (BilingDateOperation, DailyFreezingTimeOperation). Each
		/// parameter gets its own editor index.
		/// </summary>
		unsafe ConfigGroup CreateFixedGroup(int CaptionID, int EBiling, int EFixTime)
		{
			ConfigGroup group = new ConfigGroup(CaptionID);
			group.AddValue(251);
			ConfigParametr pr0 = new ConfigParametr(3060, 2, -1, "04.00.0B.01", new BilingDateOperation()); //Дата биллинга
			pr0.OnRead += new ConfigParametr.ExecuteValueHandler(DateParam.ReadValue);
			pr0.OnWrite += new ConfigParametr.ExecuteValueHandler(DateParam.WriteValue);
			pr0.AddEditor(EBiling);
			ConfigParametr pr1 = new ConfigParametr(3061, 2, -1, "04.00.12.03", new DailyFreezingTimeOperation()); //Суточный час
			pr1.OnRead += new ConfigParametr.ExecuteValueHandler(DateParam.ReadValue);
			pr1.OnWrite += new ConfigParametr.ExecuteValueHandler(DateParam.WriteValue);
			pr1.AddEditor(EFixTime);
			group.AddParametr(pr0);
			group.AddParametr(pr1);
			return group;
		}

		unsafe ConfigGroup CreateTaverGroup(int CaptionID, int ETaver)
		{
			ConfigGroup group = new ConfigGroup(CaptionID);
			group.AddValue(251);
			ConfigParametr pr0 = new ConfigParametr(3001, 2, -1, "06.80.00.04", 1);
			pr0.OnRead += new ConfigParametr.ExecuteValueHandler(IntParameter.ReadValue);
			pr0.OnWrite += new ConfigParametr.ExecuteValueHandler(IntParameter.WriteValue);
			pr0.AddEditor(ETaver);
			group.AddParametr(pr0);
			return group;
		}

		/// <summary>
		/// Builds three parameters (651, 652, 655) that share one editor and have only OnWrite
		/// attached. PasswordParameter turns ParameterID 0, 1 and 2 into levels 0, 1 and 4.
		/// </summary>
		unsafe ConfigGroup CreateGroupPassword(int CaptionID, int Editor)
		{
			ConfigGroup group = new ConfigGroup(CaptionID);
			group.AddValue(251);
			ConfigParametr pr0 = new ConfigParametr(651, 1, -1);
			pr0.OnWrite += new ConfigParametr.ExecuteValueHandler(PasswordParameter.WriteValue);
			pr0.AddEditor(Editor);
			ConfigParametr pr1 = new ConfigParametr(652, 1, -1);
			pr1.OnWrite += new ConfigParametr.ExecuteValueHandler(PasswordParameter.WriteValue);
			pr1.AddEditor(Editor);
			ConfigParametr pr2 = new ConfigParametr(655, 1, -1);
			pr2.OnWrite += new ConfigParametr.ExecuteValueHandler(PasswordParameter.WriteValue);
			pr2.AddEditor(Editor);
			group.AddParametr(pr0);
			group.AddParametr(pr1);
			group.AddParametr(pr2);
			return group;
		}
	}
}
