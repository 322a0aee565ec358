using System.Windows;

namespace SsoManagerUserControl
{
    /// <summary>
    /// Raised for a dialog button, with the button as sender.
    /// </summary>
    public delegate void ButtonClick(object sender, RoutedEventArgs e);
}
