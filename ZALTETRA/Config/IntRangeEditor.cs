/*
 * Describes a numeric editor bounded by minLimit and maxLimit. Both limits are passed to
 * SetEditorDesc as decimal strings with an empty format, and the viewer reports type 0 with no
 * items.
 */
using ZALTETRA;
using ZALTETRA.Config;

namespace ZALTETRA.Config
{
	class IntRangeEditor : ConfigEditor
	{
		long minLimit;
		long maxLimit;
		string format;

		public IntRangeEditor(long minLimit, long maxLimit)
		{
			this.minLimit = minLimit;
			this.maxLimit = maxLimit;
			format = "";
		}

		public override unsafe void GetEditorDesc(EDITOR_DESC *pDesc)
		{
			SetEditorDesc(pDesc, 5, minLimit.ToString(), maxLimit.ToString(), format, 0);
		}

		#region ConfigEditor Members

		public override unsafe void GetViewerDesc(VIEWER_DESC *pDesc)
		{
			pDesc->type = (sbyte)0;
			pDesc->count = 0;
		}

		#endregion
	}
}
