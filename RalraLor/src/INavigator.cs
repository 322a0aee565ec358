/*
 * Defines the navigator that holds a collection of pages, tracks the current page and its next and
 * back neighbours, and accepts back, next, go-to and execute requests.
 */
using System.ComponentModel;
using RalraLor.ViewModel;

namespace RalraLor
{
    namespace Common
    {
        namespace Navigation
        {
            public interface INavigator : INotifyPropertyChanged
            {	
                NavigatableCollection Navigatables { get; }
                bool HasNextNavigatable { get; }
                bool HasBackNavigatable { get; }
                INavigatable CurrentNavigatable { get; set; }
                INavigatable NextNavigatable { get; }
                INavigatable BackNavigatable { get; }
                /// <summary>
                /// Settable and typed on ExecutionResult, the same result type that
                /// INavigatable.OnExecute returns; Execute itself returns nothing.
                /// </summary>
                NotifyTaskCompletion<ExecutionResult> Execution { get; set; }
                void RequestGoBack();
                void RequestGoNext();
                void RequestGoTo(string name);
                void Execute(string action);
            }
        }
    }
}
