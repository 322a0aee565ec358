/*
 * A row of radio-button Indicator controls that tracks one selected position in
 * IndicatorSelectedIndex. CreateIndicators fills IndicatoreContainer with IndicatorCount
 * indicators, and each indicator's GroupIndex equals its child position. Clicking an indicator, or
 * pressing Return on it, assigns that index to IndicatorSelectedIndex. The index setter runs
 * ChangeSelectedIndex, which checks the new indicator, raises IndicatorIndexChangedEvent and
 * unchecks the old one. The isSelecting flag stops that programmatic check from re-entering the
 * setter. The size, corner, margin and brush properties carry no logic in this class.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace BaseUI.Control
{
    /// <summary>
    /// IndicatorBar.xaml 的交互逻辑
    /// </summary>
    public partial class IndicatorBar : UserControl
    {
        #region parameter
        /// <summary>
        /// The default of 4 matches none of the default four indicators, whose indices are 0 to 3.
        /// The default never checks an indicator in any case, because only the CLR setter calls
        /// ChangeSelectedIndex.
        /// </summary>
        public static readonly DependencyProperty IndicatorSelectedIndexProperty = DependencyProperty.Register("IndicatorSelectedIndex", typeof(int), typeof(IndicatorBar), new PropertyMetadata(4));
        /// <summary>
        /// The change callback rebuilds the indicators whenever the stored count really changes,
        /// including changes made by bindings or styles.
        /// </summary>
        public static readonly DependencyProperty IndicatorCountProperty = DependencyProperty.Register("IndicatorCount", typeof(int), typeof(IndicatorBar), new PropertyMetadata(4, OnIndicatorCountChanged));

        public static readonly DependencyProperty IndicatorWidthProperty = DependencyProperty.Register("IndicatorWidth", typeof(int), typeof(IndicatorBar), new PropertyMetadata(17));
        public static readonly DependencyProperty IndicatorHeightProperty = DependencyProperty.Register("IndicatorHeight", typeof(int), typeof(IndicatorBar), new PropertyMetadata(3));

        public static readonly DependencyProperty IndicatorCornerRadiusProperty = DependencyProperty.Register("IndicatorCornerRadius", typeof(CornerRadius), typeof(IndicatorBar), new PropertyMetadata(new CornerRadius(1)));
        public static readonly DependencyProperty IndicatorFocusCornerRadiusProperty = DependencyProperty.Register("IndicatorFocusCornerRadius", typeof(CornerRadius), typeof(IndicatorBar), new PropertyMetadata(new CornerRadius(3)));
        public static readonly DependencyProperty IndicatorFocusBorderThicknessProperty = DependencyProperty.Register("IndicatorFocusBorderThickness", typeof(Thickness), typeof(IndicatorBar), new PropertyMetadata(new Thickness(1)));
        public static readonly DependencyProperty IndicatorFocusHeightProperty = DependencyProperty.Register("IndicatorFocusHeight", typeof(int), typeof(IndicatorBar), new PropertyMetadata(9));
        public static readonly DependencyProperty IndicatorFocusWidthProperty = DependencyProperty.Register("IndicatorFocusWidth", typeof(int), typeof(IndicatorBar), new PropertyMetadata(25));
        public static readonly DependencyProperty IndicatorSeparatorMarginProperty = DependencyProperty.Register("IndicatorSeparatorMargin", typeof(Thickness), typeof(IndicatorBar), new PropertyMetadata(new Thickness(8)));

        public static readonly DependencyProperty IndicatorBrushProperty = DependencyProperty.Register("IndicatorBrush", typeof(Brush), typeof(IndicatorBar), new PropertyMetadata(new SolidColorBrush(System.Windows.Media.Colors.Black)));
        public static readonly DependencyProperty IndicatorFocusBrushProperty = DependencyProperty.Register("IndicatorFocusBrush", typeof(Brush), typeof(IndicatorBar), new PropertyMetadata(new SolidColorBrush(System.Windows.Media.Colors.White)));
        public static readonly DependencyProperty IndicatorFocusBorderBrushProperty = DependencyProperty.Register("IndicatorFocusBorderBrush", typeof(Brush), typeof(IndicatorBar), new PropertyMetadata(new SolidColorBrush(System.Windows.Media.Colors.Blue)));
        public static readonly DependencyProperty IndicatorFocusBackgroundBrushProperty = DependencyProperty.Register("IndicatorFocusBackgroundBrush", typeof(Brush), typeof(IndicatorBar), new PropertyMetadata(new SolidColorBrush(System.Windows.Media.Colors.Blue)));

        #endregion

        /// <summary>
        /// Raised for every in-range selection made through the setter, even when the same index is
        /// selected again.
        /// </summary>
        public event EventHandler<IndicatorIndexEventArgs> IndicatorIndexChangedEvent;

        /// <summary>
        /// True only while ChangeSelectedIndex checks an indicator. This stops the Checked event
        /// that the check triggers from feeding the index back into IndicatorSelectedIndex.
        /// </summary>
        private bool isSelecting;

        private static void OnIndicatorCountChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((IndicatorBar)d).CreateIndicators();
        }

        public IndicatorBar()
        {
            InitializeComponent();
            // Builds the default four indicators straight away; setting IndicatorCount in any way
            // rebuilds them.
            CreateIndicators();
        }

        /// <summary>
        /// Rebuilds from scratch, and every new indicator starts unchecked. IndicatorSelectedIndex
        /// keeps its old value, so nothing shows as selected until the index is assigned again. A
        /// count of zero or less leaves the container empty. For example, the third indicator is
        /// named IndicatorBar2 with GroupIndex 2, and ChangeSelectedIndex relies on that match when
        /// it indexes Children.
        /// </summary>
        private void CreateIndicators()
        {
            IndicatoreContainer.Children.Clear();

            for (int i = 0; i < IndicatorCount; ++i)
            {
                Indicator aIndicator = new Indicator()
                {
                    Style = (Style)Resources["IndicatorStyle"],
                    Name = "IndicatorBar" + i.ToString(),
                    GroupIndex = i,
                    IsChecked = false,
                };

                aIndicator.Checked += Indicator_Checked;
                aIndicator.KeyDown += Indicator_KeyDown;

                IndicatoreContainer.Children.Add(aIndicator);
            }
        }

        /// <summary>
        /// Return selects the indicator even when it is already selected, so the change event fires
        /// again.
        /// </summary>
        private void Indicator_KeyDown(object sender, KeyEventArgs e)
        {
            Indicator indicator = sender as Indicator;
            if (indicator != null)
                if (e.Key == Key.Return)
                    IndicatorSelectedIndex = indicator.GroupIndex;
        }

        /// <summary>
        /// Handles checks made by the user. Checks made inside ChangeSelectedIndex are ignored,
        /// because isSelecting is true during them.
        /// </summary>
        private void Indicator_Checked(object sender, RoutedEventArgs e)
        {
            Indicator indicator = sender as Indicator;
            if (indicator != null && !isSelecting)
            {
                IndicatorSelectedIndex = indicator.GroupIndex;
            }
        }

        /// <summary>
        /// Gets the new and the previous index. An in-range new index is checked and reported, and
        /// then a different in-range previous index is unchecked. An out-of-range new index such as
        /// -1 checks nothing and raises no event, but still unchecks the previous indicator, which
        /// clears the selection. Example: with 1 selected, the user clicks indicator 2, Checked
        /// calls the setter, this runs with (2, 1), the event reports 2 and indicator 1 is
        /// unchecked.
        /// </summary>
        private void ChangeSelectedIndex(int curIndex, int preIndex)
        {
            if (curIndex >= 0 && curIndex < IndicatorCount)
            {
                Indicator curIndicator = (Indicator)IndicatoreContainer.Children[curIndex];
                // The finally block resets the flag even if a Checked handler throws, so later
                // user clicks are still handled.
                isSelecting = true;
                try
                {
                    curIndicator.IsChecked = true;
                }
                finally
                {
                    isSelecting = false;
                }
                // Send IndicatorIndexChangedEvent
                IndicatorIndexEventArgs IndexArgs = new IndicatorIndexEventArgs();
                // Given how CreateIndicators numbers the indicators, GroupIndex equals curIndex.
                IndexArgs.IndicatorIndex = curIndicator.GroupIndex;
                if (IndicatorIndexChangedEvent != null)
                    IndicatorIndexChangedEvent(this, IndexArgs);
            }

            // The equality test stops a re-selection of the current index from unchecking the
            // indicator that was just checked.
            if ((curIndex != preIndex) && (preIndex >= 0 && preIndex < IndicatorCount)) ((Indicator)IndicatoreContainer.Children[preIndex]).IsChecked = false;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        #region Dependency Object

        public int IndicatorSelectedIndex
        {
            get { return (int)GetValue(IndicatorSelectedIndexProperty); }
            // ChangeSelectedIndex runs before SetValue so that the getter it reads still returns
            // the previous index. Only assignments through this setter update the indicators and
            // raise the event. Bindings, styles and direct SetValue calls change the stored value
            // without doing either.
            set
            {
                ChangeSelectedIndex(value, IndicatorSelectedIndex);
                SetValue(IndicatorSelectedIndexProperty, value);
            }
        }

        public int IndicatorCount
        {
            get { return (int)GetValue(IndicatorCountProperty); }
            // When the value changes, the change callback has already rebuilt the indicators, so
            // this call rebuilds them a second time. When the value is unchanged, this call alone
            // rebuilds them.
            set
            {
                SetValue(IndicatorCountProperty, value);
                CreateIndicators();
            }
        }

        public int IndicatorWidth
        {
            get { return (int)GetValue(IndicatorWidthProperty); }
            set { SetValue(IndicatorWidthProperty, value); }
        }

        public int IndicatorHeight
        {
            get { return (int)GetValue(IndicatorHeightProperty); }
            set { SetValue(IndicatorHeightProperty, value); }
        }

        public CornerRadius IndicatorCornerRadius
        {
            get { return (CornerRadius)GetValue(IndicatorCornerRadiusProperty); }
            set { SetValue(IndicatorCornerRadiusProperty, value); }
        }

        public CornerRadius IndicatorFocusCornerRadius
        {
            get { return (CornerRadius)GetValue(IndicatorFocusCornerRadiusProperty); }
            set { SetValue(IndicatorFocusCornerRadiusProperty, value); }
        }

        public int IndicatorFocusHeight
        {
            get { return (int)GetValue(IndicatorFocusHeightProperty); }
            set { SetValue(IndicatorFocusHeightProperty, value); }
        }

        public int IndicatorFocusWidth
        {
            get { return (int)GetValue(IndicatorFocusWidthProperty); }
            set { SetValue(IndicatorFocusWidthProperty, value); }
        }

        public Thickness IndicatorFocusBorderThickness
        {
            get { return (Thickness)GetValue(IndicatorFocusBorderThicknessProperty); }
            set { SetValue(IndicatorFocusBorderThicknessProperty, value); }
        }

        public Thickness IndicatorSeparatorMargin
        {
            get { return (Thickness)GetValue(IndicatorSeparatorMarginProperty); }
            set { SetValue(IndicatorSeparatorMarginProperty, value); }
        }

        public Brush IndicatorBrush
        {
            get { return (Brush)GetValue(IndicatorBrushProperty); }
            set { SetValue(IndicatorBrushProperty, value); }
        }

        public Brush IndicatorFocusBrush
        {
            get { return (Brush)GetValue(IndicatorFocusBrushProperty); }
            set { SetValue(IndicatorFocusBrushProperty, value); }
        }

        public Brush IndicatorFocusBackgroundBrush
        {
            get { return (Brush)GetValue(IndicatorFocusBackgroundBrushProperty); }
            set { SetValue(IndicatorFocusBackgroundBrushProperty, value); }
        }

        public Brush IndicatorFocusBorderBrush
        {
            get { return (Brush)GetValue(IndicatorFocusBorderBrushProperty); }
            set { SetValue(IndicatorFocusBorderBrushProperty, value); }
        }

        #endregion
    }
}
