/*
 * Wraps a single bindable number, the maximum height for the update page, and raises
 * PropertyChanged every time it is set, even to the same value.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace LorneTor
{
    public class SingleChangedValue : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Starts at 0 until a layout value is assigned.
        /// </summary>
        private double _UpdatePageMaxHeight = 0;
        public double UpdatePageMaxHeight
        {
            set
            {
                _UpdatePageMaxHeight = value;
                NotifyPropertyChanged();
            }
            get
            {
                return _UpdatePageMaxHeight;
            }
        }
    }
}
