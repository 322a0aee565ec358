using GiftBox.Backend.ProtoBufSerializer;
using GiftBox.Common.ProtoBufSerializer;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace GiftBox.Common
{
    /// <summary>
    /// A named list of apps with per-language title, description, image and colour.
    /// </summary>
    public class AppFeedItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public string Name { get; set; }
        public Dictionary<string, AppFeedMetadata> AppFeedMetadata { get; set; }
        public AppFeedMetadata CurrentAppFeedMetadata
        {
            get => _currentAppFeedMetadata;
            set
            {
                if (_currentAppFeedMetadata != value)
                {
                    _currentAppFeedMetadata = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CurrentAppFeedMetadata)));
                }
            }
        }
        public List<AppItem> AppList { get; set; }

        private AppFeedMetadata _currentAppFeedMetadata;
        public AppFeedItem()
        {
            AppFeedMetadata = new Dictionary<string, AppFeedMetadata>();
            AppList = new List<AppItem>();
        }

        public AppFeedItem(AppFeeds appFeed, Dictionary<string, AppItem> appItemList)
        {
            AppFeedMetadata = new Dictionary<string, AppFeedMetadata>();
            AppList = new List<AppItem>();
            FromAppFeed(appFeed, appItemList);
        }

        /// <summary>
        /// Lookup order: the exact key, then its first two letters ("zh-TW" becomes "zh"), then
        /// "en", then the first entry.
        /// </summary>
        public void SetLanguage(string language)
        {
            if (AppFeedMetadata.ContainsKey(language))
            {
                CurrentAppFeedMetadata = AppFeedMetadata[language];
                return;
            }
            if (language.Length > 2)
            {
                try
                {
                    string language2 = language.Substring(0, 2);
                    if (AppFeedMetadata.ContainsKey(language2))
                    {
                        CurrentAppFeedMetadata = AppFeedMetadata[language2];
                        return;
                    }
                }
                catch (Exception)
                {
                }
            }
            if (AppFeedMetadata.ContainsKey("en"))
                CurrentAppFeedMetadata = AppFeedMetadata["en"];
            else
                CurrentAppFeedMetadata = AppFeedMetadata.First().Value;
        }

        /// <summary>
        /// App ids missing from appItemList are dropped; the rest keep the feed's order.
        /// </summary>
        private void FromAppFeed(AppFeeds appFeed, Dictionary<string, AppItem> appItemList)
        {
            Name = appFeed.name;
            foreach (KeyValuePair<string, FeedMetadata> feedmetadata in appFeed.feedmetadata)
            {
                AppFeedMetadata.Add(feedmetadata.Key,
                    new AppFeedMetadata()
                    {
                        Title = feedmetadata.Value.title,
                        Description = feedmetadata.Value.description,
                        Image = feedmetadata.Value.img,
                        Color = feedmetadata.Value.color
                    });
            }
            foreach (string appId in appFeed.apps)
            {
                if (appItemList.ContainsKey(appId))
                    AppList.Add(appItemList[appId]);
            }
        }

        /// <summary>
        /// Drops apps whose display condition contradicts their install status, walking backwards
        /// so RemoveAt does not skip an item.
        /// </summary>
        public void UpdateShowItem()
        {
            for (int i = AppList.Count - 1; i >= 0; i--)
            {
                if((AppList[i].DisplayCondition == Launch_Type.INSTALLED && AppList[i].Status != AppStatus.Installed)
                    || (AppList[i].DisplayCondition == Launch_Type.NOTINSTALLED && AppList[i].Status == AppStatus.Installed))
                {
                    AppList.RemoveAt(i);
                }
            }
        }
    }

    public class AppFeedMetadata
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public string Image { get; set; }
        public string Color { get; set; }
    }
}
