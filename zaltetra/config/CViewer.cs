/*
 * Viewer editors: a list viewer that reports type 4 with one caption per added item, and a range
 * viewer that reports type 2 with no items. ItemEntry pairs a caption with its value.
 */
using System;
using System.Collections.Generic;

namespace zaltetra.config
{
	class ItemListEditor : CEditor
	{
		private List<ItemEntry> items = new List<ItemEntry>();
		public void AddItem(Int32 captionID, long value)
		{
			items.Add(new ItemEntry(captionID, value));
		}
		
		public override unsafe void GetViewerDesc(VIEWER_DESC* pDesc)
		{
			pDesc->ViewerType = (Byte)4;
			pDesc->ItemCount = items.Count;
		}
		/// <summary>
		/// itemID is a position in items, following the order of AddItem calls; an index out of
		/// range throws.
		/// </summary>
		public override unsafe void GetViewerItemDesc(int itemID, Int32* pCaptionID)
		{
			*pCaptionID = items[itemID].captionID;
		}
	}

	class LongRangeEditor : CEditor
	{
		private long minLimit;
		private long maxLimit;
		private string format;
		public override unsafe void GetViewerDesc(VIEWER_DESC* pDesc)
		{
			pDesc->ViewerType = (Byte)2;

			pDesc->ItemCount = 0;
		}
	}

	class ItemEntry
	{
		// Methods
		public ItemEntry(int captionID, long value)
		{
			this.captionID = captionID;
			this.value = value;
		}

		// Fields
		public int captionID;
		public long value;
		
	}
}
