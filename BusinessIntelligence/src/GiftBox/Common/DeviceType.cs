/*
 * Implicit values 0, 1, 2; a default value is Notebook.
 */
namespace GiftBox.Common
{
    public enum DeviceType
    {
        Notebook,
        Desktop,
        AIO
    }
}
