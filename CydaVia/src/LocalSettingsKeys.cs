/*
 * Defines string constants used as key names; the single key here is "messageUnread".
 */
using Windows.Storage;
namespace CydaVia
{
    public static class LocalSettingsKeys
    {
        public const string MSG_UNREAD_NUM = "messageUnread";
    }

}
