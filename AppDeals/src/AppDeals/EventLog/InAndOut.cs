namespace AppDeals.EventLog
{
    /// <summary>
    /// Marks whether a FunctionInAndOut event records entering or leaving a function.
    /// </summary>
    public enum InAndOut
    {
        In,
        Out
    }
}
