/*
 * An editor whose viewer reports type 0 with no items; its editor descriptors are left untouched.
 */
using System;

namespace zaltetra.config
{
	class PlaceholderEditor : CEditor
	{

		private long minLimit;
		private long maxLimit;
		private string format;
		public override unsafe void GetViewerDesc(VIEWER_DESC* pDesc)
		{
			pDesc->ViewerType = (Byte)0;
			pDesc->ItemCount = 0;
		}
	}
}
