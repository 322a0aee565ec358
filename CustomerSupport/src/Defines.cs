/*
 * Defines two enums for customer support: numeric error codes for its screens and a set of device
 * status values.
 */
namespace CustomerSupport {
    /// <summary>
    /// The underscore is only a digit separator, so 0x0180_0101 equals 0x01800101. Entries whose
    /// names share a prefix also share the upper four hex digits.
    /// </summary>
    public enum ErrorCode {
        FAQ_Commonquestion_00 = 0x0170_0100,
        repairservice_repairstatus_01 = 0x0180_0101,
        repairservice_repairstatus_02 = 0x0180_0102,
        repairservice_repairstatus_03 = 0x0180_0103,
        repairservice_repairstatus_04 = 0x0180_0104,
        repairservice_repairstatus_05 = 0x0180_0105,
        repairservice_repaircenter_00 = 0x0180_0200,
        repairservice_repaircenter_01 = 0x0180_0201,
        repairservice_repairrepairbook_00 = 0x0180_0300,
        contactasus_onlineservice_01 = 0x0190_0101,
        contactasus_onlineservice_02 = 0x0190_0102,
        contactasus_onlineservice_03 = 0x0190_0103,
        contactasus_onlineservice_04 = 0x0190_0104,
        CustomerSupportMain_subpluginloading_00 = 0x01A0_0100,
        CustomerSupportMain_subpluginloading_01 = 0x01A0_0101,
        CustomerSupportMain_PluginDataCallError_01 = 0x01A0_0201,
        CustomerSupportMain_URI_error_01 = 0x01A0_0301,
        CustomerSupportMain_UIError_00 = 0x01A0_0401,

    }
    /// <summary>
    /// NoService is set to 0 and the later members count up from it, so SMode is 5 and
    /// default(TaldeNoDeviceStatus) is NoService.
    /// </summary>
    public enum TaldeNoDeviceStatus {
        NoService = 0,
        NonBRIVERIA,
        BRIVERIA1000,
        BRIVERIA2018,
        MB,
        SMode
    }
}
