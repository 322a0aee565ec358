/*
 * Two bindable entries for the update history: LULogItem_BRIVERIA carries the full record of an LU
 * update, and WULogItem_BRIVERIA carries only a name and a result text. ALUInfo keeps them in
 * m_LULogs and m_WULogs, and ReloadAluInforForMultiLan rewrites their Severity and Success strings
 * after a language change. Only the two width properties in each type raise PropertyChanged; the
 * text properties are plain auto-properties and raise no event.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using LorneTor.Service;

namespace LorneTor
{
    public class LULogItem_BRIVERIA : INotifyPropertyChanged
    {
        public byte Type { set; get; }
        public string Success { set; get; }
        public string Name { set; get; }
        public string Description { get; set; }
        public string UpdateDate { set; get; }
        public string UpdateTime { set; get; }
        public string Version { set; get; }
        public string Severity { set; get; }
        public string ReleaseTime { set; get; }
        public string Document { get; set; }

        private double _NameMaxWid = 0;
        public double NameMaxWid
        {
            get
            {
                return _NameMaxWid;
            }
            set
            {
                _NameMaxWid = value;
                NotifyPropertyChanged();
            }
        }

        private double _ItemWid = 0;
        public double ItemWid
        {
            get
            {
                return _ItemWid;
            }
            set
            {
                _ItemWid = value;
                NotifyPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    public class WULogItem_BRIVERIA : INotifyPropertyChanged
    {
        public string Name { set; get; }
        public string Success { set; get; }

        private double _NameMaxWid = 0;
        public double NameMaxWid
        {
            get
            {
                return _NameMaxWid;
            }
            set
            {
                // A zero width is ignored: the old value stays and no event is raised.
                // LULogItem_BRIVERIA, by contrast, accepts any value.
                if (value == 0) return;
                _NameMaxWid = value;
                NotifyPropertyChanged();
            }
        }

        private double _ItemWid = 0;
        public double ItemWid
        {
            get
            {
                return _ItemWid;
            }
            set
            {
                if (value == 0) return;
                _ItemWid = value;
                NotifyPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
