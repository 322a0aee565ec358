/*
 * Lets the user pick a product series and then a model within the product line chosen earlier, and
 * hands that choice to the next page through the NewServiceInfor singleton. On load the page sets
 * a help link from highlight links fetched for the product line, then either restores both
 * drop-downs from static caches or fetches the series list. Choosing a series fetches its models
 * into the second drop-down. Key-up handlers filter each drop-down against its cached full list,
 * and drop-down-closed handlers clear text that names no item exactly. The static caches outlive
 * page instances, so a new page shows the earlier lists until ClearCacheData is called.
 */
namespace CustomerSupport.NewServiceFlow
{
    using CydaVia.Api;
    using NewServiceFlow.Api;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    /// <summary>
    /// Interaction logic for ModelSelectionPage.xaml
    /// </summary>
    public partial class ModelSelectionPage : Page
    {
        /// <summary>
        /// Root
        /// </summary>
        private readonly CustomerSupportRoot Root;

        /// <summary>
        /// product line id
        /// </summary>
        private string ProductLineId;        

        /// <summary>
        /// product line
        /// </summary>
        private ProductLineItem ProductLine;

        /// <summary>
        /// cache pd level data
        /// </summary>
        private static CPDLevel PdLevel2 = null;

        /// <summary>
        /// cache combox data
        /// </summary>
        private static List<PDLevelItem> SavedPDLevelItems;

        /// <summary>
        /// save the pd index
        /// </summary>
        private static int SavedPDLevelIndex = -1;

        /// <summary>
        /// cache model data list
        /// </summary>
        private static List<ProductItem> SavedProductItems;

        /// <summary>
        /// save the model index
        /// </summary>
        private static int SavedModelIndex = -1;

        /// <summary>
        /// find model url
        /// </summary>
        private string FindModelUrl;

        /// <summary>
        /// Nulls the cached series response and both cached lists, so the next Page_Loaded fetches
        /// again. The two saved indexes are left as they are; they are read only on the restore
        /// path, which needs PdLevel2 to be set.
        /// </summary>
        public static void ClearCacheData()
        {
            ModelSelectionPage.SavedPDLevelItems = null;
            ModelSelectionPage.SavedProductItems = null;
            ModelSelectionPage.PdLevel2 = null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ModelSelectionPage"/> class.
        /// </summary>
        public ModelSelectionPage()
        {
            this.InitializeComponent();
            this.Root = CustomerSupportRoot.Instance();

            // keep layout
            this.FlowDirection = this.Root.FlowDirection;

            // The product line must already be set in the singleton by an earlier step, because
            // its Id is read straight away and a null would throw inside the constructor.
            this.ProductLine = NewServiceInfor.Instance().CurrentProductLine;
            this.ProductLineId = this.ProductLine.Id;
            CustomerSupportRoot.SetLanguageDisplay(this);

        }
        /// <summary>
        /// Loaded
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private async void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // An async void handler has no caller that awaits it, so every failure from the
            // awaited requests is caught and logged here. A failure stops the load at that step,
            // and the drop-downs stay as they were.
            try
            {
                this.ProducSerialList.Focus();
                this.FindResource("CommonHyperlinkButtonStyle");
                this.TopPathHb.Content = CustomerSupport.Resources.Strings.Strings.SelectYourProduct_Text;

                this.OperationTb.Text = CustomerSupport.Resources.Strings.Strings.SelectProductSeriesProduct_Text;
                this.OperationTb2.Text = CustomerSupport.Resources.Strings.Strings.SelectProductSeriesProduct_Text;
                this.ProductLineTb.Text = this.ProductLine.Name;
                this.NextBtn.Content = CustomerSupport.Resources.Strings.Strings.TipsForNextButton;

                // This request runs on every load, before the cache check, so restored pages also
                // wait for it. If it throws, the catch skips all the later steps, including the
                // filling of the series list.
                List<HighlightLinkItem> highlightLinkItems = await ApiUtility.GetResults<List<HighlightLinkItem>>(new GetHighlightLink(this.ProductLineId, "1"));

                // Find modle, find at 《Customers Help Device》
                FindModelUrl = "https://www.vendor.example/support/Article/565";
                // The hard-coded default link stays unless a returned link's URL contains the
                // fixed fragment, and the first such link wins. A null result makes the foreach
                // throw, which the outer catch logs.
                foreach (var item in highlightLinkItems)
                {

                    if (item.Url.Contains("565"))
                    {
                        FindModelUrl = item.Url;
                        break;
                    }
                }

                this.FindModelRHb.NavigateUri = this.FindModelUrl;
                this.ProducSerialList.Focus();

                // PdLevel2 serves as the flag that series data has already been fetched. When it
                // is set, both drop-downs are rebuilt from the static caches, no request is made,
                // and the method returns early.
                if (ModelSelectionPage.PdLevel2 != null)                 
                {
                    if (ModelSelectionPage.SavedPDLevelItems != null)
                    {
                        // The handler is detached while the source and saved index are applied, so
                        // restoring does not run ProducSerialList_SelectionChanged. That handler
                        // would fetch the models again and clear the model selection.
                        this.ProducSerialList.SelectionChanged -= this.ProducSerialList_SelectionChanged;
                        this.ProducSerialList.ItemsSource = ModelSelectionPage.SavedPDLevelItems;
                        this.ProducSerialList.IsEnabled = true;

                        this.ProducSerialList.SelectedIndex = ModelSelectionPage.SavedPDLevelIndex;
                        this.ProducSerialList.SelectionChanged += this.ProducSerialList_SelectionChanged;

                    }

                    if (ModelSelectionPage.SavedProductItems != null)
                    {
                        // Detaching keeps ProducSerialModelList_SelectionChanged from running
                        // during the restore. Next is then enabled directly, even when
                        // SavedModelIndex is -1.
                        this.ProducSerialModelList.SelectionChanged -= this.ProducSerialModelList_SelectionChanged;

                        this.ProducSerialModelList.ItemsSource = ModelSelectionPage.SavedProductItems;
                        this.ProducSerialModelList.SelectedIndex = ModelSelectionPage.SavedModelIndex;

                        this.ProducSerialModelList.SelectionChanged += this.ProducSerialModelList_SelectionChanged;
                        this.ProducSerialModelList.IsEnabled = true;
                        this.NextBtn.IsEnabled = true;

                    }
                    return;
                }

                // This is the first fetch since the cache was cleared. The series list is kept
                // both as PdLevel2 and as SavedPDLevelItems, which is the full list that
                // filtering, exact matching and the search button read.
                ModelSelectionPage.PdLevel2 = await ApiUtility.GetResults<CPDLevel>(new GetPDLevel("1", this.ProductLineId, "0"));
                ModelSelectionPage.SavedPDLevelItems = ModelSelectionPage.PdLevel2.Products;

                this.ProducSerialList.ItemsSource = ModelSelectionPage.PdLevel2.Products;
                this.ProducSerialList.IsEnabled = true;
                this.ProducSerialList.SelectedIndex = -1;

                // With a single series, Next is enabled before any model is chosen, so
                // NextBtn_Click may store a null series or product.
                if (ModelSelectionPage.PdLevel2.Products.Count == 1)
                {
                    this.NextBtn.IsEnabled = true;
                }

                // The model drop-down starts empty and disabled, and stays that way until a series
                // is selected and its models arrive.
                List<ProductItem> productItems = new List<ProductItem>();
                this.ProducSerialModelList.ItemsSource = productItems;
                this.ProducSerialModelList.SelectedIndex = -1;
                this.ProducSerialModelList.IsEnabled = false;

            }
            catch (Exception ex)
            {
                this.Root.Log("Loaded the model selection page exception: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Unloaded
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// product series selection changed
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private async void ProducSerialList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Marking the routed SelectionChanged event handled stops it from bubbling to parent
            // elements.
            e.Handled = true;
            bool modelsLoaded = false;

            try
            {
                this.ProducSerialModelList.IsEnabled = false;
                // The index is mapped back into the full cached list rather than taken from the
                // possibly filtered source. For example, if cached [A,B,C] is filtered to [C],
                // SelectedIndex 0 is saved as 2, which is the index the restore path applies to
                // the full list. With no selection, IndexOf(null) gives -1.
                ModelSelectionPage.SavedPDLevelIndex = ModelSelectionPage.SavedPDLevelItems != null ? ModelSelectionPage.SavedPDLevelItems.IndexOf(this.ProducSerialList.SelectedItem as PDLevelItem) : this.ProducSerialList.SelectedIndex;
                this.Root.Log(string.Format("ProducSerial ${0} ", this.ProducSerialList.SelectedIndex));

                if (this.ProducSerialList.SelectedIndex != -1)
                {
                    // SelectedIndex is not -1 here, so the item exists. A source item of another
                    // type would make item null and throw, and the catch would log it.
                    PDLevelItem item = this.ProducSerialList.SelectedItem as PDLevelItem;
                    this.Root.Log("ProducSerial $" + item.Name + " $" + item.Id);

                    //GetPD to pull model
                    CPDLevel PdLevel3 = await ApiUtility.GetResults<CPDLevel>(new GetPDLevel("2", item.Id, "1"));
                    
                    // Product First product item
                    ProductItem szFirstItem = new ProductItem();
                    szFirstItem.PDId = "";
                    szFirstItem.PDName = CustomerSupport.Resources.Strings.Strings.ProductModel_Text;

                    // The fetched models become both the shown source and the SavedProductItems
                    // cache, replacing the models of any earlier series. Clearing the selection
                    // runs ProducSerialModelList_SelectionChanged when a selection existed; it
                    // saves -1 and may disable Next.
                    this.ProducSerialModelList.ItemsSource = PdLevel3.Product;
                    ModelSelectionPage.SavedProductItems = PdLevel3.Product;

                    this.ProducSerialModelList.SelectedIndex = -1;
                    this.ProducSerialModelList.IsEnabled = true;
                    modelsLoaded = true;
                }
                else
                {
                    this.ProducSerialModelList.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {
                // Besides the plain log, an error code is reported. The finally block still leaves
                // the model list disabled because modelsLoaded is false.
                this.Root.Log("Pull Product Model failed " + ex.Message + ex.StackTrace);
                this.Root.LogError(CustomerSupport.ErrorCode.contactasus_onlineservice_03, "Pull Product Model failed");
            }
            finally
            {
                // The finally block runs on every path, including the no-selection branch and a
                // failed fetch. The model list ends up enabled only when models were loaded for
                // the selected series.
                this.ProducSerialModelList.IsEnabled = modelsLoaded;
            }
        
            this.Root.Log("ProducSerialList_SelectionChanged $" + this.ProducSerialModelList.Text);
        }

        // next button
        private void NextBtn_Click(object sender, RoutedEventArgs e)
        {
            // Either cast yields null when its drop-down has nothing selected, and nulls are
            // stored as they are. The singleton is the only way the choice leaves this page.
            PDLevelItem selectedSeries = this.ProducSerialList.SelectedItem as PDLevelItem;
            ProductItem selectedProduct = this.ProducSerialModelList.SelectedItem as ProductItem;

            NewServiceInfor.Instance().Series = selectedSeries;
            NewServiceInfor.Instance().Product = selectedProduct;
            
            this.Root.NavigateToPageForChild(Root.ContactLorneTorCategoryPagePath, Root.ContactBriveriaModelSelectionPath,null);
        }

        // check if Product model is fine
        private async void ProducSerialModelList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Stops the routed event from bubbling, as in the series handler.
            e.Handled = true;

            try
            {
                // The raw SelectedIndex of the current source is saved. After key-up filtering,
                // that is a position within the filtered list.
                ModelSelectionPage.SavedModelIndex = this.ProducSerialModelList.SelectedIndex;

                // A selected model always enables Next. A cleared selection disables it only when
                // there is more than one series, which keeps the single-series case from
                // Page_Loaded enabled. A null PdLevel2 would throw here and be logged.
                if (this.ProducSerialModelList.SelectedIndex != -1)
                {
                    this.NextBtn.IsEnabled = true;
                    return;
                }

                // reset NextBtn value
                if (ModelSelectionPage.PdLevel2.Products.Count > 1)
                {
                    this.NextBtn.IsEnabled = false;
                }

            }
            catch (Exception ex)
            {
                this.Root.Log("Pull Product Model failed " + ex.Message + ex.StackTrace);
            }
        }

        // skip button
        private void SkipButton_Click(object sender, RoutedEventArgs e)
        {
            // Skipping clears any series and model stored earlier, so the following step sees no
            // selection. It then navigates to the same destination as Next.
            NewServiceInfor.Instance().Series = null;
            NewServiceInfor.Instance().Product = null;
            this.Root.NavigateToPageForChild(Root.ContactLorneTorCategoryPagePath, Root.ContactBriveriaModelSelectionPath, null);
        }

        /// <summary>
        /// Path 
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void TopPathHb_Click(object sender, RoutedEventArgs e)
        {
            // Goes back one page, to the product line selection this page came from.
            this.Root.NavigateBack(1);
        }

        /// <summary>
        /// Looks up the NoMatchTb text block by name inside the drop-down's template. If the
        /// template has no such element or has not been applied yet, FindName returns null and
        /// nothing changes.
        /// </summary>
        private void SetNoMatch(VelraLio.CustomControls.DropDownMenu.DropDownMenu drop,bool Show)
        {
            TextBlock MatchTB = (TextBlock)drop.Template.FindName("NoMatchTb", drop);
            if (MatchTB != null)
            {
                MatchTB.Visibility = (Show) ? Visibility.Visible : Visibility.Collapsed;                                                
            }
        }

        //  to decrease since too large dataSource
        private void ProducSerialList_KeyUp(object sender, KeyEventArgs e)
        {
            this.Root.Log("ProducSerialList_KeyUp " + e.Key.ToString());
            this.Root.Log(string.Format("ProducSerialList_KeyUp {0}", ProducSerialList.IsDropDownOpen));

            // Escape closes the list and turns off staying open while editing, without touching
            // the filter.
            if (e.Key == Key.Escape)
            {
                ProducSerialList.StaysOpenOnEdit = false;
                ProducSerialList.IsDropDownOpen = false;

                return;
            }

            // Confirm and navigation keys return before filtering, so moving through the items
            // does not rebuild the list and drop the highlighted item.
            if (e.Key == Key.Return ||
                e.Key == Key.LeftAlt || e.Key == Key.RightAlt || e.Key == Key.Left || e.Key == Key.Right ||
                e.Key == Key.Up || e.Key == Key.Down)
            {
                this.Root.Log(string.Format("ProducSerialList.IsDropDownOpen {0} ", ProducSerialList.IsDropDownOpen));
                return;
            }

            // Filtering always starts from the full cached list, not the list shown now, so
            // deleting characters widens the results again. For example, typed " ab" becomes "AB",
            // which matches "ABC" and "XAB" but not "DEF". Only leading spaces are trimmed.
            List<PDLevelItem> SearchItem = new List<PDLevelItem>();
            string szMatch = this.ProducSerialList.Text.TrimStart();
            string UpKey = szMatch.ToUpper();

            this.Root.Log("searcch for ProducSerial  '" + szMatch + "'");
            SearchItem = ModelSelectionPage.SavedPDLevelItems.FindAll(
                delegate(PDLevelItem s) { return s.Name.ToUpper().Contains(UpKey); }
                );

            this.Root.Log("searcch for ProducSerial count " + SearchItem.Count.ToString());
            // The no-match text shows exactly when the filter finds nothing.
            SetNoMatch(ProducSerialList, SearchItem.Count == 0);

            // Replacing the source and clearing the selection runs
            // ProducSerialList_SelectionChanged with -1 when a series was selected. That disables
            // the model list until a series is picked again.
            this.ProducSerialList.ItemsSource = SearchItem;
            this.ProducSerialList.SelectedIndex = -1;

            if (e.Key == Key.Return)
            {
                if (this.ProducSerialList.IsDropDownOpen == false)
                {
                    this.ProducSerialList.IsDropDownOpen = true;
                }
            }
            else
            {
                // Opening the drop-down on each filtering key lets the user see the narrowed
                // results while typing.
                this.ProducSerialList.IsDropDownOpen = true;
            }
        }

        // to decrease since too large dataSource
        // to display no match box        
        private void ProducSerialModelList_KeyUp(object sender, KeyEventArgs e)
        {
            this.Root.Log("ProducSerialModelList_KeyUp " + e.Key.ToString());
            // Tab and Escape both close the list. They differ only in StaysOpenOnEdit, which Tab
            // turns off and Escape turns on.
            if (e.Key == Key.Tab)
            {
                ProducSerialModelList.StaysOpenOnEdit = false;
                ProducSerialModelList.IsDropDownOpen = false;

                return;
            }

            if (e.Key == Key.Escape)
            {
                ProducSerialModelList.StaysOpenOnEdit = true;
                ProducSerialModelList.IsDropDownOpen = false;

                return;
            }

            // This matches the series handler's skip list, except that Alt keys are filtered here.
            if (e.Key == Key.Return ||  e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Up || e.Key == Key.Down)
            {
                this.Root.Log(string.Format("ProducSerialModelList.IsDropDownOpen {0} ", ProducSerialModelList.IsDropDownOpen));
                return;
            }

            List<ProductItem> SearchItem = new List<ProductItem>();
            string szMatch = this.ProducSerialModelList.Text.TrimStart();
            string UpKey = szMatch.ToUpper();

            this.Root.Log("searcch for ProducSerialModelList '" + szMatch + "'");
            // This is the same case-insensitive substring filter as for series, applied to model
            // names from the full SavedProductItems cache.
            SearchItem = ModelSelectionPage.SavedProductItems.FindAll(
                    delegate (ProductItem s) { return s.PDName.ToUpper().Contains(UpKey); }
                    );
      
            SetNoMatch(ProducSerialModelList, SearchItem.Count == 0);
            this.Root.Log("searcch for ProducSerialModelList count " + SearchItem.Count.ToString());

            // Clearing the selection runs the model selection handler, which saves -1 and, when
            // there is more than one series, disables Next.
            this.ProducSerialModelList.ItemsSource = SearchItem;
            this.ProducSerialModelList.SelectedIndex = -1;

            if (e.Key == Key.Return)
            {
                if (this.ProducSerialModelList.IsDropDownOpen == false)
                {
                    this.ProducSerialModelList.IsDropDownOpen = true;
                }
            }
            else
            {
                this.ProducSerialModelList.IsDropDownOpen = true;
            }
        }

        private void ProducSerialList_KeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// With nothing selected, the typed text must equal a whole series name, ignoring case and
        /// leading spaces. For example, "  abc" matches "ABC" and is kept, while "AB" matches
        /// nothing, so the text is cleared and the model list is disabled. A kept match is not
        /// turned into a selection here.
        /// </summary>
        private void ProducSerialList_DropDownClosed(object sender, EventArgs e)
        {
            if (this.ProducSerialList.SelectedIndex == -1)
            {
                string szMatch = this.ProducSerialList.Text.TrimStart();
                string UpKey = szMatch.ToUpper();
                this.Root.Log("searcch for ProducSerial Close '" + szMatch + "'");

                int iCount = ModelSelectionPage.SavedPDLevelItems.FindAll(
                    delegate (PDLevelItem s) { return s.Name.ToUpper() == UpKey; }
                    ).Count;

                if (iCount == 0)
                {
                    this.ProducSerialList.Text = "";                                       
                    this.ProducSerialModelList.IsEnabled = false;
                }

                this.ProducSerialModelList.StaysOpenOnEdit = false;
            }
        }
        private void ProducSerialList_DropDownOpened(object sender, EventArgs e)
        {
            this.Root.Log("ProducSerialList_DropDownOpened '" + this.ProducSerialList.Text + "'");
        }

        /// <summary>
        /// With nothing selected, the typed text is checked for an exact name match, ignoring case.
        /// No match clears the text and disables Next, and exactly one match enables Next. Two or
        /// more equal names leave Next unchanged. A selected item always enables Next.
        /// </summary>
        private void ProducSerialModelList_DropDownClosed(object sender, EventArgs e)
        {
            if (this.ProducSerialModelList.SelectedIndex == -1)
            {
                string szMatch = this.ProducSerialModelList.Text.TrimStart();
                string UpKey = szMatch.ToUpper();
                List<ProductItem> SearchItem = new List<ProductItem>();

                this.Root.Log("searcch for ProducSerialModelList '" + szMatch + "'");
                SearchItem = ModelSelectionPage.SavedProductItems.FindAll(
                        delegate (ProductItem s) { return s.PDName.ToUpper() == UpKey; }
                        );

                if (SearchItem.Count == 0)
                {
                    this.ProducSerialModelList.Text = "";                    
                    this.NextBtn.IsEnabled = false;
                    this.Root.Log("set NextBtn disable for ProducSerialModelList");
                    
                    return;
                }

                if (SearchItem.Count == 1)
                {
                    this.NextBtn.IsEnabled = true;

                }
            }
            else
            {
                this.NextBtn.IsEnabled = true;
            }
        }
        /// <summary>
        /// The button's Tag is compared with the localized labels to tell which drop-down it
        /// serves. A closed drop-down is opened, made editable, given its full cached list again
        /// (which undoes any filter) and focused. An open one is closed.
        /// </summary>
        private void SearchBtn_Click(object sender, RoutedEventArgs e)
        {
            string szTag = (sender as Button).Tag.ToString();
            if (szTag == CustomerSupport.Resources.Strings.Strings.ProductSeries_Text)
            {
                this.Root.Log("SearchBtn_Click '" + CustomerSupport.Resources.Strings.Strings.ProductSeries_Text + "'");

                this.SetNoMatch(ProducSerialList, false);
                if (ProducSerialList.IsDropDownOpen == false)
                {

                    ProducSerialList.IsDropDownOpen = true;                    
                    ProducSerialList.IsEditable = true;

                    this.ProducSerialList.ItemsSource = ModelSelectionPage.SavedPDLevelItems;
                    this.ProducSerialList.Focus();

                }
                else
                {
                    ProducSerialList.IsDropDownOpen = false;
                }
            }else if (szTag == CustomerSupport.Resources.Strings.Strings.ProductModel_Text)
            {
                this.Root.Log("SearchBtn_Click '" + CustomerSupport.Resources.Strings.Strings.ProductModel_Text + "'");
                this.SetNoMatch(ProducSerialModelList, false);
                if (ProducSerialModelList.IsDropDownOpen == false)
                {
                    ProducSerialModelList.IsDropDownOpen = true;
                    ProducSerialModelList.IsEditable = true;

                    this.ProducSerialModelList.ItemsSource = ModelSelectionPage.SavedProductItems;
                    this.ProducSerialModelList.Focus();
                }
                else
                {
                    ProducSerialModelList.IsDropDownOpen = false;
                }
            }
            else
            {

                this.Root.Log("SearchBtn_Click Exception case!");
            }
        }

        private void FindModelRHb_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// The editable box's Tag is compared with the same localized labels. For the model box,
        /// each edit hides the no-match text. The KeyUp that follows a typed key shows it again if
        /// the filter finds nothing.
        /// </summary>
        private void PART_EditableTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            string szTag = textBox.Tag.ToString();

            if (szTag == CustomerSupport.Resources.Strings.Strings.ProductSeries_Text)
            {
                this.Root.Log("EditableTextBox TextChanged '" + szTag + "'");
                this.Root.Log("Product Series: " + textBox.Text + " .vs. "+ this.ProducSerialList.Text);
            }else if (szTag == CustomerSupport.Resources.Strings.Strings.ProductModel_Text)
            {
                this.Root.Log("EditableTextBox TextChanged '" + szTag + "'");
                this.Root.Log("Product Series: " + textBox.Text + " .vs. " + this.ProducSerialModelList.Text);
                this.SetNoMatch(ProducSerialModelList, false);
            }
            else
            {
                this.Root.Log("EditableTextBox TextChanged '" + szTag + "'");
            }
        }
    }

    /// <summary>
    /// NewServiceInfor
    /// </summary>
    public class NewServiceInfor
    {
        /// <summary>
        /// Selected ProductLine
        /// </summary>
        public ProductLineItem CurrentProductLine;

        /// <summary>
        /// Selected service product series.
        /// </summary>
        public PDLevelItem Series;

        /// <summary>
        /// Selected service product model.
        /// </summary>
        public ProductItem Product;

        /// <summary>
        /// Selected service category.
        /// </summary>
        public FaqCategory Category;

        /// <summary>
        /// Selected service sub item.
        /// </summary>
        public FaqSubItem SubItem;

        /// <summary>
        /// Selected faq last sub item.
        /// </summary>
        public ServicePolicyDetailItem LastFAQItem;

        /// <summary>
        /// Whether to ignore category.
        /// </summary>
        public bool NoCategory;

        /// <summary>
        /// The Online chat web url.
        /// </summary>
        public string OnlineChatUrl;

        public static bool EnableModelSelection = true;

        /// <summary>
        /// singleton
        /// </summary>
        private static NewServiceInfor instance = new NewServiceInfor();

        /// <summary>
        /// The private constructor and the static initializer leave one shared instance, and its
        /// public fields carry selections between the pages of the flow.
        /// </summary>
        private NewServiceInfor()
        {
        }

        /// <summary>
        /// Always returns the same instance created when the class was initialized. This page reads
        /// CurrentProductLine from it and writes Series and Product.
        /// </summary>
        public static NewServiceInfor Instance()
        {
            return instance;
        }
    }
}
