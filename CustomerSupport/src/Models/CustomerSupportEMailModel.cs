/*
 * CommonModelBase turns a dictionary of named values into dynamic members and raises
 * PropertyChanged whenever one is set. It also lets a subclass name localized text members, which
 * are loaded through StringGetter. Its constructor creates one dictionary entry per text name
 * before the subclass constructor body runs. After that, members can only be changed, not added,
 * so each language switch refreshes those same entries and notifies bindings.
 * CustomerSupportEMailModel supplies 27 text names and a resource base name. It also carries the
 * support form's contact, product and problem fields in string maps, up to five attached files and
 * a survey flag.
 */
using CydaVia;
using CustomerSupport.Utils;
using System;
using System.Dynamic;
using System.Globalization;
using System.Text;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Windows.Storage;
using System.Linq;

namespace CustomerSupport.Models
{
    /// <summary>
    /// Dynamic members exist only as keys of m_DynamicMemberDictionary; a dynamic read or write of
    /// a name that is neither such a key nor a real member fails.
    /// </summary>
    public class CommonModelBase : DynamicObject, System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Returned as-is by GetDynamicMemberNames and kept apart from the dictionary keys, so a
        /// name must be added here to be listed.
        /// </summary>
        protected List<string> m_DynamicMemberNames = new List<string>();
        /// <summary>
        /// Keys are added only by InitializeTextMembers; SetDynamicMember updates existing keys and
        /// never adds one.
        /// </summary>
        protected Dictionary<string, object> m_DynamicMemberDictionary = new Dictionary<string, object>();

        public override IEnumerable<string> GetDynamicMemberNames()
        {
            return m_DynamicMemberNames;
        }

        /// <summary>
        /// Reached only for names with no real member; a false return for an unknown name makes the
        /// C# runtime binder throw a RuntimeBinderException at the call site.
        /// </summary>
        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            return m_DynamicMemberDictionary.TryGetValue(binder.Name, out result);
        }

        /// <summary>
        /// Assignment through dynamic goes to SetDynamicMember, so it cannot create a member; an
        /// unknown name returns false and the binder throws.
        /// </summary>
        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            return SetDynamicMember(binder.Name, value);
        }
        /// <summary>
        /// Returns true and raises PropertyChanged under the member's own name only when the key
        /// already exists, such as "CSMSendOut_Text" after construction; any other name changes
        /// nothing and returns false.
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

        /// <summary>
        /// Returns null both for an unknown name and for a member whose stored value is null.
        /// </summary>
        public object GetDynamicMember(string name)
        {
            if (m_DynamicMemberDictionary.ContainsKey(name))
            {
                return m_DynamicMemberDictionary[name];
            }
            return null;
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
        protected void SetTextMembers(CultureInfo ci = null)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.IN, "SetTextMembers");
            // The base class returns an empty base name, so a subclass that does not override
            // GetTextResourceBaseName gets no text members.
            if (!string.IsNullOrWhiteSpace(GetTextResourceBaseName()))
            {                
                foreach(string name in GetTextMemberNames())
                {
                    // Goes through SetDynamicMember so each refreshed string raises
                    // PropertyChanged; names not created by InitializeTextMembers are skipped.
                    SetDynamicMember(name, StringGetter.GetString(name));
                }
            }
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.OUT, "SetTextMembers");
        }
        /// <summary>
        /// Writes straight into the dictionary, which is what creates the keys, and raises no
        /// notifications. It runs from the base constructor, so the calls to
        /// GetTextResourceBaseName and GetTextMemberNames reach the subclass overrides before the
        /// subclass constructor body has run. They work because they return static data that is
        /// already initialized.
        /// </summary>
        private void InitializeTextMembers()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.IN, "InitializeTextMembers");
            if (!string.IsNullOrWhiteSpace(GetTextResourceBaseName()))
            {
                foreach (string name in GetTextMemberNames())
                {
                    m_DynamicMemberDictionary[name] = StringGetter.GetString(name);
                }
            }
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.OUT, "InitializeTextMembers");
        }

        public CommonModelBase()
        {
            InitializeTextMembers();
        }

        /// <summary>
        /// An unknown code makes the CultureInfo constructor throw before the culture on Strings is
        /// changed; otherwise the Strings culture is assigned first, then every text member is
        /// refreshed and notified.
        /// </summary>
        public void ChangeLanguage(string bcp47Code)
        {
            CultureInfo ci = new CultureInfo(bcp47Code);
            CustomerSupport.Resources.Strings.Strings.Culture = ci;
            SetTextMembers(ci);
        }

        /// <summary>
        /// Static, so it is initialized before any constructor's logging reads it.
        /// </summary>
        private static string ClassName = "CommonModelBase";
    }



    /// <summary>
    /// Localized text for the support e-mail form, plus the form's own fields.
    /// </summary>
    public class CustomerSupportEMailModel : CommonModelBase
    {
        //Resource Name
        private static string CustomerSupportStringResourceBaseName = "CustomerSupport.Resources.Strings.Strings";
        /// <summary>
        /// Returns the one static list shared by all instances.
        /// </summary>
        protected override List<string> GetTextMemberNames()
        {
            return m_TextNames;
        }

        protected override string GetTextResourceBaseName()
        {
            return CustomerSupportStringResourceBaseName;
        }
        public static string TEXT_CSMCONTACTTITLE = "CSMContactTitle_Text";
        public static string TEXT_CSMCUSTOMERSERVICETITLE = "CSMCustomerServiceTitle_Text";
        public static string TEXT_CSMPRODUCTBLANK = "CSMProductBlank_Text";
        public static string TEXT_CSMPRODUCTSERIALWRONGFORMAT = "CSMProductSerialWrongFormat_Text";
        public static string TEXT_CSMCONTACTPHONE = "CSMContactPhone_Text";

        public static string TEXT_CSMPRODUCTTITLE = "CSMProductTitle_Text";
        public static string TEXT_CSMPRODUCTSERIALFINDDESC = "CSMProductSerialFindDesc_Text";
        public static string TEXT_CSMPRODUCTSERIALDESC = "CSMProductSerialDesc_Text";
        public static string TEXT_CSMPRODUCTSERIALNOTEHEADER = "CSMProductSerialNoteHeader_Text";
        public static string TEXT_CSMPRODUCTSERIALNOTEBODYATTENTION = "CSMProductSerialNoteBodyAttention_Text";
        public static string TEXT_CSMPRODUCTSERIALNOTEBODYO0C = "CSMProductSerialNoteBodyO0_Text";
        public static string TEXT_CSMPRODUCTSERIALNOTEBODYI1 = "CSMProductSerialNoteBodyI1_Text";
        public static string TEXT_CSMPRODUCTSERIALNOTEBODYOQ = "CSMProductSerialNoteBodyOQ_Text";
        public static string TEXT_CSMPRODUCTSERIALNOTEBODYUV = "CSMProductSerialNoteBodyUV_Text";
        public static string TEXT_CSMPRODUCTSERIALNOTEBOTTOM = "CSMProductSerialNoteBottom_Text";
        public static string TEXT_CSMPRODUCTCATEGOR = "CSMProductCategory_Text";
        public static string TEXT_CSMPRODUCTTYPE = "CSMProductType_Text";

        public static string TEXT_CSMPROBLEMTITLE = "CSMProblemTitle_Text";
        public static string TEXT_CSMPROBLEMOSNOTE = "CSMProblemOSNote_Text";
        public static string TEXT_CSMPROBLEMUPLOAD = "CSMProblemUpload_Text";
        public static string TEXT_CSMPROBLEMUPLOADFILETYPE = "CSMProblemUploadFileType_Text";
        public static string TEXT_CSMPROBLEMUPLOADFILESIZE = "CSMProblemUploadFileSize_Text";
        public static string TEXT_CSMPROBLEMUPLOADFILENUMBER = "CSMProblemUploadFileNumber_Text";
        public static string TEXT_CSMPROBLEMVERIFICATION = "CSMProblemVerification_Text";
        public static string TEXT_CSMSENDOUT = "CSMSendOut_Text";
        public static string TEXT_CSMSENDOUTDETAIL = "CSMSendOutDetail_Text";
        public static string TEXT_CSMCUSTOMERSERVICECENTER = "CSMCustomerServiceCenter_Text";

        /// <summary>
        /// Static initializers run in textual order, so the TEXT_ fields above are set before this
        /// list is built; moving the list above them would fill it with nulls. The list holds the
        /// values copied at that time, so assigning a TEXT_ field later does not change which
        /// members exist.
        /// </summary>
        private static readonly List<string> m_TextNames = new List<string>
        {
            TEXT_CSMCONTACTTITLE,
            TEXT_CSMCUSTOMERSERVICETITLE,
            TEXT_CSMPRODUCTBLANK,
            TEXT_CSMPRODUCTSERIALWRONGFORMAT,
            TEXT_CSMCONTACTPHONE,

            TEXT_CSMPRODUCTTITLE,
            TEXT_CSMPRODUCTSERIALFINDDESC,
            TEXT_CSMPRODUCTSERIALDESC,
            TEXT_CSMPRODUCTSERIALNOTEHEADER,
            TEXT_CSMPRODUCTSERIALNOTEBODYATTENTION,
            TEXT_CSMPRODUCTSERIALNOTEBODYO0C,
            TEXT_CSMPRODUCTSERIALNOTEBODYI1,
            TEXT_CSMPRODUCTSERIALNOTEBODYOQ,
            TEXT_CSMPRODUCTSERIALNOTEBODYUV,
            TEXT_CSMPRODUCTSERIALNOTEBOTTOM,
            TEXT_CSMPRODUCTCATEGOR,
            TEXT_CSMPRODUCTTYPE,
            TEXT_CSMPROBLEMTITLE,
            TEXT_CSMPROBLEMOSNOTE,
            TEXT_CSMPROBLEMUPLOAD,
            TEXT_CSMPROBLEMUPLOADFILETYPE,
            TEXT_CSMPROBLEMUPLOADFILESIZE,
            TEXT_CSMPROBLEMUPLOADFILENUMBER,
            TEXT_CSMPROBLEMVERIFICATION,
            TEXT_CSMSENDOUT,
            TEXT_CSMSENDOUTDETAIL,
            TEXT_CSMCUSTOMERSERVICECENTER
        };

        private static readonly string ClassName = "CustomerSupportEmailModel";

        /// <summary>
        /// Contact, product and problem fields are kept as strings keyed by property name, and a
        /// missing key reads as empty or 0.
        /// </summary>
        private Dictionary<string, string> m_ContactMap;
        private Dictionary<string, string> m_ProductMap;
        private Dictionary<string, string> m_ProblemMap;
        private Dictionary<string, StorageFile> UploadFiles;
        private bool m_AgreeSurvey;

        /// <summary>
        /// By now the base constructor has created all 27 text keys, so SetTextMembers here reloads
        /// them through SetDynamicMember and raises PropertyChanged for each. The maps are created
        /// after that, which works because the text members never touch them.
        /// </summary>
        public CustomerSupportEMailModel()
        {
            SetTextMembers();
            UploadFiles = new Dictionary<string, StorageFile>();
            m_ContactMap = new Dictionary<string, string>();
            m_ProductMap = new Dictionary<string, string>();
            m_ProblemMap = new Dictionary<string, string>();
        }

        public void SwitchTheme(int style, int theme)
        {
        }

        public void ChangeLanguageCallback(CultureInfo @from, CultureInfo to)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.IN, "ChangeLanguageCallback");
            // Nothing happens when either culture is null or when both share a three-letter ISO
            // language name, as en-US and en-GB do with "eng". Unlike ChangeLanguage, this sets
            // the thread's CurrentUICulture and leaves the culture on Strings as it was.
            if (from != null && to != null)
            {
                if (to.ThreeLetterISOLanguageName != from.ThreeLetterISOLanguageName)
                {
                    CultureInfo.CurrentUICulture = to;
                    SetTextMembers(to);
                }
            }
        }

        /// <summary>
        /// Declared with new, so it hides the base method only for calls made from this class and
        /// its subclasses; SetDynamicMember in the base still calls the base version directly.
        /// </summary>
        protected new virtual void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            base.NotifyPropertyChanged(propertyName);
        }

        public System.String LastName
        {
            get
            {
                // A missing key reads as String.Empty; a stored null comes back as null.
                if (!m_ContactMap.ContainsKey("LastName")) return String.Empty;
                return m_ContactMap["LastName"];
            }
            set
            {
                m_ContactMap["LastName"] = value;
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
                // Always written by the setter as value.ToString(), so it parses back; for
                // example, 7 is stored as "7" and read as 7.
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
                // Same text as value.ToString(), which the getter parses.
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
                // Kept in the product map with ProductCategory and ProductType.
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
        /// The count check runs before inserting, so once five files are held every call is
        /// ignored, even one for a path already present. Below that, a repeated path replaces its
        /// entry. A null file throws on file.Path.
        /// </summary>
        public void AddFile(StorageFile file)
        {
            if (UploadFiles.Count < 5)
                UploadFiles[file.Path] = file;
        }

        public void DelFile(StorageFile file)
        {
            // Matches by Path, not by instance; an unknown path is a no-op.
            if (UploadFiles.ContainsKey(file.Path))
                UploadFiles.Remove(file.Path);
        }

        public List<StorageFile> GetFiles()
        {
            // A new list, so edits to it leave the held files unchanged.
            return UploadFiles.Values.ToList();
        }

        public bool AgreeSurvey
        {
            get
            {
                return m_AgreeSurvey;
            }
            set
            {
                m_AgreeSurvey = value;
                // Goes through this class's NotifyPropertyChanged, with CallerMemberName supplying
                // "AgreeSurvey".
                NotifyPropertyChanged();
            }
        }
    }
}
