/*
 * Shows the FAQ categories for the current model and routes the user on from them. On load the
 * page fetches the category list, binds it to FAQClassGv, and either marks that categories exist
 * or falls back to the old FAQ page through GotoOldFAQ. Picking a category goes through
 * FAQClassGv_SelectionChanged, which the key and mouse handlers also call directly. An empty
 * category is stored in NewServiceInfor and the page navigates to the service policy page. A
 * category with items opens QuestionListDlg modally instead. Page_SizeChanged switches among three
 * layouts by width and keeps WinWidth in step with ActualWidth.
 */
using CydaVia;
using CydaVia.Api;
using CustomerSupport.NewServiceFlow;
using CustomerSupport.NewServiceFlow.Api;
using CustomerSupport.Resources.Strings;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using Windows.UI.ViewManagement;

namespace CustomerSupport.Faq
{
    /// <summary>
    /// Interaction logic for FAQ2Page.xaml
    /// </summary>
    public partial class FAQ2Page : Page
    {
        /// <summary>
        /// Shared root object from CustomerSupportRoot.Instance(), assigned in the constructor and
        /// used for navigation, logging and BI events throughout the page.
        /// </summary>
        readonly CustomerSupportRoot Root = null;

        /// <summary>
        /// Registered as a dependency property named WinWidth with default 0.0 so it can take part
        /// in binding; Page_SizeChanged writes ActualWidth into it.
        /// </summary>
        public static DependencyProperty WinWidthProperty = DependencyProperty.Register("WinWidth",
        typeof(double), typeof(FAQ2Page), new PropertyMetadata(0.0));

        /// <summary>
        /// Last layout applied by Page_SizeChanged; starting at None makes the first width change
        /// apply one of Full, Normal or Narrow.
        /// </summary>
        String LayoutType = "None";
        private List<FaqCategory> FaqCategoryList;


        public FAQ2Page()
        {
            InitializeComponent();
            this.Root = CustomerSupportRoot.Instance();
            this.FlowDirection = Root.FlowDirection;
            CustomerSupportRoot.SetLanguageDisplay(this);
        }

        /// <summary>
        /// Clears the category, sub-item and NoCategory state in NewServiceInfor before navigating,
        /// so the old FAQ page starts without a stale selection. A non-empty Errors also sends an
        /// error-log BI event, e.g. model X gives the label FAQ_Device_Error_X; the empty default
        /// sends nothing.
        /// </summary>
        private void GotoOldFAQ(String Errors="")
        {
            NewServiceInfor.Instance().Category = null;
            NewServiceInfor.Instance().SubItem = null;
            NewServiceInfor.Instance().NoCategory = false;
            Root.NavigateToPageForChild(Root.FAQPageOldPath);
            //記錄無法調用 Faq2 APi的機種
            if (!string.IsNullOrEmpty(Errors))
            {
                Root.BISendEvent(BI.Event.Defines.BI_SUBJECTS.TALDENO_CUSTOMER_SUPPORT, "" + String.Format("FAQ_Device_Error_{0}", Errors), BI.Event.Defines.BI_BEHAVIOR.ErrorLog, BI.Event.Defines.BI_PAGES.TALDENO_CUSTOMER_CONTACTASUS);
            }
        }


        private void FAQClassGv_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Return)
            {
                // Passes null event args; the handler reads only the sender, so this re-runs the
                // selection logic for the current item.
                FAQClassGv_SelectionChanged(sender, null);
            }
        }

        /// <summary>
        /// Re-running the selection on mouse up lets a click on the already selected item open it
        /// again, since SelectionChanged does not fire when the selection stays the same.
        /// </summary>
        private void FAQClassGv_MouseUp(object sender, MouseButtonEventArgs e)
        {
            //classListBox was unselect then selected
            FAQClassGv_SelectionChanged(sender, null);
        }

        /// <summary>
        /// The sender must be a ListBox holding FaqCategory items; anything else, an empty list or
        /// no selection returns without effect.
        /// </summary>
        private void FAQClassGv_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var listbox = sender as ListBox;
            //no Data or no item will return
            if (listbox == null || listbox.Items.Count < 1) return;

            var selectedItem = listbox.SelectedItem as FaqCategory;
            if (selectedItem == null) return;
            //get service category item by item
            if (selectedItem.FaqItemList.Count == 0)
            {
                // The category is stored with SubItem cleared before navigating, and this page's
                // path is passed as the second argument.
                NewServiceInfor.Instance().Category = selectedItem;
                NewServiceInfor.Instance().SubItem = null;
                Root.NavigateToPageForChild(Root.ContactBriveriaServicePolicyModelPagePath, Root.FAQ2PagePath);

            }
            else
            {
                QuestionListDlg dlg = new QuestionListDlg(Root, selectedItem);
                // Choosing a question in the dialog raises ClickSubItem, handled by
                // OnClickSubItem.
                dlg.ClickSubItem += OnClickSubItem;

                // ShowDialog blocks until the dialog closes, so the call with 2 runs before the
                // dialog is shown and the call with 0 runs only after it returns.
                Root.EventAppLoadingPageShowForChild(2, string.Empty);
                AutomationProperties.SetName(dlg, Strings.PopoutTitle);
                dlg.ShowDialog();
                Root.EventAppLoadingPageShowForChild(0, string.Empty);
            }

        }




        /// <summary>
        /// Navigates to the same service policy page as an empty category does; it does not touch
        /// NewServiceInfor itself.
        /// </summary>
        public void OnClickSubItem(FaqSubItem subItem)
        {
            Root.NavigateToPageForChild(Root.ContactBriveriaServicePolicyModelPagePath, Root.FAQ2PagePath);
        }


        private async void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The progress layout stays visible during the fetch and is hidden at the end whether
            // the load succeeded, came back empty or failed.
            PbLayout.Visibility = Visibility.Visible;
            try
            {
                AppBarLayout.Text = Strings.FaqQuestionBtn_Content + "-" + CustomerSupportPlugin.ModelName;
                // Requests categories with filter value 2 for the current model name.
                FaqCategoryList = await ApiUtility.GetResults<List<FaqCategory>>(new GetFaqFilters("2", CustomerSupportPlugin.ModelName, null));
                FAQClassGv.ItemsSource = FaqCategoryList;
                // Selects the first category and gives keyboard focus to its container;
                // ContainerFromIndex can return null when no container has been generated yet,
                // hence the null-conditional.
                FAQClassGv.SelectedIndex = 0;
                if (FAQClassGv.Items.Count > 0) {
                    (FAQClassGv.ItemContainerGenerator.ContainerFromIndex(0) as ListBoxItem)?.Focus();
                }
                // An empty list means there are no categories for this model, so the old FAQ is
                // shown and the model name is logged as an error; otherwise NoCategory is set to
                // true.
                if(FaqCategoryList.Count == 0) {
                    GotoOldFAQ(CustomerSupportPlugin.ModelName);
                } else {
                    NewServiceInfor.Instance().NoCategory = true;
                }
                   
            }
            catch (Exception ex)
            {
                Root.Log("Init Support Category Page " + ex.Message + ex.StackTrace);
                // Any failure in fetching or binding also falls back to the old FAQ, but without
                // the model error event.
                GotoOldFAQ();
            }
            finally {
                // The page-entry BI event is sent whether the load succeeded or not.
                Root.BISendEvent(BI.Event.Defines.BI_SUBJECTS.TALDENO_CUSTOMER_SUPPORT, "FAQ_Device", BI.Event.Defines.BI_BEHAVIOR.EnterPage, BI.Event.Defines.BI_PAGES.TaldeNo_CUSTOMER_SUPPORT_MAIN);
            }
            PbLayout.Visibility = Visibility.Hidden;
        }

        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {

        }

        public double WinWidth
        {
            get
            { return (double)GetValue(WinWidthProperty); }
            set
            { SetValue(WinWidthProperty, value); }
        }

        private void Page_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // WinWidth is updated on every size change, including height-only ones, before the
            // width check returns early.
            WinWidth = ActualWidth;
            if (!e.WidthChanged) return;
            double width = e.NewSize.Width;
            //<1600  640 - 1600  <640
            if (width > 1600)
            {
                if (LayoutType != "Full")
                {
                    LayoutType = "Full";
                    RightPattern.RightPatternImageVisibility = Visibility.Visible;
                    DisplayIconAndLeft(true);
                }
            }
            else if (width > 640)
            {
                if (LayoutType != "Normal")
                {
                    LayoutType = "Normal";
                    DisplayIconAndLeft(true);
                    RightPattern.RightPatternImageVisibility = Visibility.Visible;
                }
            }
            else
            {
                if (LayoutType != "Narrow")
                {
                    LayoutType = "Narrow";
                    DisplayIconAndLeft(false);
                    RightPattern.RightPatternImageVisibility = Visibility.Collapsed;
                }
            }

        }

        /// <summary>
        /// Toggles only titleIcon.
        /// </summary>
        private void DisplayIconAndLeft(bool bShow)
        {
            titleIcon.Visibility = (bShow) ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
