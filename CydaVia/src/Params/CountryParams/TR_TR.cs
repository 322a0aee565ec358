/*
 * Holds the Turkey settings as one shared Region object. The private constructor fills the
 * inherited Region fields, and GetInstance builds the object on its first call and returns it
 * afterwards.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
	public class TR_TR : Region
	{
		private static TR_TR instance = null;

		public static TR_TR GetInstance()
		{
			if (instance == null)
			{
				instance = new TR_TR();
			}
			return instance;
		}

		private TR_TR()
		{
			_RegionCodeID = "TR_TR";
            _PluginLanguageCode = "tr-TR,tr-TR";
            _CultureInfoName = "tr-TR";
			_Bcp47LangCode = "tr";
			_LangTWO = "tr";
			_BRIVERIAMessage = "tr";
			_LangFour = "tr-tr";
			_RepairServer = "AEU";
			_ISO3CountryCode = "TUR";
			_RmaLangCode = "tr-TR";
			_WebsiteLangTwo = "tr";
			_SupportParamCountry = "Turkey";
			_SupportParamCName = "Turkey";
			_WepLangCode = "tr-tr";
			SupportGroupProvidedServices = new List<TaldeNoService> { TaldeNoService.LiveChat, TaldeNoService.ServiceCenter, TaldeNoService.RepairProgress, TaldeNoService.TMSS, TaldeNoService.RegisterProduct, TaldeNoService.Hotline, TaldeNoService.ICR };
			_PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "tr/");
			_RepairSurveyURL = "https://esurvey.vendor.example/?id=17&code=SURVEY_CODE_PLACEHOLDER&lang=tr_TR";
			// RMA calls use the global endpoint instead of the Europe one; _hasWepPushNotification
			// is left unassigned in this constructor.
			_RmaURL = URLGetter.GetURL("URL_GlobalRmaApiURL");
			_S4LangCode = "TS";
		}
	}
}
