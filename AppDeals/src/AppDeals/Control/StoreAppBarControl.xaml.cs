/*
 * Top bar for the store pages, holding a localized title, a reload button and a search box, all
 * working on the shared app list and main frame in ZalreRioAdapter.Context and the page instances
 * in StoreMainPage.Instance. Pressing Return in the search box builds a SearchResultData and
 * navigates the frame to a new StoreSearchResultPage with it. The search collects the apps of
 * categories whose name equals the query, then apps whose text fields contain it. It then filters
 * them by launch type and download status and drops repeated display names. Reload re-applies the
 * current style and theme to the cached main page and navigates back to it.
 */
using AppDeals.PageTemplate;
using LorneTor.ZalreRio;
using CommonLib;
using GiftBox.Backend.ProtoBufSerializer;
using GiftBox.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
namespace AppDeals.Control
{
	/// <summary>
	/// Interaction logic for StoreAppBarControl.xaml
	/// </summary>
	public sealed partial class StoreAppBarControl : UserControl
	{
		private Dictionary<string, string> SearchCategoryLanguage;
        public StoreAppBarControl()
        {
			this.InitializeComponent();
			this.SearchCategoryLanguage = new Dictionary<string, string>();
			this.ReLoadBtn.SetValue(AutomationProperties.NameProperty, AppDeals.Resources.Resource.RefreshBtn);
        }

        public void OnStoreAppBarControlLoaded(object sender, RoutedEventArgs e)
        {
		}

		public void OnStoreAppBarControlUnLoaded(object sender, RoutedEventArgs e)
		{
		}

		/// <summary>
		/// Style, theme and the navigation handler are set on the shared main page before the frame
		/// navigates to it; the plugin is then told to reset its back button.
		/// </summary>
		private void OnReloadPageClick(object sender, RoutedEventArgs e)
		{
			StoreMainPage.Instance._StoreAppMainPage.UIThemeChangeCallback(StoreMainPage.Instance._Style, StoreMainPage.Instance._Theme);
			StoreMainPage.Instance._StoreAppMainPage.SetUpNavigationHandler(LorneTor.ZalreRio.ZalreRioAdapter.Context.AppMainFrame.NavigationService);
			LorneTor.ZalreRio.ZalreRioAdapter.Context.AppMainFrame.Navigate(StoreMainPage.Instance._StoreAppMainPage);
			AppDealsPlugin.Instance().SendResetBackwardButton();
		}

		/// <summary>
		/// Both switches default to false, so a call with no argument disables the control.
		/// </summary>
		internal void SetReloadFeature(bool enable = false)
		{
			this.ReLoadBtn.IsEnabled = enable;
		}
		internal void SetSearchFeature(bool enable = false)
		{
			this.StoreSearchBox.IsEnabled = enable;
		}
		/// <summary>
		/// Only Return starts a search; each search builds a fresh result page and passes the
		/// result as the navigation's extra data.
		/// </summary>
		private void StoreSearchBox_KeyUp(object sender, KeyEventArgs e)
		{
			bool flag = e.Key != Key.Return;
			if (!flag)
			{
                StoreSearchResultPage _new = new StoreSearchResultPage();
                _new.SetUpNavigationHandler(LorneTor.ZalreRio.ZalreRioAdapter.Context.AppMainFrame.NavigationService);
                LorneTor.ZalreRio.ZalreRioAdapter.Context.AppMainFrame.Navigate(_new, this.SearchCategoryAndAppName(this.StoreSearchBox.textBox.Text));
            }
		}

		public void LanguageChangeCallback()
		{
			this.AppBarTitle.Text = AppDeals.Resources.Resource.GiftBoxAppName;
			this.StoreSearchBox.LanguageChangeCallback();
		}

		/// <summary>
		/// A null or empty query yields a result built from "" with no AppList assigned, and the
		/// app list is not read.
		/// </summary>
		private SearchResultData SearchCategoryAndAppName(string queryText)
		{
			bool flag = string.IsNullOrEmpty(queryText);
			SearchResultData result;
			if (flag)
			{
				result = new SearchResultData("");
			}
			else
			{
				SearchResultData searchResultData = new SearchResultData(queryText);
				List<AppItem> list = new List<AppItem>();
				Dictionary<string, string> categoryList = LorneTor.ZalreRio.ZalreRioAdapter.Context.StorexAppList.CategoryMapping;
				bool flag2 = categoryList != null;
				if (flag2)
				{
					// Category keys must match the whole query, ignoring case (query "games"
					// matches key "Games"). The mapped value is then used as a feed name, and each
					// feed with exactly that name adds its apps.
					List<string> list2 = (from item in categoryList.Keys
					where !string.IsNullOrEmpty(item) && item.ToUpper().Equals(queryText.ToUpper())
					select categoryList[item]).ToList<string>();
					foreach (string key in list2)
					{
						foreach (AppFeedItem current in LorneTor.ZalreRio.ZalreRioAdapter.Context.StorexAppList.ProductFeed.AppFeeds)
						{
							bool flag3 = current.Name.Equals(key);
							if (flag3)
							{
								list.AddRange(current.AppList);
							}
						}
					}
				}
				// Free-text match is a case-insensitive substring test on display name,
				// description, summary or exclusive text; an item with null CurrentMuiData can
				// match only by display name.
				List<AppItem> list3 = (from item in LorneTor.ZalreRio.ZalreRioAdapter.Context.StorexAppList.ProductFeed.AppItemList.Values
				where (item.DisplayName != null && item.DisplayName.ToUpper().Contains(queryText.ToUpper())) || (item.CurrentMuiData != null && item.CurrentMuiData.Description != null && item.CurrentMuiData.Description.ToUpper().Contains(queryText.ToUpper())) || (item.CurrentMuiData != null && item.CurrentMuiData.Summary != null && item.CurrentMuiData.Summary.ToUpper().Contains(queryText.ToUpper())) || (item.CurrentMuiData != null && item.CurrentMuiData.ExclusiveText != null && item.CurrentMuiData.ExclusiveText.ToUpper().Contains(queryText.ToUpper()))
				select item).ToList<AppItem>();
				bool flag4 = list3.Count != 0;
				if (flag4)
				{
					list.AddRange(list3);
				}
				// Walking backwards keeps RemoveAt from shifting items not yet checked. LAUNCH_PC
				// apps stay only once downloaded, LAUNCH_SERVER apps only while not downloaded,
				// and other launch types always stay.
				for (int i = list.Count - 1; i >= 0; i--)
				{
					bool flag5 = (list[i].DisplayCondition == Launch_Type.LAUNCH_PC && list[i].Status != AppStatus.Downloaded) || (list[i].DisplayCondition == Launch_Type.LAUNCH_SERVER && list[i].Status == AppStatus.Downloaded);
					if (flag5)
					{
						list.RemoveAt(i);
					}
				}
				// Keeps the first item for each display name; k-- re-checks the slot a removal
				// shifted into, so [A, B, A, A] becomes [A, B]. Category hits were added first, so
				// they win over text hits.
				for (int j = 0; j < list.Count; j++)
				{
					for (int k = j + 1; k < list.Count; k++)
					{
						bool flag6 = list[j].DisplayName.Equals(list[k].DisplayName);
						if (flag6)
						{
							list.RemoveAt(k);
							k--;
						}
					}
				}
				searchResultData.AppList = new System.Collections.ObjectModel.ObservableCollection<AppItem>(list);
				result = searchResultData;
			}
			return result;
		}

		/// <summary>
		/// Suggestions are app display names starting with the query, ignoring case, followed by
		/// category keys with the same prefix; entries are not de-duplicated.
		/// </summary>
		private System.Collections.ObjectModel.ObservableCollection<string> UpdateSuggestions(string queryText)
		{
			List<string> list = (from item in LorneTor.ZalreRio.ZalreRioAdapter.Context.StorexAppList.ProductFeed.AppItemList.Values
			where item.DisplayName != null && item.DisplayName.ToUpper().StartsWith(queryText.ToUpper())
			select item.DisplayName).ToList<string>();
			Dictionary<string, string> categoryList = LorneTor.ZalreRio.ZalreRioAdapter.Context.StorexAppList.CategoryMapping;
			bool flag = categoryList != null;
			if (flag)
			{
				List<string> list2 = (from item in categoryList.Keys
				where !string.IsNullOrEmpty(item) && item.ToUpper().StartsWith(queryText.ToUpper())
				select item).ToList<string>();
				bool flag2 = list2 != null && list2.Count != 0;
				if (flag2)
				{
					list.AddRange(list2);
				}
			}
			return new System.Collections.ObjectModel.ObservableCollection<string>(list);
		}

		public void SetCategoryLanguageMapping(string mappingBase)
		{
		}

		/// <summary>
		/// Only suppresses finalization; no other resources are released here.
		/// </summary>
		public void Dispose()
		{
			GC.SuppressFinalize(this);
		}
	}
}
