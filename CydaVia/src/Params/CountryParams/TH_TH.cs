/*
 * Holds the Thailand settings as one shared Region object. The private constructor fills the
 * inherited Region fields, and GetInstance builds the object on its first call and returns it
 * afterwards.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
	public class TH_TH : Region
	{
		private static TH_TH instance = null;

		public static TH_TH GetInstance()
		{
			if (instance == null)
			{
				instance = new TH_TH();
			}
			return instance;
		}

		private TH_TH()
		{
			_RegionCodeID = "TH_TH";
            _PluginLanguageCode = "th-TH,th-TH";
            _CultureInfoName = "th-TH";
			_Bcp47LangCode = "th";
			_LangTWO = "th";
			_BRIVERIAMessage = "th";
			_LangFour = "th-th";
			// Repair server AAS is shared with VI_VN, ZH_HK and ZH_TW, not the AEU used by the
			// European regions.
			_RepairServer = "AAS";
			_ISO3CountryCode = "THA";
			_RmaLangCode = "th-TH";
			_WebsiteLangTwo = "th";
			_SupportParamCountry = "Thailand";
			_SupportParamCName = "Thailand";
			_WepLangCode = "th-th";
			SupportGroupProvidedServices = new List<TaldeNoService> { TaldeNoService.LiveChat, TaldeNoService.ServiceCenter, TaldeNoService.RepairProgress, TaldeNoService.TMSS, TaldeNoService.RegisterProduct, TaldeNoService.Hotline, TaldeNoService.ICR };
			_PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "th/");
			_RepairSurveyURL = "https://esurvey.vendor.example/?id=18&code=SURVEY_CODE_PLACEHOLDER&lang=th_TH";
			_hasWepPushNotification = true;
			// No _RmaURL is assigned, so Region's value for it applies.
			_S4LangCode = "TH";
		}
	}
}
