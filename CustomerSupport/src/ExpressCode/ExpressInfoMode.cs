/*
 * Bindable form model for a customer's support request: name, e-mail, phone, serial number, model
 * type and name, purpose, and problem description.
 */
using System.ComponentModel;

namespace CustomerSupport.ExpressCode
{
    /// <summary>
    /// Each property pairs a private backing field with a setter that stores the value and then
    /// raises PropertyChanged with the property's own name. The event is raised on every
    /// assignment, even when the new value equals the old one, so bound views refresh on each set.
    /// </summary>
    public class ExpressInfoMode : INotifyPropertyChanged
    {

        private string _CustomerName;

        private string _EMail;

        private string _PhoneNumber;

        private string _SerialNumber;

        private string _ModelType;

        private string _ModelName;

        private string _Purpose;

        private string _ProblemDescription;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The null check skips raising when nothing has subscribed. The default empty name is read
        /// by WPF as a change to all properties.
        /// </summary>
        protected virtual void NotifyPropertyChanged(string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public string CustomerName
        {
            get
            {
                return _CustomerName;
            }
            set
            {
                _CustomerName = value;
                NotifyPropertyChanged("CustomerName");
            }
        }

        public string EMail
        {
            get
            {
                return _EMail;
            }
            set
            {
                _EMail = value;
                NotifyPropertyChanged("EMail");
            }
        }

        public string PhoneNumber
        {
            get
            {
                return _PhoneNumber;
            }
            set
            {
                _PhoneNumber = value;
                NotifyPropertyChanged("PhoneNumber");
            }
        }

        public string SerialNumber
        {
            get
            {
                return _SerialNumber;
            }
            set
            {
                _SerialNumber = value;
                NotifyPropertyChanged("SerialNumber");
            }
        }

        public string ModelType
        {
            get
            {
                return _ModelType;
            }
            set
            {
                _ModelType = value;
                NotifyPropertyChanged("ModelType");
            }
        }

        public string ModelName
        {
            get
            {
                return _ModelName;
            }
            set
            {
                _ModelName = value;
                NotifyPropertyChanged("ModelName");
            }
        }

        public string Purpose
        {
            get
            {
                return _Purpose;
            }
            set
            {
                _Purpose = value;
                NotifyPropertyChanged("Purpose");
            }
        }

        public string ProblemDescription
        {
            get
            {
                return _ProblemDescription;
            }
            set
            {
                _ProblemDescription = value;
                NotifyPropertyChanged("ProblemDescription");
            }
        }


        /// <summary>
        /// Only five fields start as empty strings. ModelType, Purpose and ProblemDescription stay
        /// null until set. No events fire here, because the fields are written directly rather than
        /// through the setters.
        /// </summary>
        public ExpressInfoMode()
        {
            _CustomerName = "";
            _EMail = "";
            _PhoneNumber = "";
            _SerialNumber = "";
            _ModelName = "";
        }
    }
}
