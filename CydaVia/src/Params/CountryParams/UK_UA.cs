/*
 * Holds the settings for Ukrainian-language use in Ukraine as one shared Region object. The
 * private constructor fills the inherited Region fields, and GetInstance builds the object on its
 * first call and returns it afterwards.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
	public class UK_UA : Region
	{
		private static UK_UA instance = null;

		public static UK_UA GetInstance()
		{
			if (instance == null)
			{
				instance = new UK_UA();
			}
			return instance;
		}

		private UK_UA()
		{
			_RegionCodeID = "UK_UA";
            _PluginLanguageCode = "uk-UA,uk-UA";
            _CultureInfoName = "uk-UA";
			_Bcp47LangCode = "uk";
			// _LangTWO and _WebsiteLangTwo hold the four-part value "ua-ua" for this region.
			_LangTWO = "ua-ua";
			_BRIVERIAMessage = "ua-uk";
			_LangFour = "ua-ua";
			_RepairServer = "AEU";
			_ISO3CountryCode = "UKR";
			_RmaLangCode = "uk-UA";
			_WebsiteLangTwo = "ua-ua";
			_SupportParamCountry = "Ukraine (Ukranian)";
			_SupportParamCName = "Ukraine";
			_WepLangCode = "uk-ua";
			SupportGroupProvidedServices = new List<TaldeNoService> { TaldeNoService.ICR, TaldeNoService.ServiceCenter, TaldeNoService.RepairProgress, TaldeNoService.TMSS, TaldeNoService.RegisterProduct, TaldeNoService.Hotline };
			// Shares the "ua-ua/" policy segment with RU_UA.
			_PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "ua-ua/");
			_RepairSurveyURL = "https://esurvey.vendor.example/?id=17&code=SURVEY_CODE_PLACEHOLDER&lang=uk_UA";
			_hasWepPushNotification = true;
			_RmaURL = URLGetter.GetURL("URL_EuropeRmaApiURL");
			_S4LangCode = "EN";
		}
	}
}
