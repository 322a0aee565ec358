/*
 * Callbacks to start online chat, show an options dialog for two language codes, or start TMSS.
 */
using System.Threading.Tasks;

namespace CydaVia.Api.Akamai
{
    public interface IAkamaiCallback
    {
        void StartOnlineChat(string currentLangCode);
        Task ShowOptionsDailog(string akamaiLangCode, string memberLangCode);
        void StartNewRegionOnlineChat(string akamaiLangCode);
        void StartTMSS();
    }
}
