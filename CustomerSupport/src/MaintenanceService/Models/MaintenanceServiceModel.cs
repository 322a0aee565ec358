/*
 * Gives the base model four string keys and a non-blank resource base name. The base constructor
 * then registers each key as a dynamic text member filled from StringGetter.
 */
using System.Collections.Generic;

namespace CustomerSupport.MaintenanceService.Models
{
    class MaintenanceServiceModel : CommonModelBase
    {
        private static string SettingStringResourceBaseName = "CustomerSupport.Resources.Strings.Strings";
        public static string REPAIR_INQUIRY_AND_BOOKING_TEXT = "RepairInquiryAndBooking_Text";
        public static string HOME_FIX_PROGRESS = "Home_fixprogress";
        public static string HOME_SERVICE_CENTER = "Home_servicecenter";
        public static string HOME_REPAIR_BOOKING = "Home_repairbooking";
        /// <summary>
        /// Static, so the list is ready when the base constructor calls GetTextMemberNames before
        /// this class's own initialisation runs.
        /// </summary>
        private static List<string> m_TextNames = new List<string> { REPAIR_INQUIRY_AND_BOOKING_TEXT, HOME_FIX_PROGRESS, HOME_SERVICE_CENTER, HOME_REPAIR_BOOKING };
        protected override List<string> GetTextMemberNames()
        {
            return m_TextNames;
        }
        protected override string GetTextResourceBaseName()
        {
            return SettingStringResourceBaseName;
        }
    }
}
