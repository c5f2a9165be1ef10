/*
 * Holds one caption ID and its double value, set by the constructor and read by DoubleListEditor.
 */
namespace ZALTETRA.Config
{
    class DoubleListItem
    {
        public int captionID;
        public double value;
      

        public DoubleListItem(int captionID,  double value)
        {
            this.captionID = captionID;
            this.value = value;
        }
    }
}
