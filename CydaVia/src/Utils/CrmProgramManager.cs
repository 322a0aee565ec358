/*
 * Holds a record type for setup form data and a lazily created single instance of the manager.
 * GetInstance builds that instance under a static semaphore, so concurrent first calls share one
 * object. The region, decode and OS checks return fixed values, and GetOobeData hands back the
 * static record as it stands.
 */
using CydaVia.Api;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;

namespace CydaVia.Utils
{
    public class CrmProgramManager
    {
        /// <summary>
        /// Stages of the program, stored in OobeData.Status.
        /// </summary>
        public enum CrmProgramStatus { Initial, Toasting, End};

        public class OobeData
        {
            public CrmProgramStatus Status;
            public string OobeMail;
            public string OobePhone;
            public string Os;
            public bool IsCnByAsci;
            public bool CheckBox1Checked;

            public OobeData(CrmProgramStatus status, string oobeMail, string oobePhone, string os, bool isCnByAsci, bool checkBox1Checked)
            {
                Status = status;
                OobeMail = oobeMail;
                OobePhone = oobePhone;
                Os = os;
                IsCnByAsci = isCnByAsci;
                CheckBox1Checked = checkBox1Checked;
            }
        }

        /// <summary>
        /// The semaphore makes the null check and the creation a single step, so two threads
        /// calling at once still get the same object.
        /// </summary>
        private static CrmProgramManager GetInstance()
        {
            m_CrmProgramManagerSemaphoreSlim.Wait();
            if(m_Instance == null)
            {
                m_Instance = new CrmProgramManager();
            }
            m_CrmProgramManagerSemaphoreSlim.Release();
            return m_Instance;
        }

        /// <summary>
        /// This and the next two checks return constants, so their results are the same on every
        /// machine: true, true and "Win10".
        /// </summary>
        private bool CheckIsCnByAsci()
        {
            return true;
        }

        private bool CheckIsDecodeSuccessByAsci()
        {
            return true;
        }

        private string GetOsVersion()
        {
            return "Win10";
        }

        private static string TestOobeData = "{\"firstname\": \"Jamie\",\"lastname\": \"Rivera\",\"email\": \"jamie_rivera@example.com\",\"rawdata\": \\\"<?xml version=\\\"1.0\\\"?>\r\n<oobe>\r\n\t<oemdata>\r\n\t\t<textbox1>\r\n\t\t\t<label>First name</label>\r\n\t\t\t<value>Jamie</value>\r\n\t\t</textbox1>\r\n\t\t<textbox2>\r\n\t\t\t<label>Last name</label>\r\n\t\t\t<value>Rivera</value>\r\n\t\t</textbox2>\r\n\t\t<textbox3>\r\n\t\t\t<label>Email address</label>\r\n\t\t\t<value>jamie_rivera@example.com</value>\r\n\t\t</textbox3>\r\n\t\t<textbox4>\r\n\t\t\t<label>Region</label>\r\n\t\t\t<value>TW</value>\r\n\t\t</textbox4>\r\n\t\t<checkbox1>\r\n\t\t\t<label>I agree to set up ZenleRen (security software) account.</label>\r\n\t\t\t<value>true</value>\r\n\t\t</checkbox1>\r\n\t\t<customerinfo>\r\n\t\t\t<label>To save time during the BRIVERIA member registration process, I agree to save my email address on this device, and autofill it in BRIVERIA member registration form at TaldeNo app.</label>\r\n\t\t\t<value>true</value>\r\n\t\t</customerinfo>\r\n\t</oemdata>\r\n</oobe>\"}";
        /// <summary>
        /// Static, so every instance shares one record; GetOobeData returns it even while it is
        /// null.
        /// </summary>
        private static OobeData m_OobeData = null;
        private static System.Threading.SemaphoreSlim m_CrmProgramManagerSemaphoreSlim = new System.Threading.SemaphoreSlim(1);
        private static CrmProgramManager m_Instance = null;

        public async Task DecideCrmProgramStatus(bool isCN)
        {

        }

        public OobeData GetOobeData()
        {
            return m_OobeData;
        }

    }
}
