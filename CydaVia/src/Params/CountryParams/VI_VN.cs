/*
 * Holds the Vietnam settings as one shared Region object. The private constructor fills the
 * inherited Region fields, and GetInstance builds the object on its first call and returns it
 * afterwards.
 */
using System.Collections.Generic;

namespace CydaVia.Params.CountryParams
{
	public class VI_VN : Region
	{
		private static VI_VN instance = null;

		public static VI_VN GetInstance()
		{
			if (instance == null)
			{
				instance = new VI_VN();
			}
			return instance;
		}

		private VI_VN()
		{
			_RegionCodeID = "VI_VN";
            _PluginLanguageCode = "vi-VN,vi-VN";
            _CultureInfoName = "vi-VN";
			_Bcp47LangCode = "vi";
			_LangTWO = "vn";
			_BRIVERIAMessage = "vn";
			_LangFour = "vi-vn";
			_RepairServer = "AAS";
			_ISO3CountryCode = "VNM";
			_RmaLangCode = "vi-VN";
			_WebsiteLangTwo = "vn";
			_SupportParamCountry = "Vietnam";
			_SupportParamCName = "Vietnam";
			_WepLangCode = "vi-vn";
			SupportGroupProvidedServices = new List<TaldeNoService> { TaldeNoService.LiveChat, TaldeNoService.ServiceCenter, TaldeNoService.RepairProgress, TaldeNoService.TMSS, TaldeNoService.RegisterProduct, TaldeNoService.Hotline, TaldeNoService.ICR };
			_PremiumCarePolicyURL = string.Format(URLGetter.GetURL("URL_PremiumCarePolicyURL"), "vn/");
			_RepairSurveyURL = "https://esurvey.vendor.example/?id=18&code=SURVEY_CODE_PLACEHOLDER&lang=vi_VN";
			// Neither _RmaURL nor _S4LangCode is assigned, so Region's values for them apply.
			_hasWepPushNotification = true;
		}
	}
}
