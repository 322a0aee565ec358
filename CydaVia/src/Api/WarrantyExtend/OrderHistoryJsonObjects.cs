/*
 * Maps the order-history service's JSON onto plain objects and builds the JSON request sent to it.
 * The request object stamps the current day into both an authentication code and a request date.
 * The post-history response keeps only the status code and detail message. The get-history
 * response goes further: when the status is "P", it parses Detail_Msg as a second JSON document
 * and copies its order, address, product-list and tax fields. Reads use Windows.Data.Json, where
 * GetNamedString without a default throws on a missing or non-string key, so only the keys checked
 * with ContainsKey are optional.
 */
using System;
using System.Globalization;
using Windows.Data.Json;

namespace CydaVia.Api.WarrantyExtend
{
    /// <summary>
    /// Full order-history record, filled from a reply whose Detail_Msg is itself a JSON object;
    /// amounts are parsed into doubles, and the list fields keep the service's text as it is.
    /// </summary>
    public class GetBriveriaOrderHistoryResponseObject
    {
        /// <summary>
        /// StatusCode, DetailMsg and OrderId have no initializer, so they are null until FromJson
        /// sets them; every other string field starts out empty.
        /// </summary>
        public string StatusCode;
        public string DetailMsg;
        public string ProductDesc = string.Empty;
        public string Entity = string.Empty;
        public double TotalPrice;
        public string CurrencyCode = string.Empty;
        public string BriveriaRefOrderNo = string.Empty;
        public string ProductLine = string.Empty;
        public string Warranty = string.Empty;
        public string Model = string.Empty;
        public string ShipoutCountry = string.Empty;
        public string MemberCountry = string.Empty;
        public string MemberCountryCode = string.Empty;
        public string LanguageCode = string.Empty;
        public string EmailId = string.Empty;
        public string ShipToName = string.Empty;
        public string BillToName = string.Empty;
        public string Address1 = string.Empty;
        public string Address2 = string.Empty;
        public string State = string.Empty;
        public string City = string.Empty;
        public string ZipCode = string.Empty;
        public string Phone = string.Empty;
        public string Country = string.Empty;
        public string SerialNumber = string.Empty;
        public string ProductIdList = string.Empty;
        public string ProductPriceList = string.Empty;
        public string ProductCurrencyList = string.Empty;
        public string ProductQtyList = string.Empty;
        public string RequestDate = string.Empty;
        public string OrderId;
        public string CustId = string.Empty;
        public string PromoCode = string.Empty;
        public string ProductDiscountPriceList = string.Empty;
        public double TaxP;
        public double TaxAMT;
        public string AuthentificationCode = string.Empty;
        public string VATCompany = string.Empty;
        public string VATNumber = string.Empty;

        /// <summary>
        /// Reads the outer status pair first and only then, for status "P", the nested order
        /// object, so a missing outer key throws before any order field is touched.
        /// </summary>
        public static GetBriveriaOrderHistoryResponseObject FromJson(JsonObject jo)
        {
            GetBriveriaOrderHistoryResponseObject retObj = new GetBriveriaOrderHistoryResponseObject();
            retObj.StatusCode = jo.GetNamedString("Status_Code");
            retObj.DetailMsg = jo.GetNamedString("Detail_Msg");

            // Any status other than "P" returns with only StatusCode and DetailMsg set; the other
            // fields keep their defaults (empty strings, 0 for the doubles, null for OrderId).
            if(retObj.StatusCode == "P")
            {
                // Detail_Msg carries JSON as text, so it is parsed a second time; text that is not
                // a JSON object makes JsonObject.Parse throw.
                JsonObject orderResultObj = JsonObject.Parse(retObj.DetailMsg);


                retObj.OrderId = orderResultObj.GetNamedString("ORDER_ID");
                retObj.ProductDesc = orderResultObj.GetNamedString("PRODUCT_DESC");
                retObj.Entity = orderResultObj.GetNamedString("ENTITY");
                // Invariant culture with thousands separators allowed: "1,299.50" becomes 1299.5,
                // and text that fails to parse leaves TotalPrice at 0 without raising an error.
                Double.TryParse(orderResultObj.GetNamedString("TOTAL_PRICE"), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out retObj.TotalPrice);
                retObj.CurrencyCode = orderResultObj.GetNamedString("CURRENCY_CODE");
                retObj.BriveriaRefOrderNo = orderResultObj.GetNamedString("REF_ORDER_NO");
                retObj.ProductLine = orderResultObj.GetNamedString("Product_line");
                retObj.Warranty = orderResultObj.GetNamedString("warranty");
                retObj.Model = orderResultObj.GetNamedString("model");
                retObj.ShipoutCountry = orderResultObj.GetNamedString("shipoutCountry");
                retObj.MemberCountry = orderResultObj.GetNamedString("memberCountry");
                retObj.MemberCountryCode = orderResultObj.GetNamedString("member_CountryCode");
                retObj.LanguageCode = orderResultObj.GetNamedString("Language_Code");
                retObj.EmailId = orderResultObj.GetNamedString("EMAIL_ID");
                retObj.ShipToName = orderResultObj.GetNamedString("SHIP_TO_NAME");
                retObj.BillToName = orderResultObj.GetNamedString("BILL_TO_NAME");
                retObj.Address1 = orderResultObj.GetNamedString("Address1");
                retObj.Address2 = orderResultObj.GetNamedString("Address2");
                retObj.State = orderResultObj.GetNamedString("State");
                retObj.City = orderResultObj.GetNamedString("City");
                retObj.ZipCode = orderResultObj.GetNamedString("ZipCode");
                retObj.Phone = orderResultObj.GetNamedString("Phone");
                retObj.Country = orderResultObj.GetNamedString("Country");
                retObj.SerialNumber = orderResultObj.GetNamedString("SERIAL_NO");
                retObj.ProductIdList = orderResultObj.GetNamedString("PRODUCT_ID_List");
                retObj.ProductPriceList = orderResultObj.GetNamedString("Product_Price_List");
                retObj.ProductCurrencyList = orderResultObj.GetNamedString("Product_Currency_List");
                retObj.ProductQtyList = orderResultObj.GetNamedString("Product_Qty_List");
                retObj.RequestDate = orderResultObj.GetNamedString("Request_Date");
                retObj.CustId = orderResultObj.GetNamedString("CUST_ID");
                retObj.PromoCode = orderResultObj.GetNamedString("Promo_Code");
                retObj.ProductDiscountPriceList = orderResultObj.GetNamedString("Product_Discount_Price_List");
                // Both tax fields are optional: an absent key leaves the value at 0, and an
                // unparsable one also gives 0.
                if (orderResultObj.ContainsKey("TaxP"))
                    Double.TryParse(orderResultObj.GetNamedString("TaxP"), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out retObj.TaxP);
                if (orderResultObj.ContainsKey("TaxAMT"))
                    Double.TryParse(orderResultObj.GetNamedString("TaxAMT"), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out retObj.TaxAMT);
                retObj.AuthentificationCode = orderResultObj.GetNamedString("Authentication_code");
                // below two data is optional
                if(orderResultObj.ContainsKey("COMPANY_NAME"))
                    retObj.VATCompany = orderResultObj.GetNamedString("COMPANY_NAME");
                if(orderResultObj.ContainsKey("COMPANY_VAT_ID"))
                    retObj.VATNumber = orderResultObj.GetNamedString("COMPANY_VAT_ID");
            }

            return retObj;
        }

        /// <summary>
        /// Parses the whole reply string and hands it to FromJson, so invalid JSON throws here
        /// before any field is read.
        /// </summary>
        public static GetBriveriaOrderHistoryResponseObject FromJsonString(string jsonStr)
        {
            return FromJson(JsonObject.Parse(jsonStr));
        }
        
    }

    /// <summary>
    /// Request for one order's history, keyed by serial number and order ID and stamped with the
    /// day it was created.
    /// </summary>
    public class PostBriveriaOrderHistoryRequestObject
    {
        public string AuthenticationCode;
        /// <summary>
        /// DateTime.Today holds the date at midnight; both the authentication code and Request_Date
        /// come from this one value, so they always name the same day.
        /// </summary>
        public DateTime Today;
        public string SerialNumber;
        public string OrderId;
        public PostBriveriaOrderHistoryRequestObject(string serialNumber, string orderId)
        {
            Today = DateTime.Today;
            // Two-digit day, two-digit month and four-digit year with no separators; the sending
            // API class later puts a secret prefix in front of this text.
            AuthenticationCode = Today.ToString("ddMMyyyy", MMHelper.EnUsCultureInfo);
            SerialNumber = serialNumber;
            OrderId = orderId;
        }

        public string ToJsonString()
        {
            JsonObject jo = new JsonObject();

            jo.Add("Authentication_Code", JsonValue.CreateStringValue(AuthenticationCode));
            // Request_Date is the same day written as dd/MM/yyyy. AuthenticationCode is read as it
            // stands at call time, so any prefix added after construction is included.
            jo.Add("Request_Date", JsonValue.CreateStringValue(Today.ToString("dd/MM/yyyy", MMHelper.EnUsCultureInfo)));
            // The request key is SERIALNO, while the order details in the reply use SERIAL_NO.
            jo.Add("SERIALNO", JsonValue.CreateStringValue(SerialNumber));
            jo.Add("ORDER_ID", JsonValue.CreateStringValue(OrderId));
            return jo.ToString();
        }
    }

    /// <summary>
    /// Holds only the status pair from a post-history reply; any order details stay as JSON text in
    /// DetailMsg.
    /// </summary>
    public class PostBriveriaOrderHistoryResponseObject
    {
        public string StatusCode;
        public string DetailMsg;

        public static PostBriveriaOrderHistoryResponseObject FromJson(JsonObject jo)
        {
            // Both keys are required; if either one is missing, GetNamedString throws.
            return new PostBriveriaOrderHistoryResponseObject
            {
                StatusCode = jo.GetNamedString("Status_Code"),
                DetailMsg = jo.GetNamedString("Detail_Msg")
            };
        }


        public static PostBriveriaOrderHistoryResponseObject FromJsonString(string jsonString)
        {
            return FromJson(JsonObject.Parse(jsonString));
        }
    }

}
