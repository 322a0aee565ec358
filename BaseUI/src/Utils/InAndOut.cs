/*
 * A two-value enum, In and Out; In is the default.
 */
namespace BaseUI.Utils {
    public enum InAndOut {
        In,
        Out
    }
}
