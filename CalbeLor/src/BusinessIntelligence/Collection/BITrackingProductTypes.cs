/*
 * Numeric product type codes for tracking; the values are fixed and not contiguous, for example
 * tablet is 30 and convertible 31.
 */
namespace BusinessIntelligence.Collection
{
    public enum BITrackingProductTypes
    {
        PRODUCT_TYPE_UNKNOWN = 0,
        PRODUCT_TYPE_DESKTOP = 3,
        PRODUCT_TYPE_NOTEBOOK = 10,
        PRODUCT_TYPE_ALL_IN_ONE = 13,
        PRODUCT_TYPE_TABLET = 30,
        PRODUCT_TYPE_CONVERTIBLE = 31,
        PRODUCT_TYPE_DETACHABLE = 32
    }
}
