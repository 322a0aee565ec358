using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.UI.Xaml.Data;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading;

namespace LorneTor
{
    /// <summary>
    /// Base class for a list that loads its items incrementally. Derived classes override LoadMoreItemsOverrideAsync()
    /// to retrieve a given number of items and HasMoreItemsOverride() to tell whether more items are available.
    /// Call LoadMoreItemsAsync(number of items to be loaded) at least one time to get the initial set of data.
    /// </summary>
    /// <seealso cref="ISupportIncrementalLoading"/>
    public abstract class IncrementalLoadingBase<T> : IList, ISupportIncrementalLoading, INotifyCollectionChanged
    {
        /// <summary>
        /// LoadMoreItemsOverrideAsync is to be implemented in a subclass.
        /// It delivers a number of 'count' items following the items already loaded.
        /// </summary>
        /// <param name="count">The number of records to retrieve. Calling party must must ensure that the number is positive and meaningful</param>
        abstract protected Task<IList<T>> LoadMoreItemsOverrideAsync(CancellationToken c, uint count);

        /// <summary>
        /// Read on every HasMoreItems query, so it should be cheap and have no side effects.
        /// </summary>
        abstract protected bool HasMoreItemsOverride();

        /// <summary>
        /// validates whether there are more items that the IncrementalLoadingCollection can return (ISupportIncrementalLoading-Interface)
        /// </summary>
        public bool HasMoreItems { get { return HasMoreItemsOverride(); } }

        /// <summary>
        /// Set when a load starts and cleared in the finally block, so it stays true only while a
        /// load is running.
        /// </summary>
        private bool _busy = false;
        private List<T> _storage = new List<T>();

        /// <summary>
        /// returns true if the list has a fixed size
        /// </summary>
        public bool IsFixedSize { get { return false; } }

        /// <summary>
        /// This property returns true, if the list is Read-Only
        /// </summary>
        public bool IsReadOnly { get { return true; } }

        /// <summary>
        /// Returns the number of elements that are to be contained in the list
        /// </summary>
        public int Count { get { return _storage.Count; } }

        /// <summary>
        /// Check, whether the list is synchronized: According to documentation, if the list is not synchronized, the return value is "false"
        /// <value>Undefined. Always false</value>
        /// </summary>
        public bool IsSynchronized { get { return false; } }

        /// <summary>
        /// Get the sync root, which is the _storage object 
        /// </summary>
        public object SyncRoot { get { return ((ICollection)_storage).SyncRoot; } }

        /// <param name="index">The list index that the caller wants </param>
        public object this[int index] { get { return _storage[index]; } set { ((IList)_storage)[index] = value; } }

        /// <summary>
        /// LoadMoreItemsAsync(uint ItemsCount) of  Interface ISupportIncrementalLading shall be called by the UI(e.g: list box)
        /// The async methods result of LoadMoreItemsAsync depends on the internal implementation (async method) LoadMoreItemsOverrideAsync.
        /// A call while another operation is in flight is logged.
        /// </summary>
        /// <param name="count">The count of LIST items to be loaded</param>
        /// <see cref="ISupportIncrementalLoading"/>
        public IAsyncOperation<LoadMoreItemsResult> LoadMoreItemsAsync(UInt32 count)
        {
            CydaVia.MetroEventSource.Log.FunctionInAndOut("IncrementalLoadingBase", CydaVia.InAndOut.In, "LoadMoreItemsAsync");

            // A second call while busy is only logged; it still goes on and starts another load.
            if (_busy)
            {
                CydaVia.MetroEventSource.Log.FunctionException("IncrementalLoadingBase", "InvalidOperationException", "Only one operation in flight at a time", "LoadMoreItemsAsync");
            }
            _busy = true;
            // Logged before the async work is started, so this return code does not mean the load
            // has finished.
            CydaVia.MetroEventSource.Log.FunctionReturn("IncrementalLoadingBase", 0, "LoadMoreItemsAsync");    //after in flight code
            // AsyncInfo.Run supplies the CancellationToken that the UI can trigger through the
            // returned operation.
            return AsyncInfo.Run(async (c) => // c is of type CancellationToken
            {
                return await LoadMoreItemsAsync(c, count);
            });
        }

        async Task<LoadMoreItemsResult> LoadMoreItemsAsync(CancellationToken c, uint count) //CancellationToken is a structure
        {
            try
            {
                IList<T> items = await LoadMoreItemsOverrideAsync(c, count);
                // The base index is read only after the awaited load, so it matches the list as it
                // is just before the append.
                var baseIndex = _storage.Count;
                _storage.AddRange(items);

                // Events go out per item after all items are stored, e.g. base 10 and 3 items
                // raise Add at 10, 11 and 12.
                NotifyOfInsertedItems(baseIndex, items.Count);
                CydaVia.MetroEventSource.Log.FunctionReturn("IncrementalLoadingBase", 0, "LoadMoreItemsAsync");
                return new LoadMoreItemsResult { Count = (uint)items.Count };
            }
            finally
            {
                // Runs on success and on failure alike, so the busy flag is always cleared, even
                // when the load throws.
                CydaVia.MetroEventSource.Log.FunctionReturn("IncrementalLoadingBase", 1, "LoadMoreItemsAsync");
                _busy = false;
            }
        }

#region INotifyCollectionChanged Implementation

        /// <summary>
        /// Implements the <see cref="CollectionChanged"/> event of <see cref="INotifyCollectionChanged"/> interface.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Raises one Add event per new item instead of one event for the whole batch.
        /// </summary>
        private void NotifyOfInsertedItems(int baseIndex, int count)
        {
            CydaVia.MetroEventSource.Log.FunctionInAndOut("IncrementalLoadingBase", CydaVia.InAndOut.In, "NotifyOfInsertedItems");
            if (CollectionChanged == null)
            {
                CydaVia.MetroEventSource.Log.FunctionReturn("IncrementalLoadingBase", 0, "NotifyOfInsertedItems");
                return;
            }

            for (int i = 0; i < count; i++)
            {
                var index = i + baseIndex;
                var changedEargs = new NotifyCollectionChangedEventArgs(
                    NotifyCollectionChangedAction.Add,_storage[index],index);
                CollectionChanged(this, changedEargs);
            }
            CydaVia.MetroEventSource.Log.FunctionInAndOut("IncrementalLoadingBase", CydaVia.InAndOut.Out, "NotifyOfInsertedItems");
        }

        /// <summary>
        /// Must be called before the item leaves storage, since it reads _storage[index].
        /// </summary>
        private void NotifyOfRemovedItems(int index)
        {
            if (CollectionChanged == null)
            {
                return;
            }
            var changedEargs = new NotifyCollectionChangedEventArgs(
                NotifyCollectionChangedAction.Remove, _storage[index],index);
            CollectionChanged(this, changedEargs);
        }

#endregion
#region IList Implementation

        #region API to be implemented

        /// <summary>
        /// Append an item to the list
        /// </summary>
        /// <param name="value">The object that is supposed to be appended to the list</param>
        /// <returns>The number of the index that contains the record</returns>
        public int Add(object value)
        {
            // The non-generic IList throws if the value is not of type T.
            return ((IList)_storage).Add(value);
        }

        /// <summary>
        /// Erase all entries from the list
        /// </summary>
        public void Clear()
        {
            // erase all entries in the list so that it is empty
            _storage.Clear();
        }

        /// <summary>
        /// Chheck wether the List contains the item.
        /// </summary>
        /// <param name="value">The item that needs to be cehcked</param>
        /// <returns>True: if the item is available in the list, False otherwise</returns>
        public bool Contains(object value)
        {
            return ((IList)_storage).Contains(value);
        }


        /// <summary>
        /// Retrieve the index for a given item.
        /// </summary>
        /// <param name="value">The item whose index is to be provided in the list</param>
        /// <returns>The index of the item </returns>
        public int IndexOf(object value)
        {
            return ((IList)_storage).IndexOf(value);
        }

        /// <summary>
        /// Insert an item into the list at a particular index.
        /// </summary>
        /// <param name="index">The index within he list where the item is to be inserted</param>
        /// <param name="value">The item that is to be inserted</param>
        public void Insert(int index, object value)
        {
            ((IList)_storage).Insert(index, value);
        }

        /// <summary>
        /// Remove the item from the list.
        /// </summary>
        /// <param name="value">The item that is to be removed from the list</param>
        public void Remove(object value)
        {
            ((IList)_storage).Remove(value);
        }

        /// <summary>
        /// Remove an item at a particular index in the list.
        /// </summary>
        /// <param name="index">The index where the item is to be removed from the List</param>
        public void RemoveAt(int index)
        {
            // No Remove event is raised here, nor by Add, Insert, Remove or Clear.
            _storage.RemoveAt(index);
        }

        /// <summary>
        /// Copy the items of the list into an array starting at a particular index.
        /// </summary>
        /// <param name="array">An array that items are copied to</param>
        /// <param name="index">The starting index for the copy operation. See the method details</param>
        public void CopyTo(Array array, int index)
        {
            ((ICollection)_storage).CopyTo(array, index);
        }

        /// <summary>
        /// Return the collection enumerator. The underlying storage enumerator is used.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return _storage.GetEnumerator();
        }
#endregion
#endregion
    }

}
