/*
 * Handler signature that receives a region string and its list of StateInfo entries.
 */
using System.Collections.Generic;

namespace CydaVia.Utils.BasicParameter
{
    public delegate void StateListChanged(string region, List<StateInfo> states);
}
