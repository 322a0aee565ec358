namespace NoLogin
{
    /// <summary>
    /// To build the display text and default value for birthday selector
    /// </summary>
    public class DateSelectorItem
    {
        /// <summary>
        /// Stores the given pair unchanged. num is the value and displayText is the label the
        /// birthday selector shows.
        /// </summary>
        public DateSelectorItem(int n, string d)
        {
            num = n;
            displayText = d;
        }

        public int num { get; set; }

        public string displayText { get; set; }
    }
}
