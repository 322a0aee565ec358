/*
 * Builds themed alert windows with a one- or two-button layout and a fixed size. Three methods
 * show the dialog themselves: one shows without waiting and logs any exception instead of
 * throwing, one returns the dialog's `ShowAsync` task, and one shows without waiting and lets
 * exceptions escape. The Create methods return the window unshown, so the caller decides how to
 * display it and read the result. Passing a non-null `BitmapImage` switches the dialog's icon type
 * to Custom; passing null keeps the dialog's default icon.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using BaseUI;
using BaseUI.Dialog;
using static AppDeals.Utils.MiscUtils;

namespace AppDeals.Utility
{
    public static class MessageDialogCreator
    {
        const string className = "MessageDialogCreator";

        /// <summary>
        /// Fire-and-forget: `Show` returns at once, and if building or showing the dialog throws,
        /// the exception is only logged, so the caller gets no sign of failure.
        /// </summary>
        public static void Show1BtnSuccessDialogNotWait(ThemeDelegator themeDelegator, string message, string title, string btnText)
        {
            try
            {
                string YesBtnTxt = btnText;

                System.Windows.Window alertDialog = new CustomizedAlertDialog400(themeDelegator, "OneButton", title, message, YesBtnTxt);
                alertDialog.ResizeMode = System.Windows.ResizeMode.NoResize; 
                alertDialog.Show();
            }
            catch (Exception ex)
            {
                // `WriteExceptionLog` comes from the static import of `MiscUtils`; the exception
                // is not rethrown.
                WriteExceptionLog(ex, "", "Show1BtnSuccessDialogNotWait");
            }
        }

        /// <summary>
        /// The caller can await the returned task to get the button result. Unlike
        /// `Show1BtnSuccessDialogNotWait`, exceptions from construction are not caught here.
        /// </summary>
        public static Task<System.Windows.MessageBoxResult> ShowMessageDialog(ThemeDelegator themeDelegator, string message, string OkBtnText, string title)
        {


            return new CustomizedAlertDialog400(themeDelegator, "OneButton", title, message, OkBtnText)
            {
                ResizeMode = System.Windows.ResizeMode.NoResize,
            }.ShowAsync();

        }
        /// <summary>
        /// Builds the same dialog as `ShowMessageDialog` but returns as soon as it is shown, with
        /// no result, and without a try/catch around construction or `Show`.
        /// </summary>
        public static void ShowMessageDialogNotWait(ThemeDelegator themeDelegator, string message, string OkBtnText, string title)
        {
            System.Windows.Window alertdialog = new CustomizedAlertDialog400(themeDelegator, "OneButton", title, message, OkBtnText);
            alertdialog.ResizeMode = System.Windows.ResizeMode.NoResize;
            alertdialog.Show();
        }

        /// <summary>
        /// The window is returned unshown, so the caller must call `Show` or `ShowAsync` on it.
        /// With a null `customImage`, the `else` branch builds the dialog without an icon argument.
        /// </summary>
        public static CustomizedAlertDialog400 Create1BtnDialog(ThemeDelegator themeDelegator, string message, string YesBtnTxt, string title, BitmapImage customImage = null)
        {
            if (customImage != null)
            {
                return new CustomizedAlertDialog400(themeDelegator, "OneButton", title, message, YesBtnTxt, icon: CustomizedAlertDialog400.DialogIconType.Custom, customeIcon: customImage)
                {
                    ResizeMode = System.Windows.ResizeMode.NoResize,                 
                };
            }
            else
            {
                return new CustomizedAlertDialog400(themeDelegator, "OneButton", title, message, YesBtnTxt)
                {
                    ResizeMode = System.Windows.ResizeMode.NoResize,
                };
            }
        }
        
        /// <summary>
        /// Same as `Create1BtnDialog` but with the "TwoButton" layout, so both `YesBtnTxt` and
        /// `NoBtnTxt` are passed as button labels.
        /// </summary>
        public static CustomizedAlertDialog400 Create2BtnDialog(ThemeDelegator themeDelegator, string message, string YesBtnTxt, string NoBtnTxt, string title, BitmapImage customImage = null)
        {
            if (customImage != null)
            {
                return new CustomizedAlertDialog400(themeDelegator, "TwoButton", title, message, YesBtnTxt, NoBtnTxt, icon: CustomizedAlertDialog400.DialogIconType.Custom, customeIcon: customImage)
                {
                    ResizeMode = System.Windows.ResizeMode.NoResize,                    
                };
            }
            else
            {
                return new CustomizedAlertDialog400(themeDelegator, "TwoButton", title, message, YesBtnTxt, NoBtnTxt)
                {
                    ResizeMode = System.Windows.ResizeMode.NoResize,
                };
            }
        }


        /// <summary>
        /// Builds the subtitle variant, which always uses the "TwoButton" layout; `subTitle` is
        /// passed between `title` and `message`.
        /// </summary>
        public static CustomizedAlertDialogWithSubtitle CreateBtnDialog(ThemeDelegator themeDelegator, string message, string YesBtnTxt, string NoBtnTxt, string title, string subTitle, BitmapImage customImage = null)
        {
            if (customImage != null)
            {
                return new CustomizedAlertDialogWithSubtitle(themeDelegator, "TwoButton", title, subTitle, message, YesBtnTxt, NoBtnTxt, icon: CustomizedAlertDialogWithSubtitle.DialogIconType.Custom, customeIcon: customImage)
                {
                    ResizeMode = System.Windows.ResizeMode.NoResize,
                };
            }
            else
            {
                return new CustomizedAlertDialogWithSubtitle(themeDelegator, "TwoButton", title, subTitle, message, YesBtnTxt, NoBtnTxt)
                {
                    ResizeMode = System.Windows.ResizeMode.NoResize,
                };
            }
        }  
    }
}
