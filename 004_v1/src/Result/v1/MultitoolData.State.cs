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
            sSection.AddItem(v0.StateItemsV0.GetFixedStateItem(1, 2));
            sSection.AddItem(v0.StateItemsV0.GetELPLState(2, 2));
            sSection.AddItem(v0.DateStateItem.GetDATEMItem(3));
            sSection.AddItem(v0.ElPlStateitem.GetELPLState(4));
            sSection.AddItem(v0.EventStateItem.GetEventStateItem(5));
            sSection.AddItem(v0.SYMONStateItem.GetStateItem(6));
            sSection.AddItem(v0.State_Item.GetState_Item(7));
            sSection.AddItem(v0.State_ItemTarif.GetState_Item(8));
            sSection.AddItem(v0.StateRele_Item.StateGetStat_ReleItem(9));
            sSection.AddItem(v0.StateReleSMP_Item.GetItem(10));
            sSection.AddItem(v0.PURStateItem.GetPURStateItem(11));
            sSection.AddItem(v0.PKEStateItem.GetPKEStateItem(12));
            sSection.AddItem(v0.EventHandStateItem.GetEventStateItem(13));
            sSection.AddItem(v0.EventHandStateItem.GetPeredItem(14));
            sSection.AddItem(v0.EventHandStateItem.GetDATEMItem(15));
        }
    }
}
