/*
 * Builds a row of numbered NumIndicator items with separator borders in IndicatoreContainer and
 * tracks which one is selected. Every selection runs through the IndicatorSelectedIndex setter,
 * whether it comes from code, from an indicator's Checked event or from the Return key. The setter
 * calls ChangeSelectedIndex, which checks the new indicator, raises NumIndicatorIndexChangedEvent
 * and unchecks the previous one before the new value is stored. Children alternate indicator and
 * separator, so indicator i sits at child 2*i. The isSelecting flag, shared by ChangeSelectedIndex
 * and Indicator_Checked, stops a check made in code from re-entering the setter.
 */
namespace BaseUI.Control
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// Interaction logic for NumIndicatorBar.xaml.
    /// </summary>
    public partial class NumIndicatorBar : UserControl
    {
        /// <summary>
        /// With the default count of 4, valid indices are 0..3, so the default 4 is out of range
        /// and the first setter call unchecks nothing as the previous index.
        /// </summary>
        public static readonly DependencyProperty IndicatorSelectedIndexProperty = DependencyProperty.Register("IndicatorSelectedIndex", typeof(int), typeof(NumIndicatorBar), new PropertyMetadata(4));

        /// <summary>
        /// Changing this through the CLR setter rebuilds the indicators. A value set another way,
        /// such as by a binding or style, skips the setter and builds none until an index is set.
        /// </summary>
        public static readonly DependencyProperty IndicatorCountProperty = DependencyProperty.Register("IndicatorCount", typeof(int), typeof(NumIndicatorBar), new PropertyMetadata(4));

        public static readonly DependencyProperty IndicatorWidthProperty = DependencyProperty.Register("IndicatorWidth", typeof(int), typeof(NumIndicatorBar), new PropertyMetadata(17));

        public static readonly DependencyProperty IndicatorHeightProperty = DependencyProperty.Register("IndicatorHeight", typeof(int), typeof(NumIndicatorBar), new PropertyMetadata(3));

        /// <summary>
        /// CreateIndicators reads only the Left component, which sets the separator's width and its
        /// left border.
        /// </summary>
        public static readonly DependencyProperty IndicatorBorderThicknessProperty = DependencyProperty.Register("IndicatorBorderThickness", typeof(Thickness), typeof(NumIndicatorBar), new PropertyMetadata(new Thickness(1)));

        public static readonly DependencyProperty IndicatorBorderBrushProperty = DependencyProperty.Register("IndicatorBorderBrush", typeof(Brush), typeof(NumIndicatorBar), new PropertyMetadata(new SolidColorBrush(Colors.Blue)));

        public static readonly DependencyProperty IndicatorFocusBackgroundBrushProperty = DependencyProperty.Register("IndicatorFocusBackgroundBrush", typeof(Brush), typeof(NumIndicatorBar), new PropertyMetadata(new SolidColorBrush(Colors.Blue)));

        public static readonly DependencyProperty IndicatorFocusForegroundBrushProperty = DependencyProperty.Register("IndicatorFocusForegroundBrush", typeof(Brush), typeof(NumIndicatorBar), new PropertyMetadata(new SolidColorBrush(Colors.Blue)));

        public static readonly DependencyProperty IndicatorForegroundBrushProperty = DependencyProperty.Register("IndicatorForegroundBrush", typeof(Brush), typeof(NumIndicatorBar), new PropertyMetadata(new SolidColorBrush(Colors.Blue)));

        /// <summary>
        /// Initializes a new instance of the <see cref="NumIndicatorBar" /> class.
        /// </summary>
        public NumIndicatorBar()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Raised by ChangeSelectedIndex for every in-range index that is set, including the index
        /// that is already selected.
        /// </summary>
        public event EventHandler<NumIndicatorIndexEventArgs> NumIndicatorIndexChangedEvent;

        /// <summary>
        /// True only while ChangeSelectedIndex is setting IsChecked, so Indicator_Checked ignores
        /// the Checked event that this raises.
        /// </summary>
        private bool isSelecting;

        public int IndicatorSelectedIndex
        {
            get
            {
                return (int)this.GetValue(IndicatorSelectedIndexProperty);
            }

            set
            {
                // Must run before SetValue, because the getter still returns the old index here.
                // Reversing the order would pass the new index as the previous one and leave the
                // old indicator checked. The value is stored even when it is out of range.
                this.ChangeSelectedIndex(value, this.IndicatorSelectedIndex);
                this.SetValue(IndicatorSelectedIndexProperty, value);
            }
        }

        public int IndicatorCount
        {
            get
            {
                return (int)this.GetValue(IndicatorCountProperty);
            }

            set
            {
                this.SetValue(IndicatorCountProperty, value);
                // A rebuild brings every indicator back unchecked. The stored
                // IndicatorSelectedIndex is not applied again until the setter next runs.
                this.CreateIndicators();
            }
        }

        public int IndicatorWidth
        {
            get
            {
                return (int)this.GetValue(IndicatorWidthProperty);
            }

            set
            {
                this.SetValue(IndicatorWidthProperty, value);
            }
        }

        public int IndicatorHeight
        {
            get
            {
                return (int)this.GetValue(IndicatorHeightProperty);
            }

            set
            {
                this.SetValue(IndicatorHeightProperty, value);
            }
        }

        public Thickness IndicatorBorderThickness
        {
            get
            {
                return (Thickness)this.GetValue(IndicatorBorderThicknessProperty);
            }

            set
            {
                this.SetValue(IndicatorBorderThicknessProperty, value);
            }
        }

        public Brush IndicatorBorderBrush
        {
            get
            {
                return (Brush)this.GetValue(IndicatorBorderBrushProperty);
            }

            set
            {
                this.SetValue(IndicatorBorderBrushProperty, value);
            }
        }

        public Brush IndicatorFocusBackgroundBrush
        {
            get
            {
                return (Brush)this.GetValue(IndicatorFocusBackgroundBrushProperty);
            }

            set
            {
                this.SetValue(IndicatorFocusBackgroundBrushProperty, value);
            }
        }

        public Brush IndicatorFocusForegroundBrush
        {
            get
            {
                return (Brush)this.GetValue(IndicatorFocusForegroundBrushProperty);
            }

            set
            {
                this.SetValue(IndicatorFocusForegroundBrushProperty, value);
            }
        }

        public Brush IndicatorForegroundBrush
        {
            get
            {
                return (Brush)this.GetValue(IndicatorForegroundBrushProperty);
            }

            set
            {
                this.SetValue(IndicatorForegroundBrushProperty, value);
            }
        }

        private void CreateIndicators()
        {
            // A count of 0 or less skips the loop and leaves the container empty.
            this.IndicatoreContainer.Children.Clear();
            for (int i = 0; i < this.IndicatorCount; i++)
            {
                // GroupIndex is the 0-based position that the handlers pass on as the selected
                // index. Content is the 1-based label, so i = 0 shows "1".
                NumIndicator numIndicator = new NumIndicator
                {
                    Style = (Style)this.Resources["IndicatorStyle"],
                    Name = "NumNumIndicatorBar" + i.ToString(),
                    Content = (i + 1).ToString(),
                    GroupIndex = i,
                    IsChecked = false,
                };
                numIndicator.Checked += new RoutedEventHandler(this.Indicator_Checked);
                numIndicator.KeyDown += new System.Windows.Input.KeyEventHandler(this.Indicator_KeyDown);
                this.IndicatoreContainer.Children.Add(numIndicator);

                // Separators go only between indicators, so n indicators give 2n - 1 children. For
                // example, 4 indicators give 7 children, with indicators at 0, 2, 4 and 6.
                if (i < this.IndicatorCount - 1)
                {
                    Border border = new Border
                    {
                        Style = (Style)this.Resources["SeperatorBorderStyle"],
                        Width = this.IndicatorBorderThickness.Left,
                        BorderThickness = new Thickness(this.IndicatorBorderThickness.Left, 0, 0, 0),
                    };
                    this.IndicatoreContainer.Children.Add(border);
                }
            }
        }

        private void Indicator_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            NumIndicator indicator = sender as NumIndicator;

            // Only Return selects, and the key event is not marked handled.
            if (indicator != null && e.Key == System.Windows.Input.Key.Return)
            {
                this.IndicatorSelectedIndex = indicator.GroupIndex;
            }
        }

        private void Indicator_Checked(object sender, RoutedEventArgs e)
        {
            NumIndicator indicator = sender as NumIndicator;

            // Checks made by the user go through the setter, which also unchecks the previous
            // indicator. The flag filters out the Checked event that ChangeSelectedIndex raises
            // itself.
            if (indicator != null && !this.isSelecting)
            {
                this.IndicatorSelectedIndex = indicator.GroupIndex;
            }
        }

        /// <summary>
        /// Reads children by index, so the indicators are built first when the container does
        /// not match the count.
        /// </summary>
        private void ChangeSelectedIndex(int curIndex, int preIndex)
        {
            // The expected child count is 2n - 1, and Math.Max makes n = 0 give 0 rather than -1.
            // For example, a count of 3 expects 5 children, and any other child count causes a
            // rebuild before indexing.
            if (this.IndicatoreContainer.Children.Count != Math.Max(0, (this.IndicatorCount * 2) - 1))
            {
                this.CreateIndicators();
            }

            // An out-of-range index checks nothing and raises no event.
            if (curIndex >= 0 && curIndex < this.IndicatorCount)
            {
                NumIndicator selectedIndicator = (NumIndicator)this.IndicatoreContainer.Children[curIndex * 2];
                // Checking an indicator raises its Checked event, which must not run the
                // IndicatorSelectedIndex setter again with the same index.
                this.isSelecting = true;
                try
                {
                    selectedIndicator.IsChecked = true;
                }
                finally
                {
                    this.isSelecting = false;
                }
                // GroupIndex equals curIndex here, because child 2*i always holds GroupIndex i.
                NumIndicatorIndexEventArgs arg_curIndex = new NumIndicatorIndexEventArgs
                {
                    IndicatorIndex = selectedIndicator.GroupIndex,
                };
                if (this.NumIndicatorIndexChangedEvent != null)
                {
                    this.NumIndicatorIndexChangedEvent(this, arg_curIndex);
                }
            }

            // Skipped when the same index is reselected, so the current indicator stays checked.
            // For example, going from 2 to 0 unchecks child 4.
            if (curIndex != preIndex && preIndex >= 0 && preIndex < this.IndicatorCount)
            {
                NumIndicator previousIndicator = (NumIndicator)this.IndicatoreContainer.Children[preIndex * 2];
                previousIndicator.IsChecked = false;
            }
        }

        /// <summary>
        /// Override UserControl.OnApplyTemplate.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }
    }
}
