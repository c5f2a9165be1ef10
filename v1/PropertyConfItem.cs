/*
 * Builds the configuration tree of one item. It has five groups of parameters, each wired to the
 * handler classes that read, fill and write its values. Value editors are registered on the item
 * with AddEditor and attached to parameters by the returned id. The constructor runs Init and then
 * InitItem, which adds the CDWIN, DEP, WTI, WEN and WTR groups in that order. CStringParametr is a
 * parameter type that carries its own handlers for text values and maps NAME(n) to the n-th value
 * of the response.
 */
using System;
using System.Collections.Generic;
using ZALTETRA.Config;

namespace v1
{
	partial class CJKIItem : ConfigItem
	{
		//Параметры коммуникатора в разделе sectionType, в узле дерева parentId
		public CJKIItem(int idItem, byte sectionType, int parentId): this(idItem)
		{
			// this(idItem) finishes the whole build before the parent is set.
			SetParentID(parentId);
		}

		public CJKIItem(int idItem): base()
		{
			// bComplete stays false if Init or InitItem throws. The finally block then disposes
			// the half-built item while the exception still propagates.
			bool bComplete = false;
			try
			{
				Init(idItem, 5720, true);
				InitItem();
				bComplete = true;
			}
			finally
			{
				if (!bComplete)
				{
					Dispose(true);
				}
			}
		}
		// идентификация прибора
		unsafe void AddDEPGR()
		{
			ConfigGroup DEPGroup = new ConfigGroup(5780);
			DEPGroup.AddValue(6002);
			IntRangeEditor i0Item = new IntRangeEditor(0, 99);
			// AddEditor registers the editor on the item and returns its id, and the parameter
			// keeps only that id.
			int i0 = AddEditor(i0Item);
			// All DEP parameters use CHexParametr handlers. They differ only in name, caption and
			// range: 0–99, 0–39, 0–9, 1–20 and 0–12.
			ConfigParametr DEP01 = new ConfigParametr(5781, (byte)2, -1, "DEP01", -1) { OnRead = CHexParametr.ReadValue, OnWrite = CHexParametr.WriteValue, OnGetToRead = CHexParametr.GetToReadParam, OnSetReadData = CHexParametr.SetReadValue }; DEP01.AddEditor(i0);
			DEPGroup.AddParametr(DEP01);
			IntRangeEditor i1Item = new IntRangeEditor(0, 39);
			int i1 = AddEditor(i1Item);
			ConfigParametr DEP02 = new ConfigParametr(5782, (byte)2, -1, "DEP02", -1) { OnRead = CHexParametr.ReadValue, OnWrite = CHexParametr.WriteValue, OnGetToRead = CHexParametr.GetToReadParam, OnSetReadData = CHexParametr.SetReadValue }; DEP02.AddEditor(i1);
			DEPGroup.AddParametr(DEP02);
			IntRangeEditor i2Item = new IntRangeEditor(0, 9);
			int i2 = AddEditor(i2Item);
			ConfigParametr DEP03 = new ConfigParametr(5783, (byte)2, -1, "DEP03", -1) { OnRead = CHexParametr.ReadValue, OnWrite = CHexParametr.WriteValue, OnGetToRead = CHexParametr.GetToReadParam, OnSetReadData = CHexParametr.SetReadValue }; DEP03.AddEditor(i2);
			DEPGroup.AddParametr(DEP03);
			IntRangeEditor i3Item = new IntRangeEditor(1, 20);
			int i3 = AddEditor(i3Item);
			// DEP06 is added before DEP05 and is the only one with paramIndex3 set to 1.
			ConfigParametr DEP06 = new ConfigParametr(5786, (byte)2, -1, "DEP06", -1) { paramIndex3 = 1, OnRead = CHexParametr.ReadValue, OnWrite = CHexParametr.WriteValue, OnGetToRead = CHexParametr.GetToReadParam, OnSetReadData = CHexParametr.SetReadValue }; DEP06.AddEditor(i3);
			DEPGroup.AddParametr(DEP06);
			IntRangeEditor i4Item = new IntRangeEditor(0, 12);
			int i4 = AddEditor(i4Item);
			ConfigParametr DEP05 = new ConfigParametr(5785, (byte)2, -1, "DEP05", -1) { OnRead = CHexParametr.ReadValue, OnWrite = CHexParametr.WriteValue, OnGetToRead = CHexParametr.GetToReadParam, OnSetReadData = CHexParametr.SetReadValue }; DEP05.AddEditor(i4);
			DEPGroup.AddParametr(DEP05);
			AddGroup(DEPGroup);
		}
		// уставки определения типа ТН
		unsafe void AddWTIGroup()
		{
			ConfigGroup WTIGroup = new ConfigGroup(5787);
			WTIGroup.AddValue(6002);
			IntRangeEditor iNItem = new IntRangeEditor(5, 30);
			// One editor id serves both WTI parameters, so both share the 5–30 range.
			int iN = AddEditor(iNItem);
			ConfigParametr WTI01 = new ConfigParametr(5788, (byte)2, -1, "WTI01", -1) { OnRead = CHexParametr.ReadValue, OnWrite = CHexParametr.WriteValue, OnGetToRead = CHexParametr.GetToReadParam, OnSetReadData = CHexParametr.SetReadValue }; WTI01.AddEditor(iN);
			WTIGroup.AddParametr(WTI01);
			ConfigParametr WTI02 = new ConfigParametr(5789, (byte)2, -1, "WTI02", -1) { OnRead = CHexParametr.ReadValue, OnWrite = CHexParametr.WriteValue, OnGetToRead = CHexParametr.GetToReadParam, OnSetReadData = CHexParametr.SetReadValue }; WTI02.AddEditor(iN);
			WTIGroup.AddParametr(WTI02);
			AddGroup(WTIGroup);
		}
		// схема входов
		unsafe void AddWENGroup()
		{
			ConfigGroup WENGroup = new ConfigGroup(5790);
			WENGroup.AddValue(6004);
			int i;
			ConfigCheckEditor IW001 = new ConfigCheckEditor();
			// Four check items get captions 5791 to 5794.
			for (i = 0; i < 4; i++)
			{
				IW001.AddItem(i + 5791, 1);
			}
			int WEN0Id = AddEditor(IW001);
			// WEN01 and WEN02 share this check editor. They use CWENParametr, which requests
			// "WEN01()" or "WEN02()" and takes value 0.
			ConfigParametr WEN01 = new ConfigParametr(5798, (byte)2, -1, "WEN01", -1) { OnRead = CWENParametr.ReadValue, OnWrite = CWENParametr.WriteValue, OnGetToRead = CWENParametr.GetToReadParam, OnSetReadData = CWENParametr.SetReadValue }; WEN01.AddEditor(WEN0Id);
			WENGroup.AddParametr(WEN01);
			ConfigParametr WEN02 = new ConfigParametr(5799, (byte)2, -1, "WEN02", -1) { OnRead = CWENParametr.ReadValue, OnWrite = CWENParametr.WriteValue, OnGetToRead = CWENParametr.GetToReadParam, OnSetReadData = CWENParametr.SetReadValue }; WEN02.AddEditor(WEN0Id);
			WENGroup.AddParametr(WEN02);
			AddGroup(WENGroup);
		}
		// схема выходов
		unsafe void AddWTRGroup()
		{
			ConfigGroup WTRGroup = new ConfigGroup(5880);
			WTRGroup.AddValue(6004);
			int i;
			ConfigCheckEditor IW01 = new ConfigCheckEditor();
			// Eleven items with captions 5881 to 5891, plus 5892 and 5893 below, give 13 check
			// items in all.
			for (i = 0; i < 11; i++)
			{
				IW01.AddItem(i + 5881, 1);
			}
			IW01.AddItem(5892, 1);
			IW01.AddItem(5893, 1);
			int WEN0Id = AddEditor(IW01);
			// WTR parameters use CWTRParametr, which requests "NAME()" and takes value 0 of the
			// reply.
			ConfigParametr WTR01 = new ConfigParametr(5798, (byte)2, -1, "WTR01", -1) { OnRead = CWTRParametr.ReadValue, OnWrite = CWTRParametr.WriteValue, OnGetToRead = CWTRParametr.GetToReadParam, OnSetReadData = CWTRParametr.SetReadValue }; WTR01.AddEditor(WEN0Id);
			WTRGroup.AddParametr(WTR01);
			ConfigParametr WTR02 = new ConfigParametr(5799, (byte)2, -1, "WTR02", -1) { OnRead = CWTRParametr.ReadValue, OnWrite = CWTRParametr.WriteValue, OnGetToRead = CWTRParametr.GetToReadParam, OnSetReadData = CWTRParametr.SetReadValue }; WTR02.AddEditor(WEN0Id);
			WTRGroup.AddParametr(WTR02);
			AddGroup(WTRGroup);
		}
		void InitItem()
		{
			AddCDWinGr();
			AddDEPGR();
			AddWTIGroup();
			AddWENGroup();
			AddWTRGroup();
		}
		// окно связи CDWIN: кнопка и синхронизация (как в группе TRSUM, CDoubleCORTIItem)
		unsafe void AddCDWinGr()
		{
			ConfigGroup CDWinGroup = new ConfigGroup(0x170c);
			CDWinGroup.AddValue(0x1772);
			// The 0–65535 range is shared by both CDWIN parameters through one editor id.
			IntRangeEditor iWItem = new IntRangeEditor(0, 65535);
			int iW = AddEditor(iWItem);
			ConfigParametr CDWIN1 = new ConfigParametr(0x165c, (byte)2, -1, "CDWIN", -1) { OnRead = CDWIN_Parametr.ReadValue, OnWrite = CDWIN_Parametr.WriteValue, OnGetToRead = CDWIN_Parametr.GetToReadParam, OnSetReadData = CDWIN_Parametr.SetReadValue }; CDWIN1.AddEditor(iW);
			CDWinGroup.AddParametr(CDWIN1);
			// Both parameters are named "CDWIN", so they build the same "CDWIN()" request.
			// CDWIN_Parametr takes value 0 of the reply and CDWIN_Sync_Parametr takes value 1.
			ConfigParametr CDWIN2 = new ConfigParametr(0x165b, (byte)2, -1, "CDWIN", -1) { OnRead = CDWIN_Sync_Parametr.ReadValue, OnWrite = CDWIN_Sync_Parametr.WriteValue, OnGetToRead = CDWIN_Sync_Parametr.GetToReadParam, OnSetReadData = CDWIN_Sync_Parametr.SetReadValue }; CDWIN2.AddEditor(iW);
			CDWinGroup.AddParametr(CDWIN2);
			AddGroup(CDWinGroup);
		}
	}

	//string parameters
	class CStringParametr : ConfigParametr
	{
		//строковый параметр "NAME(idx)"
		public unsafe CStringParametr(String paramName, int paramIndex0, int CaptionID, byte ParamType, int SubGroupIndex)
			: base(CaptionID, ParamType, SubGroupIndex, paramName, paramIndex0)
		{
			// The constructor installs this class's own static handlers, so callers need not wire
			// OnRead and the rest. The base call also reorders the arguments.
			OnRead = ReadValue;
			OnWrite = WriteValue;
			OnGetToRead = GetToReadParam;
			OnSetReadData = SetReadValue;
		}

		public unsafe static List<string> GetToReadParam(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID,  int ParameterID, Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
		{
			List<string> ToReadParam = new List<string>();
			// State 0x01 gives an empty list, so nothing is requested again.
			if (ConfigSection.GetValueFomDict(cValueList, ConfigID, GroupID, ParameterID, 0)->State == 0x01) return ToReadParam;

			int iIndexParam = sender.paramIndex0;
			// A negative index asks for "NAME()". Any other index goes inside the parentheses, for
			// example "NAME(0)" or "NAME(3)".
			if (iIndexParam < 0)
			{
				ToReadParam.Add(string.Format("{0}()", sender.paramName));
				return ToReadParam;
			}
			ToReadParam.Add(string.Format("{0}({1})", sender.paramName, iIndexParam));
			return ToReadParam;
		}

		public unsafe static void ReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
		{
			// Each response array goes to SetValues, which picks one entry by Index.
			foreach (string request in GetToReadParam(sender, Session, ConfigID, GroupID, ParameterID, cValueList, pProcessCallBack))
				SetValues(sender, ConfigValue.Read(request), ConfigID, GroupID, ParameterID, cValueList);
		}
		public unsafe static void SetReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
		{
			// Group data fills the value only when ConfigValue.IsDone reports it is not done yet.
			if (!ConfigValue.IsDone(ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0)))
				SetValues(sender, ConfigValue.Group(sender.paramName), ConfigID, GroupID, ParameterID, cValueList);
		}
		public unsafe static void WriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
		{
			VALUE* v = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0);
			// The callback ignores the old text and returns the value's current text. State
			// becomes 1 only when WriteAt reports success.
			if (v != null && ConfigValue.WriteAt(sender.paramName, Index(sender), old => ConfigValue.GetText(v)))
				v->State = 1;
		}

		//значение NAME(n) - n-е значение ответа (с 1), NAME() - первое
		static int Index(ConfigParametr sender)
		{
			// paramIndex0 3 gives position 2, and 0 or any negative index gives position 0.
			return sender.paramIndex0 > 0 ? sender.paramIndex0 - 1 : 0;
		}

		//значение строкой: строка, число или дата - как велит редактор
		unsafe static void SetValues(ConfigParametr sender, string[] values, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList)
		{
			// When At yields null for the chosen position, the first value is used instead.
			ConfigValue.SetText(ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0), ConfigValue.At(values, Index(sender)) ?? ConfigValue.At(values, 0));
		}
	}

}
