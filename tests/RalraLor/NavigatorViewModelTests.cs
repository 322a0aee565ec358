/*
 * Runs a wizard of view-less StepPage pages through NavigatorViewModel. Next, back and go-to
 * requests change the current page, call the pages' enter and exit hooks, and send the host one BI
 * event per request. A page action that fails shows up in the navigator's Execution state.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using RalraLor.Common.Navigation;
using RalraLor.ViewModel;
using Xunit;

namespace Tests.CalveVio
{
    /// <summary>A wizard page without a view; counts its enter/exit calls.</summary>
    internal class StepPage : NavigatableViewModel
    {
        private readonly string _name;
        public int Enters;
        public int Exits;
        /// <summary>
        /// When this is set, OnExecute returns a task faulted with this exception instead of
        /// running the base action.
        /// </summary>
        public Exception Failure;

        public StepPage(string name)
        {
            _name = name;
            // Each page starts in the "Register" visual state; tests change it through object
            // initializers.
            VisualState = "Register";
        }

        public override string DisplayName => _name;

        public override void OnEnter(INavigator from, INavigatable to) => Enters++;

        public override void OnExit(INavigator from, INavigatable to) => Exits++;

        public override Task<ExecutionResult> OnExecute(INavigator navigator, string action) =>
            Failure == null ? base.OnExecute(navigator, action) : Task.FromException<ExecutionResult>(Failure);
    }

    [Collection("RalraLor")]
    public class NavigatorViewModelTests
    {
        /// <summary>
        /// Adds the pages in the order given and makes the first one current, so it needs at least
        /// one page.
        /// </summary>
        private static NavigatorViewModel Wizard(params StepPage[] pages)
        {
            var nav = new NavigatorViewModel();
            foreach (var page in pages) nav.Navigatables.Add(page);
            nav.CurrentNavigatable = pages[0];
            return nav;
        }

        [Fact]
        public void NextAndBackMoveBetweenPagesAndReportEachClickToTheHost()
        {
            // Created before any navigation so that the BI events the wizard sends end up in its
            // queue.
            var host = new PluginHost();
            var dropbox = new StepPage("Dropbox") { VisualState = "Completed" };
            var zenleRen = new StepPage("ZenleRen");
            var nav = Wizard(dropbox, zenleRen);
            Assert.True(nav.HasNextNavigatable);
            Assert.False(nav.HasBackNavigatable);

            nav.RequestGoNext();
            Assert.Same(zenleRen, nav.CurrentNavigatable);
            Assert.Same(dropbox, nav.BackNavigatable);
            Assert.False(nav.HasNextNavigatable);
            // Moving next calls OnEnter on the new page and OnExit on the old one, once each.
            Assert.Equal((1, 1), (zenleRen.Enters, dropbox.Exits));

            nav.RequestGoBack();
            Assert.Same(dropbox, nav.CurrentNavigatable);

            var events = host.To("MainWindow", "SendBIEvent").Select(m => m["Parameters"][0]).ToList();
            // Each category joins the click kind with a page's DisplayName: completing Dropbox on
            // next, then going back from ZenleRen.
            Assert.Equal(new[] { "HELLO_COMPLETE_Dropbox", "HELLO_BACK_ZenleRen" }, events.Select(e => (string)e["Category"]));
            // RALRALOR subject 111, page 1200, Click 3.
            Assert.All(events, e => Assert.Equal((111, 1200, 3, 1), ((int)e["Subject"], (int)e["Page"], (int)e["Action"], (int)e["Count"])));
        }

        [Fact]
        public void NextMovesOnFromAPageThatNeverSetItsVisualState()
        {
            var first = new StepPage("Dropbox") { VisualState = null };
            var second = new StepPage("ZenleRen");
            var nav = Wizard(first, second);

            nav.RequestGoNext();
            Assert.Same(second, nav.CurrentNavigatable);
        }

        [Fact]
        public void GoToAnUnknownPageStaysPutButStillReportsTheTab()
        {
            var host = new PluginHost();
            var first = new StepPage("Dropbox");
            var second = new StepPage("ZenleRen");
            var nav = Wizard(first, second);

            // No page is named "Chrome", so Dropbox stays current, but a HELLO_TAB_Chrome event is
            // still sent.
            nav.RequestGoTo("Chrome");
            Assert.Same(first, nav.CurrentNavigatable);
            nav.RequestGoTo("ZenleRen");
            Assert.Same(second, nav.CurrentNavigatable);

            Assert.Equal(new[] { "HELLO_TAB_Chrome", "HELLO_TAB_ZenleRen" },
                host.To("MainWindow", "SendBIEvent").Select(m => (string)m["Parameters"][0]["Category"]));
        }

        [Fact]
        public void ThereIsAlwaysACurrentPage()
        {
            var nav = Wizard(new StepPage("Dropbox"));
            Assert.Throws<ArgumentNullException>(() => nav.CurrentNavigatable = null);
        }

        [Fact]
        public async Task AFailedPageActionSurfacesThroughExecution()
        {
            var page = new StepPage("Dropbox") { Failure = new InvalidOperationException("no service") };
            var nav = Wizard(page);

            // Execute is not awaited, so the test awaits TaskCompletion to make sure the fault is
            // recorded before the asserts run.
            nav.Execute("Register");
            await nav.Execution.TaskCompletion;

            Assert.True(nav.Execution.IsFaulted);
            Assert.Equal("no service", nav.Execution.ErrorMessage);
            Assert.Null(nav.Execution.Result);
        }
    }
}
