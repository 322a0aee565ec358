/*
 * A user control for a loading indicator. Its image size, text, text colour and text visibility
 * are dependency properties; the image defaults to 72 by 72 and the text to hidden. An
 * IsVisibleChanged handler starts the storyboard stored under the resource key
 * "Style_LoadingAnimationSB" when the control's Visibility is Visible, and stops it otherwise. The
 * constructor loads the XAML and then drops from the control's own resources the merged dictionary
 * whose source contains "Style_LoadingView.xaml".
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace VelraLio.CustomControls.LoadingView
{
    /// <summary>
    /// LoadingView.xaml 的互動邏輯
    /// </summary>
    public partial class LoadingView : UserControl
    {
        #region===dependencyProperty===
        /// <summary>
        /// The default is written as the double literal 72.0 because WPF rejects a default whose
        /// type differs from the registered double, which an int literal would be.
        /// </summary>
        public static readonly DependencyProperty LoadingImageWidthProperty = DependencyProperty.Register("LoadingImageWidth", typeof(double), typeof(LoadingView), new PropertyMetadata(72.0));
        public static readonly DependencyProperty LoadingImageHeightProperty = DependencyProperty.Register("LoadingImageHeight", typeof(double), typeof(LoadingView), new PropertyMetadata(72.0));
        public static readonly DependencyProperty LoadingTextContentProperty = DependencyProperty.Register("LoadingTextContent", typeof(string), typeof(LoadingView), new PropertyMetadata(string.Empty));
        /// <summary>
        /// The default brush is created once at registration and is shared by every LoadingView
        /// that leaves the colour unset.
        /// </summary>
        public static readonly DependencyProperty LoadingTextColorProperty = DependencyProperty.Register("LoadingTextColor", typeof(SolidColorBrush), typeof(LoadingView), new PropertyMetadata(new SolidColorBrush(Colors.Black)));
        /// <summary>
        /// Collapsed by default, so the text takes no layout space until a caller sets it Visible.
        /// </summary>
        public static readonly DependencyProperty LoadingTextVisibilityProperty = DependencyProperty.Register("LoadingTextVisibility", typeof(Visibility), typeof(LoadingView), new PropertyMetadata(Visibility.Collapsed));
        #endregion
        #region===CLR Properties Wrappers===
        public System.Double LoadingImageWidth
        {
            get
            {
                return (System.Double)this.GetValue(LoadingImageWidthProperty);
            }
            set
            {
                this.SetValue(LoadingImageWidthProperty, value);
            }
        }

        public System.Double LoadingImageHeight
        {
            get
            {
                return (System.Double)this.GetValue(LoadingImageHeightProperty);
            }
            set
            {
                this.SetValue(LoadingImageHeightProperty, value);
            }
        }

        public string LoadingTextContent
        {
            get
            {
                return (string)this.GetValue(LoadingTextContentProperty);
            }
            set
            {
                this.SetValue(LoadingTextContentProperty,value);
            }
        }


        public SolidColorBrush LoadingTextColor
        {
            get
            {
                return (SolidColorBrush)this.GetValue(LoadingTextColorProperty);
            }
            set
            {
                this.SetValue(LoadingTextColorProperty, value);
            }
        }

        public Visibility LoadingTextVisibility
        {
            get
            {
                return (Visibility)this.GetValue(LoadingTextVisibilityProperty);
            }
            set
            {
                this.SetValue(LoadingTextVisibilityProperty, value);
            }
        }
        #endregion
        #region===CLR Methods===
        #endregion
        #region===Event Handler===
        /// <summary>
        /// 移除local ResourceDictionary
        /// </summary>
        /// <param name="styleNameList"></param>
        private void RemoveLocalResourceDictionary(List<string> styleNameList)
        {
            // Removes, for each name, the first merged dictionary whose Source contains that name,
            // ignoring case. For example, "Style_LoadingView.xaml" matches
            // "Themes/style_loadingview.xaml". Dictionaries checked before a match need a non-null
            // Source for ToString.
            foreach (string styleName in styleNameList)
            {
                var oldDictionary = this.Resources.MergedDictionaries
                                            .Where(dictionary => dictionary.Source.ToString().IndexOf(styleName, StringComparison.OrdinalIgnoreCase) >= 0).FirstOrDefault();
                if (oldDictionary != null)
                {
                    this.Resources.MergedDictionaries.Remove(oldDictionary);
                }
            }
        }
        private void LoadingViewControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // The test reads the Visibility property, not the IsVisible value carried by the
                // event. So when a hidden parent makes the control invisible while its own
                // Visibility stays Visible, the storyboard is started again rather than stopped.
                if((sender as LoadingView).Visibility == Visibility.Visible)
                {
                    (this.FindResource("Style_LoadingAnimationSB") as Storyboard).Begin();
                }
                else
                {
                    (this.FindResource("Style_LoadingAnimationSB") as Storyboard).Stop();
                }
            }
            catch(Exception ex)
            {
                // A missing resource makes FindResource throw, and a resource that is not a
                // Storyboard makes the as-cast null so the call throws. Both cases end here, with
                // the message and stack trace written to the console and the animation left as it
                // was.
                Console.WriteLine(ex.Message + ", " + ex.StackTrace);
            }
            
        }
        #endregion
        public LoadingView()
        {
            // InitializeComponent runs first so the merged dictionaries from the XAML exist before
            // the removal searches them.
            InitializeComponent();
            var styleNameList = new List<string>()
            {
                "Style_LoadingView.xaml"
            };
            this.RemoveLocalResourceDictionary(styleNameList);
        }
    }
}
