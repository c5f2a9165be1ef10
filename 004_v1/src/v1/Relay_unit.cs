namespace v1
{
    class ParametrReleEvent
    {
    }

    class ParametrReleAutoRecover
    {
    }
}
