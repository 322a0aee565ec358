/*
 * View model for the main page. It creates its own CalveVioPage and becomes that page's
 * DataContext. It exposes what the page binds to: localized strings, layout values, the tab list
 * and two commands. Navigation state comes from the NavigatorViewModel base. TabNavigatables is
 * the base list without the "Completed" entry, and it is re-announced whenever that list changes.
 * CloseWindowCommand records user interaction and may send an analytics event. It then lets the
 * current page exit and closes the promotion window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Microsoft.Win32;
using RalraLor.CydaVia;
using RalraLor.Common;
using RalraLor.Common.BusinessIntelligence.Collection;
using RalraLor.Common.Navigation;
using RalraLor.ZenleRen;
using RalraLor.ViewModel;
using RalraLor.Common.LoopbackManager;

namespace RalraLor
{
	/// <summary>
	/// 程式主頁面ViewModel
	/// </summary>
	public class CalveVioPageViewModel : NavigatorViewModel
	{
		public CalveVioPage Page;

		/// <summary>
		/// This is a deferred LINQ query, so each enumeration re-filters the live list. The
		/// comparison is exact and case-sensitive, so only a DisplayName of exactly "Completed" is
		/// hidden.
		/// </summary>
		public IEnumerable<INavigatable> TabNavigatables => base.Navigatables.Where((INavigatable n) => !n.DisplayName.Equals("Completed"));

		public ObservableResourceMap LocalizedStrings
		{
			get
			{
				// The base GetValue/SetValue take the property as an expression. The same pattern
				// backs each bound property below.
				return GetValue(() => LocalizedStrings);
			}
			set
			{
				SetValue(() => LocalizedStrings, value);
			}
		}

		public HorizontalAlignment ButtonPannelHorizontal
		{
			get
			{
				return GetValue(() => ButtonPannelHorizontal);
			}
			set
			{
				SetValue(() => ButtonPannelHorizontal, value);
			}
		}

		public Visibility ShowZenleRenPicture
		{
			get
			{
				return GetValue(() => ShowZenleRenPicture);
			}
			set
			{
				SetValue(() => ShowZenleRenPicture, value);
			}
		}

		public HorizontalAlignment ZenleRenPicturePosition
		{
			get
			{
				return GetValue(() => ZenleRenPicturePosition);
			}
			set
			{
				SetValue(() => ZenleRenPicturePosition, value);
			}
		}

		public CornerRadius ZenleRenPictureCornerRadius
		{
			get
			{
				return GetValue(() => ZenleRenPictureCornerRadius);
			}
			set
			{
				SetValue(() => ZenleRenPictureCornerRadius, value);
			}
		}

		public string Common_SkipTxt
		{
			get
			{
				return GetValue(() => Common_SkipTxt);
			}
			set
			{
				SetValue(() => Common_SkipTxt, value);
			}
		}

		private int rightToLeftOffset = 600;

		private int rightToLeftScale = -1;

		public int RightToLeftOffset { get; set; }

		/// <summary>
		/// Backed by rightToLeftScale, which starts at -1.
		/// </summary>
		public int RightToLeftScale { get => rightToLeftScale; set => rightToLeftScale = value; }

		public bool IsUserInteracted { get; set; }

		/// <summary>
		/// 建構子
		/// </summary>
		public CalveVioPageViewModel()
		{
			ButtonPannelHorizontal = HorizontalAlignment.Right;
			CultureResources.PopulateDataProviders();
			LocalizedStrings = new ObservableResourceMap("Resources");
			// The filtered sequence raises no change events of its own. Any add or remove on the
			// base list therefore raises PropertyChanged for TabNavigatables, so bindings read it
			// again.
			base.Navigatables.CollectionChanged += delegate
			{
				OnPropertyChanged("TabNavigatables");
			};
			SetIsHelloRegistryCommand = new RelayCommand(SetIsHelloRegistry);
			CloseWindowCommand = new RelayCommand(delegate
			{
				SetIsHelloRegistry();
				// Only a ZenleRen page logs and sends an event; any other page goes straight to
				// OnExit.
				if (base.CurrentNavigatable is ZenleRenTotalPageViewModel)
				{
					Logger.WriteLog("ZenleRen close window", ".ctor", 104);
					// The event name comes from the visual state and from IsQuicktip. For example,
					// "SwitchRegister" with IsQuicktip true sends
					// QuickTips_ZENLEREN_Register_BackToHome. Any other state sends nothing.
					switch (base.CurrentNavigatable.VisualState)
					{
					case "SwitchGet":
						if (CalveVioApp.Instance.IsQuicktip)
						{
							HelloBI_API.SendBIEvent("QuickTips_ZENLEREN_Install_BackToHome", BI_BEHAVIOR.Click, BI_PAGES.TALDENO_MAIN, BI_SUBJECTS.TALDENO_MAIN);
						}
						else
						{
							HelloBI_API.SendBIEvent("MAIN_ZENLEREN_Install_BackToHome", BI_BEHAVIOR.Click, BI_PAGES.TALDENO_MAIN, BI_SUBJECTS.TALDENO_MAIN);
						}
						break;
					case "SwitchRegister":
						if (CalveVioApp.Instance.IsQuicktip)
						{
							HelloBI_API.SendBIEvent("QuickTips_ZENLEREN_Register_BackToHome", BI_BEHAVIOR.Click, BI_PAGES.TALDENO_MAIN, BI_SUBJECTS.TALDENO_MAIN);
						}
						else
						{
							HelloBI_API.SendBIEvent("MAIN_ZENLEREN_Register_BackToHome", BI_BEHAVIOR.Click, BI_PAGES.TALDENO_MAIN, BI_SUBJECTS.TALDENO_MAIN);
						}
						break;
					case "SwitchFinished":
						if (CalveVioApp.Instance.IsQuicktip)
						{
							HelloBI_API.SendBIEvent("QuickTips_ZENLEREN_Upgrade_BackToHome", BI_BEHAVIOR.Click, BI_PAGES.TALDENO_MAIN, BI_SUBJECTS.TALDENO_MAIN);
						}
						else
						{
							HelloBI_API.SendBIEvent("MAIN_ZENLEREN_Upgrade_BackToHome", BI_BEHAVIOR.Click, BI_PAGES.TALDENO_MAIN, BI_SUBJECTS.TALDENO_MAIN);
						}
						break;
					}
				}
				// The current page's OnExit runs before the promotion window is closed.
				base.CurrentNavigatable.OnExit(this, null);
				CalveVioApp.Instance.ClosePromotionWindow();
			});
			IsUserInteracted = false;
			RightToLeftOffset = 500;
			// The page is built last, after the commands and properties are set, so its bindings
			// see those values once DataContext is assigned.
			Page = new CalveVioPage();
			Page.DataContext = this;
		}

		/// <summary>
		/// 首頁Navigate的動作
		/// </summary>
		public void NavigateFirst()
		{
			// FirstOrDefault gives null on an empty list, and PageType is then read from null.
			// Navigatables must therefore be filled before this is called.
			base.CurrentNavigatable = base.Navigatables.FirstOrDefault();
			Page.MainFrame.Navigate(base.CurrentNavigatable.PageType);
		}

		/// <summary>
		/// RelayCommand 物件
		/// </summary>
		public RelayCommand SetIsHelloRegistryCommand { get; private set; }

		/// <summary>
		/// RelayCommand funciton
		/// </summary>
		public void SetIsHelloRegistry()
		{
			// Only sets IsUserInteracted; CloseWindowCommand calls it first.
			IsUserInteracted = true;
		}

		/// <summary>
		/// RelayCommand 物件
		/// </summary>
		public RelayCommand CloseWindowCommand { get; private set; }
	}
}
