/*
 * Holds the text keys for the repair-progress result page and carries the one RepairResultItem
 * that page shows. RepairResultItem reads several of these public constants directly when building
 * its labels, so changing a value here changes those labels too. The resource base name and
 * key-list overrides follow the same pattern as the other repair models.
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
    class RepairProgressResultModel : CommonModelBase
    {
        private static String SettingStringResourceBaseName = "CustomerSupport.Resources.Strings.Strings";

        public static String REPAIR_PROGRESS_STATUS_TEXT = "RepairProgressSTATUS_Text";
        public static String REPAIR_STATUS_NOTIFY_MORE_TEXT = "USACAC_CSR_Notify_More_Detail";
        public static String REGISTER_PRODUCT_SUB_TITLE_TEXT = "RegisterProductSubTitle_Text";
        public static String REPAIR_CLOSED_DATE_TEXT = "repair_closeddate_Text";
        public static String REPAIR_FORWARDER_TEXT = "repair_forwarder_Text";
        public static String REPAIR_HINT_TEXT = "repair_hint_Text";
        public static String REPAIR_PRODUCT_TEXT = "repair_product_Text";
        public static String REPAIR_RECEIVE_DATE_TEXT = "repair_receivedate_Text";
        public static String REPAIR_TRACE_NO_TEXT = "repair_trackno_Text";
        public static String REPAIR_PROGRESS_RN_TEXT = "RepairProgressRN_Text";
        /// <summary>
        /// Same value as REPAIR_PROGRESS_RMA_NO_TEXT in RepairProgressModel, under a slightly
        /// different constant name.
        /// </summary>
        public static String REPAIRPROGRESSRMA_NO_TEXT = "RepairProgressRMA_NO_Text";
        public static String REGISTER_PRODUCT_SN_TEXT = "RegisterProductSN_Text";
        /// <summary>
        /// Shared static list holding all twelve constants, returned by reference from
        /// GetTextMemberNames.
        /// </summary>
        private static List<String> m_TextNames = new List<String>()
        {
            REPAIR_PROGRESS_STATUS_TEXT,
            REPAIR_STATUS_NOTIFY_MORE_TEXT,
            REGISTER_PRODUCT_SUB_TITLE_TEXT,
            REPAIR_CLOSED_DATE_TEXT,
            REPAIR_FORWARDER_TEXT,
            REPAIR_HINT_TEXT,
            REPAIR_PRODUCT_TEXT,
            REPAIR_RECEIVE_DATE_TEXT,
            REPAIR_TRACE_NO_TEXT,
            REPAIR_PROGRESS_RN_TEXT,
            REPAIRPROGRESSRMA_NO_TEXT,
            REGISTER_PRODUCT_SN_TEXT
        };

        protected override List<String> GetTextMemberNames()
        {
            return m_TextNames;
        }

        protected override String GetTextResourceBaseName()
        {
            return SettingStringResourceBaseName;
        }
        /// <summary>
        /// Set either directly or through SetRepairItem, which does nothing more than this setter;
        /// it stays null until one of them is called.
        /// </summary>
        public RepairResultItem RepairItem { get; set; }
        public void SetRepairItem(RepairResultItem item)
        {
            RepairItem = item;
        }
    }
}
