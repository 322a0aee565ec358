/*
 * Builds the app's themed alert dialogs: one-button notices shown either through a returned task
 * or a blocking call, and two-button confirmations returned unshown for the caller to display.
 * Every dialog gets the shared theme delegator, a fixed size and the same UI Automation name, and
 * its button captions come from localized strings.
 */
using System;
using CydaVia;
using BaseUI.Dialog;
using System.Threading.Tasks;
using System.Windows;
using CustomerSupport.Resources.Strings;
using CustomerSupport.Utils;

namespace CustomerSupport
{
    public class MsgDialogCreator
    {
        const string className = "MsgDialogCreator";

        /// <summary>
        /// Shared by all dialogs created here; it stays null until code outside this class assigns
        /// it, and a null value is passed to each dialog as it is.
        /// </summary>
        public static BaseUI.ThemeDelegator themeDelegator = null;

        public static Task<MessageBoxResult> ShowMessageDialog(string message, String title = null)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "ShowMessageDialog");
            string posBtnTxt = null;
            posBtnTxt = StringGetter.GetString("PositiveBtn_Content");
            CustomizedAlertDialog400 dlg = new CustomizedAlertDialog400(themeDelegator, CustomizedAlertDialog400.ButtonScenario.OneButton,
               title, message, posBtnTxt, null, CustomizedAlertDialog400.DialogIconType.None, null) { ResizeMode = ResizeMode.NoResize };
            System.Windows.Automation.AutomationProperties.SetName(dlg, Resources.Strings.Strings.PopoutTitle);
            // The task comes straight from ShowAsync and is not awaited here, so callers decide
            // whether to wait for the user's choice.
            return dlg.ShowAsync();
        }

        public static void ShowMessageDialogNotWait(string message, String title = null)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "ShowMessageDialogNotWait");
            string posBtnTxt = null;
            posBtnTxt = StringGetter.GetString("PositiveBtn_Content");
            CustomizedAlertDialog400 dlg = new CustomizedAlertDialog400(themeDelegator, CustomizedAlertDialog400.ButtonScenario.OneButton,
               title, message, posBtnTxt, null, CustomizedAlertDialog400.DialogIconType.None, null) { ResizeMode = ResizeMode.NoResize };
            System.Windows.Automation.AutomationProperties.SetName(dlg, Resources.Strings.Strings.PopoutTitle);
            // Sets the plugin's loading state to Loading before the dialog shows and resets it to
            // None once ShowDialog returns, so the two calls bracket the dialog's display.
            CustomerSupportPlugin.Instance().EventAppLoadingPageShowForChild((int)BriveriaInvokeType.Loading, "");
            dlg.ShowDialog();
            CustomerSupportPlugin.Instance().EventAppLoadingPageShowForChild((int)BriveriaInvokeType.None, "");
        }

        public static CustomizedAlertDialog400 Create2BtnDialog(string message, string YesBtnTxt = null, string NoBtnTxt = null, string title = null)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "Create2BtnDialog");
            // Null, empty or whitespace captions fall back to the default localized positive and
            // cancel strings.
            if (string.IsNullOrWhiteSpace(YesBtnTxt))
            {
                YesBtnTxt = StringGetter.GetString("PositiveBtn_Content");
            }
            if (string.IsNullOrWhiteSpace(NoBtnTxt))
            {
                NoBtnTxt = StringGetter.GetString("PopupUpBtn_Cancel");
            }
            CustomizedAlertDialog400 retDlg = new CustomizedAlertDialog400(themeDelegator, CustomizedAlertDialog400.ButtonScenario.TwoButton, title,
               message, YesBtnTxt, NoBtnTxt, CustomizedAlertDialog400.DialogIconType.None, null) { ResizeMode = ResizeMode.NoResize };
            System.Windows.Automation.AutomationProperties.SetName(retDlg, Resources.Strings.Strings.PopoutTitle);
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "Create2BtnDialog");
            // Returned without being shown, so the caller picks ShowAsync or ShowDialog and reads
            // the result itself.
            return retDlg;
        }

        public static Task<MessageBoxResult> ShowServerNoRespDialog()
        {
            return ShowMessageDialog(StringGetter.GetString("ServerNoResponse"));
        }

        public static void ShowServerNoRespDialogNotWait()
        {
            ShowMessageDialogNotWait(Resources.Strings.Strings.ServerNoResponse);
        }
    }
}
