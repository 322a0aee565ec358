/*
 * Holds one support request as bindable properties. Contact, product and problem fields are kept
 * as strings in three dictionaries keyed by the property's name, numeric fields are parsed back to
 * int on read, and every setter raises PropertyChanged. A missing key reads as an empty string or
 * 0, so a fresh instance reports every field as blank. Attached files are kept apart, keyed by
 * path and capped at five, and the survey consent flag lives in a plain field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using Windows.Storage;

namespace CustomerSupport.Email
{
    class ProblemItem : System.ComponentModel.INotifyPropertyChanged
    {
        private const string className = "ProblemItem";

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// With no argument, CallerMemberName fills in the caller's name, which is how the
        /// AgreeSurvey setter announces itself.
        /// </summary>
        protected virtual void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// A field missing from its map has never been set; the getters turn that into String.Empty
        /// or 0.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, string> m_ContactMap;
        private System.Collections.Generic.Dictionary<string, string> m_ProductMap;
        private System.Collections.Generic.Dictionary<string, string> m_ProblemMap;
        /// <summary>
        /// Keyed by StorageFile.Path, so it holds at most one entry per path.
        /// </summary>
        private Dictionary<string, StorageFile> UploadFiles;
        private bool m_AgreeSurvey;
        public ProblemItem()
        {
            // The maps and the file set are created here, so the getters never see a null map.
            UploadFiles = new Dictionary<string, StorageFile>();
            m_ContactMap = new System.Collections.Generic.Dictionary<string, string>();
            m_ProductMap = new System.Collections.Generic.Dictionary<string, string>();
            m_ProblemMap = new System.Collections.Generic.Dictionary<string, string>();
        }

        public System.String LastName
        {
            get
            {
                // Only a missing key yields String.Empty; assigning null stores null, and the
                // getter then returns null.
                if (!m_ContactMap.ContainsKey("LastName")) return String.Empty;
                return m_ContactMap["LastName"];
            }
            set
            {
                m_ContactMap["LastName"] = value;
                // Raised on every assignment, even when the value is unchanged.
                NotifyPropertyChanged("LastName");
            }
        }

        public System.String FirstName
        {
            get
            {
                if (!m_ContactMap.ContainsKey("FirstName")) return String.Empty;
                return m_ContactMap["FirstName"];
            }
            set
            {
                m_ContactMap["FirstName"] = value;
                NotifyPropertyChanged("FirstName");
            }
        }

        public System.String EMail
        {
            get
            {
                if (!m_ContactMap.ContainsKey("EMail")) return String.Empty;
                return m_ContactMap["EMail"];
            }
            set
            {
                m_ContactMap["EMail"] = value;
                NotifyPropertyChanged("EMail");
            }
        }

        public System.String PhoneNumber
        {
            get
            {
                if (!m_ContactMap.ContainsKey("PhoneNumber")) return String.Empty;
                return m_ContactMap["PhoneNumber"];
            }
            set
            {
                m_ContactMap["PhoneNumber"] = value;
                NotifyPropertyChanged("PhoneNumber");
            }
        }

        public int Location
        {
            get
            {
                if (!m_ContactMap.ContainsKey("Location")) return 0;
                // The value was written by the setter as value.ToString(), so it parses back to
                // the same number; for example, 3 is stored as "3" and read as 3.
                return Int32.Parse(m_ContactMap["Location"]);
            }
            set
            {
                m_ContactMap["Location"] = value.ToString();
                NotifyPropertyChanged("Location");
            }
        }

        public string RequirementType
        {
            get
            {
                if (!m_ContactMap.ContainsKey("RequirementType")) return String.Empty;
                return m_ContactMap["RequirementType"];
            }
            set
            {
                m_ContactMap["RequirementType"] = value;
                NotifyPropertyChanged("RequirementType");
            }
        }

        public string ProductSn
        {
            get
            {
                if (!m_ProductMap.ContainsKey("ProductSn")) return String.Empty;
                return m_ProductMap["ProductSn"];
            }
            set
            {
                m_ProductMap["ProductSn"] = value;
                NotifyPropertyChanged("ProductSn");
            }
        }

        public int ProductCategory
        {
            get
            {
                if (!m_ProductMap.ContainsKey("ProductCategory")) return 0;
                return Int32.Parse(m_ProductMap["ProductCategory"]);
            }
            set
            {
                // Same text as value.ToString(), so the getter's Int32.Parse reads it back.
                m_ProductMap["ProductCategory"] = String.Format("{0}", value);
                NotifyPropertyChanged("ProductCategory");
            }
        }

        public int ProductType
        {
            get
            {
                if (!m_ProductMap.ContainsKey("ProductType")) return 0;
                return Int32.Parse(m_ProductMap["ProductType"]);
            }
            set
            {
                m_ProductMap["ProductType"] = String.Format("{0}", value);
                NotifyPropertyChanged("ProductType");
            }
        }

        /// <summary>
        /// The map key is "ProblemOS"; the change is announced under the property's name.
        /// </summary>
        public string ProblemOs
        {
            get
            {
                if (!m_ProblemMap.ContainsKey("ProblemOS")) return String.Empty;
                return m_ProblemMap["ProblemOS"];
            }
            set
            {
                m_ProblemMap["ProblemOS"] = value;
                NotifyPropertyChanged("ProblemOs");
            }
        }

        public string ProblemRmaNo
        {
            get
            {
                if (!m_ProblemMap.ContainsKey("ProblemRmaNo")) return String.Empty;
                return m_ProblemMap["ProblemRmaNo"];
            }
            set
            {
                m_ProblemMap["ProblemRmaNo"] = value;
                NotifyPropertyChanged("ProblemRmaNo");
            }
        }
        public int ProblemTheme
        {
            get
            {
                // Kept in the product map next to ProductCategory and ProductType, not in the
                // problem map.
                if (!m_ProductMap.ContainsKey("ProblemTheme")) return 0;
                return Int32.Parse(m_ProductMap["ProblemTheme"]);
            }
            set
            {
                m_ProductMap["ProblemTheme"] = String.Format("{0}", value);
                NotifyPropertyChanged("ProblemTheme");
            }
        }

        public string ProblemDescription
        {
            get
            {
                if (!m_ProblemMap.ContainsKey("ProblemDescription")) return String.Empty;
                return m_ProblemMap["ProblemDescription"];
            }
            set
            {
                m_ProblemMap["ProblemDescription"] = value;
                NotifyPropertyChanged("ProblemDescription");
            }
        }


        /// <summary>
        /// The cap is checked on the count before inserting, so once five files are held any call
        /// is ignored, even one for a path already present. Below the cap, re-adding a path
        /// replaces its entry. A null file throws on file.Path, and dropped files give the caller
        /// no signal.
        /// </summary>
        public void AddFile(StorageFile file)
        {
            if (UploadFiles.Count < 5)
                UploadFiles[file.Path] = file;
        }

        /// <summary>
        /// Matches by Path rather than by instance; a path that is not held is a no-op.
        /// </summary>
        public void DelFile(StorageFile file)
        {
            if (UploadFiles.ContainsKey(file.Path))
                UploadFiles.Remove(file.Path);
        }

        /// <summary>
        /// Returns a new list, so changing it does not change the held files.
        /// </summary>
        public List<StorageFile> GetFiles()
        {
            return UploadFiles.Values.ToList();
        }

        /// <summary>
        /// Defaults to false until set.
        /// </summary>
        public bool AgreeSurvey
        {
            get
            {
                return m_AgreeSurvey;
            }
            set
            {
                m_AgreeSurvey = value;
                NotifyPropertyChanged();
            }
        }
    }
}
