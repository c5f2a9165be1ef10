/*
 * One configuration item: a list of groups and a list of editors, plus its caption, visibility,
 * parent and type. Describer calls are routed by GroupID or EditorID, which are positions in those
 * lists, down to the group or editor concerned. ExecuteValue hands each group that has a requested
 * value to that group's own ExecuteValue. Init creates both lists, so an item built with the
 * parameterless constructor must call Init before anything else.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace zaltetra.config
{
	partial class CItem : IDisposable
	{
		private List<CGroup> groupList;
		private List<CEditor> editorList;

		private int CaptionID;
		private Byte Visible;
		private int ParentID;
		private Byte ItemType;

		public CItem(Int32 CaptionID, Byte Visible, Int32 ParentID, Byte ItemType)
		{
			Init(CaptionID, Visible, ParentID, ItemType);
		}
		public CItem()
		{
		}

		/// <summary>
		/// Disposes every editor that implements IDisposable, in list order.
		/// </summary>
		private void
			DisposeChildren()
		{
			int i;
			{
				IDisposable disposable = groupList as IDisposable;
				if (disposable != null)
					disposable.Dispose();
			}
			i = 0;
			if (0 < editorList.Count)
			{
				do
				{
					{
						IDisposable disposable = editorList[i] as IDisposable;
						if (disposable != null)
							disposable.Dispose();
					}
					i++;
				}
				while (i < editorList.Count);
			}//if
			{
				IDisposable disposable = editorList as IDisposable;
				if (disposable != null)
					disposable.Dispose();
			}
		}

		public void Init(Int32 CaptionID, Byte Visible, Int32 ParentID, Byte ItemType)
		{
			this.CaptionID = CaptionID;
			this.Visible = Visible;
			this.ParentID = ParentID;
			this.ItemType = ItemType;
			this.groupList = new List<CGroup>();
			this.editorList = new List<CEditor>();
		}

		/// <summary>
		/// Writes Visible at byte 0, ParentID at bytes 4-7, CaptionID at bytes 8-11 and ItemType at
		/// byte 12; CSection then adds the item ID at bytes 16-19.
		/// </summary>
		public unsafe void GetITEM_DESC(ITEM_DESC * ItemDesc)
		{
			*((Int32*)ItemDesc + 2) = CaptionID;
			*((Byte*)ItemDesc + 0) = Visible;
			*((Int32*)ItemDesc + 1) = ParentID;
			*((Byte*)ItemDesc + 12) = ItemType;
		}

		public unsafe void GetParameterSubGroupIndex(int GroupID, int ParameterID, Int32* pSubGroupIndex)
		{
			CGroup group = GetGroup(GroupID);
			group.GetParameterSubGroupIndex(ParameterID, pSubGroupIndex);
		}

		public unsafe void GetConfigDesc(CONFIG_DESC* pDesc)
		{
			pDesc->GroupCount = groupList.Count;
		}

		public unsafe void GetGroupDesc(int GroupID, GROUP_DESC* pDesc)
		{
			CGroup group = GetGroup(GroupID);
			group.GetGroupDesc(pDesc);
		}

		public unsafe void GetParameterDesc(int GroupID, int ParameterID, PARAMETER_DESC* pDesc)
		{
			CGroup group = GetGroup(GroupID);
			group.GetParameterDesc(ParameterID, pDesc);
		}

		public unsafe void GetValueDesc(int GroupID, int ValueID, int* pCaptionID)
		{
			CGroup group = GetGroup(GroupID);
			group.GetValueDesc(ValueID, pCaptionID);
		}

		public unsafe void GetValueEditor(int GroupID, int ParameterID, int ValueID, int* pEditorID)
		{
			CGroup group = GetGroup(GroupID);
			group.GetValueEditor(ParameterID, ValueID, pEditorID);
		}

		public void AddGroup(CGroup group)
		{
			groupList.Add(group);
		}

		/// <summary>
		/// Returns the editor's position, which is the EditorID that groups store and that
		/// GetEditorDesc indexes with; e.g. the third editor added returns 2.
		/// </summary>
		public int AddEditor(CEditor editor)
		{
			editorList.Add(editor);
			return editorList.Count - 1;
		}

		public void SetParentId(int ParentID)
		{
			this.ParentID = ParentID;
		}

		public unsafe void GetEditorCount(Int32* pCount)
		{
			*pCount = editorList.Count;
		}

		/// <summary>
		/// An EditorID outside 0..count-1 throws ArgumentOutOfRangeException.
		/// </summary>
		public unsafe void GetEditorDesc(int EditorID, EDITOR_DESC* pDesc)
		{
			CEditor editor = editorList[EditorID];
			editor.GetEditorDesc(pDesc);
		}

		public unsafe void GetEditorItemDesc(int EditorID, int ItemID, EDITOR_ITEM_DESC* pDesc)
		{
			CEditor editor = editorList[EditorID];
			editor.GetEditorItemDesc(ItemID, pDesc);
		}

		/// <summary>
		/// Groups are numbered by position. For each group, the first key that matches ConfigID and
		/// that GroupID (with any parameter and value) triggers one delegation, so a group runs
		/// once even when many of its values are requested.
		/// </summary>
		public unsafe void ExecuteValue(SESSION Session, Byte Action,Int32 ConfigID, Dictionary<string,IntPtr> cValueList, void * pProcessCallBack)
		{
			int GroupID = 0;
			if (0 < groupList.Count)
			{
				do
				{
					foreach (KeyValuePair<String, IntPtr> kvp in cValueList)
					{
						if (CSection.IsKeyValueContane(kvp.Key, ConfigID, GroupID, -1, -1))
						{
							GetGroup(GroupID).ExecuteValue(Session, Action, ConfigID, GroupID, cValueList, pProcessCallBack);
							break;
						}//if
					}
					GroupID++;
				}
				while (GroupID < groupList.Count);
			}//if
		}


		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				DisposeChildren();
			}
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			System.GC.SuppressFinalize(this);
		}
	}
}
