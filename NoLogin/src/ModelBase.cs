/*
 * Exposes localized text as dynamic members. InitializeTextMembers, run from the constructor,
 * fills a name-to-value dictionary from an assembly resource named by GetTextResourceBaseName,
 * using each key that GetTextMemberNames returns. Reads through TryGetMember or GetDynamicMember
 * pass string values through StringPreProcesser when one is set, while GetDynamicOriginMember
 * returns the stored text as is. ChangeLanguage reloads the keys for a new culture through
 * SetDynamicMember, which raises PropertyChanged for each key it updates.
 */
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Dynamic;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using CydaVia;

namespace NoLogin
{
    public class ModelBase : DynamicObject, System.ComponentModel.INotifyPropertyChanged
    {
        #region ===== constant =====
        private const string ClassName = "NoLoginModelBase";

        public const string ConstPluginName = "NoLogin";
        #endregion

        #region ===== field =====
        /// <summary>
        /// When null, reads return the stored string unchanged; when set, dynamic reads return its
        /// result for the stored string instead.
        /// </summary>
        public PreProcessString StringPreProcesser;
        #endregion

        #region ===== event =====
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region ===== method =====
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // Copying the handler to a local keeps a subscriber that leaves between the null check
            // and the call from causing a null dereference.
            var handler = PropertyChanged;
            if (!(handler is null))
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
        public override IEnumerable<string> GetDynamicMemberNames()
        {
            return m_DynamicMemberNames;
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            object tempVal;
            // Only string values are returned. A missing key, a null value (as stored when a
            // resource key has no entry) or a non-string value makes the lookup fail.
            if (m_DynamicMemberDictionary.TryGetValue(binder.Name, out tempVal))
            {
                var resultString = tempVal as string;
                if (!ReferenceEquals(resultString, null))
                {
                    result = (StringPreProcesser == null) ? (object)resultString : StringPreProcesser?.Invoke(resultString);
                    return true;
                }
            }
            result = null;
            return false;
        }

        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            return SetDynamicMember(binder.Name, value);
        }

        /// <summary>
        /// Only names already in the dictionary are updated, so members are created only by
        /// InitializeTextMembers. An unknown name returns false and raises no event, and a
        /// successful set raises the event even when the value is unchanged.
        /// </summary>
        public bool SetDynamicMember(string name, object value)
        {
            if (m_DynamicMemberDictionary.ContainsKey(name))
            {
                m_DynamicMemberDictionary[name] = value;
                NotifyPropertyChanged(name);
                return true;
            }
            return false;
        }

        public object GetDynamicMember(string name)
        {
            if (m_DynamicMemberDictionary.ContainsKey(name))
            {
                // The cast throws InvalidCastException if the stored value is not a string; a null
                // value passes through as null.
                var strTemp = (string)m_DynamicMemberDictionary[name];
                return (StringPreProcesser == null) ? strTemp : StringPreProcesser?.Invoke(strTemp);
            }
            return null;
        }

        public object GetDynamicOriginMember(string name)
        {
            if (m_DynamicMemberDictionary.ContainsKey(name))
            {
                var result = (string)m_DynamicMemberDictionary[name];
                return result;
            }
            return null;
        }

        public string m_CurrentBcp47Code = "en-US";
        protected List<string> m_DynamicMemberNames = new List<string>();
        protected Dictionary<string, object> m_DynamicMemberDictionary = new Dictionary<string, object>();

        public ModelBase()
        {
            // These virtual calls reach a derived class's overrides before that class's
            // constructor body runs, so the overrides must not rely on state set there.
            InitializeTextMembers();
        }

        /// <summary>
        /// This method is called when changing the language.
        /// </summary>
        /// <param name="bcp47Code"></param>
        /// <returns>The former language information represented by BCP47 language tag</returns>
        public virtual string ChangeLanguage(string bcp47Code)
        {
            // If the tag is not a valid culture, the CultureInfo constructor throws after the new
            // code is already stored and before any text is reloaded.
            var formerLanguage = m_CurrentBcp47Code;
            m_CurrentBcp47Code = bcp47Code;
            var MyCulture = new CultureInfo(m_CurrentBcp47Code);
            SetTextMembers(MyCulture);
            return formerLanguage;
        }

        protected virtual List<string> GetTextMemberNames()
        {
            return new List<string>();
        }

        protected virtual string GetTextResourceBaseName()
        {
            return string.Empty;
        }

        #region Region: other property member names
        protected virtual List<string> GetOtherMemberNames()
        {
            return new List<string>();
        }
        #endregion

        protected void SetTextMembers(CultureInfo ci = null)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.IN, "SetTextMembers");
            var resourceBaseName = GetTextResourceBaseName();
            if (!string.IsNullOrWhiteSpace(resourceBaseName))
            {
                // GetExecutingAssembly is the assembly holding ModelBase, so the resources must be
                // embedded there, even for a derived class in another assembly.
                var myAssembly = Assembly.GetExecutingAssembly();
                var rm = new ResourceManager(resourceBaseName, myAssembly);
                foreach (var key in GetTextMemberNames())
                {
                    // With no culture given, the ResourceManager uses the current UI culture. A
                    // key with no resource entry yields null, which later dynamic reads treat as
                    // missing.
                    SetDynamicMember(key, (ci == null) ? rm.GetString(key) : rm.GetString(key, ci));
                }
            }
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.OUT, "SetTextMembers");
        }

        private void InitializeTextMembers()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.IN, "InitializeTextMembers");
            var resourceBaseName = GetTextResourceBaseName();
            if (!string.IsNullOrWhiteSpace(resourceBaseName))
            {
                var myAssembly = Assembly.GetExecutingAssembly();
                var rm = new ResourceManager(resourceBaseName, myAssembly);
                foreach (var key in GetTextMemberNames())
                {
                    // Unlike SetDynamicMember, indexer assignment adds new keys, and it raises no
                    // event because no handler can be subscribed while the constructor is still
                    // running.
                    m_DynamicMemberDictionary[key] = rm.GetString(key);
                }
            }
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.OUT, "InitializeTextMembers");
        }
        #endregion
    }
}
