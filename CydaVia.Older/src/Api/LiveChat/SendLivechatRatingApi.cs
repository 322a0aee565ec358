/*
 * Submits a live-chat satisfaction rating with a GET request, carrying every value in the URL. One
 * constructor takes a single rating; the other takes seven answers, whose first doubles as the
 * rating. Both constructors resolve the region from a language code. GetApiUrl picks the template
 * from the region's live-chat server and switches to the seven-answer template only for AM with
 * en-US. Start reads ResultCode, returns on 0, and throws IncorrectResponseStatusException with a
 * reason for -99, -98 or any other code. No reply data is kept, so GetData is always null.
 */
using System;
using System.Text;
using System.Threading.Tasks;

using Windows.Web.Http;
using Windows.Storage.Streams;
using Windows.Data.Json;
using CydaVia.Params.CountryParams;
using CydaVia.Params.LiveChatParams;

namespace CydaVia.Api.LiveChat
{
    public class SendLivechatRatingApi : BaseApi
    {
        private CydaVia.Params.CountryParams.Region ApiRegion = CydaVia.Params.CountryParams.RegionCode.CurrentRegion;

        private string chatId;
        private string ratingValue;
        private string suggest;
        private string termsAccept;
        private const string ClassName = "SendLivechatRatingApi";
        /// <summary>
        /// q1 to q7 stay null when the single-rating constructor is used.
        /// </summary>
        private string q1;
        private string q2;
        private string q3;
        private string q4;
        private string q5;
        private string q6;
        private string q7;

        public SendLivechatRatingApi(string chatId, string ratingValue, string suggest, string termsAccept, string langCode = "None")
        {
            this.chatId = chatId;
            this.ratingValue = ratingValue;
            // The suggestion is percent-escaped because it goes straight into the URL, and a null
            // suggest makes Uri.EscapeDataString throw ArgumentNullException. chatId, ratingValue
            // and termsAccept are inserted without escaping.
            this.suggest = Uri.EscapeDataString(suggest);
            this.termsAccept = termsAccept;

            // "None" picks the current region; any other code is resolved through
            // GetRegionFromCode.
            ApiRegion = langCode == "None" ? CydaVia.Params.CountryParams.RegionCode.CurrentRegion : CydaVia.Params.CountryParams.RegionCode.GetRegionFromCode(langCode);
        }

        /// <summary>
        /// The seven-question form. q1 to q7 are always stored; they are sent only on the en-US
        /// route, otherwise only q1 is sent, as ratingValue.
        /// </summary>
        public SendLivechatRatingApi(string chatId, string q1, string q2, string q3, string q4, string q5, string q6, string q7, string suggest, string termsAccept, string langCode = "None")
        {
            this.chatId = chatId;
            // ratingValue doubles as the first answer, so on the en-US route the slot after chatId
            // carries q1.
            this.ratingValue = q1;
            this.suggest = Uri.EscapeDataString(suggest);
            this.termsAccept = termsAccept;
            this.q1 = q1;
            this.q2 = q2;
            this.q3 = q3;
            this.q4 = q4;
            this.q5 = q5;
            this.q6 = q6;
            this.q7 = q7;
            if (langCode == "en-US")
            {
                ApiRegion = CydaVia.Params.CountryParams.RegionCode.GetRegionFromCode(langCode);
            }
            else
            {
                ApiRegion = langCode == "None" ? CydaVia.Params.CountryParams.RegionCode.CurrentRegion : CydaVia.Params.CountryParams.RegionCode.GetRegionFromCode(langCode);
            }
        }

        public override string GetApiUrl()
        {
            string apiUrl;
            // Each shared template gets the server code, then a host suffix (".cn" for CN, ":8082"
            // for EMEA, empty otherwise). These are followed by chatId, ratingValue, termsAccept
            // and suggest in that order. Unlisted servers use the TW values.
            switch (ApiRegion.LiveChatLocationParams.Server)
            {
                case LiveChatServer.TWServer:
                    apiUrl = string.Format(URLGetter.GetURL("URL_SendLiveChatRating"),
                        "tw", "", chatId, ratingValue, termsAccept, suggest);
                    break;

                case LiveChatServer.CNServer:
                    apiUrl = string.Format(URLGetter.GetURL("URL_SendLiveChatRating"),
                        "cn", ".cn", chatId, ratingValue, termsAccept, suggest);
                    break;

                case LiveChatServer.APACServer:
                    apiUrl = string.Format(URLGetter.GetURL("URL_SendLiveChatRating"),
                        "apac", "", chatId, ratingValue, termsAccept, suggest);
                    break;

                case LiveChatServer.AMServer:
                    // The seven-answer template is chosen by Bcp47LangCode, not by which
                    // constructor was used. With the single-rating constructor on an en-US AM
                    // region, q2 to q7 are null, and string.Format writes them as empty text.
                    if (ApiRegion.Bcp47LangCode == "en-US")
                        apiUrl = string.Format(URLGetter.GetURL("URL_SendLiveChatRating_USA"),
                            chatId, ratingValue, q2, q3, q4, q5, q6, q7, termsAccept, suggest);
                    else
                        apiUrl = string.Format(URLGetter.GetURL("URL_SendLiveChatRating"),
                            "am", "", chatId, ratingValue, termsAccept, suggest);
                    break;

                case LiveChatServer.EMEAServer:
                    apiUrl = string.Format(URLGetter.GetURL("URL_SendLiveChatRating"),
                        "emea", ":8082", chatId, ratingValue, termsAccept, suggest);
                    break;

                default:
                    apiUrl = string.Format(URLGetter.GetURL("URL_SendLiveChatRating"),
                        "tw", "", chatId, ratingValue, termsAccept, suggest);
                    break;
            }
            return apiUrl;
        }

        public override object GetData()
        {
            return null;
        }

        public override async Task Start()
        {
            try
            {
                JsonObject JsonRootObject = await GetHttpResponseJsonObject(GetApiUrl());
                // A result of 0 returns at once, -99 and -98 get fixed reasons, and anything else
                // is reported as unknown. For example, -98 throws with the code text
                // "SendLivechatRatingApi-98".
                var resultCode = JsonRootObject.GetNamedNumber("ResultCode");
                if (resultCode == 0)
                {
                    return;
                }

                if (resultCode == -99)
                {
                    MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException: Database error", "", "Start");
                    throw new IncorrectResponseStatusException(ClassName + resultCode.ToString(), "Database error");
                }

                if (resultCode == -98)
                {
                    MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException: ChatID is empty", "", "Start");
                    throw new IncorrectResponseStatusException(ClassName + resultCode.ToString(), "ChatID is empty");
                }

                MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException: Unknown error", "", "Start");
                throw new IncorrectResponseStatusException(ClassName + resultCode.ToString(), "Unknown error");
            }
            catch (Exception e)
            {
                await FileLogger.WriteLogAsync(FileLogger.Module_Api, "SendLivechatRatingApi :" + e.Message + ", " + e.StackTrace);
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "Start");
                throw e;
            }
        }



        private string GetUTF8(string origString)
        {
            byte[] bytes = GetBytes(origString);
            return System.Text.Encoding.UTF8.GetString(bytes);
        }

        /// <summary>
        /// Copies the string's UTF-16 code units as raw bytes, two per char, so "ab" gives four
        /// bytes.
        /// </summary>
        private byte[] GetBytes(string str)
        {
            byte[] bytes = new byte[str.Length * sizeof(char)];
            System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
            return bytes;
        }
    }
}
