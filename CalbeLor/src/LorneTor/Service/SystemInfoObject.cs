using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LorneTor.Service
{
    /// <summary>
    /// System information as the system-analysis service sends it (GetSystemInfoDataFunc, JSON).
    /// No caller reads single fields, so every field is kept as sent.
    /// </summary>
    public class SystemInfoObject
    {
        [JsonExtensionData]
        public IDictionary<string, JToken> Fields { get; set; } = new Dictionary<string, JToken>();
    }
}
