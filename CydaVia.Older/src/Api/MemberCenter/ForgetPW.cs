/*
 * Maps an app language code onto a smaller set of language codes. It folds regional variants
 * together and passes every other code through unchanged.
 */
namespace CydaVia.Api.MemberCenter
{
    public class ForgetPW
    {
        /// <summary>
        /// For example, "en-za" gives "en-us", "ar-eg" gives "sa-ar", "es-co" gives "es-es" and
        /// "ua-ua" gives "uk-ua". A null input matches nothing and is returned as null.
        /// </summary>
        public static string GetLangCode(string lang)
        {
            // Comparisons are exact and case-sensitive; anything unmatched passes through
            // unchanged.
            if (lang == "en-lk" || lang == "my-my" || lang == "en-bd" || lang == "en-ng" || lang == "en-za" || lang == "en-bg" || lang == "en-ea")
            {
                return "en-us";
            }
            else if (lang == "ar-AE" || lang == "ar-SA" || lang == "ar-eg" || lang == "ar-nafr")
            {
                return "sa-ar";
            }
            else if (lang == "nn-no")
            {
                return "no";
            }
            else if (lang == "ua-ua")
            {
                return "uk-ua";
            }
            else if (lang == "es-mx" || lang == "es-co")
            {
                return "es-es";
            }
            else
            {
                return lang;
            }

        }
    }
}
