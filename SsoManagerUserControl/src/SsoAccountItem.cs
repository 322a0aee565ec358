using System.Collections.Generic;
using System.ComponentModel;

namespace SsoManagerUserControl
{
    /// <summary>
    /// One stored SSO account as the account dialogs show it: the ticket that identifies it to
    /// the account server and the apps signed in with it.
    /// </summary>
    public class SsoAccountItem : INotifyPropertyChanged
    {
        private bool _ShowShadow = true;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Drop shadow of the account card; the manage dialog turns it off.
        /// </summary>
        public bool ShowShadow
        {
            get { return _ShowShadow; }
            set { _ShowShadow = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ShowShadow")); }
        }

        /// <summary>
        /// True for the account this app is signed in with now.
        /// </summary>
        public bool IsCurrentAccount { get; set; }

        public string CusId { get; set; }

        public string Ticket { get; set; }

        public string Ticket_Region { get; set; }

        /// <summary>
        /// The apps signed in with this account.
        /// </summary>
        public List<SsoAccountAppItem> AppNames { get; set; } = new List<SsoAccountAppItem>();
    }
}
