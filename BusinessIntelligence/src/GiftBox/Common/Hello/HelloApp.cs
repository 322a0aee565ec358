/*
 * Implicit values 0 to 2; reordering members changes them.
 */
namespace GiftBox.Common.Hello
{
    public enum HelloApp
    {
        Chrome,
        Dropbox,
        ZenleRen,
    }
}
