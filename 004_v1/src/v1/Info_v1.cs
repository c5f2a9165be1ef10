namespace v1
{
    class Info_v1
    {
        public ZALTETRA.Information.Info iSection;

        public Info_v1()
        {
            iSection = new ZALTETRA.Information.Info();
        }
    }
}
