/*
 * Declares a resource dictionary type that adds no behavior beyond ResourceDictionary.
 */
using System.Windows;

namespace AppDeals
{
    public class ThemeResourceDictionary : ResourceDictionary
    {
        /// <summary>
        /// Only the base constructor does any setup.
        /// </summary>
        public ThemeResourceDictionary()
        {
        }
    }
}
