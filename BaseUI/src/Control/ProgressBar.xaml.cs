/*
 * Draws a progress bar by sizing ProgressingElement to Progress percent of
 * ProgressbarBorderElement's actual width, with an optional label beside the percentage. Every
 * LayoutUpdated recomputes the fill size, the fill brush, the label layout and the automation
 * name. The Progress setter also clamps the value and resizes the fill at once when a width is
 * known. The automation name, label plus percent, is what CustomProgressBarAutomationPeer reports
 * as its read-only value.
 */
namespace BaseUI.Control
{
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Automation.Peers;
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// Interaction logic for ProgressBar.xaml.
    /// </summary>
    public partial class CustomProgressBar : UserControl
    {
        /// <summary>
        /// No default is given, so Label starts null and is treated as no label.
        /// </summary>
        public static readonly DependencyProperty LabelProperty = DependencyProperty.Register("Label", typeof(string), typeof(CustomProgressBar));

        /// <summary>
        /// Only the CLR setter clamps to 0..100. A value that bypasses the setter reaches the width
        /// formula unclamped.
        /// </summary>
        public static readonly DependencyProperty ProgressProperty = DependencyProperty.Register("Progress", typeof(int), typeof(CustomProgressBar), new PropertyMetadata(0));

        /// <summary>
        /// Negative values set through the CLR setter are reset to this default of 4.
        /// </summary>
        public static readonly DependencyProperty ProgressBarHeightProperty = DependencyProperty.Register("ProgressBarHeight", typeof(int), typeof(CustomProgressBar), new PropertyMetadata(4));

        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(int), typeof(CustomProgressBar), new PropertyMetadata(2));

        public static readonly DependencyProperty ProgressBarBrushProperty = DependencyProperty.Register("ProgressBarBrush", typeof(Brush), typeof(CustomProgressBar), new PropertyMetadata(new SolidColorBrush(Colors.Blue)));

        public static readonly DependencyProperty ProgressBarBorderBrushProperty = DependencyProperty.Register("ProgressBarBorderBrush", typeof(Brush), typeof(CustomProgressBar), new PropertyMetadata(new SolidColorBrush(Colors.Blue)));

        public static readonly DependencyProperty ProgressBarBackGroundBrushProperty = DependencyProperty.Register("ProgressBarBackGroundBrush", typeof(Brush), typeof(CustomProgressBar), new PropertyMetadata(new SolidColorBrush(Colors.Blue)));

        public static readonly DependencyProperty ProgressBarBorderThicknessProperty = DependencyProperty.Register("ProgressBarBorderThickness", typeof(Thickness), typeof(CustomProgressBar), new PropertyMetadata(new Thickness(1)));

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomProgressBar" /> class.
        /// </summary>
        public CustomProgressBar()
        {
            this.InitializeComponent();
            // LayoutUpdated follows each layout pass, so the fill tracks resizes and changes that
            // skip the setters.
            this.LayoutUpdated += this.CustomProgressBar_LayoutUpdated;
        }

        private void CustomProgressBar_LayoutUpdated(object sender, System.EventArgs e)
        {
            // Fill width is the border width times Progress / 100. For example, 250 wide at 40
            // gives 100.
            this.ProgressingElement.Width = this.ProgressbarBorderElement.ActualWidth * this.Progress / 100;
            this.ProgressingElement.Height = this.ProgressbarBorderElement.ActualHeight;
            this.ProgressingElement.Background = this.ProgressBarBrush;

            // With no label, the percentage moves to column 0 and aligns left. Otherwise it sits
            // right-aligned in column 1 after the label.
            if (string.IsNullOrEmpty(this.Label))
            {
                this.LabelElement.Visibility = Visibility.Collapsed;
                this.ProgressElement.Visibility = Visibility.Visible;
                Grid.SetColumn(this.ProgressElement, 0);
                this.ProgressElement.HorizontalAlignment = HorizontalAlignment.Left;
                AutomationProperties.SetName(this, this.Progress.ToString() + "%");
            }
            else {
                this.LabelElement.Visibility = Visibility.Visible;
                this.ProgressElement.Visibility = Visibility.Visible;
                Grid.SetColumn(this.ProgressElement, 1);
                this.ProgressElement.HorizontalAlignment = HorizontalAlignment.Right;
                // Label and number are joined with no separator, so "Copy" at 40 gives "Copy40%".
                AutomationProperties.SetName(this, this.Label + this.Progress.ToString() + "%");
            }
        }

        public string Label
        {
            get { return (string)this.GetValue(LabelProperty); }
            set
            {
                this.SetValue(LabelProperty, value);
            }
        }

        public int Progress
        {
            get { return (int)this.GetValue(ProgressProperty); }
            set
            {
                // Clamps to 0..100, so 150 becomes 100 and -5 becomes 0.
                if (value > 100)
                {
                    value = 100;
                }
                else if (value < 0)
                {
                    value = 0;
                }

                this.SetValue(ProgressProperty, value);
                // Before the first layout the width is 0, so this is skipped and LayoutUpdated
                // sizes the fill later.
                if (this.ProgressbarBorderElement.ActualWidth > 0)
                {
                    this.ProgressingElement.Width = this.ProgressbarBorderElement.ActualWidth * this.Progress / 100;
                }

                if (string.IsNullOrWhiteSpace(this.Label))
                {
                    AutomationProperties.SetName(this, value.ToString() + "%");
                }
                else
                {
                    AutomationProperties.SetName(this, this.Label + value.ToString() + "%");
                }
            }
        }

        public int ProgressBarHeight
        {
            get { return (int)this.GetValue(ProgressBarHeightProperty); }
            set
            {
                if (value < 0)
                {
                    // A negative height becomes 4, the default, not 0.
                    value = 4;
                }
                this.SetValue(ProgressBarHeightProperty, value);
            }
        }

        public int CornerRadius
        {
            get { return (int)this.GetValue(CornerRadiusProperty); }
            set { this.SetValue(CornerRadiusProperty, value); }
        }

        public Brush ProgressBarBrush
        {
            get { return (Brush)this.GetValue(ProgressBarBrushProperty); }
            set { this.SetValue(ProgressBarBrushProperty, value); }
        }

        public Brush ProgressBarBorderBrush
        {
            get { return (Brush)this.GetValue(ProgressBarBorderBrushProperty); }
            set { this.SetValue(ProgressBarBorderBrushProperty, value); }
        }

        public Brush ProgressBarBackGroundBrush
        {
            get { return (Brush)this.GetValue(ProgressBarBackGroundBrushProperty); }
            set { this.SetValue(ProgressBarBackGroundBrushProperty, value); }
        }

        public Thickness ProgressBarBorderThickness
        {
            get { return (Thickness)this.GetValue(ProgressBarBorderThicknessProperty); }
            set { this.SetValue(ProgressBarBorderThicknessProperty, value); }
        }

        /// <summary>
        /// Override UserControl.OnApplyTemplate.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            // Supplies the peer that presents this control as a progress bar with a Value pattern.
            return new CustomProgressBarAutomationPeer(this);
        }
    }
}
