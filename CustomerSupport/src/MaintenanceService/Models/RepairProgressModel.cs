/*
 * Declares the repair-progress query page's string-resource keys as public constants. Through two
 * overrides it gives CommonModelBase that key list and the resource base name, which is the same
 * base name the other repair models in this folder use.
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
    class RepairProgressModel : CommonModelBase
    {
        private static String SettingStringResourceBaseName = "CustomerSupport.Resources.Strings.Strings";

        public static String REPAIR_STATUS_TEXT = "repair_status_Text";
        /// <summary>
        /// The key value differs from the constant name, so a lookup uses the literal string, not
        /// the constant's name.
        /// </summary>
        public static String REPAIR_STATUS_NOTIFY_TEXT = "USACAC_CSR_Notify";
        public static String REPAIR_STATUS_NOTIFY_MORE_TEXT = "USACAC_CSR_Notify_More_Detail";
        public static String REPAIR_PROGRESS_RMA_NO_TEXT = "RepairProgressRMA_NO_Text";
        public static String REGISTER_PRODUCT_SN_TEXT = "RegisterProductSN_Text";
        public static String SHLB_SELECT_PRODUCT_CONTENT = "SHLB_SelectProduct_Content";
        public static String FUNCTION_NEED_LOGIN = "Function_Need_Login";
        public static String SERVER_NO_DATA = "ServerNoData";
        public static String LOADING_TEXT = "Loading_Text";
        public static String BUTTON_SEND_CONTENT = "ButtonSend_Content";
        public static String VIEW_REPAIR_STATUS_BYREGISTERED = "ViewRepairStatusByRegistered";
        /// <summary>
        /// Static and shared by every instance, it holds all eleven constants above in declaration
        /// order.
        /// </summary>
        private static List<String> m_TextNames = new List<String>()
        {
            REPAIR_STATUS_TEXT,
            REPAIR_STATUS_NOTIFY_TEXT,
            REPAIR_STATUS_NOTIFY_MORE_TEXT,
            REPAIR_PROGRESS_RMA_NO_TEXT,
            REGISTER_PRODUCT_SN_TEXT,
            SHLB_SELECT_PRODUCT_CONTENT,
            FUNCTION_NEED_LOGIN,
            SERVER_NO_DATA,
            LOADING_TEXT,
            BUTTON_SEND_CONTENT,
            VIEW_REPAIR_STATUS_BYREGISTERED        
        };

        /// <summary>
        /// Hands back the shared list, not a copy.
        /// </summary>
        protected override List<String> GetTextMemberNames()
        {
            return m_TextNames;
        }

        /// <summary>
        /// Every instance reports the one resource base name held in the static field.
        /// </summary>
        protected override String GetTextResourceBaseName()
        {
            return SettingStringResourceBaseName;
        }
    }
}
