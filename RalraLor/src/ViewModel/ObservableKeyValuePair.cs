/*
 * Holds one key and one value as change-notifying properties, so a bound view can follow edits to
 * a single dictionary entry, and converts back to a plain KeyValuePair when needed.
 */
using System.Collections.Generic;
using RalraLor.Common;

namespace RalraLor.ViewModel
{
    public class ObservableKeyValuePair<TKey, TValue> : NotifyPropertyChanged
    {
        public TKey Key { get => GetValue(() => Key); set => SetValue(() => Key, value); }
        public TValue Value { get => GetValue(() => Value); set => SetValue(() => Value, value); }

        public ObservableKeyValuePair(TKey key, TValue value)
        {
            Key = key;
            Value = value;
        }

        public ObservableKeyValuePair(KeyValuePair<TKey, TValue> kv) : this(kv.Key, kv.Value) { }

        public static explicit operator KeyValuePair<TKey, TValue>(ObservableKeyValuePair<TKey, TValue> okv)
        {
            return new KeyValuePair<TKey, TValue>(okv.Key, okv.Value);
        }

        public override string ToString()
        {
            // Formats through the explicit conversion, which gives KeyValuePair's "[key, value]"
            // text.
            return ((KeyValuePair<TKey, TValue>)this).ToString();
        }
    }
}
