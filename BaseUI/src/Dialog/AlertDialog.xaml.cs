/*
 * Three dialog answers; Yes is zero, so it is the default.
 */
namespace BaseUI.Dialog {

    public enum DialogResult {
        Yes,
        No,
        Nothing
    }
}
