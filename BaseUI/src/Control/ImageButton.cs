/*
 * A Button that holds four per-state images (normal, pressed, pointer-over, disabled) and an image
 * width and height as dependency properties, exposed for styling; the class itself reads none of
 * them. Its constructor sets DefaultStyleKey so that the style keyed by ImageButton is applied in
 * place of Button's.
 */
using System.Windows;

using System.Windows.Controls;

using System.Windows.Media;



namespace BaseUI.Control {

    public class ImageButton : Button {

        /// <summary>
        /// Both sizes are ints defaulting to 0; default(int) keeps the boxed default of the
        /// registered int type, as Register requires.
        /// </summary>
        public static readonly DependencyProperty ImgWidthProperty =

            DependencyProperty.Register("ImgWidth", typeof(int), typeof(ImageButton), new PropertyMetadata(default(int)));

        public static readonly DependencyProperty ImgHeightProperty =

            DependencyProperty.Register("ImgHeight", typeof(int), typeof(ImageButton), new PropertyMetadata(default(int)));

        /// <summary>
        /// Each image defaults to null, and no code here substitutes NormalImage when a state's own
        /// image is missing.
        /// </summary>
        public static readonly DependencyProperty NormalImageProperty =

            DependencyProperty.Register("NormalImage", typeof(ImageSource), typeof(ImageButton), new PropertyMetadata(null));

        public static readonly DependencyProperty PressedImageProperty =

            DependencyProperty.Register("PressedImage", typeof(ImageSource), typeof(ImageButton), new PropertyMetadata(null));

        /// <summary>
        /// This state is named PointerOverImage here, while CSButton calls it HoverImage, so a
        /// style has to use the name of the class it targets.
        /// </summary>
        public static readonly DependencyProperty PointerOverImageProperty =

            DependencyProperty.Register("PointerOverImage", typeof(ImageSource), typeof(ImageButton), new PropertyMetadata(null));

        public static readonly DependencyProperty DisabledImageProperty =

            DependencyProperty.Register("DisabledImage", typeof(ImageSource), typeof(ImageButton), new PropertyMetadata(null));

        public int ImgWidth {

            get { return (int)GetValue(ImgWidthProperty); }

            set { SetValue(ImgWidthProperty, value); }

        }

        public int ImgHeight {

            get { return (int)GetValue(ImgHeightProperty); }

            set { SetValue(ImgHeightProperty, value); }

        }

        public ImageSource NormalImage {

            get { return (ImageSource)GetValue(NormalImageProperty); }

            set { SetValue(NormalImageProperty, value); }

        }

        public ImageSource PressedImage {

            get { return (ImageSource)GetValue(PressedImageProperty); }

            set { SetValue(PressedImageProperty, value); }

        }

        public ImageSource PointerOverImage {

            get { return (ImageSource)GetValue(PointerOverImageProperty); }

            set { SetValue(PointerOverImageProperty, value); }

        }

        public ImageSource DisabledImage {

            get { return (ImageSource)GetValue(DisabledImageProperty); }

            set { SetValue(DisabledImageProperty, value); }

        }

        /// <summary>
        /// Setting DefaultStyleKey per instance has the same effect as the static metadata override
        /// in HyperlinkButton: the theme style keyed by this type is applied.
        /// </summary>
        public ImageButton() {

            DefaultStyleKey = typeof(ImageButton);

        }

        public override void OnApplyTemplate() {

            base.OnApplyTemplate();

        }

    }

}
