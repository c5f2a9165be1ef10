/*
 * Builds the tariff-switch item. Init runs first, then a date-time editor and a 0..255 range
 * editor are registered in that order, and the groups refer to them by the literal indices 0 and
 * 1, which relies on these being the first two editors added. The first group holds one parameter
 * read and written by DatePerecl; the second holds six read-only parameters filled by
 * ParametrCurrentTariffStat.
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
	partial class CTarifPereclItem: ConfigItem
	{
		public CTarifPereclItem(int parentId): base()
		{
			// Dispose(true) runs only when InitTarifParacl throws.
			bool __completed = false;
			try
			{
				InitTarifParacl(parentId);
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

		void InitTarifParacl(int parentId)
		{
			Init(10, 3400, 1, parentId, 1, 1); 

			DateTimeEditor startTimeEditor = new DateTimeEditor("dd.MM.yyyy HH:mm"); 
			AddEditor(startTimeEditor);
			ZALTETRA.Config.IntRangeEditor timer_shablon = new ZALTETRA.Config.IntRangeEditor(0, 255); 
			AddEditor(timer_shablon);

			AddGroup(CreateGroupTariffPerecl(3401, 0));
			AddGroup(CreateGroupCurrentTariff(1));
		}
		unsafe ConfigGroup CreateGroupCurrentTariff(int EditorNN)
		{
			int i;
			ConfigGroup gr = new ConfigGroup(3415); 
			gr.AddValue(251); 
			// Six parameters 3402..3407 with access argument 0; only OnRead is attached.
			for (i = 0; i < 6; i++)
			{
				ConfigParametr c1 = new ConfigParametr((i + 3402), 0 /*byte*/, 1); 
				c1.OnRead += new ConfigParametr.ExecuteValueHandler(ParametrCurrentTariffStat.ReadValue); 
				c1.AddEditor(EditorNN); 
				gr.AddParametr(c1);
			}
			return gr;
		}
		//дата и время перехода на новые тарифные расписания
		unsafe ConfigGroup CreateGroupTariffPerecl(int CaptionID, int EditorDT)
		{
			ConfigGroup gr = new ConfigGroup(CaptionID);
			gr.AddValue(251);
			// The caption 3401 also serves as the parameter's first argument.
			ConfigParametr c1 = new ConfigParametr(CaptionID, 2, -1);
			c1.OnRead += new ConfigParametr.ExecuteValueHandler(DatePerecl.ReadValue);
			c1.OnWrite += new ConfigParametr.ExecuteValueHandler(DatePerecl.WriteValue);
			c1.AddEditor(EditorDT);
			gr.AddParametr(c1);
			return gr;
		}
	}
}
