/*
 * Kinds of app item, numbered from 1; zero matches no member.
 */
namespace GiftBox.Common
{
    public enum AppItemType
    {
        // App Item Type
        StoreApp = 1,
        DesktopApp = 2,
        WebsiteApp = 3,
        WebContentApp = 4,
    }
}
