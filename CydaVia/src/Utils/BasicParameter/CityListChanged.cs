/*
 * Handler signature that receives a region string and its list of CityInfo entries.
 */
using System.Collections.Generic;

namespace CydaVia.Utils.BasicParameter
{
    public delegate void CityListChanged(string region, List<CityInfo> cities);
}
