/*
 * Posts a serial number to the current region's ASC app service at /GetSsnInfo; the JsonPostApi
 * base sends the body built here and returns the reply object from GetData.
 */
using Windows.Data.Json;

namespace CydaVia.Api.Feedback
{
    /// <summary>
    /// Serial-number info from the ASC app service (region's AscApiURL).
    /// </summary>
    public class AscGetSsnInfo : JsonPostApi
    {
        private readonly string Sn;

        public AscGetSsnInfo(string sn)
        {
            Sn = sn;
        }

        protected override string ClassName { get { return "AscGetSsnInfo"; } }

        public override string GetApiUrl()
        {
            return CountryParams.RegionCode.CurrentRegion.AscApiURL + "/GetSsnInfo";
        }

        protected override JsonObject GetBody()
        {
            JsonObject body = new JsonObject();
            // A null serial is sent as an empty SSN string, so the key is always present.
            body.Add("SSN", JsonValue.CreateStringValue(Sn ?? ""));
            return body;
        }
    }
}
