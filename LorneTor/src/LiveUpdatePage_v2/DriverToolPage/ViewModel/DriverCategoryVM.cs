/*
 * Holds one category of drivers for a WPF list: it wraps each DriverInfo in a DriverInfoVM and
 * exposes whether the category itself is visible, how many drivers it shows and a text of the form
 * name plus count. The check-box, search-box and category combo-box handlers change driver or
 * category visibility and then call modifyVisibilityState, which recomputes the category
 * visibility, the count and the separator on the last shown driver. After the check-box and search
 * handlers rebuild the shown list, they raise modifyDriversHandler so outside listeners can react.
 * Most failures are caught and logged through LiveUpdateManager instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;
using LorneTor.LiveUpdatePage_v2.DriverToolPage.DriverToolEventArgs;
using LorneTor.LiveUpdatePage_v2.DriverToolPage.Model;
using LorneTor.LiveUpdatePage_v2.Interface;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.ComponentModel;

namespace LorneTor.LiveUpdatePage_v2.DriverToolPage.ViewModel
{
    /// <summary>
    /// Drivers are kept in two lists: allBriveriaDrivers keeps every driver built in the
    /// constructor, and BriveriaDrivers holds only those currently shown. Filters always rebuild
    /// the shown list from the full one, so a driver hidden by one filter comes back when a later
    /// filter passes it.
    /// </summary>
    public class DriverCategoryVM : INotifyPropertyChanged, IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public string Category
        {
            get { return _categoryText; }
            set { _categoryText = value; }
        }

        /// <summary>
        /// Visibility of the whole category. It is set only by modifyVisibilityState and raises a
        /// change notification so the bound view updates.
        /// </summary>
        public Visibility IsVisibility
        {
            get { return isVisibility; }
            set { isVisibility = value; OnPropertyChanged("IsVisibility"); }
        }

        public ObservableCollection<DriverInfoVM> BriveriaDrivers
        {
            get { return briveriaDrivers; }
            set { briveriaDrivers = value; OnPropertyChanged("BriveriaDrivers"); }
        }

        /// <summary>
        /// Set to the full driver count by the constructor, then by modifyVisibilityState to the
        /// number of non-collapsed drivers in BriveriaDrivers.
        /// </summary>
        public int VisibleDriverCount
        {
            get { return visibleDriverCount; }
            set { visibleDriverCount = value; OnPropertyChanged("VisibleDriverCount"); }
        }

        /// <summary>
        /// For example, category "Audio" with 3 visible drivers gives "Audio (3)", because Category
        /// keeps the trailing space added in the constructor.
        /// </summary>
        public string AvailableDriverNarratorStr
        {
            get { return availableDriverNarratorStr; }
            set { availableDriverNarratorStr = value; OnPropertyChanged("AvailableDriverNarratorStr"); }
        }

        private List<DriverInfoVM> allBriveriaDrivers;
        /// <summary>
        /// Result of the last category combo-box choice. NotShow hides the category in
        /// modifyVisibilityState no matter how its drivers are set.
        /// </summary>
        private CategoryShowStatusEnum VisibilityStatus;
        /// <summary>
        /// Public delegate field, raised with a null sender and null args after checkBoxHandler or
        /// filterDataByKeyword rebuilds the shown list.
        /// </summary>
        public EventHandler modifyDriversHandler;
        private string _categoryText;
        private ObservableCollection<DriverInfoVM> briveriaDrivers;
        private Visibility isVisibility;
        private int visibleDriverCount;
        private string className = "DriverCategoryVM";
        private string availableDriverNarratorStr = string.Empty;
        private string currentSearchKeyword = "";

        /// <summary>
        /// Leaves Category and both driver lists unset, so the methods that walk the lists need the
        /// other constructor.
        /// </summary>
        public DriverCategoryVM() { }

        public DriverCategoryVM(DriverCateogory driverCateogory, IitemDownloadManager itemManager)
        {
            try
            {
                Category = driverCateogory.Category;
                // categoryComboxBoxHandler compares trimmed names, so this space does not affect
                // category matching.
                Category += " "; // extra strings for screen reader testing on the category combo-box.
                this.allBriveriaDrivers = new List<DriverInfoVM>();
                this.BriveriaDrivers = new ObservableCollection<DriverInfoVM>();
                VisibilityStatus = CategoryShowStatusEnum.CanShow;
                currentSearchKeyword = string.Empty;

                foreach (DriverInfo driverInfo in driverCateogory.BriveriaDrivers)
                {
                    // The same DriverInfoVM instance goes into both lists, so visibility set
                    // through one list is seen in the other.
                    DriverInfoVM driverInfoVM = new DriverInfoVM(driverInfo, itemManager);
                    this.allBriveriaDrivers.Add(driverInfoVM);
                    this.BriveriaDrivers.Add(driverInfoVM);

                    // Drivers flagged as the latest updatable version are registered with the
                    // shared LiveUpdateManager list, once, when the category is built.
                    if (driverInfoVM.IsLastestUpdatableVersion == Visibility.Visible)
                    {
                        LiveUpdateManager.Instance.utm.addLatestDriverToList(driverInfoVM);
                    }
                }

                VisibleDriverCount = BriveriaDrivers.Count;
                AvailableDriverNarratorStr = Category + "(" + VisibleDriverCount.ToString() + ")";

                // The last driver has no separator line below it. LastOrDefault keeps an empty
                // category from throwing here.
                if (BriveriaDrivers.LastOrDefault() != null)
                {
                    BriveriaDrivers.Last().IsShowSeperateLine = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                // On failure, the category keeps whatever drivers were added before the exception.
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, ex.Message, className, ex.StackTrace, 119);
            }
        }


        /// <summary>
        /// Only sets flags on drivers already in BriveriaDrivers. It neither rebuilds that list nor
        /// calls modifyVisibilityState, so the count and category visibility stay as they were
        /// until another handler runs.
        /// </summary>
        public void OnlyShowLastDrivers()
        {
            try
            {
                // This query is deferred and is evaluated again by every Contains call, so each
                // shown driver costs one pass over allBriveriaDrivers.
                var lstDriver = this.allBriveriaDrivers.Where(s => s.IsLastestUpdatableVersion == Visibility.Visible);

                foreach (DriverInfoVM driver in this.BriveriaDrivers)
                {
                    if (lstDriver.Contains(driver))
                    {
                        driver.IsVisibility = Visibility.Visible;
                    }
                    else
                    {
                        driver.IsVisibility = Visibility.Collapsed;
                    }
                }
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, ex.Message, "OnlyShowLastDrivers", ex.StackTrace, 147);
            }
        }

        /// <summary>
        /// Like OnlyShowLastDrivers, this touches only the shown list, so drivers dropped by an
        /// earlier filter stay out of it.
        /// </summary>
        public void ShowAllDrivers()
        {
            try
            {
                foreach (DriverInfoVM driver in this.BriveriaDrivers)
                {
                    driver.IsVisibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, ex.Message, "ShowAllDrivers", ex.StackTrace, 166);
            }
        }

        /// <summary>
        /// Each driver decides its own visibility from isClick. The shown list is then rebuilt from
        /// the full list, keeping only the visible drivers in their original order.
        /// </summary>
        public void checkBoxHandler(bool isClick)
        {
            try
            {
                foreach (DriverInfoVM driver in this.allBriveriaDrivers)
                {
                    driver.checkBoxHandler(isClick);
                }

                //Update UI
                this.BriveriaDrivers.Clear();
                foreach (DriverInfoVM driver in this.allBriveriaDrivers)
                {
                    if (driver.IsVisibility == Visibility.Visible)
                    {
                        // The separator is reset to Visible because a driver collapsed as the last
                        // item earlier may no longer be last. modifyVisibilityState then collapses
                        // it on the new last driver.
                        driver.IsShowSeperateLine = Visibility.Visible;
                        this.BriveriaDrivers.Add(driver);
                    }
                    else
                    {
                        this.BriveriaDrivers.Remove(driver);
                    }
                }

                // Must run after the rebuild, because it counts drivers in the rebuilt
                // BriveriaDrivers.
                modifyVisibilityState();
                modifyDriversHandler?.Invoke(null, null);
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, "DriverCategoryVM: " + Category, ex.Message, "checkBoxHandler", ex.StackTrace, 201);
            }
        }

        public void searchBox_text_changed_eventHandler(Object sender, SearchTextChangedEventArgs e)
        {
            // The filter runs first so that modifyVisibilityState counts the drivers that match
            // the keyword.
            filterDataByKeyword(e.Keyword);
            modifyVisibilityState();
        }

        /// <summary>
        /// Works like checkBoxHandler, but each driver judges itself with searchBoxHandler. On an
        /// exception, it only resets the stored keyword without logging, so the shown list may be
        /// left partly rebuilt.
        /// </summary>
        private void filterDataByKeyword(string keyword)
        {
            try
            {
                currentSearchKeyword = keyword;
                foreach (DriverInfoVM driver in this.allBriveriaDrivers)
                {
                    driver.searchBoxHandler(keyword);
                }

                this.BriveriaDrivers.Clear();
                foreach (DriverInfoVM driver in this.allBriveriaDrivers)
                {
                    if (driver.IsVisibility == Visibility.Visible)
                    {
                        driver.IsShowSeperateLine = Visibility.Visible;
                        this.BriveriaDrivers.Add(driver);
                    }
                    else
                    {
                        this.BriveriaDrivers.Remove(driver);
                    }
                }
                modifyDriversHandler.Invoke(null, null);
            }
            catch (Exception)
            {
                currentSearchKeyword = string.Empty;
            }
        }

        /// <summary>
        /// The localized "all" text shows every category; any other choice shows only the category
        /// whose trimmed name matches. For example, Category "Audio " and selection "Audio" give
        /// CanShow.
        /// </summary>
        public void categoryComboxBoxHandler(string currentCategory)
        {
            try
            {
                LiveUpdateResourceManager resourceLoader = LiveUpdateManager.Instance.resourceLoader;
                if (currentCategory == resourceLoader.GetString("DriverCategoryAllStr"))
                {
                    VisibilityStatus = CategoryShowStatusEnum.CanShow;
                }
                else
                {
                    if (Category.Trim() == currentCategory.Trim())
                    {
                        VisibilityStatus = CategoryShowStatusEnum.CanShow;
                    }
                    else
                    {
                        VisibilityStatus = CategoryShowStatusEnum.NotShow;
                    }
                }

                modifyVisibilityState();
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, ex.Message, "categoryComboxBoxHandler", ex.StackTrace, 272);
            }
        }

        /// <summary>
        /// Counts collapsed drivers in the shown list. For example, 4 shown with 1 collapsed sets
        /// the count to 3 and makes the category Visible. If all are collapsed, which includes an
        /// empty list since 0 equals 0, the category is hidden and the count and text keep their
        /// previous values.
        /// </summary>
        public void modifyVisibilityState()
        {
            try
            {
                if (VisibilityStatus == CategoryShowStatusEnum.NotShow)
                {
                    this.IsVisibility = Visibility.Collapsed;
                    // Returning here also skips the count update, so VisibleDriverCount keeps its
                    // last value while the category is hidden.
                    return;
                }

                if (VisibilityStatus == CategoryShowStatusEnum.CanShow)
                {
                    int driverInfoVMIsNotShowCount = 0;
                    foreach (DriverInfoVM driverInfo in BriveriaDrivers)
                    {
                        if (driverInfo.IsVisibility == Visibility.Collapsed)
                        {
                            driverInfoVMIsNotShowCount += 1;
                        }
                    }

                    //there is not driver
                    if (driverInfoVMIsNotShowCount == BriveriaDrivers.Count)
                    {
                        this.IsVisibility = Visibility.Collapsed;
                        return;
                    }
                    else
                    {
                        this.VisibleDriverCount = BriveriaDrivers.Count - driverInfoVMIsNotShowCount;
                        AvailableDriverNarratorStr = Category + "(" + VisibleDriverCount.ToString() + ")";
                        this.IsVisibility = Visibility.Visible;

                        //線不能show, 要把最後一行線hidden
                        if (BriveriaDrivers.Last() != null)
                        {
                            BriveriaDrivers.Last().IsShowSeperateLine = Visibility.Collapsed;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, ex.Message, "modifyVisibilityState", ex.StackTrace, 316);
            }
        }

        /// <summary>
        /// CallerMemberName supplies the caller's name when no argument is given; the setters in
        /// this class pass names explicitly.
        /// </summary>
        public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Any control that displays this object as text shows the category name with its trailing
        /// space.
        /// </summary>
        public override string ToString()
        {
            return Category;
        }

        /// <summary>
        /// Empties both lists without disposing the DriverInfoVM objects in them. Any exception is
        /// swallowed.
        /// </summary>
        public void Dispose()
        {
            try
            {
                this.allBriveriaDrivers.Clear();
                this.BriveriaDrivers.Clear();

                GC.SuppressFinalize(this);
            }
            catch (Exception)
            { }
        }
    }
}
