/*
 * Describes an editor for a signed 64-bit range. Both limits go to SetEditorDesc as decimal
 * strings, with an empty format and no items, and the viewer only shows the value.
 */
namespace ZALTETRA.Config
{
	using System;
	using ce308.MeteringDevice.Config;
	using ce308;
	using static ce308.Prot;

	unsafe class ATT : ConfigEditor
	{

		Int64 minLimit;
		Int64 maxLimit;
		string format;

		public ATT(Int64 minLimit, Int64 maxLimit)
		{
			this.minLimit = minLimit;
			this.maxLimit = maxLimit;
			format = "";
		}

		public override void GetEditorDesc(EDITOR_DESC* pDesc)
		{
			SetEditorDesc(pDesc, 5, minLimit.ToString(), maxLimit.ToString(), format, 0);
		}

		public override void GetViewerDesc(VIEWER_DESC* pDesc)
		{
			pDesc->ViewerType = (byte)VIEWER_DESC_TYPE.GetValue;
			pDesc->ItemCount = 0;
		}

	}
}
