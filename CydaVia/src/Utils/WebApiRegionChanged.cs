/*
 * Handler signature that receives two strings, the from and to values of a web API region change.
 */
using System.Linq;

namespace CydaVia.Utils
{
    public delegate void WebApiRegionChanged(string from, string to);

}
