/*
 * Routes caller requests to the items held by the Section base, choosing an item by ID and casting
 * it to the kind the request needs: ConfigItem, JJournal, DataItem, CommandItem or StateItem.
 * Single-item calls look the item up through GetItem or itemsDict and simply forward. GetMCInfo,
 * GetData and GetStateValue walk a caller array of fixed-size records, gather for each item in
 * itemsList the records whose DataID equals its ItemID, and pass each non-empty group to that
 * item. GetDataInfo instead passes the whole array to every item. Helpers build and test four-part
 * comma-separated value keys.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using ZALTETRA.Config;
using ZALTETRA.Data;
using ZALTETRA.Journal;
using ZALTETRA.State;

namespace ZALTETRA
{
	internal class FuncSection : Section
	{
		/// <summary>
		/// Filled by CreateValueList with keys from MakeKeyValue that point at VALUE records in
		/// caller memory; it stays null until that method runs.
		/// </summary>
		private Dictionary<string, IntPtr> cValueList;

		/// <summary>
		/// If Init throws, flag stays false and base.Dispose(true) releases the base before the
		/// exception leaves the constructor; on success nothing is disposed here.
		/// </summary>
		public FuncSection()
		{
			bool flag = false;
			try
			{
				this.Init();
				flag = true;
			}
			finally
			{
				if (!flag)
				{
					base.Dispose(true);
				}
			}
		}

		/// <summary>
		/// Runs the base OnDelete step; Dispose(true) calls it before base disposal.
		/// </summary>
		private void Destroy()
		{
			base.OnDelete();
		}

		/// <summary>
		/// This and the other ConfigItem forwarders look the item up with GetItem and cast it, so
		/// an ID that names another kind of item raises InvalidCastException.
		/// </summary>
		public unsafe void GetParameterSubGroupIndex(int ConfigID, int GroupID, int ParameterID, int* pSubGroupIndex)
		{
			((ConfigItem)this.GetItem(ConfigID)).GetParameterSubGroupIndex(GroupID, ParameterID, pSubGroupIndex);
		}

		public unsafe void GetConfigDesc(int ConfigID, CONFIG_DESC* pDesc)
		{
			((ConfigItem)this.GetItem(ConfigID)).GetConfigDesc(pDesc);
		}

		public unsafe void GetGroupDesc(int ConfigID, int GroupID, GROUP_DESC* pDesc)
		{
			((ConfigItem)this.GetItem(ConfigID)).GetGroupDesc(GroupID, pDesc);
		}

		public unsafe void GetParameterDesc(int ConfigID, int GroupID, int ParameterID, PARAMETER_DESC* pDesc)
		{
			((ConfigItem)this.GetItem(ConfigID)).GetParameterDesc(GroupID, ParameterID, pDesc);
		}

		public unsafe void GetValueDesc(int ConfigID, int GroupID, int ValueID, int* pCaptionID)
		{
			((ConfigItem)this.GetItem(ConfigID)).GetValueDesc(GroupID, ValueID, pCaptionID);
		}

		public unsafe void GetValueEditor(int ConfigID, int GroupID, int ParameterID, int ValueID, int* pEditorID)
		{
			((ConfigItem)this.GetItem(ConfigID)).GetValueEditor(GroupID, ParameterID, ValueID, pEditorID);
		}

		public unsafe void GetEditorCount(int ConfigID, int* pCount)
		{
			((ConfigItem)this.GetItem(ConfigID)).GetEditorCount(pCount);
		}

		public unsafe void GetEditorDesc(int ConfigID, int EditorID, EDITOR_DESC* pDesc)
		{
			((ConfigItem)this.GetItem(ConfigID)).GetEditorDesc(EditorID, pDesc);
		}

		public unsafe void GetEditorItemDesc(int ConfigID, int EditorID, int ItemID, EDITOR_ITEM_DESC* pDesc)
		{
			((ConfigItem)this.GetItem(ConfigID)).GetEditorItemDesc(EditorID, ItemID, pDesc);
		}

		/// <summary>
		/// "{0:D}" writes plain decimal, so IDs 1, 2, 3, 4 give "1,2,3,4", and a negative ID keeps
		/// its minus sign.
		/// </summary>
		public static string MakeKeyValue(int ConfigID, int GroupID, int ParameterID, int ValueID)
		{
			object[] num = new object[] { ConfigID, GroupID, ParameterID, ValueID };
			return string.Format("{0:D},{1:D},{2:D},{3:D}", num);
		}

		/// <summary>
		/// Checks a key from MakeKeyValue against four IDs, where any ID below zero matches
		/// everything. Key "1,2,3,4" with (1, -1, 3, -1) returns true, but with (1, -1, 5, -1) it
		/// returns false. A part that is not a number makes int.Parse throw, and a key with too few
		/// parts throws once a missing part is read.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool IsKeyValueContane(string str, int ConfigID, int GroupID, int ParameterID, int ValueID)
		{
			char[] chrArray = new char[] { ',' };
			string[] strArrays = str.Split(chrArray);
			if (ConfigID >= 0 && int.Parse(strArrays[0]) != ConfigID)
			{
				return false;
			}
			if (GroupID >= 0 && int.Parse(strArrays[1]) != GroupID)
			{
				return false;
			}
			if (ParameterID >= 0 && int.Parse(strArrays[2]) != ParameterID)
			{
				return false;
			}
			if (ValueID < 0)
			{
				return true;
			}
			return int.Parse(strArrays[3]) == ValueID;
		}

		/// <summary>
		/// Rebuilds the key and reads it with the dictionary indexer, which throws
		/// KeyNotFoundException when the key is absent.
		/// </summary>
		public static IntPtr GetValueFomDict(Dictionary<string, IntPtr> values, int ConfigID, int GroupID, int ParameterID, int ValueID)
		{
			return values[FuncSection.MakeKeyValue(ConfigID, GroupID, ParameterID, ValueID)];
		}

		/// <summary>
		/// Records lie 32 bytes apart. The key is built from SourceID and index, followed by the
		/// ints at byte offsets 8 and 12 of each record as its third and fourth parts. A repeated
		/// key makes Dictionary.Add throw ArgumentException.
		/// </summary>
		private unsafe void CreateValueList(VALUE* pValue, uint Count)
		{
			this.cValueList = new Dictionary<string, IntPtr>(500);
			if (0 < Count)
			{
				// The cursor runs 8 bytes into each record, so the record start is found by
				// subtracting 8, and the two trailing key parts are read at the cursor and the
				// cursor plus 4.
				VALUE* valuePointer = (VALUE*)((byte*)pValue + 8);
				uint count = Count;
				do
				{
					VALUE* item = (VALUE*)((byte*)valuePointer - 8);
					IntPtr intPtr = new IntPtr((void*)item);
					this.cValueList.Add(FuncSection.MakeKeyValue(item->SourceID, item->index, *(int*)valuePointer, *(int*)((byte*)valuePointer + 4)), intPtr);
					valuePointer = (VALUE*)((byte*)valuePointer + 32);
					count--;
				}
				while (count > 0);
			}
		}

		private ConfigItem GetConfig(int ConfigID)
		{
			return (ConfigItem)this.GetItem(ConfigID);
		}

		public unsafe void GetJournalSourceCount(int JournalID, int* pCount)
		{
			((JJournal)this.GetItem(JournalID)).GetJournalSourceCount(pCount);
		}

		public unsafe void GetJournalSourceDesc(int JournalID, int Index, JOURNAL_SOURCE_DESC* pDesc)
		{
			((JJournal)this.GetItem(JournalID)).GetJournalSourceDesc(Index, pDesc);
		}

		public unsafe void GetEventValueCount(int JournalID, int* pCount)
		{
			((JJournal)this.GetItem(JournalID)).GetEventValueCount(pCount);
		}

		public unsafe void GetEventValueDesc(int JournalID, int ValueID, EVENT_VALUE_DESC* pDesc)
		{
			((JJournal)this.GetItem(JournalID)).GetEventValueDesc(ValueID, pDesc);
		}

		public unsafe void GetEventValueItemDesc(int JournalID, int ValueID, int ItemID, int* pCaptionID)
		{
			((JJournal)this.GetItem(JournalID)).GetEventValueItemDesc(ValueID, ItemID, pCaptionID);
		}

		/// <summary>
		/// Clears the shared static JournalSection.isOpenSes flag before the journal reads events;
		/// GetJournalEvents40 does the same.
		/// </summary>
		public unsafe void GetJournalEvents(SESSION Session, int JournalID, int SourceID, DATETIME StartDT, DATETIME EndDT, uint* pCount, void* pProcessCallBack)
		{
			JournalSection.isOpenSes = false;
			((JJournal)this.GetItem(JournalID)).GetJournalEvents(Session, SourceID, StartDT, EndDT, pCount, pProcessCallBack);
		}

		public unsafe void GetJournalEventDesc(int JournalID, int SourceID, int EventID, DATETIME* pEventDT, EVENT_VALUE* pValue, uint Count)
		{
			((JJournal)this.GetItem(JournalID)).GetJournalEventDesc(SourceID, EventID, pEventDT, pValue, Count);
		}

		public unsafe void GetJournalEventCode(int JournalID, int SourceID, int EventID, DATETIME* pEventDT, long* pCode)
		{
			((JJournal)this.GetItem(JournalID)).GetJournalEventCode(SourceID, EventID, pEventDT, pCode);
		}

		public unsafe void GetJournalEvents40(SESSION Session, int JournalID, int SourceID, uint* pCount, uint* pIndex, void* pProcessCallBack)
		{
			JournalSection.isOpenSes = false;
			((JJournal)this.GetItem(JournalID)).GetJournalEvents40(Session, SourceID, pCount, pIndex, pProcessCallBack);
		}

		public unsafe void GetJournalEventDesc40(int JournalID, int SourceID, uint EventIndex, DATETIME* pEventDT, EVENT_VALUE* pValue, uint Count)
		{
			((JJournal)this.GetItem(JournalID)).GetJournalEventDesc40(SourceID, EventIndex, pEventDT, pValue, Count);
		}

		private JJournal GetJournal(int ID)
		{
			return (JJournal)this.GetItem(ID);
		}

		/// <summary>
		/// Data and state lookups index itemsDict directly instead of calling GetItem.
		/// </summary>
		public unsafe void GetDataDesc(int DataID, DATA_DESC* pDesc)
		{
			((DataItem)this.itemsDict[DataID]).GetDataDesc(pDesc);
		}

		public unsafe void GetMCDesc(int DataID, int Index, MC_DESC* pDesc)
		{
			((DataItem)this.itemsDict[DataID]).GetMCDesc(Index, pDesc);
		}

		public unsafe void GetTariffDesc(int DataID, int Index, TARIFF_DESC* pDesc)
		{
			((DataItem)this.itemsDict[DataID]).GetTariffDesc(Index, pDesc);
		}

		/// <summary>
		/// Every item in itemsList receives the whole DATA_INFO array and Count, in list order,
		/// along with the same isOpenses pointer.
		/// </summary>
		public unsafe void GetDataInfo(SESSION Session, DATA_INFO* pDataInfo, uint Count, bool* isOpenses)
		{
			int num = 0;
			if (0 < this.itemsList.Count)
			{
				do
				{
					((DataItem)this.itemsList[num]).GetDataInfo(Session, pDataInfo, Count, isOpenses);
					num++;
				}
				while (num < this.itemsList.Count);
			}
		}

		/// <summary>
		/// MC_INFO records lie 20 bytes apart. For records with DataIDs 5, 7, 5 and items 5 and 7,
		/// item 5 gets pointers to the first and third records and item 7 to the second. An item
		/// with no match is not called, and the caller array is scanned once per item.
		/// </summary>
		public unsafe void GetMCInfo(SESSION Session, MC_INFO* pMCInfo, uint Count, void* pProcessCallBack, bool* isOpenses)
		{
			List<IntPtr> intPtrs;
			int num = 0;
			if (0 < this.itemsList.Count)
			{
				do
				{
					int itemID = this.itemsList[num].ItemID;
					intPtrs = new List<IntPtr>();
					intPtrs.Clear();
					if (0 < Count)
					{
						MC_INFO* dataID = pMCInfo;
						uint count = Count;
						do
						{
							if (dataID->DataID == itemID)
							{
								IntPtr intPtr = new IntPtr((void*)dataID);
								intPtrs.Add(intPtr);
							}
							dataID = (MC_INFO*)((byte*)dataID + 20);
							count--;
						}
						while (count > 0);
					}
					if (intPtrs.Count > 0)
					{
						((DataItem)this.itemsList[num]).GetMCInfo(Session, intPtrs, pProcessCallBack, isOpenses);
					}
					intPtrs.Clear();
					num++;
				}
				while (num < this.itemsList.Count);
			}
		}

		/// <summary>
		/// Uses the same grouping as GetMCInfo over 40-byte DATA records, wrapping each in a new
		/// CData before handing it to its item.
		/// </summary>
		public unsafe void GetData(SESSION Session, DATA* pData, uint Count, void* pProcessCallBack, bool* isOpenses)
		{
			int num = 0;
			if (0 < this.itemsList.Count)
			{
				do
				{
					List<CData> cDatas = new List<CData>();
					if (0 < Count)
					{
						DATA* dataID = pData;
						uint count = Count;
						do
						{
							if (dataID->DataID == this.itemsList[num].ItemID)
							{
								cDatas.Add(new CData(dataID));
							}
							dataID = (DATA*)((byte*)dataID + 40);
							count--;
						}
						while (count > 0);
					}
					if (cDatas.Count > 0)
					{
						((DataItem)this.itemsList[num]).GetData(Session, cDatas, pProcessCallBack, isOpenses);
					}
					num++;
				}
				while (num < this.itemsList.Count);
			}
		}

		private DataItem GetDATAItem(int DataID)
		{
			return (DataItem)this.itemsDict[DataID];
		}

		public unsafe void GetCommandEditorCount(int CommandID, int* pCount)
		{
			((ZALTETRA.Command.CommandItem)this.GetItem(CommandID)).GetEditorCount(pCount);
		}

		public unsafe void GetCommandEditorDesc(int CommandID, int EditorID, EDITOR_DESC* pDesc)
		{
			((ZALTETRA.Command.CommandItem)this.GetItem(CommandID)).GetEditorDesc(EditorID, pDesc);
		}

		public unsafe void GetCommandEditorItemDesc(int CommandID, int EditorID, int ItemID, EDITOR_ITEM_DESC* pDesc)
		{
			((ZALTETRA.Command.CommandItem)this.GetItem(CommandID)).GetEditorItemDesc(EditorID, ItemID, pDesc);
		}

		public unsafe void GetCommandValueCount(int CommandID, int* pCount)
		{
			((ZALTETRA.Command.CommandItem)this.GetItem(CommandID)).GetCommandValueCount(pCount);
		}

		public unsafe void GetCommandValueDesc(int CommandID, int ValueID, COMMAND_VALUE_DESC* pDesc)
		{
			((ZALTETRA.Command.CommandItem)this.GetItem(CommandID)).GetCommandValueDesc(ValueID, pDesc);
		}

		public unsafe void ExecuteCommand(SESSION Session, int CommandID, COMMAND_VALUE* pValue, uint Count)
		{
			((ZALTETRA.Command.CommandItem)this.GetItem(CommandID)).ExecuteCommand(Session, pValue, Count);
		}

		private ZALTETRA.Command.CommandItem GetCommandItem(int CommandID)
		{
			return (ZALTETRA.Command.CommandItem)this.GetItem(CommandID);
		}

		/// <summary>
		/// Writes the item's ViewersCount straight to the output instead of forwarding the pointer.
		/// </summary>
		public unsafe void GetViewerCount(int StateID, int* pCount)
		{
			*pCount = ((StateItem)this.itemsDict[StateID]).ViewersCount;
		}

		public unsafe void GetViewerDesc(int StateID, int ViewerID, VIEWER_DESC* pDesc)
		{
			((StateItem)this.itemsDict[StateID]).GetViewerDesc(ViewerID, pDesc);
		}

		public unsafe void GetViewerItemDesc(int StateID, int ViewerID, int ItemID, int* pCaptionID)
		{
			((StateItem)this.itemsDict[StateID]).GetViewerItemCaptionID(ViewerID, ItemID, pCaptionID);
		}

		public unsafe void GetStateGroupCount(int StateID, int* pCount)
		{
			*pCount = ((StateItem)this.itemsDict[StateID]).GroupsCount;
		}

		public unsafe void GetStateGroupDesc(int StateID, int GroupID, STATE_GROUP_DESC* pDesc)
		{
			((StateItem)this.itemsDict[StateID]).GetStateGroupDesc(GroupID, pDesc);
		}

		public unsafe void GetStateParameterDesc(int StateID, int GroupID, int ParameterID, int* pCaptionID)
		{
			*pCaptionID = ((StateItem)this.itemsDict[StateID]).GetStateParameterCaptionID(GroupID, ParameterID);
		}

		public unsafe void GetStateParameterSubGroupIndex(int StateID, int GroupID, int ParameterID, int* pSubGroupIndex)
		{
			*pSubGroupIndex = ((StateItem)this.itemsDict[StateID]).GetStateParameterSubGroupIndex(GroupID, ParameterID);
		}

		public unsafe void GetStateValueDesc(int StateID, int GroupID, int ValueID, int* pCaptionID)
		{
			*pCaptionID = ((StateItem)this.itemsDict[StateID]).GetStateValueCaptionID(GroupID, ValueID);
		}

		public unsafe void GetStateValueViewer(int StateID, int GroupID, int ParameterID, int ValueID, int* pViewerID)
		{
			*pViewerID = ((StateItem)this.itemsDict[StateID]).GetStateValueViewerID(GroupID, ParameterID, ValueID);
		}

		/// <summary>
		/// Uses the same grouping as GetMCInfo over 32-byte STATE_VALUE records and passes each
		/// group to its StateItem along with the callback pointer.
		/// </summary>
		public unsafe void GetStateValue(SESSION Session, STATE_VALUE* pValue, uint Count, void* pProcessCallBack)
		{
			List<IntPtr> intPtrs;
			int num = 0;
			if (0 < this.itemsList.Count)
			{
				do
				{
					intPtrs = new List<IntPtr>();
					intPtrs.Clear();
					if (0 < Count)
					{
						STATE_VALUE* dataID = pValue;
						uint count = Count;
						do
						{
							if (dataID->DataID == this.itemsList[num].ItemID)
							{
								IntPtr intPtr = new IntPtr((void*)dataID);
								intPtrs.Add(intPtr);
							}
							dataID = (STATE_VALUE*)((byte*)dataID + 32);
							count--;
						}
						while (count > 0);
					}
					if (intPtrs.Count > 0)
					{
						((StateItem)this.itemsList[num]).GetStateValue(Session, intPtrs, pProcessCallBack);
					}
					intPtrs.Clear();
					num++;
				}
				while (num < this.itemsList.Count);
			}
		}

		/// <summary>
		/// Reinterprets a stored pointer as a STATE_VALUE record with no check of any kind.
		/// </summary>
		public unsafe static STATE_VALUE* GetValue(IntPtr ptr)
		{
			return (STATE_VALUE*)((void*)ptr);
		}

		private StateItem GetStateItem(int StateID)
		{
			return (StateItem)this.itemsDict[StateID];
		}

		/// <summary>
		/// Destroy runs only when disposing, and the finally makes base.Dispose(true) run even if
		/// Destroy throws. The attribute lets corrupted-process-state exceptions reach handlers in
		/// this method.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.Destroy();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
	}
}
