/*
 * A Button that, when clicked with a non-blank NavigateUri, passes that string to Process.Start
 * instead of performing the normal click; with a blank uri it behaves as a plain Button. Any
 * failure to start is logged and swallowed. HasUnderline is stored for styling only.
 */
using System;

using System.Diagnostics;

using System.Windows;

using System.Windows.Controls;



namespace BaseUI.Control {

    public class HyperlinkButton : Button {

        /// <summary>
        /// Passed to the event-source log so that entries name this control.
        /// </summary>
        static string ClassName = "HyperlinkButton";

        #region

        public static readonly DependencyProperty NavigateUriProperty = DependencyProperty.Register(

                            "NavigateUri",

                            typeof(string),

                            typeof(HyperlinkButton),

                            new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty HasUnderlineProperty =

            DependencyProperty.Register("HasUnderline", typeof(bool), typeof(HyperlinkButton), new PropertyMetadata(true));



        public string NavigateUri {

            get { return (string)GetValue(NavigateUriProperty); }

            set { SetValue(NavigateUriProperty, value); }

        }



        public bool HasUnderline {

            get { return (bool)GetValue(HasUnderlineProperty); }

            set { SetValue(HasUnderlineProperty, value); }

        }

        #endregion



        /// <summary>
        /// Overriding the DefaultStyleKey metadata once for the type makes every instance use the
        /// theme style keyed by HyperlinkButton.
        /// </summary>
        static HyperlinkButton() {

            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(

                typeof(HyperlinkButton),

                new FrameworkPropertyMetadata(typeof(HyperlinkButton)));



        }



        /// <summary>
        /// When a uri is set, base.OnClick is skipped, so Click handlers and any bound Command do
        /// not run for that click. A whitespace-only uri counts as blank.
        /// </summary>
        protected override void OnClick() {

            if (!string.IsNullOrWhiteSpace(NavigateUri)) {

                try {

                    Process.Start(NavigateUri);

                }

                catch (Exception ex) {

                    // An exception from Process.Start, such as a uri that nothing can open, is
                    // logged with its message and stack trace and is not rethrown.
                    BaseUI.Utils.MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "OnClick");

                }

            }

            else {

                base.OnClick();

            }

        }

    }

}
