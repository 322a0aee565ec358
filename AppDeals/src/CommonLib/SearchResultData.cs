/*
 * Pairs a search query with an initially empty observable list of matching apps, which bindings
 * can watch as it fills.
 */
using GiftBox.Common;
using System.Collections.ObjectModel;

namespace CommonLib
{
    public class SearchResultData
    {
        public SearchResultData(string queryText)
        {
            QueryText = queryText;
            AppList = new ObservableCollection<AppItem>();
        }

        public string QueryText { get; set; }
        public ObservableCollection<AppItem> AppList { get; set; }
    }
}
