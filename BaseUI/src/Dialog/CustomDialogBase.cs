/*
 * Base window that is borderless, fixed-size and centered on the application's main window, with
 * its flow direction taken from the ThemeDelegator's language code. While loaded it follows the
 * delegator's theme: Loaded subscribes to UIThemeChanged and applies the current style and theme
 * at once, and Unloaded removes the subscription.
 */
using System.Collections.Generic;
using System.Windows;

namespace BaseUI.Dialog
{
#pragma warning disable 0168
#pragma warning disable 1998
#pragma warning disable SA1025

    public class CustomDialogBase : Window
    {
        protected ThemeDelegator UIThemeControler;
        protected string l = "CustomDialogBase";

        /// <summary>
        /// themeControler must not be null, because LanguageCode is read from it below.
        /// </summary>
        protected CustomDialogBase(ThemeDelegator themeControler)
        {
            this.UIThemeControler = themeControler;

            // Centers the window inside the Leader Window
            this.WindowStyle = WindowStyle.None;
            this.ResizeMode = ResizeMode.NoResize;
            this.Owner = Application.Current.MainWindow;
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            // Exact, case-sensitive match: "he-IL" gives right-to-left, while "he" or "ar-MA" fall
            // through to left-to-right.
            var RTL_LANGUAGES = new List<string> { "ar-EG", "ar-AE", "ar-SA", "he-IL" };

            if (RTL_LANGUAGES.Contains(UIThemeControler.LanguageCode))
            {
                this.FlowDirection = FlowDirection.RightToLeft;
            }
            else
            {
                this.FlowDirection = FlowDirection.LeftToRight;
            }

            this.Loaded += this.CustomDialogBase_Loaded;
            this.Unloaded += this.CustomDialogBase_Unloaded;
        }

        private void CustomDialogBase_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.UIThemeControler != null)
            {
                // Removing before adding keeps a single subscription if Loaded is raised more than
                // once, so each change is not applied twice.
                this.UIThemeControler.UIThemeChanged -= this.DoUIThemeChanged;
                this.UIThemeControler.UIThemeChanged += this.DoUIThemeChanged;
                this.DoUIThemeChanged(this.UIThemeControler.Style, this.UIThemeControler.Theme);
            }
        }

        private void CustomDialogBase_Unloaded(object sender, RoutedEventArgs e)
        {
            if (UIThemeControler != null)
            {
                this.UIThemeControler.UIThemeChanged -= this.DoUIThemeChanged;
            }
        }

        private void DoUIThemeChanged(int style, int theme)
        {
            ThemeDelegator.DoUIThemeChange(style, theme, this, null);
        }
    }
}
