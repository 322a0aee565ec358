/*
 * Holds one product's app feeds and a string-keyed AppItem table, plus model, series, path,
 * profile and error strings that start empty. Both methods walk the feeds in order and pass the
 * call to each feed or app.
 */
using System.Collections.Generic;

namespace GiftBox.Common
{
    public class ProductFeedItem
    {
        public bool debugmode = false;

        public List<AppFeedItem> AppFeeds { get; set; }

        public Dictionary<string, AppItem> AppItemList { get; set; }

        public string modelName = string.Empty;
        public string productLine = string.Empty;
        public string modelSeries = string.Empty;
        public string extraPath = string.Empty;
        public string profileName = string.Empty;
        public string errorMsg = string.Empty;

        public ProductFeedItem()
        {
            AppFeeds = new List<AppFeedItem>();
            AppItemList = new Dictionary<string, AppItem>();
        }

        /// <summary>
        /// Every app in each feed's AppList is updated first, then every table value. An app held
        /// in both gets the call twice with the same result, and an app with an empty MuiDataTable
        /// throws, which stops the loop.
        /// </summary>
        public void SetLanguage(string language)
        {
            foreach (AppFeedItem afItem in AppFeeds)
            {
                foreach (AppItem app in afItem.AppList)
                {
                    app.SetLanguage(language);
                }
            }
            foreach(var tableItem in AppItemList)
            {
                tableItem.Value.SetLanguage(language);
            }
        }

        public void UpdateShowItem()
        {
            foreach (AppFeedItem afItem in AppFeeds)
            {
                afItem.UpdateShowItem();
            }

        }
    }
}
