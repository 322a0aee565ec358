/*
 * A button that hands a non-blank NavigateUri to the operating-system shell when clicked, instead
 * of raising the normal click. Failures to launch are written to the console. With a blank
 * NavigateUri it behaves as a plain button.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace VelraLio.CustomControls.HyperlinkButton
{
    public class HyperlinkButton : Button
    {
        #region===ClR Properties Wrappers===
        public static readonly DependencyProperty NavigateUriProperty = DependencyProperty.Register("NavigateUri" ,typeof(string), typeof(HyperlinkButton), new PropertyMetadata(string.Empty));
        public string NavigateUri
        {
            get { return (string)GetValue(NavigateUriProperty); }
            set { SetValue(NavigateUriProperty, value); }
        }
        #endregion
        #region===CLR Methods===
        /// <summary>
        /// Base OnClick raises Click and runs any Command. It runs only when NavigateUri is null,
        /// empty or whitespace, so setting a link suppresses both.
        /// </summary>
        protected override void OnClick()
        {
            if (!string.IsNullOrWhiteSpace(this.NavigateUri))
            {
                try
                {
                    // .NET (Core) starts no shell by default, so ask for it as .NET Framework did.
                    Process.Start(new ProcessStartInfo(NavigateUri) { UseShellExecute = true });
                }
                catch (Exception ex)
                {
                    // An unopenable target only logs its message, and the click has no other
                    // effect.
                    Console.WriteLine(ex.Message);
                }
            }
            else
                base.OnClick();
        }
        #endregion
        #region===擴充方法===
        public HyperlinkButton()
            : base()
        {
            this.DefaultStyleKey = typeof(HyperlinkButton);
        }

        public override void OnApplyTemplate()
        { 
            base.OnApplyTemplate();
        }
        #endregion
    }
}
