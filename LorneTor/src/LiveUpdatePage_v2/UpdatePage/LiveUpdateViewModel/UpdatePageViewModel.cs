/*
 * Drives an update page: it asks the update service, through LiveUpdateManager, ALU_Service and
 * ServiceUpdateManager, which updates are pending and turns the answer into two bound collections.
 * One collection holds installable services and the other holds successful past updates, and the
 * class sets the visibility and enabled properties the view binds to. init must run first, on the
 * thread that owns the view, because it creates the collections, the commands,
 * flowControlResetEvent and the captured dispatcher that the other methods use. Most flows branch
 * on LiveUpdateManager.Instance.currentServiceVer: VER2 and later update items one at a time
 * through ServiceUpdateManager, while older services run one update-all task and then watch its
 * result. When a confirmation dialog is needed, a flow resets flowControlResetEvent, asks
 * LiveUpdateManager to show the dialog, blocks a worker thread on the event, then reads
 * isContinueUpdate to decide whether to go on.
 */
using BI;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Windows.Storage;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LorneTor.LiveUpdatePage_v2.SubPage;
using LorneTor.LiveUpdatePage_v2.Managers;
using LorneTor.Service;

namespace LorneTor.LiveUpdatePage_v2.UpdatePage.LiveUpdateViewModel
{
    /// <summary>
    /// Every notifying setter below calls OnPropertyChanged without comparing old and new values,
    /// so assigning the same value still raises PropertyChanged and refreshes the binding.
    /// </summary>
    public class UpdatePageViewModel: INotifyPropertyChanged, IDisposable
    {
        #region Variables
        /// <summary>
        /// Passed as the class tag to every MetroEventLogger, MetroInOutLogger and
        /// MetroErrorCodeLogger call in this class.
        /// </summary>
        private string className = "UpdatePageViewModel";
        /// <summary>
        /// These initial values apply before init runs: the check and update-all buttons start
        /// enabled, their progress icons start collapsed, and the button texts start empty until
        /// loadInitResource fills them.
        /// </summary>
        private bool checkUpdateBtn2IsEnabled = true;
        private Visibility ckUpdateBtnIconVisibility = Visibility.Collapsed;
        /// <summary>
        /// The no-download panel starts collapsed and is shown only when a check finds neither
        /// installable items nor history entries.
        /// </summary>
        private Visibility noDownloadAppControlVisibility = Visibility.Collapsed;
        /// <summary>
        /// Set to Visible by init only after the internet check passes, and collapsed again at the
        /// end of init, so an offline start never shows the loading animation.
        /// </summary>
        private Visibility loadingAnimationVisibility = Visibility.Collapsed;
        private bool ckUpdateBtnIsEnabled = true;
        private string ckUpdateBtnText = string.Empty;
        private string narratorCheckUpdateStr = string.Empty;
        private Visibility downloadBtnIconVisibility = Visibility.Collapsed;
        private bool updateAllBtnIsEnabled = true;
        private string updateAllBtnText = string.Empty;

        /// <summary>
        /// Captured in init with Dispatcher.CurrentDispatcher, which returns the dispatcher of the
        /// calling thread and creates one if that thread has none. The dialog flows use it to come
        /// back from their worker threads, so init must run on the view's thread.
        /// </summary>
        public Dispatcher dispatcher;
        /// <summary>
        /// The dialog answer that flows read once flowControlResetEvent is released. Each flow that
        /// gets past CheckCanContinue sets it back to CANCEL_UPDATE after acting, so a
        /// CONTINUE_UPDATE answer does not carry over to the next dialog. init also starts it at
        /// CANCEL_UPDATE.
        /// </summary>
        public UPDATE_FLOW_CONTROL isContinueUpdate;
        /// <summary>
        /// Created in init, and null before then; ckUpdateBtn_Click treats a null value as "not
        /// initialised". A flow calls Reset before it shows a dialog, so the following WaitOne
        /// blocks until that dialog is answered. CheckCanContinue then decides whether the flow may
        /// go on at all.
        /// </summary>
        public FlowControlResetEvent flowControlResetEvent;
        #endregion full properties

        #region Properties
        /// <summary>
        /// These titles and times are plain auto-properties that raise no PropertyChanged. A
        /// binding reads whatever value they hold when it evaluates; later assignments, such as the
        /// check times set after each check, do not notify the view.
        /// </summary>
        public string NeedUpdateTitle { get; set; }
        public string LastCheckDateTitle { get; set; }
        public string LastCheckDate { get; set; }
        public string LastCheckTime { get; set; }
        public string UpdateServiceSectionTitle { get; set; }
        public string UpdateLogSectionTitle { get; set; }
        public string UpdatedLastStatusTitle { get; set; }
        public string LastCheckDateTitle2 { get; set; }
        public string LastCheckDate2 { get; set; }
        public string LastCheckTime2 { get; set; }
        public string CkUpdateBtnText2 { get; set; }

        /// <summary>
        /// Lower-case text that showAvailableUpdateItems searches for inside each item name after
        /// lower-casing the name, so the match ignores case and accepts longer names that contain
        /// it.
        /// </summary>
        private const string briveria_system_control_interface = "briveria system control interface";
        /// <summary>
        /// Static, so it outlives any single view model. It is set the first time a check finds
        /// exactly one self-update item; later checks reuse it and refresh its language. While it
        /// is non-null, single updates and VER2 update-all show the self-update dialog first.
        /// </summary>
        public static CanUpdateService briveriaControlInterfaceObj = null;
        /// <summary>
        /// After init, the methods clear and refill this instance rather than replace it. It is the
        /// instance handed to ServiceUpdateManager.Instance.init together with the refresh
        /// callbacks.
        /// </summary>
        private ObservableCollection<CanUpdateService> canUpdateServiceList;
        /// <summary>
        /// Replaced only by init and freeViewModel. Its CollectionChanged event drives
        /// AvailableUpdateNarratorStr once init has subscribed.
        /// </summary>
        public ObservableCollection<CanUpdateService> CanUpdateServiceList
        {
            get
            {
                return canUpdateServiceList;
            }

            set
            {
                canUpdateServiceList = value;
                OnPropertyChanged("CanUpdateServiceList");
            }
        }

        /// <summary>
        /// Rebuilt by refreshLiveUpdateLogFromALU and holds only log entries whose result is the
        /// success text.
        /// </summary>
        private ObservableCollection<LiveUpdateLog> liveUpdateLogList;
        public ObservableCollection<LiveUpdateLog> LiveUpdateLogList
        {
            get
            {
                return liveUpdateLogList;
            }

            set
            {
                liveUpdateLogList = value;
                OnPropertyChanged("LiveUpdateLogList");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// System.Windows.Visibility has Visible as its zero value, so visibility fields without an
        /// initializer, like this one, start Visible until init or a check sets them.
        /// </summary>
        private Visibility haveUpdatePanelVisibility;
        /// <summary>
        /// Set to Visible when a check finds items and to Collapsed for the no-update and
        /// no-download states. It is paired with NoUpdatePanelVisibility so that at most one of the
        /// two panels is meant to be visible.
        /// </summary>
        public Visibility HaveUpdatePanelVisibility
        {
            get
            {
                return haveUpdatePanelVisibility;
            }

            set
            {
                haveUpdatePanelVisibility = value;
                OnPropertyChanged("HaveUpdatePanelVisibility");
            }
        }

        private Visibility noUpdatePanelVisibility;
        public Visibility NoUpdatePanelVisibility
        {
            get
            {
                return noUpdatePanelVisibility;
            }

            set
            {
                noUpdatePanelVisibility = value;
                OnPropertyChanged("NoUpdatePanelVisibility");
            }
        }

        /// <summary>
        /// Set to Visible only by CheckAndEnableFrameandItems; nothing in this class collapses it
        /// again.
        /// </summary>
        private Visibility panelShadowVisibility;
        public Visibility PanelShadowVisibility
        {
            get
            {
                return panelShadowVisibility;
            }

            set
            {
                panelShadowVisibility = value;
                OnPropertyChanged("PanelShadowVisibility");
            }
        }

        /// <summary>
        /// Visible only while canUpdateServiceList has entries, as computed in
        /// CheckAndEnableFrameandItems. It is collapsed when a check finds no items or when
        /// refreshTotalServiceStatus sees an empty list with nothing pending.
        /// </summary>
        private Visibility updateServiceSectionVisibility;
        public Visibility UpdateServiceSectionVisibility
        {
            get
            {
                return updateServiceSectionVisibility;
            }

            set
            {
                updateServiceSectionVisibility = value;
                OnPropertyChanged("UpdateServiceSectionVisibility");
            }
        }

        private Visibility updateLogSectionVisibility;
        public Visibility UpdateLogSectionVisibility
        {
            get
            {
                return updateLogSectionVisibility;
            }

            set
            {
                updateLogSectionVisibility = value;
                OnPropertyChanged("UpdateLogSectionVisibility");
            }
        }

        /// <summary>
        /// Toggled only by setCkUpdateBtnProgressing, together with CheckUpdateBtn2IsEnabled, so
        /// the second check button hides its search icon and disables itself while a check runs.
        /// </summary>
        private Visibility ico_search_h2_Visibility;
        public Visibility Ico_search_h2_Visibility
        {
            get
            {
                return ico_search_h2_Visibility;
            }

            set
            {
                ico_search_h2_Visibility = value;
                OnPropertyChanged("Ico_search_h2_Visibility");
            }
        }

        public bool CheckUpdateBtn2IsEnabled
        {
            get
            {
                return checkUpdateBtn2IsEnabled;
            }

            set
            {
                checkUpdateBtn2IsEnabled = value;
                OnPropertyChanged("CheckUpdateBtn2IsEnabled");
            }
        }

        public Visibility CkUpdateBtnIconVisibility
        {
            get
            {
                return ckUpdateBtnIconVisibility;
            }

            set
            {
                ckUpdateBtnIconVisibility = value;
                OnPropertyChanged("CkUpdateBtnIconVisibility");
            }
        }

        public Visibility NoDownloadAppControlVisibility
        {
            get
            {
                return noDownloadAppControlVisibility;
            }

            set
            {
                noDownloadAppControlVisibility = value;
                OnPropertyChanged("NoDownloadAppControlVisibility");
            }
        }

        /// <summary>
        /// Bound to the loading animation shown while init works.
        /// </summary>
        public Visibility LoadingAnimationVisibility
        {
            get
            {
                return loadingAnimationVisibility;
            }

            set
            {
                loadingAnimationVisibility = value;
                OnPropertyChanged("LoadingAnimationVisibility");
            }
        }

        /// <summary>
        /// Narrator text built as the section title, which loadInitResource ends with a space,
        /// followed by the count in brackets. For example, a title "Updates" and three items give
        /// "Updates (3)". It is refreshed by refreshAutomationProperties and on every change to
        /// CanUpdateServiceList.
        /// </summary>
        private string availableUpdateNarratorStr;
        public string AvailableUpdateNarratorStr
        {
            get
            {
                return availableUpdateNarratorStr;
            }

            set
            {
                availableUpdateNarratorStr = value;
                OnPropertyChanged("AvailableUpdateNarratorStr");
            }
        }

        /// <summary>
        /// Assigned a new CheckLiveUpdateItemCmd in each init; it stays null until init has run.
        /// </summary>
        private ICommand checkLiveUpdateItemCmdObj;
        public ICommand CheckLiveUpdateItemCmdObj
        {
            get
            {
                return checkLiveUpdateItemCmdObj;
            }

            set
            {
                checkLiveUpdateItemCmdObj = value;
                OnPropertyChanged("CheckLiveUpdateItemCmdObj");
            }
        }

        /// <summary>
        /// Written through setCheckUpdateBtnEnable, which, unlike the update-all helper, does not
        /// look at NeedReboot.
        /// </summary>
        public bool CkUpdateBtnIsEnabled
        {
            get
            {
                return ckUpdateBtnIsEnabled;
            }

            set
            {
                ckUpdateBtnIsEnabled = value;
                OnPropertyChanged("CkUpdateBtnIsEnabled");
            }
        }

        public string CkUpdateBtnText
        {
            get
            {
                return ckUpdateBtnText;
            }

            set
            {
                ckUpdateBtnText = value;
                OnPropertyChanged("CkUpdateBtnText");
            }
        }

        /// <summary>
        /// Loaded from the narratorCheckUpdateStr resource in loadInitResource.
        /// </summary>
        public string NarratorCheckUpdateStr
        {
            get
            {
                return narratorCheckUpdateStr;
            }

            set
            {
                narratorCheckUpdateStr = value;
                OnPropertyChanged("NarratorCheckUpdateStr");
            }
        }

        private Visibility ico_search_h_Visibility;
        public Visibility Ico_search_h_Visibility
        {
            get
            {
                return ico_search_h_Visibility;
            }

            set
            {
                ico_search_h_Visibility = value;
                OnPropertyChanged("Ico_search_h_Visibility");
            }
        }

        /// <summary>
        /// Shown while a check is in progress and hidden otherwise, through
        /// setDownloadBtnIconVisibility, which setCkUpdateBtnProgressing calls.
        /// </summary>
        public Visibility DownloadBtnIconVisibility
        {
            get
            {
                return downloadBtnIconVisibility;
            }

            set
            {
                downloadBtnIconVisibility = value;
                OnPropertyChanged("DownloadBtnIconVisibility");
            }
        }

        /// <summary>
        /// Methods in this class write this through setUpdateAllBtnEnable, so a pending reboot
        /// keeps update-all disabled whatever value the caller passes.
        /// </summary>
        public bool UpdateAllBtnIsEnabled
        {
            get
            {
                return updateAllBtnIsEnabled;
            }

            set
            {
                updateAllBtnIsEnabled = value;
                OnPropertyChanged("UpdateAllBtnIsEnabled");
            }
        }

        /// <summary>
        /// Assigned a new UpdateAllLiveUpdateItemCmd in each init.
        /// </summary>
        private ICommand updateAllItemCmdObj;
        public ICommand UpdateAllItemCmdObj
        {
            get
            {
                return updateAllItemCmdObj;
            }

            set
            {
                updateAllItemCmdObj = value;
                OnPropertyChanged("UpdateAllItemCmdObj");
            }
        }

        public string UpdateAllBtnText
        {
            get
            {
                return updateAllBtnText;
            }

            set
            {
                updateAllBtnText = value;
                OnPropertyChanged("UpdateAllBtnText");
            }
        }



        /// <summary>
        /// Has no initializer, so it keeps the enum's zero value, Visible, until something assigns
        /// it.
        /// </summary>
        private Visibility updateAllBtnVisibility;
        public Visibility UpdateAllBtnVisibility
        {
            get
            {
                return updateAllBtnVisibility;
            }

            set
            {
                updateAllBtnVisibility = value;
                OnPropertyChanged("UpdateAllBtnVisibility");
            }
        }


        /// <summary>
        /// Every setter in this class passes its name explicitly, so the CallerMemberName default
        /// matters only for callers that omit it. The null check skips raising the event when
        /// nothing is subscribed.
        /// </summary>
        public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName]string propertyName = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion Properties

        /// <summary>
        /// Leaves the collections, commands, dispatcher and flowControlResetEvent null; init must
        /// run before ToString, freeViewModel or any click handler can use them.
        /// </summary>
        public UpdatePageViewModel()
        {

        }

        /// <summary>
        /// Appends one LUItem_BRIVERIA with a fixed name and IsSpecial set to the list it is given.
        /// It does not touch the page's own collections.
        /// </summary>
        private void insert_fake_selfUpdateObj(ObservableCollection<LUItem_BRIVERIA> m_LUItems)
        {
            LUItem_BRIVERIA fake_briveriaControlInterface = new LUItem_BRIVERIA();
            fake_briveriaControlInterface.Name = "BRIVERIA System Control Interface V3";
            fake_briveriaControlInterface.IsSpecial = true;
            m_LUItems.Add(fake_briveriaControlInterface);
        }

        /// <summary>
        /// Empties both collections first, so the count check that follows is true and the
        /// no-download panel is made visible.
        /// </summary>
        private void unittest_show_noDownloadAppPanel()
        {
            CanUpdateServiceList.Clear();
            LiveUpdateLogList.Clear();
            if (CanUpdateServiceList.Count == 0 && LiveUpdateLogList.Count == 0)
            {
                NoDownloadAppControlVisibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Used by init to log a one-shot summary of both list counts and the main panel
        /// visibilities; the doubled braces put literal braces around the text. It dereferences
        /// both collections, so it throws if init has not created them.
        /// </summary>
        public override string ToString()
        {
            return string.Format("UpdatePageViewModel: {{\r\n\tCanUpdateServiceList count: {0}"
                                 + "\r\n\tLiveUpdateLogList count: {1}"
                                 + "\r\n\tHaveUpdatePanelVisibility: {2}\r\n\tNoUpdatePanelVisibility: {3}"
                                 + "\r\n\tUpdateServiceSectionVisibility: {4}\r\n\tUpdateLogSectionVisibility: {5}"
                                 + "\r\n\tNoDownloadAppControlVisibility: {6}\r\n}}",
                                 CanUpdateServiceList.Count,
                                 LiveUpdateLogList.Count,
                                 HaveUpdatePanelVisibility,
                                 NoUpdatePanelVisibility,
                                 UpdateServiceSectionVisibility,
                                 UpdateLogSectionVisibility,
                                 NoDownloadAppControlVisibility);
        }

        /// <summary>
        /// Clears each list before dropping it, so its bound view sees it empty. Afterwards
        /// ckUpdateBtn_Click finds canUpdateServiceList null and rebuilds everything through init,
        /// while other handlers that enumerate the lists would reach the null collections.
        /// </summary>
        public void freeViewModel()
        {
            CanUpdateServiceList.Clear();
            CanUpdateServiceList = null;
            LiveUpdateLogList.Clear();
            LiveUpdateLogList = null;
            Dispose();
        }

        /// <summary>
        /// Stores true under the "isDisplay" key of the app's local settings, which persist across
        /// runs. updateSingleService calls it when the self-update item has been sent, and
        /// runUpdateForUpdateAllButtonClickedVer1 calls it before each update-all. Failures are
        /// logged, not thrown.
        /// </summary>
        private void writeSelfUpdatingFlag()
        {
            string func = "writeSelfUpdatingFlag";
            try
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "Enter writeSelfUpdatingFlag", func);
                ApplicationDataContainer settings = Windows.Storage.ApplicationData.Current.LocalSettings;
                settings.Values["isDisplay"] = true;
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "Exit writeSelfUpdatingFlag", func);
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, func, ex.StackTrace);
            }
        }

        /// <summary>
        /// Writes false and then removes the key, so afterwards "isDisplay" is absent rather than
        /// false; readers must treat a missing key as cleared. Exceptions are logged only.
        /// </summary>
        public void clearSelfUpdatingFlag()
        {
            string func = "clearSelfUpdatingFlag";
            try
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "Enter clearSelfUpdatingFlag", func);
                ApplicationDataContainer settings = Windows.Storage.ApplicationData.Current.LocalSettings;
                settings.Values["isDisplay"] = false;
                settings.Values.Remove("isDisplay");
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "Exit clearSelfUpdatingFlag", func);
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, func, ex.StackTrace);
            }
        }

        /// <summary>
        /// Builds the page from scratch and may run again on the same instance, as
        /// ckUpdateBtn_Click does when the state is missing. Without internet it returns at once
        /// and leaves every field it would create null.
        /// </summary>
        public async Task init()
        {
            // Despite its name this returns a bool without being awaited.
            bool isInternetConn = LiveUpdateManager.Instance.CheckInternetStatusAsync();
            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, className, "isInternetConn: " + isInternetConn.ToString(), "init");
            if (!isInternetConn)
            {
                return;
            }
            LoadingAnimationVisibility = Visibility.Visible;

            // The flow-control state is created before any version-specific step, because the VER2
            // path can raise the self-update dialog that waits on it.
            isContinueUpdate = UPDATE_FLOW_CONTROL.CANCEL_UPDATE;
            flowControlResetEvent = new FlowControlResetEvent();

            // The ALU data is reloaded for the current language before loadInitResource reads the
            // localized strings and dates.
            ALU_Service.Instance.g_ALUInfo.ReloadAluInforForMultiLan();
            loadInitResource();
            // The collections must exist before the version-specific init, which hands
            // canUpdateServiceList to ServiceUpdateManager and fills both lists.
            CanUpdateServiceList = new ObservableCollection<CanUpdateService>();
            LiveUpdateLogList = new ObservableCollection<LiveUpdateLog>();
            // The dispatcher is taken here, after the awaits at the top have been avoided, so it
            // belongs to the thread that called init.
            dispatcher = Dispatcher.CurrentDispatcher;

            CheckLiveUpdateItemCmdObj = new CheckLiveUpdateItemCmd();
            UpdateAllItemCmdObj = new UpdateAllLiveUpdateItemCmd();

            // VER2 and any later version take the per-item path; anything lower takes the VER1
            // path.
            if (LiveUpdateManager.Instance.currentServiceVer >= SERVICE_VER.VER2)
            {
                await initUpdatePageWithServicerVer2();
            }
            else
            {
                await initUpdatePageWithServicerVer1();
            }

            // Only the last row hides its separator line. For three items, the third gets
            // Collapsed; this code does not reset the flags of the first two.
            if (canUpdateServiceList.LastOrDefault() != null)
            {
                canUpdateServiceList.Last().IsShowSeperateLine = Visibility.Collapsed;
            }
            if (liveUpdateLogList.LastOrDefault() != null)
            {
                liveUpdateLogList.Last().IsShowSeperateLine = Visibility.Collapsed;
            }
            // Publishes the number of installable items to the tab badge owned by
            // LiveUpdateManager.Instance.lvm.
            LiveUpdateManager.Instance.lvm.setLiveUpdateCountAtTab(canUpdateServiceList.Count);
            // Removing the handler first keeps a single subscription even if this line runs again
            // for the same collection.
            CanUpdateServiceList.CollectionChanged -= CanUpdateServiceList_CollectionChanged;
            CanUpdateServiceList.CollectionChanged += CanUpdateServiceList_CollectionChanged;
            // Sets the narrator text once for the initial count; later changes come from the
            // CollectionChanged handler.
            refreshAutomationProperties();

            LoadingAnimationVisibility = Visibility.Collapsed;
            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, className, this.ToString(), "init");
        }

        /// <summary>
        /// Fires on every add, remove and clear. When showAvailableUpdateItems clears the list and
        /// adds one item, the text briefly reads "(0)" and then "(1)".
        /// </summary>
        private void CanUpdateServiceList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            AvailableUpdateNarratorStr = UpdateServiceSectionTitle + "(" + CanUpdateServiceList.Count.ToString() + ")";
        }

        /// <summary>
        /// Fills the button texts and section titles from the localized resources of
        /// LiveUpdateManager.Instance.resourceLoader. Both check dates are stamped with the time
        /// init ran, formatted by GenDateTimeString.
        /// </summary>
        private void loadInitResource()
        {
            CkUpdateBtnText = LiveUpdateManager.Instance.resourceLoader.GetString("NoDownloadAppCheckBtnText");
            UpdateAllBtnText = LiveUpdateManager.Instance.resourceLoader.GetString("UpdateAllBtnText");
            NarratorCheckUpdateStr = LiveUpdateManager.Instance.resourceLoader.GetString("narratorCheckUpdateStr");
            NeedUpdateTitle = LiveUpdateManager.Instance.resourceLoader.GetString("NeedUpdateTitle");
            LastCheckDateTitle = LiveUpdateManager.Instance.resourceLoader.GetString("CheckUpdateStatusMesg");
            LastCheckDate = ALU_Service.Instance.g_ALUInfo.GenDateTimeString(DateTime.Now);
            UpdateServiceSectionTitle = LiveUpdateManager.Instance.resourceLoader.GetString("updateServiceSectionText");
            // The trailing space separates the title from the "(n)" count appended in the narrator
            // string.
            UpdateServiceSectionTitle += " ";
            UpdateLogSectionTitle = LiveUpdateManager.Instance.resourceLoader.GetString("updaateHistorySectionText");
            UpdatedLastStatusTitle = LiveUpdateManager.Instance.resourceLoader.GetString("NoUpdateStatusTitle");
            LastCheckDateTitle2 = LiveUpdateManager.Instance.resourceLoader.GetString("CheckUpdateStatusMesg");
            LastCheckDate2 = ALU_Service.Instance.g_ALUInfo.GenDateTimeString(DateTime.Now);
            CkUpdateBtnText2 = LiveUpdateManager.Instance.resourceLoader.GetString("NoDownloadAppCheckBtnText");
        }

        /// <summary>
        /// Uses the same formula as the CollectionChanged handler, so calling it gives the narrator
        /// text for the current count without waiting for a change.
        /// </summary>
        private void refreshAutomationProperties()
        {
            AvailableUpdateNarratorStr = UpdateServiceSectionTitle + "(" + CanUpdateServiceList.Count.ToString() + ")";
        }


        #region AC Power Flags
        //---------------------------------------------------------------------------
        //Functions : checkIfACPowerFlagSet
        //Function descriptions : Get AC power flags from ALU's Json
        //Input parameters:
        //checkAll     Indicates to query one item or all items
        //Output : True if any queried item requires AC power
        //---------------------------------------------------------------------------
        [DataContract]
        public class UpdateItemNewPara
        {
            /// <summary>
            /// DataContract shape of one element in the JSON the service returns for the AC-power
            /// query; only item_acpower is read by checkIfACPowerFlagSet.
            /// </summary>
            [DataMember(Order = 1, EmitDefaultValue = false)]
            public int item_index { get; set; }
            [DataMember(Order = 2, EmitDefaultValue = false)]
            public string item_title { get; set; }
            [DataMember(Order = 3, EmitDefaultValue = false)]
            public bool item_acpower { get; set; }
        }

        /// <summary>
        /// Root object of the AC-power reply; checkIfACPowerFlagSet still checks item_list for null
        /// after deserializing.
        /// </summary>
        [DataContract]
        public class ListUpdateItemNewPara
        {
            [DataMember(Order = 1, EmitDefaultValue = false)]
            public List<UpdateItemNewPara> item_list;
            public ListUpdateItemNewPara()
            {
                item_list = new List<UpdateItemNewPara>();
            }

            /// <summary>
            /// Drops the list reference when the object is finalized.
            /// </summary>
            ~ListUpdateItemNewPara()
            {
                if (item_list != null)
                {
                    item_list = null;
                }
            }
        }
        #endregion

        
        /// <summary>
        /// Returns true when the service reports at least one queried item with item_acpower set;
        /// callers treat true as "an adapter is required". The result is false when the RPC fails,
        /// returns nothing, the JSON has no list, or anything throws, because encounterLowBattery
        /// starts false and is set only inside the loop.
        /// </summary>
        private bool checkIfACPowerFlagSet(bool checkAll, string itemTitle = "")
        {
            string func = "checkIfACPowerFlagSet";
            LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.In, func);
            bool encounterLowBattery = false;
            byte[] buffer = null;
            uint buflen = 0;
            long rpcReturn = 0x0000;
            string jsonString = string.Empty;
            try
            {
                // With checkAll, the first call sends no data (null buffer, length 0) so the
                // service can report the size it needs in buflen. A return of 8 is answered by
                // allocating exactly buflen bytes and calling again.
                if (checkAll)
                {
                    long opCode = 0x00012004;
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "Check All", func);
                    rpcReturn = ALU_Service.ALU_rpcClient.RpcCmdRequest(0x00000000, opCode, ref buflen, buffer);
                    if (rpcReturn == 8)
                    {
                        buffer = new byte[buflen];
                        rpcReturn = ALU_Service.ALU_rpcClient.RpcCmdRequest(0x00000000, opCode, ref buflen, buffer);
                    }

                    // Only these two return values get their own error codes in the log; any other
                    // non-zero return is left unlogged here and simply yields false.
                    if (rpcReturn == 1722)
                    {
                        LiveUpdateManager.Instance.MetroErrorCodeLogger(LOG_LEVEL.ERROR, TaldeNoErrorCode.liveupdate_service_01, className,
                          $"RpcCmdRequest: [{opCode}], rpcReturn: [{rpcReturn}]", func);
                    }
                    else if (rpcReturn == 87)
                    {
                        LiveUpdateManager.Instance.MetroErrorCodeLogger(LOG_LEVEL.ERROR, TaldeNoErrorCode.liveupdate_service_02, className,
                            $"RpcCmdRequest: [{opCode}], rpcReturn: [{rpcReturn}]", func);
                    }
                }
                else
                {
                    // For one item, the request is the JSON object {"Title": itemTitle} in UTF-8,
                    // and buflen starts at its byte length. With Newtonsoft's indented output on
                    // Windows, a title "Audio" becomes 24 bytes.
                    long opCode = 0x00012003;
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "Check (" + itemTitle + ")", func);
                    string requestJson = new JObject { ["Title"] = itemTitle }.ToString();
                    byte[] requestBuffer = Encoding.UTF8.GetBytes(requestJson);
                    buflen = (uint)requestBuffer.Length;
                    rpcReturn = ALU_Service.ALU_rpcClient.RpcCmdRequest(0x00000000, opCode, ref buflen, requestBuffer);
                    // On a return of 8, the new buffer of the size the service asked for starts
                    // with a copy of the request bytes, so the second call still carries the title
                    // while leaving room for the reply.
                    if (rpcReturn == 8)
                    {
                        buffer = new byte[buflen];
                        Array.Copy(requestBuffer, buffer, requestBuffer.Length);
                        rpcReturn = ALU_Service.ALU_rpcClient.RpcCmdRequest(0x00000000, opCode, ref buflen, buffer);
                    }

                    if (rpcReturn == 1722)
                    {
                        LiveUpdateManager.Instance.MetroErrorCodeLogger(LOG_LEVEL.ERROR, TaldeNoErrorCode.liveupdate_service_01, className,
                          $"RpcCmdRequest: [{opCode}], rpcReturn: [{rpcReturn}]", func);
                    }
                    else if (rpcReturn == 87)
                    {
                        LiveUpdateManager.Instance.MetroErrorCodeLogger(LOG_LEVEL.ERROR, TaldeNoErrorCode.liveupdate_service_02, className,
                            $"RpcCmdRequest: [{opCode}], rpcReturn: [{rpcReturn}]", func);
                    }
                }

                

                // The reply is decoded only after a zero return. The buffer can be larger than the
                // text, so trailing NUL characters are trimmed before parsing.
                if (rpcReturn == 0x00000000 && buffer != null)
                {
                    jsonString = Encoding.UTF8.GetString(buffer);
                    jsonString = jsonString.TrimEnd('\0');
                }
                

                // A null result and a null item_list are logged separately; both leave the answer
                // false.
                ListUpdateItemNewPara strUpdateItems = LiveUpdate.LiveUpdatePage_v2.Managers.JsonSerializer.DeserializeJSon<ListUpdateItemNewPara>(jsonString);
                if(strUpdateItems != null)
                {
                    if(strUpdateItems.item_list != null)
                    {
                        // Stops at the first item that needs AC power. For items with flags false,
                        // true, false, the loop ends at the second and returns true.
                        foreach (UpdateItemNewPara item in strUpdateItems.item_list)
                        {
                            if (item.item_acpower)
                            {
                                encounterLowBattery = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "item_list.item_list null", func);
                    }
                }
                else
                {
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "item_list null", func);
                }
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, func, ex.StackTrace);
            }

            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, $"Return ({encounterLowBattery})", func);
            return encounterLowBattery;
        }


        //---------------------------------------------------------------------------
        //Functions : async initUpdatePageWithServicerVer2
        //Function descriptions :
        //Input parameters:
        //Output : None
        //---------------------------------------------------------------------------
        private async Task initUpdatePageWithServicerVer2()
        {
            ServiceUpdateManager.Instance.init(dispatcher, canUpdateServiceList, refreshTotalServiceStatus, refreshLiveUpdateLogFromALU);
            await CheckUpdateAndUpdateAvailableItems();

            uint serviceResult = await ServiceUpdateManager.Instance.reloadUpdatingItemsFromALU();
            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "ServiceUpdateManager.Instance.reloadUpdatingItemsFromALU: " + serviceResult.ToString(), "init");

            // While a service is pending or a reboot is needed, both buttons are disabled so no
            // second update can start.
            if (ServiceUpdateManager.Instance.haveServicePending || ServiceUpdateManager.Instance.NeedReboot)
            {
                setUpdateAllBtnEnable(false);
                setCheckUpdateBtnEnable(false);
            }

            // Leftover state is handled in priority order. A BIOS or reboot file sends a reboot
            // toast. Otherwise, when nothing is installing, the special file can raise the
            // self-update dialog and a shutdown file sends a shutdown toast.
            if (ALU_Service.ALU_rpcClient.CheckIfBIOSFileExist() || ALU_Service.ALU_rpcClient.CheckIfRebootFileExist())
            {
                ServiceUpdateManager.Instance.SendSystemRebootToast(3);
            }
            else if (!ALU_Service.ALU_rpcClient.IsUpdating())
            {
                if (ALU_Service.ALU_rpcClient.CheckIfSpecialFileExist())
                {
                    // The dialog is offered only when the self-update item is known and is in
                    // CanUpdate or NeedRetry, so an item already waiting or installing does not
                    // prompt again.
                    if (briveriaControlInterfaceObj != null && (briveriaControlInterfaceObj.currentAnimationState == ANIMATION_STATE.CanUpdate || briveriaControlInterfaceObj.currentAnimationState == ANIMATION_STATE.NeedRetry))
                    {
                        startOrCancelSelfUpdateDialg();
                    }
                }
                else if (ALU_Service.ALU_rpcClient.CheckIfShutdownFileExist())
                {
                    ServiceUpdateManager.Instance.SendNormalShutdownToast(3);
                }
            }

            // Neither installable items nor history means the page switches to the no-download
            // view: both buttons are disabled, both normal panels are hidden and a page-entry
            // event is sent to BI.
            if (CanUpdateServiceList.Count == 0 && LiveUpdateLogList.Count == 0)
            {
                setUpdateAllBtnEnable(false);
                setCheckUpdateBtnEnable(false);
                NoDownloadAppControlVisibility = Visibility.Visible;
                HaveUpdatePanelVisibility = Visibility.Collapsed;
                NoUpdatePanelVisibility = Visibility.Collapsed;
                LiveUpdatePlugin.Instance.SendBI(BI.Event.Defines.BI_SUBJECTS.TALDENO_ALU, "NoDownloadAppPage", BI.Event.Defines.BI_PAGES.TALDENO_ALU_NO_UPDATE_AND_LOG, BI.Event.Defines.BI_BEHAVIOR.EnterPage);
            }
        }

        /// <summary>
        /// NeedReboot takes precedence over the request: enable true with NeedReboot true still
        /// gives a disabled button.
        /// </summary>
        private void setUpdateAllBtnEnable(bool enable)
        {
            if (ServiceUpdateManager.Instance.NeedReboot)
            {
                UpdateAllBtnIsEnabled = false;
            }
            else
            {
                UpdateAllBtnIsEnabled = enable;
            }
        }

        /// <summary>
        /// Applies the value as given, with no NeedReboot check.
        /// </summary>
        private void setCheckUpdateBtnEnable(bool enable)
        {
            CkUpdateBtnIsEnabled = enable;
        }

        private void setCheckUpdateSearchIcon(Visibility visibility)
        {
            Ico_search_h_Visibility = visibility;
        }

        private void setDownloadBtnIconVisibility(Visibility visibility)
        {
            DownloadBtnIconVisibility = visibility;
        }

        /// <summary>
        /// async void, so every exception must be caught inside, which the try block does. The
        /// gates run in order: service availability, then internet, then the self-update dialog,
        /// then power. The first two return before the buttons are disabled, so no re-enable is
        /// needed on those paths.
        /// </summary>
        public async void updateSingleServiceBtn_click(CanUpdateService updatingService)
        {
            string func = "updateSingleServiceBtn_click";
            try
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "[UI][Button][Invoked] Essential - Update [" + updatingService.Name + "].", "Execute");
                LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.In, func);

                // NotSupport and SoftwareNotAvailable move the page to the RPC-failed state; other
                // statuses carry on.
                ServiceStatus status = await ALU_Service.Instance.IsAvailableAsync();
                if (status == ServiceStatus.NotSupport || status == ServiceStatus.SoftwareNotAvailable)
                {
                    LiveUpdateLogPrinter.Instance.functionInner("UpdatePage", "Service rpc failed: " + status.ToString() + DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt"), "updateSingleServiceBtn_click");
                    LiveUpdateManager.Instance.directToNextState(DIALGENUM.DLG_RPC_FAILED_PAGE, null);
                    return;
                }

                bool isInternetConn = LiveUpdateManager.Instance.CheckInternetStatusAsync();
                if (!isInternetConn)
                {
                    LiveUpdateManager.Instance.directToNextState(DIALGENUM.DLG_NOOINTERNETCONTROL, null);
                    return;
                }

                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "updateSingleService_click: " + updatingService.Name, func);
                // Both buttons stay disabled from here on; they come back through a dialog's
                // cancel path or through refreshTotalServiceStatus when the manager calls it.
                setUpdateAllBtnEnable(false);
                setCheckUpdateBtnEnable(false);

                // Any known self-update item triggers the dialog, including when the item being
                // updated is that item itself.
                if (briveriaControlInterfaceObj != null)
                {
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, updatingService.Name + " encounter self-updating", func);
                    bool willContinue = await showDialogForSelfUpdating();
                    if (!willContinue)
                    {
                        LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, updatingService.Name + " cancel after self-updating dialog. Return", func);
                        return;
                    }
                }

                // The power rules are checked in this order: a connected adapter updates at once;
                // otherwise an item that needs AC power gets the no-adapter dialog; otherwise a
                // low battery gets the low-battery dialog; otherwise the update goes ahead.
                if (ACPluginManager.Instance.isConnectAdapter())
                {
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "connectAdapter true", func);
                    await updateSingleService(updatingService);
                }
                else if (checkIfACPowerFlagSet(false, updatingService.luItem.Title))
                {
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, updatingService.Name + " requires adapter", func);
                    await showDialogForUpdateSingleServiceBtn(LOWBATTERY_DIALOG_FORMAT.NOADAPTER_ONLY_CANCEL, updatingService);
                }
                else if (ACPluginManager.Instance.isLowBattery())
                {
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, updatingService.Name + " encounter low battery", func);
                    await showDialogForUpdateSingleServiceBtn(LOWBATTERY_DIALOG_FORMAT.LOWBATTERY_ONLY_CANCEL, updatingService);
                }
                else
                {
                    await updateSingleService(updatingService);
                }
                LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.Out, func);
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, func, ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns the user's answer to the self-update dialog, and returns false when
        /// CheckCanContinue refuses. The wait happens inside Task.Run, so the calling thread is
        /// free while the dialog is open. On cancel it re-enables both buttons that the caller had
        /// disabled.
        /// </summary>
        private async Task<bool> showDialogForSelfUpdating()
        {
            string func = "showDialogForSelfUpdating";

            // Reset must come before the dialog is raised; otherwise an event left signalled by an
            // earlier dialog would let WaitOne return before this one is answered.
            flowControlResetEvent.Reset();
            LiveUpdateManager.Instance.directToNextState(DIALGENUM.DLG_LOWBATTERY, LOWBATTERY_DIALOG_FORMAT.SELF_UPDATE_CONTINUE);


            return await Task.Run(() =>
            {
                bool willContinue = true;

                try
                {
                    flowControlResetEvent.WaitOne();

                    if (!flowControlResetEvent.CheckCanContinue())
                    {
                        return false;
                    }

                    if (isContinueUpdate == UPDATE_FLOW_CONTROL.CONTINUE_UPDATE)
                    {
                        LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "Continue after self-updating dialog", func);
                        willContinue = true;
                    }
                    else
                    {
                        LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "Cancel after self-updating dialog", func);
                        willContinue = false;
                        setUpdateAllBtnEnable(true);
                        setCheckUpdateBtnEnable(true);
                    }

                    // Back to the cancel default so the next dialog starts without a stale
                    // CONTINUE_UPDATE.
                    isContinueUpdate = UPDATE_FLOW_CONTROL.CANCEL_UPDATE;
                }
                catch (Exception ex)
                {
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, func, ex.StackTrace);
                }

                return willContinue;
            });
        }

        /// <summary>
        /// Waits on a worker thread for the answer to a power dialog. A continue answer awaits
        /// updateSingleService for that one item, and a cancel answer re-enables both buttons. A
        /// refused CheckCanContinue returns without touching the buttons.
        /// </summary>
        private async Task showDialogForUpdateSingleServiceBtn(LOWBATTERY_DIALOG_FORMAT dialogFormat, CanUpdateService updatingService)
        {
            string func = "showDialogForUpdateSingleServiceBtn";

            flowControlResetEvent.Reset();
            LiveUpdateManager.Instance.directToNextState(DIALGENUM.DLG_LOWBATTERY, dialogFormat);

            await Task.Run(async () =>
            {
                try
                {
                    flowControlResetEvent.WaitOne();

                    if (!flowControlResetEvent.CheckCanContinue())
                    {
                        return;
                    }

                    if (isContinueUpdate == UPDATE_FLOW_CONTROL.CONTINUE_UPDATE)
                    {
                        LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, updatingService.Name + " start update after " + dialogFormat.ToString(), func);
                        await updateSingleService(updatingService);
                    }
                    else
                    {
                        LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, updatingService.Name + " cancel update after " + dialogFormat.ToString(), func);
                        setUpdateAllBtnEnable(true);
                        setCheckUpdateBtnEnable(true);
                    }

                    isContinueUpdate = UPDATE_FLOW_CONTROL.CANCEL_UPDATE;
                }
                catch (Exception ex)
                {
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, func, ex.StackTrace);
                }
            });
        }

        /// <summary>
        /// Sends one item to the service. It records a BI download event named "Name_Version",
        /// marks the item Waiting, registers it as pending with ServiceUpdateManager and then asks
        /// the manager to start it. Only the request result is logged; completion is reported later
        /// through the manager.
        /// </summary>
        private async Task updateSingleService(CanUpdateService updatingService)
        {
            string func = "updateSingleService";
            try
            {
                LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.In, func);
                LiveUpdatePlugin.Instance.SendBI(BI.Event.Defines.BI_SUBJECTS.TALDENO_ALU, updatingService.Name + "_" + updatingService.Version, BI.Event.Defines.BI_PAGES.TALDENO_ALU_PACKAGE_AVAILABLE_AREA, BI.Event.Defines.BI_BEHAVIOR.Download);
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "Start to update " + updatingService.Name, func);
                updatingService.setAnimationState(ANIMATION_STATE.Waiting);
                // The item is registered as pending before the start request, so the manager
                // already knows about it when the service begins.
                ServiceUpdateManager.Instance.pendingToUpdate(updatingService);
                bool sendSuccess = await ServiceUpdateManager.Instance.startUpdateServiceAsync(updatingService);
                // The self-update item is recognised by name equality with the static object. Only
                // after its request has been sent are the menu, customer support and pivot
                // navigation frozen and the self-updating flag written, whatever sendSuccess says.
                if(briveriaControlInterfaceObj != null && updatingService.Name == briveriaControlInterfaceObj.Name)
                {
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "Current updating is self-updating " + updatingService.Name, func);
                    LiveUpdatePlugin.Instance.FreezeMenuBtn();
                    LiveUpdatePlugin.Instance.FreezeCustomerSupport();
                    LiveUpdateManager.Instance.ControlNavigatePivotCB(false);
                    writeSelfUpdatingFlag();
                }
                
                
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, updatingService.Name + " send request: " + sendSuccess.ToString(), func);
                LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.Out, func);
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, func, ex.StackTrace);
            }
        }

        /// <summary>
        /// Runs the same service and internet gates as the single-item click, then dispatches on
        /// the service version. async void, so it is awaited by nobody; the version-specific
        /// methods catch their own exceptions.
        /// </summary>
        public async void updateAllBtn_Click()
        {
            LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.In, "updateAllBtn_Click");
            LiveUpdatePlugin.Instance.SendBI(BI.Event.Defines.BI_SUBJECTS.TALDENO_ALU, "Update All Button", BI.Event.Defines.BI_PAGES.TALDENO_ALU_PACKAGE_UPDATE, BI.Event.Defines.BI_BEHAVIOR.Click);

            ServiceStatus status = await ALU_Service.Instance.IsAvailableAsync();
            if (status == ServiceStatus.NotSupport || status == ServiceStatus.SoftwareNotAvailable)
            {
                LiveUpdateLogPrinter.Instance.functionInner("UpdatePage", "Service rpc failed: " + status.ToString() + DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt"), "updateAllBtn_Click");
                LiveUpdateManager.Instance.directToNextState(DIALGENUM.DLG_RPC_FAILED_PAGE, null);
                return;
            }

            bool isInternetConn = LiveUpdateManager.Instance.CheckInternetStatusAsync();
            if (!isInternetConn)
            {
                LiveUpdateManager.Instance.directToNextState(DIALGENUM.DLG_NOOINTERNETCONTROL, null);
                return;
            }

            if (LiveUpdateManager.Instance.currentServiceVer >= SERVICE_VER.VER2)
            {
                await updateAllButtonClickedVer2();
            }
            else
            {
                await updateAllButtonClickedVer1();
            }

            LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.Out, "updateAllBtn_Click");
        }

        /// <summary>
        /// Disables both buttons first, then runs the same chain as a single update: self-update
        /// dialog, adapter, AC-power requirement for all items, low battery. Each branch returns
        /// after handling, so at most one update run or dialog starts per click.
        /// </summary>
        public async Task updateAllButtonClickedVer2()
        {
            string func = "updateAllButtonClickedVer2";
            try
            {
                setCheckUpdateBtnEnable(false);
                setUpdateAllBtnEnable(false);

                if (briveriaControlInterfaceObj != null)
                {
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "UpdateAll encounter self-updating", func);
                    bool willContinue = await showDialogForSelfUpdating();
                    if (!willContinue)
                    {
                        LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "Cancel after self-updating dialog. Return", func);
                        return;
                    }
                }

                if (ACPluginManager.Instance.isConnectAdapter())
                {
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "connectAdapter true", func);
                    await runUpdateForUpdateAllButtonClickedVer2();
                    return;
                }

                // checkAll asks the service about every item at once; one item needing AC power is
                // enough to show the no-adapter dialog.
                if (checkIfACPowerFlagSet(true))
                {
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "At least one item requires adapter", func);
                    await showDialogForUpdateAllButtonClickedVer2(LOWBATTERY_DIALOG_FORMAT.NOADAPTER_ONLY_CANCEL);
                    return;
                }

                if (ACPluginManager.Instance.isLowBattery())
                {
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "At least one item requires adapter", func);
                    await showDialogForUpdateAllButtonClickedVer2(LOWBATTERY_DIALOG_FORMAT.LOWBATTERY_ONLY_CANCEL);
                    return;
                }

                await runUpdateForUpdateAllButtonClickedVer2();
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, func, ex.StackTrace);
            }
        }

        /// <summary>
        /// After the answer, the work moves to the dispatcher. Awaiting InvokeAsync&lt;Task&gt;
        /// yields the lambda's Task without awaiting it, so the worker continues once the lambda
        /// reaches its first await while the updates carry on on the UI thread. On cancel, every
        /// item is set back to CanUpdate and both buttons are re-enabled.
        /// </summary>
        private async Task showDialogForUpdateAllButtonClickedVer2(LOWBATTERY_DIALOG_FORMAT dialogFormat)
        {
            string func = "showDialogForUpdateAllButtonClickedVer2";

            flowControlResetEvent.Reset();
            LiveUpdateManager.Instance.directToNextState(DIALGENUM.DLG_LOWBATTERY, dialogFormat);

            await Task.Run(async () =>
            {
                try
                {
                    flowControlResetEvent.WaitOne();

                    if (!flowControlResetEvent.CheckCanContinue())
                    {
                        return;
                    }

                    await dispatcher.InvokeAsync<Task>(async () =>
                    {
                        try
                        {
                            if (isContinueUpdate == UPDATE_FLOW_CONTROL.CONTINUE_UPDATE)
                            {
                                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "Start update all after " + dialogFormat.ToString(), func);
                                await runUpdateForUpdateAllButtonClickedVer2();
                            }
                            else
                            {
                                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "Cancel update all after " + dialogFormat.ToString(), func);
                                foreach (CanUpdateService item in canUpdateServiceList)
                                {
                                   item.setAnimationState(ANIMATION_STATE.CanUpdate);
                                }
                                setUpdateAllBtnEnable(true);
                                setCheckUpdateBtnEnable(true);
                            }

                            isContinueUpdate = UPDATE_FLOW_CONTROL.CANCEL_UPDATE;
                        }
                        catch (Exception ex)
                        {
                            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, func, ex.StackTrace);
                        }
                    }, DispatcherPriority.Normal);
                }
                catch (Exception ex)
                {
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, func, ex.StackTrace);
                }
            });
        }

        /// <summary>
        /// Starts the items one after another in list order, each waiting for updateSingleService
        /// to return before the next is sent.
        /// </summary>
        private async Task runUpdateForUpdateAllButtonClickedVer2()
        {
            foreach (CanUpdateService item in canUpdateServiceList)
            {
                await updateSingleService(item);
            }
        }

        //---------------------------------------------------------------------------
        //Functions : setCkUpdateBtnProgressing
        //Function descriptions :
        //Input parameters:
        //Output : NA
        //---------------------------------------------------------------------------
        private void setCkUpdateBtnProgressing(bool isProgress = false)
        {

            if (isProgress)
            {
                setCheckUpdateSearchIcon(Visibility.Collapsed);
                setCheckUpdateBtnEnable(false);
                setDownloadBtnIconVisibility(Visibility.Visible);
                Ico_search_h2_Visibility = Visibility.Collapsed;
                CheckUpdateBtn2IsEnabled = false;
                CkUpdateBtnIconVisibility = Visibility.Visible;
            }
            else
            {
                setCheckUpdateSearchIcon(Visibility.Visible);
                setDownloadBtnIconVisibility(Visibility.Collapsed);
                setCheckUpdateBtnEnable(true);
                Ico_search_h2_Visibility = Visibility.Visible;
                CheckUpdateBtn2IsEnabled = true;
                CkUpdateBtnIconVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Manual re-check. Shows progress on the check buttons, disables update-all, refreshes
        /// both lists, reloads in-progress items for VER2, updates the tab count and may raise the
        /// self-update dialog. The finally block restores the buttons and item states on every
        /// exit, including the exception path.
        /// </summary>
        public async Task ckUpdateBtn_Click()
        {
            string func = "ckUpdateBtn_Click";
            LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.In, func);
            LiveUpdatePlugin.Instance.SendBI(BI.Event.Defines.BI_SUBJECTS.TALDENO_ALU, "Checking Update Button", BI.Event.Defines.BI_PAGES.TALDENO_ALU_PACKAGE_UPDATE, BI.Event.Defines.BI_BEHAVIOR.Click);

            bool isInternetConn = LiveUpdateManager.Instance.CheckInternetStatusAsync();
            if (!isInternetConn)
            {
                LiveUpdateManager.Instance.directToNextState(DIALGENUM.DLG_NOOINTERNETCONTROL, null);
                return;
            }

            // canUpdateServiceList is null when init returned early offline and again after
            // freeViewModel. In either case the click runs the full init instead of a check and
            // returns.
            if (canUpdateServiceList == null || flowControlResetEvent == null)
            {
                await init();
                LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.Out, func);
                return;
            }

            try
            {
                setCkUpdateBtnProgressing(true);
                setUpdateAllBtnEnable(false);

                // Items show the checking animation during a check only for service VER2 and later;
                // the finally block sets them back to CanUpdate whatever the outcome.
                if (LiveUpdateManager.Instance.currentServiceVer >= SERVICE_VER.VER2)
                {
                    foreach (CanUpdateService item in canUpdateServiceList)
                    {
                        item.setAnimationState(ANIMATION_STATE.CheckUpdate);
                    }
                }

                await CheckUpdateAndUpdateAvailableItems();

                // Items already being installed are reloaded from the service after the fresh
                // check, which can change their animation states.
                if (LiveUpdateManager.Instance.currentServiceVer >= SERVICE_VER.VER2)
                {
                    uint serviceResult = await ServiceUpdateManager.Instance.reloadUpdatingItemsFromALU();
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "reloadUpdatingItemsFromALU: " + serviceResult.ToString(), func);
                }
                LiveUpdateManager.Instance.lvm.setLiveUpdateCountAtTab(canUpdateServiceList.Count);

                // Here a non-null self-update item, the special file and no running install are
                // enough. Unlike the VER2 init path, the item's animation state and the reboot and
                // BIOS files are not consulted.
                if (LiveUpdateManager.Instance.currentServiceVer >= SERVICE_VER.VER2
                    && !ALU_Service.ALU_rpcClient.IsUpdating()
                    && ALU_Service.ALU_rpcClient.CheckIfSpecialFileExist()
                    && briveriaControlInterfaceObj != null)
                {
                    startOrCancelSelfUpdateDialg();
                }

                // Only the new last row hides its separator; earlier rows keep whatever flag they
                // were created with.
                if (canUpdateServiceList.LastOrDefault() != null)
                {
                    canUpdateServiceList.Last().IsShowSeperateLine = Visibility.Collapsed;
                }
                LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.Out, func);
                return;
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, func, ex.StackTrace);
                return;
            }
            finally
            {
                // This runs after the return in try and after the one in catch, so every item is
                // set back to CanUpdate and the check buttons are restored. setUpdateAllBtnEnable
                // still keeps update-all off while NeedReboot is set.
                if (LiveUpdateManager.Instance.currentServiceVer >= SERVICE_VER.VER2)
                {
                    foreach (CanUpdateService item in canUpdateServiceList)
                    {
                        item.setAnimationState(ANIMATION_STATE.CanUpdate);
                    }
                }
                setUpdateAllBtnEnable(true);
                setCkUpdateBtnProgressing(false);
            }
        }

        /// <summary>
        /// Returns the checkUpdate result, or DEF_ERROR_FAIL when an exception occurs before it is
        /// assigned. After the check it refreshes the installable list and, unless
        /// showAvailableAreaOnly is true, the history list. Every call in this class uses the
        /// default, so both lists are refreshed.
        /// </summary>
        private async Task<uint> CheckUpdateAndUpdateAvailableItems(bool showAvailableAreaOnly = false)
        {
            string func = "CheckUpdateAndUpdateAvailableItems";
            uint dwResult = ALU_Service.Instance.DEF_ERROR_FAIL;
            try
            {
                LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.In, func);

                // From VER2 on, the check always asks for a fresh check; under VER1 a fresh check is
                // asked for only while no update is installing.
                if (LiveUpdateManager.Instance.currentServiceVer >= SERVICE_VER.VER2)
                {
                    dwResult = await LiveUpdateManager.Instance.checkUpdate(true);
                }
                else
                {
                    bool isUpdating = ALU_Service.ALU_rpcClient.IsUpdating();
                    dwResult = await LiveUpdateManager.Instance.checkUpdate(!isUpdating);
                }
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, "UpdatePageViewModel", "LiveUpdateManager.Instance.checkUpdate: " + dwResult.ToString(), func);
                // Both check timestamps move to now after every completed check, whatever dwResult
                // says.
                LastCheckDate = ALU_Service.Instance.g_ALUInfo.GenDateTimeString(DateTime.Now);
                LastCheckDate2 = ALU_Service.Instance.g_ALUInfo.GenDateTimeString(DateTime.Now);
                showAvailableUpdateItems();
                if (!showAvailableAreaOnly)
                {
                    showUpdateHistoryLogs();
                }
                LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.Out, func);
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, func, ex.StackTrace);
            }
            return dwResult;
        }

        /// <summary>
        /// Reads the item list that the last check left in g_ALUInfo.m_LUItems. With no items it
        /// switches to the no-update panel and leaves canUpdateServiceList as it is. Otherwise it
        /// rebuilds the list from the service and narrows it to the self-update item when exactly
        /// one is present.
        /// </summary>
        private void showAvailableUpdateItems()
        {
            string func = "showAvailableUpdateItems";
            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "m_LUItems.Count: " + ALU_Service.Instance.g_ALUInfo.m_LUItems.Count.ToString(), func);
            try
            {
                if (ALU_Service.Instance.g_ALUInfo.m_LUItems.Count == 0)
                {
                    //No new updates
                    HaveUpdatePanelVisibility = Visibility.Collapsed;
                    NoUpdatePanelVisibility = Visibility.Visible;
                    UpdateServiceSectionVisibility = Visibility.Collapsed;
                }
                else
                {
                    //Have new items
                    HaveUpdatePanelVisibility = Visibility.Visible;
                    NoUpdatePanelVisibility = Visibility.Collapsed;

                    // Rebuilds the list first, so CheckAndEnableFrameandItems sees the new count
                    // when it decides which sections to show.
                    getLiveUpdateItemsFromALU();
                    CheckAndEnableFrameandItems();

                    // An item counts as the self-update item if its lower-cased name contains the
                    // constant or its IsSelfUpdate flag is set.
                    IEnumerable<CanUpdateService> updateItem = CanUpdateServiceList.Where(item => item.Name.ToLower().Contains(briveria_system_control_interface) || item.IsSelfUpdate);
                    // Only exactly one match narrows the list. For items A, B and one self-update
                    // item, the list becomes just the self-update item; with zero or two matches
                    // the full list stays.
                    if (updateItem.Count() == 1)
                    {
                        // The first object found is kept for good. Later checks discard the newly
                        // built match, refresh the old object's language and put that object back
                        // into the list, so its animation state carries over.
                        if (briveriaControlInterfaceObj == null)
                        {
                            briveriaControlInterfaceObj = updateItem.First();
                        }
                        else
                        {
                            briveriaControlInterfaceObj.refreshMultiLang();
                        }
                        // Clear and Add each raise CollectionChanged, so the narrator count passes
                        // through zero before settling at one.
                        CanUpdateServiceList.Clear();
                        CanUpdateServiceList.Add(briveriaControlInterfaceObj);
                        LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "There is BRIVERIA System Control Interface", func);
                    }
                }
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, func, ex.StackTrace);
            }
            return;
        }

        /// <summary>
        /// Each section is shown only when its list has entries; for example, 2 items and 0 logs
        /// show the update section and hide the history section.
        /// </summary>
        private void CheckAndEnableFrameandItems()
        {
            HaveUpdatePanelVisibility = Visibility.Visible;
            PanelShadowVisibility = Visibility.Visible;
            UpdateServiceSectionVisibility = CanUpdateServiceList.Count != 0 ? Visibility.Visible : Visibility.Collapsed;
            UpdateLogSectionVisibility = LiveUpdateLogList.Count != 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Clears the list, pulls fresh item data over RPC and wraps each item in a new
        /// CanUpdateService. Checked is reset on every item, including ones that are skipped.
        /// </summary>
        private void getLiveUpdateItemsFromALU()
        {
            string func = "getLiveUpdateItemsFromALU";
            try
            {
                canUpdateServiceList.Clear();
                ALU_Service.Instance.g_ALUInfo.GetAluInfoFromRPCClient();

                for (int i = 0; i < ALU_Service.Instance.g_ALUInfo.m_LUItems.Count; i++)
                {
                    LUItem_BRIVERIA item = ALU_Service.Instance.g_ALUInfo.m_LUItems[i];
                    item.Checked = false;
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, item.Name + " item.UpdateState: " + item.UpdateState, func);
                    // The state is compared with the localized "complete_UpPage" text, so finished
                    // items are recognised only when the service reports the same text as the
                    // app's resources.
                    if (item.UpdateState == LiveUpdateManager.Instance.resourceLoader.GetString("complete_UpPage"))
                    {
                        LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, item.Name + " is updated, should not be shown", func);
                        continue;
                    }
                    canUpdateServiceList.Add(new CanUpdateService(item));
                }
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, func, ex.StackTrace);
            }
        }

        /// <summary>
        /// Copies every item whose severify equals the localized "importent_Upgae" text into a new
        /// list, so the caller can iterate it while updates change the page's collection. If an
        /// exception interrupts the scan, the items found so far are returned.
        /// </summary>
        private List<CanUpdateService> findAllCriticalUpdateItems()
        {
            List<CanUpdateService> criticalItems = new List<CanUpdateService>();
            try
            {
                foreach (CanUpdateService item in canUpdateServiceList)
                {
                    if (item.severify == LiveUpdateManager.Instance.resourceLoader.GetString("importent_Upgae"))
                    {
                        criticalItems.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, "findAllCriticalUpdateItems", ex.StackTrace);
            }
            return criticalItems;
        }

        /// <summary>
        /// Returns right away: the waiting happens in a task started with Task.Factory.StartNew on
        /// an async lambda, and that task is stored but never awaited. Both buttons are disabled
        /// until the dialog is answered. If the user continues while the battery is low, a second,
        /// cancel-only low-battery dialog is raised on the same event before anything is installed.
        /// </summary>
        private void startOrCancelSelfUpdateDialg()
        {
            string func = "startOrCancelSelfUpdateDialg";

            flowControlResetEvent.Reset();
            LiveUpdateManager.Instance.directToNextState(DIALGENUM.DLG_LOWBATTERY, LOWBATTERY_DIALOG_FORMAT.SELF_UPDATE_CONTINUE);
            setCheckUpdateBtnEnable(false);
            setUpdateAllBtnEnable(false);

            Task testTask = Task.Factory.StartNew(async () =>
            {


                try
                {
                    flowControlResetEvent.WaitOne();

                    if (!flowControlResetEvent.CheckCanContinue())
                    {
                        return;
                    }

                    // The second dialog reuses flowControlResetEvent and isContinueUpdate, so the
                    // value read on the dispatcher afterwards is the answer to whichever dialog
                    // came last.
                    if (isContinueUpdate == UPDATE_FLOW_CONTROL.CONTINUE_UPDATE && ACPluginManager.Instance.isLowBattery())
                    {
                        flowControlResetEvent.Reset();
                        LiveUpdateManager.Instance.directToNextState(DIALGENUM.DLG_LOWBATTERY, LOWBATTERY_DIALOG_FORMAT.LOWBATTERY_ONLY_CANCEL);
                        flowControlResetEvent.WaitOne();

                        if (!flowControlResetEvent.CheckCanContinue())
                        {
                            return;
                        }
                    }

                    // The install or the re-enabling runs on the dispatcher because it changes
                    // bound collections and properties; the reset of isContinueUpdate follows once
                    // InvokeAsync has yielded the lambda's Task.
                    await dispatcher.InvokeAsync<Task>(async () =>
                    {
                        try
                        {
                            if (isContinueUpdate == UPDATE_FLOW_CONTROL.CONTINUE_UPDATE)
                            {
                                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "Accept to install the self-updates", func);
                                await updateSingleService(briveriaControlInterfaceObj);
                            }
                            else
                            {
                                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "Ignore the self-update dialog", func);
                                setCheckUpdateBtnEnable(true);
                                setUpdateAllBtnEnable(true);
                            }
                        }
                        catch (Exception ex)
                        {
                            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, func, ex.StackTrace);
                        }
                    }, DispatcherPriority.Normal);

                    isContinueUpdate = UPDATE_FLOW_CONTROL.CANCEL_UPDATE;
                }
                catch (Exception ex)
                {
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, func, ex.StackTrace);
                }
            });
        }

        /// <summary>
        /// Same two-stage dialog pattern as the self-update flow, but it starts with the
        /// critical-update confirmation and follows it with a low-battery dialog that offers
        /// continue as well as cancel. On continue, every item with the important severity is
        /// updated in turn.
        /// </summary>
        private void startOrCancelUpdateCriticalUpdate()
        {
            string func = "startOrCancelUpdateCriticalUpdate";

            flowControlResetEvent.Reset();
            LiveUpdateManager.Instance.directToNextState(DIALGENUM.DLG_LOWBATTERY, LOWBATTERY_DIALOG_FORMAT.CRITICAL_UPDATE_CONFIRMATION);
            setCheckUpdateBtnEnable(false);
            setUpdateAllBtnEnable(false);

            Task testTask = Task.Factory.StartNew(async () =>
            {
                try
                {
                    flowControlResetEvent.WaitOne();

                    if (!flowControlResetEvent.CheckCanContinue())
                    {
                        return;
                    }

                    if (isContinueUpdate == UPDATE_FLOW_CONTROL.CONTINUE_UPDATE && ACPluginManager.Instance.isLowBattery())
                    {
                        flowControlResetEvent.Reset();
                        LiveUpdateManager.Instance.directToNextState(DIALGENUM.DLG_LOWBATTERY, LOWBATTERY_DIALOG_FORMAT.LOWBATTERY_CANCEL_WITH_CONTINUE);
                        flowControlResetEvent.WaitOne();

                        if (!flowControlResetEvent.CheckCanContinue())
                        {
                            return;
                        }
                    }

                    await dispatcher.InvokeAsync<Task>(async () =>
                    {
                        try
                        {
                            if (isContinueUpdate == UPDATE_FLOW_CONTROL.CONTINUE_UPDATE)
                            {

                                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "Accept to install the critical updates", func);
                                List<CanUpdateService> criticalItems = findAllCriticalUpdateItems();

                                foreach (CanUpdateService updateItem in criticalItems)
                                {
                                    await updateSingleService(updateItem);
                                }
                            }
                            else
                            {
                                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "Ignore the critical update dialog", func);
                                setCheckUpdateBtnEnable(true);
                                setUpdateAllBtnEnable(true);
                            }
                        }
                        catch (Exception ex)
                        {
                            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, func, ex.StackTrace);
                        }
                    }, DispatcherPriority.Normal);

                    isContinueUpdate = UPDATE_FLOW_CONTROL.CANCEL_UPDATE;
                }
                catch (Exception ex)
                {
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, func, ex.StackTrace);
                }
            });
        }

        /// <summary>
        /// The history refresh used after checks.
        /// </summary>
        private void showUpdateHistoryLogs()
        {
            refreshLiveUpdateLogFromALU();
        }

        //---------------------------------------------------------------------------
        //Functions : refreshTotalServiceStatus
        //Function descriptions :refresh Update button by Service stage
        //Input parameters: NA
        //Output : NA
        //---------------------------------------------------------------------------
        private void refreshTotalServiceStatus()
        {
            string func = "refreshTotalServiceStatus";
            try
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "canUpdateServiceList.Count: " + canUpdateServiceList.Count.ToString(), func);
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "haveServicePending: " + ServiceUpdateManager.Instance.haveServicePending.ToString(), func);
                // This logs the manager's previous NeedReboot value; the loop below overwrites it.
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "NeedReboot: " + ServiceUpdateManager.Instance.NeedReboot.ToString(), func);
                LiveUpdateManager.Instance.lvm.setLiveUpdateCountAtTab(canUpdateServiceList.Count);

                bool NeedReboot = false;
                // NeedReboot ends true if any item is in NeedRestart and false otherwise. For
                // example, three items with one in NeedRestart set it true and leave the buttons
                // untouched.
                foreach (CanUpdateService item in canUpdateServiceList)
                {
                    if(item.currentAnimationState == ANIMATION_STATE.NeedRestart)
                    {
                        NeedReboot = true;
                    }
                }
                ServiceUpdateManager.Instance.NeedReboot = NeedReboot;
                

                if (!ServiceUpdateManager.Instance.NeedReboot && !ServiceUpdateManager.Instance.haveServicePending)
                {
                    setCheckUpdateBtnEnable(true);
                    setUpdateAllBtnEnable(true);
                }

                if (canUpdateServiceList.Count == 0 && !ServiceUpdateManager.Instance.haveServicePending)
                {
                    UpdateServiceSectionVisibility = Visibility.Collapsed;
                    HaveUpdatePanelVisibility = Visibility.Collapsed;
                    NoUpdatePanelVisibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, func, ex.StackTrace);
            }
        }

        /// <summary>
        /// Rebuilds the history from the service log. It walks the log indexes from the highest
        /// down to zero and keeps only successful entries, so the list is in reverse index order.
        /// Failed entries are read and logged but not added.
        /// </summary>
        private void refreshLiveUpdateLogFromALU()
        {
            string func = "refreshLiveUpdateLogFromALU";
            try
            {
                LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.In, func);
                string severify_important = LiveUpdateManager.Instance.resourceLoader.GetString("importent_Upgae");
                string severify_suggest = LiveUpdateManager.Instance.resourceLoader.GetString("suggest_Upgae");

                string fail_HistoryPage = LiveUpdateManager.Instance.resourceLoader.GetString("fail_HistoryPage");
                string success_HistoryPage = LiveUpdateManager.Instance.resourceLoader.GetString("success_HistoryPage");

                // The section is hidden for a zero count; a non-zero count shows it only from VER2
                // on, so under older services the section stays as CheckAndEnableFrameandItems
                // last set it.
                int LogCount = ALU_Service.ALU_rpcClient.GetLogCount();
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "logCount: " + LogCount.ToString(), func);
                // A non-zero count shows the history section only for VER2 and later; a zero count
                // hides it for every version.
                if (LogCount != 0)
                {
                    if (LiveUpdateManager.Instance.currentServiceVer >= SERVICE_VER.VER2)
                    {
                        UpdateLogSectionVisibility = Visibility.Visible;
                    }
                }
                else
                {
                    UpdateLogSectionVisibility = Visibility.Collapsed;
                }

                // The list is emptied even when LogCount is zero, so a service without logs ends
                // with an empty history.
                liveUpdateLogList.Clear();
                // For LogCount 3, indexes 2, 1 and 0 are read in that order; if index 1 failed,
                // the list holds the entries for 2 and 0.
                for (int i = LogCount - 1; i >= 0; i--)
                {
                    // GetLogItem fills the shared ALU_rpcClient.m_LogItem, so its fields must be
                    // read before the next call overwrites them; an index returning DEF_ERROR_FAIL
                    // is skipped.
                    if (ALU_Service.ALU_rpcClient.GetLogItem(i) != ALU_Service.Instance.DEF_ERROR_FAIL)
                    {
                        LULogItem_BRIVERIA item = new LULogItem_BRIVERIA();
                        item.Type = ALU_Service.ALU_rpcClient.m_LogItem.bType;
                        item.Success = (ALU_Service.ALU_rpcClient.m_LogItem.blSuccess ? success_HistoryPage : fail_HistoryPage);
                        item.Name = ALU_Service.ALU_rpcClient.m_LogItem.wszName;
                        item.Description = ALU_Service.ALU_rpcClient.m_LogItem.wszDescription;
                        item.Version = ALU_Service.ALU_rpcClient.m_LogItem.wszVersion;
                        // A bSeverify value of 1 maps to the important text; any other value maps
                        // to the suggested text.
                        item.Severity = ALU_Service.ALU_rpcClient.m_LogItem.bSeverify == 1 ? severify_important : severify_suggest;
                        item.ReleaseTime = ALU_Service.ALU_rpcClient.m_LogItem.wszRTime;
                        item.Document = ALU_Service.ALU_rpcClient.m_LogItem.wszDoc;
                        // The raw dwTime number is turned into text and then into local time for
                        // display.
                        DateTime logReceivedTime = Converters.GetLocalTime(ALU_Service.ALU_rpcClient.m_LogItem.dwTime.ToString());
                        string lastCheckedTimeText = LiveUpdateManager.Instance.resourceLoader.GetString("lastCheckedTimeText");

                        LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, className, item.Name + " " + item.Success, func);

                        // Only entries marked with the localized success text reach the list; the
                        // date line is the lastCheckedTimeText resource, a space and the formatted
                        // time.
                        if (item.Success == success_HistoryPage)
                        {
                            string dateTimeStr = lastCheckedTimeText + " " + ALU_Service.Instance.g_ALUInfo.GenDateTimeString(logReceivedTime);
                            LiveUpdateLog LiveUpdateLogObject = new LiveUpdateLog
                            {
                                Name = item.Name,
                                Version = item.Version,
                                Datetime = dateTimeStr,
                                Description = item.Description,
                                IsSuccess = item.Success,
                            };

                            // An empty or whitespace description is replaced by the item name so
                            // the row never shows a blank description.
                            if (string.IsNullOrWhiteSpace(LiveUpdateLogObject.Description))
                            {
                                LiveUpdateLogObject.Description = LiveUpdateLogObject.Name;
                            }

                            liveUpdateLogList.Add(LiveUpdateLogObject);
                        }
                    }
                }

                // The last history row hides its separator, as in init.
                if (liveUpdateLogList.LastOrDefault() != null)
                {
                    liveUpdateLogList.Last().IsShowSeperateLine = Visibility.Collapsed;
                }
                LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.Out, func);
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, func, ex.StackTrace);
            }
        }
        /// <summary>
        /// VER1 service path: waits for the running update to end. On success the lists and buttons are
        /// rebuilt; reboot and shutdown results only send a toast and leave the buttons disabled.
        /// </summary>
        private async void MonitorUpdatingResult()
        {
            string funcname = "MonitorUpdatingResult";
            uint monitorResult = ALU_Service.Instance.DEF_ERROR_FAIL;
            LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.In, funcname);

            // Awaits the VER1 monitor task started by initUpdatePageWithServicerVer1 while
            // AlreadyCallUpdate is true. Only the success branch and the final branch reset
            // AlreadyCallUpdate; after a reboot or shutdown result it stays true, so a later init
            // does not start another monitor.
            monitorResult = await ServiceUpdateManager.Instance.monitorUpdatingTaskVer1();

            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "monitorResult: " + monitorResult.ToString(), funcname);
            if (monitorResult == ALU_Service.Instance.DEF_UPDATE_SUCCEED)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "Success done." + monitorResult.ToString(), funcname);
                ALU_Service.Instance.AlreadyCallUpdate = false;
                canUpdateServiceList.Clear();
                // On success, the item data is fetched again before the lists and sections are
                // rebuilt, so the page reflects what the finished update left.
                ALU_Service.Instance.g_ALUInfo.GetAluInfoFromRPCClient();
                showAvailableUpdateItems();
                showUpdateHistoryLogs();
                CheckAndEnableFrameandItems();
                setUpdateAllBtnEnable(true);
                setCheckUpdateBtnEnable(true);

                LiveUpdateManager.Instance.lvm.setLiveUpdateCountAtTab(canUpdateServiceList.Count);
            }
            else if(monitorResult == ALU_Service.Instance.DEF_ERROR_REBOOT_NEEDED)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "DEF_ERROR_REBOOT_NEEDED, send reboot toast", funcname);
                ServiceUpdateManager.Instance.SendSystemRebootToast(3);

            }
            else if(monitorResult == ALU_Service.Instance.DEF_ERROR_SHUTDOWN_NEEDED)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "DEF_ERROR_SHUTDOWN_NEEDED, send shutdown toast", funcname);
                ServiceUpdateManager.Instance.SendNormalShutdownToast(3);

            }
            else if(monitorResult == ALU_Service.Instance.DEF_ERROR_SHUTDOWN2_NEEDED)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "DEF_ERROR_SHUTDOWN2_NEEDED, Need bios reboot", funcname);
                ServiceUpdateManager.Instance.SendSystemRebootToast(3);
            }
            else
            {
                ALU_Service.Instance.AlreadyCallUpdate = false;
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "Haven't completed, dwResult = " + monitorResult.ToString() + ", don't reset available list and buttons", funcname);
            }
            LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.Out, funcname);
        }

        //---------------------------------------------------------------------------
        //Functions : updateAllButtonClickedVer1
        //Function descriptions :
        //Input parameters:
        //Output : NA
        //---------------------------------------------------------------------------
        public async Task updateAllButtonClickedVer1()
        {
            string func = "updateAllButtonClickedVer1";
            LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.In, func);
            try
            {
                setCheckUpdateBtnEnable(false);
                setUpdateAllBtnEnable(false);
                foreach (CanUpdateService item in canUpdateServiceList)
                {
                    item.setAnimationState(ANIMATION_STATE.Waiting);
                    item.setUpdatingAnimation(true);
                    item.setFailedStateVer1(ANIMATION_STATE.Waiting);
                }

                if (ACPluginManager.Instance.isConnectAdapter())
                {
                    await runUpdateForUpdateAllButtonClickedVer1();
                }
                else if (checkIfACPowerFlagSet(true))
                {
                    await showDialogForUpdateAllButtonClickedVer1(LOWBATTERY_DIALOG_FORMAT.NOADAPTER_ONLY_CANCEL);
                }
                else if (ACPluginManager.Instance.isLowBattery())
                {
                    await showDialogForUpdateAllButtonClickedVer1(LOWBATTERY_DIALOG_FORMAT.LOWBATTERY_ONLY_CANCEL);
                }
                else
                {
                    await runUpdateForUpdateAllButtonClickedVer1();
                }
                LiveUpdateManager.Instance.lvm.setLiveUpdateCountAtTab(canUpdateServiceList.Count);
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, func, ex.StackTrace);
                setCheckUpdateBtnEnable(true);
                setUpdateAllBtnEnable(true);
            }
            LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.Out, func);
        }

        /// <summary>
        /// Runs the whole VER1 update as one service task and refreshes the page afterwards.
        /// </summary>
        private async Task runUpdateForUpdateAllButtonClickedVer1()
        {
            // The self-updating flag is written before every VER1 update-all, not only for the
            // self-update item.
            writeSelfUpdatingFlag();
            uint dwResult = await ServiceUpdateManager.Instance.UpdateAllItemVer1Task();
            // Success and DEF_ERROR_FAIL both collapse the sections, clear the list, run a fresh
            // check and rebuild the sections and buttons. Any other result leaves the page and the
            // disabled buttons as they were.
            if (dwResult == ALU_Service.Instance.DEF_UPDATE_SUCCEED)
            {
                UpdateServiceSectionVisibility = Visibility.Collapsed;
                UpdateLogSectionVisibility = Visibility.Collapsed;
                canUpdateServiceList.Clear();
                await CheckUpdateAndUpdateAvailableItems();
                CheckAndEnableFrameandItems();
                setCheckUpdateBtnEnable(true);
                setUpdateAllBtnEnable(true);
            }
            else if (dwResult == ALU_Service.Instance.DEF_ERROR_FAIL)
            {
                UpdateServiceSectionVisibility = Visibility.Collapsed;
                UpdateLogSectionVisibility = Visibility.Collapsed;
                canUpdateServiceList.Clear();
                await CheckUpdateAndUpdateAvailableItems();
                CheckAndEnableFrameandItems();
                setCheckUpdateBtnEnable(true);
                setUpdateAllBtnEnable(true);
                // On failure the VER1 service gives no result per item, so the retry state is
                // set on the first item of the refreshed list.
                if (CanUpdateServiceList.Count > 0)
                {
                    CanUpdateServiceList[0].setFailedStateVer1(ANIMATION_STATE.NeedRetry);
                }
            }
            // The tab count is published for every result, using whatever the list holds at this
            // point.
            LiveUpdateManager.Instance.lvm.setLiveUpdateCountAtTab(canUpdateServiceList.Count);
        }

        /// <summary>
        /// VER1 counterpart of the update-all power dialog. On continue,
        /// runUpdateForUpdateAllButtonClickedVer1 runs on the dispatcher. On cancel, only the
        /// updating animation is switched off before the buttons return; the Waiting states set
        /// before the dialog stay. InvokeAsync without a priority argument runs at Normal priority.
        /// </summary>
        private async Task showDialogForUpdateAllButtonClickedVer1(LOWBATTERY_DIALOG_FORMAT dialogFormat)
        {
            string func = "showDialogForUpdateAllButtonClickedVer1";

            flowControlResetEvent.Reset();
            LiveUpdateManager.Instance.directToNextState(DIALGENUM.DLG_LOWBATTERY, dialogFormat);

            await Task.Run(async () =>
            {
                try
                {
                    flowControlResetEvent.WaitOne();

                    if (!flowControlResetEvent.CheckCanContinue())
                    {
                        return;
                    }

                    await dispatcher.InvokeAsync<Task>(async () =>
                    {
                        try
                        {
                            if (isContinueUpdate == UPDATE_FLOW_CONTROL.CONTINUE_UPDATE)
                            {
                                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "Start UpdateAll after " + dialogFormat.ToString(), func);
                                await runUpdateForUpdateAllButtonClickedVer1();
                            }
                            else
                            {
                                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "Cancel UpdateAll for " + dialogFormat.ToString(), func);
                                foreach (CanUpdateService item in canUpdateServiceList)
                                {
                                    item.setUpdatingAnimation(false);
                                }
                                setCheckUpdateBtnEnable(true);
                                setUpdateAllBtnEnable(true);
                            }
                        }
                        catch (Exception ex)
                        {
                            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, func, ex.StackTrace);
                        }
                    });

                    isContinueUpdate = UPDATE_FLOW_CONTROL.CANCEL_UPDATE;
                }
                catch (Exception ex)
                {
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, func, ex.StackTrace);
                }
            });
        }
        //---------------------------------------------------------------------------
        //Functions : initUpdatePageWithServicerVer1
        //Function descriptions :
        //Input parameters: NA
        //Output : NA
        //---------------------------------------------------------------------------
        public async Task initUpdatePageWithServicerVer1()
        {
            string funcname = "NavigatedFromPrevStateVer1";

            LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.In, funcname);
            try
            {
                uint dwResult = 0;
                ServiceUpdateManager.Instance.init(dispatcher, canUpdateServiceList, refreshTotalServiceStatus, refreshLiveUpdateLogFromALU);
                UpdateServiceSectionVisibility = Visibility.Collapsed;
                UpdateLogSectionVisibility = Visibility.Collapsed;
                canUpdateServiceList.Clear();
                liveUpdateLogList.Clear();
                //Check Update
                dwResult = await CheckUpdateAndUpdateAvailableItems();

                bool isUpdating = ALU_Service.ALU_rpcClient.IsUpdating();
                bool isBIOSReboot = ALU_Service.ALU_rpcClient.CheckIfBIOSFileExist();
                bool isNormalReboot = ALU_Service.ALU_rpcClient.CheckIfRebootFileExist();
                bool isCriticalUpdate = ALU_Service.ALU_rpcClient.CheckIfSpecialFileExist();
                bool isShutdown = ALU_Service.ALU_rpcClient.CheckIfShutdownFileExist();
                //Download App unavailable
                if (ALU_Service.ALU_rpcClient.GetLogCount() == 0 &&
                    ALU_Service.Instance.g_ALUInfo.m_LUItems.Count == 0)
                {
                    NoDownloadAppControlVisibility = Visibility.Visible;
                    HaveUpdatePanelVisibility = Visibility.Collapsed;
                    NoUpdatePanelVisibility = Visibility.Collapsed;
                    LiveUpdatePlugin.Instance.SendBI(BI.Event.Defines.BI_SUBJECTS.TALDENO_ALU, "NoDownloadAppPage", BI.Event.Defines.BI_PAGES.TALDENO_ALU_NO_UPDATE_AND_LOG, BI.Event.Defines.BI_BEHAVIOR.EnterPage);
                }
                else
                {
                    CheckAndEnableFrameandItems();
                    // Any unfinished work puts every row into the updating animation and disables
                    // both buttons: an install running, a pending BIOS or normal reboot, a pending
                    // shutdown, or an incomplete result from the check.
                    if (isUpdating || isBIOSReboot || isNormalReboot || isShutdown || dwResult == ALU_Service.Instance.DEF_ERROR_INCOMPLETE_UPDATE)
                    {
                        LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "Have unfinished jobs, set up waiting circle", funcname);
                        foreach (CanUpdateService item in canUpdateServiceList)
                        {
                            item.setUpdatingAnimation(true);
                        }
                        setUpdateAllBtnEnable(false);
                        setCheckUpdateBtnEnable(false);
                    }
                    else
                    {
                        setUpdateAllBtnEnable(true);
                        setCheckUpdateBtnEnable(true);
                    }
                }
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "Flags: isUpdating=" + isUpdating.ToString() + "; isBIOSReboot="
                    + isBIOSReboot.ToString() + "; isNormalReboot=" + isNormalReboot.ToString() + "; isCriticalUpdate=" + isCriticalUpdate.ToString()
                    + "; isShutdown=" + isShutdown.ToString(), funcname);


                // A BIOS reboot wins over everything else; with the special file present and no
                // BIOS reboot, neither a toast nor the monitor is started here.
                if (isBIOSReboot)
                {
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "isBIOSReboot TRUE, send reboot toast", funcname);
                    ServiceUpdateManager.Instance.SendSystemRebootToast(3);
                }
                else if (!isCriticalUpdate)
                {
                    // Installation state is queried again rather than reusing the value read
                    // before the view was set up.
                    isUpdating = ALU_Service.ALU_rpcClient.IsUpdating();
                    if (isUpdating || dwResult == ALU_Service.Instance.DEF_ERROR_INCOMPLETE_UPDATE)
                    {
                        LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "isUpdating TRUE or INCOMPLETE,  continue to check", funcname);
                        if (isNormalReboot)
                        {
                            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "isUpdate TRUE and isReboot TRUE, send reboot toast", funcname);
                            ServiceUpdateManager.Instance.SendSystemRebootToast(3);
                        }
                        else if(isShutdown)
                        {
                            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "isUpdate TRUE and isShutdown TRUE, send shutdown toast", funcname);
                            ServiceUpdateManager.Instance.SendNormalShutdownToast(3);
                        }
                        else
                        {
                            // AlreadyCallUpdate makes sure only one monitor runs. For example,
                            // isUpdating true, no reboot or shutdown file and AlreadyCallUpdate
                            // false: it is set true and MonitorUpdatingResult starts. A second
                            // init while that monitor runs only logs and leaves.
                            if (!ALU_Service.Instance.AlreadyCallUpdate)
                            {
                                ALU_Service.Instance.AlreadyCallUpdate = true;
                                // MonitorUpdatingResult is async void, so this call returns at its
                                // first await and init finishes without waiting for the update.
                                MonitorUpdatingResult();
                            }
                            else
                            {
                                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "AlreadyCallUpdate is TRUE, means updateAllBtn is still working, nothing todo, leave", funcname);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, funcname, ex.StackTrace);
            }
            LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.Out, funcname);
        }

        /// <summary>
        /// Only suppresses finalization of this object, and any failure doing so is ignored. The
        /// lists are released by freeViewModel, which calls this as its last step.
        /// </summary>
        public void Dispose()
        {
            try
            {
                GC.SuppressFinalize(this);
            }
            catch (Exception)
            {
            }
        }
    }
}
