/*
 * Pairs a display name with a top-button index, and ToString returns just the name.
 */
using CydaVia;

namespace CustomerSupport
{
    class TopButtonItem
    {
        public string Name { get; set; }
        public CSTopButtonIndex ButtonIndex { get; set; }
        public override string ToString()
        {
            return Name;
        }
    }
}
