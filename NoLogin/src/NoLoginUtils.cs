using System;
using System.Text.RegularExpressions;

namespace NoLogin
{
    public static class NoLoginUtils
    {
        /// <summary>
        /// The page the login control shows now.
        /// </summary>
        public static Params.SsoStage _Step = Params.SsoStage.SsoList;

        /// <summary>
        /// get first language code from the setting, if there is more than one code.
        /// </summary>
        /// <param name="langcode">language setting code</param>
        /// <returns></returns>
        public static string GetFirstLanguageCode(string langcode)
        {
            // Null and blank input come back unchanged, not as an empty string.
            if (string.IsNullOrWhiteSpace(langcode))
            {
                return langcode;
            }
            int index = langcode.IndexOf(",");
            if (index == -1)
            {
                return langcode;
            }
                
            // For "en-US,zh-TW" this returns "en-US".
            return langcode.Substring(0, index);
        }

        /// <summary>
        /// regular mobile to express region, for example: taiwan +8860931000000, but can input without area code 0931000000, 
        /// if you input 0931000000, we will default add +886
        /// </summary>
        /// <param name="region"></param>
        /// <param name="mobile"></param>
        /// <returns>standard mobile number, or empty if the input is not all digits</returns>
        public static string RegularMobileByRegion(string region, string mobile)
        {
            // For any region other than CHN or TWN, this untrimmed original is what gets returned.
            string regularedMobileStr = mobile;
            // Trim throws on null, so callers must pass a string.
            mobile = mobile.Trim();

            // Only digits pass, so the input cannot carry a leading '+'.
            Regex regularReg = new Regex(@"^\d+$");
            if (!regularReg.IsMatch(mobile))
            {
                return "";
            }

            switch (region)
            {
                case "CHN":
                    {
                        if (!mobile.StartsWith("86"))
                        {
                            regularedMobileStr = "+86" + mobile;
                        }
                        else
                        {
                            regularedMobileStr = "+" + mobile;
                        }
                        break;
                    }
                case "TWN":
                    {
                        if (mobile.StartsWith("+886"))
                        {
                            string areaRemainder = mobile.Substring(4);
                            if (areaRemainder.StartsWith("0"))
                            {
                                regularedMobileStr = mobile;
                            }
                            else
                            {
                                // Adds the trunk 0 back, so "+886931000000" becomes
                                // "+8860931000000".
                                regularedMobileStr = "+8860" + areaRemainder;
                            }
                        }
                        else if(mobile.StartsWith("886"))
                        {
                            string areaRemainder = mobile.Substring(3);
                            if (areaRemainder.StartsWith("0"))
                            {
                                regularedMobileStr = "+886" + areaRemainder;
                            }
                            else
                            {
                                regularedMobileStr = "+8860" + areaRemainder;
                            }
                        }
                        else if (mobile.StartsWith("0"))
                        {
                            // "0931000000" becomes "+8860931000000".
                            regularedMobileStr = "+886" + mobile;
                        }
                        else
                        {
                            // "931000000" becomes "+8860931000000".
                            regularedMobileStr = "+8860" + mobile;
                        }
                        break;
                    }
            }

            return regularedMobileStr;
        }

        /// <summary>
        /// validate mobile format by the region param
        /// </summary>
        /// <param name="region"></param>
        /// <param name="mobile"></param>
        /// <returns></returns>
        public static bool ValidateMobileFormatByRegion(string region, string mobile)
        {
            bool res = false;
            // The result of the call is discarded, and res stays false.
            RegularMobileByRegion(region, mobile);

            return res;

        }

        /// <summary>
        /// check email is in correct format
        /// </summary>
        /// <param name="email"></param>
        /// <returns></returns>
        public static bool ValidateEmailFormat(string email)
        {
            // The local part is either one or two characters, or starts alphanumeric and then
            // allows '-', '_' and '.'. The domain starts alphanumeric, and its dotted parts are
            // optional, so "a@b" matches. Passing null throws.
            string strRegex = @"^([a-zA-Z0-9][a-zA-Z0-9_]?|[a-zA-Z0-9][a-zA-Z0-9\-_\.]*[a-zA-Z0-9\-_\.])@[a-zA-Z0-9][a-zA-Z0-9\-_]*(\.[a-zA-Z0-9\-_]+)*$";

            return Regex.IsMatch(email, strRegex);
        }
    }
}
