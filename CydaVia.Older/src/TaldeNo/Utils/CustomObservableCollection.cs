/*
 * Extends ObservableCollection with bulk appends that write to the protected Items list directly,
 * skipping per-item notifications, and then raise a single Reset event, so listeners get one Reset
 * instead of one Add per item. The ranged overload copies a slice of another collection.
 */
using CydaVia;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Windows.UI.Xaml.Data;

namespace TaldeNo.Utils
{
    public class CustomObservableCollection<T> : ObservableCollection<T>
    {
        private const string ClassName = "CustomObservableCollection";
        public CustomObservableCollection()
            : base()
        {
        }

        public CustomObservableCollection(IEnumerable<T> collection)
            : base(collection)
        {
        }

        public void AddRange(IEnumerable<T> collection)
        {
            if (collection == null)
            {
                MetroEventSource.Log.FunctionReturn(ClassName, 0, "AddRange");
                // Nothing is added or raised when the source is null.
                throw new System.ArgumentNullException("collection");
            }

            // add each item into back field collection
            foreach (T item in collection)
            {
                Items.Add(item);
            }

            // notify
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public void AddRange(ObservableCollection<T> collection, int startIndex, int size)
        {
            if (collection == null)
            {
                MetroEventSource.Log.FunctionReturn(ClassName, 0, "AddRange");
                throw new System.ArgumentNullException("collection");
            }

            // Rejects a start index outside the source and a zero size; a negative size passes
            // this check, adds nothing because the loop bound falls below startIndex, yet still
            // raises Reset.
            if (startIndex >= collection.Count || startIndex < 0 || size == 0)
            {
                MetroEventSource.Log.FunctionReturn(ClassName, 1, "AddRange");
                throw new System.ArgumentOutOfRangeException("size error");
            }

            // With a source of 5, startIndex 3 and size 10, size becomes 5 and the loop's i <
            // collection.Count test stops after indexes 3 and 4, so two items are added.
            if (collection.Count < size)
            {
                // return the whole collection if input size is bigger
                size = collection.Count;
            }

            // add back size item into back field collection
            for (int i = startIndex; i < startIndex + size && i < collection.Count; i++)
            {
                Items.Add(collection[i]);
            }

            //notify
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
