/*
 * Code-behind for a user control that draws a background pattern and exposes one bindable
 * Visibility for the right-hand pattern image. After the XAML loads, the constructor removes any
 * merged resource dictionary whose source contains a listed style file name. Styles defined in
 * that dictionary then no longer apply locally, and WPF resolves those keys from resources higher
 * up the tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace VelraLio.CustomControls.BackgroundPattern
{
    public partial class BackgroundPattern : UserControl
    {
        //右側紋理
        public static readonly DependencyProperty RightPatternImageVisibilityProperty = DependencyProperty.Register("RightPatternImageVisibility", typeof(Visibility), typeof(BackgroundPattern), new PropertyMetadata(Visibility.Visible));
        public BackgroundPattern()
        {
            // This must run first so that MergedDictionaries is filled before the removal looks
            // through it.
            InitializeComponent();

            var styleNameList = new List<string>();
            styleNameList.Add("Style_BackgroundPattern.xaml");

            RemoveLocalResourceDictionary(styleNameList);
        }

        private void RemoveLocalResourceDictionary(List<string> styleNameList)
        {
            foreach (var styleName in styleNameList)
            {
                // The match is a case-insensitive substring of the Source URI, and only the first
                // match for each name is removed.
                var resource = Resources.MergedDictionaries.Where(dictionary => dictionary.Source.ToString().IndexOf(styleName, StringComparison.OrdinalIgnoreCase) >= 0).FirstOrDefault();

                if (resource != null)
                {
                    Resources.MergedDictionaries.Remove(resource);
                }
            }
        }

        #region Dependency Property
        public Visibility RightPatternImageVisibility
        {
            get { return (Visibility)GetValue(RightPatternImageVisibilityProperty); }
            set { SetValue(RightPatternImageVisibilityProperty, value); }
        }
        #endregion
    }
}
