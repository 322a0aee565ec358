/*
 * Lays every child over the whole panel area, each on top of the last, and asks for the largest
 * width and the largest height found among its children.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace VelraLio.CustomControls.CustomScrollViewer
{
    internal class SimplePanel : Panel
    {
        /// <summary>
        /// Each child is measured against the full constraint. For example, children wanting 100x20
        /// and 60x50 give a desired size of 100x50.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            Size size = new Size();
            foreach (UIElement child in this.InternalChildren)
            {
                if (child != null)
                {
                    child.Measure(constraint);
                    size.Width = Math.Max(size.Width, child.DesiredSize.Width);
                    size.Height = Math.Max(size.Height, child.DesiredSize.Height);
                }
            }
            return size;
        }
        protected override Size ArrangeOverride(Size arrangeSize)
        {
            // Every child gets the same rectangle at the origin with the full arrange size, so
            // children overlap rather than stack.
            foreach (UIElement child in this.InternalChildren)
                child?.Arrange(new Rect(arrangeSize));
            return arrangeSize;
        }
    }
}
