/*
 * Default 0 is UnKnownGDPR, so unset consent reads as unknown.
 */
namespace GiftBox.Common
{
    public enum GdprStatus
    {
        UnKnownGDPR = 0,
        DisagreeGDPR = 1,
        AgreeGDPR = 2,
    }
}
