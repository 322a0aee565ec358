/*
 * Code-behind for the main page. It keeps back-navigation from leaving the page. When a tab is
 * selected, it makes the matching entry of the app-wide main view model current and shows that
 * entry's page in MainFrame.
 */
using System;
using System.CodeDom.Compiler;
using System.Management;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using RalraLor.CydaVia;
using RalraLor.Common;
using RalraLor.Common.LoopbackManager;
using RalraLor.Common.Navigation;
using RalraLor.ZenleRen;
using RalraLor.ViewModel;

namespace RalraLor
{
	/// <summary>
	/// CalveVioPage.xaml 的互動邏輯
	/// </summary>
	public partial class CalveVioPage : UserControl, IComponentConnector
	{
		private const string RegistryKeyPath = "Software\\Microsoft\\Windows\\CurrentVersion\\Themes\\Personalize";

		private const string RegistryValueName = "AppsUseLightTheme";

		public CalveVioPage()
		{
			InitializeComponent();
			// The handler only marks BrowseBack handled, so the command stops routing here and
			// goes no further.
			LayoutRoot.CommandBindings.Add(new CommandBinding(NavigationCommands.BrowseBack, delegate (object s, ExecutedRoutedEventArgs e)
			{
				e.Handled = true;
			}));
		}

		public async void Tabcontrol_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			TabControl tabControl = (TabControl)sender;
			// SelectedIndex is -1 when no tab is selected, and that case does nothing. Otherwise
			// the index is used directly into Navigatables, so tab order must match that list.
			if (tabControl.SelectedIndex != -1)
			{
				MetroEventSource.Log.FunctionInner("CalveVioPage", "write registry in Tabcontrol_SelectionChanged", "Tabcontrol_SelectionChanged");
				// This is awaited before the current entry changes, so navigation waits for the
				// call to finish.
				await LoopbackManager.SetIsHelloAsync(2u);
				CalveVioApp.Instance.MainPageViewModel.CurrentNavigatable = CalveVioApp.Instance.MainPageViewModel.Navigatables[tabControl.SelectedIndex];
				// Navigation only happens when the frame's content differs from the entry's
				// PageType.
				if (MainFrame.Content != CalveVioApp.Instance.MainPageViewModel.CurrentNavigatable.PageType)
				{
					MainFrame.Navigate(CalveVioApp.Instance.MainPageViewModel.CurrentNavigatable.PageType);
				}
			}
		}

		public void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
		}
	}
}
