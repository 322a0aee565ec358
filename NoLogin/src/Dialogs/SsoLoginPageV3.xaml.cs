/*
 * Hosts a single sign-on login page that wraps a shared login user control and forwards its
 * outcome to the caller as JSON command messages through the root window. The constructor wires
 * the control, and the Loaded handler copies the root model's state into this page's model. It
 * then subscribes to the root's theme, language, web API region and model-data events and applies
 * each once immediately. Size changes pick one of three layouts, and hiding the page resets the
 * control. Unloaded detaches the root events, size handler and login handlers that Loaded
 * attached.
 */
using NoLogin.Utils;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using CountryParams = CydaVia.Params.CountryParams;
using System.Threading.Tasks;

namespace NoLogin.Dialogs
{
    /// <summary>
    /// Interaction logic for SsoLoginPageV3.xaml
    /// </summary>
    public partial class SsoLoginPageV3 : Page
    {
        private const string ClassName = nameof(SsoLoginPageV3);
        /// <summary>
        /// Root window that supplies the shared model state copied on load, raises the theme,
        /// language, region and model-data events, and carries outgoing login messages to the
        /// caller.
        /// </summary>
        private NoLoginV3 m_Root;
        /// <summary>
        /// Page-level model; it is also the DataContext, so the values copied into it on load drive
        /// the bindings.
        /// </summary>
        private NoLoginModel m_Model;
        /// <summary>
        /// Created in the constructor and used for both theme and language callbacks, so it must
        /// exist before Loaded fires.
        /// </summary>
        private BaseUI.ThemeDelegator m_ThemeDelegator;

        public SsoLoginPageV3(NoLoginV3 root, NoLoginModel model, NoLoginModel.CustomTitles newTitles, bool showSn)
        {
            InitializeComponent();

            // Runs right after InitializeComponent so the page's resources are set before the
            // control below is initialized.
            NoLoginModel.RefreshDefaultLanguage(this);

            this.m_Root = root;
            this.m_Model = model;

            m_ThemeDelegator = new BaseUI.ThemeDelegator(this);
            this.DataContext = m_Model;
            // Loaded and Unloaded do the subscribing and unsubscribing of root events, so the page
            // only reacts to root changes while it is in the visual tree.
            this.Loaded += new RoutedEventHandler(SsoLoginPageV3_Loaded);
            this.Unloaded += new RoutedEventHandler(SsoLoginPageV3_Unloaded);
            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(SsoLoginPageV3_IsVisibleChanged);

            LoginUserControl.Initialize(root, m_Model, m_ThemeDelegator, true, m_Model.m_SkipSsoList, null, true);
            LoginUserControl.SetTitle(newTitles);
            LoginUserControl.AdjustCancelRegionLayout(false);
            // The control only receives a CN-or-not flag, so any region other than "CN" is treated
            // the same way here.
            LoginUserControl.ResetWebApiRegion(m_Model.WebApiRegion == "CN");
            // Uses the current region code's language rather than the model's language code; the
            // Loaded handler later applies the model's language.
            LoginUserControl.ResetLanguage(CountryParams.RegionCode.CurrentLanguage);

            // In tutorial mode the advise container gets a 60-pixel top margin instead of none;
            // the 6-pixel bottom margin is the same either way.
            if (m_Model.m_IsTutorial)
            {
                this.LeftAdviseContainer.Margin = new Thickness(0, 60, 0, 6);
            }
            else
            {
                this.LeftAdviseContainer.Margin = new Thickness(0, 0, 0, 6);
            }
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            // Both this override and the SizeChanged handler route to ResetLayout, so a resize can
            // lay the page out twice; the result is the same because the layout depends only on
            // width.
            this.ResetLayout(Application.Current.MainWindow.ActualWidth, sizeInfo.NewSize.Width);
        }

        private void SsoLoginPageV3_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only the transition to hidden is handled, so each time the page is hidden the
            // control is reset before it is shown again.
            if ((bool)e.NewValue == false)
            {
                Reset();
            }
        }

        /// <summary>
        /// Picks one of three layouts from the page width. ActualWidth takes precedence over newWidth
        /// unless it is NaN, and windowWidth is not read. At exactly 816 or 960 the middle layout applies.
        /// At 1200 the full layout applies.
        /// </summary>
        private void ResetLayout(double windowWidth, double newWidth)
        {
            // For example, with ActualWidth 900 the middle layout applies even if newWidth is
            // 1000, because ActualWidth replaces newWidth whenever it is a number.
            double width = newWidth;

            if (!Double.IsNaN(this.ActualWidth))
            {
                width = ActualWidth;
            }

            int minWidthForImageAndAdviseRegion = 960;
            int maxWidthForAdviseRegion = 816;

            // Below 816 all advise and image regions collapse and the image column shrinks to a
            // fixed 48 pixels, leaving room for the login control alone.
            if (width < maxWidthForAdviseRegion)
            {
                this.LeftAdviseContainer.Visibility = System.Windows.Visibility.Collapsed;
                this.advisingBoardSummary.Visibility = System.Windows.Visibility.Collapsed;
                this.advisingRegion01.Visibility = System.Windows.Visibility.Collapsed;
                this.advisingRegion02.Visibility = System.Windows.Visibility.Collapsed;
                this.advisingRegion03.Visibility = System.Windows.Visibility.Collapsed;
                this.LeftImageContainer.Visibility = System.Windows.Visibility.Collapsed;

                this.LeftImageColumn.Width = new System.Windows.GridLength(48);
                this.WelcomeTitleRow.Height = new System.Windows.GridLength(0);

                this.LoginUserControl.ResetBottomRegion(false);
                return;
            }
            else if (width >= maxWidthForAdviseRegion && width <= minWidthForImageAndAdviseRegion)
            {
                // Middle layout: the advise container and image are shown, but the summary and the
                // three advise regions stay collapsed.
                this.LeftAdviseContainer.Visibility = System.Windows.Visibility.Visible;
                this.advisingBoardSummary.Visibility = System.Windows.Visibility.Collapsed;
                this.advisingRegion01.Visibility = System.Windows.Visibility.Collapsed;
                this.advisingRegion02.Visibility = System.Windows.Visibility.Collapsed;
                this.advisingRegion03.Visibility = System.Windows.Visibility.Collapsed;
                this.LeftImageContainer.Visibility = System.Windows.Visibility.Visible;

                this.LeftAdviseSpace.Width = new GridLength(48, GridUnitType.Pixel);
                this.LeftImageColumn.Width = new System.Windows.GridLength(680, System.Windows.GridUnitType.Star);
                this.WelcomeTitleRow.Height = new System.Windows.GridLength(0);

                this.LoginUserControl.ResetBottomRegion(false);

                return;
            }
            else
            {
                // Full layout, above 960: the left spacer widens from 48 to 108 pixels and every
                // advise region becomes visible.
                this.LeftAdviseSpace.Width = new GridLength(108, GridUnitType.Pixel);

                this.LeftAdviseContainer.Visibility = System.Windows.Visibility.Visible;
                this.advisingBoardSummary.Visibility = System.Windows.Visibility.Visible;
                this.advisingRegion01.Visibility = System.Windows.Visibility.Visible;
                this.advisingRegion02.Visibility = System.Windows.Visibility.Visible;
                this.advisingRegion03.Visibility = System.Windows.Visibility.Visible;
                this.LeftImageContainer.Visibility = System.Windows.Visibility.Visible;

                this.LeftImageColumn.Width = new System.Windows.GridLength(680, System.Windows.GridUnitType.Star);
                this.WelcomeTitleRow.Height = new System.Windows.GridLength(0);

                this.LoginUserControl.ResetBottomRegion(false);
                return;
            }
        }

        public void Reset()
        {
            // Resets only the control's visibility, region flag and language; the model's copied
            // values are left as they are until the next Loaded.
            this.LoginUserControl.ResetVisibility(true);
            this.LoginUserControl.ResetWebApiRegion(m_Model.WebApiRegion == "CN");
            this.LoginUserControl.ResetLanguage(CountryParams.RegionCode.CurrentLanguage);
        }

        private void LoginCanceledHandler()
        {
            // The cancel message carries an empty Parameters array so its shape matches the
            // success message.
            JObject cancelMessage = new JObject
            {
                { "Command", "LoginCancel" },
                { "Version", "1.0.0.0" },
                { "Parameters", new JArray { } }
            };

            // The message is addressed with the caller's communication path stored in the model,
            // so the root can route it back to whoever opened this page.
            m_Root.EventRequestParentPluginDataForChild(m_Model.m_CallerCommPath, cancelMessage);
        }

        private void LoginSuccessedHandler(string parameter)
        {
            JObject successMessage = new JObject
            {
                { "Command", "LoginSuccess" },
                { "Version", "1.0.0.0" }
            };

            JObject subParams = new JObject(new JProperty("Param", parameter));
            JArray parameters = new JArray();
            parameters.Add(subParams);

            successMessage.Add("Parameters", parameters);

            m_Root.EventRequestParentPluginDataForChild(m_Model.m_CallerCommPath, successMessage);
        }

        private void SsoLoginPageV3_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.ResetLayout(Application.Current.MainWindow.ActualWidth, e.NewSize.Width);
        }

        /// <summary>
        /// Passed to DoUIThemeChange as its extra callback; it does nothing.
        /// </summary>
        public void UIThemeChangeDoOtherThingCallBack(int style, int theme)
        { }
        private void ModelDataChanged(int senderID, JObject jsonArg, object obj, bool bSetPluginData)
        {
            try
            {
                JObject jobj = jsonArg;
                string command = jobj.Value<string>("Command");
                // Parameters is optional, and only its first element is read. An empty array gives
                // null, and a first element that is not an object throws on the cast, which the
                // catch below logs.
                JArray parameters = jobj.ContainsKey("Parameters") ? jobj.Value<JArray>("Parameters") : null;
                JObject parameter = parameters == null ? null :
                    parameters.Count > 0 ? (JObject)parameters[0] : null;

                if (command == "BriveriaAdobeStatus")
                {
                    // If parameter is null here, these reads throw and the catch logs the
                    // exception, so the model is not changed.
                    int status = parameter.Value<int>("status");
                    string adobeQualification = parameter.Value<string>("data");
                    // Only the listed statuses change the qualification. The next-available status
                    // stores the supplied data, three other statuses clear it to an empty string,
                    // and any other status leaves it as it was.
                    switch (status)
                    {
                        case (int)Briveria_Adobe_Status.NextAvailable:
                            m_Model.AdobeQualification = adobeQualification;
                            break;
                        case (int)Briveria_Adobe_Status.NotOfferd:
                        case 17:
                        case 39:
                            m_Model.AdobeQualification = string.Empty;
                            break;
                    }
                }
            }
            catch (Exception ex) { MiscUtils.WriteExceptionLog(ex); }
        }
        private void UIThemeChanged(int style, int theme)
        {
            m_ThemeDelegator.UIThemeChangeCallback(style, theme);
            // The delegator updates itself first, and then the shared theme routine applies the
            // style and theme to this page.
            BaseUI.ThemeDelegator.DoUIThemeChange(style, theme, this, UIThemeChangeDoOtherThingCallBack);
            // Dispatcher.Invoke runs the image swap synchronously on the UI thread, so the images
            // are updated before this method returns even if the event is raised from another
            // thread.
            Application.Current.Dispatcher.Invoke((Action)(() =>
            {
                try
                {
                    // Theme 0 selects the light image set; any other theme value selects the "_dk"
                    // variants.
                    if (theme == 0)
                    {
                        LeftImage.Source = new BitmapImage(new Uri("pack://application:,,,/BriveriaNoLogin;component/Images/taldeno_img_welcomelogin.png"));
                        this.advisingImage01.Source = new BitmapImage(new Uri("pack://application:,,,/BriveriaNoLogin;component/Images/Advising/TaldeNo_icon_welcom_login_managewarranties.png"));
                        this.advisingImage02.Source = new BitmapImage(new Uri("pack://application:,,,/BriveriaNoLogin;component/Images/Advising/TaldeNo_icon_welcom_login_exclusiveoffers.png"));
                        this.advisingImage03.Source = new BitmapImage(new Uri("pack://application:,,,/BriveriaNoLogin;component/Images/Advising/TaldeNo_icon_welcom_login_stayuptodate.png"));
                    }
                    else
                    {
                        LeftImage.Source = new BitmapImage(new Uri("pack://application:,,,/BriveriaNoLogin;component/Images/taldeno_img_welcomelogin_dk.png"));
                        this.advisingImage01.Source = new BitmapImage(new Uri("pack://application:,,,/BriveriaNoLogin;component/Images/Advising/TaldeNo_icon_welcom_login_managewarranties_dk.png"));
                        this.advisingImage02.Source = new BitmapImage(new Uri("pack://application:,,,/BriveriaNoLogin;component/Images/Advising/TaldeNo_icon_welcom_login_exclusiveoffers_dk.png"));
                        this.advisingImage03.Source = new BitmapImage(new Uri("pack://application:,,,/BriveriaNoLogin;component/Images/Advising/TaldeNo_icon_welcom_login_stayuptodate_dk.png"));
                    }
                }
                catch (Exception e) { MiscUtils.WriteExceptionLog(e); }
            }));
        }

        public void UnRegisterEvent()
        {
            LoginUserControl.LoginSuccessedHandler -= LoginSuccessedHandler;
            LoginUserControl.LoginCanceledHandler -= LoginCanceledHandler;
        }

        public void RegisterEvent()
        {
            // Removing before adding makes RegisterEvent idempotent: calling it twice still leaves
            // exactly one subscription per handler. Removing a handler that is not attached does
            // nothing.
            LoginUserControl.LoginSuccessedHandler -= LoginSuccessedHandler;
            LoginUserControl.LoginCanceledHandler -= LoginCanceledHandler;

            LoginUserControl.LoginSuccessedHandler += LoginSuccessedHandler;
            LoginUserControl.LoginCanceledHandler += LoginCanceledHandler;
        }
        private void SsoLoginPageV3_Unloaded(object sender, RoutedEventArgs e)
        {
            // Detaches everything the Loaded handler attaches, so a page that is unloaded and
            // later reloaded does not receive duplicate events.
            m_Root.EventWebApiRegionChanged -= M_Root_EventWebApiRegionChanged;
            m_Root.EventLanguageChanged -= M_Root_EventLanguageChanged;
            LoginUserControl.LoginSuccessedHandler -= LoginSuccessedHandler;
            LoginUserControl.LoginCanceledHandler -= LoginCanceledHandler;
            m_Root.EventThemeChanged -= UIThemeChanged;
            m_Root.EventModelDataChanged -= ModelDataChanged;
            // Removing a newly created delegate works because delegate equality compares target
            // and method, not instance.
            this.SizeChanged -= new SizeChangedEventHandler(SsoLoginPageV3_SizeChanged);
        }

        private void SsoLoginPageV3_Loaded(object sender, RoutedEventArgs e)
        {
            // Make use NoLoginV3.xaml value into this page.
            m_Model.m_CurlanguageCode = m_Root.m_Model.m_CurlanguageCode;
            m_Model.WebApiRegion = m_Root.m_Model.WebApiRegion;
            m_Model.ToggleRegionText = m_Root.m_Model.ToggleRegionText;
            m_Model.SMode = m_Root.m_Model.SMode;
            m_Model.DeviceStatus = m_Root.m_Model.DeviceStatus;
            m_Model.AdobeQualification = m_Root.m_Model.AdobeQualification;
            m_Model.m_CrmMode = m_Root.m_Model.m_CrmMode;
            m_Model.OobeWin10 = m_Root.m_Model.OobeWin10;
            m_Model.OobePhone = m_Root.m_Model.OobePhone;
            m_Model.OobeRegion = m_Root.m_Model.OobeRegion;
            m_Model.OobeEmailAddress = m_Root.m_Model.OobeEmailAddress;
            m_Model.OobeCheckBox1 = m_Root.m_Model.OobeCheckBox1;
            m_Model.m_style = m_Root.m_Model.m_style;
            m_Model.m_theme = m_Root.m_Model.m_theme;
            m_Model.m_FirstLaunch = m_Root.m_Model.m_FirstLaunch;
            m_Model.OobeMailChecked = m_Root.m_Model.OobeMailChecked;
            m_Model.m_RequestOfFirstLaunch = m_Root.m_Model.m_RequestOfFirstLaunch;
            
            // Loaded can fire more than once for the same page, so each subscription here is
            // removed before it is added to keep a single handler.
            this.SizeChanged -= new SizeChangedEventHandler(SsoLoginPageV3_SizeChanged);
            this.SizeChanged += new SizeChangedEventHandler(SsoLoginPageV3_SizeChanged);

            LoginUserControl.LoginSuccessedHandler -= LoginSuccessedHandler;
            LoginUserControl.LoginCanceledHandler -= LoginCanceledHandler;
            LoginUserControl.LoginSuccessedHandler += LoginSuccessedHandler;
            LoginUserControl.LoginCanceledHandler += LoginCanceledHandler;

            m_Root.EventThemeChanged -= this.UIThemeChanged;
            m_Root.EventThemeChanged += this.UIThemeChanged;
            // Applies the copied theme right away instead of waiting for the next root theme
            // event.
            this.UIThemeChanged(m_Model.m_style, m_Model.m_theme);

            m_Root.EventLanguageChanged -= M_Root_EventLanguageChanged;
            m_Root.EventLanguageChanged += M_Root_EventLanguageChanged;
            // Invoked directly with an empty source code. Because the handler is async void, this
            // call returns at its first incomplete await, so the region steps below can start
            // before the language handler's own region reset completes.
            M_Root_EventLanguageChanged("", m_Model.m_CurlanguageCode);

            m_Root.EventWebApiRegionChanged -= M_Root_EventWebApiRegionChanged;
            m_Root.EventWebApiRegionChanged += M_Root_EventWebApiRegionChanged;
            // The model is refreshed for the copied region before the handler updates the toggle
            // text and the control.
            m_Model.RefreshForWebApiRegion(m_Model.WebApiRegion);
            M_Root_EventWebApiRegionChanged("", m_Model.WebApiRegion);

            m_Root.EventModelDataChanged -= ModelDataChanged;
            m_Root.EventModelDataChanged += ModelDataChanged;
        }

        private async Task ChangeWebApiRegion(string fromWebApiRegion, string toWebApiRegion, bool bforce = false)
        {
            // Only "WW" and "CN" update the model's region and toggle text. Any other value leaves
            // the model unchanged but still resets the control as not CN.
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
            // bforce is passed through to the control; the language handler sets it to true, while
            // root region events use the default false.
            await LoginUserControl.ResetWebApiRegion(toWebApiRegion == "CN", bforce);
        }
        private async void M_Root_EventWebApiRegionChanged(string fromWebApiRegion, string toWebApiRegion)
        {
            // async void is required to match the root event's handler signature; the awaited work
            // finishes after the event call has returned.
            await ChangeWebApiRegion(fromWebApiRegion, toWebApiRegion);
        }
        private async void M_Root_EventLanguageChanged(string fromLanguageCode, string toLanguageCode)
        {
            // The incoming code is resolved through the root first, and only the resolved code
            // drives the model, the delegator and the flow direction.
            string reallanguageCode = m_Root.GetFirstLanguageCode(toLanguageCode);

            m_Model.ChangeLanguage(reallanguageCode);
            m_ThemeDelegator.LanguageChangeCallback(reallanguageCode);
     
            Application.Current.Dispatcher.Invoke((Action)(() =>
            {
                try
                {
                    // The four codes listed here switch the page to right-to-left; any other
                    // resolved code, including an unlisted Arabic or Hebrew variant, gives
                    // left-to-right.
                    if (new List<string> { "ar-EG", "ar-AE", "ar-SA", "he-IL" }.Contains(reallanguageCode))
                    {
                        m_Model.CurrentFlowDirection = System.Windows.FlowDirection.RightToLeft;
                    }
                    else
                    {
                        m_Model.CurrentFlowDirection = System.Windows.FlowDirection.LeftToRight;
                    }
                }
                catch (Exception e) { MiscUtils.WriteUnhandleExceptionLog(e); }
            }));

            // The control receives the unresolved incoming code, not the resolved one used above.
            this.LoginUserControl.ResetLanguage(toLanguageCode);
            // A forced region reset follows every language change so that region-dependent content
            // is refreshed in the new language.
            await ChangeWebApiRegion("", m_Model.WebApiRegion,true);
        }
    }
}
