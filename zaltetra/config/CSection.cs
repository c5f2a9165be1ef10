/*
 * A top-level registry of configuration items keyed by ConfigID, where descriptor queries look up
 * the item and pass down to its groups and editors. ExecuteValue indexes a native VALUE array by
 * "config,group,parameter,value" keys, then walks items, groups and parameters. Each level passes
 * the same key dictionary down and runs only where a key matches, with negative IDs acting as
 * wildcards. The dictionary holds raw pointers into the caller's array and is cleared at the end
 * of the call.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace zaltetra.config
{
	partial class CSection : IDisposable
	{
		Dictionary<int, CItem> cItemList;
		Dictionary<String, IntPtr> cValueList;

		public CSection()//inits list of configuration
		{
			this.cItemList = new Dictionary<int, CItem>(500);
		}//end of inits memory

		/// <summary>
		/// Snapshots the values first, disposes each item, and then empties the dictionary.
		/// </summary>
		void DisposeItems()
		{

			int i = 0;
			List<CItem> items = new List<CItem>(cItemList.Values);
			if (0 < cItemList.Count)
			{
				do
				{
					{
						CItem cConfiguration = items[i];
						IDisposable d2 = cConfiguration;
						if (d2 != null)
							d2.Dispose();
					}
					i = i + 1;
				}
				while (i < cItemList.Count);
			}//if
			
			{
				cItemList.Clear();
				IDisposable d4 = cItemList as IDisposable;
				if (d4 != null)
					d4.Dispose();
			}
		}


		/// <summary>
		/// Dictionary.Add throws on a duplicate ConfigID; the return value is the new count minus
		/// one, not the ConfigID.
		/// </summary>
		public int AddConfig(int ConfigID, CItem config, int parentTreeId)
		{
			config.SetParentId(parentTreeId);
			cItemList.Add(ConfigID, config);
			return cItemList.Count - 1;
		}
		public int AddConfig(int ConfigID, CItem config)
		{
			cItemList.Add(ConfigID, config);
			return cItemList.Count - 1;
		}

		/// <summary>
		/// Creates a visible, parentless item of type 0 with no groups.
		/// </summary>
		public int AddTreeConfig(int ConfigID, int CaptionID)
		{
			CItem cItem = new CItem(CaptionID, 1, -1, 0);
			cItemList.Add(ConfigID, cItem);
			return cItemList.Count - 1;
		}
		public unsafe void GetItemCount(int* ItemsCount)
		{
			*ItemsCount = cItemList.Count;
		}
		/// <summary>
		/// ItemID is used as a dictionary key (a ConfigID), not a position; after the item writes
		/// its own fields, ItemID goes into bytes 16-19.
		/// </summary>
		public unsafe void GetItemDescription(int ItemID, ITEM_DESC* ItemDesc)
		{
			cItemList[ItemID].GetITEM_DESC(ItemDesc);
			*((int*)(ItemDesc) + 4) = ItemID;
		}

		public unsafe void GetParameterSubGroupIndex(int ConfigID, int GroupID, int ParameterID, int* pSubGroupIndex)
		{
			CItem cItem = GetConfig(ConfigID);
			cItem.GetParameterSubGroupIndex(GroupID, ParameterID, pSubGroupIndex);
		}
		public unsafe void GetConfigDesc(int ConfigID, CONFIG_DESC* pDesc)
		{
			CItem cItem = GetConfig(ConfigID);
			cItem.GetConfigDesc(pDesc);
		}

		public unsafe void GetGroupDesc(int ConfigID, int GroupID, GROUP_DESC* pDesc)
		{
			CItem cItem = GetConfig(ConfigID);
			cItem.GetGroupDesc(GroupID, pDesc);
		}

		public unsafe void GetParameterDesc(int ConfigID, int GroupID, int ParameterID, PARAMETER_DESC* pDesc)
		{
			CItem cItem = GetConfig(ConfigID);
			cItem.GetParameterDesc(GroupID, ParameterID, pDesc);
		}

		public unsafe void GetValueDesc(int ConfigID, int GroupID, int ValueID, int* pCaptionID)
		{
			CItem cItem = GetConfig(ConfigID);
			cItem.GetValueDesc(GroupID, ValueID, pCaptionID);
		}

		public unsafe void GetValueEditor(int ConfigID, int GroupID, int ParameterID, int ValueID, int* pEditorID)
		{
			CItem cItem = GetConfig(ConfigID);
			cItem.GetValueEditor(GroupID, ParameterID, ValueID, pEditorID);
		}

		public unsafe void GetEditorCount(int ConfigID, int* pCount)
		{
			CItem cItem = GetConfig(ConfigID);
			cItem.GetEditorCount(pCount);
		}

		public unsafe void GetEditorDesc(int ConfigID, int EditorID, EDITOR_DESC* pDesc)
		{
			CItem cItem = GetConfig(ConfigID);
			cItem.GetEditorDesc(EditorID, pDesc);
		}

		public unsafe void GetEditorItemDesc(int ConfigID, int EditorID, int ItemID, EDITOR_ITEM_DESC* pDesc)
		{
			CItem cItem = GetConfig(ConfigID);
			cItem.GetEditorItemDesc(EditorID, ItemID, pDesc);
		}

		/// <summary>
		/// CreateValueList has to run first, because the matching reads cValueList; an item runs
		/// once if any key carries its ConfigID.
		/// </summary>
		public unsafe void ExecuteValue(SESSION Session, Byte Action, VALUE* pValue, UInt32 Count, void * pProcessCallBack)
		{
			CreateValueList(pValue, Count);
			foreach (KeyValuePair<int, CItem> kvp in cItemList)
			{
				foreach (KeyValuePair<String, IntPtr> kvp2 in cValueList)
				{
					if (IsKeyValueContane(kvp2.Key, kvp.Key, -1, -1, -1))
					{

						GetConfig(kvp.Key).ExecuteValue(Session, Action, kvp.Key, cValueList, pProcessCallBack);
						break;

					}//if
				}
			}

			cValueList.Clear();
		}

		/// <summary>
		/// For example, (2, 0, 1, 3) gives "2,0,1,3".
		/// </summary>
		public static String MakeKeyValue(Int32 ConfigID, Int32 GroupID, Int32 ParameterID, Int32 ValueID)
		{
			return String.Format("{0:D},{1:D},{2:D},{3:D}", ConfigID, GroupID, ParameterID, ValueID);
		}

		/// <summary>
		/// A negative argument matches anything at that position, and a field is parsed only where
		/// its argument is non-negative; e.g. "2,0,1,3" matches (2, -1, -1, -1) but not (2, 1, -1,
		/// -1).
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool IsKeyValueContane(String str, Int32 ConfigID, Int32 GroupID, Int32 ParameterID, Int32 ValueID)
		{

			String[] strarr;
			char[] chrarr = new char[1];
			chrarr[0] = ',';
			strarr = str.Split(chrarr);
			if (ConfigID >= 0 && Int32.Parse(strarr[0]) != ConfigID)
			{
				return false;
			}

			if (GroupID >= 0 && Int32.Parse(strarr[1]) != GroupID)
			{
				return false;
			}

			if (ParameterID >= 0 && Int32.Parse(strarr[2]) != ParameterID)
			{
				return false;
			}

			if (ValueID >= 0 && Int32.Parse(strarr[3]) != ValueID)
			{
				return false;
			}

			return true;

		}

		/// <summary>
		/// Records lie 32 bytes apart, so record k sits at pValue + 32k because the +8 and the -8
		/// cancel out. A duplicate key throws ArgumentException, and a Count of 0 leaves an empty
		/// dictionary.
		/// </summary>
		unsafe private void CreateValueList(VALUE* pValue, UInt32 Count)
		{
			cValueList = new Dictionary<String, IntPtr>(500);
			if (0U < Count)
			{
				VALUE* value = (VALUE*)((Byte*)pValue + 8);
				UInt32 count = Count;
				do
				{
					VALUE* value2 = (VALUE*)((Byte*)value - 8);

					IntPtr ptr = new IntPtr(value2);
					cValueList.Add(MakeKeyValue(value2->ConfigID, value2->GroupID, value2->ParameterID, value2->ValueID), ptr);
					value = (VALUE*)((Byte*)value + 32);
					count--;
				}
				while (count > 0U);
			}
		}


		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				DisposeItems();
			}
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			System.GC.SuppressFinalize(this);
		}

	}//end of class
}//end of namespace
