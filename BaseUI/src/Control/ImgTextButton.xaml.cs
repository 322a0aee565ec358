/*
 * An image-and-text button user control whose look is driven by dependency properties. Each visual
 * state has its own image path and text brush, and SetItemStaus copies the chosen state's pair
 * into the live ImagePath and TextColor properties. The state-specific properties must therefore
 * be set before SetItemStaus is called. Changing ImageNormalPath afterwards leaves ImagePath
 * unchanged until a state is applied again. Sizes, font size, margin and button brushes are stored
 * with no logic in this class. Clicks are re-raised as a plain Click event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BaseUI.Control
{
    /// <summary>
    /// Interaction logic for ImgTextButton.xaml
    /// </summary>
    public partial class ImgTextButton : UserControl
    {
        /// <summary>
        /// Each default comes from the metadata passed here. A brush default is one instance that
        /// is shared by every ImgTextButton, not a new brush per control.
        /// </summary>
        public static readonly DependencyProperty ItemHeightProperty = DependencyProperty.Register("ItemHeight", typeof(int), typeof(ImgTextButton), new PropertyMetadata(40));
        public static readonly DependencyProperty ImageWidthProperty = DependencyProperty.Register("ImageWidth", typeof(int), typeof(ImgTextButton), new PropertyMetadata(48));
        public static readonly DependencyProperty ImageHeightProperty = DependencyProperty.Register("ImageHeight", typeof(int), typeof(ImgTextButton), new PropertyMetadata(48));
        /// <summary>
        /// ImagePath is the image currently in use. It starts as "" and changes only when
        /// SetItemStaus or a caller assigns it.
        /// </summary>
        public static readonly DependencyProperty ImagePathProperty = DependencyProperty.Register("ImagePath", typeof(string), typeof(ImgTextButton), new PropertyMetadata(""));
        /// <summary>
        /// Per-state image sources. SetItemStaus copies the Normal, Disable or Select one into
        /// ImagePath.
        /// </summary>
        public static readonly DependencyProperty ImageNormalPathProperty = DependencyProperty.Register("ImageNormalPath", typeof(string), typeof(ImgTextButton), new PropertyMetadata(""));
        public static readonly DependencyProperty ImageDisablePathProperty = DependencyProperty.Register("ImageDisablePath", typeof(string), typeof(ImgTextButton), new PropertyMetadata(""));
        public static readonly DependencyProperty ImagePressPathProperty = DependencyProperty.Register("ImagePressPath", typeof(string), typeof(ImgTextButton), new PropertyMetadata(""));
        public static readonly DependencyProperty ImageHoverPathProperty = DependencyProperty.Register("ImageHoverPath", typeof(string), typeof(ImgTextButton), new PropertyMetadata(""));
        public static readonly DependencyProperty ImageSelectPathProperty = DependencyProperty.Register("ImageSelectPath", typeof(string), typeof(ImgTextButton), new PropertyMetadata(""));
        public static readonly DependencyProperty TextContentProperty = DependencyProperty.Register("TextContent", typeof(string), typeof(ImgTextButton), new PropertyMetadata(""));
        /// <summary>
        /// Registered under the name "TextFontSize", which bindings and styles must use. The static
        /// field is named ItemFontSizeProperty, and the TextFontSize wrapper below reads and writes
        /// through it.
        /// </summary>
        public static readonly DependencyProperty ItemFontSizeProperty = DependencyProperty.Register("TextFontSize", typeof(int), typeof(ImgTextButton), new PropertyMetadata(14));
        /// <summary>
        /// TextColor is the live text brush that SetItemStaus overwrites. Every state brush also
        /// defaults to black, so state changes make no visible text difference until those brushes
        /// are set.
        /// </summary>
        public static readonly DependencyProperty TextColorProperty = DependencyProperty.Register("TextColor", typeof(SolidColorBrush), typeof(ImgTextButton), new PropertyMetadata(new SolidColorBrush(System.Windows.Media.Colors.Black)));
        public static readonly DependencyProperty TextNormalColorProperty = DependencyProperty.Register("TextNormalColor", typeof(SolidColorBrush), typeof(ImgTextButton), new PropertyMetadata(new SolidColorBrush(System.Windows.Media.Colors.Black)));
        public static readonly DependencyProperty TextDisableColorProperty = DependencyProperty.Register("TextDisableColor", typeof(SolidColorBrush), typeof(ImgTextButton), new PropertyMetadata(new SolidColorBrush(System.Windows.Media.Colors.Black)));
        public static readonly DependencyProperty TextPressColorProperty = DependencyProperty.Register("TextPressColor", typeof(SolidColorBrush), typeof(ImgTextButton), new PropertyMetadata(new SolidColorBrush(System.Windows.Media.Colors.Black)));
        public static readonly DependencyProperty TextHoverColorProperty = DependencyProperty.Register("TextHoverColor", typeof(SolidColorBrush), typeof(ImgTextButton), new PropertyMetadata(new SolidColorBrush(System.Windows.Media.Colors.Black)));
        public static readonly DependencyProperty TextSelectColorProperty = DependencyProperty.Register("TextSelectColor", typeof(SolidColorBrush), typeof(ImgTextButton), new PropertyMetadata(new SolidColorBrush(System.Windows.Media.Colors.Black)));
        public static readonly DependencyProperty TextImageMarginProperty = DependencyProperty.Register("TextImageMargin", typeof(Thickness), typeof(ImgTextButton), new PropertyMetadata(new Thickness(0)));

        /// <summary>
        /// The normal background defaults to transparent, while the hover, disable and press
        /// backgrounds default to black.
        /// </summary>
        public static readonly DependencyProperty ButtonNormalColorProperty = DependencyProperty.Register("ButtonNormalColor", typeof(SolidColorBrush), typeof(ImgTextButton), new PropertyMetadata(new SolidColorBrush(System.Windows.Media.Colors.Transparent)));
        public static readonly DependencyProperty ButtonHoverColorProperty = DependencyProperty.Register("ButtonHoverColor", typeof(SolidColorBrush), typeof(ImgTextButton), new PropertyMetadata(new SolidColorBrush(System.Windows.Media.Colors.Black)));
        public static readonly DependencyProperty ButtonDisableColorProperty = DependencyProperty.Register("ButtonDisableColor", typeof(SolidColorBrush), typeof(ImgTextButton), new PropertyMetadata(new SolidColorBrush(System.Windows.Media.Colors.Black)));
        public static readonly DependencyProperty ButtonPressColorProperty = DependencyProperty.Register("ButtonPressColor", typeof(SolidColorBrush), typeof(ImgTextButton), new PropertyMetadata(new SolidColorBrush(System.Windows.Media.Colors.Black)));

        /// <summary>
        /// Records the last status passed to SetItemStaus. It is zero, which is Normal, until then,
        /// even though the constructor applies no state.
        /// </summary>
        private ItemStatus itemStatus;

        /// <summary>
        /// A plain CLR auto-property, not a dependency property. It raises no change notification
        /// and cannot be a binding target.
        /// </summary>
        public int ItemID
        {
            get;
            set;
        }

        /// <summary>
        /// Defaults are 40 for the item height and 48 by 48 for the image.
        /// </summary>
        public int ItemHeight
        {
            get { return (int)GetValue(ItemHeightProperty); }
            set { SetValue(ItemHeightProperty, value); }
        }

        public int ImageWidth
        {
            get { return (int)GetValue(ImageWidthProperty); }
            set { SetValue(ImageWidthProperty, value); }
        }

        public int ImageHeight
        {
            get { return (int)GetValue(ImageHeightProperty); }
            set { SetValue(ImageHeightProperty, value); }
        }

        public string ImagePath
        {
            get { return (string)GetValue(ImagePathProperty); }
            set { SetValue(ImagePathProperty, value); }
        }

        public string ImageNormalPath
        {
            get { return (string)GetValue(ImageNormalPathProperty); }
            set { SetValue(ImageNormalPathProperty, value); }
        }

        public string ImageDisablePath
        {
            get { return (string)GetValue(ImageDisablePathProperty); }
            set { SetValue(ImageDisablePathProperty, value); }
        }
        public string ImagePressPath
        {
            get { return (string)GetValue(ImagePressPathProperty); }
            set { SetValue(ImagePressPathProperty, value); }
        }
        public string ImageHoverPath
        {
            get { return (string)GetValue(ImageHoverPathProperty); }
            set { SetValue(ImageHoverPathProperty, value); }
        }
        public string ImageSelectPath
        {
            get { return (string)GetValue(ImageSelectPathProperty); }
            set { SetValue(ImageSelectPathProperty, value); }
        }

        public string TextContent
        {
            get { return (string)GetValue(TextContentProperty); }
            set { SetValue(TextContentProperty, value); }
        }

        public int TextFontSize
        {
            get { return (int)GetValue(ItemFontSizeProperty); }
            set { SetValue(ItemFontSizeProperty, value); }
        }

        public SolidColorBrush TextColor
        {
            get
            {
                return (SolidColorBrush)GetValue(TextColorProperty);
            }
            set
            {
                SetValue(TextColorProperty, value);
            }
        }
        public SolidColorBrush TextNormalColor
        {
            get
            {
                return (SolidColorBrush)GetValue(TextNormalColorProperty);
            }
            set
            {
                SetValue(TextNormalColorProperty, value);
            }
        }
        public SolidColorBrush TextDisableColor
        {
            get
            {
                return (SolidColorBrush)GetValue(TextDisableColorProperty);
            }
            set
            {
                SetValue(TextDisableColorProperty, value);
            }
        }
        public SolidColorBrush TextPressColor
        {
            get
            {
                return (SolidColorBrush)GetValue(TextPressColorProperty);
            }
            set
            {
                SetValue(TextPressColorProperty, value);
            }
        }
        public SolidColorBrush TextHoverColor
        {
            get
            {
                return (SolidColorBrush)GetValue(TextHoverColorProperty);
            }
            set
            {
                SetValue(TextHoverColorProperty, value);
            }
        }
        public SolidColorBrush TextSelectColor
        {
            get
            {
                return (SolidColorBrush)GetValue(TextSelectColorProperty);
            }
            set
            {
                SetValue(TextSelectColorProperty, value);
            }
        }

        public Thickness TextImageMargin
        {
            get
            {
                return (Thickness)GetValue(TextImageMarginProperty);
            }
            set
            {
                SetValue(TextImageMarginProperty, value);
            }
        }

        public SolidColorBrush ButtonNormalColor
        {
            get
            {
                return (SolidColorBrush)GetValue(ButtonNormalColorProperty);
            }
            set
            {
                SetValue(ButtonNormalColorProperty, value);
            }
        }
        public SolidColorBrush ButtonDisableColor
        {
            get
            {
                return (SolidColorBrush)GetValue(ButtonDisableColorProperty);
            }
            set
            {
                SetValue(ButtonDisableColorProperty, value);
            }
        }
        public SolidColorBrush ButtonPressColor
        {
            get
            {
                return (SolidColorBrush)GetValue(ButtonPressColorProperty);
            }
            set
            {
                SetValue(ButtonPressColorProperty, value);
            }
        }
        public SolidColorBrush ButtonHoverColor
        {
            get
            {
                return (SolidColorBrush)GetValue(ButtonHoverColorProperty);
            }
            set
            {
                SetValue(ButtonHoverColorProperty, value);
            }
        }

        /// <summary>
        /// Each member selects one branch of SetItemStaus. A cast value outside these four matches
        /// no case and changes only the stored status.
        /// </summary>
        public enum ItemStatus
        {
            Normal,
            Disable,
            Select,
            Hide
        }

        public ImgTextButton()
        {
            // No state is applied here, so ImagePath stays "" and TextColor stays black until
            // SetItemStaus runs or they are assigned directly.
            InitializeComponent();
        }

        /// <summary>
        /// Each branch overwrites only the properties it names, so states layer. Disable then
        /// Select keeps Opacity 0.6 and IsEnabled false but shows the select image and brush. Hide
        /// keeps the current image and colors. Only Normal restores full opacity, input and
        /// visibility: Hide then Disable stays hidden, and Hide then Normal reappears with the
        /// normal image.
        /// </summary>
        public void SetItemStaus(ItemStatus status)
        {
            itemStatus = status;

            switch (status)
            {
                case ItemStatus.Normal:

                    Opacity = 1;
                    IsEnabled = true;
                    Visibility = Visibility.Visible;
                    ImagePath = ImageNormalPath;
                    TextColor = TextNormalColor;
                    break;

                case ItemStatus.Disable:

                    // With IsEnabled false, WPF also disables the control's children, so the inner
                    // content stops taking input.
                    Opacity = 0.6;
                    IsEnabled = false;
                    ImagePath = ImageDisablePath;
                    TextColor = TextDisableColor;
                    break;

                case ItemStatus.Select:

                    ImagePath = ImageSelectPath;
                    TextColor = TextSelectColor;
                    break;

                case ItemStatus.Hide:

                    // Hidden keeps the control's layout space, unlike Collapsed, so neighbouring
                    // items do not shift.
                    Visibility = Visibility.Hidden;
                    break;
            }
        }

        #region Click event
        /// <summary>
        /// Raised with this control as sender and EventArgs.Empty, so subscribers never see the
        /// inner routed-event arguments.
        /// </summary>
        public event EventHandler Click;
        /// <summary>
        /// Forwards a routed click to Click subscribers. With no subscribers it does nothing.
        /// </summary>
        private void ImgTextButton_Click(object sender, RoutedEventArgs e)
        {
            if (Click != null)
                Click(this, EventArgs.Empty);
        }
        #endregion
    }
}
