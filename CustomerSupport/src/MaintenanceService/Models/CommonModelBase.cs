/*
 * Exposes named values as dynamic members that raise property-change notifications. A subclass
 * that returns a non-blank resource base name gets one dictionary entry per name from
 * GetTextMemberNames, each filled with text from StringGetter. After construction, dynamic writes
 * and SetDynamicMember only replace values of names already registered. SetTextMembers refreshes
 * those same names through that path, so listeners are notified.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using CydaVia;
using CustomerSupport.Utils;

namespace CustomerSupport.MaintenanceService.Models
{
    class CommonModelBase : DynamicObject, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void NotifyPropertyChanged([CallerMemberName] String propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        protected List<string> m_DynamicMemberNames = new List<string>();
        /// <summary>
        /// Holds the current value of each dynamic member. A name exists here only after
        /// InitializeTextMembers has added it.
        /// </summary>
        protected Dictionary<string, object> m_DynamicMemberDictionary = new Dictionary<string, object>();
        /// <summary>
        /// InitializeTextMembers calls virtual methods, so derived overrides run before the derived
        /// constructor body does. Those overrides can only rely on static data.
        /// </summary>
        public CommonModelBase()
        {
            //Get Text From Resource String
            InitializeTextMembers();
        }

        public override IEnumerable<string> GetDynamicMemberNames()
        {
            return m_DynamicMemberNames;
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            // An unknown name returns false, and the dynamic binder then reports a missing member.
            return m_DynamicMemberDictionary.TryGetValue(binder.Name, out result);
        }

        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            return SetDynamicMember(binder.Name, value);
        }

        /// <summary>
        /// For a name that was never registered, it returns false and changes nothing. A registered
        /// name is overwritten and its change is announced, even when the new value equals the old
        /// one.
        /// </summary>
        public bool SetDynamicMember(string name, object value)
        {
            if (m_DynamicMemberDictionary.ContainsKey(name))
            {
                m_DynamicMemberDictionary[name] = value;
                NotifyPropertyChanged(name);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns null both for unregistered names and for members whose value is null.
        /// </summary>
        public object GetDynamicMember(string name)
        {
            if (m_DynamicMemberDictionary.ContainsKey(name))
            {
                return m_DynamicMemberDictionary[name];
            }
            else
            {
                return null;
            }
        }

        protected virtual List<string> GetTextMemberNames()
        {
            return new List<string>();
        }

        protected virtual string GetTextResourceBaseName()
        {
            return string.Empty;
        }

        protected virtual List<string> GetOtherMemberNames()
        {
            return new List<string>();
        }


        private static string ClassName = "GeneralModelBase";
        /// <summary>
        /// Goes through SetDynamicMember, so a text member is refreshed only if the constructor
        /// already added it. Each refresh raises PropertyChanged.
        /// </summary>
        protected void SetTextMembers(CultureInfo ci = null)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.IN, nameof(SetTextMembers));
            string baseName = GetTextResourceBaseName();
            if (!string.IsNullOrWhiteSpace(baseName))
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                ResourceManager resourceManager = new ResourceManager(baseName, assembly);
                foreach (var name in GetTextMemberNames())
                {
                    SetDynamicMember(name, StringGetter.GetString(name));
                }
            }

            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.OUT, nameof(SetTextMembers));
        }

        private void InitializeTextMembers()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.IN, nameof(InitializeTextMembers));
            var baseName = GetTextResourceBaseName();
            if (!string.IsNullOrWhiteSpace(baseName))
            {
                foreach (var name in GetTextMemberNames())
                {
                    // Writes straight into the dictionary and adds the key without notifying. No
                    // listener can be attached while the object is still being constructed.
                    m_DynamicMemberDictionary[name] = StringGetter.GetString(name);
                }
            }
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.OUT, nameof(InitializeTextMembers));
        }
    }
}
