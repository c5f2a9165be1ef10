namespace v1
{
    class RFParameter
    {
    }
}
