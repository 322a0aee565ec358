/*
 * Shows the app search results for a query and leads from them to the app detail page. The host
 * calls SetUpNavigationHandler and navigates here with a SearchResultData as extra data, which
 * NavigationService_LoadCompleted makes the DataContext. The Loaded handler then checks the
 * network and RPC link, and either returns to the main page or fills the title and focuses the
 * first result. Clicking a result or pressing Enter on it opens the shared detail page, and
 * UIThemeChangeCallback swaps the style dictionary.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;

using CommonLib;

using AppDeals.EventLog;
using AppDeals.Utils;
using Promotion.Themes;

namespace AppDeals.PageTemplate
{
    /// <summary>
    /// StoreSearchResultPage.xaml 的互動邏輯
    /// </summary>
	public sealed partial class StoreSearchResultPage : Page
	{
		private const string className = "StoreSearchResultPage";

		[DllImport("wininet.dll")]
		private static extern bool InternetGetConnectedState(out int Description, int ReservedValue);

		private NavigationService _ns;

		/*
		 * Constructor
		 */
		public StoreSearchResultPage()
		{
			this.InitializeComponent();
			this.Loaded += OnStoreSearchResultPage_Loaded;
		}

		private async void OnStoreSearchResultPage_Loaded(object sender, RoutedEventArgs e)
		{
			try
			{
				// When either the network or the RPC check fails, the page goes back to the main
				// page without setting up the results.
				bool isAvailable = await CheckFunctionAvailable();
				if (!isAvailable)
				{
					NavigateToAppMainPage();
					return;
				}
				// DataContext must already be a SearchResultData set by
				// NavigationService_LoadCompleted. If it is not, this throws, and the catch logs
				// it and skips the rest of the setup.
				AppDealsPlugin.Instance().SendBI(BI.Event.Defines.BI_SUBJECTS.TALDENO_APPSTORE, "APPSTORE_SEARCH", BI.Event.Defines.BI_PAGES.TALDENO_APPSTORE_SEARCH, BI.Event.Defines.BI_BEHAVIOR.EnterPage, "3", (DataContext as CommonLib.SearchResultData).QueryText);

				AppDealsPlugin.Instance().RequsetPageMode(false);

				string full_text = AppDeals.Resources.Resource.Search_result_forText;
				if (!String.IsNullOrEmpty(full_text))
				{
					// The localized text carries a {0} placeholder that is replaced by the query
					// text. An empty resource leaves the title unchanged.
					SearchTitleText.Text = full_text.Replace("{0}", (DataContext as CommonLib.SearchResultData).QueryText);
				}

				// UpdateLayout makes the list generate its items first; otherwise
				// ContainerFromIndex can return null and no item gets focus.
				SearchView.UpdateLayout();
				ListViewItem lvi = (ListViewItem)SearchView.ItemContainerGenerator.ContainerFromIndex(0);
				if (lvi != null)
				{
					lvi.Focus();
				}
			}
			catch (Exception error)
			{
				AppDeals.Utils.MiscUtils.WriteExceptionLog(error);
			}
		}

		/// <summary>
		/// Takes the search data passed as extra navigation data and then unsubscribes, so only the
		/// first completed load after SetUpNavigationHandler sets DataContext.
		/// </summary>
		public async void NavigationService_LoadCompleted(object sender, NavigationEventArgs e)
		{
			MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "NavigationService_LoadCompleted");
			CommonLib.SearchResultData data = e.ExtraData as CommonLib.SearchResultData;
			DataContext = data;
			_ns.LoadCompleted -= NavigationService_LoadCompleted;
			MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "NavigationService_LoadCompleted");
		}

		private void OnStoreSearchResultPageUnloaded(object sender, RoutedEventArgs e)
		{

		}

		/// <summary>
		/// Must be called before navigating here, because NavigationService_LoadCompleted and
		/// NavigateToAppMainPage both unhook from the stored service.
		/// </summary>
		public void SetUpNavigationHandler(NavigationService ns)
		{
			_ns = ns;
			_ns.LoadCompleted += NavigationService_LoadCompleted;
		}

		/// <summary>
		/// Applies the current style and theme to the shared detail page and hooks its navigation
		/// handler before navigating, passing the selected item as extra data. The backward-button
		/// string is DetailPage: plus the item's AppID.
		/// </summary>
		private void OnSearchResultItemControlClick(object sender, SelectionChangedEventArgs e)
		{
			object app = SearchView.SelectedItem;

			if (app == null)
			{
				return;
			}

			StoreMainPage.Instance._StoreAppDetailPage.UIThemeChangeCallback(StoreMainPage.Instance._Style, StoreMainPage.Instance._Theme);
			StoreMainPage.Instance._StoreAppDetailPage.SetUpNavigationHandler(LorneTor.ZalreRio.ZalreRioAdapter.Context.AppMainFrame.NavigationService);

			LorneTor.ZalreRio.ZalreRioAdapter.Context.AppMainFrame.Navigate(StoreMainPage.Instance._StoreAppDetailPage, app);

			AppDealsPlugin.Instance().SendBackwardButton("DetailPage:" + (app as GiftBox.Common.AppItem).AppID);
		}

		private void ListViewItem_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			// Only a focused item reacts. Enter and ImeProcessed both open the detail page the
			// same way a click does.
			if (!(sender as ListViewItem).IsFocused)
			{
				return;
			}

			if (e.Key == Key.Enter || e.Key == Key.ImeProcessed)
			{
				StoreMainPage.Instance._StoreAppDetailPage.UIThemeChangeCallback(StoreMainPage.Instance._Style, StoreMainPage.Instance._Theme);
				StoreMainPage.Instance._StoreAppDetailPage.SetUpNavigationHandler(LorneTor.ZalreRio.ZalreRioAdapter.Context.AppMainFrame.NavigationService);

				LorneTor.ZalreRio.ZalreRioAdapter.Context.AppMainFrame.Navigate(StoreMainPage.Instance._StoreAppDetailPage, (sender as ListViewItem).Content);

				AppDealsPlugin.Instance().SendBackwardButton("DetailPage:" + ((sender as ListViewItem).Content as GiftBox.Common.AppItem).AppID);
			}
		}

		private async Task<bool> CheckFunctionAvailable()
		{
			bool netAvailable = NeedCheckInternetStatusAsync();

			bool rpcConnected = await StoreMainPage.Instance.CheckRPCConnect(className, "CheckFunctionAvailable");

			// Both checks have already run here, so the RPC check happens even when the network is
			// down.
			return netAvailable & rpcConnected;
		}

		private void NavigateToAppMainPage()
		{
			this._ns.LoadCompleted -= this.NavigationService_LoadCompleted;
			StoreMainPage.Instance._StoreAppMainPage.UIThemeChangeCallback(StoreMainPage.Instance._Style, StoreMainPage.Instance._Theme);
			StoreMainPage.Instance._StoreAppMainPage.SetUpNavigationHandler(LorneTor.ZalreRio.ZalreRioAdapter.Context.AppMainFrame.NavigationService);
			LorneTor.ZalreRio.ZalreRioAdapter.Context.AppMainFrame.Navigate(StoreMainPage.Instance._StoreAppMainPage);
			AppDealsPlugin.Instance().SendResetBackwardButton();
		}

		/// <summary>
		/// Returns false on any exception, and records an error code when the system reports no
		/// connection.
		/// </summary>
		private bool NeedCheckInternetStatusAsync()
		{
			bool internetStatus = false;
			try
			{
				internetStatus = CheckInternetStatusAsync();

				if (!internetStatus)
				{
					MiscUtils.WriteErrorCode(ERRORCODE.ErrorCode(ERRORCODE.MODULE_CODE, ERRORCODE.FUNC_INTERNET, ERRORCODE.FAIL_NOINTERNET_ERROR), "check internet error");
				}
			}
			catch (Exception exc)
			{
				MiscUtils.WriteExceptionLog(exc);
			}
			return internetStatus;
		}
		public Boolean CheckInternetStatusAsync()
		{
			try
			{
				int desc;
				return InternetGetConnectedState(out desc, 0);
			}
			catch (Exception exc)
			{
				MiscUtils.WriteExceptionLog(exc);
			}
			return false;
		}

		/// <summary>
		/// The light theme loads the light style dictionary and any other value loads the dark one.
		/// Dispatcher.Invoke runs the swap synchronously on the page's UI thread, so a caller on
		/// another thread waits for it.
		/// </summary>
		public void UIThemeChangeCallback(int style, int theme)
		{
			Console.WriteLine("Style = {0}, theme = {1}", style, theme);
			if (theme == (int)UI_THEME.LIGHT)
			{
				this.Dispatcher.Invoke(() =>
				{
					try
					{
						MkThemeSelector.SetCurrentThemeDictionary(MainGrid, new System.Uri("pack://application:,,,/BriveriaAPPDeals;component/Styles/ZalreRioLightStyle.xaml"));
					}
					catch (Exception error)
					{
						AppDeals.Utils.MiscUtils.WriteUnhandleExceptionLog(error, "Dispatcher light");
					}
				});
				//Light
			}
			else
			{
				this.Dispatcher.Invoke(() =>
				{
					try
					{
						MkThemeSelector.SetCurrentThemeDictionary(MainGrid, new System.Uri("pack://application:,,,/BriveriaAPPDeals;component/Styles/ZalreRioDarkStyle.xaml"));
					}
					catch (Exception error)
					{
						AppDeals.Utils.MiscUtils.WriteUnhandleExceptionLog(error, "Dispatcher dark");
					}
				});
				//Dark
			}
		}
	}
}
