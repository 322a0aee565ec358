/*
 * Loads the related-FAQ list and reports each stage through events instead of touching any view,
 * so a page can subscribe and update itself. FindDefaultList raises ShowLoadingView, fetches
 * through GetRelativeFaqApi and parses with RelativeFaqItemParser, then raises ShowDefaultList and
 * HideNoDataView. Any failure raises ShowNoDataView instead. HideLoadingView is raised in every
 * case, and each event is skipped when it has no subscriber.
 */
using CydaVia;
using CydaVia.Api;
using CustomerSupport.Faq.Api;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Windows.Data.Json;

namespace CustomerSupport.Faq
{
    class RelativeFaqListPresenter
    {
        string ClassName = "CustomerSupport.RelativeFaqListPresenter";

        public delegate void ShowLoadingViewEventHandler();
        public event ShowLoadingViewEventHandler ShowLoadingView;

        public delegate void HideLoadingViewEventHandler();
        public event HideLoadingViewEventHandler HideLoadingView;

        public delegate void ShowNoDataViewEventHandler();
        public event ShowNoDataViewEventHandler ShowNoDataView;

        public delegate void HideNoDataViewEventHandler();
        public event HideNoDataViewEventHandler HideNoDataView;

        public delegate void ShowDefaultListEventHandler(ObservableCollection<RelativeFaqItem> list);
        public event ShowDefaultListEventHandler ShowDefaultList;
        
        public async Task FindDefaultList()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "FindDefaultList");
            try
            {
                ShowLoadingView?.Invoke();

                JsonObject jObj = await ApiUtility.GetResults<JsonObject>(new GetRelativeFaqApi());
                ShowDefaultList?.Invoke(RelativeFaqItem.RelativeFaqItemParser.Execute(jObj));
                HideNoDataView?.Invoke();
            }
            catch (Exception)
            {
                ShowNoDataView?.Invoke();
            }
            finally
            {
                HideLoadingView?.Invoke();
            }
            // Reached after a success or a caught failure, because exceptions from the fetch and
            // parse do not leave the try block.
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "FindDefaultList");
        }
    }
}
