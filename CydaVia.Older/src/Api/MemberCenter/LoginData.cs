/*
 * Holds the signed-in member's profile and session state and restores them from local settings.
 * Profile fields live in one static string dictionary shared by all instances. Each property reads
 * and writes a fixed key through GetDataByKey and SetDataByKey, while the ticket is kept in a
 * separate instance field. GetInstance creates the shared instance lazily and loads the saved
 * values on that first call only. The static isLogin and needRefresh flags are shared the same
 * way. LoginSuccessEventArg bundles the values reported after a login.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.Data.Json;
using Windows.Storage;
using Windows.Storage.Streams;

namespace CydaVia.Api.MemberCenter
{
    public class LoginData
    {
        private const string ClassName = "LoginData";
        /// <summary>
        /// Created by GetInstance. The public constructor can still make other instances, which
        /// share _LoginData but not _Ticket.
        /// </summary>
        private static LoginData instance;

        #region login properties
        /// <summary>
        /// Set when saved settings are restored, and reset in this class only by ClearData.
        /// </summary>
        public static bool isLogin = false;

        //from ticket
        public static bool needRefresh = false;
        #endregion

        #region properties
        public string _Country = string.Empty;
        #endregion

        /// <summary>
        /// Static, so it outlives any single instance. SetDictionary swaps in a copy, and ClearData
        /// empties it in place.
        /// </summary>
        private static Dictionary<string, string> _LoginData = new Dictionary<string, string>();

        private string _Ticket;
        /// <summary>
        /// PropertyLocalSettings.Instance is read once, when the object is constructed.
        /// </summary>
        private PropertyLocalSettings localsettings = PropertyLocalSettings.Instance;

        /// <summary>
        /// Restores fields only when the saved settings contain "Cus_id". The settings keys differ
        /// from the dictionary keys; for example, "Cus_id" becomes "cus_id" and "Country" becomes
        /// "country". The email, Country, birthdate and mobile entries fall back to an empty string
        /// when absent. NickName, UserImageUrl, ticket and Account are read directly, so they must
        /// be present whenever Cus_id is. A value that is not a string becomes null through the as
        /// cast.
        /// </summary>
        public void FindBriveriaLoginStatusFromLocalSetting()
        {
            if (localsettings.Values.ContainsKey("Cus_id"))
            {
                NickName = localsettings.Values["NickName"] as string;
                UserImageUrl = localsettings.Values["UserImageUrl"] as string;


                Ticket = localsettings.Values["ticket"] as string;
                CusID = localsettings.Values["Cus_id"] as string;
                EMail = localsettings.Values.ContainsKey("email") ? localsettings.Values["email"] as string : string.Empty;
                Account = localsettings.Values["Account"] as string;
                Country = localsettings.Values.ContainsKey("Country") ? localsettings.Values["Country"] as string : string.Empty;
                Birthday = localsettings.Values.ContainsKey("birthdate") ? localsettings.Values["birthdate"] as string : string.Empty;
                Mobile = localsettings.Values.ContainsKey("mobile") ? localsettings.Values["mobile"] as string : string.Empty;

                // A stored Cus_id that is null or empty leaves isLogin false, yet needRefresh is
                // still set to true.
                isLogin = !String.IsNullOrEmpty(CusID);
                needRefresh = true;
            }
        }

        public IRandomAccessStream UserImgStream { get; set; }

        //Single Instance
        public static LoginData GetInstance()
        {
            // Only the first call reads local settings. Later calls return the same object even if
            // the settings have changed since.
            if (instance == null)
            {
                instance = new LoginData();
                instance.FindBriveriaLoginStatusFromLocalSetting();
            }
            return instance;

        }


        /// <summary>
        /// construct
        /// </summary>
        public LoginData()
        {

        }

        /// <summary>
        /// Initializes this object from a dictionary of strings.
        /// </summary>
        /// <param name="dic"> dictionary </param>
        public void SetDictionary(Dictionary<string, string> dic)
        {
            // A null argument is ignored and the current data is kept. Otherwise the whole
            // dictionary is replaced by a copy, which drops any key not present in dic.
            if (dic != null)
            {
                _LoginData = new Dictionary<string, string>(dic);
            }
        }

        /// <summary>
        /// Converts this object to a dictionary of strings.
        /// </summary>
        public Dictionary<string, string> GetDictionary()
        {
            // Returns the live shared dictionary, not a copy, so edits made by a caller change
            // what every property returns.
            return _LoginData;
        }



        /// <summary>
        /// Get the dictionary value from key.
        /// </summary>
        /// <param name="key"> dictionary key </param>
        /// <returns> dictionary value </returns>
        private string GetDataByKey(string key)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "GetDataByKey");

            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "GetDataByKey");

            // A missing key yields an empty string, but a key stored with a null value returns
            // null.
            if (_LoginData.ContainsKey(key))
            {
                return _LoginData[key];
            }
            else
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Set the dictionary value by key.
        /// </summary>
        /// <param name="key"> dictionary key </param>
        /// <param name="Value"> dictionary value </param>
        private void SetDataByKey(string key, string Value)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "SetDataByKey");

            // Adds or overwrites, so setting a property never fails on an existing key. Null
            // values are stored as they are.
            if (!_LoginData.ContainsKey(key))
            {
                _LoginData.Add(key, Value);
            }
            else
            {
                _LoginData[key] = Value;
            }

            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "SetDataByKey");
        }


        public string Ticket
        {
            get
            {
                // A null or an empty backing field both read as an empty string, so Ticket never
                // returns null.
                if (string.IsNullOrEmpty(_Ticket))
                {
                    return string.Empty;
                }
                else
                {
                    return _Ticket;
                 
                }
                
            }

            //from sso briveria.com 
            set
            {
                // Kept outside _LoginData, so SetDictionary and ClearData leave the ticket
                // unchanged.
                _Ticket = value;

            }
        }

        public string Account
        {
            get
            {
                // Account is stored under the "login" key, the same name that
                // CheckMemberPasswordApi uses when it sends the account.
                return GetDataByKey("login");
            }

            //from ticket
            set
            {
                SetDataByKey("login", value);
            }
        }

        public string FirstName
        {
            get
            {
                return GetDataByKey("first_name");
            }

            //from ticket
            set
            {
                SetDataByKey("first_name", value);
            }
        }

        public string LastName
        {
            get
            {
                return GetDataByKey("last_name");
            }

            //from ticket
            set
            {
                SetDataByKey("last_name", value);
            }
        }

        /// <summary>
        /// the key = nick_name
        /// </summary>
        public string NickName
        {
            get
            {

                return GetDataByKey("nick_name");
            }

            //from ticket
            set
            {

                SetDataByKey("nick_name", value);
            }
        }

        /// <summary>
        /// user email address (for lost password sending default address)
        /// </summary>
        public string EMail
        {
            get
            {
                return GetDataByKey("email");
            }

            //from ticket
            set
            {
                SetDataByKey("email", value);
            }
        }

        /// <summary>
        /// URL to the user's avatar picture for the use profile zone
        /// </summary>
        public string UserImageUrl
        {
            get
            {
                
                // UserImageUrl is stored under the "pic" key.
                return GetDataByKey("pic");
            }
            set
            {

                SetDataByKey("pic", value);
            }
        }

        public string Birthday
        {
            get
            {
                return GetDataByKey("birthdate");
            }

            //from ticket
            set
            {
                SetDataByKey("birthdate", value);
            }
        }

        public string Address
        {
            get
            {
                return GetDataByKey("addr1");
            }

            //from ticket
            set
            {
                SetDataByKey("addr1", value);
            }
        }

        public string City
        {
            get
            {
                return GetDataByKey("city");
            }

            //from ticket
            set
            {
                SetDataByKey("city", value);
            }

        }

        public string StateId
        {
            get
            {
                return GetDataByKey("state");
            }

            //from ticket
            set
            {
                SetDataByKey("state", value);
            }
        }

        public string Country
        {
            get
            {
                return GetDataByKey("country");
            }
            //from ticket
            set
            {
                SetDataByKey("country", value);
            }
        }

        public string CusID
        {
            get
            {
                // When saved settings are restored, CusID alone decides isLogin.
                return GetDataByKey("cus_id");
            }

            //from ticket
            set
            {
                SetDataByKey("cus_id", value);
            }
        }

        public string Mobile
        {
            get
            {
                return GetDataByKey("mobile");
            }

            //from ticket
            set
            {
                SetDataByKey("mobile", value);
            }
        }

        public string Phone
        {
            get
            {
                return GetDataByKey("home_voice");
            }

            //from ticket
            set
            {
                SetDataByKey("home_voice", value);
            }
        }

        public string Zipcode
        {
            get
            {
                return GetDataByKey("zipcode");
            }

            //from ticket
            set
            {
                SetDataByKey("zipcode", value);
            }
        }

        public string Education
        {
            get
            {
                return GetDataByKey("education");
            }

            //from ticket
            set
            {
                SetDataByKey("education", value);
            }
        }

        public string Professional
        {
            get
            {
                return GetDataByKey("professional");
            }

            //from ticket
            set
            {
                SetDataByKey("professional", value);
            }
        }

        public string Gender
        {
            get
            {
                // Gender is stored under the "title" key.
                return GetDataByKey("title");
            }

            //from ticket
            set
            {
                SetDataByKey("title", value);
            }
        }

        public bool HasPassword
        {
            get
            {
                // Read from the platform's local settings directly, not through the localsettings
                // wrapper. The value must be present and a bool, or the unboxing cast throws.
                return (bool)ApplicationData.Current.LocalSettings.Values["HasPassword"];
            }
        }

        public void ClearData()
        {
            // Ticket, needRefresh and _Country are not reset here, and the saved local settings
            // are not touched.
            _LoginData.Clear();
            UserImgStream = null;
            isLogin = false;
        }
    }

    /// <summary>
    /// A plain data carrier whose fields are public and can still be changed after construction.
    /// </summary>
    public class LoginSuccessEventArg
    {
        public string CusID;
        public string Ticket;
        public string NickName;
        public bool HasPassword;
        public bool IsProvider;
        public IRandomAccessStream UserImgStream;
        /// <summary>
        /// This short form leaves CusID and Ticket null and leaves HasPassword and IsProvider
        /// false.
        /// </summary>
        public LoginSuccessEventArg(string NickName, IRandomAccessStream UserImgStream)
        {
            this.NickName = NickName;
            this.UserImgStream = UserImgStream;
        }

        /// <summary>
        /// SSO login result: the account, whether it signed in with a password, and whether this
        /// app acts as the SSO provider.
        /// </summary>
        public LoginSuccessEventArg(string CusID, string Ticket, string NickName, bool HasPassword, IRandomAccessStream UserImgStream, bool isProvider = false)
            : this(NickName, UserImgStream)
        {
            // NickName and UserImgStream have already been set by the chained constructor.
            this.CusID = CusID;
            this.Ticket = Ticket;
            this.HasPassword = HasPassword;
            this.IsProvider = isProvider;
        }
    }
}
