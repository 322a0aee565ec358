namespace LiveUpdate.Model
{
    /// <summary>
    /// Region reported by the host's "GetCurrentRegion" reply.
    /// </summary>
    public class CurrentRegion
    {
        public string CurrentRegionCode { get; set; }
        public string CurrentCultureInfoName { get; set; }
        public string CurrentLangTwo { get; set; }
    }

    /// <summary>
    /// A calendar date sent to the host.
    /// </summary>
    public class CheckDate
    {
        public int Year { get; set; }
        public int Month { get; set; }
        public int Day { get; set; }
    }

    /// <summary>
    /// Reply of "GetLiveUpdateInfo": FunctionStatue 1 when the service cannot be used, else 0,
    /// and the count of pending updates.
    /// </summary>
    public class SoftwUpdtJsonData
    {
        public int FunctionStatue { get; set; }
        public int LiveupdateItemCount { get; set; }
        public CheckDate LastCheckDate { get; set; }
    }

    /// <summary>
    /// Reply of "GetLatestInfo": FunctionStatue 1 when no count was had, else 0, and the count
    /// of drivers and BIOS updates.
    /// </summary>
    public class LatestJsonData
    {
        public int FunctionStatue { get; set; }
        public int LatestItemCount { get; set; }
        public CheckDate LastCheckDate { get; set; }
    }
}
