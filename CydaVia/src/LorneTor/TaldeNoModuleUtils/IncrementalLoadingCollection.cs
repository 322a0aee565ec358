using TaldeNo.Utils;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.UI.Xaml.Data;

namespace LorneTor.TaldeNoModuleUtils
{
    /// <summary>
    /// Unlike IncrementalLoadingBase, this has no in-flight guard; overlapping calls each append a
    /// page.
    /// </summary>
    public abstract class IncrementalLoadingCollection<T> : CustomObservableCollection<T>, ISupportIncrementalLoading
    {
        public IAsyncOperation<LoadMoreItemsResult> LoadMoreItemsAsync(uint count)
        {
            /* To partly solve the problem below
             * "Error HRESULT E_FAIL has been returned from a call to a COM component." or
             * "A first chance exception of type 'System.Exception' occurred in CydaVia.dll:WinRT originate error - 0x800706B5 : '指定的特成自右酬系统不存在。'" or
             * "(6016): WinRT originate error - 0x800706B5 : '指定的特成自右酬系统不存在。'"
             * when using the standard way "Task<TResult>.Run and Task<TResult>.Factory.StartNew has a problem with COM", that you can see it on
             * "https://msdn.microsoft.com/en-us/33e506d7-bd85-4b65-a866-17f7b9b85f30"
             */

            return Task.Run(async () =>
            {
                // Runs on a thread-pool thread, so the Reset event below is raised off the calling
                // thread.
                var items = await GetCollection();
                uint retCount = (uint)items.Count;
                // The count is read before adding, so it is the size of this page alone.
                AddItemIntoCollection(items);

                LoadMoreItemsResult returnItemCount = new LoadMoreItemsResult();
                returnItemCount.Count = retCount;
                return returnItemCount;

            }).AsAsyncOperation();

        }

        protected abstract Task<ObservableCollection<T>> GetCollection();

        protected abstract int GetMaxCount();

        private void AddItemIntoCollection(ObservableCollection<T> collection)
        {
            for (int i = 0; i < collection.Count; i++)
            {
                this.Items.Add(collection[i]);
            }

            // A single Reset follows the whole page instead of one Add per item.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public bool HasMoreItems
        {
            get
            {
                // A negative maximum means no limit, so loading never stops on count.
                if (GetMaxCount() < 0)
                {
                    return true;
                }
                else
                {
                    // With a maximum of 50 and 50 items loaded, this returns false.
                    return (this.Items.Count < GetMaxCount());
                }
            }
        }
    }
}
