/*
 * Wraps a WPF Frame, hiding its built-in navigation bar, and forwards back, forward and navigate
 * calls to it. Navigate walks the held collection and writes a console line when an item's name
 * matches, then navigates the frame to the given content whatever the name was.
 */
using System;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace RalraLor.Common.Navigation
{
    public class NavigationService
    {
        public readonly Frame frame;
        public NavigatableCollection navigatableCollection;

        public NavigationService(Frame frames, NavigatableCollection navigatableCollection)
        {
            frames.NavigationUIVisibility = NavigationUIVisibility.Hidden;
            frame = frames ?? throw new ArgumentNullException("frames");
            this.navigatableCollection = navigatableCollection;
        }

        public void GoBack()
        {
            // The guard makes the call do nothing when there is no history, instead of the frame
            // throwing.
            if (frame.CanGoBack)
                frame.GoBack();
        }

        public void GoForward()
        {
            if (frame.CanGoForward)
                frame.GoForward();
        }

        public bool Navigate(object parameter = null,string name = null)
        {
            Console.WriteLine("navigatableCollection.Count"+ navigatableCollection.Count.ToString());

            for (int i=0;i<navigatableCollection.Count;++i)
            {
                if(navigatableCollection[i].DisplayName== name)
                {
                    Console.WriteLine("fetch");
                }
            }
            // Returns the frame's own result; the name argument has no effect on which content is
            // shown.
            return frame.Navigate(parameter);
        }
    }
}
