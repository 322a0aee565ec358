/*
 * Handles the buttons inside one displayed chat session. Clicks on file and image buttons open the
 * message's file with the shell. Audio buttons hand playback to the message item itself. The
 * expand-all check box flips the session's Expanded and ShowShadow flags together.
 */
using CydaVia;
using CustomerSupport.Resources.Strings;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace CustomerSupport.NewServiceFlow
{
    /// <summary>
    /// Interaction logic for ContactConversationItemControl.xaml
    /// </summary>
    public partial class ContactConversationItemControl : UserControl
    {
        private const string ClassName = "ContactConversationItemControl";

        public ContactConversationItemControl()
        {
            InitializeComponent();
        }

        private void ImageButton_Click(object sender, RoutedEventArgs e)
        {
            // The message is taken from the clicked button's DataContext, so the button must be
            // bound to a ContactMessageItem.
            ContactMessageItem item = (sender as Button).DataContext as ContactMessageItem;
            try
            {
                // Only this exact MessageType opens GeneralFilePath; every other type opens
                // ImageFilePath.
                if ((item.MessageType == "AgentFileConversationProperty"))
                {                                        
                    Process.Start(item.GeneralFilePath);
                }
                else
                {
                    Process.Start(item.ImageFilePath);
                }
            }
            catch (Exception ex)
            {
                // A path that cannot be opened is logged and the click is otherwise ignored.
                MetroEventSource.Log.FunctionException(
                    ClassName, ex.Message, ex.StackTrace, "ImageButton_Click"
                );
            }
        }

        private void AudioPlayButton_Click(object sender, RoutedEventArgs e)
        {
            ContactMessageItem item = (sender as Button).DataContext as ContactMessageItem;
            item.PlayAudio();
        }

        private void AudioPauseButton_Click(object sender, RoutedEventArgs e)
        {
            ContactMessageItem item = (sender as Button).DataContext as ContactMessageItem;
            item.PauseAudio();
        }

        private void ContactHistoryExpandAllCheckBox_Click(object sender, RoutedEventArgs e)
        {
            ContactConversationItem item = this.DataContext as ContactConversationItem;
            // Both flags are flipped together; starting from the defaults (ShowShadow true,
            // Expanded false) they stay opposite, so the shadow shows only while collapsed.
            item.ShowShadow = !item.ShowShadow;
            item.Expanded = !item.Expanded;
        }
    }
}
