/*
 * Names two application id numbers, 3 and 5.
 */
namespace BI.Event.Defines
{
    public enum DEFAULT_APPID
    {
        TaldeNo = 3,
        General = 5,
    }
}
