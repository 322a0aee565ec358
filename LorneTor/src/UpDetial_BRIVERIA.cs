/*
 * Bindable progress line for one update: a combined name-and-state text, a percent kept as a
 * string, and an update type. Each setter raises PropertyChanged with its own property name, even
 * when the value is unchanged.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
namespace LorneTor
{
    public class UpDetial_BRIVERIA : INotifyPropertyChanged
    {
        private string _NameAndState = "";
        public string NameAndState
        {
            set
            {
                _NameAndState = value;
                NotifyPropertyChanged();
            }
            get
            {
                return _NameAndState;
            }
        }
        /// <summary>
        /// Percent is text that starts as "0", so callers pass it already formatted.
        /// </summary>
        private string _Percent = "0";
        public string Percent
        {
            set
            {
                _Percent = value;
                NotifyPropertyChanged();
            }
            get
            {
                return _Percent;
            }
        }

        /// <summary>
        /// UpdateType starts as null rather than empty, so a binding shows nothing until it is set.
        /// </summary>
        private string _UpdateType = null;
        public string UpdateType
        {
            set
            {
                _UpdateType = value;
                NotifyPropertyChanged();
            }
            get
            {
                return _UpdateType;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
