using System;

namespace CydaVia.Params.LiveChatParams
{
    public class LiveChatLocationInfo
    {
        public string Lang { get; set; }

        public bool WithService { get; set; }

        public LiveChatRegion Region { get; set; }

        public LiveChatServer Server { get; set; }

        public string TenantId { get; set; }

        //Live chat use the lang
        public string LiveChatLang { get; set; }

        public string WebUrl { get; set; }

        public LiveChatLocationInfo(string lang, LiveChatRegion region, LiveChatServer server, string tenantid, string liveChatLang, string webUrl = "")
        {
            Lang = lang;
            Region = region;
            Server = server;            
            // WithService is true exactly when tenantid is not the empty string. A null tenantid
            // throws here.
            WithService = !tenantid.Equals("");
            TenantId = tenantid;
            LiveChatLang = liveChatLang;
            WebUrl = webUrl;
        }
    }
}
