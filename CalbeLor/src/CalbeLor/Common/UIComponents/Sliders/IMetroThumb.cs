/*
 * Contract for a draggable thumb that is also an IInputElement and raises drag-started,
 * drag-delta, drag-completed and mouse double-click events using the WPF handler types.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace CalbeLor.Common.UIComponents.Sliders
{
    public interface IMetroThumb : IInputElement
    {
        event DragStartedEventHandler DragStarted;
        event DragDeltaEventHandler DragDelta;
        event DragCompletedEventHandler DragCompleted;
        event MouseButtonEventHandler MouseDoubleClick;
    }
}
