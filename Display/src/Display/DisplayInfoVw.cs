/*
 * Holds the bindable state of one monitor for the view: model name, the LT mode label, a
 * connection and resolution summary, and brightness, contrast and blue-filter values with
 * visibility and enabled flags. UpdateInfoVw fills it from a BasicDataCls plus current values
 * passed in by the caller, and uses each device support flag to show or collapse that control.
 * Most setters raise PropertyChanged only when the value really changes. SplCurMode and SN raise
 * nothing of their own; SplCurMode instead rebuilds SpldModeStr, which notifies. GetSplendidDes
 * turns mode codes into localized text and GetBasicInfo formats the connection summary.
 */
using System;
using System.Windows;
using Display.Helpers;
using Log;
using System.Windows.Controls;
using System.CodeDom;

namespace Display
{
    public class DisplayInfoVw : BindingBaseCls
    {
        /// <summary>
        /// Shows "test" until the first UpdateInfoVw call replaces it with the device's model name.
        /// </summary>
        private string _ModelName = "test";
        private string _SpldModeStr;
        private string _BasicInfo;
        /// <summary>
        /// This backing field is public, unlike the others, so writing it directly skips the
        /// PropertyChanged that SplendidVisi raises.
        /// </summary>
        public Visibility _SplendidVisi = Visibility.Collapsed;
        private Visibility _BrightVisi = Visibility.Collapsed;
        /// <summary>
        /// The three Enabled flags start true, and UpdateInfoVw never changes them; only outside
        /// callers do.
        /// </summary>
        private Boolean _BrightEnabled = true;
        private Visibility _ContrastVisi = Visibility.Collapsed;
        private Boolean _ContrastEnabled = true;
        private Visibility _BlueFilterVisi = Visibility.Collapsed;
        private Boolean _BlueFilterEnabled = true;

        //Splendid mode.
        private uint _SplCurMode = 0;
        //Brightness.
        private uint _BrightValue = 0;
        //Contrast.
        private uint _ContrastValue = 0;
        //Blue Filter.
        private uint _BlueFilterValue = 0;
        /// <summary>
        /// The upper bound that goes with BlueFilterValue; both are set only when the device
        /// reports blue filter support.
        /// </summary>
        private uint _MaxBlueFilterValue = 0;
        /// <summary>
        /// The SN setter stores the value without raising PropertyChanged.
        /// </summary>
        private string _SN = "";

        #region Information.
        public string ModelName
        {
            get { return _ModelName; }
            set
            {
                // String comparison is by value here, so assigning an equal name raises no event.
                if (_ModelName != value)
                {
                    _ModelName = value;
                    NotifyPropertyChanged("ModelName");
                }
            }
        }

        #region LT Mode
        public string SpldModeStr
        {
            get { return _SpldModeStr; }
            set
            {
                if (_SpldModeStr != value)
                {
                    _SpldModeStr = value;
                    NotifyPropertyChanged("SpldModeStr");
                }
            }
        }
        #endregion 

        #region Basic Information.
        public string BasicInfo
        {
            get { return _BasicInfo; }
            set
            {
                if (_BasicInfo != value)
                {
                    _BasicInfo = value;
                    NotifyPropertyChanged("BasicInfo");
                }
            }
        }
        #endregion

        #endregion

        #region Splendid mode.
        public Visibility SplendidVisi
        {
            get { return _SplendidVisi; }
            set
            {
                if(_SplendidVisi != value)
                {
                    _SplendidVisi = value;
                    NotifyPropertyChanged("SplendidVisi");
                }
            }
        }
        /// <summary>
        /// Setting the same mode again does not recompute SpldModeStr, so the label keeps the text
        /// it got from the language dictionary at the last real change.
        /// </summary>
        public uint SplCurMode
        {
            get { return _SplCurMode; }
            set
            {
                if (_SplCurMode != value)
                {
                    _SplCurMode = value;
                    // SpldModeStr raises the PropertyChanged; SplCurMode itself raises none.
                    SpldModeStr = GetSplendidDes(_SplCurMode);
                }
            }
        }
        #endregion

        #region Brightness.
        public Visibility BrightVisi
        {
            get{ return _BrightVisi;}
            set
            {
                if (_BrightVisi != value)
                {
                    _BrightVisi = value;
                    NotifyPropertyChanged("BrightVisi");
                }
            }
        }
        public bool BrightEnabled
        {
            get { return _BrightEnabled; }
            set
            {
                if (_BrightEnabled != value)
                {
                    _BrightEnabled = value;
                    NotifyPropertyChanged("BrightEnabled");
                }
            }
        }

        /// <summary>
        /// The value is stored as given, with no clamping against any range.
        /// </summary>
        public uint BrightValue
        {
            get { return _BrightValue; }
            set
            {
                if (_BrightValue != value)
                {
                    _BrightValue = value;
                    NotifyPropertyChanged("BrightValue");
                }
            }
        }
        #endregion

        #region Contrast.
        public Visibility ContrastVisi
        {
            get { return _ContrastVisi; }
            set
            {
                if (_ContrastVisi != value)
                {
                    _ContrastVisi = value;
                    NotifyPropertyChanged("ContrastVisi");
                }
            }
        }

        public bool ContrastEnabled
        {
            get { return _ContrastEnabled; }
            set
            {
                if (_ContrastEnabled != value)
                {
                    _ContrastEnabled = value;
                    NotifyPropertyChanged("ContrastEnabled");
                }
            }
        }
        public uint ContrastValue
        {
            get { return _ContrastValue; }
            set
            {
                if (_ContrastValue != value)
                {
                    _ContrastValue = value;
                    NotifyPropertyChanged("ContrastValue");
                }
            }
        }
        #endregion

        #region Blue filter.
        public Visibility BlueFilterVisi
        {
            get { return _BlueFilterVisi; }
            set
            {
                if (_BlueFilterVisi != value)
                {
                    _BlueFilterVisi = value;
                    NotifyPropertyChanged("BlueFilterVisi");
                }
            }
        }
        public bool BlueFilterEnabled
        {
            get { return _BlueFilterEnabled; }
            set
            {
                if (_BlueFilterEnabled != value)
                {
                    _BlueFilterEnabled = value;
                    NotifyPropertyChanged("BlueFilterEnabled");
                }
            }
        }
        public uint BlueFilterValue
        {
            get { return _BlueFilterValue; }
            set
            {
                if (_BlueFilterValue != value)
                {
                    _BlueFilterValue = value;
                    NotifyPropertyChanged("BlueFilterValue");
                }
            }
        }
        public uint MaxBlueFilterValue
        {
            get { return _MaxBlueFilterValue; }
            set
            {
                if (_MaxBlueFilterValue != value)
                {
                    _MaxBlueFilterValue = value;
                    NotifyPropertyChanged("MaxBlueFilterValue");
                }
            }
        }
        #endregion

        #region For canceling.
        public string SN
        {
            get { return _SN; }
            set
            {
                if (_SN != value)
                {
                    _SN = value;
                }
            }
        }
        #endregion

        /// <summary>
        /// Defaults of 0 mean callers may pass only the values they have. When a feature is
        /// unsupported only its visibility changes: the old value stays. For example, if a first
        /// call gives brightness 50 and a later device lacks brightness, BrightValue stays 50 but
        /// is collapsed.
        /// </summary>
        public void UpdateInfoVw(BasicDataCls basicData, uint curSplMode = 0, uint curBright = 0, uint curContrast = 0, uint curBlueFilter = 0, uint maxBlueFilter = 0)
        {
            // The model name is a byte buffer decoded with the system default code page and cut at
            // the first NUL, so bytes "ABC\0\0" give "ABC".
            ModelName = System.Text.Encoding.Default.GetString(basicData.DeviceInfo.ModelName).Split('\0')[0];
            // Support flags must equal exactly 1; any other value is treated as unsupported.
            if (basicData.DeviceInfo.IsSupoortSplendidMode == 1)
            {
                SplendidVisi = Visibility.Visible;
                // The mode, and so its label, is updated only when the mode is shown.
                SplCurMode = curSplMode;
            }
            else
            {
                SplendidVisi = Visibility.Collapsed;
            }
            SN = basicData.DeviceInfo.SerialNumber.Trim();
            // The connection summary is built on every call, whatever the support flags say.
            BasicInfo = GetBasicInfo(basicData.DisplayInfo);

            //Brightness.
            if (basicData.DeviceInfo.IsSupportBrightness == 1)
            {
                BrightVisi = Visibility.Visible;
                BrightValue = curBright;
            }
            else
            {
                BrightVisi = Visibility.Collapsed;
            }
            //Contrast.
            if(basicData.DeviceInfo.IsSupportContrast == 1)
            {
                ContrastVisi = Visibility.Visible;
                ContrastValue = curContrast;
            }
            else
            {
                ContrastVisi = Visibility.Collapsed;
            }
            //Blue filter.
            if (basicData.DeviceInfo.IsSupportBlueLightFilter == 1)
            {
                BlueFilterVisi = Visibility.Visible;
                BlueFilterValue = curBlueFilter;
                // The maximum is updated together with the current level so both come from the
                // same call.
                MaxBlueFilterValue = maxBlueFilter;
                
            }
            else
            {
                BlueFilterVisi = Visibility.Collapsed;
            }
        }

        #region LT Mode info.
        /// <summary>
        /// Codes 1 to 8 map to language dictionary keys; any other code, including the default 0,
        /// gives an empty string. The "as string" cast yields null when an entry is not a string.
        /// </summary>
        public static string GetSplendidDes(uint iMode)
        {
            string strDes = "";
            switch (iMode)
            {
                case 0x01:
                    strDes = TranslationSource.Instance.CurrentLangDict["string21-35-5"] as string;
                    break;
                case 0x02:
                    strDes = TranslationSource.Instance.CurrentLangDict["string21-35-2"] as string;
                    break;
                case 0x03:
                    strDes = TranslationSource.Instance.CurrentLangDict["string21-35-11"] as string;
                    break;
                case 0x04:
                    strDes = TranslationSource.Instance.CurrentLangDict["string1-39"] as string;
                    break;
                case 0x05:
                    strDes = TranslationSource.Instance.CurrentLangDict["string21-35-7"] as string;
                    break;
                case 0x06:
                    strDes = TranslationSource.Instance.CurrentLangDict["string21-35-9"] as string;
                    break;
                case 0x07:
                    strDes = TranslationSource.Instance.CurrentLangDict["string21-35-13"] as string;
                    break;
                case 0x08:
                    strDes = TranslationSource.Instance.CurrentLangDict["string21-35-15"] as string;
                    break;
            }
            return strDes;
        }
        #endregion

        #region Basic information.
        public string GetBasicInfo( PriteVio.SMonitorDisplayInfo dispInfo )
        {
            string strModel = "";
            switch(dispInfo.ConnectionType)
            {
                case 0:
                    strModel = "Unknown ";
                    break;
                case 1:
                    strModel = "VGA ";
                    break;
                case 2:
                    strModel = "HDMI ";
                    break;
                case 3:
                    strModel = "S-Video ";
                    break;
                case 4:
                    strModel = "DVI ";
                    break;
                case 5:
                    strModel = "DP ";
                    break;
                case 6:
                    strModel = "Built-in";
                    break;
            }
            // Width and height go in without checks, so a zero size prints as "0x0".
            strModel += dispInfo.PelsWidth.ToString() + "x" + dispInfo.PelsHeight.ToString() + " ";
            strModel += "@" + dispInfo.Frequency.ToString() + "Hz";
            return strModel;
        }
        #endregion
    }
}
