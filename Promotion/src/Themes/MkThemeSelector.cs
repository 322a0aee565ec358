using System;
using System.Linq;
using System.Windows;

namespace Promotion.Themes
{
    /// <summary>
    /// Swaps the theme dictionary of an element: the element's merged ThemeResourceDictionary is
    /// replaced by one loaded from the given pack URI (a Light or Dark theme file).
    /// </summary>
    public static class MkThemeSelector
    {
        public static readonly DependencyProperty CurrentThemeDictionaryProperty =
            DependencyProperty.RegisterAttached("CurrentThemeDictionary", typeof(Uri), typeof(MkThemeSelector),
                new UIPropertyMetadata(null, CurrentThemeDictionaryChanged));

        public static Uri GetCurrentThemeDictionary(DependencyObject obj)
        {
            return (Uri)obj.GetValue(CurrentThemeDictionaryProperty);
        }

        public static void SetCurrentThemeDictionary(DependencyObject obj, Uri value)
        {
            obj.SetValue(CurrentThemeDictionaryProperty, value);
        }

        private static void CurrentThemeDictionaryChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is FrameworkElement element)
            {
                ApplyTheme(element, GetCurrentThemeDictionary(obj));
            }
        }

        private static void ApplyTheme(FrameworkElement targetElement, Uri dictionaryUri)
        {
            if (targetElement == null) return;

            // Only the dictionaries this selector added are removed; others stay merged.
            var dictionaries = targetElement.Resources.MergedDictionaries;
            foreach (ThemeResourceDictionary old in dictionaries.OfType<ThemeResourceDictionary>().ToList())
            {
                dictionaries.Remove(old);
            }

            if (dictionaryUri != null)
            {
                dictionaries.Add(new ThemeResourceDictionary { Source = dictionaryUri });
            }
        }
    }
}
