/*
 * Handler signature that receives a flag named isCN together with a list of CountryCodeItem
 * entries.
 */
using System.Collections.Generic;

namespace CydaVia.Utils.BasicParameter
{
    public delegate void RegionListChanged(bool isCN, List<CountryCodeItem> regions);
}
