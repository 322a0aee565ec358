/*
 * The attached property UsedCommand binds an ICommand to a button, text box or password box and
 * runs it with a null parameter when the button is clicked or the text or password changes.
 * Setting the property hooks the element's event in OnUsedCommandChanged. OnUsedEvent reads the
 * command from the sender each time the event fires, so a later assignment takes effect without
 * rehooking.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace RalraLor.Common
{
    public static class FrameworkElementBehavior
    {
        public static readonly DependencyProperty UsedCommandProperty = DependencyProperty.RegisterAttached(
                                                                                                        "UsedCommand",
                                                                                                        typeof(ICommand),
                                                                                                        typeof(FrameworkElementBehavior),
                                                                                                        new PropertyMetadata(null,
                                                                                                                                OnUsedCommandChanged));

        public static readonly DependencyProperty UsedCommandParameterProperty;

        static FrameworkElementBehavior() {

        }


        public static ICommand GetUsedCommand(FrameworkElement target)
        {
            return (ICommand)target.GetValue(UsedCommandProperty);
        }

        public static void SetUsedCommand(FrameworkElement target, ICommand value)
        {
            target.SetValue(UsedCommandProperty, value);
        }
        /// <summary>
        /// The command is read when the event fires. Each assignment keeps a single handler on the
        /// element, so one click runs the current command once.
        /// </summary>
        static void OnUsedCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Any other element stores the value but gets no handler. Setting the property to null
            // leaves the handler attached, and OnUsedEvent then skips the call.
            if (d is ButtonBase buttonBase) 
            {
                buttonBase.Click -= OnUsedEvent;
                buttonBase.Click += OnUsedEvent;
            }

            if (d is TextBox textBox)           
            {
                textBox.TextChanged -= OnUsedEvent;
                textBox.TextChanged += OnUsedEvent;
            }

            if (d is PasswordBox passwordBox)  
            {
                passwordBox.PasswordChanged -= OnUsedEvent;
                passwordBox.PasswordChanged += OnUsedEvent;
            }
        }

        private static void OnUsedEvent(object sender, RoutedEventArgs e)
        {
            // All three hooked controls are FrameworkElements, so the cast succeeds for them. The
            // null-conditional call does nothing when no command is set.
            GetUsedCommand(sender as FrameworkElement)?.Execute(null);
        }

    }
}
