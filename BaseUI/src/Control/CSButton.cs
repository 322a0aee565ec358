/*
 * A WPF Button subclass that holds per-state appearance settings as dependency properties
 * (foreground, background, bitmap image and path-geometry stroke for the normal, hover, pressed
 * and disabled states) and limits how wide its content may grow. Of these settings, the class's
 * own code reads only HasImage, ImgWidth and ImageMargin, together with the inherited Width,
 * MaxWidth and Padding. The rest are stored and exposed for styling. Each time the size changes,
 * it caps the MaxWidth of the template element named ContentPresenter. A key-up handler turns a
 * released Enter key into a Click event when the button does not accept Return.
 */
using System.Windows;

using System.Windows.Media;


using System.Windows.Controls;

using System.Windows.Controls.Primitives;

using System.Windows.Input;

using System.Windows.Threading;

using BaseUI.Utils;




namespace BaseUI.Control {
    public class CSButton : Button {

        #region Public field

        /// <summary>
        /// Switches the image allowance in the width cap: when true, ImgWidth and the left and
        /// right ImageMargin are also subtracted from the width left for content.
        /// </summary>
        public static readonly DependencyProperty HasImageProperty =

            DependencyProperty.Register("HasImage", typeof(bool), typeof(CSButton), new PropertyMetadata(false));

        public static readonly DependencyProperty ImageIsPathProperty =

            DependencyProperty.Register("ImageIsPath", typeof(bool), typeof(CSButton), new PropertyMetadata(false));

        /// <summary>
        /// The default margin is 10 on top and 0 on both sides, so unless Left or Right is set it
        /// takes nothing from the content width cap.
        /// </summary>
        public static readonly DependencyProperty ImageMarginProperty =

            DependencyProperty.Register("ImageMargin", typeof(Thickness), typeof(CSButton), new PropertyMetadata(new Thickness(0, 10, 0, 0)));

        public static readonly DependencyProperty CornerRadiusProperty =

            DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(CSButton), new PropertyMetadata(new CornerRadius(3)));

        /// <summary>
        /// Every foreground, background and path-stroke brush registered here defaults to solid
        /// black, so a style has to set them for the states to look different.
        /// </summary>
        public static readonly DependencyProperty NormalForegroundProperty =

            DependencyProperty.Register("NormalForeground", typeof(Brush), typeof(CSButton), new PropertyMetadata(new SolidColorBrush(Colors.Black)));

        public static readonly DependencyProperty HoverForegroundProperty =

             DependencyProperty.Register("HoverForeground", typeof(Brush), typeof(CSButton), new PropertyMetadata(new SolidColorBrush(Colors.Black)));

        public static readonly DependencyProperty PressedForegroundProperty =

             DependencyProperty.Register("PressedForeground", typeof(Brush), typeof(CSButton), new PropertyMetadata(new SolidColorBrush(Colors.Black)));

        public static readonly DependencyProperty DisabledForegroundProperty =

             DependencyProperty.Register("DisabledForeground", typeof(Brush), typeof(CSButton), new PropertyMetadata(new SolidColorBrush(Colors.Black)));

        public static readonly DependencyProperty NormalBackgroundProperty =

             DependencyProperty.Register("NormalBackground", typeof(Brush), typeof(CSButton), new PropertyMetadata(new SolidColorBrush(Colors.Black)));

        public static readonly DependencyProperty HoverBackgroundProperty =

             DependencyProperty.Register("HoverBackground", typeof(Brush), typeof(CSButton), new PropertyMetadata(new SolidColorBrush(Colors.Black)));

        public static readonly DependencyProperty PressedBackgroundProperty =

             DependencyProperty.Register("PressedBackground", typeof(Brush), typeof(CSButton), new PropertyMetadata(new SolidColorBrush(Colors.Black)));

        public static readonly DependencyProperty DisabledBackgroundProperty =

             DependencyProperty.Register("DisabledBackground", typeof(Brush), typeof(CSButton), new PropertyMetadata(new SolidColorBrush(Colors.Black)));

        /// <summary>
        /// Subtracted directly from Width in the content cap, so it is taken in the same layout
        /// units; the default 0 reserves no room for an image.
        /// </summary>
        public static readonly DependencyProperty ImgWidthProperty =

            DependencyProperty.Register("ImgWidth", typeof(int), typeof(CSButton), new PropertyMetadata(0));

        public static readonly DependencyProperty ImgHeightProperty =

            DependencyProperty.Register("ImgHeight", typeof(int), typeof(CSButton), new PropertyMetadata(0));

        public static readonly DependencyProperty PathImgProperty =

            DependencyProperty.Register("PathImg", typeof(PathGeometry), typeof(CSButton), new PropertyMetadata(null));

        /// <summary>
        /// The default is written 1.0 because a dependency property's default must already be of
        /// the registered type; an int literal here would make Register throw.
        /// </summary>
        public static readonly DependencyProperty PathImgStrokeThicknessProperty =

            DependencyProperty.Register("PathImgStrokeThickness", typeof(double), typeof(CSButton), new PropertyMetadata(1.0));

        public static readonly DependencyProperty NormalPathImgStrokeProperty =

            DependencyProperty.Register("NormalPathImgStroke", typeof(Brush), typeof(CSButton), new PropertyMetadata(new SolidColorBrush(Colors.Black)));

        public static readonly DependencyProperty PressedPathImgStrokeProperty =

            DependencyProperty.Register("PressedPathImgStroke", typeof(Brush), typeof(CSButton), new PropertyMetadata(new SolidColorBrush(Colors.Black)));

        public static readonly DependencyProperty HoverPathImgStrokeProperty =

            DependencyProperty.Register("HoverPathImgStroke", typeof(Brush), typeof(CSButton), new PropertyMetadata(new SolidColorBrush(Colors.Black)));

        public static readonly DependencyProperty DisabledPathImgStrokeProperty =

            DependencyProperty.Register("DisabledPathImgStroke", typeof(Brush), typeof(CSButton), new PropertyMetadata(new SolidColorBrush(Colors.Black)));

        /// <summary>
        /// The four ImageSource properties default to null, and nothing in this class falls back
        /// from one state's image to another.
        /// </summary>
        public static readonly DependencyProperty NormalImageProperty =

            DependencyProperty.Register("NormalImage", typeof(ImageSource), typeof(CSButton), new PropertyMetadata(null));

        public static readonly DependencyProperty PressedImageProperty =

            DependencyProperty.Register("PressedImage", typeof(ImageSource), typeof(CSButton), new PropertyMetadata(null));

        public static readonly DependencyProperty HoverImageProperty =

            DependencyProperty.Register("HoverImage", typeof(ImageSource), typeof(CSButton), new PropertyMetadata(null));

        public static readonly DependencyProperty DisabledImageProperty =

            DependencyProperty.Register("DisabledImage", typeof(ImageSource), typeof(CSButton), new PropertyMetadata(null));

        /// <summary>
        /// Defaults to Horizontal; the width cap below subtracts the image width whatever this
        /// value is.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty =

            DependencyProperty.Register("Orientation", typeof(Orientation), typeof(CSButton), new PropertyMetadata(Orientation.Horizontal));

        public bool HasImage {

            get { return (bool)GetValue(HasImageProperty); }

            set { SetValue(HasImageProperty, value); }

        }

        public bool ImageIsPath {

            get { return (bool)GetValue(ImageIsPathProperty); }

            set { SetValue(ImageIsPathProperty, value); }

        }

        public Thickness ImageMargin {

            get { return (Thickness)GetValue(ImageMarginProperty); }

            set { SetValue(ImageMarginProperty, value); }

        }

        public CornerRadius CornerRadius {

            get { return (CornerRadius)GetValue(CornerRadiusProperty); }

            set { SetValue(CornerRadiusProperty, value); }

        }

        public Brush NormalForeground {

            get { return (Brush)GetValue(NormalForegroundProperty); }

            set { SetValue(NormalForegroundProperty, value); }

        }

        public Brush HoverForeground {

            get { return (Brush)GetValue(HoverForegroundProperty); }

            set { SetValue(HoverForegroundProperty, value); }

        }

        public Brush PressedForeground {

            get { return (Brush)GetValue(PressedForegroundProperty); }

            set { SetValue(PressedForegroundProperty, value); }

        }

        public Brush DisabledForeground {

            get { return (Brush)GetValue(DisabledForegroundProperty); }

            set { SetValue(DisabledForegroundProperty, value); }

        }

        public Brush NormalBackground {

            get { return (Brush)GetValue(NormalBackgroundProperty); }

            set { SetValue(NormalBackgroundProperty, value); }

        }

        public Brush HoverBackground {

            get { return (Brush)GetValue(HoverBackgroundProperty); }

            set { SetValue(HoverBackgroundProperty, value); }

        }

        public Brush PressedBackground {

            get { return (Brush)GetValue(PressedBackgroundProperty); }

            set { SetValue(PressedBackgroundProperty, value); }

        }

        public Brush DisabledBackground {

            get { return (Brush)GetValue(DisabledBackgroundProperty); }

            set { SetValue(DisabledBackgroundProperty, value); }

        }

        public int ImgWidth {

            get { return (int)GetValue(ImgWidthProperty); }

            set { SetValue(ImgWidthProperty, value); }

        }

        public int ImgHeight {

            get { return (int)GetValue(ImgHeightProperty); }

            set { SetValue(ImgHeightProperty, value); }

        }

        public PathGeometry PathImg {

            get { return (PathGeometry)GetValue(PathImgProperty); }

            set { SetValue(PathImgProperty, value); }

        }

        public double PathImgStrokeThickness {

            get { return (double)GetValue(PathImgStrokeThicknessProperty); }

            set { SetValue(PathImgStrokeThicknessProperty, value); }

        }

        public Brush NormalPathImgStroke {

            get { return (Brush)GetValue(NormalPathImgStrokeProperty); }

            set { SetValue(NormalPathImgStrokeProperty, value); }

        }

        public Brush PressedPathImgStroke {

            get { return (Brush)GetValue(PressedPathImgStrokeProperty); }

            set { SetValue(PressedPathImgStrokeProperty, value); }

        }

        public Brush HoverPathImgStroke {

            get { return (Brush)GetValue(HoverPathImgStrokeProperty); }

            set { SetValue(HoverPathImgStrokeProperty, value); }

        }

        public Brush DisabledPathImgStroke {

            get { return (Brush)GetValue(DisabledPathImgStrokeProperty); }

            set { SetValue(DisabledPathImgStrokeProperty, value); }

        }

        public ImageSource NormalImage {

            get { return (ImageSource)GetValue(NormalImageProperty); }

            set { SetValue(NormalImageProperty, value); }

        }

        public ImageSource PressedImage {

            get { return (ImageSource)GetValue(PressedImageProperty); }

            set { SetValue(PressedImageProperty, value); }

        }

        public ImageSource HoverImage {

            get { return (ImageSource)GetValue(HoverImageProperty); }

            set { SetValue(HoverImageProperty, value); }

        }

        public ImageSource DisabledImage {

            get { return (ImageSource)GetValue(DisabledImageProperty); }

            set { SetValue(DisabledImageProperty, value); }

        }

        public Orientation Orientation {

            get { return (Orientation)GetValue(OrientationProperty); }

            set { SetValue(OrientationProperty, value); }

        }

        #endregion



        /// <summary>
        /// Setting DefaultStyleKey per instance makes WPF apply the theme style keyed by CSButton
        /// instead of the one for Button.
        /// </summary>
        public CSButton() {

            DefaultStyleKey = typeof(CSButton);

            PreviewKeyDown += new KeyEventHandler(CSButton_KeyDown);

            // Enter is handled on key-up only when the built-in key-down handling does not already
            // click, so the Click fires once per press.
            KeyUp += CSButton_KeyUp;

            // The content cap depends on the current Width, so it is refreshed whenever the
            // rendered size changes; changing Padding, ImgWidth or ImageMargin alone does not
            // recompute it.
            SizeChanged += CSButton_SizeChanged;

        }



        /// <summary>
        /// Computes the widest the content may be: Width minus the left and right Padding, and also
        /// minus ImgWidth and the horizontal ImageMargin when HasImage is set. Example: Width 200,
        /// Padding 10 on each side, HasImage with ImgWidth 24 and the default margin gives
        /// 200-10-10-24-0-0 = 156; without an image the result is 180.
        /// </summary>
        private void CSButton_SizeChanged(object sender, SizeChangedEventArgs e) {

            // Stays 0 when the button has no content, so an empty button caps its presenter at 0.
            double maxWidth = 0.0;



            if (HasContent) {

                double width = Width;



                // Width is NaN when it is left to layout. MaxWidth is used in its place, which is
                // positive infinity unless set; infinity minus the paddings is still infinity,
                // which leaves the content uncapped.
                if (double.IsNaN(width)) {

                    width = MaxWidth;

                }



                if (HasImage) {

                    maxWidth = width - Padding.Left - Padding.Right - ImgWidth - ImageMargin.Left - ImageMargin.Right;

                }

                else {

                    maxWidth = width - Padding.Left - Padding.Right;

                }

            }



            // GetTemplateChild returns null before a template is applied, or when the template has
            // no element of that name; in either case nothing is changed.
            var contentPresenter = GetTemplateChild("ContentPresenter") as ContentPresenter;



            // A negative result is skipped and keeps any earlier cap. For example, Width 30 with
            // Padding 10 on each side and a 24-wide image gives 30-20-24 = -14.
            if (null != contentPresenter && !double.IsNaN(maxWidth) && maxWidth >= 0) {

                contentPresenter.MaxWidth = maxWidth;

            }

        }



        /// <summary>
        /// The sender is this button, since the handler is attached to its own KeyUp. Raising
        /// ClickEvent directly reaches Click handlers only; it does not go through OnClick, so a
        /// bound Command is not executed on this path.
        /// </summary>
        private void CSButton_KeyUp(object sender, KeyEventArgs e) {

            ButtonBase button = (sender as ButtonBase);

            if (e.Key == Key.Return && !(bool)button.GetValue(KeyboardNavigation.AcceptsReturnProperty)) {

                button.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));

            }

        }



        private void CSButton_KeyDown(object sender, KeyEventArgs e) {

            var key = e.Key;

        }



        /// <summary>
        /// Only defers to the base; the ContentPresenter part is looked up afresh on each size
        /// change rather than cached here.
        /// </summary>
        public override void OnApplyTemplate() {

            base.OnApplyTemplate();

        }

    }

}
