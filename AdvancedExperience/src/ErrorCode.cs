/*
 * Holds numeric error code values; only one code is defined here.
 */
namespace AdvancedExperience
{
    public enum ErrorCode
    {
        AdvancedExperience_SendBI_00 = 0x02000100,
    }
}
