/*
 * Builds a fixed configuration item. Init sets caption 3000, visible 1, no parent (-1) and type 1;
 * editors are then registered, and groups are created that refer to them by the index AddEditor
 * returns. The password group holds three password parameters that share one six-digit range
 * editor.
 */
using System;

namespace v0
{
	partial class CGeneralItem : zaltetra.config.CItem
	{
		void InitItem()
		{
			Init(3000, 1, -1, (Byte)1);
			zaltetra.config.ItemListEditor itemListEditor = new zaltetra.config.ItemListEditor();
			itemListEditor.AddItem(3025, 30);
			itemListEditor.AddItem(3026, 60);
			// Editor indices follow registration order: this list is 0, the two date editors below
			// are 1 and 2 (arguments are evaluated left to right), the summer/winter pair are 3
			// and 4, and the password range is 5.
			AddGroup(CreateTaverGroup(3001, AddEditor(itemListEditor)));


			zaltetra.config.LongRangeEditor longRangeEditor;
			zaltetra.config.DateTimeEditor dateTimeEditor, dateTimeEditor2;
			zaltetra.config.DateTimeEditor dateTimeEditor3 = new zaltetra.config.DateTimeEditor("день: dd; час: HH");
			dateTimeEditor2 = new zaltetra.config.DateTimeEditor("HH:mm");
			AddGroup(CreateFixedGroup(3070, AddEditor(dateTimeEditor3), AddEditor(dateTimeEditor2)));
			dateTimeEditor = new zaltetra.config.DateTimeEditor("месяц: MM; час: HH");
			zaltetra.config.ItemListEditor itemListEditor2 = new zaltetra.config.ItemListEditor();
			itemListEditor2.AddItem(5170, 0);
			itemListEditor2.AddItem(5171, 1);
			AddGroup(CreateGroupSummerWinter(5150, AddEditor(itemListEditor2), AddEditor(dateTimeEditor)));
			longRangeEditor = new zaltetra.config.LongRangeEditor(6, 6);
			AddGroup(CreateGroupPassword(5350, AddEditor(longRangeEditor)));
		}//inititem

		zaltetra.config.CGroup CreateGroupPassword(int CaptionID, int Editor)
		{
			zaltetra.config.CGroup cGroup = new zaltetra.config.CGroup(CaptionID);
			// One value column with caption 4050; all three parameters are edited through the same
			// editor index passed in.
			cGroup.AddValue(4050);
			PasswordParameter passwordParameter, passwordParameter2;

			PasswordParameter passwordParameter3 = new PasswordParameter(5351);
			passwordParameter3.AddEditor(Editor);
			passwordParameter2 = new PasswordParameter(5352);
			passwordParameter2.AddEditor(Editor);
			passwordParameter = new PasswordParameter(5353);
			passwordParameter.AddEditor(Editor);
			cGroup.AddParametr(passwordParameter3);
			cGroup.AddParametr(passwordParameter2);
			cGroup.AddParametr(passwordParameter);
			return cGroup;
		}

	}
}
