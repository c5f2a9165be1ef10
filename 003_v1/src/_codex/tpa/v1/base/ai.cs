using System.Collections.Generic;

namespace ZALTETRA.Config
{
    class ItemListEditor : ConfigEditor
    {
        List<EditorItem> items;
        public void AddItem(int captionID, long value)
        {
            items.Add(new EditorItem(captionID, value));
        }
        public override unsafe void GetEditorDesc(EDITOR_DESC* pDesc)
        {
            pDesc->type = 10;
            *(int*)  &pDesc->min = items.Count;
        }
      
        public override unsafe void GetViewerDesc(VIEWER_DESC* pDesc)
        {
            pDesc->type = 4;
            *(int*)   &pDesc->min = items.Count;
        }
        public override unsafe void GetViewerItemDesc(int itemID, int* pCaptionID)
        {
            *pCaptionID = items[itemID].captionID;
        }
    }
}
