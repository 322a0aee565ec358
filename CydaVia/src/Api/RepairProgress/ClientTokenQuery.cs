/*
 * Posts a txHeader/txBody request to the RMA service's client-token path and reads back a tokenId.
 * The header carries a fixed client id, and the body is an empty object. A reply whose txStatus is
 * "0" becomes an IncorrectResponseStatusException carrying the reply's txMessage. Otherwise the
 * tokenId from txBody is stored, and GetData returns it.
 */
using System;
using System.Threading.Tasks;
using CydaVia.Utils;
using Windows.Data.Json;

namespace CydaVia.Api.RepairProgress
{
    /// <summary>
    /// Gets the client token that the RMA (repair) services expect as tokenId/sessionId in their
    /// txHeader. GetData returns the token.
    /// </summary>
    public class ClientTokenQuery : BaseApi
    {
        private const string ClassName = "ClientTokenQuery";
        /// <summary>
        /// Stays empty until a Start succeeds. A failed Start leaves the previous value in place.
        /// </summary>
        private string TokenId = string.Empty;

        public override string GetApiUrl()
        {
            return CountryParams.RegionCode.CurrentRegion.RmaURL + URLGetter.GetURL("URL_RepairclientTokenId");
        }

        public override object GetData()
        {
            return TokenId;
        }

        public override async Task Start()
        {
            try
            {
                JsonObject header = new JsonObject();
                header.Add("clientId", JsonValue.CreateStringValue("<SYS_CLIENT_ID>"));
                header.Add("requestTime", JsonValue.CreateStringValue(""));
                JsonObject request = new JsonObject();
                request.Add("txHeader", header);
                request.Add("txBody", new JsonObject());

                JsonObject result = await PostHttpResponseJsonObj(GetApiUrl(), "application/json", request.Stringify(), 15);
                // GetNamedObject with no default throws when txHeader is absent, so a reply that
                // lacks it fails into the catch below.
                JsonObject txHeader = result.GetNamedObject("txHeader");
                string status = txHeader.GetNamedString("txStatus", "");
                // As in the other tx services, "0" is a failure.
                if ("0".Equals(status))
                {
                    throw new IncorrectResponseStatusException(status, txHeader.GetNamedString("txMessage", ""));
                }
                // This lookup also has no default, so a reply without txBody or without a string
                // tokenId throws instead of storing an empty token.
                TokenId = result.GetNamedObject("txBody").GetNamedString("tokenId");
            }
            catch (Exception ex)
            {
                // Every failure, whether a bad status or a malformed reply, is written to both
                // logs and rethrown to the caller.
                FileLogger3.WriteApiExceptionLog(ex, ClassName, "Start");
                MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "Start");
                throw ex;
            }
        }
    }
}
