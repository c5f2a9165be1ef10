namespace ZALTETRA.Config
{
	using System.Collections.Generic;
	using ce308;
	using ce308.Prot;
	using ZALTETRA.Device;

	unsafe class MLCDPoints : ConfigEditor
	{
		List<MLCDPoint> items;

		public void AddItem(int captionID, byte value)
		{
			items.Add(new MLCDPoint(captionID, value));
		}

		public override void GetEditorDesc(EDITOR_DESC* pDesc)
		{
			*(EDITOR_DESC_TYPE*)pDesc = EDITOR_DESC_TYPE.Items;
			pDesc->Items.ItemsCount = items.Count;
		}
		public override void GetViewerDesc(VIEWER_DESC* pDesc)
		{
			*(VIEWER_DESC_TYPE*)pDesc = VIEWER_DESC_TYPE.SelectItems;
			pDesc->SelectItems.ItemsCount = items.Count;
		}
		public override void GetViewerItemDesc(int itemID, int* pCaptionID)
		{
			*pCaptionID = items[itemID].captionID;
		}
	}
	class MLCDPoint
	{
		public int captionID;
		public byte value;

		public MLCDPoint(int captionID, byte value)
		{
			this.captionID = captionID;
			this.value = value;
		}
	}
}
