namespace Display
{
    /// <summary>
    /// Error codes written to the EvdaTro_ErrorCode log; keep existing numbers unchanged.
    /// </summary>
    public class ErrorHandler
    {
        public enum ErrorCode
        {
            /// <summary>A BriveriaMonitorHelp.dll call threw.</summary>
            display_monitorhelp_00 = 0x0A000100,
        }
    }
}
