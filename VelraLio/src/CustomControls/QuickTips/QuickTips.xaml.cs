/*
 * Holds the settings of a panel with a title, description, page number text, accept and cancel
 * buttons, a check box and four triangles. Each setting is a dependency property with a default,
 * so XAML can bind or style it. The private click and check handlers pass each inner event on as a
 * public CLR event whose sender is the QuickTips itself. By default the buttons, title,
 * description and page number are Visible, while all four triangles and the check box are
 * Collapsed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace VelraLio.CustomControls.QuickTips
{
    /// <summary>
    /// QuickTips.xaml 的互動邏輯
    /// </summary>
    public partial class QuickTips : UserControl
    {
        public QuickTips()
        {
            InitializeComponent();
        }

        /// <summary>
        /// For each name, removes at most one merged dictionary: the first whose Source string
        /// contains the name, ignoring case. Names with no match are skipped, and a null list
        /// throws in the foreach. Every merged dictionary needs a Source, because ToString is
        /// called on it for the comparison.
        /// </summary>
        private void RemoveLocalResourceDictionary(List<string> styleNameList)
        {
            foreach (var styleName in styleNameList)
            {
                // Example: the name "dark" matches a Source of "/Styles/DarkTheme.xaml" because
                // the comparison is OrdinalIgnoreCase and IndexOf returns 8, which is at least 0.
                var removeItem = Resources.MergedDictionaries.Where(dictionary => dictionary.Source.ToString().IndexOf(styleName, StringComparison.OrdinalIgnoreCase) >= 0).FirstOrDefault();

                if (removeItem != null)
                    Resources.MergedDictionaries.Remove(removeItem);
            }
        }

        #region Dependency Properties

        #region Public Properties
        /// <summary>
        /// The empty-string default means an unset title reads back as "" rather than null. The
        /// same holds for every string property in this class.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(QuickTips), new PropertyMetadata(""));
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set
            {
                SetValue(TitleProperty, value);
            }
        }

        public static readonly DependencyProperty DescriptionProperty =
            DependencyProperty.Register("Description", typeof(string), typeof(QuickTips), new PropertyMetadata(""));
        public string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            set
            {
                SetValue(DescriptionProperty, value);
            }
        }

        /// <summary>
        /// Free text shown as the page number. Nothing here counts pages, so callers build the
        /// string, such as "2/5", themselves.
        /// </summary>
        public static readonly DependencyProperty PageNumTextProperty =
            DependencyProperty.Register("PageNumText", typeof(string), typeof(QuickTips), new PropertyMetadata(""));
        public string PageNumText
        {
            get { return (string)GetValue(PageNumTextProperty); }
            set
            {
                SetValue(PageNumTextProperty, value);
            }
        }

        /// <summary>
        /// Cancel and accept labels are separate properties, so each button can be renamed alone;
        /// both start empty.
        /// </summary>
        public static readonly DependencyProperty CancelBtnTextProperty =
            DependencyProperty.Register("CancelBtnText", typeof(string), typeof(QuickTips), new PropertyMetadata(""));
        public string CancelBtnText
        {
            get { return (string)GetValue(CancelBtnTextProperty); }
            set
            {
                SetValue(CancelBtnTextProperty, value);
            }
        }

        public static readonly DependencyProperty AcceptBtnTextProperty =
            DependencyProperty.Register("AcceptBtnText", typeof(string), typeof(QuickTips), new PropertyMetadata(""));
        public string AcceptBtnText
        {
            get { return (string)GetValue(AcceptBtnTextProperty); }
            set
            {
                SetValue(AcceptBtnTextProperty, value);
            }
        }

        /// <summary>
        /// Kept apart from AcceptBtnText so the accept button can carry an icon glyph in addition
        /// to its label.
        /// </summary>
        public static readonly DependencyProperty AcceptBtnIconTextProperty =
            DependencyProperty.Register("AcceptBtnIconText", typeof(string), typeof(QuickTips), new PropertyMetadata(""));
        public string AcceptBtnIconText
        {
            get { return (string)GetValue(AcceptBtnIconTextProperty); }
            set
            {
                SetValue(AcceptBtnIconTextProperty, value);
            }
        }

        /// <summary>
        /// Label for the check box whose Checked and Unchecked events are passed on below; the box
        /// itself starts Collapsed through NSCheckBoxVisibility.
        /// </summary>
        public static readonly DependencyProperty NSCheckBoxTextProperty =
            DependencyProperty.Register("NSCheckBoxText", typeof(string), typeof(QuickTips), new PropertyMetadata(""));
        public string NSCheckBoxText
        {
            get { return (string)GetValue(NSCheckBoxTextProperty); }
            set
            {
                SetValue(NSCheckBoxTextProperty, value);
            }
        }

        /// <summary>
        /// A plain CLR event, not a routed one, so it does not bubble to ancestors and is seen only
        /// by handlers attached directly to this control.
        /// </summary>
        public event RoutedEventHandler AcceptButton_Click;
        private void AcceptBtn_Click(object sender, RoutedEventArgs e)
        {
            // Replaces the inner button as sender with this control. The new RoutedEventArgs has
            // no RoutedEvent set. With no subscribers, the null-conditional call does nothing.
            AcceptButton_Click?.Invoke(this, new RoutedEventArgs());
        }

        /// <summary>
        /// Raised from CancelBtn_Click in the same way as AcceptButton_Click, with this control as
        /// sender and fresh arguments.
        /// </summary>
        public event RoutedEventHandler CancelButton_Click;
        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            CancelButton_Click?.Invoke(this, new RoutedEventArgs());
        }

        /// <summary>
        /// Checked and Unchecked are separate events, so a listener that tracks the check box state
        /// has to subscribe to both.
        /// </summary>
        public event RoutedEventHandler NeverShowCheckBox_Checked;
        private void NSCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            NeverShowCheckBox_Checked?.Invoke(this, new RoutedEventArgs());
        }

        /// <summary>
        /// The capital C in UnChecked differs from the handler name NSCheckBox_Unchecked;
        /// subscribers have to use the event name exactly as declared.
        /// </summary>
        public event RoutedEventHandler NeverShowCheckBox_UnChecked;
        private void NSCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            NeverShowCheckBox_UnChecked?.Invoke(this, new RoutedEventArgs());
        }
        #endregion

        #region Visibility Properties
        /// <summary>
        /// All four triangle properties default to Collapsed, so no pointer shows until the caller
        /// makes one Visible. Nothing here stops more than one from being Visible at the same time.
        /// </summary>
        public static readonly DependencyProperty TopTriangleVisibilityProperty =
            DependencyProperty.Register("TopTriangleVisibility", typeof(Visibility), typeof(QuickTips), new PropertyMetadata(Visibility.Collapsed));
        public Visibility TopTriangleVisibility
        {
            get { return (Visibility)GetValue(TopTriangleVisibilityProperty); }
            set
            {
                SetValue(TopTriangleVisibilityProperty, value);
            }
        }

        public static readonly DependencyProperty BottomTriangleVisibilityProperty =
            DependencyProperty.Register("BottomTriangleVisibility", typeof(Visibility), typeof(QuickTips), new PropertyMetadata(Visibility.Collapsed));
        public Visibility BottomTriangleVisibility
        {
            get { return (Visibility)GetValue(BottomTriangleVisibilityProperty); }
            set
            {
                SetValue(BottomTriangleVisibilityProperty, value);
            }
        }

        public static readonly DependencyProperty LeftTriangleVisibilityProperty =
            DependencyProperty.Register("LeftTriangleVisibility", typeof(Visibility), typeof(QuickTips), new PropertyMetadata(Visibility.Collapsed));
        public Visibility LeftTriangleVisibility
        {
            get { return (Visibility)GetValue(LeftTriangleVisibilityProperty); }
            set
            {
                SetValue(LeftTriangleVisibilityProperty, value);
            }
        }

        public static readonly DependencyProperty RightTriangleVisibilityProperty =
            DependencyProperty.Register("RightTriangleVisibility", typeof(Visibility), typeof(QuickTips), new PropertyMetadata(Visibility.Collapsed));
        public Visibility RightTriangleVisibility
        {
            get { return (Visibility)GetValue(RightTriangleVisibilityProperty); }
            set
            {
                SetValue(RightTriangleVisibilityProperty, value);
            }
        }

        /// <summary>
        /// The cancel button, page number, title, description and accept button default to Visible;
        /// setting Collapsed rather than Hidden also frees the space they take.
        /// </summary>
        public static readonly DependencyProperty CancelBtnVisibilityProperty =
            DependencyProperty.Register("CancelBtnVisibility", typeof(Visibility), typeof(QuickTips), new PropertyMetadata(Visibility.Visible));
        public Visibility CancelBtnVisibility
        {
            get { return (Visibility)GetValue(CancelBtnVisibilityProperty); }
            set
            {
                SetValue(CancelBtnVisibilityProperty, value);
            }
        }

        public static readonly DependencyProperty PageNumVisibilityProperty =
            DependencyProperty.Register("PageNumVisibility", typeof(Visibility), typeof(QuickTips), new PropertyMetadata(Visibility.Visible));
        public Visibility PageNumVisibility
        {
            get { return (Visibility)GetValue(PageNumVisibilityProperty); }
            set
            {
                SetValue(PageNumVisibilityProperty, value);
            }
        }

        public static readonly DependencyProperty TitleVisibilityProperty =
            DependencyProperty.Register("TitleVisibility", typeof(Visibility), typeof(QuickTips), new PropertyMetadata(Visibility.Visible));
        public Visibility TitleVisibility
        {
            get { return (Visibility)GetValue(TitleVisibilityProperty); }
            set
            {
                SetValue(TitleVisibilityProperty, value);
            }
        }

        public static readonly DependencyProperty DescriptionVisibilityProperty =
            DependencyProperty.Register("DescriptionVisibility", typeof(Visibility), typeof(QuickTips), new PropertyMetadata(Visibility.Visible));
        public Visibility DescriptionVisibility
        {
            get { return (Visibility)GetValue(DescriptionVisibilityProperty); }
            set
            {
                SetValue(DescriptionVisibilityProperty, value);
            }
        }

        public static readonly DependencyProperty AcceptBtnVisibilityProperty =
            DependencyProperty.Register("AcceptBtnVisibility", typeof(Visibility), typeof(QuickTips), new PropertyMetadata(Visibility.Visible));
        public Visibility AcceptBtnVisibility
        {
            get { return (Visibility)GetValue(AcceptBtnVisibilityProperty); }
            set
            {
                SetValue(AcceptBtnVisibilityProperty, value);
            }
        }

        /// <summary>
        /// Unlike the other parts of the panel, the check box defaults to Collapsed and appears
        /// only when it is made Visible.
        /// </summary>
        public static readonly DependencyProperty NSCheckBoxVisibilityProperty =
            DependencyProperty.Register("NSCheckBoxVisibility", typeof(Visibility), typeof(QuickTips), new PropertyMetadata(Visibility.Collapsed));
        public Visibility NSCheckBoxVisibility
        {
            get { return (Visibility)GetValue(NSCheckBoxVisibilityProperty); }
            set
            {
                SetValue(NSCheckBoxVisibilityProperty, value);
            }
        }
        #endregion

        #region Alignment Properties
        /// <summary>
        /// Defaults to Center and is one value shared by the triangles; a top or bottom triangle
        /// would use it, while TriangleVerticalAlignment serves the side ones.
        /// </summary>
        public static readonly DependencyProperty TriangleHorizontalAlignmentProperty =
            DependencyProperty.Register("TriangleHorizontalAlignment", typeof(HorizontalAlignment), typeof(QuickTips), new PropertyMetadata(HorizontalAlignment.Center));
        public HorizontalAlignment TriangleHorizontalAlignment
        {
            get { return (HorizontalAlignment)GetValue(TriangleHorizontalAlignmentProperty); }
            set
            {
                SetValue(TriangleHorizontalAlignmentProperty, value);
            }
        }

        /// <summary>
        /// Defaults to Left, so the cancel button sits on the left of its area unless this is
        /// changed.
        /// </summary>
        public static readonly DependencyProperty CancelBtnHorizontalAlignmentProperty =
            DependencyProperty.Register("CancelBtnHorizontalAlignment", typeof(HorizontalAlignment), typeof(QuickTips), new PropertyMetadata(HorizontalAlignment.Left));
        public HorizontalAlignment CancelBtnHorizontalAlignment
        {
            get { return (HorizontalAlignment)GetValue(CancelBtnHorizontalAlignmentProperty); }
            set
            {
                SetValue(CancelBtnHorizontalAlignmentProperty, value);
            }
        }

        /// <summary>
        /// Defaults to Center, the vertical counterpart of TriangleHorizontalAlignment.
        /// </summary>
        public static readonly DependencyProperty TriangleVerticalAlignmentProperty =
            DependencyProperty.Register("TriangleVerticalAlignment", typeof(VerticalAlignment), typeof(QuickTips), new PropertyMetadata(VerticalAlignment.Center));
        public VerticalAlignment TriangleVerticalAlignment
        {
            get { return (VerticalAlignment)GetValue(TriangleVerticalAlignmentProperty); }
            set
            {
                SetValue(TriangleVerticalAlignmentProperty, value);
            }
        }
        #endregion

        #region Font Size Properties
        /// <summary>
        /// The default must be a double literal such as 16.0: WPF checks the default value against
        /// the registered type, and an int 16 would make registration throw.
        /// </summary>
        public static readonly DependencyProperty TitleFontSizeProperty =
            DependencyProperty.Register("TitleFontSize", typeof(double), typeof(QuickTips), new PropertyMetadata(16.0));
        public double TitleFontSize
        {
            get { return (double)GetValue(TitleFontSizeProperty); }
            set
            {
                SetValue(TitleFontSizeProperty, value);
            }
        }

        /// <summary>
        /// Description and cancel text both default to 12.0, smaller than the 16.0 title.
        /// </summary>
        public static readonly DependencyProperty DescriptionFontSizeProperty =
            DependencyProperty.Register("DescriptionFontSize", typeof(double), typeof(QuickTips), new PropertyMetadata(12.0));
        public double DescriptionFontSize
        {
            get { return (double)GetValue(DescriptionFontSizeProperty); }
            set
            {
                SetValue(DescriptionFontSizeProperty, value);
            }
        }

        /// <summary>
        /// Sets only the cancel button text size; no matching property exists for the accept
        /// button, so its size comes from elsewhere.
        /// </summary>
        public static readonly DependencyProperty CancelBtnFontSizeProperty =
            DependencyProperty.Register("CancelBtnFontSize", typeof(double), typeof(QuickTips), new PropertyMetadata(12.0));
        public double CancelBtnFontSize
        {
            get { return (double)GetValue(CancelBtnFontSizeProperty); }
            set
            {
                SetValue(CancelBtnFontSizeProperty, value);
            }
        }
        #endregion

        #endregion
    }
}
