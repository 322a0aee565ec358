/*
 * Converts between Json.NET JObject/JArray and Windows.Data.Json JsonObject/JsonArray by writing
 * the value to text and parsing it again, so each call builds a new, independent tree and throws
 * if the text is not the expected object or array kind.
 */
using Newtonsoft.Json.Linq;
using Windows.Data.Json;

namespace Win32Utils
{
    public static class JsonUtils
    {
        public static JsonObject FromNtObject(JObject joIn)
        {
            JsonObject joOut = JsonObject.Parse(joIn.ToString());
            return joOut;
        }
        public static JObject ToNtObject(JsonObject joIn)
        {
            JObject joOut = JObject.Parse(joIn.ToString());
            return joOut;
        }

        public static JsonArray FromNtArray(JArray jaIn)
        {
            JsonArray jaOut = JsonArray.Parse(jaIn.ToString());
            return jaOut;
        }

        public static JArray ToNtArray(JsonArray jaIn)
        {
            JArray jaOut = JArray.Parse(jaIn.ToString());
            return jaOut;
        }
    }
}
