namespace v1
{
    class ParameterIsSwitchSummerWinter
    {
    }

    class ParameterSummerWinter
    {
    }
}
