/*
 * Receives the channel choice from AkamaiChecker.Execute: chat in the current or another region, a
 * choice between two tags, or the TMSS page.
 */
namespace CydaVia.Api.Akamai
{
    using System.Threading.Tasks;

    public interface IAkamaiCallback
    {
        void StartOnlineChat(string currentLangCode);

        Task ShowOptionsDailog(string akamaiLangCode, string memberLangCode);

        void StartNewRegionOnlineChat(string akamaiLangCode);

        void StartTMSS(string path);
    }
}
