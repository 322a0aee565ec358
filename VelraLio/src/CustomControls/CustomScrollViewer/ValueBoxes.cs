/*
 * Keeps one shared boxed true and one boxed false, so BooleanBox returns the same object for each
 * value instead of boxing again.
 */
using System.Windows;

namespace VelraLio.CustomControls.CustomScrollViewer
{
    internal static class ValueBoxes
    {
        internal static readonly object TrueBox = true;
        internal static readonly object FalseBox = false;

        internal static object BooleanBox(bool value)
        {
            if (!value)
                return ValueBoxes.FalseBox;
            return ValueBoxes.TrueBox;
        }
    }
}
