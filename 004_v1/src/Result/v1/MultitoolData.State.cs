using System.Windows.Forms;
using ZALTETRA.State;

namespace v1
{
    class State_v1
    {
        public ZALTETRA.State.StateSection sSection;
        public State_v1()
        {
            sSection = new ZALTETRA.State.StateSection();

            sSection.AddItem(v0.StateItemsV0.GetState_Item(0, 2));
        }
    }
}
