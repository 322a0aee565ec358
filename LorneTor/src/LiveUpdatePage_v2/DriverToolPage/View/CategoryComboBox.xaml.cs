/*
 * A user control for a drop-down of driver category names. On load it gives the drop-down an
 * accessible name from the resource loader. setCategoryItemSource fills it from
 * utm.CategoryNameComboxList and selects the first entry. Every selection change is passed to the
 * DriverCategoryChangeCmdObj command on lvm. Space opens the list and Tab closes it. Except in the
 * Loaded handler, exceptions are caught and logged through MetroEventLogger instead of reaching
 * the caller.
 */
using LorneTor.LiveUpdatePage_v2.DriverToolPage.ViewModel;
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;

namespace LorneTor.LiveUpdatePage_v2.DriverToolPage.View
{
    /// <summary>
    /// CategoryComboBox.xaml 的互動邏輯
    /// </summary>
    public partial class CategoryComboBox : UserControl
    {
        /// <summary>
        /// Passed as the class argument to every log call in this control.
        /// </summary>
        String className = "CategoryComboBox";
        public CategoryComboBox()
        {
            try
            {
                InitializeComponent();
                // Subscribed once in the constructor, so the accessible name is applied again each
                // time the control is loaded.
                this.Loaded += CategoryComboBox_Loaded;
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, ex.Message, "CategoryComboBox", ex.StackTrace, 36);
            }
        }

        private void CategoryComboBox_Loaded(object sender, RoutedEventArgs e)
        {
            String categoryName = LiveUpdateManager.Instance.resourceLoader.GetString("DriverCategoryNameStr");
            // Sets the UI Automation Name of the drop-down to the localized category label, which
            // screen readers announce for the control.
            DropDownCategoryList.SetValue(AutomationProperties.NameProperty, categoryName);
        }


        /// <summary>
        /// Each IsDropDownOpen check means a key acts only when it would change the state, so Space
        /// on an open list and Tab on a closed list do nothing here.
        /// </summary>
        private void CategoryComboBox_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // expand CategoryList
                if (e.Key.Equals(Key.Space) && !DropDownCategoryList.IsDropDownOpen)
                {
                    DropDownCategoryList.IsDropDownOpen = true;
                }

                // collapse CategoryList
                if (e.Key.Equals(Key.Tab) && DropDownCategoryList.IsDropDownOpen)
                {
                    DropDownCategoryList.IsDropDownOpen = false;
                }
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, ex.Message, "CategoryComboBox_KeyUp", ex.StackTrace, 68);
            }
        }

        /// <summary>
        /// The chosen category goes to the main view model's drop-down command, which filters the
        /// driver list through utm.
        /// </summary>
        private void DropDownCategoryList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // SelectedItem is passed as it stands, including null when the selection is
                // cleared, for example when ItemsSource is replaced; the command decides what to
                // do with it.
                LiveUpdateManager.Instance.lvm.DriverCategoryChangeCmdObj.Execute(DropDownCategoryList.SelectedItem);
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, ex.Message, "DropDownCategoryList_SelectionChanged", ex.StackTrace);
            }
        }

        /// <summary>
        /// The drop-down shows whatever the collection holds when it is bound here, so the category
        /// list should be built before this is called.
        /// </summary>
        public void setCategoryItemSource()
        {
            try
            {
                LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.In, "setCategoryItemSource");
                DropDownCategoryList.ItemsSource = LiveUpdateManager.Instance.utm.CategoryNameComboxList;
                // Changing the selection to index 0 raises SelectionChanged when the list has
                // items, so the first category's command runs as soon as the list is filled.
                DropDownCategoryList.SelectedIndex = 0;
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, className, "DropDownCategoryList.SelectedIndex: " + DropDownCategoryList.SelectedIndex.ToString(), "setCategoryItemSource", null, 81);

                // Logs each category name at DEBUG level, walking the same collection that was
                // just bound.
                foreach(string item in LiveUpdateManager.Instance.utm.CategoryNameComboxList)
                {
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, className, item, "setCategoryItemSource", null, 85);
                }
                
                LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.Out, "setCategoryItemSource");
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, ex.Message, "setCategoryItemSource", ex.StackTrace, 92);
            }
        }
    }
}
