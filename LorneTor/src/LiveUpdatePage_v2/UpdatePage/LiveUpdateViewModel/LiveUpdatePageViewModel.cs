/*
 * Holds the data for the live update page's tab strip: localized tab texts, the TabList
 * collection, the selected index and the category command. init must run first, because it loads
 * the texts, builds TabList through setTabListAppearance and then creates the command. After that,
 * the set...CountAtTab methods rewrite tab titles with a " (n)" suffix, and they find each tab by
 * checking whether its title contains the base text. setTabListIcon and setTabTitleCollapsed
 * change icons, titles and widths on the tabs that already exist, and freeViewModel empties the
 * list at teardown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Windows.UI.Xaml;
using LorneTor.Service;
using System.Windows.Input;
using System.Windows;
using System.Runtime.CompilerServices;
using LiveUpdate.LiveUpdatePage_v2.Managers;
using System.Windows.Controls;

namespace LorneTor.LiveUpdatePage_v2.UpdatePage.LiveUpdateViewModel
{
    public class LiveUpdatePageViewModel : INotifyPropertyChanged, IDisposable
    {
        private string className = "LiveUpdatePageviewModel";

        /// <summary>
        /// Property Changed event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Occure property changed
        /// </summary>
        /// <param name="propertyName"></param>
        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Tab List
        /// </summary>
        private ObservableCollection<NavigateTab> tabList { get; set; }
        /// <summary>
        /// The setter swaps the whole collection and notifies the view, while adds and removes
        /// inside the collection are reported by ObservableCollection itself.
        /// </summary>
        public ObservableCollection<NavigateTab> TabList
        {
            get { return tabList; }
            set
            {
                tabList = value;

                OnPropertyChanged("TabList");
            }
        }
        /// <summary>
        /// This member used to design which tab is at first of page.
        /// Set the value by which update item is containd in update list.
        /// Driver tool need to be the second tab, which tab is at first doesn't case.
        /// </summary>
        private int selectedIndex;
        /// <summary>
        /// setTabListAppearance sets this from pivotSelectedIndexCache, except on the VER1 path,
        /// and setTabListToDefault sets it to 0.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return selectedIndex;
            }
            set
            {
                this.selectedIndex = value;
                OnPropertyChanged("SelectedIndex");
            }
        }

        /// <summary>
        /// This member is used for tab text.
        /// It is the uniform tab text.
        /// </summary>
        private string liveUpdateTabText = "LiveUpdate";
        /// <summary>
        /// This base text is used both to build the title and to find the tab again by Contains, so
        /// changing it after tabs exist stops later count updates from matching.
        /// </summary>
        public string LiveUpdateTabText
        {
            get
            {
                return liveUpdateTabText;
            }
            set
            {
                liveUpdateTabText = value;
                OnPropertyChanged("LiveUpdateTabText");
            }
        }
        /// <summary>
        /// This member is used for tab text.
        /// It is the uniform tab text.
        /// </summary>
        private string driverPageTabText = "Driver & Tools";
        public string DriverPageTabText
        {
            get
            {
                return driverPageTabText;
            }
            set
            {
                driverPageTabText = value;
                OnPropertyChanged("DriverPageTabText");
            }
        }
        /// <summary>
        /// Bios tab title text
        /// </summary>
        private string biosPageTabeText = "BIOS & FIRMWARE";
        public string BiosPageTabText
        {
            get
            {
                return biosPageTabeText;
            }
            set
            {
                biosPageTabeText = value;
                OnPropertyChanged("BiosPageTabText");
            }
        }
        //info
        private string liveUpdateServiceErrBarStr = "Some functions cannot be used, please restart this application or the computer.";
        /// <summary>
        /// init replaces this default with the LiveUpdateServiceErrBarStr resource.
        /// </summary>
        public string LiveUpdateServiceErrBarStr
        {
            get { return liveUpdateServiceErrBarStr; }
            set
            {
                liveUpdateServiceErrBarStr = value;
                OnPropertyChanged("LiveUpdateServiceErrBarStr");
            }
        }

        //抽出來的Command
        ICommand driverCategoryChangeCmdObj;
        /// <summary>
        /// This stays null until init creates a DriverCategoryComboBoxCmd.
        /// </summary>
        public ICommand DriverCategoryChangeCmdObj
        {
            get { return driverCategoryChangeCmdObj; }
            set
            {
                driverCategoryChangeCmdObj = value;
                OnPropertyChanged("DriverCategoryChangeCmdObj");
            }
        }
        //抽出來的function
        public ObservableCollection<string> CategoryNameComboxList
        {
            // Any exception here, for example when utm is null, is swallowed and the getter
            // returns null.
            get
            {
                try
                {
                    return LiveUpdateManager.Instance.utm.CategoryNameComboxList;
                }
                catch (Exception e)
                {

                }
                return null;
            }
        }

        public LiveUpdatePageViewModel()
        {

        }

        /// <summary>
        /// TabList must be non-null. The items are cleared before the reference is dropped, so a
        /// view still bound to the old collection sees it empty.
        /// </summary>
        public void freeViewModel()
        {
            TabList.Clear();
            TabList = null;
            Dispose();
        }


        /// <summary>
        /// The texts are loaded first, because setTabListAppearance builds the tab titles from
        /// them.
        /// </summary>
        public async Task init()
        {
            LiveUpdateTabText = LiveUpdateManager.Instance.resourceLoader.GetString("EssentialsStr");
            DriverPageTabText = LiveUpdateManager.Instance.resourceLoader.GetString("LatestStr");
            BiosPageTabText = LiveUpdateManager.Instance.resourceLoader.GetString("LiveUpdateBiosTabStr");
            LiveUpdateServiceErrBarStr = LiveUpdateManager.Instance.resourceLoader.GetString("LiveUpdateServiceErrBarStr");

            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, "LiveUpdateViewModel", "Before setTabListAppearance: " + DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt"), "setTabListAppearance");
            // The TabList the view binds to is rebuilt here.
            await setTabListAppearance();

            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, "LiveUpdateViewModel", "After setTabListAppearance: " + DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt"), "setTabListAppearance");
            // Reports the page entry as a BI EnterPage event with value 1.
            LiveUpdatePlugin.Instance.SendBI(BI.Event.Defines.BI_SUBJECTS.TALDENO_ALU, "Live Update Page", BI.Event.Defines.BI_PAGES.TALDENO_ALU_PACKAGE_UPDATE, BI.Event.Defines.BI_BEHAVIOR.EnterPage, 1);

            // The command is created last, so the binding sees it through the notifying setter.
            DriverCategoryChangeCmdObj = new DriverCategoryComboBoxCmd();
        }

        /// <summary>
        /// Only the first tab is checked. With base text "LiveUpdate", count 3 gives "LiveUpdate
        /// (3)" and a later 0 gives "LiveUpdate", and both still contain the base text. An empty
        /// list throws at index 0, which is caught and logged.
        /// </summary>
        public void setLiveUpdateCountAtTab(int count)
        {
            string tempStr = "setLiveUpdateCountAtTab";
            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "count == " + count.ToString(), tempStr);
            try
            {
                if (TabList != null)
                {
                    if (TabList[0].pivotTitle.Contains(LiveUpdateTabText))
                    {
                        if (count != 0)
                        {
                            TabList[0].pivotTitle = LiveUpdateTabText + " (" + count.ToString() + ")";
                        }
                        else
                        {
                            TabList[0].pivotTitle = LiveUpdateTabText;
                        }
                    }
                    else
                    {
                        LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "TabList[0].pivotTitle" + TabList[0].pivotTitle, tempStr);
                    }
                }
                else
                {
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "TabList == null", tempStr);
                }
            }
            catch (Exception e)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, e.Message, tempStr, e.StackTrace);
            }
        }

        /// <summary>
        /// Every tab is scanned, because the driver tab sits at index 0 when there is no HwId and
        /// at index 1 on VER2. Exceptions are ignored.
        /// </summary>
        public void setDriverToolPageCountAtTab(int count)
        {
            try
            {
                if (TabList != null)
                {
                    foreach (NavigateTab tabItem in TabList)
                    {
                        if (tabItem.pivotTitle.Contains(DriverPageTabText))
                        {
                            if (count != 0)
                            {
                                tabItem.pivotTitle = DriverPageTabText + " (" + count.ToString() + ")";
                            }
                            else
                            {
                                tabItem.pivotTitle = DriverPageTabText;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Only index 2 is touched, and only when the list has at least three tabs and that title
        /// contains the BIOS text. setTabListAppearance builds at most two tabs, so this matches
        /// only when a longer list is assigned through the TabList setter.
        /// </summary>
        public void setBiosPageCountAtTab(int count)
        {
            try
            {
                if (TabList != null && TabList.Count >= 3 && TabList[2].pivotTitle.Contains(BiosPageTabText))
                {
                    if (count != 0)
                    {
                        TabList[2].pivotTitle = BiosPageTabText + " (" + count.ToString() + ")";
                    }
                    else
                    {
                        TabList[2].pivotTitle = BiosPageTabText;
                    }
                }
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Leaves a single essentials tab with only its normal icon, no count in its title, and the
        /// selection on it. A null TabList throws at Clear, which is caught and logged.
        /// </summary>
        public void setTabListToDefault()
        {
            string tempStr = "setTabListToDefault";
            try
            {
                string textStr = LiveUpdateTabText;
                // Clearing the existing collection instead of replacing it keeps the view's
                // current binding.
                TabList.Clear();
                TabList.Add(new NavigateTab(textStr, DIALGENUM.DLG_UPDATEDETAILS, "./UpdatePage/UpdatePage.xaml", ResourceFileManager.UriStringEssentialsIconLightNormal, null, null, 19));
                SelectedIndex = 0;
            }
            catch (Exception e)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, e.Message, tempStr, e.StackTrace);
            }
        }

        /// <summary>
        /// true shows titles with MinWidth 70 and a 19-unit side margin on the second tab; false
        /// collapses titles and sets the width and margin to 0. A single-tab list gets no margin
        /// change.
        /// </summary>
        public void setTabTitleCollapsed(bool isShow)
        {
            try
            {
                if (isShow)
                {
                    foreach (NavigateTab tabItem in TabList)
                    {
                        tabItem.IsShowTitle = System.Windows.Visibility.Visible;
                        tabItem.MinWidth = 70;
                    }
                    if (TabList.Count > 1)
                    {
                        TabList[1].ShiftMargin = new System.Windows.Thickness(19, 0, 19, 0);
                    }
                }
                else
                {
                    foreach (NavigateTab tabItem in TabList)
                    {
                        tabItem.IsShowTitle = System.Windows.Visibility.Collapsed;
                        tabItem.MinWidth = 0;
                    }
                    if (TabList.Count > 1)
                    {
                        TabList[1].ShiftMargin = new System.Windows.Thickness(0, 0, 0, 0);
                    }
                }
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// 顯示tab icon
        /// </summary>
        public void setTabListIcon(int theme)
        {
            // 0 selects the light icon set and any other value selects the dark set. Only tabs for
            // DLG_UPDATEDETAILS and DLG_DRIVERUPDATE get new icons, and a null TabList throws
            // because there is no try block here.
            if (theme == 0)//light theme
            {
                foreach (NavigateTab tabItem in TabList)
                {
                    if (tabItem.correponsedState == DIALGENUM.DLG_UPDATEDETAILS)
                    {
                        tabItem.IconSourcePath = ResourceFileManager.UriStringEssentialsIconLightNormal;
                        tabItem.HoverIconSourcePath = ResourceFileManager.UriStringEssentialsIconLightHover;
                        tabItem.ClickIconSourcePath = ResourceFileManager.UriStringEssentialsIconLightSelected;
                    }
                    if (tabItem.correponsedState == DIALGENUM.DLG_DRIVERUPDATE)
                    {
                        tabItem.IconSourcePath = ResourceFileManager.UriStringLatestIconLightNormal;
                        tabItem.HoverIconSourcePath = ResourceFileManager.UriStringLatestIconLightHover;
                        tabItem.ClickIconSourcePath = ResourceFileManager.UriStringLatestIconLightSelected;
                    }
                }
            }
            else
            {
                foreach (NavigateTab tabItem in TabList)
                {
                    if (tabItem.correponsedState == DIALGENUM.DLG_UPDATEDETAILS)
                    {
                        tabItem.IconSourcePath = ResourceFileManager.UriStringEssentialsIconDarkNormal;
                        tabItem.HoverIconSourcePath = ResourceFileManager.UriStringEssentialsIconDarkHover;
                        tabItem.ClickIconSourcePath = ResourceFileManager.UriStringEssentialsIconDarkSelected;
                    }
                    if (tabItem.correponsedState == DIALGENUM.DLG_DRIVERUPDATE)
                    {
                        tabItem.IconSourcePath = ResourceFileManager.UriStringLatestIconDarkNormal;
                        tabItem.HoverIconSourcePath = ResourceFileManager.UriStringLatestIconDarkHover;
                        tabItem.ClickIconSourcePath = ResourceFileManager.UriStringLatestIconDarkSelected;
                    }
                }
            }
        }

        private async Task setTabListAppearance()
        {
            // set title
            string textStr = LiveUpdateTabText;
            string textStr1 = DriverPageTabText;
            // count
            if (ALU_Service.Instance.g_ALUInfo.m_LUItems.Count != 0)
            {
                // For example, 5 items in m_LUItems gives "LiveUpdate (5)" with the default text,
                // while the driver title gets no count here.
                textStr = LiveUpdateTabText + " (" + ALU_Service.Instance.g_ALUInfo.m_LUItems.Count.ToString() + ")";
            }

            // The layout depends on the hardware id and the service version. No HwId gives only
            // the driver tab. A VER2 or later service gives the essentials and driver tabs. A VER1
            // service gives only the essentials tab. Any other version leaves TabList as
            // it was.
            if (LiveUpdateManager.Instance.isNoHwId)
            {
                // A fresh collection is assigned, so the view rebinds to the new tabs.
                TabList = new ObservableCollection<NavigateTab>(){
                    new NavigateTab(textStr1, DIALGENUM.DLG_DRIVERUPDATE, "./DriverToolPage/UpdateDriverToolPage.xaml", ResourceFileManager.UriStringLatestIconLightNormal, ResourceFileManager.UriStringLatestIconLightHover, ResourceFileManager.UriStringLatestIconLightSelected, 19)
                };
                // The theme is found by comparing the current style URI with the light one, and
                // any other URI counts as dark.
                if (LiveUpdateManager.Instance.currentThemeStyleUri == LiveUpdateManager.Instance.lightThemeStyleUri)
                {
                    setTabListIcon(0);
                }
                else
                {
                    setTabListIcon(1);
                }
                // Restores the tab the user had selected before the list was rebuilt.
                SelectedIndex = LiveUpdateManager.Instance.pivotSelectedIndexCache;
            }
            else
            {
                if (LiveUpdateManager.Instance.currentServiceVer >= SERVICE_VER.VER2)
                {
                    TabList = new ObservableCollection<NavigateTab>(){
                        new NavigateTab(textStr, DIALGENUM.DLG_UPDATEDETAILS, "./UpdatePage/UpdatePage.xaml", ResourceFileManager.UriStringEssentialsIconLightNormal, ResourceFileManager.UriStringEssentialsIconLightHover, ResourceFileManager.UriStringEssentialsIconLightSelected, 19),
                        new NavigateTab(textStr1, DIALGENUM.DLG_DRIVERUPDATE, "./DriverToolPage/UpdateDriverToolPage.xaml", ResourceFileManager.UriStringLatestIconLightNormal, ResourceFileManager.UriStringLatestIconLightHover, ResourceFileManager.UriStringLatestIconLightSelected, 19) };
                    if (LiveUpdateManager.Instance.currentThemeStyleUri == LiveUpdateManager.Instance.lightThemeStyleUri)
                    {
                        setTabListIcon(0);
                    }
                    else
                    {
                        setTabListIcon(1);
                    }
                    SelectedIndex = LiveUpdateManager.Instance.pivotSelectedIndexCache;
                }
                else if (LiveUpdateManager.Instance.currentServiceVer == SERVICE_VER.VER1)
                {
                    // On this path SelectedIndex is not changed.
                    TabList = new ObservableCollection<NavigateTab>(){
                        new NavigateTab(textStr, DIALGENUM.DLG_UPDATEDETAILS, "./UpdatePage/UpdatePage.xaml", ResourceFileManager.UriStringEssentialsIconLightNormal, ResourceFileManager.UriStringEssentialsIconLightHover, ResourceFileManager.UriStringEssentialsIconLightSelected, 19)
                    };
                    if (LiveUpdateManager.Instance.currentThemeStyleUri == LiveUpdateManager.Instance.lightThemeStyleUri)
                    {
                        setTabListIcon(0);
                    }
                    else
                    {
                        setTabListIcon(1);
                    }
                }
            }
        }

        /// <summary>
        /// Only finalization is suppressed; no other resource is released here.
        /// </summary>
        public void Dispose()
        {
            try
            {
                GC.SuppressFinalize(this);
            }
            catch (Exception e)
            {

            }
        }
    }
}
