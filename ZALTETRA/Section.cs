using System;
using System.Collections.Generic;

namespace ZALTETRA
{
    /// <summary>
    /// Раздел модуля: список элементов дерева (в порядке добавления) и словарь элементов по идентификатору.
    /// </summary>
    public class Section : IDisposable
    {
        /// <summary>
        /// itemsDict is keyed by ItemID. itemsList keeps the order in which items were added, and
        /// the host addresses items by their position in it.
        /// </summary>
        protected Dictionary<int, TreeItem> itemsDict;
        protected List<TreeItem> itemsList;

        public Section()
        {
            Init();
        }

        /// <summary>
        /// Allocation happens only once, so a second call keeps the items already added.
        /// </summary>
        protected void Init()
        {
            if (itemsDict == null)
            {
                itemsDict = new Dictionary<int, TreeItem>(500);
                itemsList = new List<TreeItem>();
            }
        }

        /// <summary>
        /// Items that implement IDisposable are disposed before both collections are emptied.
        /// </summary>
        protected void OnDelete()
        {
            for (int i = 0; i < itemsList.Count; i++)
            {
                if (itemsList[i] is IDisposable)
                    (itemsList[i] as IDisposable).Dispose();
            }
            itemsList.Clear();
            itemsDict.Clear();
        }

        public TreeItem GetItem(int ID)
        {
            // An unknown ID throws KeyNotFoundException.
            return itemsDict[ID];
        }

        public TreeItem AddItem(TreeItem item)
        {
            // If the ItemID is already present, Dictionary.Add throws before the list is touched,
            // so the dictionary and the list stay in step.
            itemsDict.Add(item.ItemID, item);
            itemsList.Add(item);
            return item;
        }

        //элемент в узле дерева с индексом parentIndex
        public TreeItem AddItem(TreeItem item, int parentIndex)
        {
            item.SetParentID(parentIndex);
            return AddItem(item);
        }

        //узел дерева (ItemType.TREE); возвращает его индекс в разделе - ParentID его элементов (хост ищет родителя по индексу)
        public int AddTreeItem(int ID, int CaptionID, byte Visible, int ParentID, byte sectionType)
        {
            TreeItem item = new TreeItem();
            item.Init(ID, CaptionID, Visible, ParentID, (byte)ItemType.TREE, sectionType);
            AddItem(item);
            // The return value is the new item's position in the section. For example, the third
            // item added returns 2.
            return itemsList.Count - 1;
        }

        //узел дерева с идентификатором, равным его индексу в разделе
        public int AddTreeItem(int CaptionID, bool Visible, int ParentID, SectionType sectionType)
        {
            // The ID is the current count, so the first node gets 0. It collides with any earlier
            // item that already used that number as its ID.
            int ID = itemsList.Count;
            return AddTreeItem(ID, CaptionID, (byte)(Visible ? 1 : 0), ParentID, (byte)sectionType);
        }

        public unsafe void GetItemCount(int* pCount)
        {
            *pCount = itemsList.Count;
        }

        //Index - номер элемента в разделе (0..GetItemCount-1)
        public unsafe void GetItemDescription(int Index, ITEM_DESC* pDesc)
        {
            // An Index outside 0..Count-1 throws ArgumentOutOfRangeException.
            itemsList[Index].GetItemDescription(pDesc);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                OnDelete();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
