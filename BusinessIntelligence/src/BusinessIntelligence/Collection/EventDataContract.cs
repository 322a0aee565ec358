/*
 * Holds one event's values and writes them as JSON object text. Both constructors pre-format
 * category and label as JSON string literals and default an empty appId to 3, so Serializer only
 * concatenates.
 */
using System;
namespace BusinessIntelligence.Collection
{
	/// <summary>Object instance that used in the transmit process.</summary>
	internal sealed class EventDataContract : IDisposable
	{
		string m_category;
		int m_action;
		int m_subject;
		int m_page;
		string m_appid;
		string m_label;
		uint m_count;
		public EventDataContract(BI_SUBJECTS subject, string category, BI_BEHAVIOR action, BI_PAGES page, string appId, string label, uint count)
		{
			this.m_subject = (int)subject;
			this.m_action = (int)action;
			this.m_page = (int)page;
			this.m_count = count;
			// JsonConvert.ToString adds the surrounding quotes and escapes the text; null or empty
			// becomes the literal "".
			this.m_category = (string.IsNullOrEmpty(category) ? "\"\"" : Newtonsoft.Json.JsonConvert.ToString(category));
			this.m_appid = string.IsNullOrEmpty(appId) ? "3" : appId;
			this.m_label = (string.IsNullOrEmpty(label) ? "\"\"" : Newtonsoft.Json.JsonConvert.ToString(label));
		}
		public EventDataContract(int subject, string category, int action, int page, string appId, string label, uint count)
		{
			this.m_subject = subject;
			this.m_action = action;
			this.m_page = page;
			this.m_count = count;
			this.m_category = (string.IsNullOrEmpty(category) ? "\"\"" : Newtonsoft.Json.JsonConvert.ToString(category));
			this.m_appid = string.IsNullOrEmpty(appId) ? "3" : appId;
			this.m_label = (string.IsNullOrEmpty(label) ? "\"\"" : Newtonsoft.Json.JsonConvert.ToString(label));
		}
		internal string Serializer()
		{
			// The D specifier has no effect on a string, so m_appid is written verbatim and
			// unquoted. For example, subject 1, category Home, action 2, appId null, page 5, label
			// null and count 1 give {"EventSubject": 1,"EventCategory": "Home","EventAction":
			// 2,"EventAppID": 3,"EventPage": 5,"EventLabel": "","EventCount": 1}.
			string section1 = string.Format(@"""EventSubject"": {0:D},", m_subject) +
							  @"""EventCategory"": " + m_category + @"," +
							  string.Format(@"""EventAction"": {0:D},", m_action) +
							  string.Format(@"""EventAppID"": {0:D},", m_appid) +
							  string.Format(@"""EventPage"": {0:D},", m_page) +
							  @"""EventLabel"": " + m_label + @"," +
							  string.Format(@"""EventCount"": {0:D}", m_count);

			return @"{" + section1 + @"}";
		}
		public void Dispose()
		{
			GC.SuppressFinalize(this);
		}
	}
}
