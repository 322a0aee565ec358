namespace WpfApp1.CydaVia
{
    /// <summary>
    /// Direction written by MetroEventSource.FunctionInAndOut (In = 0, Out = 1).
    /// </summary>
    public enum InAndOut
    {
        In, Out
    }
}
