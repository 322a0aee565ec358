/*
 * Collects hardware and OS facts through WMI queries and keeps them in static fields that other
 * code reads. InitModel reads the baseboard manufacturer and product, and when they match one
 * hard-coded manufacturer it sets ModelName, IsBriveriaDevice and a SerialName prefix.
 * Get90PartNumber derives ProductLine from the last OEM string, and GetOSinfoWMI fills OSVersion,
 * EditionNumber, Edition and the shared deviceInfoDic. GetLocal hands out ModelName, ProductLine
 * or SerialName by key, so the query methods must run first or it returns the initial null or
 * empty values. GetOSinfoWMI and Get90PartNumber log their exceptions through UWPLog instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Management;
using DraleRel.Utils;
using System.Globalization;

namespace DraleRel.Utils
{
    class DeviceData
    {
        /// <summary>
        /// Stays null until InitModel finds a matching board, and GetLocal("Model") returns it as
        /// it is.
        /// </summary>
        public static string ModelName = null;

        /// <summary>
        /// Resets IsBriveriaDevice on each call. ModelName and SerialName change only when a board
        /// from the matched manufacturer is found.
        /// </summary>
        public static void InitModel()
        {
            IsBriveriaDevice = false;
            // Only the two named columns are requested, so each board's Properties holds Product
            // and Manufacturer, and the dictionary lookups below depend on those two keys.
            ManagementObjectSearcher mSearcher = new ManagementObjectSearcher("SELECT Product,Manufacturer  FROM Win32_BaseBoard");
            System.Management.ManagementObjectCollection collection = mSearcher.Get();
            // A fixed en-US culture makes ToUpper ignore the user's locale, so comparing against
            // the upper-case manufacturer literal gives the same result in every system language.
            CultureInfo myCIintl = new CultureInfo("en-US", false);
            foreach (ManagementObject mo in collection)
            {
                Dictionary<string, string> deviceInfoDic = new Dictionary<string, string>();
                //All properties of WMI object.
                foreach (PropertyData pd in mo.Properties)
                {
                    string PropertyDataName = pd.Name.ToString();
                    string PropertyDataValue = pd.Value.ToString();
                    deviceInfoDic.Add(PropertyDataName, PropertyDataValue);
                }
                //Model Name.
                if (deviceInfoDic["Manufacturer"].ToUpper(myCIintl) == "ASUSTEK COMPUTER INC.")
                {
                    ModelName = deviceInfoDic["Product"];
                    IsBriveriaDevice = true;
                    UWPLog.WriteLog("Update ModelName " + ModelName, "DraleRel");
                    // SerialName is the part of ModelName before its first digit. The product
                    // "AB12C" gives "AB", a name that starts with a digit gives "", and a name
                    // with no digits gives the whole name.
                    SerialName = "";
                    if (!string.IsNullOrEmpty(ModelName))
                    {
                        foreach (char ch in ModelName)
                        {
                            if (Char.IsDigit(ch))
                            {
                                break;
                            }
                            SerialName += ch;
                        }
                    }
                }
            }
            mSearcher.Dispose();
        }

        /// <summary>
        /// Returns "" for an unknown key. It returns null for "Model" or "Series" until InitModel
        /// has matched a board, so callers can get two different kinds of empty result.
        /// </summary>
        public static string GetLocal(string ObjectType)
        {
            switch (ObjectType)
            {
                case "Model":
                    {
                        return ModelName;
                    }
                case "ProductLine":
                    {
                        return ProductLine;
                    }
                case "Series":
                    {
                        return SerialName;
                    }
                default:
                    {
                        return "";
                    }
            }
        }

        public static void GetOSinfoWMI()
        {
            try
            {
            ManagementObjectSearcher mSearcher = new ManagementObjectSearcher("SELECT Version,OperatingSystemSKU FROM Win32_OperatingSystem");
            System.Management.ManagementObjectCollection collection = mSearcher.Get();
                // Clearing first lets repeated calls add Version and OperatingSystemSKU again
                // without hitting duplicate-key errors in the shared dictionary.
                deviceInfoDic.Clear();
                foreach (ManagementBaseObject managementBaseObject in collection)
                {
                    var mo = (ManagementObject)managementBaseObject;
                    foreach (PropertyData pd in mo.Properties)
                    {
                        string PropertyDataName = pd.Name.ToString();
                        object PropertyDataValue = pd.Value;
                        // Each value is kept both in a named field and, as a string, in
                        // deviceInfoDic.
                        if (PropertyDataName == "Version")
                            OSVersion = PropertyDataValue.ToString();
                        else if (PropertyDataName == "OperatingSystemSKU")
                            EditionNumber = PropertyDataValue.ToString();
                        string strDataValue = (PropertyDataValue == null) ? "" : pd.Value.ToString();
                        deviceInfoDic.Add(PropertyDataName, strDataValue);
                    }
                }
                mSearcher.Dispose();
                // int.Parse throws on non-numeric text, and the catch below logs that.
                // PRODUCT_BUSINESS_N (16) gives "Business", the same as PRODUCT_BUSINESS (6). A
                // number with no case leaves Edition at its previous value, which is null before
                // any match.
                if (!string.IsNullOrEmpty(EditionNumber))
                {
                    switch (int.Parse(EditionNumber))
                    {
                        case PRODUCT_CORE:
                            Edition = "Core";
                            break;
                        case PRODUCT_ENTERPRISE:
                            Edition = "Enterprise";
                            break;
                        case PRODUCT_BUSINESS:
                        case PRODUCT_BUSINESS_N:
                            Edition = "Business";
                            break;
                        case PRODUCT_PROFESSIONAL:
                        case PRODUCT_PROFESSIONAL_N:
                            Edition = "Professional";
                            break;
                        case PRODUCT_EDUCATION:
                        case PRODUCT_EDUCATION_N:
                            Edition = "Education";
                            break;
                        case PRODUCT_PROFESSIONAL_E:
                            Edition = "ProfessionalEducation";
                            break;
                        case PRODUCT_PRO_WORKSTATION:
                        case PRODUCT_PRO_WORKSTATION_N:
                            Edition = "ProfessionalWorkstation";
                            break;
                        case PRODUCT_CORE_COUNTRYSPECIFIC:
                            Edition = "CoreCountrySpecific";
                            break;
                        case PRODUCT_CORE_SINGLELANGUAGE:
                            Edition = "CoreSingleLanguage";
                            break;
                    }
                }
                
            }
            catch(Exception ex)
            {
            // Errors are only logged, so callers cannot tell a failed query from one that left the
            // fields unchanged.
            UWPLog.WriteLog("GetOSinfoWMI " + ex.Message+ex.StackTrace, "DraleRel");
            }
        }

        /// <summary>
        /// Stays "" until Get90PartNumber reads an OEM string that begins with "90" and is long
        /// enough.
        /// </summary>
        private static string ProductLine = "";
        /// <summary>
        /// Only EditionNumber gets the "" initializer, so Edition and OSVersion start as null.
        /// </summary>
        public static string Edition, OSVersion, EditionNumber = "";
        /// <summary>
        /// Null until InitModel matches a board, after which it holds "" or the non-digit prefix of
        /// ModelName.
        /// </summary>
        public static string SerialName = null;
        private static string OEM90PartNumber;
        /// <summary>
        /// Public shared store of the last GetOSinfoWMI results. Get90PartNumber declares its own
        /// local dictionary with the same name, so it leaves this one alone.
        /// </summary>
        public static Dictionary<string, string> deviceInfoDic = new Dictionary<string, string>();
        public static bool IsBriveriaDevice = false;
        /// <summary>
        /// The constants from PRODUCT_ENTERPRISE to PRODUCT_EDUCATION_N are the values that the
        /// switch in GetOSinfoWMI turns into Edition labels, and each N variant shares the label of
        /// its base value.
        /// </summary>
        private const int PRODUCT_ENTERPRISE = 4;
        private const int PRODUCT_BUSINESS = 6;
        private const int PRODUCT_BUSINESS_N = 16;
        private const int PRODUCT_PROFESSIONAL = 48;
        private const int PRODUCT_CORE = 101;
        private const int PRODUCT_CORE_COUNTRYSPECIFIC = 99;
        private const int PRODUCT_CORE_SINGLELANGUAGE = 100;
        private const int PRODUCT_PROFESSIONAL_E = 69;
        private const int PRODUCT_PROFESSIONAL_N = 49;
        private const int PRODUCT_PRO_WORKSTATION = 161;
        private const int PRODUCT_PRO_WORKSTATION_N = 162;
        private const int PRODUCT_EDUCATION = 121;
        private const int PRODUCT_EDUCATION_N = 122;

        private const int PRODUCT_UNDEFINED = 0;
        private const int PRODUCT_ULTIMATE = 1;
        private const int PRODUCT_HOME_BASIC = 2;
        private const int PRODUCT_HOME_PREMIUM = 3;
        private const int PRODUCT_HOME_BASIC_N = 5;
        private const int PRODUCT_STANDARD_SERVER = 7;
        private const int PRODUCT_DATACENTER_SERVER = 8;
        private const int PRODUCT_SMALLBUSINESS_SERVER = 9;
        private const int PRODUCT_ENTERPRISE_SERVER = 10;
        private const int PRODUCT_STARTER = 11;
        private const int PRODUCT_DATACENTER_SERVER_CORE = 12;
        private const int PRODUCT_STANDARD_SERVER_CORE = 13;
        private const int PRODUCT_ENTERPRISE_SERVER_CORE = 14;
        private const int PRODUCT_ENTERPRISE_SERVER_IA64 = 15;
        private const int PRODUCT_HYPERV = 42;
        private const int PRODUCT_WEB_SERVER = 17;
        private const int PRODUCT_CLUSTER_SERVER = 18;
        private const int PRODUCT_HOME_SERVER = 19;
        private const int PRODUCT_STORAGE_EXPRESS_SERVER = 20;
        private const int PRODUCT_STORAGE_STANDARD_SERVER = 21;
        private const int PRODUCT_STORAGE_WORKGROUP_SERVER = 22;
        private const int PRODUCT_STORAGE_ENTERPRISE_SERVER = 23;
        private const int PRODUCT_SERVER_FOR_SMALLBUSINESS = 24;
        private const int PRODUCT_SMALLBUSINESS_SERVER_PREMIUM = 25;
        private const int PRODUCT_HOME_PREMIUM_N = 26;
        private const int PRODUCT_ENTERPRISE_N = 27;
        private const int PRODUCT_ULTIMATE_N = 28;
        private const int PRODUCT_WEB_SERVER_CORE = 29;
        private const int PRODUCT_MEDIUMBUSINESS_SERVER_MANAGEMENT = 30;
        private const int PRODUCT_MEDIUMBUSINESS_SERVER_SECURITY = 31;
        private const int PRODUCT_MEDIUMBUSINESS_SERVER_MESSAGING = 32;
        private const int PRODUCT_SERVER_FOR_SMALLBUSINESS_V = 35;
        private const int PRODUCT_STANDARD_SERVER_V = 36;
        private const int PRODUCT_ENTERPRISE_SERVER_V = 38;
        private const int PRODUCT_STANDARD_SERVER_CORE_V = 40;
        private const int PRODUCT_ENTERPRISE_SERVER_CORE_V = 41;
        private const int PRODUCT_CORE_N = 98;
        private const int PRODUCT_PROFESSIONAL_WMC = 103;

        private const int PRODUCT_ENTERPRISE_E = 70;
        private const int PRODUCT_ENTERPRISE_EVALUATION = 72;
        private const int PRODUCT_ENTERPRISE_N_EVALUATION = 84;
        private const int PRODUCT_ENTERPRISE_S = 125;
        private const int PRODUCT_ENTERPRISE_S_EVALUATION = 129;
        private const int PRODUCT_ENTERPRISE_S_N = 126;
        private const int PRODUCT_ENTERPRISE_S_N_EVALUATION = 130;

        /// <summary>
        /// Reads only the first Win32_ComputerSystem instance, because both paths through the loop
        /// body end in break. The part number and ProductLine are stored in static fields.
        /// </summary>
        public static string Get90PartNumber()
        {
            string output = "";
            // This local dictionary hides the static deviceInfoDic, so the shared store is not
            // touched here.
            Dictionary<string, string> deviceInfoDic = new Dictionary<string, string>();
            try
            {
                ManagementObjectSearcher mSearcher = new ManagementObjectSearcher("select * from win32_ComputerSystem");
                foreach (ManagementObject mo in mSearcher.Get())
                {
                    //All properties of WMI object.
                    foreach (PropertyData pd in mo.Properties)
                    {
                        string PropertyDataName = pd.Name.ToString();
                        string PropertyDataValue = (pd.Value == null) ? "" : pd.Value.ToString();
                        deviceInfoDic.Add(PropertyDataName, PropertyDataValue);
                    }
                    //Get OEM Part Number.
                    string[] arrOEMStringArray = mo["OEMStringArray"] as string[];
                    if (arrOEMStringArray == null || arrOEMStringArray.Length == 0)
                    {
                        break;
                    }
                    // Only the last OEM string is checked. If it begins with "90", its characters
                    // at index 2 and 3 become ProductLine, so "90XY5678" gives "XY"; any other
                    // string clears OEM90PartNumber but keeps the old ProductLine. A string that
                    // begins with "90" but has fewer than four characters makes Substring throw
                    // after OEM90PartNumber is set, and the catch logs it.
                    OEM90PartNumber = arrOEMStringArray[arrOEMStringArray.Length - 1];
                    if (!OEM90PartNumber.StartsWith("90"))
                    {
                        OEM90PartNumber = "";
                    }
                    else
                    {
                        ProductLine = OEM90PartNumber.Substring(2, 2);
                    }
                    UWPLog.WriteLog("90 Code Get: " + OEM90PartNumber+" "+ ProductLine, "DraleRel");
                    break;
                }
            }
            catch (Exception e)
            {
                UWPLog.WriteLog("90 Code Get: " + e.Message, "DraleRel");
            }
            return output;
        }

    }
}
