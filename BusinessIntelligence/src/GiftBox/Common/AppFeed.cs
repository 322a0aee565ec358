/*
 * Turns a protobuf AppFeeds record into a feed object for binding. Construction copies each
 * language's metadata into AppFeedMetadata and resolves the feed's app ids against a lookup of
 * known apps. SetLanguage must run before CurrentAppFeedMetadata holds a value. Assigning that
 * property raises a change notification. UpdateShowItem then removes apps whose display condition
 * does not match their install status.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using GiftBox.Backend.ProtoBufSerializer;

namespace GiftBox.Common
{
    public class AppFeedItem : RalraLor.Common.NotifyPropertyChanged
    {
        public string Name { get; set; }
        public Dictionary<string, AppFeedMetadata> AppFeedMetadata { get; set; }
        /// <summary>
        /// The setter raises the change notification only when a different instance is assigned, so
        /// reassigning the same metadata object is silent.
        /// </summary>
        public AppFeedMetadata CurrentAppFeedMetadata
        {
            get => _currentAppFeedMetadata;
            set
            {
                if (_currentAppFeedMetadata != value)
                {
                    _currentAppFeedMetadata = value;
                    OnPropertyChanged(nameof(CurrentAppFeedMetadata));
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

        /// <summary>
        /// Both collections are created before FromAppFeed fills them, because it adds to them
        /// rather than replacing them.
        /// </summary>
        public AppFeedItem(AppFeeds appFeed, Dictionary<string, AppItem> appItemList)
        {
            AppFeedMetadata = new Dictionary<string, AppFeedMetadata>();
            AppList = new List<AppItem>();
            FromAppFeed(appFeed, appItemList);
        }

        /// <summary>
        /// Fallback order is the exact key, then the first two characters, then "en", then
        /// whichever entry enumerates first. For example, if "zh-TW" is absent, "zh" is tried next.
        /// An empty dictionary makes First() throw InvalidOperationException.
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
        /// The metadata keys are the feed's own keys, which SetLanguage looks up as language codes.
        /// App ids with no entry in appItemList are skipped, the order follows appFeed.apps, and a
        /// repeated id is added again.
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

        public void UpdateShowItem()
        {
            // Walking backward keeps RemoveAt from shifting items that have not yet been checked.
            for (int i = AppList.Count - 1; i >= 0; i--)
            {
                // INSTALLED items stay only while installed and NOTINSTALLED items only while not
                // installed; items with any other condition always stay.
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
