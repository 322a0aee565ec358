using System.Collections.Generic;

namespace RalraLor.ZenleRen.AppUtil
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

        public List<string> Content { get; set; }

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
            IconIgnoreCache = 8;
            ContentIgnoreCache = 8;
        }
    }
}
