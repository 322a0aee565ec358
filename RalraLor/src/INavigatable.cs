/*
 * Defines a page that an INavigator steps through. Each page exposes display data, a visual state
 * and a completion flag. It receives the navigator's back, next and go-to requests and enter and
 * exit notifications, and it runs named actions asynchronously to produce an ExecutionResult.
 */
using System.Threading.Tasks;
using System.ComponentModel;
using RalraLor.ViewModel;

namespace RalraLor
{
    namespace Common
    {
        namespace Navigation
        {
            public interface INavigatable : INotifyPropertyChanged
            {
                string DisplayName { get; }
                object PageType { get; }
                string IconSource { get; }
                string VisualState { get; set; }
                bool IsCompleted { get; }

                void OnRequestGoBack(INavigator navigator);
                void OnRequestGoNext(INavigator navigator);
                void OnRequestGoTo(INavigator navigator, string name);
                /// <summary>
                /// The from argument names the page being left, so the page entered can tell which
                /// page came before it.
                /// </summary>
                void OnEnter(INavigator navigator, INavigatable from);
                void OnExit(INavigator navigator, INavigatable to);
                /// <summary>
                /// The action string is passed through from INavigator.Execute, and the Task's
                /// result type matches the navigator's Execution property.
                /// </summary>
                Task<ExecutionResult> OnExecute(INavigator navigator, string action);
                void ChangeCulture(string languageCode);
            }
        }
    }
}
