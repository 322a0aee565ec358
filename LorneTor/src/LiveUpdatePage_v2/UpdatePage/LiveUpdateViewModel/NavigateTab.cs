/*
 * Holds the bindable state of one navigation tab: its title, visibility flags, margin, minimum
 * width, three icon paths, and the state value and target page it stands for. Each display
 * property's setter stores the new value and then raises PropertyChanged through
 * OnPropertyChanged, so bound views refresh. correponsedState and targetPage are plain
 * auto-properties and raise nothing. The constructor fills the title, state, target, icon paths
 * and margin in one pass, and leaves IsShowTitle, IsSelectedImg and MinWidth at their initial
 * values.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Runtime.CompilerServices;

namespace LorneTor.LiveUpdatePage_v2.UpdatePage.LiveUpdateViewModel
{
    public class NavigateTab : INotifyPropertyChanged, IDisposable
    {
        private string _pivotTitle = string.Empty;
        /// <summary>
        /// This field has no initializer, so it starts as default(Visibility), which is
        /// Visibility.Visible, and the title shows until IsShowTitle is set otherwise.
        /// </summary>
        private Visibility isShowTitle;
        public string pivotTitle
        {
            get { return _pivotTitle; }
            set
            {
                _pivotTitle = value;
                OnPropertyChanged("pivotTitle");
            }
        }
        public Visibility IsShowTitle
        {
            get
            {
                return isShowTitle;
            }
            set
            {
                isShowTitle = value;
                OnPropertyChanged("IsShowTitle");
            }
        }
        /// <summary>
        /// Starts collapsed, and nothing in this class changes it, so the image stays hidden until
        /// a caller sets IsSelectedImg.
        /// </summary>
        private Visibility isSelectedImg = Visibility.Collapsed;
        public Visibility IsSelectedImg
        {
            get { return isSelectedImg; }
            set
            {
                isSelectedImg = value;
                OnPropertyChanged("IsSelectedImg");
            }
        }
        /// <summary>
        /// Uses the same 19 left and right as the constructor's default, but the constructor always
        /// replaces this value.
        /// </summary>
        private Thickness shiftMargin = new Thickness(19, 0, 19, 0);
        public Thickness ShiftMargin
        {
            get { return shiftMargin; }
            set
            {
                shiftMargin = value;
                OnPropertyChanged("ShiftMargin");
            }
        }

        /// <summary>
        /// The constructor does not set this, so every tab starts at 70 until a caller changes it.
        /// </summary>
        private int minWidth = 70;
        public int MinWidth
        {
            get { return minWidth; }
            set
            {
                minWidth = value;
                OnPropertyChanged("MinWidth");
            }
        }

        /// <summary>
        /// These are auto-properties, so changing them raises no PropertyChanged and bindings to
        /// them do not refresh after construction.
        /// </summary>
        public DIALGENUM correponsedState { get; set; }
        public string targetPage { get; set; }

        private string iconSourcePath = "";
        public string IconSourcePath
        {
            get
            {
                return iconSourcePath;
            }
            set
            {
                iconSourcePath = value;
                OnPropertyChanged("IconSourcePath");
            }
        }
        
        public string HoverIconSourcePath
        {
            get
            {
                return hoverIconSourcePath;
            }
            set
            {
                hoverIconSourcePath = value;
                OnPropertyChanged("HoverIconSourcePath");
            }
        }
        private string hoverIconSourcePath = "";
        
        public string ClickIconSourcePath
        {
            get
            {
                return clickIconSourcePath;
            }
            set
            {
                clickIconSourcePath = value;
                OnPropertyChanged("ClickIconSourcePath");
            }
        }
        private string clickIconSourcePath = "";

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The setters pass explicit names, which override CallerMemberName. A call with no
        /// argument from inside a property setter would use that property's name instead. Nothing
        /// is raised while no handler is attached.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// An icon path that is left out arrives as null and replaces the empty-string field
        /// default. shiftMarginInfo becomes both horizontal sides of ShiftMargin, so 12 gives
        /// Thickness(12, 0, 12, 0). The setters run here too, but no handler can be attached yet,
        /// so nothing fires.
        /// </summary>
        public NavigateTab(string title, DIALGENUM state, string target, string imgPath=null, string hoverImgPath=null, string clickImgPath = null, double shiftMarginInfo = (double)19.0)
        {
            this.pivotTitle = title;
            this.correponsedState = state;
            this.targetPage = target;
            this.IconSourcePath = imgPath;
            this.HoverIconSourcePath = hoverImgPath;
            this.ClickIconSourcePath = clickImgPath;
            this.ShiftMargin = new Thickness(shiftMarginInfo, 0, shiftMarginInfo, 0);
        }

        /// <summary>
        /// Returning the title lets a list that shows the tab without a template display its title.
        /// </summary>
        public override string ToString()
        {
            return pivotTitle;
        }

        /// <summary>
        /// Only suppresses finalization and releases no fields or handlers.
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
