/*
 * A button that opens its NavigateUri with Process.Start when clicked and does nothing if no URI
 * is set; a failed start is logged rather than rethrown.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace CustomerSupport.MaintenanceService.Utils
{
    public class HyperlinkButton : Button
    {
        private static string ClassName = "HyperlinkButton";

        static HyperlinkButton()
        {
            // Makes the control look up a style keyed to HyperlinkButton instead of using Button's
            // default style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HyperlinkButton), new FrameworkPropertyMetadata(typeof(HyperlinkButton)));
        }

        private Uri _NavigateUri;

        public Uri NavigateUri
        {
            get { return _NavigateUri; }
            set { _NavigateUri = value; }
        }

        /// <summary>
        /// The base OnClick is not called, so the Click event is not raised.
        /// </summary>
        protected override void OnClick()
        {
            if (NavigateUri != null)
            {
                try
                {
                    Process.Start(NavigateUri.ToString());
                }
                catch (Exception e)
                {
                    CydaVia.MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "OnClick");
                }
            }
        }
    }
}
