using System.Collections.Generic;

namespace GiftBox.Common
{
    /// <summary>
    /// Localized texts and image references for one app in one language.
    /// </summary>
    public class AppItemMuiData
    {
        public string CarouselCover { get; set; }
        public string CarouselText { get; set; }
        public string CarouselBanner { get; set; }
        public string CarouselBadge { get; set; }

        public string ExclusiveTile { get; set; }
        public string ExclusiveText { get; set; }
        public string ExclusiveBanner { get; set; }

        public string RecommendTile { get; set; }

        public string Icon { get; set; }
        public string Summary { get; set; }
        public string Description { get; set; }
        public string Vendor { get; set; }
        public string Website { get; set; }

        /// <summary>
        /// Screenshot URLs; screenshots_narrator holds the screen-reader text of each, by index.
        /// </summary>
        public List<string> Content { get; set; }
        public List<string> screenshots_narrator { get; set; }

        /// <summary>
        /// Screen-reader text for the app's tile.
        /// </summary>
        public string narrator { get; set; }

        public string EULA_url { get; set; }

        public string privacy_policy_url { get; set; }

        public string terms_of_service_url { get; set; }

        public string e_bg { get; set; }

        /// <summary>
        /// Static, so it is shared by all instances. Every constructor call resets it to 8 for
        /// every item.
        /// </summary>
        public static int IconIgnoreCache { get; set; }
        public int ContentIgnoreCache { get; set; }

        /// <summary>
        /// Content starts as an empty list and is never null after construction.
        /// </summary>
        public AppItemMuiData()
        {
            Content = new List<string>();
            screenshots_narrator = new List<string>();
            IconIgnoreCache = 8;
            ContentIgnoreCache = 8;
        }
    }

    /// <summary>
    /// One screenshot shown in the store's detail page: its URL and screen-reader text.
    /// </summary>
    public class AppItemMuiDataScreenshot
    {
        public string URL { get; set; }
        public string Narrator { get; set; }
    }
}
