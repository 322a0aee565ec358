/*
 * Defines plain field-only types used as JSON payloads, plus helpers that convert objects to and
 * from UTF-8 JSON with DataContractJsonSerializer; both helpers swallow every exception.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization.Json;
using System.IO;

namespace LoopbackLibGalteno
{
	public class FileFromTo
	{
		public string target;
		public string from;
		public string to;

	}
	public class TranferInfo
	{
		public Guid TaskId;
		public string FromPath;
		public string ToPath;

	}

	public class PowerTo
	{
		public string target;
		public int cfg;

	}

	public class TestTranferInfo
	{
		public Guid TaskId;
		public string FromPath;
		public string ToPath;
		public int ContextNum;

	}
	public static class JsonSerializer
	{
		public static string ToJSON<T>(T obj)
		{
			try
			{
				DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(T));

				using (MemoryStream memoryStream = new MemoryStream())
				{
					serializer.WriteObject(memoryStream, obj);
					// The stream's bytes start at 0 and number Length, so the whole output is
					// decoded; any failure makes ToJSON return an empty string instead.
					return Encoding.UTF8.GetString(memoryStream.ToArray(), 0, (int)memoryStream.Length);
				}
			}
			catch(Exception e)
			{
			}

			return string.Empty;
		}

		public static T DeserializeJSon<T>(string jsonString)
		{
			T res = default(T);
			try
			{
				DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(T));
				MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(jsonString));
				// On any failure, including null or malformed input, the default of T is returned,
				// which is null for class types.
				res = (T)ser.ReadObject(stream);
				return res;
			}
			catch (Exception e)
			{
			}
			return res;
		}
	}
}
