/*
 * Holds a group's parameters and value captions, reports their counts into native descriptors, and
 * forwards per-parameter queries to the parameter chosen by ID. ExecuteValue runs a read or a
 * write on each parameter that has at least one requested value. Init must be called before
 * anything is added, because the parameterless constructor leaves both lists null.
 */
using System;
using System.Collections.Generic;
using ce208;

namespace zaltetra.config
{
	partial class CGroup
	{
		public CGroup(int CaptionID)
		{
			Init(CaptionID);
		}
		public CGroup()
		{

		}

		public void Init(Int32 CaptionID)
		{
			ParametrList = new List<CParametr>();
			ValuesList = new List<Int32>();
			this.CaptionID = CaptionID;
		}
		public unsafe void GetParameterSubGroupIndex(int ParameterID, Int32* pSubGroupIndex)
		{
			CParametr parametr = GetParametr(ParameterID);
			parametr.GetParameterSubGroupIndex(pSubGroupIndex);
		}

		/// <summary>
		/// Fills three consecutive ints: the caption, the parameter count and the value count.
		/// </summary>
		public unsafe void GetGroupDesc(GROUP_DESC* pDesc)
		{
			*((Int32*)pDesc + 0) = CaptionID;
			*((Int32*)pDesc + 1) = ParametrList.Count;
			*((Int32*)pDesc + 2) = ValuesList.Count;
		}

		public unsafe void GetParameterDesc(int ParameterID, PARAMETER_DESC* pDesc)
		{
			CParametr parametr = GetParametr(ParameterID);
			parametr.GetParameterDesc(pDesc);
		}

		public unsafe void GetValueEditor(int ParameterID, int ValueID, int* pEditorID)
		{
			CParametr parametr = GetParametr(ParameterID);
			parametr.GetValueEditor(ValueID, pEditorID);
		}

		public void AddParametr(CParametr parametr)
		{
			ParametrList.Add(parametr);
		}
		public void AddValue(Int32 ValueCaptionID)
		{
			ValuesList.Add(ValueCaptionID);
		}

		enum ACTON  { ACTION_READ, ACTION_WRITE } ;

		/// <summary>
		/// Parameters are addressed by their list position i. The first key that matches this
		/// config, group and parameter (with any value) triggers one call that receives the whole
		/// list, so each parameter runs at most once. Action 0 reads; any other value writes.
		/// </summary>
		public unsafe virtual void ExecuteValue(SESSION Session, Byte Action, Int32 ConfigID, Int32 GroupID, Dictionary<string,IntPtr>cValueList, void * pProcessCallBack)
		{
			int i = 0;
			if (0 < ParametrList.Count)
			{
				do
				{
					foreach (KeyValuePair<String, IntPtr> kvp in cValueList)
					{
						if (CSection.IsKeyValueContane(kvp.Key, ConfigID, GroupID, i, -1))
						{


							switch (Action)
							{
								case ((int)ACTON.ACTION_READ):
									{
										GetParametr(i).ReadValue(Session, ConfigID, GroupID, i, cValueList, pProcessCallBack);
										break;
									}//case read
								default:
									{
										GetParametr(i).WriteValue(Session, ConfigID, GroupID, i, cValueList, pProcessCallBack);
										break;
									}//default

							}//switch
							break;
						}//if
					}
					i++;
				}
				while (i < ParametrList.Count);
			}//if

		}

		private List<CParametr> ParametrList;
		private List<Int32> ValuesList;
		private Int32 CaptionID;
	}
}
