using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Utils;
using static ce308.Prot;
using ZALTETRA;
using ZALTETRA.Config;
using ZALTETRA.Journal;
using ZALTETRA.Data;
using ZALTETRA.Command;
using ZALTETRA.State;

using System.Runtime.ExceptionServices;

namespace ZALTETRA
{
    /// <summary>
    /// Dispatches host calls by ID to config, journal, data, command and state items. Every cast
    /// throws InvalidCastException when the ID belongs to an item of another kind.
    /// </summary>
    internal class FuncSection : Section
    {
        private Dictionary<string, IntPtr> cValueList;

        public FuncSection()
        {
            // If base.Init throws, the finally block disposes the partly built section and the
            // exception keeps propagating. On success the flag skips disposal.
            bool flag = false;
            try
            {
                base.Init();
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

        private void ReleaseItems()
        {
            base.OnDelete();
        }

        /// <summary>
        /// Config calls resolve ConfigID through GetItem and forward the remaining IDs unchanged.
        /// </summary>
        public unsafe void GetParameterSubGroupIndex(int ConfigID, int GroupID, int ParameterID, int* pSubGroupIndex)
        {
            ((ConfigItem)GetItem(ConfigID)).GetParameterSubGroupIndex(GroupID, ParameterID, pSubGroupIndex);
        }

        public unsafe void GetConfigDesc(int ConfigID, CONFIG_DESC* pDesc)
        {
            ((ConfigItem)GetItem(ConfigID)).GetConfigDesc(pDesc);
        }

        public unsafe void GetGroupDesc(int ConfigID, int GroupID, GROUP_DESC* pDesc)
        {
            ((ConfigItem)GetItem(ConfigID)).GetGroupDesc(GroupID, pDesc);
        }

        public unsafe void GetParameterDesc(int ConfigID, int GroupID, int ParameterID, PARAMETER_DESC* pDesc)
        {
            ((ConfigItem)GetItem(ConfigID)).GetParameterDesc(GroupID, ParameterID, pDesc);
        }

        public unsafe void GetValueDesc(int ConfigID, int GroupID, int ValueID, int* pCaptionID)
        {
            ((ConfigItem)GetItem(ConfigID)).GetValueDesc(GroupID, ValueID, pCaptionID);
        }

        public unsafe void GetValueEditor(int ConfigID, int GroupID, int ParameterID, int ValueID, int* pEditorID)
        {
            ((ConfigItem)GetItem(ConfigID)).GetValueEditor(GroupID, ParameterID, ValueID, pEditorID);
        }

        public unsafe void GetEditorCount(int ConfigID, int* pCount)
        {
            ((ConfigItem)GetItem(ConfigID)).GetEditorCount(pCount);
        }

        public unsafe void GetEditorDesc(int ConfigID, int EditorID, EDITOR_DESC* pDesc)
        {
            ((ConfigItem)GetItem(ConfigID)).GetEditorDesc(EditorID, pDesc);
        }

        public unsafe void GetEditorItemDesc(int ConfigID, int EditorID, int ItemID, EDITOR_ITEM_DESC* pDesc)
        {
            ((ConfigItem)GetItem(ConfigID)).GetEditorItemDesc(EditorID, ItemID, pDesc);
        }

        /// <summary>
        /// Opens the session, builds the key dictionary, calls each config item at most once, then
        /// clears the dictionary and closes the session.
        /// </summary>
        public unsafe void ExecuteValue(SESSION Session, byte Action, VALUE* pValue, uint Count, void* pProcessCallBack)
        {
            dll.OpenSesWhithIdentif(Session);
            this.CreateValueList(pValue, Count);
            foreach (KeyValuePair<int, TreeItem> current in this.itemsDict)
            {
                foreach (KeyValuePair<string, IntPtr> value in this.cValueList)
                {
                    // The -1 arguments act as wildcards, so any value whose key starts with this
                    // ConfigID selects the item.
                    if (IsKeyValueContane(value.Key, current.Key, -1, -1, -1))
                    {
                        int itemID = current.Key;
                        ((ConfigItem)this.GetItem(itemID)).ExecuteValue(Session, Action, current.Key, this.cValueList, pProcessCallBack);
                        // Stops at the first matching value, so an item with many values is still
                        // executed once.
                        break;
                    }
                }
            }
            this.cValueList.Clear();
            dll.CloseSes();
        }

        /// <summary>
        /// Builds the dictionary key. IDs 3, 1, 12, 0 give "3,1,12,0", and -1 is written as "-1".
        /// </summary>
        public static string MakeKeyValue(int ConfigID, int GroupID, int ParameterID, int ValueID)
        {
            object[] args = new object[] { ConfigID, GroupID, ParameterID, ValueID };
            return string.Format("{0:D},{1:D},{2:D},{3:D}", args);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool IsKeyValueContane(string str, int ConfigID, int GroupID, int ParameterID, int ValueID)
        {
            char[] separator = new char[] { ',' };
            string[] strArray = str.Split(separator);
            if ((ConfigID >= 0) && (int.Parse(strArray[0]) != ConfigID))
            {
                return false;
            }
            if ((GroupID >= 0) && (int.Parse(strArray[1]) != GroupID))
            {
                return false;
            }
            if ((ParameterID >= 0) && (int.Parse(strArray[2]) != ParameterID))
            {
                return false;
            }
            if ((ValueID >= 0) && (int.Parse(strArray[3]) != ValueID))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Throws KeyNotFoundException when the four IDs were not in the input array.
        /// </summary>
        public static IntPtr GetValueFomDict(Dictionary<string, IntPtr> values, int ConfigID, int GroupID, int ParameterID, int ValueID)
        {
            return values[MakeKeyValue(ConfigID, GroupID, ParameterID, ValueID)];
        }

        private unsafe void CreateValueList(VALUE* pValue, uint Count)
        {
            // A new dictionary on every call. The capacity of 500 is only a starting size.
            this.cValueList = new Dictionary<string, IntPtr>(500);
            if (0 < Count)
            {
                VALUE* valuePtr = pValue;
                uint num = Count;
                do
                {
                    // Stores a pointer into the caller's VALUE array, not a copy of the value.
                    IntPtr ptr = new IntPtr((void*)valuePtr);
                    // Add throws ArgumentException when two entries share the same ID, GroupID,
                    // ParameterID and ValueID.
                    this.cValueList.Add(MakeKeyValue(valuePtr->ID, valuePtr->GroupID, valuePtr->ParameterID, valuePtr->ValueID), ptr);
                    valuePtr++;
                    num--;
                }
                while (num > 0);
            }
        }

        private ConfigItem GetConfig(int ConfigID)
        {
            return (ConfigItem)GetItem(ConfigID);
        }

        /// <summary>
        /// Journal calls resolve JournalID through GetItem and forward the rest.
        /// </summary>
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

        public unsafe void GetJournalEvents(SESSION Session, int JournalID, int SourceID, DATETIME StartDT, DATETIME EndDT, uint* pCount, void* pProcessCallBack)
        {
            // Cleared first so that only a session opened during this call is closed afterwards.
            JournalSection.isOpenSes = false;
            ((JJournal)this.GetItem(JournalID)).GetJournalEvents(Session, SourceID, StartDT, EndDT, pCount, pProcessCallBack);
            if (JournalSection.isOpenSes)
            {
                dll.CloseSes();
            }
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
            // Cleared first so that only a session opened during this call is closed afterwards.
            JournalSection.isOpenSes = false;
            ((JJournal)this.GetItem(JournalID)).GetJournalEvents40(Session, SourceID, pCount, pIndex, pProcessCallBack);
            if (JournalSection.isOpenSes)
            {
                dll.CloseSes();
            }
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
        /// Uses the itemsDict indexer, so an unknown DataID throws KeyNotFoundException.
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
        /// Every data item scans the full array for its own entry. The outer check keeps the
        /// do-while from running on an empty item list.
        /// </summary>
        public unsafe void GetDataInfo(SESSION Session, DATA_INFO* pDataInfo, uint Count, bool* isOpenses)
        {
            int index = 0;
            if (0 < this.itemsList.Count)
            {
                do
                {
                    ((DataItem)this.itemsList[index]).GetDataInfo(Session, pDataInfo, Count, isOpenses);
                    index++;
                }
                while (index < this.itemsList.Count);
            }
        }

        /// <summary>
        /// Same per-item grouping as DataSection.GetMCInfo. The pointers refer to the caller's
        /// array.
        /// </summary>
        public unsafe void GetMCInfo(SESSION Session, MC_INFO* pMCInfo, uint Count, void* pProcessCallBack, bool* isOpenses)
        {
            List<IntPtr> list;
            int index = 0;
            if (0 < this.itemsList.Count)
            {
                do
                {
                    MC_INFO* mc_infoPtr;
                    uint num2;
                    IntPtr ptr;
                    int itemID = this.itemsList[index].ItemID;
                    (list = new List<IntPtr>()).Clear();
                    // Guards the do-while, which would otherwise read one record and underflow
                    // num2 when Count is 0.
                    if (0 < Count)
                    {
                        mc_infoPtr = pMCInfo;
                        num2 = Count;
                        do
                        {
                            if (mc_infoPtr->DataID == itemID)
                            {
                                ptr = new IntPtr((void*)mc_infoPtr);
                                list.Add(ptr);
                            }
                            mc_infoPtr++;
                            num2--;
                        }
                        while (num2 > 0);
                    }
                    if (list.Count > 0)
                    {
                        ((DataItem)this.itemsList[index]).GetMCInfo(Session, list, pProcessCallBack, isOpenses);
                    }
                    list.Clear();
                    index++;
                }
                while (index < this.itemsList.Count);
            }
        }

        /// <summary>
        /// Same per-item split as DataSection.GetData, but this version does not reset
        /// DataSection.readMC.
        /// </summary>
        public unsafe void GetData(SESSION Session, DATA* pData, uint Count, void* pProcessCallBack, bool* isOpenses)
        {
            int index = 0;
            if (0 < this.itemsList.Count)
            {
                do
                {
                    DATA* dataPtr;
                    uint num2;
                    List<CData> list = new List<CData>();
                    // Guards the do-while against Count 0, as in GetMCInfo.
                    if (0 < Count)
                    {
                        dataPtr = pData;
                        num2 = Count;
                        do
                        {
                            if (dataPtr->DataID == this.itemsList[index].ItemID)
                            {
                                list.Add(new CData(dataPtr));
                            }
                            dataPtr++;
                            num2--;
                        }
                        while (num2 > 0);
                    }
                    if (list.Count > 0)
                    {
                        ((DataItem)this.itemsList[index]).GetData(Session, list, pProcessCallBack, isOpenses);
                    }
                    index++;
                }
                while (index < this.itemsList.Count);
            }
        }

        private DataItem GetDATAItem(int DataID)
        {
            return (DataItem)this.itemsDict[DataID];
        }

        /// <summary>
        /// Command calls resolve CommandID through GetItem and forward the rest.
        /// </summary>
        public unsafe void GetCommandEditorCount(int CommandID, int* pCount)
        {
            ((CommandItem)this.GetItem(CommandID)).GetEditorCount(pCount);
        }

        public unsafe void GetCommandEditorDesc(int CommandID, int EditorID, EDITOR_DESC* pDesc)
        {
            ((CommandItem)this.GetItem(CommandID)).GetEditorDesc(EditorID, pDesc);
        }

        public unsafe void GetCommandEditorItemDesc(int CommandID, int EditorID, int ItemID, EDITOR_ITEM_DESC* pDesc)
        {
            ((CommandItem)this.GetItem(CommandID)).GetEditorItemDesc(EditorID, ItemID, pDesc);
        }

        public unsafe void GetCommandValueCount(int CommandID, int* pCount)
        {
            ((CommandItem)this.GetItem(CommandID)).GetCommandValueCount(pCount);
        }

        public unsafe void GetCommandValueDesc(int CommandID, int ValueID, COMMAND_VALUE_DESC* pDesc)
        {
            ((CommandItem)this.GetItem(CommandID)).GetCommandValueDesc(ValueID, pDesc);
        }

        public unsafe void ExecuteCommand(SESSION Session, int CommandID, COMMAND_VALUE* pValue, uint Count)
        {
            ((CommandItem)this.GetItem(CommandID)).ExecuteCommand(Session, pValue, Count);
        }

        private CommandItem GetCommandItem(int CommandID)
        {
            return (CommandItem)this.GetItem(CommandID);
        }

        /// <summary>
        /// Writes straight through pCount, so the host must pass a valid pointer. An unknown
        /// StateID throws KeyNotFoundException.
        /// </summary>
        public unsafe void GetViewerCount(int StateID, int* pCount)
        {
            StateItem item = (StateItem)this.itemsDict[StateID];
            *pCount = item.ViewersCount;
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
            StateItem item = (StateItem)this.itemsDict[StateID];
            *pCount = item.GroupsCount;
        }

        public unsafe void GetStateGroupDesc(int StateID, int GroupID, STATE_GROUP_DESC* pDesc)
        {
            ((StateItem)this.itemsDict[StateID]).GetStateGroupDesc(GroupID, pDesc);
        }

        public unsafe void GetStateParameterDesc(int StateID, int GroupID, int ParameterID, int* pCaptionID)
        {
            StateItem info;
            info = (StateItem)this.itemsDict[StateID];
            *pCaptionID = info.GetStateParameterCaptionID(GroupID, ParameterID);
        }

        public unsafe void GetStateParameterSubGroupIndex(int StateID, int GroupID, int ParameterID, int* pSubGroupIndex)
        {
            StateItem info;
            info = (StateItem)this.itemsDict[StateID];
            *pSubGroupIndex = info.GetStateParameterSubGroupIndex(GroupID, ParameterID);
        }

        public unsafe void GetStateValueDesc(int StateID, int GroupID, int ValueID, int* pCaptionID)
        {
            StateItem info;
            info = (StateItem)this.itemsDict[StateID];
            *pCaptionID = info.GetStateValueCaptionID(GroupID, ValueID);
        }

        public unsafe void GetStateValueViewer(int StateID, int GroupID, int ParameterID, int ValueID, int* pViewerID)
        {
            StateItem info;
            info = (StateItem)this.itemsDict[StateID];
            *pViewerID = info.GetStateValueViewerID(GroupID, ParameterID, ValueID);
        }

        /// <summary>
        /// STATE_VALUE records are matched on their ID field rather than DataID. Each item gets
        /// pointers to its own records in the caller's array.
        /// </summary>
        public unsafe void GetStateValue(SESSION Session, STATE_VALUE* pValue, uint Count, void* pProcessCallBack)
        {
            List<IntPtr> list;
            int index = 0;
            if (0 < this.itemsList.Count)
            {
                do
                {
                    STATE_VALUE* state_valuePtr;
                    uint num2;
                    IntPtr ptr;
                    (list = new List<IntPtr>()).Clear();
                    // Guards the do-while against Count 0.
                    if (0 < Count)
                    {
                        state_valuePtr = pValue;
                        num2 = Count;
                        do
                        {
                            if (state_valuePtr->ID == this.itemsList[index].ItemID)
                            {
                                ptr = new IntPtr((void*)state_valuePtr);
                                list.Add(ptr);
                            }
                            state_valuePtr++;
                            num2--;
                        }
                        while (num2 > 0);
                    }
                    if (list.Count > 0)
                    {
                        ((StateItem)this.itemsList[index]).GetStateValue(Session, list, pProcessCallBack);
                    }
                    list.Clear();
                    index++;
                }
                while (index < this.itemsList.Count);
            }
        }

        /// <summary>
        /// Turns the IntPtr entries built by GetStateValue back into record pointers.
        /// </summary>
        public static unsafe STATE_VALUE* GetValue(IntPtr ptr)
        {
            return (STATE_VALUE*)ptr.ToPointer();
        }

        private StateItem GetStateItem(int StateID)
        {
            return (StateItem)this.itemsDict[StateID];
        }

        /// <summary>
        /// The attribute lets corrupted-state exceptions, such as access violations, reach this
        /// method's handlers on .NET Framework.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected unsafe override void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            if (A_0)
            {
                // The finally block makes base.Dispose(true) run even when releasing the items
                // throws.
                try
                {
                    this.ReleaseItems();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                // The finalizer path leaves the items alone and lets the base release only its own
                // state.
                base.Dispose(false);
            }
        }
    }
}
