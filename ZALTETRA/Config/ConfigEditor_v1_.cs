/*
 * Describes a bounded whole-number editor to the host. GetEditorDesc passes the Int64 minimum and
 * maximum to SetEditorDesc as decimal strings, together with an empty format and the codes 5 and
 * 0. GetViewerDesc reports viewer type 2 with zero items.
 */
using System;
using System.Windows.Forms;

namespace ZALTETRA.Config
{
    /// <summary>
    /// Редактор, представляющий ввод числа без десятичной точки и разрешителем(вручную)
    /// или с форматом (посредством "NumericUpDown")
    /// </summary>
    class IdNumericEditor : ConfigEditor
    {
        Int64 minLimit;
        Int64 maxLimit;
        string format;

        public IdNumericEditor(Int64 minLimit, Int64 maxLimit)
        {
            this.minLimit = minLimit;
            this.maxLimit = maxLimit;
            format = "";
        }

        unsafe public override void GetEditorDesc(EDITOR_DESC* pDesc)
        {
            SetEditorDesc(pDesc, 5, minLimit.ToString(), maxLimit.ToString(), format, 0);
        }


        unsafe public override void GetViewerDesc(VIEWER_DESC* pDesc)
        {
            pDesc->ViewerType = (byte)2;
            pDesc->ItemCount = 0;
        }

    }
}
