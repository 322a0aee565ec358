/*
 * Loads pages of FAQ items for the current model and reports progress to a view through its
 * events. FindDefaultList resets paging to page 1 and raises ShowDefaultList with the parsed
 * items. FindMoreData then fetches the following page and raises ShowMoreData, advancing PageIndex
 * only when that succeeds. Loading, no-data and lock events bracket each request so the view can
 * show spinners and empty states, and can allow the next load. GetModeNameAndFindDefaultList is
 * the entry point that also records the keyword and sort.
 */
using CydaVia;
using CydaVia.Api;
using CustomerSupport.Faq.Api;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using Windows.ApplicationModel.DataTransfer;
using Windows.Data.Json;

namespace CustomerSupport.Faq
{
    public class FaqListPresenter
    {
        private readonly string ClassName = "CustomerSupport.FaqListPresenter";
        /// <summary>
        /// Number of items requested per page in every GetPDFaqApi call.
        /// </summary>
        private const int PageSize = 25;
        /// <summary>
        /// PageIndex is the last page loaded: FindDefaultList resets it to 1 and FindMoreData
        /// advances it only after a successful load.
        /// </summary>
        private int PageIndex = 1;
        /// <summary>
        /// Keyword and sort saved by GetModeNameAndFindDefaultList; FindMoreData takes its own
        /// arguments rather than reading these.
        /// </summary>
        private string keyword = "";
        private string sort = "latest";

        /// <summary>
        /// Read from CustomerSupportPlugin on each access, so each request uses the model name
        /// current at call time.
        /// </summary>
        public static string ModelName => CustomerSupportPlugin.ModelName;

        //show loading view
        public event ShowLoadingViewEventHandler ShowLoadingView;

        public delegate void ShowLoadingViewEventHandler();

        //hide loading view
        public event HideLoadingViewEventHandler HideLoadingView;

        public delegate void HideLoadingViewEventHandler();

        public event ShowNoDataViewEventHandler ShowNoDataView;

        public delegate void ShowNoDataViewEventHandler();

        //hide no data view event handler
        public event HideNoDataViewEventHandler HideNoDataView;

        public delegate void HideNoDataViewEventHandler();

        public event HideDataViewEventHandler HideDataView;

        public delegate void HideDataViewEventHandler();

        public event StopLoadingDataEventHandler StopLoadingData;

        public delegate void StopLoadingDataEventHandler();

        public event ReleaseLoadingLockEventHandler ReleaseLoadingLock;

        public delegate void ReleaseLoadingLockEventHandler();

        public event ShowDefaultListEventHandler ShowDefaultList;

        public delegate void ShowDefaultListEventHandler(ObservableCollection<FaqItem> list);

        public event ShowMoreDataEventHandler ShowMoreData;

        public delegate void ShowMoreDataEventHandler(ObservableCollection<FaqItem> list);


        /// <summary>
        /// Stores keyword and sort, then loads the first page for the plugin's model. Exceptions
        /// that escape FindDefaultList are logged through RootPlugin along with error code
        /// FAQ_Commonquestion_00; the trace events mark entry and exit either way.
        /// </summary>
        public async Task GetModeNameAndFindDefaultList(CustomerSupportRoot RootPlugin,string keyword, string sort)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "GetModeNameAndFindDefaultList");
            try
            {
                this.keyword = keyword;
                this.sort = sort;
                await FindDefaultList(this.keyword, this.sort,CustomerSupportPlugin.ModelName);
            }
            catch(Exception ex)
            {
                RootPlugin.Log("Find default list " + ex.Message + ex.StackTrace);
                RootPlugin.LogError(ErrorCode.FAQ_Commonquestion_00,"FindDefaultList");
            }
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "GetModeNameAndFindDefaultList");
        }

        /// <summary>
        /// Resets PageIndex to 1 before requesting, so a later FindMoreData continues from page 2.
        /// On success the parsed list replaces the view's data and the no-data view is hidden. On
        /// failure the no-data view is shown, the data view is hidden and further loading is
        /// stopped. HideLoadingView runs in every case from finally.
        /// </summary>
        public async Task FindDefaultList(string keyword, string sort, string ModelName)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "FindDefaultList");
            try
            {
                PageIndex = 1;
                ShowLoadingView?.Invoke();
                var json = await ApiUtility.GetResults<JsonObject>(new GetPDFaqApi(ModelName,PageSize, PageIndex, keyword, sort));
                ShowDefaultList?.Invoke(FaqItemParser.Execute(json));
                HideNoDataView?.Invoke();
            }
            catch (Exception ex)
            {
                ShowNoDataView.Invoke();
                HideDataView?.Invoke();
                StopLoadingData?.Invoke();
                CustomerSupportRoot.LogSE(ex, "FindDefaultList:");
            }
            finally
            {
                HideLoadingView?.Invoke();
            }
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "FindDefaultList");
        }
        /// <summary>
        /// Same flow as the overload above, but with empty keyword and sort and the static
        /// ModelName, and the exception is not logged.
        /// </summary>
        public async Task FindDefaultList()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "FindDefaultList");
            try
            {
                PageIndex = 1;
                ShowLoadingView?.Invoke();
                var json = await ApiUtility.GetResults<JsonObject>(new GetPDFaqApi(ModelName, PageSize, PageIndex, "", ""));
                ShowDefaultList?.Invoke(FaqItemParser.Execute(json));
                HideNoDataView?.Invoke();
            }
            catch (Exception)
            {
                ShowNoDataView.Invoke();
                HideDataView?.Invoke();
                StopLoadingData?.Invoke();
            }
            finally
            {
                HideLoadingView?.Invoke();
            }
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "FindDefaultList");
        }

        /// <summary>
        /// This is async void, so callers cannot await it or observe its exceptions; it catches and
        /// logs them itself. Keyword and sort default to empty and latest.
        /// </summary>
        public async void FindMoreData(string keyword = "", string sort = "latest")
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "FindMoreData");
            try
            {
                // Fetches the page after PageIndex, so after a default load at page 1 the first call
                // fetches page 2.
                var json = await ApiUtility.GetResults<JsonObject>(new GetPDFaqApi(ModelName, PageSize, PageIndex + 1, keyword, sort));
                ShowMoreData?.Invoke(FaqItemParser.Execute(json));
                HideNoDataView?.Invoke();
                // PageIndex is incremented only after the parsed items reach ShowMoreData, so a
                // failed fetch or parse leaves it unchanged and the next call asks for the same
                // page. ReleaseLoadingLock is raised only on this success path; a failure raises
                // StopLoadingData instead.
                PageIndex++;
                ReleaseLoadingLock?.Invoke();
            }
            catch (Exception ex)
            {
                StopLoadingData?.Invoke();
                MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "FindMoreData");
            }
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "FindMoreData");
        }
    }
}
