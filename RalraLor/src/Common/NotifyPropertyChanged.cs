/*
 * Base class for view models that keeps property values in a dictionary keyed by property name and
 * raises PropertyChanged only when a stored value really changes. Derived properties call GetValue
 * and SetValue either with a name string or with a lambda such as () => Title, whose member name
 * is read from the expression tree. Reading a property that was never set returns the default of
 * its type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace RalraLor.Common
{
    public class NotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName supplies the calling member's name, so a property setter can call this
        /// with no argument.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        { PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName)); }

        /// <summary>
        /// An entry appears only once a value that differs from the current one has been set.
        /// </summary>
        private readonly Dictionary<string, object> _PropertyValues = new Dictionary<string, object>();

        protected T GetValue<T>(Expression<Func<T>> property)
        {
            Expression<Func<T>> PropExp = property;

            if (property == null)
            { throw new ArgumentException("The property is not a valid lambda expression!", "property"); }

            var propertyName = ExtractPropertyName(PropExp);
            return GetValue<T>(propertyName);
        }

        protected T GetValue<T>(string propertyName)
        {
            object outValue;
            if (_PropertyValues.TryGetValue(propertyName, out outValue))
            { return (T)outValue; }
            return default(T);
        }

        protected bool SetValue<T>(Expression<Func<T>> property, T value)
        {
            Expression<Func<T>> PropExp = property;

            if (property == null)
            { throw new ArgumentException("The property is not a valid lambda expression!", "property"); }

            var propertyName = ExtractPropertyName(PropExp);
            return SetValue<T>(propertyName, value);
        }

        protected bool SetValue<T>(string propertyName, T value)
        {
            // The current value counts as default when unset, so setting an unset int property to
            // 0 stores nothing and raises no event.
            if (!EqualityComparer<T>.Default.Equals(GetValue<T>(propertyName), value))
            {
                this._PropertyValues[propertyName] = value;
                // The event fires after the store, so handlers that read the property see the new
                // value.
                OnPropertyChanged(propertyName);
                return true;
            }

            return false;
        }

        private static string ExtractPropertyName(LambdaExpression expression)
        {
            MemberExpression Mexp;
            // A conversion node can wrap the member access, so its operand is taken as the member.
            if (expression.Body is UnaryExpression)
            {
                Mexp = (expression.Body as UnaryExpression).Operand as MemberExpression;
            }
            else
            {
                Mexp = expression.Body as MemberExpression;
            }
            // A lambda whose body is not a member access leaves Mexp null and throws here.
            return Mexp.Member.Name;
        }
    }
}
