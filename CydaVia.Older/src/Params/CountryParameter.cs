/*
 * Answers feature questions for the current region and builds the agreement texts shown to users
 * as XML strings. Most checks ask whether RegionCode.CurrentRegion's provided-services collection
 * contains a given TaldeNoService value. Each agreement builder loads a localized text and
 * replaces localized phrases in it with anchor elements. The link targets come from region
 * properties or URLGetter, and the result is wrapped in one root element. Results depend on the
 * region current at call time, since nothing is cached here.
 */
using CydaVia.Params.CountryParams;
using System;
using System.Linq;
using System.Text;
using Windows.Globalization;

namespace CydaVia.Params
{
    public class CountryParameter
    {
        private static string ClassName = "CountryParameter";

        private static CountryParameter instance;
        /// <summary>
        /// Lazily creates the shared instance on the first call. The log line runs only on that
        /// creating call, not on later ones.
        /// </summary>
        public static CountryParameter GetInstance()
        {
            if (instance == null)
            {
                instance = new CountryParameter();
                MetroEventSource.Log.FunctionReturn(ClassName, 0, "GetInstance");
            }
            return instance;
        }

        public bool IfICR()
        {
            return RegionCode.CurrentRegion.mSupportGroupProvidedServices.Contains(TaldeNoService.ICR);
        }

        public bool IfFAQ()
        {
            return RegionCode.CurrentRegion.mSupportGroupProvidedServices.Contains(TaldeNoService.FAQ);
        }

        public bool IfSearchFAQEn()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "IfSearchFAQEn");
            // Unlike the other checks, this one ignores the services list and compares
            // RegionCode.Current against four literal codes. The comparison is exact and
            // case-sensitive, so "sv-SE" matches but "sv-se" or "sv" does not.
            string[] CountryCodes = { "nb", "da", "fi", "sv-SE" };
            return CountryCodes.Contains(RegionCode.Current);
        }

        public bool IfLiveChat()
        {
            return RegionCode.CurrentRegion.mSupportGroupProvidedServices.Contains(TaldeNoService.LiveChat);
        }

        public bool HasRCBooking()
        {
            return RegionCode.CurrentRegion.mSupportGroupProvidedServices.Contains(TaldeNoService.RepairBooking);
        }

        /// <summary>
        /// Same test as IfLiveChat, but for the region looked up from the given code instead of the
        /// current region.
        /// </summary>
        public bool HasLiveChat(string regionCode)
        {
            return RegionCode.GetRegionFromCode(regionCode).mSupportGroupProvidedServices.Contains(TaldeNoService.LiveChat);
        }

        public bool IfTMSS()
        {
            return RegionCode.CurrentRegion.mSupportGroupProvidedServices.Contains(TaldeNoService.TMSS);
        }

        public bool HasRC()
        {
            return RegionCode.CurrentRegion.mSupportGroupProvidedServices.Contains(TaldeNoService.ServiceCenter);
        }

        public static string GetRegisterUserTermXML()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "GetRegisterUserTermXML");
            // The phrases to link are fetched again by the same keys in the Replace calls below. A
            // phrase becomes a link only where it appears verbatim in this agreement text.
            string content = StringGetter.GetString("RegisterBriveriaAccountAgreement");            
            var BriveriaTermsOfUseNoticeText = StringGetter.GetString("BriveriaTermsOfUseNotice/Text");
            var BriveriaTermsOfUseNoticeText_HERF = RegionCode.CurrentRegion.BriveriaTermsOfUseNoticeURL;
            string BriveriaTermsOfUseNoticeText_HTML = CreateHyperLinkTagString(BriveriaTermsOfUseNoticeText, BriveriaTermsOfUseNoticeText_HERF);
            var BriveriaPrivacyPolicyText = StringGetter.GetString("BriveriaPrivacyPolicy/Text");
            var BriveriaPrivacyPolicyText_HERF = RegionCode.CurrentRegion.BriveriaPrivacyPolicyURL;
            string BriveriaPrivacyPolicyText_HTML = CreateHyperLinkTagString(BriveriaPrivacyPolicyText, BriveriaPrivacyPolicyText_HERF);
            string BriveriaWebStorageTermsOfUseNoticeText = StringGetter.GetString("BriveriaWebStorageTermsOfUseNotice");
            string BriveriaWebStorageTermsOfUseNoticeURL = URLGetter.GetURL("URL_BriveriaWebStorageTermsOfUseNoticeURL");
            string BriveriaWebStorageTermsOfUseNoticeText_HTML = CreateHyperLinkTagString(BriveriaWebStorageTermsOfUseNoticeText, BriveriaWebStorageTermsOfUseNoticeURL);
            string BriveriaWebStoragePrivacyPolicyText = StringGetter.GetString("BriveriaWebStoragePrivacyPolicy");
            string BriveriaWebStoragePrivacyPolicyURL = URLGetter.GetURL("URL_BriveriaWebStoragePrivacyPolicyURL");
            string BriveriaWebStoragePrivacyPolicyText_HTML = CreateHyperLinkTagString(BriveriaWebStoragePrivacyPolicyText, BriveriaWebStoragePrivacyPolicyURL);
            // Replace rewrites every occurrence of a phrase. If one phrase appears inside another
            // phrase, or inside an anchor already inserted, a later replacement rewrites that too.
            // Reordering these four lines can therefore change the output.
            content = content.Replace(StringGetter.GetString("BriveriaWebStorageTermsOfUseNotice"), BriveriaWebStorageTermsOfUseNoticeText_HTML);
            content = content.Replace(StringGetter.GetString("BriveriaWebStoragePrivacyPolicy"), BriveriaWebStoragePrivacyPolicyText_HTML);
            content = content.Replace(StringGetter.GetString("BriveriaTermsOfUseNotice/Text"), BriveriaTermsOfUseNoticeText_HTML);
            content = content.Replace(StringGetter.GetString("BriveriaPrivacyPolicy/Text"), BriveriaPrivacyPolicyText_HTML);
            // Wrapping in a single root element lets the agreement text, which may hold several
            // anchors and loose text, be read as one XML element.
            return "<root>" + content + "</root>";
        }

        public static string GetUserAndPrivacyTermXML()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "GetUserAndPrivacyTermXML");
            // Works like GetRegisterUserTermXML but starts from the TMSS agreement and links only
            // the general terms and privacy phrases.
            string content = StringGetter.GetString("TMSSAgreement");
            var BriveriaTermsOfUseNoticeText = StringGetter.GetString("BriveriaTermsOfUseNotice/Text");
            var BriveriaTermsOfUseNoticeText_HERF = RegionCode.CurrentRegion.BriveriaTermsOfUseNoticeURL;
            string BriveriaTermsOfUseNoticeText_HTML = CreateHyperLinkTagString(BriveriaTermsOfUseNoticeText, BriveriaTermsOfUseNoticeText_HERF);
            var BriveriaPrivacyPolicyText = StringGetter.GetString("BriveriaPrivacyPolicy/Text");
            var BriveriaPrivacyPolicyText_HERF = RegionCode.CurrentRegion.BriveriaPrivacyPolicyURL;
            string BriveriaPrivacyPolicyText_HTML = CreateHyperLinkTagString(BriveriaPrivacyPolicyText, BriveriaPrivacyPolicyText_HERF);
            content = content.Replace(StringGetter.GetString("BriveriaTermsOfUseNotice/Text"), BriveriaTermsOfUseNoticeText_HTML);
            content = content.Replace(StringGetter.GetString("BriveriaPrivacyPolicy/Text"), BriveriaPrivacyPolicyText_HTML);
            return "<root>" + content + "</root>";
        }

        public static string GetBriveriaPrivacyPolicyXML()
        {
            string content = StringGetter.GetString("BriveriaPrivacyPolicyAgreement");
            string BriveriaPrivacyPolicyTag = StringGetter.GetString("BriveriaPrivacyPolicyTag");
            string BriveriaPrivacyPolicyTag_HTML = CreateHyperLinkTagString(BriveriaPrivacyPolicyTag, RegionCode.CurrentRegion.BriveriaPrivacyPolicyURL);            
            // String.Replace throws on a null or empty search string, so the guard leaves the
            // content unchanged when the tag text is null, empty or whitespace. The anchor built
            // above is then unused.
            content = string.IsNullOrWhiteSpace(BriveriaPrivacyPolicyTag) ? content : content.Replace(BriveriaPrivacyPolicyTag, BriveriaPrivacyPolicyTag_HTML);
            
            return "<root>" + content + "</root>";
        }

        public static string GetBriveriaCloudPrivacyPolicyXML()
        {
            string content = StringGetter.GetString("BriveriaCloudPrivacyPolicyAgreement");
            string BriveriaCloudPrivacyPolicyTag = StringGetter.GetString("BriveriaCloudPrivacyPolicyTag");
            // The link target comes from the URL table entry for web storage, not from the current
            // region's privacy policy URL.
            string BriveriaCloudPrivacyPolicyTag_HTML = CreateHyperLinkTagString(BriveriaCloudPrivacyPolicyTag, URLGetter.GetURL("URL_BriveriaWebStoragePrivacyPolicyURL"));
            content = string.IsNullOrWhiteSpace(BriveriaCloudPrivacyPolicyTag) ? content : content.Replace(BriveriaCloudPrivacyPolicyTag, BriveriaCloudPrivacyPolicyTag_HTML);

            return "<root>" + content + "</root>";
        }

        /// <summary>
        /// Builds the anchor by plain concatenation with no encoding of either argument. For
        /// example, word "Terms" and url "u" give &lt;a href="u"&gt;Terms&lt;/a&gt;.
        /// </summary>
        private static string CreateHyperLinkTagString(string word, string url)
        {
            return "<a href=\"" + url + "\">" + word + "</a>";
        }
    }
}
