/*
 * Drives a WPF page that loads a list of product lines, shows the first six in a main grid, and
 * keeps the rest and the commercial items in an expandable section. Page_Loaded awaits the product
 * data, fills the grids and focuses the first entry, while Page_SizeChanged switches visual states
 * by width. Picking a line by selection change, mouse-up or key press stores it in the shared
 * NewServiceInfor instance, clears the series and product, and navigates to model selection or
 * category pages depending on a static flag. Every pick then sends an analytics event. Buttons
 * open the hotline, mail, express code and chat flows through the shared CustomerSupportRoot
 * instance.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CustomerSupport.NewServiceFlow.Api;
using CydaVia;
using CydaVia.Api;
using System.Diagnostics;
using System.Runtime.InteropServices;
using VelraLio.CustomControls.DropDownMenu;
using VelraLio.CustomControls.CustomScrollViewer;

namespace CustomerSupport.NewServiceFlow
{
    /// <summary>
    /// Interaction logic for ContactBriveriaLobby.xaml
    /// </summary>
    public partial class ContactBriveriaLobby : Page
    {
        /// <summary>
        /// Shared root singleton taken in the constructor; all navigation, logging and analytics
        /// calls go through it.
        /// </summary>
        private CustomerSupportRoot Root;
        private readonly string ClassName = "ContactBriveriaLobby";
        /// <summary>
        /// Product data from the API call in Page_Loaded; it stays null until that call completes.
        /// </summary>
        private CPDLines PDlist;
        private List<string> CSButtonBoxList = new List<string>();
        /// <summary>
        /// Last visual state applied by Page_SizeChanged, so a state is only entered when the width
        /// crosses into another band; it starts as NONE, so the first width change always applies
        /// one.
        /// </summary>
        private string LayoutType = "NONE";
        private string MenuStatus = "NONE";

        public ContactBriveriaLobby()
        {
            InitializeComponent();
            // Root must be set before FlowDirection is read from it and before any handler uses
            // it.
            Root = CustomerSupportRoot.Instance();
            FlowDirection = Root.FlowDirection;
            InitUI();
            CustomerSupportRoot.SetLanguageDisplay(this);
        }

        private void InitUI()
        {
            // Hooked in code rather than markup; only width changes affect the layout state.
            SizeChanged += Page_SizeChanged;
        }

        private void Page_Initialized(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Points each product and commercial item at a bundled image named after its Id when the
        /// resource lookup succeeds, and leaves ImgUrl as it was otherwise. For Id 42 the candidate
        /// is the base URI followed by 42.png. An exception from the lookup is caught and logged
        /// per item, so one failure does not stop the loop.
        /// </summary>
        private void ReplaceImageURI(CPDLines PDlist)
        {
            string imageSourceBaseURI = "pack://application:,,,/IxnoBex;component/NewServiceFlow/Image/";
            if (PDlist != null)
            {
                //Handle Product Image.
                if (PDlist.Products != null && PDlist.Products.Count > 0)
                {
                    foreach (ProductLineItem item in PDlist.Products)
                    {
                        string tmp_uri = imageSourceBaseURI + item.Id + ".png";
                        try
                        {
                            if (Application.GetResourceStream(new Uri(tmp_uri)) != null)
                            {
                                item.ImgUrl = tmp_uri;
                            }
                        }
                        catch (Exception)
                        {
                            Root.Log("Need the product image for " + item.Name + " " + item.Id);
                        }
                    }
                }
                //Handle Commercial List.
                if (PDlist.Commercial != null && PDlist.Commercial.Count > 0)
                {
                    foreach (ProductLineItem item in PDlist.Commercial)
                    {
                        string tmp_uri = imageSourceBaseURI + item.Id + ".png";
                        try
                        {
                            if (Application.GetResourceStream(new Uri(tmp_uri)) != null)
                            {
                                item.ImgUrl = tmp_uri;
                            }
                        }
                        catch (Exception)
                        {
                            Root.Log("Need the product image for " + item.Name + " " + item.Id);
                        }
                    }
                }
            }
        }

        private async void Page_Loaded(object sender, RoutedEventArgs e)
        {
            #region Set Language
            CommercialTb.Text = CustomerSupport.Resources.Strings.Strings.CommercialProduct;
            #endregion
            // The progress layout stays visible while the data call is awaited and is hidden after
            // the try block whether loading succeeded or failed.
            NoDataLayout.Visibility = Visibility.Hidden;
            PbLayout.Visibility = Visibility.Visible;
            try
            {
                #region Set Language
                ShowMoreProductTb.Text = CustomerSupport.Resources.Strings.Strings.MoreProducts_Text;
                SelectProductTb.Text = CustomerSupport.Resources.Strings.Strings.SelectYourProduct_Text;
                SelectProductHint.Text = CustomerSupport.Resources.Strings.Strings.WelcomeOnlineCustomerService;
                #endregion
                // Any exception from the request or from filling the grids is caught below,
                // logged, and shown as the no-data layout.
                PDlist = await ApiUtility.GetResults<CPDLines>(new GetPDLine());

                // Splits the list at six. With 10 products, items 0 to 5 go to the main grid,
                // items 6 to 9 go to the secondary grid, and its panel is shown. With 6 or fewer,
                // all items go to the main grid and the panel stays hidden.
                if (PDlist.Products.Count > 6)
                {
                    ProductLineGv.ItemsSource = PDlist.Products.Take(6).ToList();
                    OtherProductGv.ItemsSource = PDlist.Products.Skip(6).ToList();
                    OtherProductLineSP.Visibility = Visibility.Visible;
                }
                else
                {
                    ProductLineGv.ItemsSource = PDlist.Products;
                    OtherProductLineSP.Visibility = Visibility.Hidden;
                }

                CommercialGv.ItemsSource = PDlist.Commercial;

                if (ProductLineGv.Items.Count > 0)
                {
                    ProductLineGv.SelectedIndex = 0;
                    // UpdateLayout generates the item containers so ContainerFromIndex can return
                    // the first one for keyboard focus; without it the container may be null, and
                    // the focus call is then skipped.
                    ProductLineGv.UpdateLayout();
                    (ProductLineGv.ItemContainerGenerator.ContainerFromIndex(0) as ListBoxItem)?.Focus();
                }
            }
            catch (Exception error)
            {
                Root.Log("Init the NSF product line Page " + error.Message + error.StackTrace);
                NoDataLayout.Visibility = Visibility.Visible;
            }
            PbLayout.Visibility = Visibility.Hidden;
        }

        private void Page_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Only width drives the layout. Above 1600 is Full, above 640 up to 1600 is Normal,
            // and 640 or less is Narrow. For example, width 800 selects Normal, and a resize to
            // 900 changes nothing because LayoutType already matches.
            if (e.WidthChanged == true)
            {
                if (e.NewSize.Width > 1600)
                {
                    if (this.LayoutType != "Full")
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, "To Full", "Page_SizeChanged");
                        // Passing false applies the state without animated transitions.
                        VisualStateManager.GoToElementState(this, "Full", false);
                        this.LayoutType = "Full";
                        return;
                    }
                }
                else if (e.NewSize.Width > 640)
                {
                    if (this.LayoutType != "Normal")
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, "To Normal", "Page_SizeChanged");
                        VisualStateManager.GoToElementState(this, "Normal", false);
                        this.LayoutType = "Normal";
                        return;
                    }
                }
                else if (this.LayoutType != "Narrow")
                {
                    MetroEventSource.Log.FunctionInner(ClassName, "To Narrow", "Page_SizeChanged");
                    VisualStateManager.GoToElementState(this, "Narrow", false);
                    this.LayoutType = "Narrow";
                }
            }
        }

        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {

        }

        private void AppBarLayout_ClickRecordBtn(object sender, RoutedEventArgs e)
        {
        }

        private async void HotlineBtn_Click(object sender, RoutedEventArgs e)
        {

            // The analytics event is sent only after the hotline call has completed.
            await Root.OpenLocalHotline();
            Root.BISendEvent(BI.Event.Defines.BI_SUBJECTS.TALDENO_CUSTOMER_SUPPORT, "Customer_contactBRIVERIA_callus_web",
                BI.Event.Defines.BI_BEHAVIOR.Click, BI.Event.Defines.BI_PAGES.TALDENO_CUSTOMER_CONTACTASUS,
                "3", string.Empty, 1);
        }

        private async void MailBtn_Click(object sender, RoutedEventArgs e)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, nameof(MailBtn_Click));
            // The progress layout covers the page while the mail flow loads. The call receives the
            // lobby path, the top page and the analytics event name for this action.
            PbLayout.Visibility = Visibility.Visible;
            await Root.LoadEMail(Root.ContactBriveriaNewLobbyPath, Root.NSFTopPage,
                "Customer_contactBRIVERIA_mailus_web");
            PbLayout.Visibility = Visibility.Hidden;
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, nameof(MailBtn_Click));
        }

        private async void ExpressCodeBtn_Click(object sender, RoutedEventArgs e)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "ExpressCodeBtn_Click");
            // NavigateToPageForChild is not awaited, so the progress layout is shown and hidden
            // within the same synchronous call.
            PbLayout.Visibility = Visibility.Visible;
            Root.NavigateToPageForChild(Root.ContactExpressCodePath, Root.ContactBriveriaNewLobbyPath);
            PbLayout.Visibility = Visibility.Hidden;
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "ExpressCodeBtn_Click");
        }

        private void TitleButtonList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Follows the same flow as ProductLineGv_SelectionChanged and also logs the chosen line.
        /// Mouse-up and Enter call it with null event args, so it reads only the sender's current
        /// SelectedItem.
        /// </summary>
        private void MoreOptionGv_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var gv = sender as ListBox;
            if (gv == null || gv.Items.Count < 1)
            {
                return;
            }
            var item = gv.SelectedItem as ProductLineItem;
            if (item == null)
            {
                return;
            }

            // A new line resets Series and Product so choices made for an earlier line are not
            // carried into the next page.
            NewServiceInfor.Instance().CurrentProductLine = item;
            NewServiceInfor.Instance().Series = null;
            NewServiceInfor.Instance().Product = null;
            // The static flag picks the next page. When it is set, the model page's cached data is
            // cleared first and model selection opens; otherwise the category page opens.
            if (NewServiceInfor.EnableModelSelection)
            {
                ModelSelectionPage.ClearCacheData();
                Root.Log("NSF Enter " + item.GlobalName + " " + item.Id);
                Root.NavigateToPageForChild(Root.ContactBriveriaModelSelectionPath,
                                Root.ContactBriveriaNewLobbyPath);
            }
            else
            {
                Root.NavigateToPageForChild(Root.ContactLorneTorCategoryPagePath,
                                Root.ContactBriveriaNewLobbyPath);
            }

            // The event name ends with the line's GlobalName, so each product line is reported
            // under its own name.
            Root.BISendEvent(BI.Event.Defines.BI_SUBJECTS.TALDENO_CUSTOMER_SUPPORT, string.Format("Customer_contactBRIVERIA_Select_{0}", item.GlobalName),
                    BI.Event.Defines.BI_BEHAVIOR.Click, BI.Event.Defines.BI_PAGES.TALDENO_CUSTOMER_CONTACTASUS,
                    "3", string.Empty, 1);

        }

        private void MoreOptionGv_KeyDown(object sender, KeyEventArgs e)
        {
            // Unlike the main grid, only Enter triggers the selection here, not Space.
            if (e.Key == Key.Enter)
            {
                MoreOptionGv_SelectionChanged(sender, null);
            }
        }

        private void MoreOptionGv_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Re-running the selection logic on mouse-up lets a click on the item that is already
            // selected still navigate, since WPF raises no SelectionChanged for it.
            MoreOptionGv_SelectionChanged(sender, null);
        }
        private void ShowMoreProductCheckBtn_Click(object sender, RoutedEventArgs e)
        {
            // Toggles the expander state by hand and mirrors it onto the commercial title, the
            // commercial grid and the other-products grid. Hidden keeps their layout space
            // reserved.
            ShowMoreProductCheckBtn.IsExpanded = !ShowMoreProductCheckBtn.IsExpanded;
            if (ShowMoreProductCheckBtn.IsExpanded == false)
            {
                CommercialTb.Visibility = Visibility.Hidden;
                CommercialGv.Visibility = Visibility.Hidden;
                OtherProductGv.Visibility = Visibility.Hidden;
            }
            else
            {
                CommercialTb.Visibility = Visibility.Visible;
                CommercialGv.Visibility = Visibility.Visible;
                OtherProductGv.Visibility = Visibility.Visible;
            }
        }

        private void ProductLineGv_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var gv = sender as ListBox;
            if (gv == null || gv.Items.Count < 1)
            {
                return;
            }
            var item = gv.SelectedItem as ProductLineItem;
            if (item == null)
            {
                return;
            }

            // Later pages get the chosen line through the NewServiceInfor singleton.
            NewServiceInfor.Instance().CurrentProductLine = item;
            NewServiceInfor.Instance().Series = null;
            NewServiceInfor.Instance().Product = null;
            if (NewServiceInfor.EnableModelSelection)
            {
                ModelSelectionPage.ClearCacheData();
                Root.NavigateToPageForChild(Root.ContactBriveriaModelSelectionPath,
                                            Root.ContactBriveriaNewLobbyPath);
            }
            else
            {
                Root.NavigateToPageForChild(Root.ContactLorneTorCategoryPagePath,
                            Root.ContactBriveriaNewLobbyPath);
            }

            Root.BISendEvent(BI.Event.Defines.BI_SUBJECTS.TALDENO_CUSTOMER_SUPPORT, string.Format("Customer_contactBRIVERIA_Select_{0}", item.GlobalName),
                    BI.Event.Defines.BI_BEHAVIOR.Click, BI.Event.Defines.BI_PAGES.TALDENO_CUSTOMER_CONTACTASUS,
                    "3", string.Empty, 1);


        }

        private void ProductLineGv_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Same reason as MoreOptionGv_MouseUp: a click on the first item, which Page_Loaded
            // preselects, would otherwise not navigate.
            ProductLineGv_SelectionChanged(sender, null);
        }

        private void ProductLineGv_KeyDown(object sender, KeyEventArgs e)
        {
            // Both Enter and Space confirm the current selection in the main grid.
            if (e.Key == Key.Enter || e.Key == Key.Space)
            {
                ProductLineGv_SelectionChanged(sender, null);
            }
        }

        private void ChatBtn_Click(object sender, RoutedEventArgs e)
        {
            // Stores a fixed chat address in the shared state before navigating to the chat page.
            NewServiceInfor.Instance().OnlineChatUrl = "https://livechat-test.example/chat/#/?country=US";
            Root.NavigateToPageForChild(Root.ContactOnlineChatPath,
                                        Root.ContactBriveriaNewLobbyPath);
        }
    } //Class

} //NameSpace
