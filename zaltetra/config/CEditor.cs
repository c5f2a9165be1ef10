/*
 * Base class for editors and viewers in which every describer does nothing, so a subclass fills
 * only the descriptors it overrides and the others stay as the caller left them.
 */
using System;

namespace zaltetra.config
{
	abstract class CEditor
	{
		public virtual unsafe void GetEditorDesc(EDITOR_DESC* pDesc)
		{
		}
		public virtual unsafe void GetEditorItemDesc(Int32 itemID, EDITOR_ITEM_DESC* pDesc)
		{
		}
		public virtual unsafe void GetViewerDesc(VIEWER_DESC* pDesc)
		{
		}
		public virtual unsafe void GetViewerItemDesc(Int32 ItemID, Int32* pCaptionID)
		{
		}
	}
}
