/*
 * Converts warranty-extension product listings, purchase-payment requests, tax requests and
 * order-history requests between objects and JSON text built with Windows.Data.Json.
 * GetBriveriaProductFromMMResponseObject parses a product list into BriveriaProductObject items,
 * whose pricing helpers later supply totals and price lists to
 * PostBriveriaPurchasePaymentToMMRequestObject. The request objects read the current day once, in
 * their constructors, and derive a request date and an authentication code from it. The response
 * parsers never throw: they log any exception through MMHelper and return an object whose IsValid
 * flag says whether the success branch was reached. Numbers are parsed and formatted with
 * MMHelper.EnUsCultureInfo, so decimal text does not vary with the device culture.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.Data.Json;

namespace CydaVia.Api.WarrantyExtend
{
    /// <summary>
    /// One priced product from a product-list response, with helpers that derive the promotion,
    /// discount and final price from the three price fields.
    /// </summary>
    public class BriveriaProductObject
    {
        public string RowId = String.Empty;
        public string Currency = String.Empty;
        public double Price;
        public double DiscountedPX;
        public string ProductId = String.Empty;
        public string ProductDesc = String.Empty;
        public string Country = String.Empty;
        public string Extension = String.Empty;
        public string ProductRegion = String.Empty;
        public string CategoryType = String.Empty;
        public string Hightlight = String.Empty;
        public bool PinProduct;
        public double PromotionPrice;
        /// <summary>
        /// Null until FromJsonObject reaches this field's assignment; a parse failure earlier in
        /// that method leaves both error lists null.
        /// </summary>
        public List<string> ErrorCode;
        public List<string> ErrorHighlight;

        public BriveriaProductObject()
        {
        }

        /// <summary>
        /// Fills a new product field by field and returns it even if a read fails. GetNamedString
        /// throws on a missing or non-string key and Double.Parse throws on non-numeric text; the
        /// catch then logs, so every field assigned before the failure keeps its value and the rest
        /// keep their defaults. Country is never assigned here.
        /// </summary>
        public static BriveriaProductObject FromJsonObject(JsonObject jo)
        {
            BriveriaProductObject briveriaProduct = new BriveriaProductObject();

            try
            {
                briveriaProduct.RowId = jo.GetNamedString("ROWID");
                briveriaProduct.Currency = jo.GetNamedString("CURRENCY");
                // Prices arrive as JSON strings rather than numbers, so they are parsed with a
                // fixed culture; "12.50" therefore reads as 12.5 whatever the device's regional
                // settings.
                briveriaProduct.Price = Double.Parse(jo.GetNamedString("PRICE"), MMHelper.EnUsCultureInfo);
                briveriaProduct.DiscountedPX = Double.Parse(jo.GetNamedString("DISCOUNTEDPX"), MMHelper.EnUsCultureInfo);
                briveriaProduct.ProductId = jo.GetNamedString("PRODUCT_ID");
                briveriaProduct.ProductDesc = jo.GetNamedString("PRODUCT_DESC");
                briveriaProduct.Extension = jo.GetNamedString("EXTENSION");
                briveriaProduct.ProductRegion = jo.GetNamedString("PRODUCT_REGION");
                briveriaProduct.CategoryType = jo.GetNamedString("CATEGORY_TYPE");
                // Only these trailing keys are checked first with ContainsKey, so they may be
                // missing without aborting the parse, while a missing key above throws and ends
                // it.
                briveriaProduct.Hightlight = jo.ContainsKey("HIGHLIGHT") ? jo.GetNamedString("HIGHLIGHT") : String.Empty;
                // Any case of "y" pins the product; any other value, or a missing key, leaves it
                // unpinned.
                briveriaProduct.PinProduct = jo.ContainsKey("PIN_PRODUCT") ? jo.GetNamedString("PIN_PRODUCT").ToUpper() == "Y" : false;
                briveriaProduct.PromotionPrice = jo.ContainsKey("PROMOTION_PRICE") ? Double.Parse(jo.GetNamedString("PROMOTION_PRICE"), MMHelper.EnUsCultureInfo) : 0.0f;
                // Semicolon-separated codes become a list, e.g. "E1;E2" gives two items; an empty
                // string gives one empty item rather than an empty list.
                briveriaProduct.ErrorCode = jo.ContainsKey("ERROR_CODE") ? jo.GetNamedString("ERROR_CODE").Split(';').ToList() : new List<string>();
                briveriaProduct.ErrorHighlight = jo.ContainsKey("ERROR_HIGHLIGHT") ? jo.GetNamedString("ERROR_HIGHLIGHT").Split(';').ToList() : new List<string>();
            }
            catch (Exception e)
            {
                MMHelper.WriteExceptionLog(e, "FromJsonObject");
            }

            return briveriaProduct;
        }

        /// <summary>
        /// Returns the amount saved by the promotion, Price minus PromotionPrice, or 0 when
        /// PromotionPrice is below 0.01 (no promotion). Example: Price 100 and PromotionPrice 80
        /// give 20.
        /// </summary>
        public double GetPromotion()
        {
            if (this.PromotionPrice < 0.01) return 0.0f;

            return this.Price - this.PromotionPrice;
        }

        /// <summary>
        /// Formats the promotion with two decimals, e.g. 20 gives "20.00", or returns an empty
        /// string when the promotion is below 0.01, including negative values, so callers can hide
        /// the line.
        /// </summary>
        public string GetPromotionString()
        {
            string retValue = "";

            double promotion = GetPromotion();
            if (promotion >= 0.01)
            {
                retValue = promotion.ToString("F2", MMHelper.EnUsCultureInfo);
            }

            return retValue;
        }

        /// <summary>
        /// Measures the discount from the price the customer would otherwise pay: from
        /// PromotionPrice when a promotion exists, else from Price. Example: Price 100,
        /// PromotionPrice 80 and DiscountedPX 70 give 10; with no promotion and DiscountedPX 90 it
        /// also gives 10.
        /// </summary>
        public double GetDiscount()
        {
            if (this.PromotionPrice < 0.01f)
            {
                return this.Price - this.DiscountedPX;
            }

            return this.PromotionPrice - this.DiscountedPX;
        }

        /// <summary>
        /// Same rule as GetPromotionString: two decimals, or empty when the discount is below 0.01.
        /// </summary>
        public string GetDiscountString()
        {
            string retValue = "";

            double discount = GetDiscount();
            if (discount >= 0.01)
            {
                retValue = discount.ToString("F2", MMHelper.EnUsCultureInfo);
            }

            return retValue;
        }

        /// <summary>
        /// DiscountedPX is the amount charged; PostBriveriaPurchasePaymentToMMRequestObject sums it
        /// into TOTAL_PRICE.
        /// </summary>
        public double GetFinalPrice()
        {
            return this.DiscountedPX;
        }

        /// <summary>
        /// The list price shown before discount: PromotionPrice when it is at least 0.01, otherwise
        /// Price. ToJsonString sends it as Product_Price_List.
        /// </summary>
        public double GetPrice()
        {
            if (this.PromotionPrice < 0.01f) return this.Price;

            return this.PromotionPrice;
        }
    }

    /// <summary>
    /// Parsed reply to a product-list request; Products and Message stay null when parsing fails
    /// before they are set.
    /// </summary>
    public class GetBriveriaProductFromMMResponseObject
    {
        public bool IsValid { get; private set; }
        public string SyncDate = String.Empty;
        public string Entity = String.Empty;
        public string ProductType = String.Empty;
        public string PromoMsg = String.Empty;
        public string Message;
        public List<BriveriaProductObject> Products;

        public GetBriveriaProductFromMMResponseObject(bool valid = false)
        {
            this.IsValid = valid;
        }

        /// <summary>
        /// An ERR_MSG key marks a failure reply and yields an invalid object carrying that message.
        /// Otherwise every header key is required, and PRODUCTS is optional. Malformed JSON throws
        /// in Parse, is logged, and returns the invalid object with a null Message.
        /// </summary>
        public static GetBriveriaProductFromMMResponseObject FromJsonString(string jsonString)
        {
            GetBriveriaProductFromMMResponseObject retValue = new GetBriveriaProductFromMMResponseObject(false);

            try
            {
                JsonObject rootObject = JsonObject.Parse(jsonString);

                if (rootObject.ContainsKey("ERR_MSG"))
                {
                    retValue.Message = rootObject.GetNamedString("ERR_MSG");
                }
                else
                {
                    // Replacing the object here sets IsValid to true before the header reads, so
                    // if a later read throws, the returned object is still valid but holds only
                    // the fields assigned up to that point.
                    retValue = new GetBriveriaProductFromMMResponseObject(true);
                    retValue.Message = rootObject.GetNamedString("STATUS_MSG");
                    retValue.SyncDate = rootObject.GetNamedString("SYNC_DATE");
                    retValue.Entity = rootObject.GetNamedString("ENTITY");
                    retValue.ProductType = rootObject.GetNamedString("PRODUCT_TYPE");
                    retValue.PromoMsg = rootObject.GetNamedString("PromoMsg");
                    retValue.Products = new List<BriveriaProductObject>();

                    if (rootObject.ContainsKey("PRODUCTS"))
                    {
                        JsonArray ja = rootObject.GetNamedArray("PRODUCTS");
                        for (uint i = 0; i < ja.Count; i++)
                        {
                            // FromJsonObject catches its own errors, so a product with bad fields
                            // is still added, partly filled. GetObjectAt throws on a non-object
                            // element, which ends the loop in the outer catch and keeps the
                            // products already added.
                            BriveriaProductObject apo = BriveriaProductObject.FromJsonObject(ja.GetObjectAt(i));
                            retValue.Products.Add(apo);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MMHelper.WriteExceptionLog(e, "FromJsonString");
            }

            return retValue;
        }
    }

    /// <summary>
    /// Purchase-payment request. The caller fills the customer fields, adds the products and, for
    /// USA or CAN, sets TaxP and TaxAMT; ToJsonString then builds the JSON.
    /// </summary>
    public class PostBriveriaPurchasePaymentToMMRequestObject
    {
        /// <summary>
        /// Captured once in the constructor; RequestDate and AuthentificationCode keep that day
        /// even if the object is serialized later.
        /// </summary>
        public DateTime Today { get; private set; }

        public string Entity = String.Empty;
        public string CurrencyCode = String.Empty;
        public string BriveriaRefOrderNo = String.Empty;
        public string ProductLine = String.Empty;
        public string Warranty = String.Empty;
        public string Model = String.Empty;
        public string ShipoutCountry = String.Empty;
        public string RevenueCountry = String.Empty;
        public string MemberCountry = String.Empty;
        public string MemberCountryCode = String.Empty;
        public string LanguageCode = String.Empty;
        public string EmailId = String.Empty;
        public string ShipToName = String.Empty;
        public string BillToName = String.Empty;
        public string Address1 = String.Empty;
        public string Address2 = String.Empty;
        public string State = String.Empty;
        public string City = String.Empty;
        public string ZipCode = String.Empty;
        public string Phone = String.Empty;
        public string Country = String.Empty;
        public string SerialNumber = String.Empty;
        /// <summary>
        /// These four list fields and TotalPrice are outputs: ToJsonString overwrites them on each
        /// call, so values set before the call are discarded.
        /// </summary>
        public string ProductIdList = String.Empty;
        public string ProductPriceList = String.Empty;
        public string ProductCurrencyList = String.Empty;
        public string ProductQtyList = String.Empty;
        public string RequestDate = String.Empty;
        public string CustId = String.Empty;
        public string PromoCode = String.Empty;
        public double TotalPrice;
        public string ProductDiscountPriceList = String.Empty;
        public double TaxP;
        public double TaxAMT;
        public string AuthentificationCode = String.Empty;
        public string VATCompany = String.Empty;
        public string VATNumber = String.Empty;
        /// <summary>
        /// Each entry is sent with quantity 1; buying two of a product means adding it twice.
        /// </summary>
        public List<BriveriaProductObject> Products = new List<BriveriaProductObject>();

        public PostBriveriaPurchasePaymentToMMRequestObject()
        {
            this.Today = System.DateTime.Today;
            // Request date as two-digit day, two-digit month and four-digit year separated by
            // slashes; the code below uses the same digits without separators.
            this.RequestDate = this.Today.ToString("dd/MM/yyyy", MMHelper.EnUsCultureInfo);
            this.AuthentificationCode = this.Today.ToString("ddMMyyyy", MMHelper.EnUsCultureInfo);
        }

        /// <summary>
        /// Serializes the request and, as a side effect, recomputes TotalPrice and the comma-joined
        /// product lists. Throws when Products is empty, before building any JSON. Blank optional
        /// fields are sent as empty strings, so every key except the VAT and tax keys is always
        /// present.
        /// </summary>
        public string ToJsonString()
        {
            if (Products.Count <= 0)
            {
                throw new Exception("No Products to buy");
            }

            JsonObject jo = new JsonObject();

            jo.Add("ENTITY", JsonValue.CreateStringValue(this.Entity));

            // Total is the sum of each product's DiscountedPX plus TaxAMT. Example: 70 and 45.5
            // with TaxAMT 9.2 give 124.7, sent as "124.70". TaxAMT is added whatever the country,
            // though its key is only sent for USA and CAN.
            this.TotalPrice = 0.0f;
            this.Products.ForEach(delegate (BriveriaProductObject product)
            {
                this.TotalPrice += product.GetFinalPrice();
            });
            this.TotalPrice += this.TaxAMT;

            jo.Add("TOTAL_PRICE", JsonValue.CreateStringValue(this.TotalPrice.ToString("F2", MMHelper.EnUsCultureInfo)));
            // Null or whitespace-only values are replaced by an empty string, so the key is still
            // sent.
            jo.Add("CURRENCY_CODE", JsonValue.CreateStringValue(String.IsNullOrWhiteSpace(CurrencyCode) ? "" : CurrencyCode));
            jo.Add("REF_ORDER_NO", JsonValue.CreateStringValue(BriveriaRefOrderNo));
            jo.Add("Product_line", JsonValue.CreateStringValue(String.IsNullOrWhiteSpace(ProductLine) ? "" : ProductLine));
            jo.Add("warranty", JsonValue.CreateStringValue(String.IsNullOrWhiteSpace(Warranty) ? "" : Warranty));
            jo.Add("model", JsonValue.CreateStringValue(String.IsNullOrWhiteSpace(Model) ? "" : Model));
            jo.Add("shipoutCountry", JsonValue.CreateStringValue(String.IsNullOrWhiteSpace(ShipoutCountry) ? "" : ShipoutCountry));
            jo.Add("revenueCountry", JsonValue.CreateStringValue(String.IsNullOrWhiteSpace(RevenueCountry) ? "" : RevenueCountry));
            jo.Add("memberCountry", JsonValue.CreateStringValue(String.IsNullOrWhiteSpace(MemberCountry) ? "" : MemberCountry));
            jo.Add("member_CountryCode", JsonValue.CreateStringValue(String.IsNullOrWhiteSpace(MemberCountryCode) ? "" : MemberCountryCode));
            jo.Add("Language_Code", JsonValue.CreateStringValue(String.IsNullOrWhiteSpace(LanguageCode) ? "" : LanguageCode));
            jo.Add("EMAIL_ID", JsonValue.CreateStringValue(String.IsNullOrWhiteSpace(EmailId) ? "" : EmailId));
            jo.Add("SHIP_TO_NAME", JsonValue.CreateStringValue(String.IsNullOrWhiteSpace(ShipToName) ? "" : ShipToName));
            jo.Add("BILL_TO_NAME", JsonValue.CreateStringValue(String.IsNullOrWhiteSpace(BillToName) ? "" : BillToName));
            jo.Add("Address1", JsonValue.CreateStringValue(String.IsNullOrWhiteSpace(Address1) ? "" : Address1));
            jo.Add("Address2", JsonValue.CreateStringValue(String.IsNullOrWhiteSpace(Address2) ? "" : Address2));
            jo.Add("State", JsonValue.CreateStringValue(String.IsNullOrWhiteSpace(State) ? "" : State));
            jo.Add("City", JsonValue.CreateStringValue(String.IsNullOrWhiteSpace(City) ? "" : City));
            jo.Add("ZipCode", JsonValue.CreateStringValue(String.IsNullOrWhiteSpace(ZipCode) ? "" : ZipCode));
            jo.Add("Phone", JsonValue.CreateStringValue(String.IsNullOrWhiteSpace(Phone) ? "" : Phone));
            jo.Add("Country", JsonValue.CreateStringValue(String.IsNullOrWhiteSpace(Country) ? "" : Country));
            jo.Add("SERIAL_NO", JsonValue.CreateStringValue(SerialNumber));

            // The company name and VAT id keys are left out entirely when blank, rather than sent
            // empty.
            if (!String.IsNullOrWhiteSpace(VATCompany))
                jo.Add("COMPANY_NAME", JsonValue.CreateStringValue(VATCompany));
            if (!String.IsNullOrWhiteSpace(VATNumber))
                jo.Add("COMPANY_VAT_ID", JsonValue.CreateStringValue(VATNumber));

            // The product lists below are joined in the same order, so the n-th entry of each
            // refers to the same product, e.g. "P1,P2" with prices "100.00,80.00".
            this.ProductIdList = String.Join(",", this.Products.Select(product => product.ProductId));
            jo.Add("PRODUCT_ID_List", JsonValue.CreateStringValue(this.ProductIdList));

            this.ProductPriceList = String.Join(",", this.Products.Select(product => product.GetPrice().ToString("F2", MMHelper.EnUsCultureInfo)));
            jo.Add("Product_Price_List", JsonValue.CreateStringValue(this.ProductPriceList));

            this.ProductCurrencyList = String.Join(",", this.Products.Select(product => product.Currency));
            jo.Add("Product_Currency_List", JsonValue.CreateStringValue(this.ProductCurrencyList));

            // One "1" per product, giving "1,1" for two products.
            this.ProductQtyList = String.Join(",", this.Products.Select(product => "1"));
            jo.Add("Product_Qty_List", JsonValue.CreateStringValue(this.ProductQtyList));

            jo.Add("Request_Date", JsonValue.CreateStringValue(this.RequestDate));
            jo.Add("CUST_ID", JsonValue.CreateStringValue(this.CustId));
            jo.Add("Promo_Code", JsonValue.CreateStringValue(String.IsNullOrWhiteSpace(PromoCode) ? "" : PromoCode));

            this.ProductDiscountPriceList = String.Join(",", this.Products.Select(product => product.DiscountedPX.ToString("F2", MMHelper.EnUsCultureInfo)));
            jo.Add("Product_Discount_Price_List", JsonValue.CreateStringValue(this.ProductDiscountPriceList));

            // Exact, case-sensitive match: only "USA" or "CAN" in Country adds the tax keys.
            if (this.Country == "USA" || this.Country == "CAN")
            {
                jo.Add("TAX_P", JsonValue.CreateStringValue(this.TaxP.ToString("F2", MMHelper.EnUsCultureInfo)));
                jo.Add("TAX_AMT", JsonValue.CreateStringValue(this.TaxAMT.ToString("F2", MMHelper.EnUsCultureInfo)));
            }

            jo.Add("Authentication_code", JsonValue.CreateStringValue(this.AuthentificationCode));

            // The finished request body is written to the debug log before being returned.
            String retValue = jo.ToString();

            MMHelper.WriteDebugLog(retValue, "ToJsonString");

            return retValue;
        }
    }

    /// <summary>
    /// Parsed reply to a purchase-payment request: an ERR_MSG key gives an invalid result with that
    /// message. Otherwise the result is valid and needs both Detail_Msg and Status_Code; a failing
    /// read after the object is replaced leaves it valid with only the fields read so far.
    /// </summary>
    public class PostBriveriaPurchasePaymentToMMResponseObject
    {
        public bool IsValid { get; private set; }
        public string Message = String.Empty;
        public string StatusCode = String.Empty;

        public PostBriveriaPurchasePaymentToMMResponseObject(bool valid = false)
        {
            this.IsValid = valid;
        }

        public static PostBriveriaPurchasePaymentToMMResponseObject FromJsonString(string jsonString)
        {
            PostBriveriaPurchasePaymentToMMResponseObject retValue = new PostBriveriaPurchasePaymentToMMResponseObject(false);

            try
            {
                JsonObject rootObject = JsonObject.Parse(jsonString);

                if (rootObject.ContainsKey("ERR_MSG"))
                {
                    retValue.Message = rootObject.GetNamedString("ERR_MSG");
                }
                else
                {
                    retValue = new PostBriveriaPurchasePaymentToMMResponseObject(true);
                    retValue.Message = rootObject.GetNamedString("Detail_Msg");
                    retValue.StatusCode = rootObject.GetNamedString("Status_Code");
                }
            }
            catch (Exception e)
            {
                MMHelper.WriteExceptionLog(e, "FromJsonString");
            }

            return retValue;
        }
    }

    /// <summary>
    /// Tax request for a single product shipped to an address; the parameterless constructor leaves
    /// the fields to be assigned one by one.
    /// </summary>
    public class GetAvalaraTaxRequestObject
    {
        public DateTime Today { get; private set; }

        public string RefOrderNo = String.Empty;
        public string ShipToAddr = String.Empty;
        public string ShipToCity = String.Empty;
        public string ShipToState = String.Empty;
        public string ShipToZipCode = String.Empty;
        public string ShipToCountryCode = String.Empty;
        public string AuthentificationCode = String.Empty;
        public double ProductPrice;
        public string ProductId = String.Empty;
        public string ProductDesc = String.Empty;
        public string CurrencyCode = String.Empty;
        public string RequestDate = String.Empty;
        public string RevenueCountry = String.Empty;

        public GetAvalaraTaxRequestObject(
            string refOrderNo,
            string addr,
            string city,
            string state,
            string zipCode,
            string countryCode,
            double price,
            string productId,
            string productDesc,
            string currencyCode,
            string revenueCountry)
        {
            this.Today = System.DateTime.Today;

            this.RefOrderNo = refOrderNo;
            this.ShipToAddr = addr;
            this.ShipToCity = city;
            this.ShipToState = state;
            this.ShipToZipCode = zipCode;
            this.ShipToCountryCode = countryCode;
            // Same day-based authentication code and request date as the purchase request, taken
            // from the day this object was built.
            this.AuthentificationCode = Today.ToString("ddMMyyyy", MMHelper.EnUsCultureInfo);
            this.ProductPrice = price;
            this.ProductId = productId;
            this.ProductDesc = productDesc;
            this.CurrencyCode = currencyCode;
            this.RequestDate = Today.ToString("dd/MM/yyyy", MMHelper.EnUsCultureInfo);
            this.RevenueCountry = revenueCountry;
        }

        public GetAvalaraTaxRequestObject()
        {
            this.Today = System.DateTime.Today;

            this.AuthentificationCode = Today.ToString("ddMMyyyy", MMHelper.EnUsCultureInfo);
            this.RequestDate = Today.ToString("dd/MM/yyyy", MMHelper.EnUsCultureInfo);
        }

        /// <summary>
        /// Serializes the request, sending blank fields as empty strings and logging the body.
        /// Product_Price uses two decimals, so 99.5 is sent as "99.50".
        /// </summary>
        public string ToJsonString()
        {
            JsonObject jo = new JsonObject();

            jo.Add("REF_ORDER_NO", JsonValue.CreateStringValue(this.RefOrderNo));
            jo.Add("SHIP_TO_ADDR", JsonValue.CreateStringValue(String.IsNullOrWhiteSpace(ShipToAddr) ? "" : ShipToAddr));
            jo.Add("SHIP_TO_CITY", JsonValue.CreateStringValue(String.IsNullOrWhiteSpace(ShipToCity) ? "" : ShipToCity));
            jo.Add("SHIP_TO_STATE", JsonValue.CreateStringValue(String.IsNullOrWhiteSpace(ShipToState) ? "" : ShipToState));
            jo.Add("SHIP_TO_ZIPCODE", JsonValue.CreateStringValue(String.IsNullOrWhiteSpace(ShipToZipCode) ? "" : ShipToZipCode));
            jo.Add("SHIP_TO_COUNTRY_CODE", JsonValue.CreateStringValue(String.IsNullOrWhiteSpace(ShipToCountryCode) ? "" : ShipToCountryCode));
            jo.Add("Authentication_code", JsonValue.CreateStringValue(this.AuthentificationCode));
            jo.Add("Product_Price", JsonValue.CreateStringValue(this.ProductPrice.ToString("F2", MMHelper.EnUsCultureInfo)));
            jo.Add("PRODUCT_ID", JsonValue.CreateStringValue(String.IsNullOrWhiteSpace(ProductId) ? "" : ProductId));
            jo.Add("PRODUCT_DESC", JsonValue.CreateStringValue(String.IsNullOrWhiteSpace(ProductDesc) ? "" : ProductDesc));
            jo.Add("CURRENCY_CODE", JsonValue.CreateStringValue(String.IsNullOrWhiteSpace(CurrencyCode) ? "" : CurrencyCode));
            jo.Add("Request_Date", JsonValue.CreateStringValue(RequestDate));
            // A blank revenue country falls back to the ship-to country code.
            jo.Add("RevenueCountry", JsonValue.CreateStringValue(String.IsNullOrWhiteSpace(RevenueCountry) ? ShipToCountryCode : RevenueCountry));

            String retValue = jo.ToString();

            MMHelper.WriteDebugLog(retValue, "ToJsonString");

            return retValue;
        }
    }

    /// <summary>
    /// Parsed tax reply; TaxP and TaxAMT are meant to be copied into
    /// PostBriveriaPurchasePaymentToMMRequestObject.
    /// </summary>
    public class GetAvalaraTaxResponseObject
    {

        public bool IsValid { get; private set; }
        public string RefOrderNo = String.Empty;
        public string Message = String.Empty;
        public string StatusCode = String.Empty;
        public double TaxP;
        public double TaxAMT;

        public GetAvalaraTaxResponseObject(bool valid = false)
        {
            this.IsValid = valid;
        }

        /// <summary>
        /// Only Status_Code "P" gives a valid result, and then only if both tax values parse. A
        /// missing Status_Code, malformed JSON or an unparsable tax value is logged and returns the
        /// invalid object.
        /// </summary>
        public static GetAvalaraTaxResponseObject FromJsonString(string jsonString)
        {
            GetAvalaraTaxResponseObject retValue = new GetAvalaraTaxResponseObject(false);

            try
            {
                JsonObject rootObject = JsonObject.Parse(jsonString);

                string statusCode = rootObject.GetNamedString("Status_Code");
                if (statusCode == "P")
                {
                    double taxP;
                    // NumberStyles.Any also accepts signs, thousands separators, currency symbols
                    // and exponents, e.g. "1,234.50" reads as 1234.5.
                    if (!Double.TryParse(rootObject.GetNamedString("TAX_P"), System.Globalization.NumberStyles.Any, MMHelper.EnUsCultureInfo, out taxP))
                    {
                        MMHelper.WriteLog("Get TaxP error", "FromJsonString");
                        // Thrown inside the try, so it is caught and logged by the catch below;
                        // the caller receives an invalid object whose Message is still empty.
                        throw new IncorrectResponseStatusException("-1", "Get TaxP error");
                    }
                    double taxAmt;
                    if (!Double.TryParse(rootObject.GetNamedString("TAX_AMT"), System.Globalization.NumberStyles.Any, MMHelper.EnUsCultureInfo, out taxAmt))
                    {
                        MMHelper.WriteLog("Get TaxAMT error", "FromJsonString");
                        throw new IncorrectResponseStatusException("-1", "Get TaxAMT error");
                    }

                    retValue = new GetAvalaraTaxResponseObject(true);
                    retValue.StatusCode = statusCode;
                    retValue.Message = rootObject.GetNamedString("Detail_Msg");
                    retValue.TaxP = taxP;
                    retValue.TaxAMT = taxAmt;
                }
                else
                {
                    // A non-"P" status keeps the invalid object but reads its Detail_Msg; if that
                    // key is missing, the read throws and Message stays empty.
                    retValue.Message = rootObject.GetNamedString("Detail_Msg");
                }
            }
            catch (Exception e)
            {
                MMHelper.WriteExceptionLog(e, "FromJsonString");
            }

            return retValue;
        }
    }

    /// <summary>
    /// Order-history request for one serial number, stamped with the day it was constructed.
    /// </summary>
    public class GetBriveriaOrderHistoryRequestObject
    {
        public string AuthenticationCode;
        public DateTime Today;
        public string SerialNumber;

        public GetBriveriaOrderHistoryRequestObject(string serialNumber)
        {
            this.Today = System.DateTime.Today;
            this.AuthenticationCode = this.Today.ToString("ddMMyyyy", MMHelper.EnUsCultureInfo);
            this.SerialNumber = serialNumber;
        }

        /// <summary>
        /// The request date is formatted here from Today, so changing the public Today field before
        /// this call changes the date sent, but not the authentication code set in the constructor.
        /// </summary>
        public string ToJsonString()
        {
            JsonObject jo = new JsonObject();

            jo.Add("Authentication_Code", JsonValue.CreateStringValue(this.AuthenticationCode));
            jo.Add("Request_Date", JsonValue.CreateStringValue(this.Today.ToString("dd/MM/yyyy", MMHelper.EnUsCultureInfo)));
            jo.Add("SERIALNO", JsonValue.CreateStringValue(this.SerialNumber));

            return jo.ToString();
        }
    }
}
