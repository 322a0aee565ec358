/*
 * Adapts the page layout to its width on load and on each resize. Narrow widths hide the root
 * background and switch to a small-window register layout; wider widths restore the background
 * and, in right-to-left mode, mirror and shift it. Layout choices are written to the shared main
 * page view model, including the visual state of the current navigatable and the button panel's
 * alignment and margin. The view model calls ZenleRenWindow_SizeChanged directly with null
 * arguments, which works because the method reads only ActualWidth.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using RalraLor.Common.UIComponents;
using RalraLor.Common;
using System.Windows.Media.Animation;

namespace RalraLor.ZenleRen
{
    /// <summary>
    /// ZenleRenPage.xaml 的互動邏輯
    /// </summary>
    public partial class ZenleRenPage : UserControl
    {
        /// <summary>
        /// Holds the background removed below 660 pixels so it can be put back when the page widens
        /// again.
        /// </summary>
        private Brush savedBackground;

        public ZenleRenPage()
        {
            // These thresholds are static, so once this page is constructed they apply to every
            // user of WindowSizeConverter.
            RalraLor.Common.UIComponents.WindowSizeConverter.LargeState = 860;
            RalraLor.Common.UIComponents.WindowSizeConverter.MediumState = 855;

            InitializeComponent();
            DataContext = CalveVioApp.Instance.MainPageViewModel;
            CalveVioApp.Instance.MainPageViewModel.ShowZenleRenPicture = Visibility.Visible;
            CalveVioApp.Instance.MainPageViewModel.ZenleRenPicturePosition = HorizontalAlignment.Left; // For righttoleft setting.
        }

        private void ZenleRenWindow_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateRightToLeft(ActualWidth);
        }

        public void ZenleRenWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (ActualWidth < 660) 
            {
                // Only a non-null brush is saved, so repeated narrow resizes keep the original
                // instead of overwriting it with null.
                if (RootPanel.Background != null)
                    savedBackground = RootPanel.Background;
                RootPanel.Background = null;
            }
            else
            {
                if (RootPanel.Background == null && savedBackground != null)
                    RootPanel.Background = savedBackground;
                // The right-to-left offset is recomputed only at 660 pixels or wider, while the
                // background is shown.
                UpdateRightToLeft(ActualWidth);
            }

            // Below 860 pixels the left column collapses, the button panel is centered, and the
            // small-window register state is used.
            if (ActualWidth < 860)
            {
                Column0.Width = new GridLength(0);
                CalveVioApp.Instance.MainPageViewModel.CurrentNavigatable.VisualState = ZenleRenPageViewModel.VisualStates.RegisterSmallWindow;
                CalveVioApp.Instance.MainPageViewModel.ButtonPannelHorizontal = HorizontalAlignment.Center;
                CalveVioApp.Instance.MainPageViewModel.Page.ButtonGroupPanel.Margin = new Thickness(-20, 0, 0, 59);
            }
            else
            {
                Column0.Width = new GridLength(1, GridUnitType.Star);
                CalveVioApp.Instance.MainPageViewModel.CurrentNavigatable.VisualState = ZenleRenPageViewModel.VisualStates.Register;
                CalveVioApp.Instance.MainPageViewModel.ButtonPannelHorizontal = HorizontalAlignment.Right;
                CalveVioApp.Instance.MainPageViewModel.Page.ButtonGroupPanel.Margin = new Thickness(0, 0, 48, 59);
            }
        }

        public void UpdateRightToLeft(double width)
        {
            // Only a background that already has a RelativeTransform is changed. Centers of 0.5
            // are relative coordinates there, so the flip mirrors the image about its middle.
            if (CalveVioApp.Instance.MainPageViewModel.RightToLeftScale == -1)
            {
                ScaleTransform flipTrans = new ScaleTransform();
                flipTrans.CenterX = 0.5;
                flipTrans.CenterY = 0.5;
                flipTrans.ScaleX = -1;
                if (RootPanel.Background != null && RootPanel.Background.RelativeTransform != null)
                {
                    RootPanel.Background.RelativeTransform = flipTrans;

                    // The shift depends on width. A width of 700 gives -200 + 380 - 700 = -520, a
                    // width of 900 gives -570 + 1020 - 900 = -450, and any width over 1020 stays
                    // at -570.
                    if (width < 830)
                    {
                        TranslateTransform translate = new TranslateTransform(-200 + (380 - width), 0);
                        RootPanel.Background.Transform = translate;
                    }
                    else if (width <= 1020)
                    {
                        TranslateTransform translate = new TranslateTransform(-570 + (1020 - width), 0);
                        RootPanel.Background.Transform = translate;
                    }
                    else if (width > 1020)
                    {
                        TranslateTransform translate = new TranslateTransform(-570, 0);
                        RootPanel.Background.Transform = translate;
                    }
                }

            }
            else
            {
                ScaleTransform flipTrans = new ScaleTransform();
                flipTrans.CenterX = 0.5;
                flipTrans.CenterY = 0.5;
                flipTrans.ScaleX = 1;
                // In left-to-right mode the scale and shift are reset to identity, so a previously
                // mirrored, shifted background does not persist.
                if (RootPanel.Background != null && RootPanel.Background.RelativeTransform != null)
                {
                    RootPanel.Background.RelativeTransform = flipTrans;
                    TranslateTransform translate = new TranslateTransform(0, 0);
                    RootPanel.Background.Transform = translate;
                }
            }
        }
    }
}
