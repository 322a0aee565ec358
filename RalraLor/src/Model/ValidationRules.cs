/*
 * Defines validation rules that test one value and carry an error message, plus a collection that
 * builds them fluently. The base rule accepts every value; ValidationAttributeRule delegates to a
 * DataAnnotations attribute, and the private match rule compares against a value fetched at check
 * time. Each builder method adds one rule and returns the same collection, so calls can be
 * chained.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Windows.Controls;

namespace RalraLor.Model
{
    /// <summary>
    /// Base Class of the IValidationRule.
    /// You can override IsValid when implmenting a new rule.
    /// </summary>
    internal class ValidationRule : IValidationRule
    {
        public string ErrorMessage { get; }

        public ValidationRule(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }

        /// <summary>
        /// Accepts every value unless a subclass overrides it.
        /// </summary>
        protected virtual bool IsValid(object value) { return true; }
        /// <summary>
        /// The explicit interface implementation forwards to the protected virtual, so subclasses
        /// override IsValid without making it public.
        /// </summary>
        bool IValidationRule.IsValid(object value) { return IsValid(value); }
    }

    /// <summary>
    /// Class for validating DataAnnotationValidationAttrobute.
    /// </summary>
    internal class ValidationAttributeRule : ValidationRule
    {
        public ValidationAttribute Attribute { get; set; }

        /// <summary>
        /// The message is copied from the attribute once; replacing Attribute later does not change
        /// ErrorMessage.
        /// </summary>
        public ValidationAttributeRule(ValidationAttribute attribute) : base(attribute.ErrorMessage)
        {
            Attribute = attribute;
        }

        protected override bool IsValid(object value)
        {
            var attribute = Attribute;
            return attribute.IsValid(value);
        }
    }

    /// <summary>
    /// Collection Class {Required / StringLength / EMail / True / Match} are provided.
    /// </summary>
    internal class ValidationRuleCollection : ObservableCollection<IValidationRule>
    {
        public ValidationRuleCollection Required(string errorMessage)
        {
            // With the default RequiredAttribute settings, null, empty and whitespace-only strings
            // fail.
            Add(new ValidationAttributeRule(new RequiredAttribute { ErrorMessage = errorMessage }));
            return this;
        }

        public ValidationRuleCollection StringLength(int min, int max, string errorMessage)
        {
            // Max goes to the constructor and min to MinimumLength; a null value passes this rule,
            // so pair it with Required when a value must be given.
            Add(new ValidationAttributeRule(new StringLengthAttribute(max) { MinimumLength = min, ErrorMessage = errorMessage }));
            return this;
        }

        public ValidationRuleCollection EMail(string errorMessage)
        {
            Add(new ValidationAttributeRule(new ValidEmail() { ErrorMessage = errorMessage }));
            return this;
        }
        public ValidationRuleCollection True(string errorMessage)
        {
            // A boolean range from true to true, so only true passes; an unchecked box gives false
            // and fails.
            Add(new ValidationAttributeRule(new RangeAttribute(typeof(bool), "true", "true") { ErrorMessage = errorMessage }));
            return this;
        }

        public ValidationRuleCollection Match(Func<object> compare, string errorMessage)
        {
            Add(new MatchValidationRule(compare) { ErrorMessage = errorMessage });
            return this;
        }

        private class MatchValidationRule : IValidationRule
        {
            public Func<object> CompareFunc { get; }
            public string ErrorMessage { get; set; }
            public MatchValidationRule(Func<object> func) { CompareFunc = func; }
            /// <summary>
            /// CompareFunc runs on every check, so it reads the other value as it is at that
            /// moment; static Equals treats two nulls as a match.
            /// </summary>
            bool IValidationRule.IsValid(object value) { return Equals(CompareFunc.Invoke(), value); }
        }
    }
}
