/*
 * Handler signature that receives a single list of EducationItem entries and no other arguments.
 */
using System.Collections.Generic;

namespace CydaVia.Utils.BasicParameter
{
    public delegate void EducationListChanged(List<EducationItem> educations);
}
