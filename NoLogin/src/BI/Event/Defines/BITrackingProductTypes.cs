/*
 * Names device product types by fixed, non-contiguous numeric codes, with zero meaning unknown.
 */
namespace BI.Event.Defines
{
	public enum BITrackingProductTypes
	{
		PRODUCT_TYPE_UNKNOWN,
		PRODUCT_TYPE_DESKTOP = 3,
		PRODUCT_TYPE_NOTEBOOK = 10,
		PRODUCT_TYPE_ALL_IN_ONE = 13,
		PRODUCT_TYPE_TABLET = 30,
		PRODUCT_TYPE_CONVERTIBLE = 31,
		PRODUCT_TYPE_DETACHABLE = 32
	}
}
