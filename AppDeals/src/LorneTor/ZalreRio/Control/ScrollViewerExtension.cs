/*
 * Scroll helpers for XAML lists: finds the ScrollViewer inside a control's visual tree, turns
 * ScrollIntoView and ChangeView into tasks that finish on the next ViewChanged event, and combines
 * them in ScrollToIndex to bring a given index to the viewport's top-left.
 */
using System;
using System.Threading.Tasks;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;

namespace LorneTor.ZalreRio.Control
{
    static class ScrollViewerExtension
    {
        /// <summary>
        /// Depth-first search that returns the element itself if it is a ScrollViewer, else the
        /// first match among its descendants in child order, or null.
        /// </summary>
        public static ScrollViewer GetScrollViewer(this DependencyObject element)
        {
            if (element is ScrollViewer)
            {
                return (ScrollViewer)element;
            }

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                var child = VisualTreeHelper.GetChild(element, i);

                var result = child.GetScrollViewer();

                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

        public static async Task ScrollIntoViewAsync(this ListViewBase listViewBase, object item)
        {
            var tcs = new TaskCompletionSource<object>();
            var scrollViewer = listViewBase.GetScrollViewer();
            // The task ends on the first ViewChanged after the request, and TrySetResult lets any
            // later events pass without throwing. The handler is attached before scrolling so that
            // first event is not missed.
            EventHandler<ScrollViewerViewChangedEventArgs> viewChanged = (s, e) =>
            {
                tcs.TrySetResult(null);

            };
            scrollViewer.ViewChanged += viewChanged;
            listViewBase.ScrollIntoView(item);
            await tcs.Task;
            scrollViewer.ViewChanged -= viewChanged;
        }

        public static async Task ChangeViewAsync(this ScrollViewer scrollViewer, double? horizontalOffset, double? verticalOffset, bool disableAnimation)
        {
            var tcs = new TaskCompletionSource<object>();

            EventHandler<ScrollViewerViewChangedEventArgs> viewChanged = (s, e) =>
            {
                tcs.TrySetResult(null);
            };

            scrollViewer.ViewChanged += viewChanged;
            scrollViewer.ChangeView(horizontalOffset, verticalOffset, null, disableAnimation);
            await tcs.Task;
            scrollViewer.ViewChanged -= viewChanged;

        }

        public static async Task ScrollToIndex(this ListViewBase listViewBase, int index)
        {
            try
            {
                bool isVirtualizing = false;

                double previousHorizontalOffset = 0.0;
                double previousVerticalOffset = 0.0;
                var scrollViewer = listViewBase.GetScrollViewer();

                // A null container means virtualization has not created one for this index yet.
                SelectorItem container = listViewBase.ContainerFromIndex(index) as SelectorItem;

                // virtualizing mode.
                if (container == null)
                {
                    // Calculate target element's position
                    isVirtualizing = true;
                    previousHorizontalOffset = scrollViewer.HorizontalOffset;
                    previousVerticalOffset = scrollViewer.VerticalOffset;
                    // Scrolling there forces the container to be created so it can be measured,
                    // and the saved offsets let the view return afterward.
                    await listViewBase.ScrollIntoViewAsync(listViewBase.Items[index]);
                    container = (SelectorItem)listViewBase.ContainerFromIndex(index);
                }

                var transform = container.TransformToVisual((UIElement)scrollViewer.Content);
                // Top-left of the item within the scroll content; an item 1200 pixels down gives Y
                // = 1200, which as a vertical offset puts it at the viewport's top.
                var position = transform.TransformPoint(new Point(0, 0));

                if (isVirtualizing)
                {
                    // An unanimated jump back to the saved offsets, so the final ChangeView
                    // scrolls from where the user was.
                    await scrollViewer.ChangeViewAsync(previousHorizontalOffset, previousVerticalOffset, true);
                }

                scrollViewer.ChangeView(position.X, position.Y, null);

            }
            catch (Exception) { }
        }

    }
}
