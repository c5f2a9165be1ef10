using System;

namespace ZALTETRA.Config
{
    class DoubleRangeEditor : ConfigEditor
    {
        double minLimit;
        double maxLimit;
        string format;

        public DoubleRangeEditor(double minLimit, double maxLimit, string format)
        {
            this.minLimit = minLimit;
            this.maxLimit = maxLimit;
            this.format = format;
        }

        public unsafe override void GetEditorDesc(EDITOR_DESC* pDesc)
        {
            SetEditorDesc(pDesc, 6, minLimit.ToString(System.Globalization.CultureInfo.InvariantCulture),
                maxLimit.ToString(System.Globalization.CultureInfo.InvariantCulture), format, 0);
        }


 
        public unsafe override void GetViewerDesc(VIEWER_DESC* pDesc)
        {
            pDesc->Type = 1;
            Tools.StrToWchar("", pDesc->Format);
        }
    }
}
