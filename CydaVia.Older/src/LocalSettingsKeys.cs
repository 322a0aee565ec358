/*
 * Key names for local settings, kept as constants so readers and writers agree.
 */
namespace CydaVia
{
    public static class LocalSettingsKeys
    {
        public const string MSG_UNREAD_NUM = "messageUnread";
    }
}
