/*
 * Base for view models that notify bindings through INotifyPropertyChanged when a setter changes a
 * value.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Display
{
    public class BindingBaseCls : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // A local copy keeps the null check and the call on the same delegate even if a
            // handler is removed in between.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
