/*
 * Wraps one form field's value together with its validation state. Setting Data, or changing the
 * rule list, marks the field dirty. Validate reruns the rules only while the field is dirty and
 * replaces Errors with the messages of failing rules. It then raises change notifications for
 * Errors, HasErrors and NoErrors whether or not it reran.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using RalraLor.Common;

namespace RalraLor.Model
{
    class FormData : NotifyPropertyChanged
    {
        public object Data
        {
            get { return GetValue(() => Data); }
            set { SetValue(() => Data, value); }
        }

        public bool HasValue
        {
            get { return Data != null; }
        }

        public bool IsDirty
        {
            get { return GetValue(() => IsDirty); }
            set { SetValue(() => IsDirty, value); }
        }

        public bool HasSet
        {
            get { return GetValue(() => HasSet); }
            private set { SetValue(() => HasSet, value); }
        }

        public bool HasErrors
        {
            // Derived from Errors, so bindings learn of changes only when Validate raises its
            // notification.
            get { return this.Errors.Count() > 0; }
        }

        public bool NoErrors
        {
            get { return !this.HasErrors; }
        }

        public ErrorMessageCollection Errors
        {
            get { return GetValue(() => Errors); }
            private set { SetValue(() => Errors, value); }
        }

        public ValidationRuleCollection ValidationRules
        {
            get { return GetValue(() => ValidationRules); }
            private set { SetValue(() => ValidationRules, value); }
        }

        public void Validate()
        {
            // When the field is not dirty, the earlier errors stay and no rule runs. Calling
            // Validate twice in a row evaluates the rules once.
            if(this.IsDirty)
            {
                this.Errors.Clear();
                foreach(var rule in this.ValidationRules)
                {
                    if(!rule.IsValid(this.Data))
                    {
                        this.Errors.Add(rule.ErrorMessage);
                    }
                }
                this.IsDirty = false;
            }
            OnPropertyChanged("Errors");
            OnPropertyChanged("HasErrors");
            OnPropertyChanged("NoErrors");
        }

        public FormData()
           : this(null)
        {
        }

        public FormData(object value)
        {
            this.Data = value;
            this.ValidationRules = new ValidationRuleCollection();
            this.Errors = new ErrorMessageCollection();
            // The handler listens to this object's own PropertyChanged. The constructor's Data
            // assignment runs before it is attached, so that value does not set HasSet or IsDirty.
            this.PropertyChanged += new PropertyChangedEventHandler(this.OnDataChanged);
            this.ValidationRules.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(this.OnValidationRulesCollectionChanged);
        }

        public override string ToString()
        {
            // Convert.ToString returns an empty string for null Data.
            return Convert.ToString(this.Data);
        }

        private void OnDataChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a Data change counts. HasValue is derived from Data, so it is raised here by
            // hand.
            if(e.PropertyName == "Data")
            {
                this.HasSet = true;
                this.IsDirty = true;
                OnPropertyChanged("HasValue");
            }
        }

        private void OnValidationRulesCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Any rule added or removed forces the next Validate to rerun, even if the value is
            // unchanged.
            this.IsDirty = true;
        }
    }
}
