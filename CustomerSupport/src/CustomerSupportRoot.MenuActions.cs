using VelraLio;
using VelraLio.CustomControls.DropDownMenu;
using VelraLio.CustomControls.IconField;
using VelraLio.CustomControls.QuickTips;
using BaseUI;
using BaseUI.Dialog;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;
using CustomerSupport;
using System.Windows.Automation;
using CustomerSupport.Utils;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Windows.Markup;

namespace CustomerSupport
{
	public partial class CustomerSupportRoot : UserControl, global::System.Windows.Markup.IComponentConnector
	{
		public static FlowDirection CurrentFlowDirection = FlowDirection.LeftToRight;

		public static string SETTING_ICR_KEY = "IcrTransferChatId";

		public static bool isLoadChildPlugin = false;

		public static bool IsBriveriaDevice = false;

		public static bool QuickTipsForCustomerSupport = false;

		/// <summary>
		/// Shows the online chat privacy notice only when every gate below lets it through. It is
		/// skipped when the user chose never to show it again or the page was opened from a
		/// protocol link. "SD" shows it only while the privacy policy is not yet accepted. "ICR"
		/// shows it only after the policy is accepted and the ICR setting is not set. Any other
		/// plugin value reaches the dialog with ToSettingPath unchanged.
		/// </summary>
		public void CheckAndShowPPDialog(string plugin)
		{
			object localSettingValue = Win32Utils.MiscUtils.GetLocalSettingValue("NeverShowPPNoticeAgain");
			if ((localSettingValue != null && (bool)localSettingValue) || enterByURI)
			{
				return;
			}
			object gdprSettingValue = Win32Utils.MiscUtils.GetLocalSettingValue("GDPRPP21Years");
			if (gdprSettingValue != null)
			{
				_ = (bool)gdprSettingValue;
			}
			gdprSettingValue = Win32Utils.MiscUtils.GetLocalSettingValue("GDPRPPResult");
			if (gdprSettingValue != null)
			{
				_ = (bool)gdprSettingValue;
			}
			localSettingValue = Win32Utils.MiscUtils.GetLocalSettingValue("BRIVERIACscPrivacyPolicy");
			// A missing setting counts as not accepted.
			bool cscPrivacyPolicyAccepted = localSettingValue != null && (bool)localSettingValue;
			if (plugin == "SD")
			{
				if (cscPrivacyPolicyAccepted)
				{
					return;
				}
				ToSettingPath = CustomerSupportPagePath;
			}
			else if (plugin == "ICR")
			{
				if (!cscPrivacyPolicyAccepted)
				{
					return;
				}
				ToSettingPath = ContactBriveriaICRLobbyPagePath;
				localSettingValue = Win32Utils.MiscUtils.GetLocalSettingValue(SETTING_ICR_KEY);
				if (localSettingValue != null && (bool)localSettingValue)
				{
					return;
				}
			}
			try
			{
				string understand = CustomerSupport.Resources.Strings.Strings.UnderStand;
				string noticeTemplate = CustomerSupport.Resources.Strings.Strings.OnlineChatPPNotice;
				string appTitlePlaceholder = "<%TaldeNo%>";
				string appTitle = AppTitleName();
				// Every occurrence of the placeholder in the notice text is replaced with the app
				// title.
				string ppcontent = noticeTemplate.Replace(appTitlePlaceholder, appTitle);
				string gotoSettingsText = CustomerSupport.Resources.Strings.Strings.GotoSettings;
				string neverShowAgainText = CustomerSupport.Resources.Strings.Strings.NeverShowPPNoticeAgain;
				// The understand text becomes the Yes button and the settings text the No button,
				// so the No handler below is the one that leads to settings.
				CustomizedAlertDialogWithCheckBox ppDialog = Create2BtnDialogWithCheckBox(themeDelegator, ppcontent, neverShowAgainText, understand, gotoSettingsText);
				ppDialog.ClickNoBtn += new CustomizedAlertDialogWithCheckBox.OnNoBtnClicked(OnPPNoBtnClicked);
				ppDialog.CheckChange += new CustomizedAlertDialogWithCheckBox.OnCheckChanged(Dialog_CheckChange);
				AutomationProperties.SetName(ppDialog, CustomerSupport.Resources.Strings.Strings.PopoutTitle);
				SetLanguageDisplay(ppDialog);
				// Loading style 2 is raised while the modal dialog blocks, and is set back to 0
				// once it closes.
				EventAppLoadingPageShowForChild(2, string.Empty);
				ppDialog.ShowDialog();
				EventAppLoadingPageShowForChild(0, string.Empty);
			}
			catch (Exception ex)
			{
				// Failures are only logged; the caller gets no sign that the notice was not shown.
				CydaVia.MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "CheckAndShowPPDialog");
			}
		}

		private void OnPPNoBtnClicked(object sender, RoutedEventArgs e)
		{
			CydaVia.MetroEventSource.Log.FunctionInAndOut(ClassName, CydaVia.InAndOut.In, "OnPPNoBtnClicked");
			NavigateToSettings(null);
			CydaVia.MetroEventSource.Log.FunctionInAndOut(ClassName, CydaVia.InAndOut.Out, "OnPPNoBtnClicked");
		}

		/// <summary>
		/// The setting is written on every toggle, so unchecking before closing brings the notice
		/// back next time.
		/// </summary>
		private void Dialog_CheckChange(object sender, RoutedEventArgs e, bool bChecked)
		{
			if (bChecked)
			{
				Win32Utils.MiscUtils.SetLocalSettingValue("NeverShowPPNoticeAgain", true);
			}
			else
			{
				Win32Utils.MiscUtils.SetLocalSettingValue("NeverShowPPNoticeAgain", false);
			}
		}

		/// <summary>
		/// Null, empty or whitespace button texts fall back to the localized Yes and No strings.
		/// </summary>
		public static CustomizedAlertDialogWithCheckBox Create2BtnDialogWithCheckBox(ThemeDelegator theme, string message, string nevershowpp, string YesBtnTxt = null, string NoBtnTxt = null, string title = null)
		{
			CydaVia.MetroEventSource.Log.FunctionInAndOut(ClassName, CydaVia.InAndOut.In, "Create2BtnDialogWithCheckBox");
			if (string.IsNullOrWhiteSpace(YesBtnTxt))
			{
				YesBtnTxt = StringGetter.GetString("SettingDialogButtonYes");
			}
			if (string.IsNullOrWhiteSpace(NoBtnTxt))
			{
				NoBtnTxt = StringGetter.GetString("SettingDialogButtonNo");
			}
			CustomizedAlertDialogWithCheckBox dialog = new CustomizedAlertDialogWithCheckBox(theme, "TwoButton", title, message, YesBtnTxt, NoBtnTxt, nevershowpp, CustomizedAlertDialogWithCheckBox.DialogIconType.None, null);
			dialog.ResizeMode = ResizeMode.NoResize;
			dialog.Icon = null;
			CydaVia.MetroEventSource.Log.FunctionInAndOut(ClassName, CydaVia.InAndOut.Out, "Create2BtnDialogWithCheckBox");
			return dialog;
		}

		/// <summary>
		/// Opens the hotline page with the default handler. The region comes from an IP lookup and
		/// falls back to the current region when the lookup gives no location code.
		/// </summary>
		public async Task OpenLocalHotline()
		{
			try
			{
				JObject ipInfo = await Win32Utils.ApiUtils.QueryIP2Location(false);
				string locationCode = ipInfo.Value<string>("location_code");
				Log("Position is " + locationCode);
				if (string.IsNullOrEmpty(locationCode))
				{
					locationCode = CydaVia.Params.CountryParams.RegionCode.Current;
				}
				string bCP47CodeFromLangTwo = CydaVia.Api.Akamai.AkamaiChecker.GetInstance().GetBCP47CodeFromLangTwo(locationCode);
				string url;
				// The detected region only changes the result when one side is zh-Hans-CN. For
				// example, a detected zh-Hans-CN with a different current region uses the detected
				// region's hotline. Two other differing regions still use the current region's
				// hotline.
				if (bCP47CodeFromLangTwo != CydaVia.Params.CountryParams.RegionCode.Current)
				{
					if (bCP47CodeFromLangTwo == "zh-Hans-CN" || CydaVia.Params.CountryParams.RegionCode.Current == "zh-Hans-CN")
					{
						url = CydaVia.Params.CountryParams.RegionCode.GetRegionFromCode(bCP47CodeFromLangTwo).HotlineURL;
					}
					else
					{
						url = CydaVia.Params.CountryParams.RegionCode.CurrentRegion.HotlineURL;
					}
					if (!(await global::Windows.System.Launcher.LaunchUriAsync(new Uri(url))))
					{
						await MsgDialogCreator.ShowServerNoRespDialog();
					}
				}
				else if (!(await global::Windows.System.Launcher.LaunchUriAsync(new Uri(CydaVia.Params.CountryParams.RegionCode.CurrentRegion.HotlineURL))))
				{
					await MsgDialogCreator.ShowServerNoRespDialog();
				}
			}
			catch (Exception ex)
			{
				// Exceptions, including a failed lookup or an invalid URL, are logged and not
				// rethrown.
				Log("Open hotline url failed " + ex.Message + ex.StackTrace);
			}
		}

		public void EventAppLoadingPageShowForChild(int style, string loadingText)
		{
			Plugin.EventAppLoadingPageShowForChild(style, loadingText);
		}

		private void MenuStackPanel_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			Log("Tab PreviewKeyDown " + e.Key.ToString());
			// Arrow keys move between plugin tabs only while one of these three tabs has focus.
			if (SystemDiagnosis.IsFocused || LiveUpdate.IsFocused || Switch.IsFocused)
			{
				if (e.Key == Key.Right || e.Key == Key.Left)
				{
					int pluginTabIndex = PluginTabIndex;
					if (e.Key == Key.Right)
					{
						pluginTabIndex++;
					}
					if (e.Key == Key.Left)
					{
						pluginTabIndex--;
					}
					// Left on the first tab stays there. Right past the last plugin moves focus
					// out to the FAQ button instead of wrapping.
					if (pluginTabIndex < 0)
					{
						pluginTabIndex = 0;
					}
					if (pluginTabIndex > Plugin.UIChildPlugins.Count - 1)
					{
						bool focused = FAQBtn.Focus();
						Log("Leave tab to FAQ " + (focused ? "OK" : "Failed"));
					}
					else
					{
						PluginMenu.SelectedIndex = pluginTabIndex;
						Log($"PreviewKeyDown Switch Plugin to {pluginTabIndex}");
						PluginMenu.UpdateLayout();
					}
				}
				if (e.Key == Key.Return)
				{
					// Return replays unclick, focus and click for the selected plugin in that
					// order, then refreshes its image.
					SendMenuUnClickEvent(SelectedChildPlugin);
					SendMenuFocusEvent(SelectedChildPlugin);
					SendMenuClickEvent(SelectedChildPlugin);
					SetPluginImage(SelectedChildPlugin);
				}
			}
		}

		private void PluginMenu_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			Log($"Tab Switch to {PluginMenu.SelectedIndex} ");
			// Indexes outside the plugin list are ignored, including -1 when the selection is
			// cleared.
			if (PluginMenu.SelectedIndex < 0 || PluginMenu.SelectedIndex > Plugin.UIChildPlugins.Count - 1)
			{
				return;
			}
			ResetPluginImage();
			// A tab's Name must equal a plugin's GetPluginName for the switch to reach that
			// plugin. With no match, only the image is reset.
			string tabName = (PluginMenu.SelectedItem as TabItem).Name;
			Log("Switching to tab " + tabName);
			foreach (IASUSPlugin uIChildPlugin in Plugin.UIChildPlugins)
			{
				string pluginName = uIChildPlugin.GetPluginName();
				if (pluginName == tabName)
				{
					ServicePromptAreaG.Visibility = Visibility.Hidden;
					if (pluginName == "SystemDiagnosis")
					{
						// IgnoreTableChangeBI is a one-shot flag set by ActivePlugin for a switch
						// made in code. It suppresses one diagnosis BI event and is only cleared
						// when SystemDiagnosis is the selected tab.
						if (IgnoreTableChangeBI)
						{
							IgnoreTableChangeBI = false;
						}
						else
						{
							BISendEvent(BI.Event.Defines.BI_SUBJECTS.TALDENO_SYS_DIAGNOSIS, "TAB_SystemDIAG", BI.Event.Defines.BI_BEHAVIOR.Click, BI.Event.Defines.BI_PAGES.TALDENO_SYS_DIAGNOSIS_MAIN, "3", string.Empty, 1u);
						}
					}
					SendMenuClickEvent(uIChildPlugin);
					SetPluginImage(uIChildPlugin);
					Log("Switched to tab " + tabName);
					break;
				}
			}
		}

		private async void FAQ2_Click(object sender, RoutedEventArgs e)
		{
		}

		private void FAQ3_Click(object sender, RoutedEventArgs e)
		{
		}

		private void WarningBar_RestartButton_Click(object sender, RoutedEventArgs e)
		{
		}

		public BitmapImage DefaultTitleImage
		{
			get
			{
				// The image is created on first access and reused afterwards.
				if (_DefaultTitleImage == null)
				{
					string uriString = "pack://application:,,,/IxnoBex;component/Assets/TitleImages/briveria_taldeno_illustrate_cs.png";
					_DefaultTitleImage = new BitmapImage();
					_DefaultTitleImage.BeginInit();
					_DefaultTitleImage.CacheOption = BitmapCacheOption.None;
					_DefaultTitleImage.UriSource = new Uri(uriString);
					_DefaultTitleImage.EndInit();
				}
				return _DefaultTitleImage;
			}
		}

		private void FAQ_Click(object sender, RoutedEventArgs e)
		{
			NavigateToPageForChild(FAQ2WelcomePath, CustomerSupportPagePath, null);
			BISendEvent(BI.Event.Defines.BI_SUBJECTS.TALDENO_CUSTOMER_SUPPORT, "Customer_FAQ_BTN", BI.Event.Defines.BI_BEHAVIOR.Click, BI.Event.Defines.BI_PAGES.TaldeNo_CUSTOMER_SUPPORT_MAIN, 1u);
		}

		private void RMService_Click(object sender, RoutedEventArgs e)
		{
			ShowHeaderControl(false);
			NavigateToPageForChild(MaintenanceServicePagePagePath, CustomerSupportPagePath, null);
			BISendEvent(BI.Event.Defines.BI_SUBJECTS.TALDENO_CUSTOMER_SUPPORT, "Customer_repairservice", BI.Event.Defines.BI_BEHAVIOR.Click, BI.Event.Defines.BI_PAGES.TaldeNo_CUSTOMER_SUPPORT_MAIN, "3", string.Empty, 1u);
		}

		private void NewService_Click(object sender, RoutedEventArgs e)
		{
			NavigateToPageForChild(ContactBriveriaNewLobbyPath, CustomerSupportPagePath, null);
			BISendEvent(BI.Event.Defines.BI_SUBJECTS.TALDENO_CUSTOMER_SUPPORT, "Customer_contactBRIVERIA", BI.Event.Defines.BI_BEHAVIOR.Click, BI.Event.Defines.BI_PAGES.TaldeNo_CUSTOMER_SUPPORT_MAIN, "3", string.Empty, 1u);
		}

		private void CSServiceList_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (CSServiceList.SelectedIndex == -1)
			{
				return;
			}
			object selectedItem = CSServiceList.SelectedItem;
			// Clearing the selection lets the same entry be picked again. The SelectionChanged
			// this raises returns at the -1 check above.
			CSServiceList.SelectedIndex = -1;
			if (selectedItem != null)
			{
				switch (((TopButtonItem)selectedItem).ButtonIndex)
				{
				case CSTopButtonIndex.FAQ:
					FAQ_Click(FAQBtn, null);
					break;
				case CSTopButtonIndex.FAQ2:
					FAQ2_Click(FAQBtn, null);
					break;
				case CSTopButtonIndex.RMServiceBtn:
					RMService_Click(RMServiceBtn, null);
					break;
				case CSTopButtonIndex.NewServiceFlow:
					// Cleared before navigating when the contact page is opened from this list.
					ICRLoadFromOtherPlugin = false;
					NewService_Click(NewServiceBtn, null);
					break;
				}
			}
		}

		private void QuickTips_AcceptButton_Click(object sender, RoutedEventArgs e)
		{
			// The tips run as two pages. Index 0 advances to page 2/2, index 1 dismisses them, and
			// any other index just shows the tip again.
			if (QuickTipsIndex == 0)
			{
				CSTips.Description = StringGetter.GetString("TipsForLiveUpdate");
				CSTips.PageNumText = "2/2";
				CSTips.AcceptBtnText = StringGetter.GetString("PositiveBtn_Content");
				CSTips.TriangleHorizontalAlignment = HorizontalAlignment.Right;
				QuickTipsIndex = 1;
			}
			else if (QuickTipsIndex == 1)
			{
				DisableQuickTips();
			}
			else
			{
				CSTips.Visibility = Visibility.Visible;
			}
		}

		private void QuickTips_CancelButton_Click(object sender, RoutedEventArgs e)
		{
			DisableQuickTips();
		}

		private void DisableQuickTips()
		{
			// False is stored both in local settings and in the static field, so the tips stay off
			// across restarts.
			global::Windows.Storage.ApplicationData.Current.LocalSettings.Values["QuickTipsForCustomerSupport"] = false;
			QuickTipsForCustomerSupport = false;
			CSTips.Visibility = Visibility.Hidden;
		}

		public async Task LoadEMail(string PagePath, Page CurrentPage, string BIName = "Customer_contactBRIVERIA_mailus_web")
		{
			CydaVia.MetroEventSource.Log.FunctionInAndOut(ClassName, CydaVia.InAndOut.In, "LoadEMail");
			try
			{
				// MB devices in the ja region open an external web form instead of the in-app mail
				// page.
				if (Plugin.configDeviceStatus == TaldeNoDeviceStatus.MB && CydaVia.Params.CountryParams.RegionCode.Current == "ja")
				{
					if (!(await global::Windows.System.Launcher.LaunchUriAsync(new Uri("https://www.vendor.example/support/Product/ContactUs/Services/questionform/?lang=ja-jp"))))
					{
						await MsgDialogCreator.ShowServerNoRespDialog();
					}
				}
				else
				{
					CustomerSupportEMailPage page = new CustomerSupportEMailPage(this);
					NavigateToPageForChild(EMailPagePath, PagePath, null);
					// When CurrentPage is not hosted in a navigation service, the page is shown in
					// ContentFrame instead.
					if (CurrentPage.NavigationService != null)
					{
						CurrentPage.NavigationService.Navigate(page);
					}
					else
					{
						ContentFrame.Navigate(page);
					}
				}
				// The BI event is sent for both branches, but is skipped if either one throws.
				BISendEvent(BI.Event.Defines.BI_SUBJECTS.TALDENO_CUSTOMER_SUPPORT, BIName, BI.Event.Defines.BI_BEHAVIOR.Click, BI.Event.Defines.BI_PAGES.TALDENO_CUSTOMER_CONTACTASUS, "3", string.Empty, 1u);
			}
			catch (Exception ex)
			{
				Log("Load EMail exception " + ex.Message + ex.StackTrace);
				LogError(ErrorCode.contactasus_onlineservice_01, "Email send UI");
			}
			CydaVia.MetroEventSource.Log.FunctionInAndOut(ClassName, CydaVia.InAndOut.Out, "LoadEMail");
		}

		public void ShowChatQuickDialog()
		{
			// Does nothing unless both the top page and the chat page already exist.
			if (NSFTopPage != null && ChatPage != null)
			{
				ChatPage.ShowChatQuickDialog(1);
			}
		}

		public void ReloadOnlineChat()
		{
			// Returns to the top page only when both pages exist.
			if (NSFTopPage != null && ChatPage != null)
			{
				NavigateToPageForChild("", CustomerSupportPagePath, null);
				ShowHeaderControlNSF(false);
				ContentFrame.Navigate(NSFTopPage);
			}
		}
	}
}
