/*
 * Gives XAML list controls a non-generic list that grows on demand. The control calls the public
 * LoadMoreItemsAsync, which wraps the private task-based overload in a WinRT async operation. That
 * overload asks the subclass for the next batch through LoadMoreItemsOverrideAsync, appends the
 * batch to the backing list and raises one Add notification per new item. HasMoreItems defers to
 * HasMoreItemsOverride. The IList members forward straight to the backing list and raise no change
 * events of their own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.UI.Xaml.Data;
using System.Runtime.InteropServices.WindowsRuntime;
using CydaVia;

namespace LorneTor
{
    public abstract class IncrementalLoadingBase<T> : IList, ISupportIncrementalLoading, INotifyCollectionChanged
    {
        private const string className = "IncrementalLoadingBase";

        /// <summary>
        /// Backing store for all items; each loaded batch is appended at its end.
        /// </summary>
        List<T> _storage = new List<T>();

        public IAsyncOperation<LoadMoreItemsResult> LoadMoreItemsAsync(uint count)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "LoadMoreItemsAsync");
            if (_busy)
            {
                MetroEventSource.Log.FunctionException(className, "InvalidOperationException", "Only one operation in flight at a time", "LoadMoreItemsAsync");
            }
            _busy = true;
            MetroEventSource.Log.FunctionReturn(className, 0, "LoadMoreItemsAsync");
            // AsyncInfo.Run passes the operation's cancellation token in as c, so a cancel from
            // the control reaches the subclass loader.
            return AsyncInfo.Run(c => LoadMoreItemsAsync(c, count));

        }

        async Task<LoadMoreItemsResult> LoadMoreItemsAsync(CancellationToken c, uint count)
        {
            try
            {
                var items = await LoadMoreItemsOverrideAsync(c, count);
                // Read before AddRange, so it is the index of the first new item. For example,
                // with 20 items stored and 10 loaded, notifications cover indices 20 through 29.
                var baseIndex = _storage.Count;

                _storage.AddRange(items);

                NotifyOfInsertedItems(baseIndex, items.Count);
                MetroEventSource.Log.FunctionReturn(className, 0, "LoadMoreItemsAsync");

                return new LoadMoreItemsResult { Count = (uint)items.Count };
            }
            finally
            {
                // Runs on success, exception or cancellation, so _busy is always cleared and a
                // later load can start even after a failed one.
                MetroEventSource.Log.FunctionReturn(className, 1, "LoadMoreItemsAsync");
                _busy = false;
            }
        }

        /// <summary>
        /// Must not return null, because its Count and AddRange are used directly. An empty list is
        /// accepted and reports a count of 0.
        /// </summary>
        protected abstract Task<IList<T>> LoadMoreItemsOverrideAsync(CancellationToken c, uint count);
        protected abstract bool HasMoreItemsOverride();

        public bool HasMoreItems
        {
            get { return HasMoreItemsOverride(); }
        }

        private void NotifyOfInsertedItems(int baseIndex, int count)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "NotifyOfInsertedItems");
            // With no subscribers nothing is raised, and the items are already stored.
            if (CollectionChanged == null)
            {
                MetroEventSource.Log.FunctionReturn(className, 0, "NotifyOfInsertedItems");
                return;
            }

            // Raises one Add event per item, each carrying the item and its absolute index in the
            // backing list.
            for (int i = 0; i < count; i++)
            {
                var args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, _storage[i + baseIndex], i + baseIndex);
                CollectionChanged(this, args);
            }
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "NotifyOfInsertedItems");
        }

        /// <summary>
        /// Reads _storage[index], so it must be called before the item is actually removed.
        /// </summary>
        private void NotifyOfRemovedItems(int index)
        {
            if (CollectionChanged == null)
                return;
            var args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, _storage[index], index);
            CollectionChanged(this, args);
        }

        public int Add(object value)
        {
            return ((IList)_storage).Add(value);
        }

        public void Clear()
        {
            ((IList)_storage).Clear();
        }

        public bool Contains(object value)
        {
            return ((IList)_storage).Contains(value);
        }

        public int IndexOf(object value)
        {
            return ((IList)_storage).IndexOf(value);
        }

        public void Insert(int index, object value)
        {
            ((IList)_storage).Insert(index, value);
        }

        public bool IsFixedSize
        {
            get { return false; }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public void Remove(object value)
        {
            ((IList)_storage).Remove(value);
        }

        public void RemoveAt(int index)
        {
            ((IList)_storage).RemoveAt(index);
        }

        public object this[int index]
        {
            get
            {
                return ((IList)_storage)[index];
            }
            set
            {
                ((IList)_storage)[index] = value;
            }
        }

        public int Count
        {
            get { return ((ICollection)_storage).Count; }
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        public object SyncRoot
        {
            get { return ((ICollection)_storage).SyncRoot; }
        }

        public void CopyTo(Array array, int index)
        {
            ((ICollection)_storage).CopyTo(array, index);
        }

        public IEnumerator GetEnumerator()
        {
            return ((IEnumerable)_storage).GetEnumerator();
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Set to true by the public LoadMoreItemsAsync and reset by the load's finally block.
        /// </summary>
        bool _busy = false;

    }
}
