namespace CydaVia.Utils
{
    public static class BBProvider
    {
        /// <summary>
        /// Returns string.Empty for every key; the KEY_ fields below name the keys callers pass in.
        /// </summary>
        public static string GetValue(string key)
        {
            return string.Empty;
        }

        public static string KEY_ENABLE_ALL_LOGOUT = "EnableAllLog";


        ///<summary>
        /// MB wep sn/NB type name key
        ///</summary>
        public static string KEY_WEP_SN = "WepSn";

        public static string KEY_DEVICE_STATUS = "BriveriaDeviceStatus";
        public static string KEY_DEVICE_STATUS_SMODE = "BriveriaDeviceStatusSMode";

        ///<summary>
        /// Get coupon verify debug flag (true or false)
        ///</summary>
        public static string KEY_COUPON_FLAG = "couponDebugFlag";

    }
}
