namespace v1
{
    class Info_v1
    {
        public ZALTETRA.Information.Info iSection;
    }
}
