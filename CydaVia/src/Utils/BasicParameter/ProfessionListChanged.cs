/*
 * Handler signature that receives a single list of ProfessionItem entries and no other arguments.
 */
using System.Collections.Generic;

namespace CydaVia.Utils.BasicParameter
{
    public delegate void ProfessionListChanged(List<ProfessionItem> educations);
}
