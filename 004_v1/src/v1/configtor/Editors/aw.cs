using ZALTETRA;
using ZALTETRA.Config;

namespace ZALTETRA.Config
{
	class aw : ConfigEditor
	{
		long minLimit;
		long maxLimit;
		string format;

		#region ConfigEditor Members

		public override unsafe void GetViewerDesc(VIEWER_DESC *pDesc)
		{
			pDesc->type = (sbyte)2;
			pDesc->count = 0;
		}

		#endregion

	}
}
