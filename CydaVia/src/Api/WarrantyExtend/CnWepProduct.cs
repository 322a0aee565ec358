/*
 * Holds one offer from the China warranty-extension shop list as eleven string properties, all set
 * together by the constructor. The properties are public and settable, so a caller can change any
 * of them after construction. Nothing here checks or converts the values, so prices and periods
 * stay as the text that was given.
 */
namespace CydaVia.Api.WarrantyExtend
{
    /// <summary>
    /// One offer of the China warranty-extension shop list (CnWepInternalGetShopList), in the order of
    /// the constructor arguments.
    /// </summary>
    public class CnWepProduct
    {
        public string PART_NO { get; set; }
        public string PART_DESC { get; set; }
        public string PRODUCT_NAME { get; set; }
        public string SHOP_URL { get; set; }
        /// <summary>
        /// PRICE and PROMO_PRICE are text, so comparing or adding them needs parsing first.
        /// </summary>
        public string PRICE { get; set; }
        public string PRODUCT_TYPE { get; set; }
        public string WARRANTY_PERIOD { get; set; }
        public string SEGMENT_INCLUDE { get; set; }
        public string SEGMENT_EXCLUDE { get; set; }
        public string CATEGORY { get; set; }
        public string PROMO_PRICE { get; set; }

        /// <summary>
        /// Arguments are assigned to properties by position. Swapping two string arguments still
        /// compiles and stores each value in the wrong property.
        /// </summary>
        public CnWepProduct(string partNo, string partDesc, string productName, string shopUrl, string price, string productType,
            string warrantyPeriod, string segmentInclude, string segmentExclude, string category, string promoPrice)
        {
            PART_NO = partNo;
            PART_DESC = partDesc;
            PRODUCT_NAME = productName;
            SHOP_URL = shopUrl;
            PRICE = price;
            PRODUCT_TYPE = productType;
            WARRANTY_PERIOD = warrantyPeriod;
            SEGMENT_INCLUDE = segmentInclude;
            SEGMENT_EXCLUDE = segmentExclude;
            CATEGORY = category;
            PROMO_PRICE = promoPrice;
        }
    }
}
