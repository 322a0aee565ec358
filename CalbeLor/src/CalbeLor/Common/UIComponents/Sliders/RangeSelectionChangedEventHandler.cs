/*
 * Generic handler signature taking a sender and RangeSelectionChangedEventArgs of the same type T.
 */
using System.Windows;

namespace CalbeLor.Common.UIComponents.Sliders
{
    public delegate void RangeSelectionChangedEventHandler<T>(object sender, RangeSelectionChangedEventArgs<T> e);
}
