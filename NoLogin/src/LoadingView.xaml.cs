/*
 * A WPF user control that shows an animated loading image with an optional caption. Its dependency
 * properties expose the caption's text, brush and visibility, the image size and a center point
 * for XAML bindings. Orientation puts the caption either to the right of the image or below it by
 * changing the caption's margin and alignment. The control's IsVisibleChanged handler starts the
 * Style_LoadingAnimationSB storyboard resource when the control is shown and stops it when the
 * control is hidden.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace NoLogin
{
    /// <summary>
    /// LoadingView.xaml 的互動邏輯
    /// </summary>
    public partial class LoadingView : UserControl
    {
        /// <summary>
        /// The default is an empty string, so no caption text shows until a value is set.
        /// </summary>
        public static readonly DependencyProperty LoadingTextContentProperty = DependencyProperty.Register("LoadingTextContent", typeof(System.String), typeof(LoadingView), new PropertyMetadata(""));
        public static readonly DependencyProperty LoadingTextColorProperty = DependencyProperty.Register("LoadingTextColor", typeof(System.Windows.Media.SolidColorBrush), typeof(LoadingView), new PropertyMetadata(new SolidColorBrush(System.Windows.Media.Colors.Black)));
        public static readonly DependencyProperty LoadingTextVisibilityProperty = DependencyProperty.Register("LoadingTextVisibility", typeof(System.Windows.Visibility), typeof(LoadingView), new PropertyMetadata(System.Windows.Visibility.Visible));
        /// <summary>
        /// The default size of 28 matches the CenterX and CenterY defaults of 14, which are half of
        /// it. Nothing here derives the center from the size, so set all three together.
        /// </summary>
        public static readonly DependencyProperty ImageSizeProperty = DependencyProperty.Register("ImageSize", typeof(double), typeof(LoadingView), new PropertyMetadata(28.0));
        public static readonly DependencyProperty CenterXProperty = DependencyProperty.Register("CenterX", typeof(double), typeof(LoadingView), new PropertyMetadata(14.0));
        public static readonly DependencyProperty CenterYProperty = DependencyProperty.Register("CenterY", typeof(double), typeof(LoadingView), new PropertyMetadata(14.0));
        /// <summary>
        /// Registering OnOrientationChanged means that changes made through bindings or styles,
        /// which call SetValue directly, also update the caption layout.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(LoadingView), new PropertyMetadata(Orientation.Horizontal, OnOrientationChanged));

        /// <summary>
        /// d is always a LoadingView here, because the property is registered only on this type.
        /// </summary>
        private static void OnOrientationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LoadingView view = (LoadingView)d;
            // Horizontal gives the caption a left margin of 32 and left alignment. Vertical gives
            // it a top margin of 32 and centers it under the image.
            if ((Orientation)e.NewValue == Orientation.Horizontal)
            {
                view.LoadingTextName.Margin = new Thickness(32, 0, 0, 0);
                view.LoadingTextName.HorizontalAlignment = HorizontalAlignment.Left;
            }
            else
            {
                view.LoadingTextName.Margin = new Thickness(0, 32, 0, 0);
                view.LoadingTextName.HorizontalAlignment = HorizontalAlignment.Center;
            }
        }


        public LoadingView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The handler reads the control's own Visibility property, not e.NewValue, to decide
        /// whether to start or stop the storyboard.
        /// </summary>
        private void LoadingViewControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // If the storyboard resource cannot be found, FindResource throws. If the resource is
            // not a Storyboard, the as cast yields null and the call throws. Either way the
            // exception is only written to the console and the animation state stays as it was.
            try
            {
                if (this.Visibility == Visibility.Visible)
                {
                    (this.FindResource("Style_LoadingAnimationSB") as Storyboard).Begin();
                }
                else
                {
                    (this.FindResource("Style_LoadingAnimationSB") as Storyboard).Stop();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message + ", " + ex.StackTrace);
            }
        }

        /// <summary>
        /// This wrapper exists for code access; XAML bindings go through LoadingTextContentProperty
        /// and do not call this setter.
        /// </summary>
        public String LoadingTextContent
        {
            get { return (String)GetValue(LoadingTextContentProperty); }
            set { SetValue(LoadingTextContentProperty, value); }
        }
        public SolidColorBrush LoadingTextColor
        {
            get { return (SolidColorBrush)GetValue(LoadingTextColorProperty); }
            set { SetValue(LoadingTextColorProperty, value); }
        }
        public Visibility LoadingTextVisibility
        {
            get { return (Visibility)GetValue(LoadingTextVisibilityProperty); }
            set { SetValue(LoadingTextVisibilityProperty, value); }
        }
        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            // The margin of 32 matches the offset in the XAML, which moves the text past the
            // spinner. Setting Orientation through a binding or a style goes straight to SetValue
            // and gets this layout change from the property-changed callback.
            set
            {
                SetValue(OrientationProperty, value);
                if (value == Orientation.Horizontal)
                {
                    LoadingTextName.Margin = new Thickness(32, 0, 0, 0);
                    LoadingTextName.HorizontalAlignment = HorizontalAlignment.Left;
                }
                else
                {
                    LoadingTextName.Margin = new Thickness(0, 32, 0, 0);
                    LoadingTextName.HorizontalAlignment = HorizontalAlignment.Center;
                }
            }
        }

        public double ImageSize
        {
            get { return (double)GetValue(ImageSizeProperty); }
            set { SetValue(ImageSizeProperty, value); }
        }
        public double CenterX
        {
            get { return (double)GetValue(CenterXProperty); }
            set { SetValue(CenterXProperty, value); }
        }
        public double CenterY
        {
            get { return (double)GetValue(CenterYProperty); }
            set { SetValue(CenterYProperty, value); }
        }
    }
}
