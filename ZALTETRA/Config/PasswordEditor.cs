/*
 * Describes an editor whose int limits are widened to long and sent as decimal strings with an
 * empty format; the viewer reports type 2 with no items. CGeneralItem builds it with limits 6 and
 * 6.
 */
using ZALTETRA;
using ZALTETRA.Config;

namespace ZALTETRA.Config
{
	class PasswordEditor : ConfigEditor
	{
		long minLimit;
		long maxLimit;
		string format;

		public PasswordEditor(int minLimit, int maxLimit)
		{
			this.minLimit = minLimit;
			this.maxLimit = maxLimit;
			format = "";
		}

		public override unsafe void GetEditorDesc(EDITOR_DESC *pDesc)
		{
			SetEditorDesc(pDesc, 8, minLimit.ToString(), maxLimit.ToString(), format, 0);
		}

		#region ConfigEditor Members

		public override unsafe void GetViewerDesc(VIEWER_DESC *pDesc)
		{
			pDesc->type = (sbyte)2;
			pDesc->count = 0;
		}

		#endregion

	}
}
