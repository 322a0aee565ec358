/*
 * Base navigation page: it supplies bindable defaults (empty name, no page type or icon, reported
 * as completed) and default handlers that move a navigator back, forward or to a named page by
 * assigning its CurrentNavigatable. Subclasses override the virtual members; the navigator calls
 * OnEnter and OnExit while switching and OnExecute for actions.
 */
using RalraLor.Common;
using RalraLor.Common.Navigation;
using System.Linq;
using System.Threading.Tasks;

namespace RalraLor.ViewModel
{
    class NavigatableViewModel : NotifyPropertyChanged, INavigatable
    {
        public NavigatableViewModel() { }

        public virtual string DisplayName => string.Empty;

        public virtual object PageType => null;

        public virtual string IconSource => null;

        public virtual string VisualState
        {
            get { return GetValue(() => VisualState); }
            set { SetValue(() => VisualState, value); }
        }

        public virtual bool IsCompleted => true;

        public string ConfirmButtonStr
        {
            get { return GetValue(() => ConfirmButtonStr); }
            set { SetValue(() => ConfirmButtonStr, value); }
        }

        public virtual void OnRequestGoBack(INavigator navigator)
        {
            // With no previous page the request is ignored; assigning CurrentNavigatable lets the
            // navigator run the enter/exit hooks and recompute its neighbours.
            if (navigator.HasBackNavigatable)
                navigator.CurrentNavigatable = navigator.BackNavigatable;
        }

        public virtual void OnRequestGoNext(INavigator navigator)
        {
           if (navigator.HasNextNavigatable)
                navigator.CurrentNavigatable = navigator.NextNavigatable;
        }

        public virtual void OnRequestGoTo(INavigator navigator, string name)
        {
            var navigatable = navigator.Navigatables[name];
            // Only a non-null lookup becomes current, so a null entry leaves the page unchanged.
            if (navigatable != null)
            {
                navigator.CurrentNavigatable = navigatable;
            }
        }

        public virtual void OnEnter(INavigator from, INavigatable to)
        {
        }

        public virtual void OnExit(INavigator from, INavigatable to)
        {
        }

        /// <summary>
        /// The default hands back an already completed, successful result, so there is no work to
        /// await.
        /// </summary>
        public virtual Task<ExecutionResult> OnExecute(INavigator navigator, string action)
        {
            return Task.FromResult(new ExecutionResult(true));
        }

        public virtual void ChangeCulture(string languageCode)
        {
            
        }
    }
}
