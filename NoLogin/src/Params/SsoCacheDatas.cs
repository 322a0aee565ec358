using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Newtonsoft.Json.Linq;

namespace NoLogin.Params
{
    /// <summary>
    /// The SSO accounts of the last account-list answer of the sign-in service
    /// (BriveriaSsoLoginManager.GetSsoAccountList), and the buttons the login control shows for them.
    /// </summary>
    public static class SsoCacheDatas
    {
        private static readonly object m_Lock = new object();
        private static List<JObject> m_Accounts = new List<JObject>();

        public static int Count
        {
            get
            {
                lock (m_Lock)
                {
                    return m_Accounts.Count;
                }
            }
        }

        /// <summary>
        /// Replaces the cache with the "SSOAccountList" entries that carry a CUSID and a Ticket.
        /// Returns how many were kept.
        /// </summary>
        public static int Refresh(JObject ssoAccountCollection)
        {
            List<JObject> accounts = new List<JObject>();
            JArray list = ssoAccountCollection?["SSOAccountList"] as JArray;
            if (list != null)
            {
                accounts = list.OfType<JObject>()
                    .Where(item => !string.IsNullOrWhiteSpace(item.Value<string>("CUSID")) && !string.IsNullOrWhiteSpace(item.Value<string>("Ticket")))
                    .ToList();
            }
            lock (m_Lock)
            {
                m_Accounts = accounts;
                return m_Accounts.Count;
            }
        }

        public static void Clear()
        {
            lock (m_Lock)
            {
                m_Accounts = new List<JObject>();
            }
        }

        /// <summary>
        /// One new button per cached account, the account object in its Tag. New elements on every
        /// call, because an element can sit in one panel only.
        /// </summary>
        public static List<Button> GetAllSsoUI()
        {
            List<JObject> accounts;
            lock (m_Lock)
            {
                accounts = new List<JObject>(m_Accounts);
            }
            List<Button> buttons = new List<Button>();
            foreach (JObject account in accounts)
            {
                StackPanel content = new StackPanel();
                content.Children.Add(new TextBlock { Text = account.Value<string>("CUSID") });
                JArray apps = account["AppInfoList"] as JArray;
                if (apps != null && apps.Count > 0)
                {
                    content.Children.Add(new TextBlock
                    {
                        Text = string.Join(", ", apps.OfType<JObject>().Select(app => app.Value<string>("AppName")).Where(name => !string.IsNullOrWhiteSpace(name)))
                    });
                }
                buttons.Add(new Button { Content = content, Tag = account });
            }
            return buttons;
        }
    }
}
