/*
 * Displays an empty-state message made of a main text and a secondary description, each with its
 * own bindable visibility. The description starts collapsed, so a consumer must set DespVisibility
 * to show it, while the main text keeps the default Visible.
 */
using System.Windows;
using System.Windows.Controls;

namespace BaseUI.Control
{
    /// <summary>
    /// NoDataView.xaml 的互動邏輯
    /// </summary>
    public sealed partial class NoDataView : UserControl
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("TextContent", typeof(string), typeof(NoDataView), new PropertyMetadata("NAN"));
        /// <summary>
        /// Empty metadata makes the default Visibility.Visible, the enum's zero value;
        /// DespVisibility has the same registered default, which the constructor replaces.
        /// </summary>
        public static readonly DependencyProperty TextVisibilityProperty = DependencyProperty.Register("TextVisibility", typeof(Visibility), typeof(NoDataView), new PropertyMetadata());
        /// <summary>
        /// There is no default text, so DespContent is null until set.
        /// </summary>
        public static readonly DependencyProperty DespProperty = DependencyProperty.Register("DespContent", typeof(string), typeof(NoDataView), new PropertyMetadata());
        public static readonly DependencyProperty DespVisibilityProperty = DependencyProperty.Register("DespVisibility", typeof(Visibility), typeof(NoDataView), new PropertyMetadata());

        public NoDataView()
        {
            this.InitializeComponent();
            // This is a local value set after InitializeComponent; any value the consumer later
            // assigns in markup or code overrides it.
            DespVisibility = Visibility.Collapsed;
        }

        public string TextContent
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }


        public Visibility TextVisibility
        {
            get { return (Visibility)GetValue(TextVisibilityProperty); }
            set { SetValue(TextVisibilityProperty, value); }
        }

        public string DespContent
        {
            get { return (string)GetValue(DespProperty); }
            set { SetValue(DespProperty, value); }
        }

        public Visibility DespVisibility
        {
            get { return (Visibility)GetValue(DespVisibilityProperty); }
            set { SetValue(DespVisibilityProperty, value); }
        }
    }
}
