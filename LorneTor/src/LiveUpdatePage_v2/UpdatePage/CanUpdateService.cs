/*
 * Backs one row of the update list: the constructor copies an LUItem_BRIVERIA into display
 * properties, falls back to the item name when the description is blank, and loads localized
 * button and notice strings. It also picks an animation delegate by service version. Callers then
 * move the row between states with setAnimationState, or with setFailedStateVer1 on VER1 rows.
 * Both set groups of Visibility and IsEnable properties, whose setters raise PropertyChanged so
 * bound controls refresh. setAnimationState reads the last recorded currentAnimationState and
 * ignores some requested changes, so the order of calls from parallel work decides which state
 * sticks.
 */
using Microsoft.Win32;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace LorneTor.LiveUpdatePage_v2.UpdatePage
{
    public class CanUpdateService : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Passed to MetroEventLogger as the source tag of every log entry from this class.
        /// </summary>
        private string className = "CanUpdateService";

        /// <summary>
        /// These are the type codes held in LUItem_BRIVERIA.Type. parseTypeByteToStr maps codes 1
        /// to 5 to the paired labels, and setAnimationState compares against bios to choose which
        /// restart notice to show.
        /// </summary>
        private const byte bios = 1;
        private const string biosStr = "BIOS";
        private const byte driver = 2;
        private const string driverStr = "Driver";
        private const byte ap = 3;
        private const string apStr = "AP";
        private const byte hotFix = 4;
        private const string hotFixStr = "Hotfix";
        private const byte biosInstaller = 5;
        private const string bioInstallerStr = "BIOS Installer";
        /// <summary>
        /// Name, Type, Version and Size are plain auto-properties: assigning them later raises no
        /// PropertyChanged, so bindings only see the values set in the constructor.
        /// </summary>
        public string Name { get; set; }
        public string Type { get; set; }
        public string Version { get; set; }
        public string Size { get; set; }
        /// <summary>
        /// Backing field of IsEnable; it starts false until the constructor picks a value by
        /// service version.
        /// </summary>
        private bool isEnable;
        /// <summary>
        /// Copied unchanged from the bound item's Severify and only read by other code.
        /// </summary>
        public string severify { get; set; }

        /// <summary>
        /// NeedRetryStr, NeedRebootStr and NeedBIOSRebootStr hold localized notice texts, set in
        /// the constructor and again by refreshMultiLang.
        /// </summary>
        public string NeedRetryStr
        {
            get
            {
                return _needRetryStr;
            }
            set
            {
                _needRetryStr = value;
                OnPropertyChanged("NeedRetryStr");
            }
        }
        public string NeedRebootStr
        {
            get
            {
                return _needRebootStr;
            }
            set
            {
                _needRebootStr = value;
                OnPropertyChanged("NeedRebootStr");
            }
        }
        public string NeedBIOSRebootStr
        {
            get
            {
                return _needBiosRebootStr;
            }
            set
            {
                _needBiosRebootStr = value;
                OnPropertyChanged("NeedBIOSRebootStr");
            }
        }

        /// <summary>
        /// Visible while the row shows its in-progress animation; the Ver1/Ver2 delegates,
        /// setAnimationState and setFailedStateVer1 all switch it.
        /// </summary>
        private Visibility isUpdate = Visibility.Collapsed;
        public Visibility IsUpdate
        {
            get
            {
                return isUpdate;
            }
            set
            {
                isUpdate = value;
                OnPropertyChanged("IsUpdate");
            }
        }
        private Visibility isShowButton = Visibility.Collapsed;
        public Visibility IsShowButton
        {
            get
            {
                return isShowButton;
            }
            set
            {
                isShowButton = value;
                OnPropertyChanged("IsShowButton");
            }
        }
        public bool IsEnable
        {
            get
            {
                return isEnable;
            }
            set
            {
                isEnable = value;
                OnPropertyChanged("IsEnable");
            }
        }

        /// <summary>
        /// No initializer, so it starts at the enum's zero value, Visibility.Visible; only the VER1
        /// branch of the constructor collapses it at start.
        /// </summary>
        private Visibility isNeedUpgradeHide;
        public Visibility IsNeedUpgradeHide
        {
            get
            {
                return isNeedUpgradeHide;
            }
            set
            {
                isNeedUpgradeHide = value;
                OnPropertyChanged("IsNeedUpgradeHide");
            }
        }
        private Visibility isNeedRetryHide = Visibility.Collapsed;
        public Visibility IsNeedRetryHide
        {
            get
            {
                return isNeedRetryHide;
            }
            set
            {
                isNeedRetryHide = value;
                OnPropertyChanged("IsNeedRetryHide");
            }

        }
        /// <summary>
        /// Glyph shown on the expand arrow; the view swaps it for a second glyph whenever it
        /// toggles IsHide.
        /// </summary>
        private string icon = "\uE70D";
        public string Icon
        {
            get
            {
                return icon;
            }
            set
            {
                icon = value;
                OnPropertyChanged("Icon");
            }
        }
        /// <summary>
        /// Controls the expanded description area: it starts collapsed, and the view toggles it on
        /// click, Enter/Space or the accessibility button.
        /// </summary>
        private Visibility isHide = Visibility.Collapsed;
        public Visibility IsHide
        {
            get
            {
                return isHide;
            }
            set
            {
                isHide = value;
                OnPropertyChanged("IsHide");
            }
        }
        /// <summary>
        /// The "No Data" default is always replaced in the constructor, by the item's description
        /// or by its name.
        /// </summary>
        private string description = "No Data";
        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
                OnPropertyChanged("Description");
            }
        }
        private Visibility isNeedReboot = Visibility.Collapsed;
        public Visibility IsNeedReboot
        {
            get
            {
                return isNeedReboot;
            }
            set
            {
                isNeedReboot = value;
                OnPropertyChanged("IsNeedReboot");
            }
        }
        private Visibility isNeedBIOSReboot = Visibility.Collapsed;
        public Visibility IsNeedBIOSReboot
        {
            get
            {
                return isNeedBIOSReboot;
            }
            set
            {
                isNeedBIOSReboot = value;
                OnPropertyChanged("IsNeedBIOSReboot");
            }
        }
        private Visibility _isNeedRetry = Visibility.Collapsed;
        public Visibility IsNeedRetry
        {
            get
            {
                return _isNeedRetry;
            }
            set
            {
                _isNeedRetry = value;
                OnPropertyChanged("IsNeedRetry");
            }
        }
        /// <summary>
        /// Only setFailedStateVer1 sets this, making it the failure marker for VER1 rows.
        /// </summary>
        private Visibility isVer1Fail = Visibility.Collapsed;
        public Visibility IsVer1Fail
        {
            get
            {
                return isVer1Fail;
            }
            set
            {
                isVer1Fail = value;
                OnPropertyChanged("IsVer1Fail");
            }
        }

        /// <summary>
        /// Like isNeedUpgradeHide, this has no initializer and so starts Visible; nothing in this
        /// class changes it afterwards.
        /// </summary>
        private Visibility isShowSeperateLine;
        public Visibility IsShowSeperateLine
        {
            get
            {
                return isShowSeperateLine;
            }
            set
            {
                isShowSeperateLine = value;
                OnPropertyChanged("IsShowSeperateLine");
            }
        }

        /// <summary>
        /// Plain auto-properties with no change notification; the constructor prefixes them with
        /// the item name, while refreshMultiLang assigns the bare resource strings.
        /// </summary>
        public string DownloadBtnTxt { get; set; } = "Download";
        public string RetryBtnTxt { get; set; } = "Retry";  // multi lang
        private string _needRetryStr = "";
        private string _needRebootStr = "";
        private string _needBiosRebootStr = "";

        private string iconNarratorStr = "icon";
        public string IconNarratorStr
        {
            get
            {
                return iconNarratorStr;
            }
            set
            {
                iconNarratorStr = value;
                OnPropertyChanged("IconNarratorStr");
            }
        }

        /// <summary>
        /// Copied from the bound item's IsSpecial flag.
        /// </summary>
        public bool IsSelfUpdate { get; set; }

        /// <summary>
        /// The source record. setAnimationState reads its Type again to choose between the BIOS and
        /// the general restart notice.
        /// </summary>
        public LUItem_BRIVERIA luItem;
        /// <summary>
        /// Chosen once in the constructor; callers invoke it to start or stop the updating
        /// animation without knowing the service version.
        /// </summary>
        public SetUpdatingAnimation setUpdatingAnimation;
        /// <summary>
        /// Last state accepted by setAnimationState or setFailedStateVer1; setAnimationState checks
        /// it before applying a new state.
        /// </summary>
        public ANIMATION_STATE currentAnimationState;

        public CanUpdateService(LUItem_BRIVERIA boundItem)
        {
            luItem = boundItem;
            Name = luItem.Name;
            Type = parseTypeByteToStr(luItem.Type);
            Version = luItem.Version;
            Size = luItem.Size;
            // Writes the field directly, so no PropertyChanged is raised; a null, empty or
            // whitespace description such as "  " is replaced by the item name.
            this.description = luItem.Description;
            IsSelfUpdate = boundItem.IsSpecial;
            if (String.IsNullOrWhiteSpace(this.description))
            {
                this.description = luItem.Name;
            }
            severify = boundItem.Severify;

            // Each row gets its own command instance for its single-item update button.
            UpdateSingleItemCmdObj = new UpdateSingleItemCmd();
            // Button texts carry the item name so each button's text names its item, e.g. Name "X"
            // gives "X " followed by the localized download text.
            DownloadBtnTxt = Name + " " + LiveUpdateManager.Instance.resourceLoader.GetString("WerDownloadBtnStr");
            RetryBtnTxt = Name + " " + LiveUpdateManager.Instance.resourceLoader.GetString("LiveUpdateNeedRetryStr");
            NeedRetryStr = LiveUpdateManager.Instance.resourceLoader.GetString("LiveUpdateNeedRetryStr");
            NeedRebootStr = LiveUpdateManager.Instance.resourceLoader.GetString("LiveUpdateNeedRebootStr");
            NeedBIOSRebootStr = LiveUpdateManager.Instance.resourceLoader.GetString("LiveUpdateNeedBiosRebootStr");
            IconNarratorStr = LiveUpdateManager.Instance.resourceLoader.GetString("ArrowIconNarratorStr");

            // A VER1 service starts the row disabled, with no button, and uses the
            // Ver1 animation, which never shows the button again. Any other version starts with an
            // enabled, visible button and uses Ver2.
            if (LiveUpdateManager.Instance.currentServiceVer == SERVICE_VER.VER1)
            {
                IsEnable = false;

                IsShowButton = Visibility.Collapsed;
                IsUpdate = Visibility.Collapsed;
                IsHide = Visibility.Collapsed;
                IsNeedReboot = Visibility.Collapsed;
                IsNeedUpgradeHide = Visibility.Collapsed;

                setUpdatingAnimation = setUpdatingAnimationVer1;
            }
            else
            {
                IsEnable = true;

                IsShowButton = Visibility.Visible;
                IsUpdate = Visibility.Collapsed;
                IsHide = Visibility.Collapsed;
                IsNeedReboot = Visibility.Collapsed;
                setUpdatingAnimation = setUpdatingAnimationVer2;
            }
        }

        /// <summary>
        /// Maps the type byte to a label. Codes 1 to 5 give the paired constants, e.g. 5 gives
        /// "BIOS Installer"; any other value, including 0, gives "Unknown".
        /// </summary>
        private string parseTypeByteToStr(byte bType)
        {
            switch (bType)
            {
                case 1:
                    return biosStr;
                case 2:
                    return driverStr;
                case 3:
                    return apStr;
                case 4:
                    return hotFixStr;
                case 5:
                    return bioInstallerStr;
                default:
                    return "Unknown";
            }
        }

        public ICommand UpdateSingleItemCmdObj { get; set; }

        /// <summary>
        /// Set Animation State to Updating
        /// </summary>
        /// <param name="isShowAnimation">Show Animation ?</param>
        private void setUpdatingAnimationVer2(bool isShowAnimation)
        {
            // Showing hides and disables the button and shows the progress area; hiding restores
            // the button and enables the row again.
            if (isShowAnimation)
            {
                IsShowButton = Visibility.Collapsed;
                IsUpdate = Visibility.Visible;
                IsEnable = false;
            }
            else
            {
                IsUpdate = Visibility.Collapsed;
                IsShowButton = Visibility.Visible;
                IsEnable = true;
            }
        }

        /// <summary>
        /// refresh MultiLang
        /// </summary>
        public void refreshMultiLang()
        {
            // Re-reads the localized strings. If the resource loader throws partway, the exception
            // is swallowed and any strings already assigned keep their new values.
            try
            {
                DownloadBtnTxt = LiveUpdateManager.Instance.resourceLoader.GetString("WerDownloadBtnStr");
                RetryBtnTxt = LiveUpdateManager.Instance.resourceLoader.GetString("LiveUpdateNeedRetryStr");

                NeedRetryStr = LiveUpdateManager.Instance.resourceLoader.GetString("LiveUpdateNeedRetryStr");
                NeedRebootStr = LiveUpdateManager.Instance.resourceLoader.GetString("LiveUpdateNeedRebootStr");
                NeedBIOSRebootStr = LiveUpdateManager.Instance.resourceLoader.GetString("LiveUpdateNeedBiosRebootStr");
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Set Animation State to Updating
        /// </summary>
        /// <param name="isShowAnimation">Show Animation ?</param>
        private void setUpdatingAnimationVer1(bool isShowAnimation)
        {
            // In both branches Ver1 leaves the button collapsed and disabled, matching the
            // constructor's setup for a VER1 service.
            if (isShowAnimation)
            {
                IsShowButton = Visibility.Collapsed;
                IsUpdate = Visibility.Visible;
                IsEnable = false;
            }
            else
            {
                IsUpdate = Visibility.Collapsed;
                IsShowButton = Visibility.Collapsed;
                IsEnable = false;
            }
        }

        /// <summary>
        /// The default argument makes a call with no argument a request for CanUpdate. For example,
        /// when the current state is NeedRestart, a CanUpdate or CheckUpdate request returns at
        /// once with no log and no change, while a NeedRetry or Waiting request is applied.
        /// </summary>
        public void setAnimationState(ANIMATION_STATE state = ANIMATION_STATE.CanUpdate)
        {
            // NeedRestart Intercept logic: NeedRestart, can not update to other state [for fix paralle issue]
            if (currentAnimationState == ANIMATION_STATE.NeedRestart)
            {
                if (state == ANIMATION_STATE.CanUpdate || state == ANIMATION_STATE.CheckUpdate)
                {
                    return;
                }
            }

            // NeedRetry Intercept Logic: NeedRetry, can not update to canupdate [for fix parallel issue]
            if (currentAnimationState == ANIMATION_STATE.NeedRetry)
            {
                if (state == ANIMATION_STATE.CanUpdate)
                {
                    return;
                }
            }

            // Only transitions that pass the intercept checks are logged, and the log shows the
            // old state before it is overwritten.
            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, $"currentAnimationState: {currentAnimationState.ToString()} state: {state.ToString()}");
            currentAnimationState = state;

            // Each case sets its own group of flags. Only CanUpdate clears IsNeedBIOSReboot, and
            // the Waiting, NeedRetry and CheckUpdate cases leave it as it was.
            switch (state)
            {
                case ANIMATION_STATE.CanUpdate:
                    IsEnable = true;

                    IsNeedUpgradeHide = Visibility.Visible;
                    IsNeedRetryHide = Visibility.Collapsed;

                    IsUpdate = Visibility.Collapsed;

                    IsShowButton = Visibility.Visible;
                    IsNeedRetry = Visibility.Collapsed;

                    IsNeedReboot = Visibility.Collapsed;
                    IsNeedBIOSReboot = Visibility.Collapsed;
                    break;

                case ANIMATION_STATE.Waiting:
                    IsEnable = false;

                    IsNeedUpgradeHide = Visibility.Collapsed;
                    IsNeedRetryHide = Visibility.Collapsed;

                    IsUpdate = Visibility.Visible;

                    IsShowButton = Visibility.Collapsed;
                    IsNeedRetry = Visibility.Collapsed;

                    IsNeedReboot = Visibility.Collapsed;

                    break;
                    
                case ANIMATION_STATE.NeedRestart:
                    IsEnable = false;
                    // A BIOS item (type 1) gets the BIOS restart notice; any other type, e.g. 2,
                    // gets the general restart notice.
                    if (luItem.Type == bios)
                        IsNeedBIOSReboot = Visibility.Visible;
                    else
                        IsNeedReboot = Visibility.Visible;

                    IsNeedUpgradeHide = Visibility.Collapsed;
                    IsNeedRetryHide = Visibility.Collapsed;

                    IsUpdate = Visibility.Collapsed;

                    IsShowButton = Visibility.Collapsed;
                    IsNeedRetry = Visibility.Collapsed;
                    break;

                case ANIMATION_STATE.NeedRetry:
                    IsEnable = true;

                    IsNeedUpgradeHide = Visibility.Collapsed;
                    IsNeedRetryHide = Visibility.Visible;

                    IsUpdate = Visibility.Collapsed;

                    IsShowButton = Visibility.Visible;
                    IsNeedRetry = Visibility.Visible;

                    IsNeedReboot = Visibility.Collapsed;
                    break;

                // The button stays visible, but IsEnable is false, so the row cannot be used while
                // updates are checked.
                case ANIMATION_STATE.CheckUpdate:
                    IsEnable = false;

                    IsNeedUpgradeHide = Visibility.Collapsed;
                    IsNeedRetryHide = Visibility.Collapsed;

                    IsUpdate = Visibility.Collapsed;

                    IsShowButton = Visibility.Visible;

                    IsNeedRetry = Visibility.Collapsed;

                    IsNeedReboot = Visibility.Collapsed;
                    break;

                default:
                    break;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The setters pass their names explicitly; when the argument is omitted, CallerMemberName
        /// supplies the calling member's name, and with no subscribers nothing is raised.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            if(PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Set Download Failed to ANIMATION_STATE.NeedRetry
        /// 下載失敗設置為 ANIMATION_STATE.NeedRetry
        /// </summary>
        public void setFailedStateVer1(ANIMATION_STATE state = ANIMATION_STATE.CanUpdate)
        {
            // Unlike setAnimationState, this records any state without the NeedRestart/NeedRetry
            // checks. It switches only IsUpdate, IsShowButton and IsVer1Fail, keeping the button
            // collapsed in every handled case, and leaves all flags untouched for NeedRestart and
            // unlisted states.
            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className
                , $"currentAnimationState: {currentAnimationState.ToString()} state: {state.ToString()}", "setAnimationStateVer1");

            currentAnimationState = state;

            switch (state)
            {
                case ANIMATION_STATE.CanUpdate:
                    IsUpdate = Visibility.Collapsed;
                    IsShowButton = Visibility.Collapsed;

                    IsVer1Fail = Visibility.Collapsed;
                    break;
                case ANIMATION_STATE.Waiting:
                    IsUpdate = Visibility.Visible;
                    IsShowButton = Visibility.Collapsed;

                    IsVer1Fail = Visibility.Collapsed;
                    break;

                case ANIMATION_STATE.NeedRetry:
                    IsUpdate = Visibility.Collapsed;
                    IsShowButton = Visibility.Collapsed;

                    IsVer1Fail = Visibility.Visible;
                    break;

                case ANIMATION_STATE.NeedRestart:
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Returns Name, so list views and logs that call ToString show the item name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Signature shared by setUpdatingAnimationVer1 and setUpdatingAnimationVer2 so either can
        /// be stored in setUpdatingAnimation.
        /// </summary>
        public delegate void SetUpdatingAnimation(bool isShowAnimation);

        /// <summary>
        /// Only calls GC.SuppressFinalize; it clears no fields and detaches no PropertyChanged
        /// subscribers.
        /// </summary>
        public void Dispose()
        {
            try
            {
                GC.SuppressFinalize(this);
            }
            catch (Exception)
            {
                // eat exception
            }
        }
    }
}
