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
            pDesc->m_EditorType = 11;
            pDesc->m_ItemCount = items.Count;
        }
        public override unsafe void GetViewerDesc(VIEWER_DESC* pDesc)
        {
            pDesc->m_ViewerType = 4;
            pDesc->dataArray = items.Count;
        }

        public override unsafe void GetViewerItemDesc(int itemID, int* pCaptionID)
        {
            *pCaptionID = items[itemID].captionID;
        }
    }
}
