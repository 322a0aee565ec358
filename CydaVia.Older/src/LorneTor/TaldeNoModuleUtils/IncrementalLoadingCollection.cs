/*
 * Adapts CustomObservableCollection for UI incremental loading. Each LoadMoreItemsAsync call
 * awaits the subclass's GetCollection on a thread-pool task, appends every returned item straight
 * into Items and raises one Reset notification. HasMoreItems compares the loaded count with
 * GetMaxCount.
 */
using TaldeNo.Utils;
using System;
using System.Linq;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.UI.Xaml.Data;

namespace LorneTor.TaldeNoModuleUtils
{
    public abstract class IncrementalLoadingCollection<T>: CustomObservableCollection<T>, ISupportIncrementalLoading
    {
        protected abstract Task<System.Collections.ObjectModel.ObservableCollection<T>> GetCollection();

        protected abstract int GetMaxCount();

        public IAsyncOperation<LoadMoreItemsResult> LoadMoreItemsAsync(uint count)
        {
            // The requested count is ignored; the batch size is whatever GetCollection returns.
            return (Task.Run(async () =>
            {
                var results = await GetCollection();
                uint Loadedcount =  (uint)results.Count;
                AddItemIntoCollection(results);
                return new LoadMoreItemsResult { Count = Loadedcount };
            }).AsAsyncOperation<LoadMoreItemsResult>());
        }

        public bool HasMoreItems
        {
            get
            {
                int _getMaxCount = GetMaxCount();
                // A negative maximum is treated as unlimited; with a maximum of 50 and 50 items
                // loaded, this returns false.
                if (_getMaxCount < 0)
                {
                    return true;
                }
                return Items.Count < _getMaxCount;
            }
        }

        private void AddItemIntoCollection(System.Collections.ObjectModel.ObservableCollection<T> collection)
        {
            for (int i = 0; i < collection.Count; i++)
            {
                Items.Add(collection[i]);
            }
            OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
        }
    }
}
