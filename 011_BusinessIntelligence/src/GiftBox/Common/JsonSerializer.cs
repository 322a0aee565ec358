using System;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace GiftBox.Common
{
    /// <summary>
    /// JSON of the service messages, through DataContractJsonSerializer; failures give a fallback
    /// value instead of an exception.
    /// </summary>
    public static class JsonSerializer {
        /// <summary>
        /// Returns an empty string on failure.
        /// </summary>
        public static string ToJSON<T>(T obj) {
            try {
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(T));
                using (MemoryStream stream = new MemoryStream()) {
                    serializer.WriteObject(stream, obj);
                    return Encoding.UTF8.GetString(stream.ToArray(), 0, (int)stream.Length);
                }
            }
            catch (Exception) {
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns default(T) on malformed JSON, a type mismatch or a null string.
        /// </summary>
        public static T DeserializeJSon<T>(string jsonString)
        {
            T rst = default(T);
            try{
                DataContractJsonSerializer  js = new DataContractJsonSerializer(typeof(T));
                MemoryStream mStream = new MemoryStream(Encoding.UTF8.GetBytes(jsonString));
                rst = (T)js.ReadObject(mStream);
                return rst;
            }catch( Exception){
            }
            return rst;
        }
    }
}
