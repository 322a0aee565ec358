using System.Windows;

namespace CalbeLor.Common.UIComponents.Sliders
{
    /// <summary>
    /// Event data of RangeSelectionChangedEventHandler&lt;T&gt;.
    /// </summary>
    public class RangeSelectionChangedEventArgs<T> : RoutedEventArgs
    {
    }
}
