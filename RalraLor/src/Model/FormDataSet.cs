/*
 * Keeps a keyed set of FormData entries and merges their validation errors into one Errors list
 * for binding. Entries are created on demand: reading or writing the indexer with an unknown key
 * appends a new FormData, so each key appears at most once. A FormData placed in the set through
 * the indexer, Add or on-demand creation reports its Data changes and ValidationRules changes back
 * here, and unless ValidationAfter is true such a change revalidates the whole set. ToDictionary
 * flattens the set to key and Data pairs.
 */
using RalraLor.Common;
using RalraLor.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace RalraLor.Model
{
    internal class FormDataSet : NotifyPropertyChanged
    {
        /// <summary>
        /// Backing list of key and FormData pairs; new entries are only appended through
        /// GetFormDataEntry, which keeps keys unique.
        /// </summary>
        private ObservableCollection<ObservableKeyValuePair<string, FormData>> _InternalEntries
        {
            get { return GetValue(() => _InternalEntries); }
            set { SetValue(() => _InternalEntries, value); }
        }

        /// <summary>
        /// Getting Properties.
        /// </summary>
        public ReadOnlyObservableCollection<ObservableKeyValuePair<string, FormData>> Entries
        { get { return new ReadOnlyObservableCollection<ObservableKeyValuePair<string, FormData>>(_InternalEntries); } }
        /// <summary>
        /// Keys and Values are lazy projections that are evaluated again on each enumeration, in
        /// insertion order.
        /// </summary>
        public IEnumerable<string> Keys
        { get { return _InternalEntries.Select(entry => entry.Key); } }
        public IEnumerable<FormData> Values
        { get { return _InternalEntries.Select(entry => entry.Value); } }

        /// <summary>
        /// Indexer for get and set entry.
        /// </summary>
        public FormData this[string key]
        {
            // Reading an absent key does not return null: it appends a fresh FormData under that
            // key and returns it.
            get { return GetFormDataEntry(key).Value; }
            set
            {
                if (value != null)
                {
                    // Removing before adding leaves exactly one subscription even when the same
                    // FormData is assigned twice, so one change does not validate twice.
                    value.PropertyChanged -= OnFormDataPropertyChanged;
                    value.PropertyChanged += OnFormDataPropertyChanged;
                    value.ValidationRules.CollectionChanged -= OnFormDataValidationRulesCollectionChanged;
                    value.ValidationRules.CollectionChanged += OnFormDataValidationRulesCollectionChanged;
                }
                // Replaces the value inside the existing pair, so the key keeps its position; a
                // missing key is first created with a default FormData.
                GetFormDataEntry(key).Value = value;
                // Assigning null skips validation; otherwise the whole set is revalidated unless
                // ValidationAfter defers it.
                if (value != null && !ValidationAfter)
                    Validate();
            }
        }


        /// <summary>
        /// Validation.
        /// </summary>
        public bool HasErrors { get { return Errors.Count() > 0; } }
        public bool NoErrors { get { return !HasErrors; } }
        public ObservableCollection<string> Errors
        {
            get { return GetValue(() => Errors); }
            private set { SetValue(() => Errors, value); }
        }
        /// <summary>
        /// When true, changes to values, their Data or their rules no longer run Validate
        /// automatically.
        /// </summary>
        public bool ValidationAfter
        {
            get { return GetValue(() => ValidationAfter); }
            set { SetValue(() => ValidationAfter, value); }
        }

        public FormDataSet()
        {
            _InternalEntries = new ObservableCollection<ObservableKeyValuePair<string, FormData>>();
            // Every add or remove on the list raises change notifications for Entries, Keys and
            // Values.
            _InternalEntries.CollectionChanged += OnInternalEntriesCollectionChanged;
            Errors = new ObservableCollection<string>();
        }

        private void OnInternalEntriesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged("Entries");
            OnPropertyChanged("Keys");
            OnPropertyChanged("Values");
        }

        /// <summary>
        /// Adding an entry manually.
        /// </summary>
        public void Add(string key, FormData data)
        {
            if (key == null)
                throw new ArgumentNullException("key");
            if (data == null)
                throw new ArgumentNullException("data");

            // Unlike the indexer setter, Add does not revalidate; Errors updates on the next Data
            // or rule change.
            data.PropertyChanged -= OnFormDataPropertyChanged;
            data.PropertyChanged += OnFormDataPropertyChanged;
            data.ValidationRules.CollectionChanged -= OnFormDataValidationRulesCollectionChanged;
            data.ValidationRules.CollectionChanged += OnFormDataValidationRulesCollectionChanged;

            GetFormDataEntry(key).Value = data;
        }

        /// <summary>
        /// Deleting an entry.
        /// </summary>
        public bool Remove(string key)
        {
            // Returns false for an absent key instead of letting GetFormDataEntry create it.
            if (!ContainsKey(key))
                return false;

            return _InternalEntries.Remove(GetFormDataEntry(key));
        }

        private bool ContainsKey(string key)
        {
            // Uses static Equals, so string keys match by ordinal value and a null key matches a
            // null key.
            int count = _InternalEntries.Count;
            for (int i = 0; i < count; i++)
                if (Equals(_InternalEntries[i].Key, key))
                    return true;

            return false;
        }

        /// <summary>
        /// Retrieving an entry from the collection
        /// or creating a new one if it does not exist.
        /// </summary>
        private ObservableKeyValuePair<string, FormData> GetFormDataEntry(string key)
        {
            if (!ContainsKey(key))
            {
                // The placeholder gets the same handlers as supplied values, so its changes also
                // revalidate the set.
                var formData = new FormData();
                formData.PropertyChanged += OnFormDataPropertyChanged;
                formData.ValidationRules.CollectionChanged += OnFormDataValidationRulesCollectionChanged;
                _InternalEntries.Add(new ObservableKeyValuePair<string, FormData>(key, formData));
            }

            // After the check above a match always exists, so FirstOrDefault does not yield null
            // here.
            return _InternalEntries.FirstOrDefault(entry => Equals(entry.Key, key));
        }

        /// <summary>
        /// Validating all entries in collection.
        /// </summary>
        private void Validate()
        {
            // Rebuilds Errors from scratch in entry order; each FormData validates itself and its
            // errors are appended, so two entries with one error each give an Errors count of 2.
            Errors.Clear();
            foreach (var entry in _InternalEntries)
            {
                var formData = entry.Value;
                formData.Validate();
                foreach (var error in formData.Errors)
                    Errors.Add(error);
            }
            // HasErrors and NoErrors are computed properties, so they are announced by name after
            // the list is refilled.
            OnPropertyChanged("HasErrors");
            OnPropertyChanged("NoErrors");
        }

        private void OnFormDataPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a change of the Data property revalidates; other FormData property changes are
            // ignored.
            if (e.PropertyName == "Data" && !ValidationAfter)
                Validate();
        }

        private void OnFormDataValidationRulesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (!ValidationAfter)
                Validate();
        }

        /// <summary>
        /// Converting to Dictionary to use in Service.
        /// </summary>
        public Dictionary<string, object> ToDictionary()
        {
            // Keys are unique, so the conversion meets no duplicate key; each value is the entry's
            // Data, not the FormData itself.
            return Entries.ToDictionary(okv => okv.Key, okv => okv.Value.Data);
        }

        /// <summary>
        /// Refresh FormDataListEntry
        /// </summary>
        public void ClearAllDataSet()
        {
            // Walks backwards because each Remove shrinks the list and shifts the later indexes.
            for (int i = Entries.Count - 1; i >= 0; i--)
            {
                string key = Entries[i].Key;
                this.Remove(key);
            }
            // With no entries left this empties Errors and announces HasErrors as false, even when
            // ValidationAfter is true.
            Validate();
        }
    }
}
