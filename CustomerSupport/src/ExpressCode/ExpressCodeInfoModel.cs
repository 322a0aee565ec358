/*
 * Plain data holder for express-code details, such as times, phone, memo title/content pairs,
 * model, serial number and a list of code numbers. Its auto-properties raise no change
 * notifications themselves.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace CustomerSupport.ExpressCode
{
    public class ExpressCodeInfoModel : INotifyPropertyChanged
    {

        /// <summary>
        /// Public field with no initializer, so it is null until a caller assigns a list.
        /// </summary>
        public List<string> ExpressCodeNumbers;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Protected virtual, so a derived class can raise change events. No setter in this class
        /// calls it.
        /// </summary>
        protected virtual void NotifyPropertyChanged(string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public string ServiceTime { get; set; }

        public string LocalTel { get; set; }

        public string ExpressCodeCellPhoneTitle { get; set; }

        public string Memo1Title { get; set; }

        public string Memo1Content { get; set; }

        public string Memo2Title { get; set; }

        public string Memo3Title { get; set; }

        public string Memo4Title { get; set; }

        public string Memo2Content { get; set; }

        public string Memo3Content { get; set; }

        public string Memo4Content { get; set; }

        public string ExpiredTime { get; set; }

        public string ModelString { get; set; }

        public string SerialNumber { get; set; }

        public string ApplyTime { get; set; }

    }
}
