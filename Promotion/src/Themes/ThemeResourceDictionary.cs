/*
 * Declares a ResourceDictionary subclass that adds nothing to its base.
 */
using System.Windows;
using System.Windows.Controls;



namespace Promotion.Themes
{
    public class ThemeResourceDictionary : ResourceDictionary
    {
        public ThemeResourceDictionary()
        {
        }

    }
}
