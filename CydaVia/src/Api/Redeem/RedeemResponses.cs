using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CydaVia.Api.Redeem
{
    /// <summary>
    /// Reply of RedeemLast / RedeemRefreshAutoRenew. Callers read no named field, so the reply's fields
    /// are kept as sent.
    /// </summary>
    public class RedeemLastResponse
    {
        [JsonExtensionData]
        public IDictionary<string, JToken> Fields { get; set; } = new Dictionary<string, JToken>();
    }

    /// <summary>
    /// One item of the RedeemQuery reply, fields kept as sent.
    /// </summary>
    public class RedeemQueryResponse
    {
        [JsonExtensionData]
        public IDictionary<string, JToken> Fields { get; set; } = new Dictionary<string, JToken>();
    }
}
