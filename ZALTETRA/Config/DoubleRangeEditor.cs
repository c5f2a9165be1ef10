/*
 * Describes a bounded double input. The editor descriptor carries the minimum and maximum as
 * current-culture strings, plus the display format. The viewer descriptor gets type code 1 and an
 * empty format.
 */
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
            //границы - в языке программы, как их разбирает хост (cMain.CheckConfiguration: Double.Parse)
            SetEditorDesc(pDesc, 6, minLimit.ToString(), maxLimit.ToString(), format, 0);
        }


 
        public unsafe override void GetViewerDesc(VIEWER_DESC* pDesc)
        {
            pDesc->Type = 1;
            Tools.StrToWchar("", pDesc->Format);
        }
    }
}
