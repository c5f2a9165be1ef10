/*
 * Holds an ordered list of caption/value pairs for selection. The editor and the viewer both
 * report items.Count, and each itemID is a position in AddItem order. Unlike the flag list, the
 * editor description sets only access and count directly instead of going through SetEditorDesc.
 */
using System.Collections.Generic;
using ZALTETRA;
using ZALTETRA.Config;

namespace ZALTETRA.Config
{
	class IntListEditor : ConfigEditor
	{
		List<LongListItem> items = new List<LongListItem>();

		public void AddItem(int captionID, long value)
		{
			items.Add(new LongListItem(captionID, value));
		}

		public override unsafe void GetEditorDesc(EDITOR_DESC *pDesc)
		{
			pDesc->access = (sbyte)1;
			pDesc->count = items.Count;
		}

		public override unsafe void GetEditorItemDesc(int itemID, EDITOR_ITEM_DESC *pDesc)
		{
			SetEditorItemDesc(pDesc, items[itemID].captionID, items[itemID].value.ToString());
		}
		public override unsafe void GetViewerDesc(VIEWER_DESC *pDesc)
		{
			pDesc->type = 4 /* TYPE_COMBO */;
			pDesc->count = items.Count;
		}

		public override unsafe void GetViewerItemDesc(int itemID, int *pCaptionID)
		{
			*pCaptionID = items[itemID].captionID;
		}
	}
}
