namespace CydaVia
{
    /// <summary>
    /// Return numbers written by MetroEventSource.FunctionReturn.
    /// </summary>
    public static class ReturnCode
    {
        public const int None = 0;
    }
}
