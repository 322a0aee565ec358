/*
 * A user control that shows a title, an icon image and a left pattern image. Each of the three has
 * its own Visibility dependency property, and the title text and the image source are also exposed
 * for binding. All visibility properties start Visible, the title starts empty and the image
 * source starts null. The constructor loads the XAML content, then removes from the control's own
 * merged dictionaries the one whose source contains "Style_IconField.xaml". After that, the
 * resources in that dictionary no longer come from the control's own Resources.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace VelraLio.CustomControls.IconField
{
    /// <summary>
    /// IconField.xaml 的互動邏輯
    /// </summary>
    public partial class IconField : UserControl
    {
        #region===dependencyProperty===
        /// <summary>
        /// The empty-string default makes an unset title show no text rather than handing null to
        /// the view.
        /// </summary>
        public static readonly DependencyProperty IconFieldTitleNameProperty = DependencyProperty.Register("IconFieldTitleName", typeof(string), typeof(IconField), new PropertyMetadata(""));
        public static readonly DependencyProperty IconFieldTitleNameVisibilityProperty = DependencyProperty.Register("IconFieldTitleNameVisibility", typeof(Visibility), typeof(IconField), new PropertyMetadata(Visibility.Visible));
        /// <summary>
        /// The null default leaves the icon empty until an image source is assigned.
        /// </summary>
        public static readonly DependencyProperty IconImgSourceProperty = DependencyProperty.Register("IconImgSource", typeof(ImageSource), typeof(IconField), new PropertyMetadata(null));
        public static readonly DependencyProperty IconImgVisibilityProperty = DependencyProperty.Register("IconImgVisibility", typeof(Visibility), typeof(IconField), new PropertyMetadata(Visibility.Visible));
        public static readonly DependencyProperty LeftPatternImgVisibilityProperty = DependencyProperty.Register("LeftPatternImgVisibility", typeof(Visibility), typeof(IconField), new PropertyMetadata(Visibility.Visible));
        #endregion
        #region===CLR Properties Wrappers===
        public string IconFieldTitleName
        {
            get
            {
                return (string)this.GetValue(IconFieldTitleNameProperty);
            }
            set
            {
                this.SetValue(IconFieldTitleNameProperty,value);
            }
        }

        public Visibility IconFieldTitleNameVisibility
        {
            get
            {
                return (Visibility)this.GetValue(IconFieldTitleNameVisibilityProperty);
            }
            set
            {
                this.SetValue(IconFieldTitleNameVisibilityProperty, value);
            }
        }

        public ImageSource IconImgSource
        {
            get
            {
                return (ImageSource)this.GetValue(IconImgSourceProperty);
            }
            set
            {
                this.SetValue(IconImgSourceProperty, value);
            }
        }


        public Visibility IconImgVisibility
        {
            get
            {
                return (Visibility)this.GetValue(IconImgVisibilityProperty);
            }
            set
            {
                this.SetValue(IconImgVisibilityProperty, value);
            }
        }

        public Visibility LeftPatternImgVisibility
        {
            get
            {
                return (Visibility)this.GetValue(LeftPatternImgVisibilityProperty);
            }
            set
            {
                this.SetValue(LeftPatternImgVisibilityProperty, value);
            }
        }
        #endregion
        #region===CLR Methods===
        /// <summary>
        /// 移除local ResourceDictionary
        /// </summary>
        /// <param name="styleNameList"></param>
        private void RemoveLocalResourceDictionary(List<string> styleNameList)
        {
            // For each name, only the first merged dictionary whose Source contains it is removed,
            // so a second matching dictionary stays. Every dictionary checked before a match must
            // have a Source, because ToString is called on it.
            foreach (string styleName in styleNameList)
            {
                // Matching is by substring and ignores case. For example, "Style_IconField.xaml"
                // matches a Source of "Themes/style_iconfield.xaml".
                var oldDictionary = this.Resources.MergedDictionaries
                                            .Where(dictionary => dictionary.Source.ToString().IndexOf(styleName, StringComparison.OrdinalIgnoreCase) >= 0).FirstOrDefault();
                // If no dictionary matches, the collection is left unchanged.
                if (oldDictionary != null)
                {
                    this.Resources.MergedDictionaries.Remove(oldDictionary);
                }
            }
        }
        public IconField()
        {
            // InitializeComponent must run first, because it fills Resources.MergedDictionaries
            // from the XAML that the removal then searches.
            InitializeComponent();
            var styleNameList = new List<string>()
            {
                "Style_IconField.xaml"
            };
            this.RemoveLocalResourceDictionary(styleNameList);
        }
        #endregion
    }
}
