namespace ZALTETRA.Config
{
	using System;
	using ce308.MeteringDevice.Config;
	using ce308;
	using ce308.Prot;

	unsafe class ATT : ConfigEditor
	{

		Int64 minLimit;
		Int64 maxLimit;
		string format;

		public override void GetViewerDesc(VIEWER_DESC* pDesc)
		{
			*(VIEWER_DESC_TYPE*)pDesc = VIEWER_DESC_TYPE.GetValue;
			pDesc->GetValue.MaxBuffSize = 0;
		}

	}
}
