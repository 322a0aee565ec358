/*
 * Builds CustomizedAlertDialog400 and CustomizedThreeBlockDialogWithComboBox400 windows with
 * ResizeMode.NoResize, and holds numeric error codes. The Show methods display the dialog at once,
 * either modelessly through Show or through ShowAsync, whose task yields a MessageBoxResult. The
 * Create methods return the dialog unshown so the caller chooses how to display it. Every method
 * logs its entry except Show1BtnSuccessDialogNotWait, which instead catches and logs failures.
 * ERRORCODE maps social platform names to function codes and packs module, function and detail
 * codes into one integer.
 */
using System.Threading.Tasks;
using System.Windows;
using CydaVia;
using BaseUI;
using BaseUI.Dialog;

namespace NoLogin.Utils
{
    /// <summary>
    /// 建立 Message Dialog
    /// </summary>
    public static class MessageDialogCreator
    {
        /// <summary>
        /// Source name passed to every MetroEventSource log call in this class.
        /// </summary>
        private const string className = "MessageDialogCreator";

        /// <summary>
        /// 顯示 1-button 的對話視窗, 不會鎖住 Thread
        /// </summary>
        /// <param name="themeDelegator">ThemeDelegator</param>
        /// <param name="message">訊息內容</param>
        /// <param name="title">對話窗的標題</param>
        /// <param name="btnText">按鈕文字</param>
        public static void Show1BtnSuccessDialogNotWait(
            ThemeDelegator themeDelegator, 
            string message, 
            string title, 
            string btnText)
        {
            try
            {
                // The constructor takes the title before the message, the reverse of this method's
                // parameters. Every method here reorders them the same way.
                var alert = new CustomizedAlertDialog400(
                    themeDelegator, 
                    "OneButton", 
                    title, 
                    message, 
                    btnText);
                alert.ResizeMode = ResizeMode.NoResize;
                alert.Show();
            }
            catch (System.Exception ex)
            {
                // Failures in construction or Show are logged and swallowed, so the caller gets no
                // sign that nothing was shown.
                MetroEventSource.Log.FunctionException(className, ex.Message, ex.StackTrace, "Show1BtnSuccessDialogNotWait");
            }
        }
        /// <summary>顯示訊息方塊
        /// </summary>
        /// <param name="themeDelegator">themeDelegator</param>
        /// <param name="message">內容訊息</param>
        /// <param name="OkBtnText">Ok 按鈕文字</param>
        /// <param name="title">標題</param>
        /// <returns>MessageBoxResult</returns>
        public static Task<MessageBoxResult> ShowMessageDialog(ThemeDelegator themeDelegator, string message, string OkBtnText, string title)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "ShowMessageDialog");
            // Builds the same one-button window that Create1BtnAlertDialog returns.
            var dialog = new CustomizedAlertDialog400(themeDelegator, "OneButton", title, message, OkBtnText);
            dialog.ResizeMode = ResizeMode.NoResize;
            // The task is returned without being awaited, and the caller awaits it for the button
            // result.
            return dialog.ShowAsync();
        }
        /// <summary>顯示訊息方塊
        /// </summary>
        /// <param name="themeDelegator">themeDelegator</param>
        /// <param name="message">內容訊息</param>
        /// <param name="OkBtnText">Ok 按鈕文字</param>
        /// <param name="title">標題</param>
        public static void ShowMessageDialogNotWait(ThemeDelegator themeDelegator, string message, string OkBtnText, string title)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "ShowMessageDialogNotWait");
            Window dialog = new CustomizedAlertDialog400(themeDelegator, "OneButton", title, message, OkBtnText);
            dialog.ResizeMode = ResizeMode.NoResize;
            // Unlike Show1BtnSuccessDialogNotWait, exceptions here reach the caller. No result is
            // available because Show returns without waiting.
            dialog.Show();
        }
        /// <summary>Create 1-button alert dialog
        /// </summary>
        /// <param name="themeDelegator">themeDelegator</param>
        /// <param name="message">訊息內容字串</param>
        /// <param name="YesBtnTxt">按鈕文字</param>
        /// <param name="title">標題文字</param>
        /// <returns>CustomizedAlertDialog400 視窗</returns>
        public static CustomizedAlertDialog400 Create1BtnAlertDialog(ThemeDelegator themeDelegator, string message, string YesBtnTxt, string title)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "Create1BtnAlertDialog");
            var dialog = new CustomizedAlertDialog400(themeDelegator, "OneButton", title, message, YesBtnTxt);
            dialog.ResizeMode = ResizeMode.NoResize;
            return dialog;
        }
        /// <summary>Create 1-button alert dialog
        /// </summary>
        /// <param name="themeDelegator">themeDelegator</param>
        /// <param name="message">訊息內容字串</param>
        /// <param name="YesBtnTxt">按鈕文字</param>
        /// <param name="title">標題文字</param>
        /// <returns>CustomizedAlertDialog400 視窗</returns>
        public static CustomizedAlertDialog400 Create1BtnDialog(ThemeDelegator themeDelegator, string message, string YesBtnTxt, string title, System.Windows.Media.Imaging.BitmapImage customImage)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "Create1BtnDialog");
            // With an image, the icon type is set to CustomizedImageIcon through named arguments.
            // With null, the dialog is built exactly as in Create1BtnAlertDialog.
            if (customImage != null)
            {
                var dialog = new CustomizedAlertDialog400(
                    themeDelegator, 
                    "OneButton", 
                    title, 
                    message, 
                    YesBtnTxt, 
                    dialogIconType: CustomizedAlertDialog400.DialogIconType.CustomizedImageIcon,
                    customizedImageIcon: customImage);
                dialog.ResizeMode = ResizeMode.NoResize;
                return dialog;
            }
            else
            {
                var dialog = new CustomizedAlertDialog400(themeDelegator, "OneButton", title, message, YesBtnTxt);
                dialog.ResizeMode = ResizeMode.NoResize;
                return dialog;
            }
        }
        /// <summary>Create 2-button alert dialog
        /// </summary>
        /// <param name="themeDelegator">themeDelegator</param>
        /// <param name="message">訊息內容字串</param>
        /// <param name="YesBtnTxt">按鈕文字</param>
        /// <param name="title">標題文字</param>
        /// <returns>CustomizedAlertDialog400 視窗</returns>
        public static CustomizedAlertDialog400 Create2BtnDialog(ThemeDelegator themeDelegator, string message, string YesBtnTxt, string NoBtnTxt, string title, System.Windows.Media.Imaging.BitmapImage customImage)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "Create2BtnDialog");
            if (customImage != null)
            {
                // Here the icon type and image are passed by position after NoBtnTxt, so they
                // depend on the constructor's parameter order.
                var dialog = new CustomizedAlertDialog400(
                    themeDelegator, 
                    "TwoButton", 
                    title, 
                    message, 
                    YesBtnTxt, 
                    NoBtnTxt, 
                    CustomizedAlertDialog400.DialogIconType.CustomizedImageIcon,
                    customImage);
                dialog.ResizeMode = ResizeMode.NoResize;
                return dialog;
            }
            else
            {
                var dialog = new CustomizedAlertDialog400(
                    themeDelegator, 
                    "TwoButton", 
                    title, 
                    message, 
                    YesBtnTxt, 
                    NoBtnTxt);
                dialog.ResizeMode = ResizeMode.NoResize;
                return dialog;
            }
        }
        /// <summary>Create 2-button with combobox alert dialog
        /// </summary>
        /// <param name="themeDelegator">themeDelegator</param>
        /// <param name="YesBtnTxt">按鈕文字</param>
        /// <param name="title">標題文字</param>
        /// <returns>CustomizedThreeBlockDialogWithComboBox400 視窗</returns>
        public static CustomizedThreeBlockDialogWithComboBox400 Create2BtnWithComboBoxDialog(ThemeDelegator themeDelegator, string message1, string message2, string message3, string YesBtnTxt, string NoBtnTxt, string title, System.Windows.Media.Imaging.BitmapImage customImage)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "Create2BtnWithComboBoxDialog");
            if (customImage != null)
            {
                // The icon type enum comes from CustomizedAlertDialog400 even for this dialog
                // class. The three message strings follow the title in order.
                var dialog = new CustomizedThreeBlockDialogWithComboBox400(
                    themeDelegator, 
                    "TwoButton", 
                    title, 
                    message1,
                    message2,
                    message3,
                    YesBtnTxt, 
                    NoBtnTxt, 
                    CustomizedAlertDialog400.DialogIconType.CustomizedImageIcon,
                    customImage);
                dialog.ResizeMode = ResizeMode.NoResize;
                return dialog;
            }
            else
            {
                // Without an image the icon arguments are left out, so the constructor's defaults
                // apply.
                var dialog = new CustomizedThreeBlockDialogWithComboBox400(
                    themeDelegator, 
                    "TwoButton", 
                    title, 
                    message1,
                    message2,
                    message3,
                    YesBtnTxt, 
                    NoBtnTxt);
                dialog.ResizeMode = ResizeMode.NoResize;
                return dialog;
            }
        }
    }

    /// <summary>
    /// Codes come in three tiers, MODULE_CODE, FUNC_* function codes and FAIL_* detail codes, which
    /// ErrorCode combines.
    /// </summary>
    public static class ERRORCODE
    {
        /// <summary>
        /// Function codes cover 1 to 21 with no gaps. Detail values repeat: FAIL_NOINTERNET_ERROR
        /// and FAIL_SERVERNORESPONSE_ERROR are both 1, and several FAIL_* values are 4, so a detail
        /// value alone does not identify its name.
        /// </summary>
        public static int
            MODULE_CODE = 2,
            FUNC_INTERNET = 1,
            FAIL_NOINTERNET_ERROR = 1,
            FAIL_SERVERNORESPONSE_ERROR = 1,
            FAIL_EXCEPTION_ERROR = 2,
            FAIL_SERVERRESPONSE_ERROR = 3,
            FUNC_NOMALLOGIN = 2,
            FUNC_PHONEVERIFYLOGIN = 3,
            FAIL_LG_PASSWORD_ERROR = 4,
            FAIL_LG_ACCOUNTBLOCKED_ERROR = 5,
            FAIL_LG_ACCOUNTNOTEXIST_ERROR = 6,
            FUNC_VERIFYMOBILECODE = 4,
            FAIL_MC_NOQUAT_ERROR = 4,
            FAIL_MC_MOBILEFORMAT_ERROR = 5,
            FAIL_MC_SENDFAIL_ERROR = 6,
            FUNC_FACEBOOKLOGIN = 5,
            FUNC_FACEBOOKREGISTER = 6,
            FUNC_GOOGLELOGIN = 7,
            FUNC_GOOGLEREGISTER = 8,
            FUNC_LINELOGIN = 9,
            FUNC_LINEREGISTER = 10,
            FUNC_QQLOGIN = 11,
            FUNC_QQREGISTER = 12,
            FUNC_WEIBOLOGIN = 13,
            FUNC_WEIBOREGISTER = 14,
            FUNC_WEIXINLOGIN = 15,
            FUNC_WEIXINREGISTER = 16,
            FUNC_APPLEIDLOGIN = 20,
            FUNC_APPLEIDREGISTER = 21,
            FUNC_SIGNUP = 17,
            FUNC_SSOLOGIN = 18,
            FUNC_PHONEREGISTER = 19,
            FAIL_SSO_TICKETINVALIDED_ERROR = 4,
            FAIL_3PTY_USERCANCEL_ERROR = 4,
            FAIL_3PTY_NOTBINDINGEMAIL_ERROR = 5,
            FAIL_SG_AGELIMIT_ERROR = 4,
            FAIL_SG_ACCOUNTALREADEXIST_ERROR = 5,
            FAIL_SG_EMAILFORMAT_ERROR = 6,
            FAIL_SG_ACCOUNTEMPT_ERROR = 7,
            FAIL_SG_PWDFORMAT_ERROR = 8,
            FAIL_SG_USERCANCEL_ERROR = 9,
            FAIL_SG_NOTBINDINGEMAIL_ERROR = 10;
        /// <summary>
        /// Maps a platform name to its login or register function code. Matching is case-sensitive,
        /// and any other name, null included, returns -1.
        /// </summary>
        public static int Platform2FuncCode(bool login, string platform)
        {
            int result = -1;
            // The braceless if and else each govern one whole switch, so true selects the login
            // table and false the register table.
            if (login)
                switch (platform)
                {
                    // For example, Platform2FuncCode(true, "FB") gives 5 and
                    // Platform2FuncCode(false, "FB") gives 6.
                    case "FB":
                        {
                            result = FUNC_FACEBOOKLOGIN;
                            break;
                        }
                    case "GM":
                        {
                            result = FUNC_GOOGLELOGIN;
                            break;
                        }
                    case "LINE":
                        {
                            result = FUNC_LINELOGIN;
                            break;
                        }
                    case "QQ":
                        {
                            result = FUNC_QQLOGIN;
                            break;
                        }
                    case "WEIBO":
                        {
                            result = FUNC_WEIBOLOGIN;
                            break;
                        }
                    // Both spellings share one block and yield FUNC_WEIXINLOGIN, 15.
                    case "WEIXIN":
                    case "WECHAT":
                        {
                            result = FUNC_WEIXINLOGIN;
                            break;
                        }
                }
            else
                switch (platform)
                {
                    case "FB":
                        {
                            result = FUNC_FACEBOOKREGISTER;
                            break;
                        }
                    case "GM":
                        {
                            result = FUNC_GOOGLEREGISTER;
                            break;
                        }
                    case "LINE":
                        {
                            result = FUNC_LINEREGISTER;
                            break;
                        }
                    case "QQ":
                        {
                            result = FUNC_QQREGISTER;
                            break;
                        }
                    case "WEIBO":
                        {
                            result = FUNC_WEIBOREGISTER;
                            break;
                        }
                    // Both spellings yield FUNC_WEIXINREGISTER, 16.
                    case "WEIXIN":
                    case "WECHAT":
                        {
                            result = FUNC_WEIXINREGISTER;
                            break;
                        }
                }

            return result;
        }
        /// <summary>
        /// Packs detail into bits 0-7, func into bits 8-19 and module from bit 20 up. ErrorCode(2,
        /// 2, 4) = 2097152 + 512 + 4 = 2097668, which is 0x200204. Because the parts are added, a
        /// detail above 255 or a func above 4095 carries into the next field.
        /// </summary>
        public static int ErrorCode(int module, int func, int detail)
        {
            return ((module << 20) + (func << 8) + detail);
        }
    }
}
