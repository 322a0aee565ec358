/*
 * Two bindable row models for update lists raise PropertyChanged so WPF bindings refresh.
 * LUItem_BRIVERIA notifies only when Checked or Enable actually change, and on every set of
 * UpdateState and m_IsUpdating. Its auto-properties never notify, so they must hold their values
 * before the row is bound. Both types ignore null for Severify and zero for the two width
 * properties.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace LorneTor
{
    public class LUItem_BRIVERIA : INotifyPropertyChanged
    {
        #region INotifyPropertyChanged members

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Every setter passes its name as a literal, so the string must match the property name
        /// exactly or bound controls won't update.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        private string severify;
        public byte Type { get; set; }
        /// <summary>
        /// A null assignment is dropped and the old value kept. No notification is raised here, so
        /// a later change does not reach existing bindings.
        /// </summary>
        public string Severify
        {
            get { return severify; }
            set
            {
                if (value != null)
                    severify = value;
            }
        }
        /// <summary>
        /// The auto-properties from here through IsSpecial2 raise no notification, so a value
        /// changed after binding stays stale on screen.
        /// </summary>
        public int Index { get; set; }
        public string Name { get; set; }
        public string Version { get; set; }
        public string Description { get; set; }
        public string Size { get; set; }
        public string DesPath { get; set; }
        public string ReleaseTime { get; set; }
        public string Title { get; set; }
        public bool IsSpecial { get; set; }
        public bool IsSpecial2 { get; set; }

        private bool _Checked;
        public bool Checked
        {
            get { return _Checked; }
            set
            {
                // Comparing first avoids raising an event when a two-way binding writes back the
                // value it already holds.
                if (_Checked != value)
                {
                    _Checked = value;
                    NotifyPropertyChanged("Checked");
                }
            }
        }
        private bool _Enable;
        public bool Enable
        {
            get { return _Enable; }
            set
            {
                if (_Enable != value)
                {
                    _Enable = value;
                    NotifyPropertyChanged("Enable");
                }
            }
        }
        private string _UpdateState;
        public string UpdateState
        {
            get { return _UpdateState; }
            // Notifies on every set, even when the value is unchanged, so bindings re-read it each
            // time.
            set
            {
                _UpdateState = value;
                NotifyPropertyChanged("UpdateState");
            }
        }
        private bool _m_IsUpdating;
        public bool m_IsUpdating
        {
            get { return _m_IsUpdating; }
            set
            {
                _m_IsUpdating = value;
                NotifyPropertyChanged("m_IsUpdating");
            }
        }
        private double _NameMaxWid;
        public double NameWid
        {
            get { return _NameMaxWid; }
            set
            {
                // An assignment of 0 is ignored and the last nonzero width kept. Negative values
                // are accepted.
                if (value != 0)
                {
                    _NameMaxWid = value;
                    NotifyPropertyChanged("NameWid");
                }
            }
        }
        private double _ItemWid;
        public double ItemWid
        {
            get { return _ItemWid; }
            set
            {
                if (value != 0)
                {
                    _ItemWid = value;
                    NotifyPropertyChanged("ItemWid");
                }
            }
        }
    }

    /// <summary>
    /// A list row whose setters raise PropertyChanged on every assignment, unlike the change-only
    /// checks in LUItem_BRIVERIA.
    /// </summary>
    public class WUItem_BRIVERIA : INotifyPropertyChanged
    {
        #region INotifyPropertyChanged members

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        /// <summary>
        /// Name notifies here, unlike the auto-property Name in LUItem_BRIVERIA.
        /// </summary>
        private string _Name;
        public string Name
        {
            get { return _Name; }
            set
            {
                _Name = value;
                NotifyPropertyChanged("Name");
            }
        }

        private string _UpdateState;
        public string UpdateState
        {
            get { return _UpdateState; }
            set
            {
                _UpdateState = value;
                NotifyPropertyChanged("UpdateState");
            }
        }
        private bool _Checked;
        public bool Checked
        {
            get { return _Checked; }
            set
            {
                _Checked = value;
                NotifyPropertyChanged("Checked");
            }
        }
        /// <summary>
        /// Named Enabled here, whereas LUItem_BRIVERIA uses Enable, so a binding path written for
        /// one type won't find the property on the other.
        /// </summary>
        private bool _Enabled;
        public bool Enabled
        {
            get { return _Enabled; }
            set
            {
                _Enabled = value;
                NotifyPropertyChanged("Enabled");
            }
        }

        private string severify;
        /// <summary>
        /// As in LUItem_BRIVERIA, null is ignored and no notification is raised.
        /// </summary>
        public string Severify
        {
            get { return severify; }
            set
            {
                if (value != null)
                    severify = value;
            }
        }

        private bool _m_IsUpdating;
        public bool m_IsUpdating
        {
            get { return _m_IsUpdating; }
            set
            {
                _m_IsUpdating = value;
                NotifyPropertyChanged("m_IsUpdating");
            }
        }
        private double _NameMaxWid;
        public double NameWid
        {
            get { return _NameMaxWid; }
            set
            {
                // Zero is ignored here too: setting 120 and then 0 leaves NameWid at 120.
                if (value != 0)
                {
                    _NameMaxWid = value;
                    NotifyPropertyChanged("NameWid");
                }
            }
        }
        private double _ItemWid;
        public double ItemWid
        {
            get { return _ItemWid; }
            set
            {
                if (value != 0)
                {
                    _ItemWid = value;
                    NotifyPropertyChanged("ItemWid");
                }
            }
        }

    }
}
