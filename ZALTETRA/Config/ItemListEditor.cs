/*
 * Holds an ordered list of caption/value pairs and describes it to the configuration framework
 * twice: as an editor through the EDITOR_DESC calls and as a viewer through the VIEWER_DESC calls.
 * A position in the list is the itemID that both per-item methods receive.
 */
using System.Collections.Generic;

namespace ZALTETRA.Config
{
    class ItemListEditor : ConfigEditor
    {
        /// <summary>
        /// Items stay in the order AddItem was called, so the first item added is itemID 0.
        /// </summary>
        List<EditorItem> items = new List<EditorItem>();
        public void AddItem(int captionID, long value)
        {
            items.Add(new EditorItem(captionID, value));
        }
        public override unsafe void GetEditorDesc(EDITOR_DESC* pDesc)
        {
            // The item count passed last tells the framework how many GetEditorItemDesc calls to
            // make, one for each itemID from 0 to Count - 1.
            SetEditorDesc(pDesc, 10, "0", "0", "", items.Count); //нижняя граница - значение невыбранного элемента
        }
      
        public override unsafe void GetEditorItemDesc(int itemID, EDITOR_ITEM_DESC* pDesc)
        {
            // The value is passed as its decimal text, so 1 becomes "1". An itemID outside
            // 0..Count-1 makes the List indexer throw ArgumentOutOfRangeException.
            SetEditorItemDesc(pDesc, items[itemID].captionID, items[itemID].value.ToString());
        }
      
        public override unsafe void GetViewerDesc(VIEWER_DESC* pDesc)
        {
            pDesc->ViewerType = 4;
            pDesc->ItemCount = items.Count;
        }
        public override unsafe void GetViewerItemDesc(int itemID, int* pCaptionID)
        {
            *pCaptionID = items[itemID].captionID;
        }
    }

    //Элемент списка редактора: заголовок и значение
    class EditorItem
    {
        public int captionID;
        public long value;
        public EditorItem(int captionID, long value)
        {
            this.captionID = captionID;
            this.value = value;
        }
    }
}
