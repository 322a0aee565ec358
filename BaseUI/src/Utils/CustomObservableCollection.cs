/*
 * Appends ranges to an observable collection with one change notification per call rather than one
 * per item, and defines the EventSource the collection logs to before it throws on bad arguments.
 * Both AddRange overloads add straight to the inner Items list, which raises nothing. They then
 * announce Count, the indexer and a Reset, so listeners re-read the whole list once.
 */
using System.Diagnostics.Tracing;

namespace BaseUI.Utils
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    //CustomObservableCollection
    public class CSObservableCollection<T>:ObservableCollection<T>//Support ObservableCollection AddRang
    {
        private const string ClassName = "CustomObservableCollection";
        public CSObservableCollection() : base() { }
        public CSObservableCollection(IEnumerable<T> collection) : base(collection) { }
        /// <summary>
        /// 將連續物件集合加入到當前集合結尾，並發揮已完成更新事件
        /// </summary>
        /// <param name="collection">需要被新增到當前集合的連續物件集合</param>
        public void AddRange(IEnumerable<T> collection)
        {
            if (collection == null)
            {
                // Log
                MetroEventSource.Log.FunctionReturn(ClassName);
                // Logged before the throw, so the trace shows the FunctionReturn event with
                // ReturnNum 0 and AddRange as the caller name.
                throw new ArgumentNullException("collection");
            }
            foreach (var i in collection) { Items.Add(i); }
            // These notifications and the Reset are raised even when nothing was added, for
            // example for an empty source.
            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
        }
        public void AddRange(ObservableCollection<T> collection, int startIndex, int size)
        {
            if (collection == null)
            {
                // Log
                MetroEventSource.Log.FunctionReturn(ClassName);
                throw new ArgumentNullException("collection");
            }
            // A start outside the source or a size of 0 is logged with ReturnNum 1 and rejected; a
            // negative size passes this check, copies nothing and still raises Reset.
            if (startIndex >= collection.Count || startIndex < 0 || size == 0)// Error detect
            {
                // Log
                MetroEventSource.Log.FunctionReturn(ClassName, 1);
                throw new ArgumentOutOfRangeException("size error");
            }
            // Copies at most size items and stops at the source's end: with 5 source items,
            // startIndex 3 and size 10, only items 3 and 4 are appended.
            for (int j = startIndex; j < startIndex + size && j < collection.Count; j++)
            {
                Items.Add(collection[j]);
            }
            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
        }
    }

    public class MetroEventSource : EventSource
    {
        public static MetroEventSource Log = new MetroEventSource();
        /// <summary>
        /// Each attribute's event ID must match the ID passed to WriteEvent; in the message, {0} is
        /// the class, the last placeholder is the caller name filled in by CallerMemberName, and
        /// the placeholders between them are the other arguments in order.
        /// </summary>
        [Event(6, Message = "<{0}><{2}()><{1}>")]
        public void FunctionInAndOut(string ClassName, InAndOut inandout, [System.Runtime.CompilerServices.CallerMemberName] string FunctionName = null)
        {
            WriteEvent(6, ClassName, inandout, FunctionName);
        }
        [Event(7, Message = "<{0}><{2}()><Return{1}>")]
        public void FunctionReturn(string ClassName, int ReturnNum = 0, [System.Runtime.CompilerServices.CallerMemberName] string FunctionName = null)
        {
            WriteEvent(7, ClassName, ReturnNum, FunctionName);
        }
        [Event(8, Message = "<{0}><{3}()><Exception><{1}><{2}>")]
        public void FunctionException(string ClassName, string ErrorMessage, string ErrorStackTrace, [System.Runtime.CompilerServices.CallerMemberName] string FunctionName = null)
        {
            WriteEvent(8, ClassName, ErrorMessage, ErrorStackTrace, FunctionName);
        }
        [Event(9, Message = "<{0}><{2}()><{1}>")]
        public void FunctionInner(string ClassName, string ParameterValue, [System.Runtime.CompilerServices.CallerMemberName] string FunctionName = null)
        {
            WriteEvent(9, ClassName, ParameterValue, FunctionName);
        }
    }
}
