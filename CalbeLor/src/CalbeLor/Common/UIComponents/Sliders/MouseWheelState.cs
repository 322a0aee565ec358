/*
 * None is 0 and therefore the default; ControlFocused is 1, MouseHover 2.
 */
namespace CalbeLor.Common.UIComponents.Sliders
{
    public enum MouseWheelState
    {
        None,
        ControlFocused,
        MouseHover,
    }
}
