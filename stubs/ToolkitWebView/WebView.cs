// Stands in for Microsoft.Toolkit.Wpf.UI.Controls.WebView (Windows Community Toolkit, legacy Edge WebView
// hosted in WPF). Here it is an empty control: it shows nothing, loads nothing and runs no script.
using System;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Toolkit.Win32.UI.Controls.Interop.WinRT;

namespace Microsoft.Toolkit.Wpf.UI.Controls
{
    public class WebView : FrameworkElement
    {
        /// <summary>Never raised: nothing is navigated.</summary>
        public event EventHandler<WebViewControlNavigationCompletedEventArgs> NavigationCompleted;

        public void NavigateToString(string text)
        {
        }

        /// <summary>No script runs; the result is null.</summary>
        public Task<string> InvokeScriptAsync(string scriptName, params string[] arguments)
        {
            return Task.FromResult<string>(null);
        }
    }
}
