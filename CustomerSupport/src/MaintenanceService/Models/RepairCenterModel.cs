/*
 * Supplies the repair-center page's localized text setup: a fixed set of string-resource keys,
 * exposed as public constants so callers can refer to them, and the base name of the resource set.
 * Both are handed to CommonModelBase through its two overrides.
 */
using Windows.Data.Json;
using System;
using System.Windows;
using System.Collections.Generic;
using CydaVia;
using CustomerSupport.Utils;
using CustomerSupport.Resources;
namespace CustomerSupport.MaintenanceService.Models
{
    class RepairCenterModel : CommonModelBase
    {
        private static String SettingStringResourceBaseName = "CustomerSupport.Resources.Strings.Strings";

        public static String REFRESH_BTN_CONTENT = "RefreshBtn_Content";
        public static String RC_NAME_TEXT = "RC_Name_Text";
        public static String RC_PHONE_TEXT = "RC_Phone_Text";
        public static String RC_ADDRESS_TEXT = "RC_Address_Text";
        public static String RC_HOURS_TEXT = "RC_Hours_Text";
        public static String RC_PRODUCTS_TEXT = "RC_Products_Text";
        public static String SERVER_NO_DATA = "ServerNoData";
        public static String LOADING_TEXT = "Loading_Text";
        public static String SELECT_COUNTRY_TEXT = "SelectCountry";
        public static String SELECT_PRODUCT_TYPE_TEXT = "SelectProductType";
        /// <summary>
        /// Static, so all instances share one list, and it holds all ten key constants above.
        /// </summary>
        private static List<String> m_TextNames = new List<String>()
        {
            REFRESH_BTN_CONTENT,
            RC_NAME_TEXT,
            RC_PHONE_TEXT,
            RC_ADDRESS_TEXT,
            RC_HOURS_TEXT,
            RC_PRODUCTS_TEXT,
            SERVER_NO_DATA,
            LOADING_TEXT,
            SELECT_COUNTRY_TEXT,
            SELECT_PRODUCT_TYPE_TEXT
        };

        /// <summary>
        /// Returns the shared list itself rather than a copy, so a caller that alters it alters it
        /// for every instance.
        /// </summary>
        protected override List<String> GetTextMemberNames()
        {
            return m_TextNames;
        }

        protected override String GetTextResourceBaseName()
        {
            return SettingStringResourceBaseName;
        }
    }
}
