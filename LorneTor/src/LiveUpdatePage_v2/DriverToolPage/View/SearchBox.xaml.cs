/*
 * Wraps a DriverSearchBox input control and turns its events into a filter on the driver list.
 * Loaded subscribes to its search-button, clear-button and key-up events and sets its placeholder
 * and accessible names from localized strings, and Unloaded removes those handlers. Enter in the
 * text box and the search button both store the typed keyword in utm.CurrentSearchString and pass
 * it to utm.SetItemsVisibileBySearchBox. The clear button does the same with an empty string.
 */
using VelraLio;
using LorneTor.LiveUpdatePage_v2.DriverToolPage.DriverToolEventArgs;
using LorneTor.LiveUpdatePage_v2.DriverToolPage.Model;
using System;
using System.Text;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;

namespace LorneTor.LiveUpdatePage_v2.DriverToolPage.View
{
    /// <summary>
    /// SearchBox.xaml 的互動邏輯
    /// </summary>
    /// 
    public partial class SearchBox : UserControl
    {
        Image hoverImg;
        Image normalImg;

        /// <summary>
        /// The manager's loader when it has one, otherwise a new LiveUpdateResourceManager created
        /// on Loaded.
        /// </summary>
        private LiveUpdateResourceManager _loader;

        private string className = "SearchBox";

        string narratorStr = "";

        string DriverSearchStr = "";

        string clearBtnNarratorStr = "";

        public SearchBox()
        {
            try
            {
                InitializeComponent();

                this.Loaded -= SearchBox_Loaded;
                this.Loaded += SearchBox_Loaded;

                this.Unloaded -= SearchBox_Unloaded;
                this.Unloaded += SearchBox_Unloaded;
            }
            catch(Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, ex.Message, className, ex.StackTrace);
            }
        }

        /// <summary>
        /// Empties only the input text. Unlike the clear-button handler, it does not update utm's
        /// search string or item visibility.
        /// </summary>
        public void clearKeyword()
        {
            try
            {
                DriverSearchBox.ClearInputArea();
            }
            catch(Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, ex.Message, "clearKeyword", ex.StackTrace);
            }
        }

        private void SearchBox_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Must match the subscriptions made in Loaded so the inner control no longer calls
                // into this unloaded view.
                DriverSearchBox.InputTextBox_KeyUp -= DriverSearchBox_InputTextBox_KeyUp;
                DriverSearchBox.SearchButton_Click -= DriverSearchBox_SearchButton_Click;
                DriverSearchBox.ClearButton_Click -= DriverSearchBox_ClearButton_Click;
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, ex.Message, "SearchBox_Unloaded", ex.StackTrace);
            }
        }

        private void SearchBox_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each handler is removed before it is added, so repeated Loaded events leave one
                // subscription per event.
                DriverSearchBox.SearchButton_Click -= DriverSearchBox_SearchButton_Click;
                DriverSearchBox.SearchButton_Click += DriverSearchBox_SearchButton_Click;

                DriverSearchBox.ClearButton_Click -= DriverSearchBox_ClearButton_Click;
                DriverSearchBox.ClearButton_Click += DriverSearchBox_ClearButton_Click;

                DriverSearchBox.InputTextBox_KeyUp -= DriverSearchBox_InputTextBox_KeyUp;
                DriverSearchBox.InputTextBox_KeyUp += DriverSearchBox_InputTextBox_KeyUp;

                if (LiveUpdateManager.Instance.resourceLoader == null)
                {
                    _loader = new LiveUpdateResourceManager();
                }
                else
                {
                    _loader = LiveUpdateManager.Instance.resourceLoader;
                }

                // The placeholder text and the search button's accessible name below both use the
                // DriverSearchStr resource key.
                DriverSearchStr = _loader.GetString("DriverSearchStr");
                DriverSearchBox.SetPlaceHolder(DriverSearchStr);

                clearBtnNarratorStr = _loader.GetString("ClearSearchBtnstr");
                DriverSearchBox.SetClearButtonNameProperty(clearBtnNarratorStr);

                narratorStr = LiveUpdateManager.Instance.resourceLoader.GetString("DriverSearchStr");
                DriverSearchBox.SetSearchButtonNameProperty(narratorStr);
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, ex.Message, "SearchBox_Loaded", ex.StackTrace);
            }
        }

        /// <summary>
        /// Filters only on Enter, so typing alone does not change the list. The event passes plain
        /// EventArgs; if they are not KeyEventArgs, the cast yields null and reading Key throws,
        /// which is logged.
        /// </summary>
        private void DriverSearchBox_InputTextBox_KeyUp(object sender, EventArgs e)
        {
            try
            {
                if ((((System.Object)e as System.Windows.Input.KeyEventArgs).Key.Equals(System.Windows.Input.Key.Enter)))
                {
                    var searchKeyword = DriverSearchBox.GetInputString();
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "[UI][TextBox] Latest - Search [" + searchKeyword + "].", "Execute");
                    // The keyword reaches utm twice: stored as CurrentSearchString and carried in
                    // the event args passed to SetItemsVisibileBySearchBox.
                    var searchArgs = new SearchTextChangedEventArgs();
                    searchArgs.Keyword = searchKeyword;
                    LiveUpdateManager.Instance.utm.CurrentSearchString = searchKeyword;
                    LiveUpdateManager.Instance.utm.SetItemsVisibileBySearchBox(searchArgs);
                }
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, ex.Message, "DriverSearchBox_InputTextBox_KeyUp", ex.StackTrace);
            }
        }

        private void DriverSearchBox_ClearButton_Click(object sender, EventArgs e)
        {
            try
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "[UI][Button] Latest - Clear SearchBox.", "Execute");
                var searchArgs = new SearchTextChangedEventArgs();
                // An empty keyword is passed through the same path as a search, both as the stored
                // string and in the args.
                searchArgs.Keyword = string.Empty;
                LiveUpdateManager.Instance.utm.CurrentSearchString = searchArgs.Keyword;
                LiveUpdateManager.Instance.utm.SetItemsVisibileBySearchBox(searchArgs);
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, ex.Message, "DriverSearchBox_ClearButton_Click", ex.StackTrace);
            }
        }

        /// <summary>
        /// Same steps as pressing Enter, but without the key check.
        /// </summary>
        private void DriverSearchBox_SearchButton_Click(object sender, EventArgs e)
        {
            try
            {
                var searchKeyword = DriverSearchBox.GetInputString();
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "[UI][Button] Latest - Search [" + searchKeyword + "].", "Execute");
                var searchArgs = new SearchTextChangedEventArgs();
                searchArgs.Keyword = searchKeyword;
                LiveUpdateManager.Instance.utm.CurrentSearchString = searchKeyword;
                LiveUpdateManager.Instance.utm.SetItemsVisibileBySearchBox(searchArgs);
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, ex.Message, "DriverSearchBox_SearchButton_Click", ex.StackTrace);
            }
        }
    }
}
