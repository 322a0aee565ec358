/*
 * Code-behind for a user control that places a side picture by reading direction and switches
 * between wide and narrow layouts as its width changes. The constructor sets the picture's side
 * and corner rounding on the app-wide main page view model, based on the current culture. On each
 * size change, ChangeBigOrSmallVisualState resizes the grid columns, sets the picture's
 * visibility, and converts the current navigatable's visual state name between its normal and
 * "SmallWindow" forms. The size handler then applies that converted name through the
 * VisualStateManager.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using RalraLor.CydaVia;
using RalraLor.Common;

namespace RalraLor.ZenleRen
{
    /// <summary>
    /// ZenleRenTotalpage.xaml 的互動邏輯
    /// </summary>
    public partial class ZenleRenTotalPage : UserControl
    {

        public ZenleRenTotalPage()
        {
            InitializeComponent();
            // Bindings such as ShowZenleRenPicture and ZenleRenPicturePosition resolve against the
            // shared main page view model.
            DataContext = CalveVioApp.Instance.MainPageViewModel;

            // Four culture codes are treated as right-to-left, so the picture sits on the right
            // edge. CornerRadius takes top-left, top-right, bottom-right and bottom-left, so (0,
            // 16, 16, 0) rounds only the right side. Any other culture code, including an unlisted
            // right-to-left one, takes the else branch.
            if (CultureResources.CurrentCulture == "ar-SA" || CultureResources.CurrentCulture == "he-IL" ||
                CultureResources.CurrentCulture == "ar-EG" || CultureResources.CurrentCulture == "ar-AE")
            {
                CalveVioApp.Instance.MainPageViewModel.ZenleRenPictureCornerRadius = new CornerRadius(0, 16, 16, 0);
                CalveVioApp.Instance.MainPageViewModel.ZenleRenPicturePosition = HorizontalAlignment.Right;
            }
            else
            {
                // The mirror of the right-to-left case: the picture goes on the left, and (16, 0,
                // 0, 16) rounds only its left corners.
                CalveVioApp.Instance.MainPageViewModel.ZenleRenPicturePosition = HorizontalAlignment.Left;
                CalveVioApp.Instance.MainPageViewModel.ZenleRenPictureCornerRadius = new CornerRadius(16, 0, 0, 16);
            }
        }

        /// <summary>
        /// The threshold is 850 device-independent pixels. At width 800 the text column gets
        /// exactly 800 and the picture and spacer columns drop to 0. At 900 the wide layout applies
        /// instead. Only the six listed state names are converted, and a name already in the target
        /// form falls through both switches unchanged. So repeated calls at the same width leave
        /// the state as it is.
        /// </summary>
        public void ChangeBigOrSmallVisualState()
        {
            if (ActualWidth < 850)
            {
                CalveVioApp.Instance.MainPageViewModel.ShowZenleRenPicture = Visibility.Collapsed;
                PageWord.Width = new GridLength(ActualWidth);
                PictureColumn.Width = new GridLength(0);
                Space.Width = new GridLength(0);

                // The case labels are string literals. They must match the text of the
                // ZenleRenTotalPageViewModel.VisualStates values, or that state is never converted
                // to its small-window form.
                switch (CalveVioApp.Instance.MainPageViewModel.CurrentNavigatable.VisualState)
                {
                    case "SwitchRegister":
                        CalveVioApp.Instance.MainPageViewModel.CurrentNavigatable.VisualState =
                            ZenleRenTotalPageViewModel.VisualStates.SwitchRegisterSmallWindow;
                        break;
                    case "SwitchGet":
                        CalveVioApp.Instance.MainPageViewModel.CurrentNavigatable.VisualState =
                            ZenleRenTotalPageViewModel.VisualStates.SwitchGetSmallWindow;
                        break;
                    case "SwitchFinished":
                        CalveVioApp.Instance.MainPageViewModel.CurrentNavigatable.VisualState =
                            ZenleRenTotalPageViewModel.VisualStates.SwitchFinishedSmallWindow;
                        break;
                    case "SwitchDownloading":
                        CalveVioApp.Instance.MainPageViewModel.CurrentNavigatable.VisualState =
                            ZenleRenTotalPageViewModel.VisualStates.SwitchDownloadingSmallWindow;
                        break;
                    case "SwitchFailed":
                        CalveVioApp.Instance.MainPageViewModel.CurrentNavigatable.VisualState =
                            ZenleRenTotalPageViewModel.VisualStates.SwitchFailedSmallWindow;
                        break;
                    case "SwitchCheckingZenleRenId":
                        CalveVioApp.Instance.MainPageViewModel.CurrentNavigatable.VisualState =
                            ZenleRenTotalPageViewModel.VisualStates.SwitchCheckingZenleRenIdSmallWindow;
                        break;
                }
            }
            else
            {
                // The star column takes whatever the two fixed columns leave. At width 1000 that
                // is 1000 - 432 - 20 = 548 for the text column.
                PageWord.Width = new GridLength(1, GridUnitType.Star);
                PictureColumn.Width = new GridLength(432);
                Space.Width = new GridLength(20);

                CalveVioApp.Instance.MainPageViewModel.ShowZenleRenPicture = Visibility.Visible;
                // This reverses the narrow-layout mapping, turning each "SmallWindow" name back
                // into its base name so the wide visual states apply again.
                switch (CalveVioApp.Instance.MainPageViewModel.CurrentNavigatable.VisualState)
                {
                    case "SwitchRegisterSmallWindow":
                        CalveVioApp.Instance.MainPageViewModel.CurrentNavigatable.VisualState =
                            ZenleRenTotalPageViewModel.VisualStates.SwitchRegister;
                        break;
                    case "SwitchGetSmallWindow":
                        CalveVioApp.Instance.MainPageViewModel.CurrentNavigatable.VisualState =
                            ZenleRenTotalPageViewModel.VisualStates.SwitchGet;
                        break;
                    case "SwitchFinishedSmallWindow":
                        CalveVioApp.Instance.MainPageViewModel.CurrentNavigatable.VisualState =
                            ZenleRenTotalPageViewModel.VisualStates.SwitchFinished;
                        break;
                    case "SwitchDownloadingSmallWindow":
                        CalveVioApp.Instance.MainPageViewModel.CurrentNavigatable.VisualState =
                            ZenleRenTotalPageViewModel.VisualStates.SwitchDownloading;
                        break;
                    case "SwitchFailedSmallWindow":
                        CalveVioApp.Instance.MainPageViewModel.CurrentNavigatable.VisualState =
                            ZenleRenTotalPageViewModel.VisualStates.SwitchFailed;
                        break;
                    case "SwitchCheckingZenleRenIdSmallWindow":
                        CalveVioApp.Instance.MainPageViewModel.CurrentNavigatable.VisualState =
                            ZenleRenTotalPageViewModel.VisualStates.SwitchCheckingZenleRenId;
                        break;
                }
            }
        }

        /// <summary>
        /// This handler runs on every resize of the control, so layout and visual state follow the
        /// window width.
        /// </summary>
        public void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                ChangeBigOrSmallVisualState();
                // The cast assumes the current navigatable is a ZenleRenTotalPageViewModel. The
                // state is applied to that view model's zenleRenTotalPage, which need not be this
                // instance. It runs after ChangeBigOrSmallVisualState so the already-converted
                // state name is used.
                VisualStateManager.GoToState(
                    ((ZenleRenTotalPageViewModel) CalveVioApp.Instance.MainPageViewModel.CurrentNavigatable).zenleRenTotalPage,
                    CalveVioApp.Instance.MainPageViewModel.CurrentNavigatable.VisualState, true);
            }
            catch (Exception ex)
            {
                // Any failure in the conversion or the state change is caught here. It is logged
                // with the message only, not the stack trace, and the control stays in whatever
                // layout it had reached.
                Logger.WriteLog("user control size change exception: ", ex.Message, 130);
            }
        }
    }
}
