using System;
using System.Collections.Generic;

namespace ZALTETRA.Config
{
    partial class ConfigItem
    {
        public ConfigGroup GetGroup(int GroupID)
        {
            return groupList[GroupID];
        }

        /// <summary>
        /// EditorID is the index returned by AddEditor. An unknown index throws from the List
        /// indexer.
        /// </summary>
        public unsafe void GetEditorDesc(int EditorID, EDITOR_DESC* pDesc)
        {
            editorList[EditorID].GetEditorDesc(pDesc);
        }

        public unsafe void GetEditorItemDesc(int EditorID, int ItemID, EDITOR_ITEM_DESC* pDesc)
        {
            editorList[EditorID].GetEditorItemDesc(ItemID, pDesc);
        }

        /// <summary>
        /// Чтение (Action 0) или запись значений элемента в открытой сессии.
        /// Чтение группами: имена параметров всех групп (GetToReadParam) читаются одним запросом ReadGroup,
        /// ответы раздаются параметрам (SetToReadParam); иначе - каждый параметр отдельно (ExecuteValue группы).
        /// </summary>
        public unsafe void ExecuteValue(SESSION Session, byte Action, int ConfigID,
            Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            // isOpenSes is passed by address to every group call below, so a change made by one
            // group is seen by the groups after it.
            bool isOpenSes = true;
            BeforExecuteValue(Session, Action, ConfigID, cValueList, pProcessCallBack);
            // A group is selected once if any key in cValueList carries this config and the
            // group's index. Only these groups are touched afterwards.
            List<int> groups = new List<int>();
            for (int i = 0; i < groupList.Count; i++)
                foreach (KeyValuePair<string, IntPtr> v in cValueList)
                    if (ConfigSection.IsKeyValueContane(v.Key, ConfigID, i, -1, -1))
                    {
                        groups.Add(i);
                        break;
                    }
            // SetToReadParam runs only after ReadGroup, and only when at least one name was
            // collected. With no names, no request is sent.
            if (Action == 0 && ce308.Prot.dll.IsGroupRead())
            {
                List<string> names = new List<string>();
                foreach (int i in groups)
                    names.AddRange(GetGroup(i).GetToReadParam(Session, Action, ConfigID, i, cValueList, pProcessCallBack, &isOpenSes));
                if (names.Count > 0)
                {
                    ce308.Prot.dll.ReadGroup(Session, String.Join(",", names.ToArray()));
                    foreach (int i in groups)
                        GetGroup(i).SetToReadParam(Session, Action, ConfigID, i, cValueList, pProcessCallBack, &isOpenSes);
                }
            }
            // This runs for every selected group, both when reading and when writing, even after a
            // group read.
            foreach (int i in groups)
                GetGroup(i).ExecuteValue(Session, Action, ConfigID, i, cValueList, pProcessCallBack, &isOpenSes);
        }
    }
}

namespace ZALTETRA.Config
{
    partial class ConfigSection
    {
        /// <summary>
        /// Shortcut for ValueID 0.
        /// </summary>
        public unsafe static VALUE* GetValueFomDict(Dictionary<string, IntPtr> values, int ConfigID, int GroupID, int ParameterID)
        {
            return GetValueFomDict(values, ConfigID, GroupID, ParameterID, 0);
        }

        /// <summary>
        /// Чтение (Action 0) или запись (Action 1) значений конфигурации в одной сессии со счётчиком
        /// </summary>
        public unsafe void ExecuteValue(SESSION Session, byte Action, VALUE* pValue, uint Count, void* pProcessCallBack)
        {
            // The session opened here is always closed in finally, even when a config throws.
            ce308.Prot.dll.OpenSesWhithIdentif(Session);
            try
            {
                CreateValueList(pValue, Count);
                foreach (KeyValuePair<int, TreeItem> item in itemsDict)
                {
                    foreach (KeyValuePair<string, IntPtr> v in cValueList)
                    {
                        if (IsKeyValueContane(v.Key, item.Key, -1, -1, -1))
                        {
                            GetConfig(item.Key).ExecuteValue(Session, Action, item.Key, cValueList, pProcessCallBack);
                            break;
                        }
                    }
                }
                // The dictionary holds pointers into the caller's VALUE array, so it is emptied
                // before the session closes.
                cValueList.Clear();
            }
            finally
            {
                ce308.Prot.dll.CloseSes();
            }
        }
    }
}
