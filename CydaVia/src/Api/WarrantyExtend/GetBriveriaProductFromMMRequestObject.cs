/*
 * Holds the fields of a product lookup request and serialises them under the key names the service
 * expects. Both constructors stamp Today and derive two strings from it: AuthenticationCode in
 * ddMMyyyy form and RequestDate in dd/MM/yyyy form. The en-US culture keeps the digits and
 * separators independent of the device's culture. ToJsonString sends null or whitespace fields as
 * empty strings, apart from the few fields it passes through unchanged.
 */
using CydaVia.Api.RepairProgress;
using CydaVia.Params;
using System;
using System.Security.Cryptography;
using Windows.Data.Json;
using Windows.Data.Xml.Dom;
using Windows.Storage;

namespace CydaVia.Api.WarrantyExtend
{
    public class GetBriveriaProductFromMMRequestObject
    {
        /// <summary>
        /// The private setter fixes this value at construction, so the date-derived strings and any
        /// later use of Today all refer to the same day.
        /// </summary>
        public DateTime Today { get; private set; }
        public string AuthenticationCode = string.Empty;
        public string ProductLine = string.Empty;
        public string Warranty = string.Empty;
        public string Model = string.Empty;
        public string PurchaseCountry = string.Empty;
        public string RevenueCountry = string.Empty;
        public string RequestDate = string.Empty;
        public string PromoteCode = string.Empty;
        public string CategoryType = string.Empty;
        public string Segment = string.Empty;
        public string SerialNumber = string.Empty;
        public string FurtherDisc = string.Empty;

        public GetBriveriaProductFromMMRequestObject(string productLine, string warranty, string model, string purchaseCountry, string revenueCountry, string promoteCode, string categoryType, string segment, string serialNumber, bool furtherDisc = true)
        {
            Today = DateTime.Today;
            // This produces day, month and four-digit year with no separators. RequestDate below
            // uses the same date with slashes, so the two stay consistent.
            AuthenticationCode = Today.ToString("ddMMyyyy", MMHelper.EnUsCultureInfo);
            ProductLine = productLine;
            Warranty = warranty;
            Model = model;
            PurchaseCountry = purchaseCountry;
            RevenueCountry = revenueCountry;
            RequestDate = Today.ToString("dd/MM/yyyy", MMHelper.EnUsCultureInfo);
            PromoteCode = promoteCode;
            CategoryType = categoryType;
            Segment = segment;
            SerialNumber = serialNumber;
            // The default sends "Yes". The parameterless constructor leaves FurtherDisc as an
            // empty string, and the other optional fields are left empty as well.
            FurtherDisc = furtherDisc ? "Yes" : "No";
        }
        /// <summary>
        /// Only the date-derived fields are filled here, so callers must set the public fields
        /// before calling ToJsonString.
        /// </summary>
        public GetBriveriaProductFromMMRequestObject()
        {
            Today = DateTime.Today;
            AuthenticationCode = Today.ToString("ddMMyyyy", MMHelper.EnUsCultureInfo);
            RequestDate = Today.ToString("dd/MM/yyyy", MMHelper.EnUsCultureInfo);
        }

        public string ToJsonString()
        {
            JsonObject jobj = new JsonObject();
            jobj.Add("Authentication_code", JsonValue.CreateStringValue(AuthenticationCode));
            // Null or whitespace-only values are normalised to "", so a field holding only spaces
            // is sent as empty.
            jobj.Add("Product_line", JsonValue.CreateStringValue(string.IsNullOrWhiteSpace(ProductLine) ? "" : ProductLine));
            jobj.Add("warranty", JsonValue.CreateStringValue(string.IsNullOrWhiteSpace(Warranty) ? "" : Warranty));
            jobj.Add("model", JsonValue.CreateStringValue(string.IsNullOrWhiteSpace(Model) ? "" : Model));
            jobj.Add("purchaseCountry", JsonValue.CreateStringValue(string.IsNullOrWhiteSpace(PurchaseCountry) ? "" : PurchaseCountry));
            jobj.Add("RevenueCountry", JsonValue.CreateStringValue(string.IsNullOrWhiteSpace(RevenueCountry) ? "" : RevenueCountry));
            // RequestDate is always set by both constructors, so it is sent without the whitespace
            // check.
            jobj.Add("Request_Date", JsonValue.CreateStringValue(RequestDate));
            jobj.Add("Promo_Code", JsonValue.CreateStringValue(string.IsNullOrWhiteSpace(PromoteCode) ? "" : PromoteCode));
            jobj.Add("CATEGORY_TYPE", JsonValue.CreateStringValue(string.IsNullOrWhiteSpace(CategoryType) ? "" : CategoryType));
            jobj.Add("SEGMENT", JsonValue.CreateStringValue(string.IsNullOrWhiteSpace(Segment) ? "" : Segment));
            // SerialNumber and FurtherDisc skip the whitespace check and are sent exactly as they
            // are stored.
            jobj.Add("SERIALNO", JsonValue.CreateStringValue(SerialNumber));
            jobj.Add("FURTHER_DISC", JsonValue.CreateStringValue(FurtherDisc));
            string retString = jobj.ToString();
            MMHelper.WriteDebugLog(retString);
            return retString;
        }

    }
}
