/*
 * Single-bit flags in one byte that can be combined with bitwise OR, with None meaning no bit set.
 */
namespace ScreenMirroringDialog
{
    public enum BTConnectionfailBitmask : byte
    {
        None = 0,
        DeviceBTRadioTurnOff = 1 << 0,
        Android_HID = 1 << 1,
        Android_A2DP = 1 << 2,
        iOS_HID = 1 << 3,
        iOS_A2DP = 1 << 4,
        PairedDeviceNotFound = 1 << 5,
    }
}
