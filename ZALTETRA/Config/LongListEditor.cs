/*
 * Works like the double list but stores long values. Items keep their insertion order, and both
 * descriptors report the count. Each item reaches the editor as its value's ToString text and the
 * viewer as its caption ID only.
 */
using System;
using System.Collections.Generic;

namespace ZALTETRA.Config
{
    class LongListEditor : ConfigEditor
    {
        List<LongListItem> items = new List<LongListItem>();

        public void AddItem(int captionID, long value)
        {
            items.Add(new LongListItem(captionID, value));
        }

        public unsafe override void GetEditorDesc(EDITOR_DESC* pDesc)
        {
            pDesc->Type = 0xA;
            pDesc->Count = items.Count;
        }

        public unsafe override void GetEditorItemDesc(int itemID, EDITOR_ITEM_DESC *pDesc)
        {
            SetEditorItemDesc(pDesc, items[itemID].captionID, items[itemID].value.ToString());
        }
        public unsafe override void GetViewerDesc(VIEWER_DESC* pDesc)
        {
            pDesc->Type = 4;
            pDesc->Count = items.Count;
        }

        public unsafe override void GetViewerItemDesc(int itemID, int* pCaptionID)
        {
            *pCaptionID = items[itemID].captionID;
        }
    }
}
