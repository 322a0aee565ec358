/*
 * Builds a bindable record of one chat session from a dynamic JSON object. FromJObject reads the
 * product line, a tick-count start time and the message list, and converts each message through
 * ContactMessageItem.FromJObject. It then takes the agent name from the first converted message.
 * Settable properties raise PropertyChanged so bound views refresh, and any exception during
 * parsing is logged and turns into a null result.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.ComponentModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CustomerSupport.Resources.Strings;
using CydaVia;

namespace CustomerSupport.NewServiceFlow
{
    public class ContactConversationItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Passed to the event log as the source name when FromJObject fails.
        /// </summary>
        private const string ClassName = "ContactConversationItem";

        private string _Agent = string.Empty;
        public string Agent
        {
            get { return _Agent; }
            set { _Agent = value; NotifyPropertyChanged("Agent"); }
        }

        private bool _Expanded = false;
        public bool Expanded
        {
            get { return _Expanded; }
            set { _Expanded = value; NotifyPropertyChanged("Expanded"); }
        }

        private bool _ShowShadow = true;
        public bool ShowShadow
        {
            get { return _ShowShadow; }
            set { _ShowShadow = value; NotifyPropertyChanged("ShowShadow"); }
        }

        private string _ProductLine = string.Empty;
        public string ProductLine
        {
            get { return _ProductLine; }
            set { _ProductLine = value; NotifyPropertyChanged("ProductLine"); }
        }

        /// <summary>
        /// Keeps the raw tick string from the JSON; StartTime is parsed from it.
        /// </summary>
        private string _ChatStartTime = string.Empty;
        private DateTime _StartTime;
        public DateTime StartTime
        {
            get { return _StartTime; }
            set { _StartTime = value; NotifyPropertyChanged("StartTime"); }
        }
        /// <summary>
        /// Date and Time are formatted from _StartTime on every read, e.g. a start of 14:05:09 on
        /// some day gives Time "14:05:09".
        /// </summary>
        public string Date { get { return _StartTime.ToString("yyyy-MM-dd"); } }
        public string Time { get { return _StartTime.ToString("HH:mm:ss"); } }

        private ObservableCollection<ContactMessageItem> _ConversationList = new ObservableCollection<ContactMessageItem>();
        public ObservableCollection<ContactMessageItem> ConversationList
        {
            get { return _ConversationList; }
            set { _ConversationList = value; this.NotifyPropertyChanged("ConversationList"); }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Callers pass the property name explicitly, so the CallerMemberName default is not relied
        /// on.
        /// </summary>
        protected void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            // Copying the delegate first means a handler removed between the check and the call
            // cannot cause a null invocation.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Returns a fixed resource string for every instance, whatever the session data.
        /// </summary>
        public override string ToString()
        {
            return CustomerSupport.Resources.Strings.Strings.OnlineChatHistory_Text;
        }

        public static async Task<ContactConversationItem> FromJObject(string path, dynamic jObject)
        {
            try
            {
                ContactConversationItem item = new ContactConversationItem();
                item.ProductLine = (string)(jObject).ProductLine;
                item._ChatStartTime = (string)(jObject).ChatStartTime;
                // ChatStartTime is read as a DateTime tick count, not as a formatted date; a
                // missing or non-numeric value throws and the whole item becomes null.
                item.StartTime = new DateTime(long.Parse(item._ChatStartTime));
                JArray ConvList = (JArray)(jObject).ConvList;
                foreach (dynamic ConvItem in ConvList)
                {
                    // Messages are awaited one at a time, so ConversationList keeps the JSON
                    // order; messages that convert to null are dropped.
                    var obj = await ContactMessageItem.FromJObject(path, ConvItem);
                    if (obj != null)
                    {
                        item.ConversationList.Add(obj);
                    }
                }

                if (item.ConversationList.Count > 0)
                {
                    // The agent name comes from the first kept message's Identity; with no usable
                    // messages the fixed label below is shown instead.
                    item.Agent = item.ConversationList[0].Identity;
                }
                else
                {
                    item.Agent = "Online Chat";
                }

                return item;
            }
            catch (Exception ex)
            {
                // Failures are logged rather than rethrown, so callers must expect null.
                MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "FromJObject");
                return null;
            }
        }
    }
}
