/*
 * Keeps an ordered list of caption and value items for a flags editor and describes them to the
 * host through pointer structures: editor type 11 and viewer type 4, each with the item count. The
 * item callbacks return one entry by position, with its caption and its value as decimal text.
 * itemID is the position given by the order of AddItem calls.
 */
using System.Collections.Generic;

namespace ZALTETRA.Config
{
    class ConfigFlagsEditor : ConfigEditor
    {
        private List<ConfigEditorItem> items = new List<ConfigEditorItem>();

        public void AddItem(int captionID, long value)
        {
            items.Add(new ConfigEditorItem(captionID,value));
        }

        public override unsafe void GetEditorDesc(EDITOR_DESC* pDesc)
        {
            pDesc->EditorType = 11;
            pDesc->ItemCount = items.Count;
        }
        public override unsafe void GetEditorItemDesc(int itemID, EDITOR_ITEM_DESC* pDesc)
        {
            // itemID is not range-checked, so an index outside 0..Count-1 throws from the list
            // indexer.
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

    //Элемент списка флагов: заголовок и значение
    class ConfigEditorItem
    {
        public int captionID;
        public long value;
        public ConfigEditorItem(int captionID, long value)
        {
            this.captionID = captionID;
            this.value = value;
        }
    }
}
