using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;


namespace ZALTETRA.State
{
	public partial class StateParametr : IDisposable
	{
		/// <summary>
		/// The caption and subgroup default to -1 in the field initialisers; here both are replaced
		/// by the arguments.
		/// </summary>
		public StateParametr(int captionID, int subGroupIndex)
		{
			this.captionID = captionID;
			this.subGroupIndex = subGroupIndex;
			viewersList = new System.Collections.Generic.List<int>();
		}
		void ReleaseResources()
		{
			viewersList.Clear();
			IDisposable viewersDisposable = viewersList as IDisposable;
			if(viewersDisposable != null)
			{
				viewersDisposable.Dispose();
			}
		}
		/// <summary>
		/// The position in this list is the ValueID that GetViewer uses. AddViewer calls must
		/// therefore follow the order of the group's values.
		/// </summary>
		public void AddViewer(int viewerID)
		{
			viewersList.Add(viewerID);
		}
		public event StateParametr.GetStateValueExecute OnGetStateValue
		{
			// Synchronized locks the instance, so concurrent subscribe and unsubscribe calls
			// cannot lose a handler.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				onGetStateValue = (StateParametr.GetStateValueExecute)Delegate.Combine(onGetStateValue, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				onGetStateValue = (StateParametr.GetStateValueExecute)Delegate.Remove(onGetStateValue, value);
			}
		}
		[SpecialName]
		protected unsafe void raise_OnGetStateValue(char* value0, STATE_VALUE* value1)
		{
			// Copying the delegate to a local keeps a concurrent removal from nulling it between
			// the check and the call.
			StateParametr.GetStateValueExecute getStateValueExecute = onGetStateValue;
			if(getStateValueExecute != null)
			{
				getStateValueExecute(value0, value1);
			}
		}
		public int CaptionID
		{
			get
			{
				return captionID;
			}
			set
			{
				captionID = value;
			}
		}
		public int ParametrID
		{
			get
			{
				return parametrID;
			}
			set
			{
				parametrID = value;
			}
		}
		public int SubGroupIndex
		{
			get
			{
				return subGroupIndex;
			}
			set
			{
				subGroupIndex = value;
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
		private GetStateValueExecute onGetStateValue;
		private int captionID = -1;
		private int parametrID;
		private int subGroupIndex = -1;
		private List<int> viewersList;
		/// <summary>
		/// Ident is a null-terminated wide string; the handler fills the STATE_VALUE in place.
		/// </summary>
		public unsafe delegate void GetStateValueExecute(char* Ident, STATE_VALUE* value);
	}
	public partial class StateGroup : IDisposable
	{
		public StateGroup(int captionID)
		{
			readAll = false;
			this.captionID = captionID;
			parametersList = new System.Collections.Generic.List<StateParametr>();
			valuesList = new System.Collections.Generic.List<int>();
		}
		void ReleaseResources()
		{
			// The count check before the do/while keeps an empty list from being indexed. Each
			// parameter is disposed before the list is cleared.
			int parametrIndex = 0;
			if(0 < parametersList.Count)
			{
                do
                {
                    IDisposable parametr = parametersList[parametrIndex];
                    if (parametr != null)
                    {
                        parametr.Dispose();
                    }
                    parametrIndex++;
                } while (parametrIndex < parametersList.Count);
			}
			parametersList.Clear();
			IDisposable parametersDisposable = parametersList as IDisposable;
			if(parametersDisposable != null)
			{
				parametersDisposable.Dispose();
			}
			valuesList.Clear();
			IDisposable valuesDisposable = valuesList as IDisposable;
			if(valuesDisposable != null)
			{
				valuesDisposable.Dispose();
			}
		}
		public void AddValue(int valueID)
		{
			valuesList.Add(valueID);
		}
		public void AddParametr(StateParametr parametr)
		{
			parametersList.Add(parametr);
			// ParametrID is the position in parametersList, which StateGroup.GetStateValue matches
			// against STATE_VALUE.ParameterID. For example, the third parameter added gets 2.
			parametr.ParametrID = parametersList.Count - 1;
		}
		public event StateGroup.GetGroupValueExecute OnGetGroupValue
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				onGetGroupValue = (StateGroup.GetGroupValueExecute)Delegate.Combine(onGetGroupValue, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				onGetGroupValue = (StateGroup.GetGroupValueExecute)Delegate.Remove(onGetGroupValue, value);
			}
		}
		[SpecialName]
		protected unsafe void raise_OnGetGroupValue(object value0, SESSION value1, System.Collections.Generic.List<IntPtr> value2, void* value3, bool* value4)
		{
			// The local copy guards against a concurrent unsubscribe, as in raise_OnGetStateValue.
			StateGroup.GetGroupValueExecute getGroupValueExecute = onGetGroupValue;
			if(getGroupValueExecute != null)
			{
				getGroupValueExecute(value0, value1, value2, value3, value4);
			}
		}
		public int CaptionID
		{
			get
			{
				return captionID;
			}
			set
			{
				captionID = value;
			}
		}
		public int GroupID
		{
			get
			{
				return groupID;
			}
			set
			{
				groupID = value;
			}
		}
		public int ParameterCount
		{
			get
			{
				return parametersList.Count;
			}
		}
		public int ValueCount
		{
			get
			{
				return valuesList.Count;
			}
		}
		public bool ReadAll
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get
			{
				return readAll;
			}
			[param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			set
			{
				readAll = value;
			}
		}
		/// <summary>
		/// Only the pointer is stored. Dispose never frees or clears it.
		/// </summary>
		public unsafe ushort* @params
		{
			get
			{
				return pParams;
			}
			set
			{
				pParams = value;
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
		private GetGroupValueExecute onGetGroupValue;
		private int captionID = -1;
		private int groupID;
		private List<StateParametr> parametersList;
		private List<int> valuesList;
		private bool readAll = false;
		private unsafe ushort* pParams;
		/// <summary>
		/// The handler sets *IsOpenSes to true when it opens a session that the caller must close.
		/// </summary>
		public unsafe delegate void GetGroupValueExecute(object sender, SESSION Session, System.Collections.Generic.List<IntPtr> values, void* pProcessCallBack, bool* IsOpenSes);
	}
	public partial class StateItem : TreeItem, IDisposable
	{
		public StateItem(int itemID, int captionID, byte visible, int parentID, byte itemType, byte sectionType)
		{
			Init(itemID, captionID, visible, parentID, itemType, sectionType);
			groupsList = new System.Collections.Generic.List<StateGroup>();
			editorList = new System.Collections.Generic.List<Config.ConfigEditor>();
		}
		/// <summary>
		/// Groups are disposed first and then editors. Both lists are then cleared.
		/// </summary>
		void ReleaseResources()
		{
			int groupIndex = 0;
			if(0 < groupsList.Count)
			{
                do
                {
                    IDisposable group = groupsList[groupIndex];
                    if (group != null)
                    {
                        group.Dispose();
                    }
                    groupIndex++;
                } while (groupIndex < groupsList.Count);
			}
			groupsList.Clear();
			IDisposable groupsDisposable = groupsList as IDisposable;
			if(groupsDisposable != null)
			{
				groupsDisposable.Dispose();
			}
            for (int editorIndex = 0; editorIndex < editorList.Count; editorIndex++ )
            {
                IDisposable editorDisposable = editorList[editorIndex] as IDisposable;
                if (editorDisposable != null)
                {
                    editorDisposable.Dispose();
                }
            }
			editorList.Clear();
			IDisposable editorsDisposable = editorList as IDisposable;
			if(editorsDisposable != null)
			{
				editorsDisposable.Dispose();
			}
		}
		public unsafe void GetViewerDesc(int ViewerID, VIEWER_DESC* pDesc)
		{
            editorList[ViewerID].GetViewerDesc(pDesc);
		}
		public unsafe void GetViewerItemCaptionID(int ViewerID, int ItemID, int* pCaptionID)
		{
            editorList[ViewerID].GetViewerItemDesc(ItemID, pCaptionID);
		}
        /// <summary>
        /// The OnBefoRead handler receives the full value list before any group is read.
        /// </summary>
        public virtual unsafe void GetStateValue(SESSION Session, System.Collections.Generic.List<IntPtr> values, void* pProcessCallBack)
		{
			StateItem.StateValueExecute stateValueExecute = this.onBefor;
			if(stateValueExecute != null)
			{
				stateValueExecute(Session, values, pProcessCallBack);
			}
			for(int groupIndex = 0; groupIndex < groupsList.Count; groupIndex++)
			{
                // Each group receives only the values whose GroupID equals its own. Values that
                // match no group are never read, and a group with no matching values is not
                // called.
                System.Collections.Generic.List<IntPtr> list = new List<IntPtr>();
				for(int valueIndex = 0; valueIndex < values.Count; valueIndex++)
				{
					if(StateSection.GetValue(values[valueIndex])->GroupID == groupsList[groupIndex].GroupID)
					{
						list.Add(values[valueIndex]);
					}
				}
				if(list.Count > 0)
				{
					groupsList[groupIndex].GetStateValue(Session, list, pProcessCallBack);
				}
			}
		}
		public event StateItem.StateValueExecute OnBefoRead
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				onBefor = (StateItem.StateValueExecute)Delegate.Combine(onBefor, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				onBefor = (StateItem.StateValueExecute)Delegate.Remove(onBefor, value);
			}
		}
		[SpecialName]
		protected unsafe void raise_OnBefoRead(SESSION value0, System.Collections.Generic.List<IntPtr> value1, void* value2)
		{
			StateItem.StateValueExecute stateValueExecute = onBefor;
			if(stateValueExecute != null)
			{
				stateValueExecute(value0, value1, value2);
			}
		}
		public void AddGroup(StateGroup group)
		{
			groupsList.Add(group);
			// GroupID is the group's position in groupsList, and values select their group by this
			// number.
			group.GroupID = groupsList.Count - 1;
		}
		public int AddViewer(Config.ConfigEditor editor)
		{
			editorList.Add(editor);
			// The returned index is the ViewerID used by GetViewerDesc and GetViewerItemCaptionID.
			return editorList.Count - 1;
		}
		public int ViewersCount
		{
			get
			{
				return editorList.Count;
			}
		}
		public int GroupsCount
		{
			get
			{
				return groupsList.Count;
			}
		}
		public int CaptionID
		{
			get
			{
				return captionID;
			}
			set
			{
				captionID = value;
			}
		}
		/// <summary>
		/// This does the same initialisation as the full constructor. After the parameterless
		/// constructor, it must run before any member that touches groupsList or editorList.
		/// </summary>
		protected void InitItem(int itemID, int captionID, byte visible, int parentID, byte itemType, byte sectionType)
		{
			Init(itemID, captionID, visible, parentID, itemType, sectionType);
			groupsList = new System.Collections.Generic.List<StateGroup>();
			editorList = new System.Collections.Generic.List<Config.ConfigEditor>();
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
		private StateValueExecute onBefor;
		private int captionID;
		private System.Collections.Generic.List<StateGroup> groupsList;
		private System.Collections.Generic.List<Config.ConfigEditor> editorList;

        /// <summary>
        /// Neither list is allocated here; see InitItem.
        /// </summary>
        public StateItem()
        {
        }
		public unsafe delegate void StateValueExecute(SESSION Session, System.Collections.Generic.List<IntPtr> values, void* pProcessCallBack);
	}
	public partial class StateSection : Section
	{
		/// <summary>
		/// StateID is the item's ItemID, the dictionary key, not its position in the section.
		/// </summary>
		public unsafe void GetViewerCount(int StateID, int* pCount)
		{
			StateItem stateItem = GetStateItem(StateID);
			*pCount = stateItem.ViewersCount;
		}
		public unsafe void GetViewerDesc(int StateID, int ViewerID, VIEWER_DESC* pDesc)
		{
			GetStateItem(StateID).GetViewerDesc(ViewerID, pDesc);
		}
		public unsafe void GetViewerItemDesc(int StateID, int ViewerID, int ItemID, int* pCaptionID)
		{
			GetStateItem(StateID).GetViewerItemCaptionID(ViewerID, ItemID, pCaptionID);
		}
		public unsafe void GetStateGroupCount(int StateID, int* pCount)
		{
			StateItem stateItem = GetStateItem(StateID);
			*pCount = stateItem.GroupsCount;
		}
		public unsafe void GetStateGroupDesc(int StateID, int GroupID, STATE_GROUP_DESC* pDesc)
		{
			GetStateItem(StateID).GetStateGroupDesc(GroupID, pDesc);
		}
		public unsafe void GetStateParameterDesc(int StateID, int GroupID, int ParameterID, int* pCaptionID)
		{
			StateItem stateItem = GetStateItem(StateID);
			int captionId = stateItem.GetStateParameterCaptionID(GroupID, ParameterID);
			*pCaptionID = captionId;
		}
		public unsafe void GetStateParameterSubGroupIndex(int StateID, int GroupID, int ParameterID, int* pSubGroupIndex)
		{
			StateItem stateItem = GetStateItem(StateID);
			*pSubGroupIndex = stateItem.GetStateParameterSubGroupIndex(GroupID, ParameterID);
		}
		public unsafe void GetStateValueDesc(int StateID, int GroupID, int ValueID, int* pCaptionID)
		{
			StateItem stateItem = GetStateItem(StateID);
			int captionId = stateItem.GetStateValueCaptionID(GroupID, ValueID);
			*pCaptionID = captionId;
		}
		public unsafe void GetStateValueViewer(int StateID, int GroupID, int ParameterID, int ValueID, int* pViewerID)
		{
			StateItem stateItem = GetStateItem(StateID);
			int stateValueViewerId = stateItem.GetStateValueViewerID(GroupID, ParameterID, ValueID);
			*pViewerID = stateValueViewerId;
		}

        public unsafe void GetStateValue(SESSION Session, STATE_VALUE* pValue, uint Count, void* pProcessCallBack)
		{
            // The cancel flag is reset at the start of every read, so a cancellation from an
            // earlier call does not carry over.
            Module1.IsCanceledStateRead = false;
			System.Collections.Generic.List<IntPtr> listPtr;
            for (int stateItemIndex = 0; stateItemIndex < itemsList.Count; stateItemIndex++)
			{
                listPtr = new List<IntPtr>();
                listPtr.Clear();
				if(0u < Count)
				{
					STATE_VALUE* pCurrent = pValue;
					// Every one of the Count entries is compared with each item, so the work grows
					// as items times Count.
					for(uint remaining = Count; 0u < remaining; remaining--)
					{
                        if (pCurrent->ID == itemsList[stateItemIndex].ItemID)
                        {
								// The pointers refer into the caller's array and are valid only
								// for the duration of this call.
								IntPtr intPtr = new System.IntPtr(pCurrent);
								listPtr.Add(intPtr);
							}
						pCurrent++;
					}
				}
				if(listPtr.Count > 0)
				{
					((StateItem)itemsList[stateItemIndex]).GetStateValue(Session, listPtr, pProcessCallBack);
				}
				listPtr.Clear();

			
			}
		}
		public static unsafe STATE_VALUE* GetValue(IntPtr ptr)
		{
			// No check is made; the pointer must address a live STATE_VALUE.
			return(STATE_VALUE*)ptr.ToPointer();
		}
	}


}
