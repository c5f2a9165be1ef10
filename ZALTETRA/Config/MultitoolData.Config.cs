/*
 * Routes configuration requests addressed by (ConfigID, GroupID, ParameterID, ValueID) down a
 * two-level tree. ConfigSection finds a ConfigItem by ConfigID through GetItem, and the ConfigItem
 * finds a ConfigGroup through GetGroup; each level passes the caller's native descriptor pointers
 * on without changing them. A batch of values arrives as an array of VALUE records. ConfigSection
 * indexes that array into a dictionary keyed by MakeKeyValue strings, and the item and group
 * levels call IsKeyValueContane with -1 wildcards to pick the children that have values in the
 * batch. ConfigItem holds its editors and disposes the disposable ones when it is disposed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;


namespace ZALTETRA.Config
{
    partial class ConfigItem : TreeItem, IDisposable
    {
        /// <summary>
        /// The execute and update loops below pass each position i of this list to GetGroup as the
        /// group ID.
        /// </summary>
        protected List<ConfigGroup> groupList;  //список групп подключаемого модуля
        /// <summary>
        /// An editor's position in this list is the editor ID that AddEditor returns.
        /// </summary>
        protected List<ConfigEditor> editorList;    //список редакторов
        protected int CaptionID;
        protected byte Visible;
        protected int ParentID;
        protected byte ItemType;
        protected int ID;

        /// <summary>
        /// Init receives all six arguments, including sectionType, which has no field of its own in
        /// this class. Both lists start empty.
        /// </summary>
        public ConfigItem(int ID, int CaptionID, byte Visible, int ParentID, byte ItemType, byte sectionType)
        {
            Init(ID, CaptionID, Visible, ParentID, ItemType, sectionType);
            groupList = new List<ConfigGroup>();
            editorList = new List<ConfigEditor>();
        }

        /// <summary>
        /// Creates only the empty lists. CaptionID, Visible, ParentID, ItemType and ID keep their
        /// default zero values.
        /// </summary>
        public ConfigItem()
        {
            groupList = new List<ConfigGroup>();
            editorList = new List<ConfigEditor>();
        }

        /// <summary>
        /// Like every descriptor getter below, this resolves GroupID with GetGroup and passes the
        /// caller's pointer to that group. No check is made on what GetGroup returns.
        /// </summary>
        public unsafe void GetParameterSubGroupIndex(int GroupID, int ParameterID, int* pSubGroupIndex)
        {
            ConfigGroup gr = GetGroup(GroupID);
            gr.GetParameterSubGroupIndex(ParameterID, pSubGroupIndex);
        }

        /// <summary>
        /// Only GroupCount is written. Any other fields of the descriptor keep whatever the caller
        /// put there.
        /// </summary>
        public unsafe void GetConfigDesc(CONFIG_DESC * pDesc)
        {
            pDesc->GroupCount = groupList.Count;
        }

        public unsafe void GetGroupDesc(int GroupID, GROUP_DESC * pDesc)
        {
            ConfigGroup gr = GetGroup(GroupID);
            gr.GetGroupDesc(pDesc);
        }

        public unsafe void GetParameterDesc(int GroupID, int ParameterID, PARAMETER_DESC * pDesc)
        {
            ConfigGroup gr = GetGroup(GroupID);
            gr.GetParameterDesc(ParameterID, pDesc);
        }

        public unsafe void GetGroupDesc40(int GroupID, GROUP_DESC40 * pDesc)
        {
            ConfigGroup gr = GetGroup(GroupID);
            gr.GetGroupDesc40(pDesc);
        }

        public unsafe void GetParameterDesc40(int GroupID, int ParameterID, PARAMETER_DESC40* pDesc)
        {
            ConfigGroup gr = GetGroup(GroupID);
            gr.GetParameterDesc40(ParameterID, pDesc);
        }

        public unsafe void GetValueDesc(int GroupID, int ValueID, int* pCaptionID)
        {
            ConfigGroup gr = GetGroup(GroupID);
            gr.GetValueDesc(ValueID, pCaptionID);
        }

        public unsafe void GetValueEditor(int GroupID, int ParameterID, int ValueID, int* pEditorID)
        {
            ConfigGroup gr = GetGroup(GroupID);
            gr.GetValueEditor(ParameterID, ValueID, pEditorID);
        }

        public void AddGroup(ConfigGroup group)
        {
            groupList.Add(group);
        }

        /// <summary>
        /// Returns the zero-based position of the new editor: 0 for the first editor, 1 for the
        /// second, and so on.
        /// </summary>
        public int AddEditor(ConfigEditor editor)
        {
            editorList.Add(editor);
            return editorList.Count-1;
        }

        public void SetParentId(int ParentID)
        {
            this.ParentID = ParentID;
        }

        /// <summary>
        /// Valid editor IDs therefore run from 0 to this count minus one.
        /// </summary>
        public unsafe void GetEditorCount(int* pCount)
        {
            *pCount = (int)editorList.Count;
        }

        /// <summary>
        /// For each group position i, scans the batch for a key with this ConfigID and group i;
        /// parameter and value are wildcards. On the first match it calls that group once with the
        /// whole dictionary, and groups with no matching key are skipped. Example: with ConfigID 4
        /// and keys "4,0,1,0" and "4,2,0,0", groups 0 and 2 are called and group 1 is not. The cost
        /// is groups times keys, with one string split per check.
        /// </summary>
        public unsafe void BeforExecuteValue(SESSION Session, byte Action, int ConfigID, 
            Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            for(int i=0; i<groupList.Count; i++)
            {
                foreach (KeyValuePair<string, IntPtr> v in cValueList)
                {
                    if (ConfigSection.IsKeyValueContane(v.Key, ConfigID, i, -1, -1))
                    {
                        ConfigGroup gr = GetGroup(i);
                        gr.BeforExecuteValue(Session, Action, ConfigID, 
                            i, cValueList, pProcessCallBack);
                        // Stopping at the first match means a group with many values in the batch
                        // is still called only once.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Selects groups the same way as BeforExecuteValue. IsOpenSes is passed to each selected
        /// group without change.
        /// </summary>
        public unsafe void ExecuteValue(SESSION Session, byte Action, int ConfigID,
            Dictionary<string, IntPtr> cValueList, void * pProcessCallBack, bool *IsOpenSes)
        {
            for (int i = 0; i < groupList.Count; i++)
            {
                foreach (KeyValuePair<string, IntPtr> v in cValueList)
                {
                    if (ConfigSection.IsKeyValueContane(v.Key, ConfigID, i, -1, -1))
                    {
                        ConfigGroup gr = GetGroup(i);
                        gr.ExecuteValue(Session, Action, ConfigID, 
                            i, cValueList, pProcessCallBack, IsOpenSes);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same group selection as ExecuteValue and also passes the REFRESH_VIEW pointer
        /// on to the group.
        /// </summary>
        public unsafe void ExecuteValue40(SESSION Session, byte Action, int ConfigID,
            Dictionary<string, IntPtr> cValueList, void* pProcessCallBack, REFRESH_VIEW * pView, bool *IsOpenSes)
        {
            for (int i = 0; i < groupList.Count; i++)
            {
                foreach (KeyValuePair<string, IntPtr> v in cValueList)
                {
                    if (ConfigSection.IsKeyValueContane(v.Key, ConfigID, i, -1, -1))
                    {
                        ConfigGroup gr = GetGroup(i);
                        gr.ExecuteValue40(Session, Action, ConfigID,
                            i, cValueList, pProcessCallBack, pView, IsOpenSes);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// ConfigSection.ValuesStateUpdated calls this with the item's own ID as ConfigID, so the
        /// key filter matches only this item's values.
        /// </summary>
        public unsafe void ValuesStateUpdated(int ConfigID, 
            Dictionary<string, IntPtr> cValueList, REFRESH_VIEW * pView)
        {
            for (int i = 0; i < groupList.Count; i++)
            {
                foreach (KeyValuePair<string, IntPtr> v in cValueList)
                {
                    if (ConfigSection.IsKeyValueContane(v.Key, ConfigID, i, -1, -1))
                    {
                        ConfigGroup gr = GetGroup(i);
                        gr.ValuesStateUpdated(ConfigID, i, cValueList, pView);
                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// Clears the group list, then disposes each editor that implements IDisposable; editors
        /// that do not implement it are not touched.
        /// </summary>
        private void Free()
        {
            groupList.Clear();
            for (int i = 0; i < editorList.Count; i++)
            {
                if (editorList[i] is IDisposable)
                {
                    (editorList[i] as IDisposable).Dispose();
                }
            }
        }

        /// <summary>
        /// Work is done only when disposing is true; a call with false does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Free();
            }
        }

        /// <summary>
        /// Releases the editors and tells the GC that this object needs no finalization.
        /// </summary>
        public void Dispose()
        {
            Dispose(true); 
            GC.SuppressFinalize(this);
        }
    }

    partial class ConfigSection : Section
    {
        /// <summary>
        /// Built by CreateValueList. The key is MakeKeyValue of a record's four IDs, and the value
        /// is that record's address inside the caller's VALUE array, not a copy. The dictionary is
        /// replaced for each batch and cleared when ValuesStateUpdated finishes.
        /// </summary>
        private Dictionary<string, IntPtr> cValueList;
        
        /// <summary>
        /// If Init throws, bi stays false, so the finally block disposes the base section before
        /// the exception leaves the constructor.
        /// </summary>
        public ConfigSection()
        {
            bool bi = false;
            try
            {
                Init();
                bi = true;
            }
            finally
            {
                if (!bi)
                    base.Dispose(true);
            }
        }
        
        /// <summary>
        /// Called only from Dispose(true) in the code shown here.
        /// </summary>
        private void OnFree()
        {
            OnDelete();
        }

        /// <summary>
        /// Each getter below casts GetItem(ConfigID) to ConfigItem, so an item of any other type
        /// raises InvalidCastException. The getter then forwards to that item with the pointer
        /// unchanged.
        /// </summary>
        public unsafe void GetParameterSubGroupIndex(int ConfigID, int GroupID, int ParameterID, 
            int* pSubGroupIndex)
        {
            ConfigItem conf = (ConfigItem)GetItem(ConfigID);
            conf.GetParameterSubGroupIndex(GroupID, ParameterID, pSubGroupIndex);
        }

        public unsafe void GetConfigDesc(int ConfigID, CONFIG_DESC* pDesc)
        {
            ConfigItem conf = (ConfigItem)GetItem(ConfigID);
            conf.GetConfigDesc(pDesc);
        }

        public unsafe void GetGroupDesc(int ConfigID, int GroupID, GROUP_DESC* pDesc)
        {
            ConfigItem conf = (ConfigItem)GetItem(ConfigID);
            conf.GetGroupDesc(GroupID, pDesc);
        }

        public unsafe void GetParameterDesc(int ConfigID, int GroupID, int ParameterID, PARAMETER_DESC* pDesc)
        {
            ConfigItem conf = (ConfigItem)GetItem(ConfigID);
            conf.GetParameterDesc( GroupID, ParameterID, pDesc);
        }

        public unsafe void GetValueDesc(int ConfigID, int GroupID, int ValueID, int* pCaptionID)
        {
            ConfigItem conf = (ConfigItem)GetItem(ConfigID);
            conf.GetValueDesc(GroupID, ValueID, pCaptionID);
        }

        public unsafe void GetValueEditor(int ConfigID, int GroupID, int ParameterID, int ValueID, int* pEditorID)
        {
            ConfigItem conf = (ConfigItem)GetItem(ConfigID);
            conf.GetValueEditor(GroupID, ParameterID, ValueID, pEditorID);
        }

        public unsafe void GetEditorCount(int ConfigID, int* pCount)
        {
            ConfigItem conf = (ConfigItem)GetItem(ConfigID);
            conf.GetEditorCount(pCount);
        }

        public unsafe void GetEditorDesc(int ConfigID, int EditorID, EDITOR_DESC* pDesc)
        {
            ConfigItem conf = (ConfigItem)GetItem(ConfigID);
            conf.GetEditorDesc(EditorID, pDesc);
        }

        public unsafe void GetEditorItemDesc(int ConfigID, int EditorID, int ItemID, EDITOR_ITEM_DESC* pDesc)
        {
            ConfigItem conf = (ConfigItem)GetItem(ConfigID);
            conf.GetEditorItemDesc(EditorID, ItemID, pDesc);
        }

        /// <summary>
        /// Example: (3, 1, -1, 0) gives "3,1,-1,0". The D format keeps the minus sign of a negative
        /// ID.
        /// </summary>
        public static string MakeKeyValue(int ConfigID, int GroupID, int ParameterID, int ValueID)
        {
            return String.Format("{0:D},{1:D},{2:D},{3:D}", ConfigID, GroupID, ParameterID, ValueID);
        }

        /// <summary>
        /// Compares only the fields whose argument is zero or more; a negative argument matches any
        /// value. Example: key "3,1,5,0" with (3, -1, -1, -1) returns true, and with (3, 2, -1, -1)
        /// it returns false at the group field. The key must hold four comma-separated integers, as
        /// MakeKeyValue builds them; otherwise int.Parse throws or the array index is out of range.
        /// </summary>
        public static bool IsKeyValueContane(string str, int ConfigID, int GroupID, int ParameterID, int ValueID)
        {
            string[] ar = str.Split(new char[]{','});
            if (ConfigID >= 0)
            {
                if (int.Parse(ar[0]) != ConfigID)
                    return false;
            }
            if (GroupID >= 0)
            {
                if (int.Parse(ar[1]) != GroupID)
                    return false;
            }
            if (ParameterID >= 0)
            {
                if (int.Parse(ar[2]) != ParameterID)
                    return false;
            }
            if (ValueID >= 0)
            {
                if (int.Parse(ar[3]) != ValueID)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Exact lookup of one record by all four IDs. Returns null when the batch has no such
        /// value.
        /// </summary>
        public unsafe static VALUE * GetValueFomDict(Dictionary<string, IntPtr> values, 
            int ConfigID, int GroupID, int ParameterID, int ValueID)
        {
            IntPtr p = new IntPtr();
            if (values.TryGetValue(ConfigSection.MakeKeyValue(ConfigID, GroupID, ParameterID, ValueID), out p))
            {
                return (VALUE*)(p.ToPointer());
            }
            return null;
        }

        /// <summary>
        /// Indexes the batch, then calls each item in itemsDict once if at least one key carries
        /// that item's ID. The dictionary is cleared at the end, so no addresses into the caller's
        /// array stay behind after a normal return.
        /// </summary>
        public unsafe void ValuesStateUpdated(VALUE * pValue, uint Count, REFRESH_VIEW * pView)
        {
            CreateValueList(pValue, Count);
            // MoveNext returns true only when itemsDict has at least one entry, so an empty
            // section skips both loops.
            if (itemsDict.GetEnumerator().MoveNext())
            {
                foreach (KeyValuePair<int, TreeItem> item in itemsDict)
                {
                    foreach (KeyValuePair<string, IntPtr> v in cValueList)
                    {
                        if (ConfigSection.IsKeyValueContane(v.Key, item.Key, -1, -1, -1))
                        {
                            ConfigItem conf = (ConfigItem)GetItem(item.Key);
                            conf.ValuesStateUpdated(item.Key, cValueList, pView);
                            break;
                        }
                    }
                }
            }
            cValueList.Clear();
        }

        public unsafe void GetGroupDesc40(int ConfigID, int GroupID, GROUP_DESC40* pDesc)
        {
            ConfigItem conf = (ConfigItem)GetItem(ConfigID);
            conf.GetGroupDesc40(GroupID, pDesc);
        }

        public unsafe void GetParameterDesc40(int ConfigID, int GroupID, int ParameterID, PARAMETER_DESC40 * pDesc)
        {
            ConfigItem conf = (ConfigItem)GetItem(ConfigID);
            conf.GetParameterDesc40(GroupID, ParameterID, pDesc);
        }

        /// <summary>
        /// Replaces cValueList with a new dictionary, 500 being only the initial capacity, and adds
        /// one key per record. tv starts 8 bytes past pValue and each record is read at tv - 8, so
        /// the first record read is pValue itself and each next one lies sizeof(VALUE) further on.
        /// If Count is 0 the dictionary stays empty. Two records with the same four IDs make Add
        /// throw ArgumentException.
        /// </summary>
        private unsafe void CreateValueList(VALUE* pValue, uint Count)
        {
            cValueList = new Dictionary<string, IntPtr>(500);
            if (Count > 0)
            {
                UIntPtr tv = (UIntPtr)pValue; tv += 8;
                for (uint i = Count; i > 0; i--)
                {
                    VALUE* v = (VALUE*)(tv - 8);
                    IntPtr pv = new IntPtr(v);
                    string myKey = MakeKeyValue((int)v->ConfigID, (int)v->GroupID, (int)v->ParameterID, (int)v->ValueID);
                    cValueList.Add(myKey, pv);
                    tv += sizeof(VALUE);
                }
            }
        }

        private ConfigItem GetConfig(int ConfigID)
        {
            return ((ConfigItem)GetItem(ConfigID));
        }

        /// <summary>
        /// The attribute lets this method handle process-corrupted-state exceptions. The finally
        /// block runs base.Dispose with the original flag even if OnFree throws.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            bool bi = disposing;
            try
            {
                if (disposing)
                {
                    OnFree();
                }
            }
            finally
            {
                base.Dispose(bi);
            }
        }
    }
}
