/*
 * Builds the radio configuration item. InitItem registers a network-number editor limited to
 * 1..0xFFFE and a list of eight frequencies. CreateRFGroup makes one group with a network-number
 * row and a frequency row, both read and written by RFParameter. Construction disposes the base
 * object if Init or InitItem throws.
 */
namespace v1
{
    using ZALTETRA;
    using ZALTETRA.Config;

    internal unsafe class CRFItem : ConfigItem
    {
        public CRFItem(int idItem, byte sectionType)
        {
            bool flag = false;
            try
            {
                this.Init(idItem, 0x1133, 1, -1, 1, sectionType);
                this.InitItem();
                flag = true;
            }
            finally
            {
                if (!flag)
                {
                    base.Dispose(true);
                }
            }
        }

        private ConfigGroup CreateRFGroup(int CaptionID, int ENetworkID, int EFrequencyRF)
        {
            ConfigGroup gr = new ConfigGroup(CaptionID);
            gr.AddValue(0xfb);
            ConfigParametr par = new ConfigParametr(0x1131, (byte)2, -1, "04.CC.19.00", 5);
            par.OnRead += new ConfigParametr.ExecuteValueHandler(RFParameter.ReadValue);
            par.OnWrite += new ConfigParametr.ExecuteValueHandler(RFParameter.WriteValue);
            par.AddEditor(ENetworkID);
            gr.AddParametr(par);
            ConfigParametr par2 = new ConfigParametr(0x1132, (byte)2, -1, "04.CC.19.01", 4);
            par2.OnRead += new ConfigParametr.ExecuteValueHandler(RFParameter.ReadValue);
            par2.OnWrite += new ConfigParametr.ExecuteValueHandler(RFParameter.WriteValue);
            par2.AddEditor(EFrequencyRF);
            gr.AddParametr(par2);
            return gr;
        }

        private void InitItem()
        {
            // Frequencies in MHz from 433.2 to 434.6 in 0.2 steps; RFParameter multiplies the
            // chosen value by 100000 before writing it.
            DoubleListEditor frequencyEditor = new DoubleListEditor();
            frequencyEditor.AddItem(0x113a, 433.2);
            frequencyEditor.AddItem(0x113b, 433.4);
            frequencyEditor.AddItem(0x113c, 433.6);
            frequencyEditor.AddItem(0x113d, 433.8);
            frequencyEditor.AddItem(0x113e, 434.0);
            frequencyEditor.AddItem(0x113f, 434.2);
            frequencyEditor.AddItem(0x1140, 434.4);
            frequencyEditor.AddItem(0x1141, 434.6);
            // Both AddEditor calls run before CreateRFGroup, so their IDs exist when the
            // parameters reference them.
            this.AddGroup(this.CreateRFGroup(0x1130, this.AddEditor(new IntRangeEditor(1L, 0xfffeL)), this.AddEditor(frequencyEditor)));
        }
    }
}
