/*
 * Implements a reusable card control whose icon, title, content text and button label are
 * dependency properties for XAML binding. A click on its inner button is re-raised as the
 * control's own GoToButton_Click event. SetTheme swaps the control's merged light or dark theme
 * dictionary in place.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AdvancedExperience
{
    /// <summary>
    /// AppTemplate.xaml 的互動邏輯
    /// </summary>
    public partial class AppTemplate : UserControl
    {
        /// <summary>
        /// No default is given for the icon, so it is null until set. The three string properties
        /// default to "".
        /// </summary>
        public static readonly DependencyProperty AppTemplateIconProperty = DependencyProperty.Register("AppTemplateIcon", typeof(ImageSource), typeof(AppTemplate));
        public static readonly DependencyProperty AppTemplateTitleNameProperty = DependencyProperty.Register("AppTemplateTitleName", typeof(string), typeof(AppTemplate), new PropertyMetadata(""));
        public static readonly DependencyProperty AppTemplateContentProperty = DependencyProperty.Register("AppTemplateContent", typeof(string), typeof(AppTemplate), new PropertyMetadata(""));
        public static readonly DependencyProperty AppTemplateButtonNameProperty = DependencyProperty.Register("AppTemplateButtonName", typeof(string), typeof(AppTemplate), new PropertyMetadata(""));


        public AppTemplate()
        {
            InitializeComponent();
        }

        #region 自訂義屬性
        public ImageSource AppTemplateIcon
        {
            get { return (ImageSource)this.GetValue(AppTemplateIconProperty); }
            set { this.SetValue(AppTemplateIconProperty, value); }
        }

        public string AppTemplateTitleName
        {
            get { return (string)this.GetValue(AppTemplateTitleNameProperty); }
            set { this.SetValue(AppTemplateTitleNameProperty, value); }
        }

        public string AppTemplateContent
        {
            get { return (string)this.GetValue(AppTemplateContentProperty); }
            set { this.SetValue(AppTemplateContentProperty, value); }
        }

        public string AppTemplateButtonName
        {
            get { return (string)this.GetValue(AppTemplateButtonNameProperty); }
            set { this.SetValue(AppTemplateButtonNameProperty, value); }
        }
        #endregion
        /// <summary>
        /// Subscribers receive the AppTemplate as the sender and fresh RoutedEventArgs, not the
        /// inner button's original arguments.
        /// </summary>
        public event RoutedEventHandler GoToButton_Click;
        private void GoToBtn_Click(object sender, RoutedEventArgs e)
        {
            GoToButton_Click?.Invoke(this, new RoutedEventArgs());
        }


        /// <summary>
        /// Theme 0 selects Light.xaml and theme 1 selects Dark.xaml. For any other value baseUri
        /// stays "", and since every string contains "", the loop stops at the first theme
        /// dictionary and nothing changes.
        /// </summary>
        public void SetTheme(int themeType)
        {
            try
            {                
                var dictionays = this.Resources.MergedDictionaries;
                if (dictionays != null)
                {
                    string baseUri = "";
                    switch (themeType)
                    {
                        //亮色
                        case 0:
                            baseUri = "Resources/Theme/Light.xaml";
                            break;
                        //暗色
                        case 1:
                            baseUri = "Resources/Theme/Dark.xaml";
                            break;
                    }
                    // 尋找當下的主題是哪一個，找到之後將進行抽換。
                    for (var i = 0; i < dictionays.Count; i++)
                    {
                        // Only the first merged dictionary whose source path contains the theme
                        // folder is treated as the theme. A dictionary without a Source throws
                        // here, and the empty catch ends the method silently.
                        if (dictionays[i].Source.OriginalString.Contains("Resources/Theme/"))
                        {
                            // 預防指到同一個檔案、但路徑不一樣，這裡做判斷。
                            if (dictionays[i].Source.OriginalString.Contains(baseUri))
                                break;

                            // Dispatcher.Invoke runs synchronously, so the lambda's captured loop
                            // variable still holds the matched index when the Source is
                            // reassigned.
                            this.Dispatcher.Invoke(() => { dictionays[i].Source = new Uri(baseUri, UriKind.Relative); } );
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
                
            }

        }
    }
}
