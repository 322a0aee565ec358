/*
 * SmallChange is the first member, value 0, so it is the default.
 */
namespace CalbeLor.Common.UIComponents.Sliders
{
    public enum MouseWheelChange
    {
        SmallChange,
        LargeChange,
    }
}
