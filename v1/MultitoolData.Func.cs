/*
 * Holds a plain ZALTETRA.Section that is created empty and gets no items here.
 */
using System.Windows.Forms;


namespace v1
{
    class FuncSection_v1
    {
        public ZALTETRA.Section funcSection;
        public FuncSection_v1()
        {
            funcSection = new ZALTETRA.Section();
        }

    }
}
