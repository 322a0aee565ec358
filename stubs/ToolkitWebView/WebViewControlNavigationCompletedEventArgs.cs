// Stands in for Microsoft.Toolkit.Win32.UI.Controls.Interop.WinRT.WebViewControlNavigationCompletedEventArgs
// (Windows Community Toolkit), the argument of WebView.NavigationCompleted.
using System;

namespace Microsoft.Toolkit.Win32.UI.Controls.Interop.WinRT
{
    public sealed class WebViewControlNavigationCompletedEventArgs : EventArgs
    {
    }
}
