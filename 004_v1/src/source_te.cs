using System;

namespace ZALTETRA.Config
{
    class DoubleRangeEditor : ConfigEditor
    {
        double minLimit;
        double maxLimit;
        string format;


 
        public unsafe override void GetViewerDesc(VIEWER_DESC* pDesc)
        {
            pDesc->Type = 1;
            pDesc->Info.Range.Format = 0;
        }
    }
}
