/*
 * Drives page-by-page navigation over an ordered NavigatableCollection: view commands call the
 * current page's request handlers, which assign CurrentNavigatable back on this navigator. That
 * setter runs the enter/exit hooks and recomputes the back and next neighbours from the page's
 * position. Most requests also send a HelloBI_API click event named by a prefix plus a page or tab
 * name. Execute wraps the current page's OnExecute task in a bindable NotifyTaskCompletion.
 */
using RalraLor.Common;
using RalraLor.Common.BusinessIntelligence.Collection;
using RalraLor.Common.Navigation;
using System;
using System.ComponentModel;
using System.Xaml;

namespace RalraLor.ViewModel
{
    public class NavigatorViewModel : NotifyPropertyChanged, INavigator
    {
        public NavigatorViewModel()
        {
            Navigatables = new NavigatableCollection();
            RequestGoBackCommand = new RelayCommand(RequestGoBack);
            RequestGoNextCommand = new RelayCommand(RequestGoNext);
            RequestGoSkipCommand = new RelayCommand(RequestGoSkip);
            RequestGoToCommand = new RelayCommand<string>(RequestGoTo);
            ExecuteCommand = new RelayCommand<string>(Execute);

            // Listening to its own PropertyChanged lets assigning NavigationSerivce show the
            // current page at once; CurrentNavigatable must already be set then, since its
            // PageType and DisplayName are read directly.
            this.PropertyChanged += OnNavigationServiceChanged;
        }

        private void OnNavigationServiceChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "NavigationSerivce")
                NavigationSerivce?.Navigate(CurrentNavigatable.PageType, CurrentNavigatable.DisplayName);
        }

        public NavigationService NavigationSerivce
        {
            get { return GetValue(() => NavigationSerivce); }
            set { SetValue(() => NavigationSerivce, value); }
        }

        public NavigatableCollection Navigatables
        {
            get { return GetValue(() => Navigatables); }
            protected set { SetValue(() => Navigatables, value); }
        }

        public bool HasNextNavigatable
        {
            get { return GetValue(() => HasNextNavigatable); }
            protected set { SetValue(() => HasNextNavigatable, value); }
        }

        public bool HasBackNavigatable
        {
            get { return GetValue(() => HasBackNavigatable); }
            protected set { SetValue(() => HasBackNavigatable, value); }
        }

        public INavigatable CurrentNavigatable
        {
            get { return GetValue(() => CurrentNavigatable); }
            set
            {
                // Null is rejected up front, so this setter never stores a null page.
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(CurrentNavigatable));
                }

                var prevNavigatable = CurrentNavigatable;
                var currNavigatable = value;
                var setup = SetValue(() => CurrentNavigatable, value);

                if (setup)
                {
                    if (currNavigatable != null)
                    {
                        // Only when SetValue returns true: the new page's OnEnter runs first and
                        // receives the page being left, then the old page's OnExit receives the
                        // new one.
                        currNavigatable.OnEnter(this, prevNavigatable);
                    }

                    if (prevNavigatable != null)
                    { prevNavigatable.OnExit(this, currNavigatable); }

                    // Neighbours come from the position in Navigatables: with three pages count is
                    // 2, so index 0 gives no back and next = page 1, index 2 gives back = page 1
                    // and no next, and a page missing from the collection (index -1) gets neither.
                    var count = this.Navigatables.Count - 1;
                    var index = this.Navigatables.IndexOf(CurrentNavigatable);
                    this.HasBackNavigatable = index > 0;
                    this.HasNextNavigatable = index >= 0 && index < count;
                    this.BackNavigatable = this.HasBackNavigatable ? this.Navigatables[index - 1] : null;
                    this.NextNavigatable = this.HasNextNavigatable ? this.Navigatables[index + 1] : null;
                }
            }
        }

        public INavigatable NextNavigatable
        {
            get { return GetValue(() => NextNavigatable); }
            protected set { SetValue(() => NextNavigatable, value); }
        }

        public INavigatable BackNavigatable
        {
            get { return GetValue(() => BackNavigatable); }
            protected set { SetValue(() => BackNavigatable, value); }
        }

        public NotifyTaskCompletion<ExecutionResult> Execution
        {
            get { return GetValue(() => Execution); }
            set { SetValue(() => Execution, value); }
        }

        public RelayCommand RequestGoBackCommand { get; private set; }

        public RelayCommand RequestGoNextCommand { get; private set; }

        public RelayCommand RequestGoSkipCommand { get; private set; }

        public RelayCommand<string> RequestGoToCommand { get; private set; }

        public RelayCommand<string> ExecuteCommand { get; private set; }

        public void RequestGoBack()
        {
            // The event is sent even when there is no previous page; the current page's handler
            // decides whether to move.
            HelloBI_API.SendBIEvent("HELLO_BACK_" + this.CurrentNavigatable.DisplayName, BI_BEHAVIOR.Click, BI_PAGES.RALRALOR, BI_SUBJECTS.RALRALOR);
            this.CurrentNavigatable.OnRequestGoBack(this);
        }

        public void RequestGoNext()
        {
            // A VisualState that was never set is treated as not completed.
            if ("Completed".Equals(this.CurrentNavigatable.VisualState))
                HelloBI_API.SendBIEvent("HELLO_COMPLETE_" + this.CurrentNavigatable.DisplayName, BI_BEHAVIOR.Click, BI_PAGES.RALRALOR, BI_SUBJECTS.RALRALOR);
            Console.WriteLine("RequestGoNext() in NavigatorViewModel");
            this.CurrentNavigatable.OnRequestGoNext(this);
        }

        public void RequestGoSkip()
        {
            // Skip moves forward through the same OnRequestGoNext, differing only in the event
            // name and in sending it regardless of VisualState.
            HelloBI_API.SendBIEvent("HELLO_SKIP_" + this.CurrentNavigatable.DisplayName, BI_BEHAVIOR.Click, BI_PAGES.RALRALOR, BI_SUBJECTS.RALRALOR);
            this.CurrentNavigatable.OnRequestGoNext(this);
        }

        public void RequestGoTo(string name)
        {
            Console.WriteLine("RequestGoTo in Summary");
            // The event uses the requested tab name, not the current page's name.
            HelloBI_API.SendBIEvent("HELLO_TAB_" + name, BI_BEHAVIOR.Click, BI_PAGES.RALRALOR, BI_SUBJECTS.RALRALOR);
            this.CurrentNavigatable.OnRequestGoTo(this, name);
        }

        public async void Execute(string action)
        {
            // Execution is replaced before awaiting so bindings see the pending state at once;
            // with a null default, Result stays null until the task runs to completion.
            this.Execution = new NotifyTaskCompletion<ExecutionResult>( CurrentNavigatable.OnExecute(this, action), null);
            // TaskCompletion never rethrows the task's faults or cancellation, so awaiting it here
            // does not surface them.
            await this.Execution.TaskCompletion;
        }
    }
}
