/*
 * Shows a modal single sign-on login window that hosts LoginUserControl and reports the result to
 * the calling plugin. On Loaded it copies the root's current language, region, theme and device
 * settings into its own model. It then subscribes to the root's theme, language, region and
 * model-data events and applies each current value once. A successful login sends a LoginSuccess
 * command with the control's parameter, and a cancel or a plain window close sends LoginCancel,
 * both through EventRequestParentPluginDataForChild to m_CallerCommPath. The DoNothing flag
 * ensures only one of these messages goes out per close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using BaseUI;
using Newtonsoft.Json.Linq;
using NoLogin.Utils;

namespace NoLogin.Dialogs
{
    /// <summary> 
    /// Interaction logic for SsoLoginDialogV3.xaml 
    /// </summary> 

    public partial class SsoLoginDialogV3 : Window
    {

        #region Private Fields
        private const string ClassName = "SsoLoginDialogV3";
        private readonly NoLoginV3 m_Root;
        private NoLoginModel m_Model;
        private ThemeDelegator m_ThemeDelegator;
        /// <summary>
        /// Stays true until the control reports success or cancel; while true, Closing treats the
        /// close as a user cancel and sends LoginCancel itself.
        /// </summary>
        private bool DoNothing = true;
        #endregion
        public SsoLoginDialogV3(NoLoginV3 root, NoLoginModel model, NoLoginModel.CustomTitles newTitles, bool showSn, bool showCancelButton = true, bool showWebApiSwitchButton = true)
        {
            InitializeComponent();

            NoLoginModel.RefreshDefaultLanguage(this);
            m_Root = root;
            m_Model = model;
            this.DataContext = model;
            m_ThemeDelegator = new ThemeDelegator(this);
            // A custom Login title hides the web API region switch button, whatever the caller
            // asked for.
            if(!string.IsNullOrEmpty(newTitles.Login))
            {
                showWebApiSwitchButton = false;
            }
            // RegisterParentItemsHandler is handed to the control so it can resize this window and
            // toggle the left image as its pages change.
            LoginUserControl.Initialize(m_Root, m_Model, m_ThemeDelegator,false, m_Model.m_SkipSsoList, RegisterParentItemsHandler, showWebApiSwitchButton);
            LoginUserControl.SetTitle(newTitles);
            LoginUserControl.AdjustCancelRegionLayout(showCancelButton);
            // Reset runs before any handlers are attached, so it sets the control's visibility,
            // region and language from the model and the current language without raising events
            // here.
            Reset();

            this.Loaded += LoginDialogV3_Loaded;
            this.Unloaded += LoginDialogV3_Unloaded;
            // The main window becomes the owner so that CenterOwner positions the dialog over it.
            Owner = System.Windows.Application.Current.MainWindow;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            this.SizeChanged += LoginDialogV3_SizeChanged;
            this.IsVisibleChanged += SsoLoginDialogV3_IsVisibleChanged;
            Closing += LoginDialogV3_Closing;
        }

        /// <summary>
        /// Tells the root about the loading page, passing 2 when the dialog becomes visible and 0
        /// when it is hidden, both with the model's page mode.
        /// </summary>
        private void SsoLoginDialogV3_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                m_Root.EventAppLoadingPageShowForChild(2, string.Empty, m_Model.m_pageMode, true);
            }
            else
            {
                m_Root.EventAppLoadingPageShowForChild(0, string.Empty, m_Model.m_pageMode, true);
            }
        }

        private void LoginDialogV3_Closing(object sender, CancelEventArgs e)
        {
            if (DoNothing)
            {
                // The cancel message is sent on a thread-pool task, so the close goes ahead
                // without waiting for the parent; any failure is only logged.
                _ = Task.Run(() =>
                {
                    try
                    {
                        var jsonPluginLoginCancel = new JObject()
                        {
                            {"Command", "LoginCancel" },
                            {"Version","1.0.0.0" },
                            {"Parameters",new JArray() }
                        };
                        m_Root.EventRequestParentPluginDataForChild(m_Model.m_CallerCommPath, jsonPluginLoginCancel, null);
                    }
                    catch (Exception ex)
                    {
                        MiscUtils.WriteUnhandleExceptionLog(ex, "", nameof(LoginDialogV3_Closing), 100);
                    }
                });
            }

        }

        private void LoginDialogV3_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The first layout pass has a zero previous size and is skipped. Later changes shift
            // the window by half the size difference to keep its centre fixed; for example, width
            // 600 to 440 adds 80 to Left.
            if (e.PreviousSize.Width != 0 && e.PreviousSize.Height != 0)
            {
                this.Left += (e.PreviousSize.Width - e.NewSize.Width) / 2;
                this.Top += (e.PreviousSize.Height - e.NewSize.Height) / 2;
            }
        }

        public void UnRegisterEvent()
        {
            LoginUserControl.LoginSuccessedHandler -= LoginSuccessedHandler;
            LoginUserControl.LoginCanceledHandler -= LoginCanceledHandler;
        }
        /// <summary>
        /// Removing before adding keeps each handler subscribed exactly once however often this is
        /// called; removing a handler that is not attached does nothing.
        /// </summary>
        public void RegisterEvent()
        {
            LoginUserControl.LoginSuccessedHandler -= LoginSuccessedHandler;
            LoginUserControl.LoginCanceledHandler -= LoginCanceledHandler;
            LoginUserControl.LoginSuccessedHandler += LoginSuccessedHandler;
            LoginUserControl.LoginCanceledHandler += LoginCanceledHandler;
        }

        /// <summary>
        /// Detaches every root and control subscription made in Loaded, so the root does not keep
        /// calling into a closed dialog.
        /// </summary>
        private void LoginDialogV3_Unloaded(object sender, RoutedEventArgs e)
        {
            m_Root.EventWebApiRegionChanged -= M_Root_EventWebApiRegionChanged;
            m_Root.EventLanguageChanged -= M_Root_EventLanguageChanged;
            LoginUserControl.LoginSuccessedHandler -= LoginSuccessedHandler;
            LoginUserControl.LoginCanceledHandler -= LoginCanceledHandler;
            m_Root.EventThemeChanged -= UIThemeChanged;
            m_Root.EventModelDataChanged -= ModelDataChanged;
            this.SizeChanged -= LoginDialogV3_SizeChanged;
        }

        private void LoginDialogV3_Loaded(object sender, RoutedEventArgs e)
        {

            // The root's values are copied first because the theme, language and region calls
            // below read them from this dialog's model.
            m_Model.m_CurlanguageCode = m_Root.m_Model.m_CurlanguageCode;
            m_Model.WebApiRegion = m_Root.m_Model.WebApiRegion;
            m_Model.ToggleRegionText = m_Root.m_Model.ToggleRegionText;
            m_Model.SMode = m_Root.m_Model.SMode;
            m_Model.DeviceStatus = m_Root.m_Model.DeviceStatus;
            m_Model.AdobeQualification = m_Root.m_Model.AdobeQualification;
            m_Model.OobeWin10 = m_Root.m_Model.OobeWin10;
            m_Model.OobePhone = m_Root.m_Model.OobePhone;
            m_Model.OobeRegion = m_Root.m_Model.OobeRegion;
            m_Model.OobeCheckBox1 = m_Root.m_Model.OobeCheckBox1;
            m_Model.m_style = m_Root.m_Model.m_style;
            m_Model.m_theme = m_Root.m_Model.m_theme;
            LoginUserControl.LoginSuccessedHandler += LoginSuccessedHandler;
            LoginUserControl.LoginCanceledHandler += LoginCanceledHandler;
            this.SizeChanged -= LoginDialogV3_SizeChanged;
            this.SizeChanged += LoginDialogV3_SizeChanged;
            m_Root.EventThemeChanged -= UIThemeChanged;
            m_Root.EventThemeChanged += UIThemeChanged;
            // Applies the current theme now, because the event only fires on later changes.
            UIThemeChanged(m_Model.m_style, m_Model.m_theme);


            m_Root.EventLanguageChanged -= M_Root_EventLanguageChanged;
            m_Root.EventLanguageChanged += M_Root_EventLanguageChanged;
            // The empty string stands for an unknown previous language; the handler only uses the
            // new code.
            M_Root_EventLanguageChanged(string.Empty, m_Model.m_CurlanguageCode);


            m_Root.EventWebApiRegionChanged -= M_Root_EventWebApiRegionChanged;
            m_Root.EventWebApiRegionChanged += M_Root_EventWebApiRegionChanged;
            // Refreshes the model's region data and then pushes the region into the control, as
            // the region event would.
            m_Model.RefreshForWebApiRegion(m_Model.WebApiRegion);
            M_Root_EventWebApiRegionChanged(string.Empty, m_Model.WebApiRegion);


            m_Root.EventModelDataChanged -= ModelDataChanged;
            m_Root.EventModelDataChanged += ModelDataChanged;
            // The default minimum width for the login column; RegisterParentItemsHandler lowers it
            // to 200 for the compact success layout.
            LoginRegionColumn.MinWidth = 430;
        }

        /// <summary>
        /// Only "WW" and "CN" update the model's region and toggle text. Any other value leaves the
        /// model unchanged, but the control is still reset, with the CN flag false.
        /// </summary>
        private async Task ChangeWebApiRegion(string fromWebApiRegion, string toWebApiRegion, bool bforce = false)
        {
            if (toWebApiRegion == "WW")
            {
                m_Model.WebApiRegion = toWebApiRegion;
                m_Model.ToggleRegionText = m_Model.GetDynamicOpsiteString("ToggleRegionToWwTitle");
            }
            else if (toWebApiRegion == "CN")
            {
                m_Model.WebApiRegion = toWebApiRegion;
                m_Model.ToggleRegionText = m_Model.GetDynamicOpsiteString("ToggleRegionToWwTitle");
            }
            await LoginUserControl.ResetWebApiRegion(toWebApiRegion == "CN", bforce);
        }
        /// <summary>
        /// Async void because it is an event handler; exceptions from ChangeWebApiRegion are not
        /// caught here.
        /// </summary>
        private async void M_Root_EventWebApiRegionChanged(string fromWebApiRegion, string toWebApiRegion)
        {
            await ChangeWebApiRegion(fromWebApiRegion, toWebApiRegion, false);
        }

        private async void M_Root_EventLanguageChanged(string fromLanguageCode, string toLanguageCode)
        {
            // The root resolves the incoming code to the language actually used, and that resolved
            // code drives the model, the theme delegator and the text direction.
            string reallanguageCode = m_Root.GetFirstLanguageCode(toLanguageCode);
            m_Model.ChangeLanguage(reallanguageCode);

            m_ThemeDelegator.LanguageChangeCallback(reallanguageCode);
            // The flow direction is set through the application dispatcher with a blocking Invoke.
            // Arabic and Hebrew codes in the list switch the layout to right-to-left, and any
            // other code switches it to left-to-right.
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    List<string> lstRTL = new List<string> { "ar-EG", "ar-AE", "ar-SA", "he-IL" };
                    if (lstRTL.Contains(reallanguageCode))
                    {
                        m_Model.CurrentFlowDirection = FlowDirection.RightToLeft;
                    }
                    else
                    {
                        m_Model.CurrentFlowDirection = FlowDirection.LeftToRight;
                    }
                }
                catch (Exception ex)
                {
                    MiscUtils.WriteUnhandleExceptionLog(ex, "Dispatcher", nameof(M_Root_EventLanguageChanged), 245);
                }
            })
            );
            // The control receives the code as it arrived, not the resolved one.
            LoginUserControl.ResetLanguage(toLanguageCode);
            // Re-applies the current region with force set, so ToggleRegionText is read again
            // after the model's language has changed.
            await ChangeWebApiRegion("", m_Model.WebApiRegion, true);
        }
        /// <summary>
        /// Empty on purpose so it can be passed as DoUIThemeChange's required callback; no extra
        /// theme work is needed here.
        /// </summary>
        public void UIThemeChangeDoOtherThingCallBack(int style, int theme)
        {
        }
        private void UIThemeChanged(int style, int theme)
        {
            m_ThemeDelegator.UIThemeChangeCallback(style, theme);
            ThemeDelegator.DoUIThemeChange(style, theme, this, UIThemeChangeDoOtherThingCallBack);
        }

        /// <summary>
        /// Reacts only to the "BriveriaAdobeStatus" command and reads the first element of
        /// Parameters as an object. Any exception, including one from a missing parameter object or
        /// a non-object element, is logged and swallowed.
        /// </summary>
        private void ModelDataChanged(int senderID, JObject jsonArg, Object obj, bool bSetPluginData)
        {
            try
            {
                JObject jsonPluginItem = jsonArg;
                string command = jsonPluginItem.Value<string>("Command");
                JArray jsonParameters = jsonPluginItem.ContainsKey("Parameters") ? jsonPluginItem.Value<JArray>("Parameters")
                        : null;
                JObject jsonParameter = jsonParameters == null ? null
                                : jsonParameters.Count > 0 ? (JObject)jsonParameters[0]
                                : null;


                if (command == "BriveriaAdobeStatus")
                {
                    int status = jsonParameter.Value<int>("status");
                    string data = jsonParameter.Value<string>("data");
                    // Status 0 stores the returned data, statuses 1, 17 and 39 clear it, and any
                    // other status leaves the value unchanged.
                    switch (status)
                    {
                        case 0:
                            {
                                m_Model.AdobeQualification = data;
                            }
                            break;
                        case 1:
                        case 17:
                        case 39:
                            {
                                m_Model.AdobeQualification = string.Empty;
                            }
                            break;
                        default:
                            break;
                    }

                }
            }
            catch (Exception e)
            {
                MiscUtils.WriteExceptionLog(e, "", nameof(ModelDataChanged), 327);
            }
        }

        /// <summary>
        /// Restores the control's visible state, region and language. ResetWebApiRegion is not
        /// awaited, so this returns before the region reset finishes.
        /// </summary>
        public void Reset()
        {
            LoginUserControl.ResetVisibility(true);
            LoginUserControl.ResetWebApiRegion(m_Model.WebApiRegion == "CN", false);
            LoginUserControl.ResetLanguage(CydaVia.Params.CountryParams.RegionCode.CurrentLanguage);
        }

        private void LoginSuccessedHandler(string parameter)
        {
            // Cleared before Close so that Closing does not also send LoginCancel. The success
            // message is sent on the calling thread before the window closes.
            DoNothing = false;
            var jsonPluginLoginSuccess = new JObject()
                        {
                            {"Command", "LoginSuccess" },
                            {"Version","1.0.0.0" },
                            {"Parameters",new JArray() {
                                new JObject(new JProperty("Param", parameter))
                            } }
                        };
            m_Root.EventRequestParentPluginDataForChild(m_Model.m_CallerCommPath, jsonPluginLoginSuccess, null);
            Close();
        }

        private void LoginCanceledHandler()
        {
            // Cleared before Close so Closing stays silent; this handler then sends the single
            // LoginCancel itself on a background task.
            DoNothing = false;
            Close();
            _ = Task.Run(() =>
            {
                try
                {
                    var jsonPluginLoginCancel = new JObject()
                            {
                                {"Command", "LoginCancel" },
                                {"Version","1.0.0.0" },
                                {"Parameters",new JArray() }
                            };
                    m_Root.EventRequestParentPluginDataForChild(m_Model.m_CallerCommPath, jsonPluginLoginCancel, null);
                }
                catch (Exception ex)
                {
                    MiscUtils.WriteUnhandleExceptionLog(ex, "", nameof(LoginCanceledHandler), 378);
                }
            });
        }


        private void RegisterParentItemsHandler(bool backbtn_enabled, bool leftImg_enabled, bool badjust4SuccessDailog)
        {
            // The back button is always hidden here; backbtn_enabled is not consulted.
            RegisterBackButton.Visibility = Visibility.Hidden;
            if (leftImg_enabled)
            {
                LeftImage.Visibility = Visibility.Visible;
                // With the left image shown, its column takes a star weight of 380 beside the
                // login column.
                LeftImageColumn.Width = new GridLength(380, GridUnitType.Star);
            }
            else
            {
                LeftImage.Visibility = Visibility.Hidden;
                LeftImageColumn.Width = new GridLength(0);
            }

            // The compact success layout fixes the window at 440 by 348 and narrows the padding
            // and the column minimum. Resizing raises SizeChanged, which keeps the window centred.
            if (badjust4SuccessDailog)
            {
                LoginDailogContainer.Padding = new Thickness(48, 0, 48, 0);
                LoginRegionColumn.MinWidth = 200;
                Width = 440;
                Height = 348;
            }
            else
            {
                if (!leftImg_enabled)
                {
                    // Without the image and outside the success layout, only the width shrinks to
                    // 440, and the height is left as it is.
                    Width = 440;
                }
            }
        }

        /// <summary>
        /// Forwards the window-level back button click to the control's own back logic.
        /// </summary>
        private void RegisterBackButton_Click(object sender, RoutedEventArgs e)
        {
            LoginUserControl.BackButton_Action(sender, e);
        }
    }
}
