/*
 * Exposes a list of observable key/value pairs as an IDictionary, so bound views see adds and
 * removals through the inherited collection events while other code uses dictionary calls. Every
 * lookup is a linear scan with Comparer that takes the first pair in list order whose key matches.
 * Any change to the list raises PropertyChanged for Keys and Values, and both are rebuilt as fresh
 * lists on each read. Setting the value of an existing key edits that pair in place instead of
 * changing the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace RalraLor.ViewModel
{
    public class ObservableDictionaray<TKey, TValue> : ObservableCollection<ObservableKeyValuePair<TKey, TValue>>, IDictionary<TKey, TValue>
    {
        public IEqualityComparer<TKey> Comparer { get; set; }

        public TValue this[TKey key]
        {
            get
            {
                // A missing key does not throw: TryGetValue leaves value at default, so a missing
                // key reads as 0 for int values and as null for string values.
                TryGetValue(key, out TValue value);
                return value;
            }
            set
            {
                // An existing key keeps its position and only its pair's Value changes, so
                // CollectionChanged is not raised for it; a new key is appended at the end.
                if (ContainsKey(key))
                {
                    GetFirstObservableKeyValuePair(key).Value = value;
                }
                else
                {
                    Add(key, value);
                }
            }
        }

        /// <summary>
        /// This is a snapshot copy in list order, so later changes do not show up in a list that
        /// was already returned.
        /// </summary>
        public ICollection<TKey> Keys => this.Select<ObservableKeyValuePair<TKey, TValue>, TKey>(kv => kv.Key).ToList();

        public ICollection<TValue> Values => this.Select<ObservableKeyValuePair<TKey, TValue>, TValue>(kv => kv.Value).ToList();

        bool ICollection<KeyValuePair<TKey, TValue>>.IsReadOnly => ((ICollection<ObservableKeyValuePair<TKey, TValue>>)this).IsReadOnly;

        public void Add(TKey key, TValue value)
        {
            // Duplicate keys are rejected here, but pairs added through the inherited pair-object
            // Add or Insert skip this check.
            if (ContainsKey(key))
            {
                throw new ArgumentException();
            }

            Add(new ObservableKeyValuePair<TKey, TValue>(key, value));
        }
        
        public void Add(KeyValuePair<TKey, TValue> item) => Add(item.Key, item.Value);

        private ObservableKeyValuePair<TKey, TValue> GetFirstObservableKeyValuePair(TKey key)
        {
            // Comparer is read on every call, so assigning a different comparer later changes how
            // existing keys match.
            return this.FirstOrDefault<ObservableKeyValuePair<TKey, TValue>>(okv => Comparer.Equals(okv.Key, key));
        }

        private IEnumerable<ObservableKeyValuePair<TKey, TValue>> GetAllObservableKeyValuePairs(TKey key)
        {
            return this.Where<ObservableKeyValuePair<TKey, TValue>>(okv => Comparer.Equals(okv.Key, key));
        }

        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            ObservableKeyValuePair<TKey, TValue> pair = GetFirstObservableKeyValuePair(item.Key);
            if (object.Equals(null, pair))
            {
                return false;
            }
            // Values are compared with object.Equals, not with Comparer, which applies only to
            // keys.
            return object.Equals(pair.Value, item.Value);
        }

        public bool ContainsKey(TKey key)
        {
            ObservableKeyValuePair<TKey, TValue> pair = GetFirstObservableKeyValuePair(key);
            return !object.Equals(null, pair);
        }

        public bool Remove(TKey key)
        {
            // ToList gathers the matches before anything is removed, because removing items while
            // the lazy Where is still enumerating would change the list under it. For example, two
            // pairs with key "a" are both removed and true is returned, while no match returns
            // false.
            IEnumerable<ObservableKeyValuePair<TKey, TValue>> Items = GetAllObservableKeyValuePairs(key).ToList();
            foreach (ObservableKeyValuePair<TKey, TValue> item in Items)
            {
                Remove(item);
            }
            return Items.Count() > 0;
        }

        public bool Remove(KeyValuePair<TKey, TValue> item)
        {
            ObservableKeyValuePair<TKey, TValue> pair = GetFirstObservableKeyValuePair(item.Key);
            if (object.Equals(pair, null))
            {
                return false;
            }
            // The pair is removed only when the first match for the key also holds an equal value;
            // later pairs with the same key are never examined.
            if (!object.Equals(pair.Value, item.Value))
            {
                return false;
            }
            return Remove(pair);
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            value = default(TValue);
            ObservableKeyValuePair<TKey, TValue> pair = GetFirstObservableKeyValuePair(key);
            if (object.Equals(pair, null))
            {
                return false;
            }
            value = pair.Value;
            return true;
        }

        void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            int max = Count;
            for (int i = 0; i < max; i++)
            {
                // Copies Count entries in list order into array, starting at arrayIndex, and turns
                // each pair into a plain KeyValuePair.
                array[arrayIndex++] = new KeyValuePair<TKey, TValue>(this[i].Key, this[i].Value);
            }
        }

        IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator()
        {
            return this.Select<ObservableKeyValuePair<TKey, TValue>, KeyValuePair<TKey, TValue>>(okv => new KeyValuePair<TKey, TValue>(okv.Key, okv.Value)).GetEnumerator();
        }

        /// <summary>
        /// The cast selects the comparer overload, because a bare null would be ambiguous with the
        /// dictionary overload.
        /// </summary>
        public ObservableDictionaray() : this((IEqualityComparer<TKey>)null) { }
        public ObservableDictionaray(IDictionary<TKey, TValue> dictionary) : this(dictionary, null) { }

        public ObservableDictionaray(IEqualityComparer<TKey> comparer)
        {
            // A null comparer falls back to the default equality for TKey.
            Comparer = comparer ?? EqualityComparer<TKey>.Default;
            // The handler is attached before any items are added, so the copy loop in the
            // dictionary constructor also raises the Keys and Values notices once per item.
            CollectionChanged += ObservableDictionaray_CollectionChanged;
        }

        public ObservableDictionaray(IDictionary<TKey, TValue> dictionary, IEqualityComparer<TKey> comparer) : this(comparer)
        {
            if (dictionary == null)
            {
                throw new ArgumentNullException("dictionary");
            }
            foreach (KeyValuePair<TKey, TValue> item in dictionary)
            {
                // This goes through the checking Add, so a source whose keys collide under the
                // given comparer throws ArgumentException.
                Add(item.Key, item.Value);
            }
        }

        private void ObservableDictionaray_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged(new PropertyChangedEventArgs("Keys"));
            OnPropertyChanged(new PropertyChangedEventArgs("Values"));
        }
    }
}
