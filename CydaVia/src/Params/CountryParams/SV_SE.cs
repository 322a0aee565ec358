/*
 * Holds the Sweden settings as one shared Region object. The private constructor fills the
 * inherited Region fields, and GetInstance builds the object on its first call and returns it
 * afterwards.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
	public class SV_SE : Region
	{
		private static SV_SE instance = null;

		public static SV_SE GetInstance()
		{
			if (instance == null)
			{
				instance = new SV_SE();
			}
			return instance;
		}

		private SV_SE()
		{
			_RegionCodeID = "SV_SE";
            _PluginLanguageCode = "sv-SE,sv-SE";
            _CultureInfoName = "sv-SE";
			_Bcp47LangCode = "sv-SE";
			_LangTWO = "se";
			_BRIVERIAMessage = "se";
			_LangFour = "sv-se";
			_RepairServer = "AEU";
			_ISO3CountryCode = "SWE";
			_RmaLangCode = "sv-SE";
			_WebsiteLangTwo = "se";
			_SupportParamCountry = "Sweden";
			_SupportParamCName = "Sweden";
			_WepLangCode = "sv-se";
			SupportGroupProvidedServices = new List<TaldeNoService> { TaldeNoService.ICR, TaldeNoService.RepairProgress, TaldeNoService.TMSS, TaldeNoService.RegisterProduct, TaldeNoService.Hotline };
			// _PremiumCarePolicyURL is not assigned in this constructor, so whatever Region holds
			// for it applies.
			_RepairSurveyURL = "https://esurvey.vendor.example/?id=17&code=SURVEY_CODE_PLACEHOLDER&lang=sv_SE";
			_hasWepPushNotification = true;
			_RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
			_S4LangCode = "SV";
		}
	}
}
