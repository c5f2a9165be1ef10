using System;
using System.Windows.Forms;

namespace ZALTETRA.Config
{
    /// <summary>
    /// Редактор, представляющий ввод числа без десятичной точки и разрешителем(вручную)
    /// или с форматом (посредством "NumericUpDown")
    /// </summary>
    class LevelNumericEditor : ConfigEditor
    {
        Int64 minLimit;
        Int64 maxLimit;
        string format;

        unsafe public override void GetViewerDesc(VIEWER_DESC* pDesc)
        {
            pDesc->flags = (sbyte)2;
            pDesc->valuesCount = 0;
        }

    }
}
