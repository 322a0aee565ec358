namespace GiftBox.Common.VersionContract
{
    /// <summary>
    /// Version Contract Result
    /// </summary>
    public enum VersionContractResult
    {
        // For not specify in version contract
        UnKnown = 160,

        // Failed to get version contract
        Fail = 161,

        // Need to update UWP app (due to UWP Constraint)
        NeedUpdateUWP = 162,

        // Need to update desktop service (Caller is UWP, 
        NeedUpdateService = 163,

        //No need to update (within range), is emergency update, if user wants to update...
        SupportRange = 164,

        //No need to update (within range), not emergency update case, if user wants to update, use versionList to help
        ConstraintCase = 165,

        EmergencyUpdateCase = 166,
    }
}
