/*
 * Converts objects to and from UTF-8 JSON text with DataContractJsonSerializer. Both methods catch
 * every exception: ToJSON then returns an empty string and DeserializeJSon returns default(T), so
 * callers can't tell a failure from a genuine result.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace GiftBox.Common
{
    public static class JsonSerializer {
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

        public static T DeserializeJSon<T>(string jsonString)
        {
            T rst = default(T);
            try{
                DataContractJsonSerializer  js = new DataContractJsonSerializer(typeof(T));
                // A null jsonString makes GetBytes throw ArgumentNullException, which the catch
                // turns into default(T).
                MemoryStream mStream = new MemoryStream(Encoding.UTF8.GetBytes(jsonString));
                rst = (T)js.ReadObject(mStream);
                return rst;
            }catch( Exception){
            }
            return rst;
        }
    }
}
