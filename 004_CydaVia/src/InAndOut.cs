namespace CydaVia
{
    /// <summary>
    /// Marks whether a log entry records entering or leaving a function.
    /// </summary>
    public enum InAndOut
    {
        In,
        Out
    }
}
