/*
 * Extends ObservableCollection with bulk appends. These write to the inner Items list directly, so
 * no per-item notifications fire. Each call then raises a single Reset event, and bound views
 * refresh once per batch.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using CydaVia;

namespace TaldeNo.Utils
{
    /// <summary>
    /// ObservableCollection which sends CollectionChanged event after AddRange
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class CustomObservableCollection<T> : ObservableCollection<T>
    {
        private const string ClassName = "CustomObservableCollection";
        public CustomObservableCollection()
            : base()
        { }

        public CustomObservableCollection(IEnumerable<T> collection) : base(collection)
        {

        }

        public void AddRange(IEnumerable<T> collection)
        {
            if (collection == null)
            {
                MetroEventSource.Log.FunctionReturn(ClassName, 0, "AddRange");
                throw new ArgumentNullException("collection");
            }

            // Items.Add goes around InsertItem, so no Add event or reentrancy check happens for
            // each item.
            foreach (var item in collection)
            {
                this.Items.Add(item);
            }
            // Reset is raised even when the input sequence was empty.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public void AddRange(ObservableCollection<T> collection, int startIndex, int size)
        {
            if (collection == null)
            {
                MetroEventSource.Log.FunctionReturn(ClassName, 0, "AddRange");
                throw new ArgumentNullException("collection");
            }

            if (startIndex >= collection.Count || startIndex < 0 || size == 0)
            {
                MetroEventSource.Log.FunctionReturn(ClassName, 1, "AddRange");
                throw new ArgumentOutOfRangeException("size error");
            }

            // A size that runs past the end is clamped to what remains. With 10 items, startIndex
            // 7 and size 5, only indices 7 to 9 are copied.
            if (collection.Count - startIndex < size)
            {
                size = collection.Count - startIndex;
            }

            for (int i = startIndex; i < startIndex + size; i++)
            {
                this.Items.Add(collection[i]);
            }
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

    }
}
