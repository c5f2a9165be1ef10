using System;
using System.Collections.Generic;



namespace ZALTETRA.Command
{
	/// <summary>
	/// A command argument holding the caption and editor ids reported to the host. ExecuteCommand
	/// does nothing here, and derived values override it.
	/// </summary>
	public class CommandValue
	{
		public CommandValue()
		{
		}
		public void Init(int captionID, int editorID)
		{
			this.captionID = captionID;
			this.editorID = editorID;
		}
		public unsafe void GetCommandValueDesc(COMMAND_VALUE_DESC* pDesc)
		{
			pDesc->CaptionID = captionID;
			pDesc->EditorID = editorID;
		}
		public virtual unsafe void ExecuteCommand(SESSION Session, COMMAND_VALUE* pValue)
		{
		}
		private int captionID = 0;
		private int editorID = 0;
	}
	internal partial class CommandItem : TreeItem, IDisposable
	{
		/// <summary>
		/// Values and editors are addressed by list position: ValueID indexes valueList and
		/// EditorID indexes editorList. Entries must not be removed or reordered once their ids
		/// have been reported.
		/// </summary>
		private System.Collections.Generic.List<CommandValue> valueList;
		private System.Collections.Generic.List<Config.ConfigEditor> editorList;
		private int CaptionID;
		private byte Visible;
		private int ParentID;
		private byte ItemType;
		private int itemID;
		/// <summary>
		/// Editors that implement IDisposable are disposed. Values are not disposed one by one.
		/// </summary>
		void ReleaseResources()
		{
			IDisposable valuesDisposable = valueList as IDisposable;
			if(valuesDisposable != null)
			{
				valuesDisposable.Dispose();
			}
			for(int editorIndex = 0; editorIndex < editorList.Count; editorIndex++)
			{
				IDisposable editorDisposable = editorList[editorIndex] as IDisposable;
				if(editorDisposable != null)
				{
					editorDisposable.Dispose();
				}
			}
			IDisposable editorsDisposable = editorList as IDisposable;
			if(editorsDisposable != null)
			{
				editorsDisposable.Dispose();
			}
		}
		public CommandItem(int itemID, int captionID, byte visible, int parentID, byte itemType, byte sectionType)
		{
			// Init runs before the lists are assigned, so both lists are still null while it runs.
			Init(itemID, captionID, visible, parentID, itemType, sectionType);
			valueList = new List<CommandValue>();
			editorList = new List<Config.ConfigEditor>();
		}
		public void AddValue(CommandValue value)
		{
			valueList.Add(value);
		}
		public int AddEditor(Config.ConfigEditor editor)
		{
			editorList.Add(editor);
			// The returned index is the EditorID that is later passed to GetEditorDesc and
			// GetEditorItemDesc.
			return editorList.Count - 1;
		}
		public unsafe void GetEditorCount(int* pCount)
		{
			*pCount = editorList.Count;
		}
		public unsafe void GetEditorDesc(int EditorID, EDITOR_DESC* pDesc)
		{
			// An EditorID outside 0..Count-1 throws ArgumentOutOfRangeException.
			editorList[EditorID].GetEditorDesc(pDesc);
		}
		public unsafe void GetEditorItemDesc(int EditorID, int ItemID, EDITOR_ITEM_DESC* pDesc)
		{
			editorList[EditorID].GetEditorItemDesc(ItemID, pDesc);
		}
		public CommandValue GetValue(int ValueID)
		{
			return valueList[ValueID];
		}
		public unsafe void GetCommandValueCount(int* pCount)
		{
			*pCount = valueList.Count;
		}
		public unsafe void GetCommandValueDesc(int ValueID, COMMAND_VALUE_DESC* pDesc)
		{
			GetValue(ValueID).GetCommandValueDesc(pDesc);
		}
		/// <summary>
		/// Walks Count consecutive COMMAND_VALUE records. Each record is routed by its own ValueID,
		/// not by its position in the buffer. A Count of 0 does nothing.
		/// </summary>
		public unsafe void ExecuteCommand(SESSION Session, COMMAND_VALUE* pValue, uint Count)
		{
			if(0u < Count)
			{
				COMMAND_VALUE* pCurrent = pValue;
				for(uint remaining = Count; 0u < remaining; remaining--)
				{
					GetValue(pCurrent->ValueID).ExecuteCommand(Session, pCurrent);
					pCurrent++;
				}
			}
		}
		private int ItemID
		{
			get
			{
				return itemID;
			}
			set
			{
				itemID = value;
			}
		}
		protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			if(disposing)
			{
				ReleaseResources();
			}
		}
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
	/// <summary>
	/// Every call casts the tree item to CommandItem. An item of any other type throws
	/// InvalidCastException.
	/// </summary>
	internal class CommandSection : Section
	{
		public unsafe void GetCommandEditorCount(int CommandID, int* pCount)
		{
			CommandItem commandItem = (CommandItem)GetItem(CommandID);
			commandItem.GetEditorCount(pCount);
		}
		public unsafe void GetCommandEditorDesc(int CommandID, int EditorID, EDITOR_DESC* pDesc)
		{
			((CommandItem)GetItem(CommandID)).GetEditorDesc(EditorID, pDesc);
		}
		public unsafe void GetCommandEditorItemDesc(int CommandID, int EditorID, int ItemID, EDITOR_ITEM_DESC* pDesc)
		{
			((CommandItem)GetItem(CommandID)).GetEditorItemDesc(EditorID, ItemID, pDesc);
		}
		public unsafe void GetCommandValueCount(int CommandID, int* pCount)
		{
			CommandItem commandItem = (CommandItem)GetItem(CommandID);
			commandItem.GetCommandValueCount(pCount);
		}
		public unsafe void GetCommandValueDesc(int CommandID, int ValueID, COMMAND_VALUE_DESC* pDesc)
		{
			((CommandItem)GetItem(CommandID)).GetCommandValueDesc(ValueID, pDesc);
		}
		public unsafe void ExecuteCommand(SESSION Session, int CommandID, COMMAND_VALUE* pValue, uint Count)
		{
			((CommandItem)GetItem(CommandID)).ExecuteCommand(Session, pValue, Count);
		}
		private CommandItem GetCommandItem(int CommandID)
		{
			return(CommandItem)GetItem(CommandID);
		}
	}
}
