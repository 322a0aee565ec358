namespace CydaVia
{
    /// <summary>
    /// Marks whether a log entry records entering or leaving a function.
    /// </summary>
    public enum InAndOut
    {
        In,
        Out,
        // Other spellings of entering and leaving that callers use.
        IN = In,
        OUT = Out,
        InFunction = In,
        OutFunction = Out,
        // A call made, a value returned, and entering/leaving an inner block.
        Called,
        Return,
        InnerEnter,
        InnerLeave,
        // Two checkpoints inside a function (first and second).
        A,
        B
    }
}
