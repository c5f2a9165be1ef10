/*
 * Provides an item-list editor whose entries each pair a caption ID with a byte value. The
 * descriptor reports the list size, the item callbacks index into the list, and the viewer lets
 * one entry be selected.
 */
namespace ZALTETRA.Config
{
	using System.Collections.Generic;
	using ce308;
	using static ce308.Prot;
	using ZALTETRA.Device;

	unsafe class MLCDPoints : ConfigEditor
	{
		List<MLCDPoint> items = new List<MLCDPoint>();

		public void AddItem(int captionID, byte value)
		{
			items.Add(new MLCDPoint(captionID, value));
		}

		public override void GetEditorDesc(EDITOR_DESC* pDesc)
		{
			SetEditorDesc(pDesc, (byte)EDITOR_DESC_TYPE.Items, "0", "0", "", items.Count); //нижняя граница - значение невыбранного элемента
		}
		public override void GetEditorItemDesc(int itemID, EDITOR_ITEM_DESC* pDesc)
		{
			// itemID is a list index, so it must lie in 0..Count-1; any other value makes the List
			// indexer throw.
			SetEditorItemDesc(pDesc, items[itemID].captionID, items[itemID].value.ToString());
		}
		public override void GetViewerDesc(VIEWER_DESC* pDesc)
		{
			pDesc->ViewerType = (byte)VIEWER_DESC_TYPE.SelectItems;
			pDesc->ItemCount = items.Count;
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
