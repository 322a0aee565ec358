/*
 * Hosts an app-bar layout whose Title and ImageUri are dependency properties that also raise
 * INotifyPropertyChanged. The control is its own DataContext, so its XAML binds straight to those
 * properties. Each size change of the control is passed to a LayoutVisualStatesTrigger built in
 * the constructor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace BaseUI.Control
{
    public sealed partial class AppBarLayout : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        #region constructors
        public AppBarLayout()
        {            
            this.InitializeComponent();
            // Built with two null arguments; it has to exist before the first SizeChanged event,
            // because the handler below calls it without a null check.
            this.layoutVisualStatesTrigger = new LayoutVisualStatesTrigger(null, null);
            // With the DataContext pointing at the control itself, bindings in its XAML resolve
            // Title and ImageUri directly.
            this.DataContext = this;
        }

        public string Title
        {
            get
            {
                return this.GetValue(TitleProperty) as string;
            }
            set
            {
                // PropertyChanged fires only through this setter; a value set straight on
                // TitleProperty, as by a binding or a style, goes through SetValue and skips this
                // call.
                this.SetValue(TitleProperty, value);
                this.OnPropertyChanged("Title");
            }
        }

        public ImageSource ImageUri
        {
            get
            {
                return this.GetValue(ImageUriProperty) as ImageSource;
            }
            set
            {
                this.SetValue(ImageUriProperty, value);
                this.OnPropertyChanged("ImageUri");
            }
        }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {            
            if (this.PropertyChanged != null)
            {                
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(AppBarLayout),
            new PropertyMetadata(null));

        public static readonly DependencyProperty ImageUriProperty = DependencyProperty.Register("ImageUri", typeof(ImageSource), typeof(AppBarLayout),
            new PropertyMetadata(null));

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Hands on the original sender and size arguments unchanged.
            this.layoutVisualStatesTrigger.TriggerInSizeChanged(sender, e);
        }

        private LayoutVisualStatesTrigger layoutVisualStatesTrigger;
        private string LayoutType = "NONE";
        private string ClassName = "CommonAppBarLayout";       
    }
}
