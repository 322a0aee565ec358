namespace BusinessIntelligence.Collection
{
    /// <summary>
    /// Page codes sent with each event. The numbers follow the page blocks of the BI_PAGES list in
    /// BI.Event.Defines (TALDENO_MAIN 501, hardware pages from 700), so a page keeps the same code
    /// in both lists; only the pages the callers of this library name are listed.
    /// </summary>
    public enum BI_PAGES
    {
        /// <summary>
        /// Marks a page that was never set; the transmitter drops such events.
        /// </summary>
        NULL = -1,

        TALDENO_MAIN = 501,

        TALDENO_HARDWARE_MAIN = 700,
        TALDENO_HARDWARE_ADJUSTMENT = 702,
        BRIVERIA_APP_OPTIMIZATION_LITE = 703,
    }
}
