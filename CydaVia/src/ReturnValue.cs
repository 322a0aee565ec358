namespace CydaVia
{
    /// <summary>
    /// Return numbers for MetroEventSource.FunctionReturn: A a normal return, B a fallback or error return.
    /// </summary>
    public enum ReturnValue
    {
        A,
        B
    }
}
