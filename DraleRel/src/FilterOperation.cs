/*
 * Two-value enumeration telling whether a model is added or removed, with fixed numbers 0 and 1.
 */
namespace DraleRel
{
    public enum FilterOperation
    {
        AddModel = 0,
        RemoveModel = 1,
    }
}
