/*
 * Holds the numeric result codes the program reports, plus one shared static slot for the current
 * result. MainWindow writes Error_Code as report generation proceeds, then copies it to the
 * process exit code and to the Result section of EvvaBex.ini.
 */
namespace EvvaBex.Helpers
{
    class ErrorHandler
    {
        /// <summary>
        /// Zero means success, and the last assignment wins because each step overwrites this
        /// single value rather than combining codes.
        /// </summary>
        public static int Error_Code = 0;

        // BIOS Parse Error: [0x1100, 0x2000)
        public const int BIOS_CAL1API_NOT_SUPPORT   = 0x1101;
        public const int BIOS_CA14API_NOT_SUPPORT   = 0x1102;
        public const int BIOS_CAL1_DATA_SIZE_FAIL   = 0x1103;
        public const int BIOS_CA14_DATA_SIZE_FAIL   = 0x1104;
        public const int BIOS_PANEL_NOT_MATCH       = 0x1105;
        public const int BIOS_PARSING_DATA_FAIL     = 0x1106;
        public const int BIOS_CHECK_SUM_FAIL        = 0x1107;
        public const int BIOS_CALCULATE_DELTAE_FAIL = 0x1108;
        public const int FILE_OPEN_FAIL             = 0x1109;
        public const int BIOS_CA15API_NOT_SUPPORT   = 0x110A;
        public const int BIOS_CA15_DATA_SIZE_FAIL   = 0x110B;

        // SERVICE Error: [0x2000, 0x3000)
        public const int DLL_LOAD_FAIL              = 0x2101;
        public const int DLL_FUNCTION_FAIL          = 0x2102;
        public const int LOG_OPEN_FAIL              = 0x2103;

        // HIT Error: [0x3000, 0x4000)
        public const int HIT_REPORT_NOT_SUPPORT     = 0x3001;
        public const int HIT_TAG_NUM_NOT_MATCH      = 0x3002;
        public const int HIT_TAG_GAMUT_NOT_MATCH    = 0x3003;

        // REPORT Error
        public const int REPORT_NOT_EXIST           = 0x10001;
        public const int REPORT_DATA_ERROR          = 0x10002;
        public const int PNG_GENERATOR_FAIL         = 0x10003;
        public const int REPORT_NUMBER_ERROR        = 0x10004;
        public const int REPORT_NAME_ERROR          = 0x10005;
        public const int REPT_NOT_SUPPORT           = 0x10006;
    }
}
