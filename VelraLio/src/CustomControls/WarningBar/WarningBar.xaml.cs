/*
 * A user control showing a warning message with an optional restart button. The message, the
 * button text and the button visibility are dependency properties. After InitializeComponent has
 * loaded the XAML, the constructor strips merged resource dictionaries whose source contains any
 * of the listed names. A click on the inner button is re-raised as the public RestartButton_Click
 * event, with this control as the sender.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;

namespace VelraLio.CustomControls.WarningBar
{
    /// <summary>
    /// Interaction logic for WarningBar.xaml
    /// </summary>
    public partial class WarningBar : UserControl
    {
        public WarningBar()
        {
            InitializeComponent();
            // Matching is a case-insensitive substring test against each dictionary's Source. So
            // the entry with the .xaml extension and the one without both match any source path
            // containing that text.
            List<string> list = new List<string> { "Style_BackgroundColor.xaml", "Style_TextBtnSolid" };
            RemoveLocalResourceDictionary(list);
        }

        private void RemoveLocalResourceDictionary(List<string> styleNameList)
        {
            foreach (var styleName in styleNameList)
            {
                // Only the first matching dictionary is removed for each name. A second merged
                // dictionary with the same source would stay.
                var duplicateResourceDictionary = this.Resources.MergedDictionaries
                                                    .Where(dictionary => dictionary.Source.ToString().IndexOf(styleName, StringComparison.OrdinalIgnoreCase) >= 0)
                                                    .FirstOrDefault();

                if (duplicateResourceDictionary != null)
                {
                    this.Resources.MergedDictionaries.Remove(duplicateResourceDictionary);
                }
            }
        }


        public static readonly DependencyProperty WarningBarStringProperty =
        DependencyProperty.Register("WarningBarString", typeof(string), typeof(WarningBar), new PropertyMetadata(""));
        public string WarningBarString
        {
            get { return (string)GetValue(WarningBarStringProperty); }
            set { SetValue(WarningBarStringProperty, value); }
        }

        public static readonly DependencyProperty RestartBtnContentProperty =
        DependencyProperty.Register("RestartBtnContent", typeof(string), typeof(WarningBar), new PropertyMetadata(""));
        public string RestartBtnContent
        {
            get { return (string)GetValue(RestartBtnContentProperty); }
            set { SetValue(RestartBtnContentProperty, value); }
        }  

        /// <summary>
        /// This defaults to Collapsed, so a caller must set Visible explicitly to change it.
        /// </summary>
        public static readonly DependencyProperty RestartBtnVisibilityProperty =
        DependencyProperty.Register("RestartBtnVisibility", typeof(Visibility), typeof(WarningBar), new PropertyMetadata(Visibility.Collapsed));
        public Visibility RestartBtnVisibility
        {
            get { return (Visibility)GetValue(RestartBtnVisibilityProperty); }
            set { SetValue(RestartBtnVisibilityProperty, value); }
        }

        /// <summary>
        /// event for RestartButton
        /// </summary>
        public event RoutedEventHandler RestartButton_Click;

        /// <summary>
        /// A fresh RoutedEventArgs is raised with this WarningBar as the sender, so subscribers do
        /// not see the inner button. Nothing is raised when there are no subscribers.
        /// </summary>
        private  void RestartBtn_Click(object sender, RoutedEventArgs e)
        {
            RestartButton_Click?.Invoke(this, new RoutedEventArgs());
        }

    }
}
