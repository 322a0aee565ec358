/*
 * Holds the parsed product feed and a map from translated category names back to their source
 * names. SetProductFeed deserializes the JSON and rebuilds each feed's AppList from entries in the
 * feed's AppItemList dictionary. Because of this, feeds and lookups share the same AppItem
 * objects, and a Status change made by SetAppItemStatus shows up everywhere. The lookup and status
 * methods read _productFeed and therefore need SetProductFeed to have run.
 */
using GiftBox.Common;
using System;
using System.Collections.Generic;
using System.Resources;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Text;
using Windows.Storage;
using Windows.Storage.Streams;

namespace LorneTor.ZalreRio.ProxyImpl
{
    sealed class KeeperImpl : IDisposable
    {
        private ProductFeedItem _productFeed;
        public KeeperImpl()
        {
        }

        public ProductFeedItem ProductFeed
        {
            get
            {
                return _productFeed;
            }
            set
            {
                _productFeed = value;
            }
        }
        /// <summary>
        /// Keys are translated names and values are the original names passed to
        /// SetCategoryNameMapping.
        /// </summary>
        private Dictionary<string, string> _categoryMapping = new Dictionary<string, string>();
        public Dictionary<string, string> CategoryMapping => _categoryMapping;

        ~KeeperImpl()
        {
            Dispose();
        }

        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
        public void SetProductFeed(string result,string language)
        {
            _productFeed = JsonSerializer.DeserializeJSon<ProductFeedItem>(result);
            // Each incoming AppList entry is used only for its AppID. IDs missing from AppItemList
            // are dropped and the order is kept. For example, [a, b, c] with only a and c known
            // becomes [A, C].
            foreach(var item in ProductFeed.AppFeeds)
            {
                List<AppItem> temp = new List<AppItem>();
                foreach (var app in item.AppList)
                {
                    if(_productFeed.AppItemList.ContainsKey(app.AppID))
                    {
                        // An empty narrator_name falls back to DisplayName. This writes to the
                        // dictionary entry itself, so every feed containing that app sees the
                        // change.
                        if (string.IsNullOrEmpty(_productFeed.AppItemList[app.AppID].narrator_name))
                        {
                            _productFeed.AppItemList[app.AppID].narrator_name = _productFeed.AppItemList[app.AppID].DisplayName;
                        }
                        temp.Add(_productFeed.AppItemList[app.AppID]);
                    }                    
                }
                item.AppList = temp;
            }
            _productFeed.SetLanguage(language);
        }
        public void SetAppItemStatus(byte[] result)
        {
            // result must be UTF-8 JSON for a single AppItem, and only its Status is copied. Every
            // stored entry with a matching AppID is updated.
            var tmpItem = JsonSerializer.DeserializeJSon<AppItem>(Encoding.UTF8.GetString(result));
            foreach (var item in _productFeed.AppItemList.Values)
            {
                if (item.AppID == tmpItem.AppID)
                {
                    item.Status = tmpItem.Status;
                }
            }
        }
        /// <summary>
        /// Scans by AppID and returns the stored instance rather than the argument. It returns null
        /// for a null argument or when there is no match.
        /// </summary>
        public AppItem FindAppItemInList(AppItem item)
        {
            if(item == null)
            {
                return null;
            }
            foreach (var temp in _productFeed.AppItemList.Values)
            {
                if (temp.AppID == item.AppID)
                {
                    return temp;
                }
            }
            return null;
        }
        /// <summary>
        /// A miss returns a new default AppItem instead of null, so callers cannot detect a miss
        /// with a null check.
        /// </summary>
        public AppItem FindAppItemInList(string item)
        {
            AppItem retItem =new AppItem();
            foreach (var temp in _productFeed.AppItemList.Values)
            {
                if (temp.AppID == item)
                {
                    return temp;
                }
            }
            return retItem;
        }
        public void ClearCategoryNameMapping()
        {
            _categoryMapping?.Clear();
            // After this, anyone still holding the earlier CategoryMapping reference sees an
            // emptied dictionary, not the new one.
            _categoryMapping = new Dictionary<string, string>();
        }
        public int GetCategoryNameMappingCount()
        {
           if(_categoryMapping != null)
            {
                return _categoryMapping.Count;
            }
            return 0;
        }
        public void SetCategoryNameMapping(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return;
            }
            try
            {
                var resManager = new ResourceManager("AppDeals.Resources.Resource", (GetType()).Assembly);
                // The resource key is the name with spaces turned into underscores plus
                // "CategoryText", so "Social Media" becomes "Social_MediaCategoryText". A missing
                // resource adds nothing.
                var transName = resManager.GetString(name.Replace(' ', '_') + "CategoryText");
                if (!string.IsNullOrEmpty(transName))
                {
                    // Add throws on a duplicate translated name, and the catch below swallows it,
                    // so the first mapping added is kept.
                    _categoryMapping.Add(transName, name);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
