using System;
using System.Collections.Generic;

namespace ZALTETRA.State
{
	public partial class StateParametr
	{
		public int GetViewer(int ValueID)
		{
			// A ValueID past the end of the list yields -1, but a negative ValueID still throws.
			return ValueID < viewersList.Count ? viewersList[ValueID] : -1;
		}
		public unsafe void GetStateValue(char* Ident, STATE_VALUE* value)
		{
			raise_OnGetStateValue(Ident, value);
		}
		public bool HasStateValueHandler
		{
			get
			{
				return onGetStateValue != null;
			}
		}
	}
	public partial class StateGroup
	{
		public StateParametr GetParametr(int ParameterID)
		{
			return parametersList[ParameterID];
		}
		public int GetValueCaptionID(int ValueID)
		{
			return valuesList[ValueID];
		}
		//чтение значений группы: обработчик группы, иначе обработчики параметров; сессию, открытую обработчиком, закрыть
		public unsafe void GetStateValue(SESSION Session, List<IntPtr> values, void* pProcessCallBack)
		{
			// The group handler sets this flag through a pointer when it opens a session. The
			// finally block then closes that session, even if the handler throws.
			bool isOpenSes = false;
			try
			{
				if (onGetGroupValue != null)
				{
					raise_OnGetGroupValue(this, Session, values, pProcessCallBack, &isOpenSes);
					// When a group handler is subscribed, the per-parameter handlers are never
					// called.
					return;
				}
				// Reading stops early once Module1.IsCanceledStateRead is set.
				for (int i = 0; i < values.Count && !Module1.IsCanceledStateRead; i++)
				{
					STATE_VALUE* value = StateSection.GetValue(values[i]);
					// Values whose ParameterID is outside the parameter list are skipped without
					// an error.
					if (value->ParameterID >= 0 && value->ParameterID < parametersList.Count)
						parametersList[value->ParameterID].GetStateValue((char*)Session.Identifier, value);
				}
			}
			finally
			{
				if (isOpenSes)
					ce308.Prot.dll.CloseSes();
			}
		}
	}
	public partial class StateItem
	{
		public StateItem(int itemID, int captionID, bool visible)
		{
			Init(itemID, captionID, visible);
			groupsList = new System.Collections.Generic.List<StateGroup>();
			editorList = new System.Collections.Generic.List<Config.ConfigEditor>();
		}
		public unsafe void GetStateGroupDesc(int GroupID, STATE_GROUP_DESC* pDesc)
		{
			StateGroup group = groupsList[GroupID];
			pDesc->CaptionID = group.CaptionID;
			pDesc->ParameterCount = group.ParameterCount;
			pDesc->ValueCount = group.ValueCount;
		}
		public int GetStateParameterCaptionID(int GroupID, int ParameterID)
		{
			return groupsList[GroupID].GetParametr(ParameterID).CaptionID;
		}
		public int GetStateParameterSubGroupIndex(int GroupID, int ParameterID)
		{
			return groupsList[GroupID].GetParametr(ParameterID).SubGroupIndex;
		}
		public int GetStateValueCaptionID(int GroupID, int ValueID)
		{
			return groupsList[GroupID].GetValueCaptionID(ValueID);
		}
		public int GetStateValueViewerID(int GroupID, int ParameterID, int ValueID)
		{
			return groupsList[GroupID].GetParametr(ParameterID).GetViewer(ValueID);
		}
	}
	public partial class StateSection
	{
		public StateItem GetStateItem(int StateID)
		{
			// This throws InvalidCastException if the item under StateID is not a StateItem.
			return (StateItem)GetItem(StateID);
		}
	}
}
