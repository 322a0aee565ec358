/*
 * Holds one repair center's details as strings, built from either an XML element or a JSON object.
 * Missing fields become empty strings in both constructors, and the Hours text passes through
 * HtmlConvert.HtmlStringConvert. The JSON constructor converts the name the same way. ToString
 * returns one localized resource string regardless of the item's data.
 */
using CydaVia;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using Windows.Data.Json;

namespace CustomerSupport.MaintenanceService.Api.RepairCenter
{
    public class RepairCenterItem
    {
        public string COMMENT { get; set; }

        public string ADDRESS { get; set; }

        public string PHONE { get; set; }

        public string HOURS { get; set; }

        public string PRODUCTS { get; set; }

        /// <summary>
        /// Latitude and longitude are kept as text, empty when absent, and are not parsed to
        /// numbers.
        /// </summary>
        public string GPS_LAT { get; set; }

        public string GPS_LNG { get; set; }

        public string SC_NAME { get; set; }
        /// <summary>
        /// XElement.Element matches names case-sensitively, so the tags must match exactly; the
        /// name tag is SCNAME here but SCName in the JSON constructor.
        /// </summary>
        public RepairCenterItem(XElement element)
        {
            SC_NAME = element.Element("SCNAME") != null ? element.Element("SCNAME").Value : ""; 
            ADDRESS = element.Element("Address") != null ? element.Element("Address").Value : ""; 
            PHONE = element.Element("Phone") != null ? element.Element("Phone").Value : ""; 
            string container = element.Element("Hours") != null ? element.Element("Hours").Value : "";
            HOURS = HtmlConvert.HtmlStringConvert(string.Copy(container)); 
            PRODUCTS = element.Element("Products") != null ? element.Element("Products").Value : ""; 
            GPS_LAT = element.Element("GPSLat") != null ? element.Element("GPSLat").Value : ""; 
            GPS_LNG = element.Element("GPSLng") != null ? element.Element("GPSLng").Value : "";
        }

        /// <summary>
        /// The two-argument GetNamedString returns the empty default when a key is absent.
        /// </summary>
        public RepairCenterItem(JsonObject obj)
        {
            SC_NAME = obj.GetNamedString("SCName", "");
            SC_NAME = HtmlConvert.HtmlStringConvert(string.Copy(SC_NAME));
            ADDRESS = obj.GetNamedString("Address", "");
            PHONE = obj.GetNamedString("Phone", "");
            string container = obj.GetNamedString("Hours", "");
            HOURS = HtmlConvert.HtmlStringConvert(string.Copy(container));
            PRODUCTS = obj.GetNamedString("Products", "");
            GPS_LAT = obj.GetNamedString("GPSLat", "");
            GPS_LNG = obj.GetNamedString("GPSLng", "");
        }
        /// <summary>
        /// Every item yields the same text, so anything showing items through ToString displays
        /// them identically.
        /// </summary>
        public override string ToString()
        {
            return Resources.Strings.Strings.RepairCenterInformationList;
        }
    }
}
