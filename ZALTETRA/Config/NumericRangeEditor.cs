using System.Windows.Forms;

namespace ZALTETRA.Config
{
    /// <summary>
    /// Редактор, представляющий ввод числа с заданной точностью и разрешителем(вручную)
    /// или с форматом (посредством "NumericUpDown")
    /// </summary>
    class NumericRangeEditor : ConfigEditor
    {
        double minLimit;
        double maxLimit;
        string format;

        /// <summary>
        /// Reports viewer type 1 with an item count of zero, so the descriptor lists no items.
        /// </summary>
        unsafe public override void GetViewerDesc(VIEWER_DESC* pDesc)
        {
            pDesc->ViewerType = (byte)1;
            pDesc->ItemCount = 0;
        }

    }
}
