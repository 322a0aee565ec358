/*
 * A Button subclass whose per-state brushes (normal, hover, pressed, disabled), image sources,
 * path geometry, corner radius and orientation are dependency properties for the style found
 * through its DefaultStyleKey. The file also holds two converters for bindings. Whenever the
 * button's size changes, it caps the MaxWidth of the template part named ContentPresenter. The cap
 * is the space left after horizontal padding and, when HasImage is set, after the image width and
 * margins. CSButtonContentWidthConverter computes that same space from Width alone.
 * IsCSButtonAutoWidthConverter reports whether neither Width nor a finite MaxWidth is set.
 * Releasing Enter also raises Click.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Data;

namespace VelraLio.CustomControls.CSButton
{
    /// <summary>
    /// 自訂的 Button
    /// 支援彈性尺寸設定
    /// 文字存在即會顯示"全文本"，即使設定"GridUnitType.Star"也會失效
    /// </summary>
    ///
    public class CSButtonContentWidthConverter : IValueConverter
    {
        /// <summary>
        /// Null, values of other types and even CSButton subclasses yield 0, because the type check
        /// is exact. Only a CSButton instance goes on to CaculateWidth.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return 0;
            }

            if (value.GetType() == typeof(CSButton))
            {
                CSButton button = (CSButton)value;

                return CaculateWidth(button);
            }

            return 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        /// <summary>
        /// Uses the Width property, so with Width unset (NaN) the result is NaN. The SizeChanged
        /// handler differs here, since it falls back to MaxWidth.
        /// </summary>
        private double CaculateWidth(CSButton btn)
        {
            if (btn.HasContent)
            {
                //由於是 Binding 自身的屬性，所以不能使用 Actualwidth, 會失效
                //something need to be notice:
                //width 必須重新支付規則 -> 因為整個 control 對於 Gridcolumn 而言，是很複雜的閉環
                //一開始 actualwidth > width 所以會使用 actualwidth
                //當整個視窗拉寬 > width, GridColumn 會繼續拉伸
                //當視窗再縮回 < width, GridColumn 因為閉環，又縮回只有width的寬度
                //此時GridColumn 就不能跳出原先 width 的框架了
                if (btn.HasImage)
                {
                    // Example: Width 200, padding 10/10, ImgWidth 24 and ImageMargin left 4, right
                    // 8 give 200 - 20 - 24 - 12 = 144. The default ImageMargin has zero left and
                    // right, so by default only ImgWidth is removed for the image.
                    return btn.Width - btn.Padding.Left - btn.Padding.Right - btn.ImgWidth - btn.ImageMargin.Left - btn.ImageMargin.Right;
                }
                else
                {
                    // Example: Width 120 with padding 12/12 gives 96.
                    return btn.Width - btn.Padding.Left - btn.Padding.Right;
                }
            }
            return 0;
        }
    }
    /// <summary>
    /// True only while Width is NaN and MaxWidth is infinity on a CSButton. Null and other types also
    /// count as auto width.
    /// </summary>
    public class IsCSButtonAutoWidthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return true;
            }

            if (value.GetType() == typeof(CSButton))
            {
                CSButton button = (CSButton)value;

                // Either a set Width or a finite MaxWidth counts as a fixed width. For example,
                // Width NaN with MaxWidth 300 returns false; only the defaults, NaN and infinity,
                // return true.
                if (!double.IsNaN(button.Width) || !double.IsPositiveInfinity(button.MaxWidth))
                {
                    return false;
                }
            }

            return true;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
    /// <summary>
    /// Every dependency property below uses plain PropertyMetadata with no layout flags. Changing
    /// ImgWidth or ImageMargin therefore does not by itself re-measure the button, and the content
    /// cap in CSButton_SizeChanged is recomputed only on the next real size change.
    /// </summary>
    public class CSButton : Button
    {
        /// <summary>
        /// HasImage is set independently of the image properties. It alone decides whether ImgWidth
        /// and ImageMargin are subtracted in both width calculations.
        /// </summary>
        public static readonly DependencyProperty HasImageProperty = DependencyProperty.Register("HasImage", typeof(bool), typeof(CSButton), new PropertyMetadata(false));
        public static readonly DependencyProperty ImageIsPathProperty = DependencyProperty.Register("ImageIsPath", typeof(bool), typeof(CSButton), new PropertyMetadata(false));
        /// <summary>
        /// The default margin is 10 on top only, so by default it adds nothing to the horizontal
        /// width math.
        /// </summary>
        public static readonly DependencyProperty ImageMarginProperty = DependencyProperty.Register("ImageMargin", typeof(Thickness), typeof(CSButton), new PropertyMetadata(new Thickness(0, 10, 0, 0)));
        /// <summary>
        /// Defaults to a uniform radius of 3.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(CSButton), new PropertyMetadata(new CornerRadius(3)));

        //border brush
        public static readonly DependencyProperty NormalBorderBrushProperty = DependencyProperty.Register("NormalBorderBrush", typeof(Brush), typeof(CSButton), new PropertyMetadata(new SolidColorBrush(Colors.Black)));
        /// <summary>
        /// Like every brush property in this class, this defaults to a black SolidColorBrush, so
        /// any state left unset shares the same black value.
        /// </summary>
        public static readonly DependencyProperty HoverBorderBrushProperty = DependencyProperty.Register("HoverBorderBrush", typeof(Brush), typeof(CSButton), new PropertyMetadata(new SolidColorBrush(Colors.Black)));
        public static readonly DependencyProperty PressedBorderBrushProperty = DependencyProperty.Register("PressedBorderBrush", typeof(Brush), typeof(CSButton), new PropertyMetadata(new SolidColorBrush(Colors.Black)));
        public static readonly DependencyProperty DisabledBorderBrushProperty = DependencyProperty.Register("DisabledBorderBrush", typeof(Brush), typeof(CSButton), new PropertyMetadata(new SolidColorBrush(Colors.Black)));

        //content brush
        public static readonly DependencyProperty NormalForegroundProperty = DependencyProperty.Register("NormalForeground", typeof(Brush), typeof(CSButton), new PropertyMetadata(new SolidColorBrush(Colors.Black)));
        public static readonly DependencyProperty HoverForegroundProperty = DependencyProperty.Register("HoverForeground", typeof(Brush), typeof(CSButton), new PropertyMetadata(new SolidColorBrush(Colors.Black)));
        public static readonly DependencyProperty PressedForegroundProperty = DependencyProperty.Register("PressedForeground", typeof(Brush), typeof(CSButton), new PropertyMetadata(new SolidColorBrush(Colors.Black)));
        public static readonly DependencyProperty DisabledForegroundProperty = DependencyProperty.Register("DisabledForeground", typeof(Brush), typeof(CSButton), new PropertyMetadata(new SolidColorBrush(Colors.Black)));
        //background brush
        public static readonly DependencyProperty NormalBackgroundProperty = DependencyProperty.Register("NormalBackground", typeof(Brush), typeof(CSButton), new PropertyMetadata(new SolidColorBrush(Colors.Black)));
        public static readonly DependencyProperty HoverBackgroundProperty = DependencyProperty.Register("HoverBackground", typeof(Brush), typeof(CSButton), new PropertyMetadata(new SolidColorBrush(Colors.Black)));
        public static readonly DependencyProperty PressedBackgroundProperty = DependencyProperty.Register("PressedBackground", typeof(Brush), typeof(CSButton), new PropertyMetadata(new SolidColorBrush(Colors.Black)));
        public static readonly DependencyProperty DisabledBackgroundProperty = DependencyProperty.Register("DisabledBackground", typeof(Brush), typeof(CSButton), new PropertyMetadata(new SolidColorBrush(Colors.Black)));
        //image setting
        public static readonly DependencyProperty ImgWidthProperty = DependencyProperty.Register("ImgWidth", typeof(int), typeof(CSButton), new PropertyMetadata(0));
        public static readonly DependencyProperty ImgHeightProperty = DependencyProperty.Register("ImgHeight", typeof(int), typeof(CSButton), new PropertyMetadata(0));
        /// <summary>
        /// PathImg defaults to null, as do the four ImageSource properties, so both kinds of image
        /// start empty.
        /// </summary>
        public static readonly DependencyProperty PathImgProperty = DependencyProperty.Register("PathImg", typeof(PathGeometry), typeof(CSButton), new PropertyMetadata(null));
        /// <summary>
        /// The default must be the double 1.0. A plain 1 would be boxed as an int and fail the
        /// property type check at registration.
        /// </summary>
        public static readonly DependencyProperty PathImgStrokeThicknessProperty = DependencyProperty.Register("PathImgStrokeThickness", typeof(double), typeof(CSButton), new PropertyMetadata(1.0));
        public static readonly DependencyProperty NormalPathImgStrokeProperty = DependencyProperty.Register("NormalPathImgStroke", typeof(Brush), typeof(CSButton), new PropertyMetadata(new SolidColorBrush(Colors.Black)));
        public static readonly DependencyProperty PressedPathImgStrokeProperty = DependencyProperty.Register("PressedPathImgStroke", typeof(Brush), typeof(CSButton), new PropertyMetadata(new SolidColorBrush(Colors.Black)));
        public static readonly DependencyProperty HoverPathImgStrokeProperty = DependencyProperty.Register("HoverPathImgStroke", typeof(Brush), typeof(CSButton), new PropertyMetadata(new SolidColorBrush(Colors.Black)));
        public static readonly DependencyProperty DisabledPathImgStrokeProperty = DependencyProperty.Register("DisabledPathImgStroke", typeof(Brush), typeof(CSButton), new PropertyMetadata(new SolidColorBrush(Colors.Black)));
        public static readonly DependencyProperty NormalImageProperty = DependencyProperty.Register("NormalImage", typeof(ImageSource), typeof(CSButton), new PropertyMetadata(null));
        public static readonly DependencyProperty PressedImageProperty = DependencyProperty.Register("PressedImage", typeof(ImageSource), typeof(CSButton), new PropertyMetadata(null));
        public static readonly DependencyProperty HoverImageProperty = DependencyProperty.Register("HoverImage", typeof(ImageSource), typeof(CSButton), new PropertyMetadata(null));
        public static readonly DependencyProperty DisabledImageProperty = DependencyProperty.Register("DisabledImage", typeof(ImageSource), typeof(CSButton), new PropertyMetadata(null));

        //Stack
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(CSButton), new PropertyMetadata(Orientation.Horizontal));

        /// <summary>
        /// DefaultStyleKey makes WPF look up the style keyed by the CSButton type rather than
        /// Button's. The size handler depends on the template having been applied, because it looks
        /// up a named template part.
        /// </summary>
        public CSButton()
        {
            this.DefaultStyleKey = (typeof(CSButton));
            // The key handlers are attached in the constructor, so every instance gets them
            // whatever its style.
            this.PreviewKeyDown += CSButton_KeyDown;
            this.KeyUp += CSButton_KeyUp;
            // SizeChanged fires after layout assigns a new size, and that is where the content cap
            // is kept current.
            this.SizeChanged += CSButton_SizeChanged;
        }

        /// <summary>
        /// compareWidth takes Width when it is set, and MaxWidth otherwise. Example: Width NaN,
        /// MaxWidth 180, padding 8/8 and no image give a cap of 164. With both at their defaults,
        /// compareWidth is infinity, so the cap is infinity and imposes no limit.
        /// </summary>
        private void CSButton_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // This stays 0 when there is no content, so an empty button's presenter is capped at 0
            // width.
            double calcWidth = 0;
            if (HasContent)
            {
                //一開始 actualwidth > width 所以會使用 actualwidth
                //當整個視窗拉寬 > width, GridColumn 會繼續拉伸
                //當視窗再縮回 < width, GridColumn 因為閉環，又縮回只有width的寬度
                //此時GridColumn 就不能跳出原先 width 的框架了
                double compareWidth = double.IsNaN(Width) ? MaxWidth : Width;

                if (HasImage)
                {
                    // Example with an image: compareWidth 200, padding 10/10, ImgWidth 24 and
                    // ImageMargin 0/8 give 200 - 20 - 24 - 8 = 148.
                    calcWidth = compareWidth - Padding.Left - Padding.Right - ImgWidth - ImageMargin.Left - ImageMargin.Right;
                }
                else
                {
                    calcWidth = compareWidth - Padding.Left - Padding.Right;
                }
            }

            // This is null before the template is applied, or when the template has no part named
            // ContentPresenter; in that case nothing is capped.
            var contentPresenter = (ContentPresenter)GetTemplateChild("ContentPresenter");
            // A negative result, where padding and image take more than the width, is skipped, so
            // the previous cap stays in place.
            if ((contentPresenter != null) && (!double.IsNaN(calcWidth) && (calcWidth >= 0)))
            {
                // Capping the presenter rather than the button lets the button keep its own size,
                // while content that is too wide is limited to the remaining space.
                contentPresenter.MaxWidth = calcWidth;
            }
        }

        /// <summary>
        /// Raises Click when Enter (Key.Return) is released, unless the built-in key-down handling
        /// already clicks. The handler is attached only to this control, so sender is the CSButton
        /// itself.
        /// </summary>
        private void CSButton_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            var button = sender as System.Windows.Controls.Primitives.ButtonBase;
            // Raising ClickEvent directly runs the Click handlers but not OnClick, so a Command
            // bound to the button is not executed on this path.
            if (e.Key == System.Windows.Input.Key.Return && !(bool)button.GetValue(System.Windows.Input.KeyboardNavigation.AcceptsReturnProperty))
            {
                // With no source given, RaiseEvent uses the button itself as both source and
                // original source.
                button.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
            }
        }

        private void CSButton_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
        }

        public override void OnApplyTemplate()
        {
            // When a new template is applied, its ContentPresenter gets a cap only on the next
            // size change.
            base.OnApplyTemplate();
        }

        #region 各種值的get set
        /// <summary>
        /// Each CLR wrapper here only forwards to GetValue and SetValue. XAML, styles and bindings
        /// set the dependency property directly and bypass the wrapper, so any logic added to these
        /// accessors would not run for them.
        /// </summary>
        public bool HasImage
        {
            get { return (bool)GetValue(HasImageProperty); }
            set { SetValue(HasImageProperty, value); }
        }
        public bool ImageIsPath
        {
            get { return (bool)GetValue(ImageIsPathProperty); }
            set { SetValue(ImageIsPathProperty, value); }
        }
        public Thickness ImageMargin
        {
            get { return (Thickness)GetValue(ImageMarginProperty); }
            set { SetValue(ImageMarginProperty, value); }
        }
        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }
        public Brush NormalBorderBrush
        {
            get { return (Brush)GetValue(NormalBorderBrushProperty); }
            set { SetValue(NormalBorderBrushProperty, value); }
        }
        public Brush HoverBorderBrush
        {
            get { return (Brush)GetValue(HoverBorderBrushProperty); }
            set { SetValue(HoverBorderBrushProperty, value); }
        }
        public Brush PressedBorderBrush
        {
            get { return (Brush)GetValue(PressedBorderBrushProperty); }
            set { SetValue(PressedBorderBrushProperty, value); }
        }
        public Brush DisabledBorderBrush
        {
            get { return (Brush)GetValue(DisabledBorderBrushProperty); }
            set { SetValue(DisabledBorderBrushProperty, value); }
        }
        public Brush NormalForeground
        {
            get { return (Brush)GetValue(NormalForegroundProperty); }
            set { SetValue(NormalForegroundProperty, value); }
        }
        public Brush HoverForeground
        {
            get { return (Brush)GetValue(HoverForegroundProperty); }
            set { SetValue(HoverForegroundProperty, value); }
        }
        public Brush PressedForeground
        {
            get { return (Brush)GetValue(PressedForegroundProperty); }
            set { SetValue(PressedForegroundProperty, value); }
        }
        public Brush DisabledForeground
        {
            get { return (Brush)GetValue(DisabledForegroundProperty); }
            set { SetValue(DisabledForegroundProperty, value); }
        }
        public Brush NormalBackground
        {
            get { return (Brush)GetValue(NormalBackgroundProperty); }
            set { SetValue(NormalBackgroundProperty, value); }
        }
        public Brush HoverBackground
        {
            get { return (Brush)GetValue(HoverBackgroundProperty); }
            set { SetValue(HoverBackgroundProperty, value); }
        }
        public Brush PressedBackground
        {
            get { return (Brush)GetValue(PressedBackgroundProperty); }
            set { SetValue(PressedBackgroundProperty, value); }
        }
        public Brush DisabledBackground
        {
            get { return (Brush)GetValue(DisabledBackgroundProperty); }
            set { SetValue(DisabledBackgroundProperty, value); }
        }
        public int ImgWidth
        {
            get { return (int)GetValue(ImgWidthProperty); }
            set { SetValue(ImgWidthProperty, value); }
        }
        public int ImgHeight
        {
            get { return (int)GetValue(ImgHeightProperty); }
            set { SetValue(ImgHeightProperty, value); }
        }
        public PathGeometry PathImg
        {
            get { return (PathGeometry)GetValue(PathImgProperty); }
            set { SetValue(PathImgProperty, value); }
        }
        public double PathImgStrokeThickness
        {
            get { return (double)GetValue(PathImgStrokeThicknessProperty); }
            set { SetValue(PathImgStrokeThicknessProperty, value); }
        }
        public Brush NormalPathImgStroke
        {
            get { return (Brush)GetValue(NormalPathImgStrokeProperty); }
            set { SetValue(NormalPathImgStrokeProperty, value); }
        }
        public Brush PressedPathImgStroke
        {
            get { return (Brush)GetValue(PressedPathImgStrokeProperty); }
            set { SetValue(PressedPathImgStrokeProperty, value); }
        }
        public Brush HoverPathImgStroke
        {
            get { return (Brush)GetValue(HoverPathImgStrokeProperty); }
            set { SetValue(HoverPathImgStrokeProperty, value); }
        }
        public Brush DisabledPathImgStroke
        {
            get { return (Brush)GetValue(DisabledPathImgStrokeProperty); }
            set { SetValue(DisabledPathImgStrokeProperty, value); }
        }
        public ImageSource NormalImage
        {
            get { return (ImageSource)GetValue(NormalImageProperty); }
            set { SetValue(NormalImageProperty, value); }
        }
        public ImageSource PressedImage
        {
            get { return (ImageSource)GetValue(PressedImageProperty); }
            set { SetValue(PressedImageProperty, value); }
        }
        public ImageSource HoverImage
        {
            get { return (ImageSource)GetValue(HoverImageProperty); }
            set { SetValue(HoverImageProperty, value); }
        }
        public ImageSource DisabledImage
        {
            get { return (ImageSource)GetValue(DisabledImageProperty); }
            set { SetValue(DisabledImageProperty, value); }
        }

        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }
        #endregion
    }
}
