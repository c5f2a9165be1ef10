/*
 * Gives the host a fixed list of captioned double values. The editor and viewer descriptors report
 * the item count, and the host then asks for each item by its index. The editor receives the value
 * as double.ToString text in the current culture; the viewer receives only the caption.
 */
using System;
using System.Collections.Generic;

namespace ZALTETRA.Config
{
    class DoubleListEditor : ConfigEditor
    {
        /// <summary>
        /// Insertion order is the index order; an itemID outside 0..Count-1 makes the list indexer
        /// throw ArgumentOutOfRangeException.
        /// </summary>
        List<DoubleListItem> items = new List<DoubleListItem>();



        public void AddItem(int captionID, double value)
        {
            items.Add(new DoubleListItem(captionID, value));
        }

        public unsafe override void GetEditorDesc(EDITOR_DESC* pDesc)
        {
            pDesc->Type = 2;
            pDesc->Count = items.Count;
        }

        public unsafe override void GetEditorItemDesc(int itemID, EDITOR_ITEM_DESC *pDesc)
        {
            SetEditorItemDesc(pDesc, items[itemID].captionID, items[itemID].value.ToString()); //в языке программы: хост разбирает Double.Parse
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
