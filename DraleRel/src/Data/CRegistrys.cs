/*
 * Describes one registry condition read from JSON, made of a path, a value kind name and the
 * expected value as text, and tests it against the local registry. The constructor fills the three
 * strings. CheckRegistry splits the path into a hive name, a subkey and a final name, and maps the
 * hive and kind names through MapBaseKey and MapKeyKind. It then opens the subkey and checks
 * either that a child key exists or that the value's kind and text form match. DontCare in
 * RegistryType or RegistryValue widens the match, while DontCare in RegistryPath makes the check
 * fail, and any exception during the check is logged and yields false.
 */
using System;
using System.Text;
using Windows.Data.Json;
using DraleRel.Utils;

namespace DraleRel.Data
{
    public class CRegistrys
    {
        /// <summary>
        /// Marker text meaning a field sets no condition; CheckRegistry and SupportRegistrys
        /// compare it with ordinary string equality.
        /// </summary>
        public const string DontCare = "Don't care";
        /// <summary>
        /// Full path such as HKLM\SOFTWARE\Foo\Bar: the hive name comes first, the final part is
        /// taken as a child key or value name, and the rest is the subkey to open.
        /// </summary>
        public string RegistryPath;
        /// <summary>
        /// Name of a RegistryValueKind member, matched by MapKeyKind.
        /// </summary>
        public string RegistryType;
        /// <summary>
        /// Expected value as text, in the exact form CheckRegistry builds for the stored value's
        /// kind.
        /// </summary>
        public string RegistryValue;

        public CRegistrys()
        {

        }
        /// <summary>
        /// Each field is set only when its key is present and not JSON null, so absent or null keys
        /// leave the field null; GetNamedString throws if a present value is not a string.
        /// </summary>
        public CRegistrys(JsonObject jo)
        {
            if (jo.ContainsKey("RegistryPath"))
            {
                if (jo.GetNamedValue("RegistryPath").ValueType != JsonValueType.Null)
                    RegistryPath = jo.GetNamedString("RegistryPath");
            }

            if (jo.ContainsKey("RegistryType"))
            {
                if (jo.GetNamedValue("RegistryType").ValueType != JsonValueType.Null)
                    RegistryType = jo.GetNamedString("RegistryType");
            }

            if (jo.ContainsKey("RegistryValue"))
            {
                if (jo.GetNamedValue("RegistryValue").ValueType != JsonValueType.Null)
                    RegistryValue = jo.GetNamedString("RegistryValue");
            }
        }


        /// <summary>
        /// Matches kind names case-sensitively; any name not listed, including null, which matches
        /// no case, returns Unknown.
        /// </summary>
        Microsoft.Win32.RegistryValueKind MapKeyKind(string KeyTypeName)
        {
            Microsoft.Win32.RegistryValueKind kind = Microsoft.Win32.RegistryValueKind.Unknown;
            switch (KeyTypeName)
            {
                case "String":
                    kind = Microsoft.Win32.RegistryValueKind.String;
                    break;
                case "Binary":
                    kind = Microsoft.Win32.RegistryValueKind.Binary;
                    break;
                case "DWord":
                    kind = Microsoft.Win32.RegistryValueKind.DWord;
                    break;
                case "ExpandString":
                    kind = Microsoft.Win32.RegistryValueKind.ExpandString;
                    break;
                case "MultiString":
                    kind = Microsoft.Win32.RegistryValueKind.MultiString;
                    break;
                case "None":
                    kind = Microsoft.Win32.RegistryValueKind.None;
                    break;
                case "QWord":
                    kind = Microsoft.Win32.RegistryValueKind.QWord;
                    break;
                case "Unknown":
                    kind = Microsoft.Win32.RegistryValueKind.Unknown;
                    break;
                case "Don’t care":
                    kind = Microsoft.Win32.RegistryValueKind.None;
                    break;
            }
    
            return kind;
        }

        /// <summary>
        /// Accepts both the long and the short hive name, case-sensitively; any other name returns
        /// null, so the OpenSubKey call in CheckRegistry throws and its catch returns false.
        /// </summary>
        Microsoft.Win32.RegistryKey MapBaseKey(string ItemName)
        {

            Microsoft.Win32.RegistryKey BaseKey = null;

            switch (ItemName)
            {
                case "HKEY_LOCAL_MACHINE":
                case "HKLM":
                    BaseKey = Microsoft.Win32.Registry.LocalMachine;
                    break;
                case "HKEY_USERS":
                case "HKU":
                    BaseKey = Microsoft.Win32.Registry.Users;
                    break;
                case "HKEY_CURRENT_USER":
                case "HKCU":
                    BaseKey = Microsoft.Win32.Registry.CurrentUser;
                    break;
                case "HKEY_CLASSES_ROOT":
                case "HKCR":
                    BaseKey = Microsoft.Win32.Registry.ClassesRoot;
                    break;
                case "HKEY_CURRENT_CONFIG":
                case "HKCC":
                    BaseKey = Microsoft.Win32.Registry.CurrentConfig;
                    break;
            }

            return BaseKey;
        }

        public bool CheckRegistry()
        {
            // A DontCare path gives no location to test, so it never matches.
            if (RegistryPath == DontCare)
                return false;
            // Check registry    

            try
            {
                // Example: HKLM\SOFTWARE\Foo\Bar (length 21) splits into HKLM, SOFTWARE, Foo, Bar,
                // so firstReg is HKLM and lastReg is Bar.
                var regPath = RegistryPath.Split(new char[] { '\\' });
                string firstReg = regPath[0];

                string lastReg = regPath[regPath.Length - 1];

                Microsoft.Win32.RegistryKey BaseKey = MapBaseKey(firstReg);
                
                Microsoft.Win32.RegistryValueKind KeyKind = MapKeyKind(RegistryType);
                // Cuts off the hive name, its separator, the last part and its separator: for the
                // example above, Substring(5, 21-4-3-2 = 12) gives SOFTWARE\Foo. With a trailing
                // backslash lastReg is empty and the whole middle is kept. A path of fewer than
                // three parts makes the start or length invalid, so Substring throws and the catch
                // returns false.
                string SubkeyName = RegistryPath.Substring(firstReg.Length + 1, RegistryPath.Length - firstReg.Length - lastReg.Length - 2);
                UWPLog.WriteLog("SubKeyName  = " + SubkeyName, "DraleRel");
                var regValue = BaseKey.OpenSubKey(SubkeyName);
                if (regValue != null)
                {
                    // An empty last part, from a path ending in a backslash, tests only that the
                    // subkey exists, and that counts only when both type and value are DontCare.
                    if (String.IsNullOrEmpty(lastReg))
                    {
                        if (RegistryType == DontCare && RegistryValue == DontCare)
                            return true;
                        else
                            return false;
                    }




                    // The last part may name a child key, which matches only when type and value
                    // are both DontCare; otherwise the last part is looked up as a value name
                    // below.
                    foreach (var name in regValue.GetSubKeyNames())
                    {
                        if (lastReg == name && RegistryType == DontCare && RegistryValue == DontCare)
                        {
                            return true;
                        }
                    }


                    // GetValueKind throws when no value has this name, and the catch turns that
                    // into false.
                    var t = regValue.GetValueKind(lastReg);

                    // A DontCare type accepts any kind; otherwise the stored kind must equal the
                    // mapped RegistryType.
                    if (RegistryType == DontCare || t == KeyKind)
                    {
                        var o = regValue.GetValue(lastReg);
                        bool matchRegistryValue = false;
                        // With a DontCare value, the kind check alone decides.
                        if (RegistryValue == DontCare)
                        {
                            regValue.Close();
                            return true;
                        }

                        // Each branch renders the stored data as text and compares it exactly with
                        // RegistryValue; an empty rendering never matches, and the None and
                        // Unknown kinds never match.
                        switch (t)
                        {
                            case Microsoft.Win32.RegistryValueKind.DWord:
                                int i = (int)o;
                                // Eight uppercase hex digits after 0x: 255 becomes 0x000000FF and
                                // -1 becomes 0xFFFFFFFF, so RegistryValue must use this exact case
                                // and padding.
                                string DWord = "0x" + i.ToString("X8");
                                

                                if (!String.IsNullOrEmpty(DWord) && DWord == RegistryValue)
                                    matchRegistryValue = true;
                               
                                break;
                            case Microsoft.Win32.RegistryValueKind.QWord:

                                long l = (long)o;
                                // Sixteen uppercase hex digits after 0x: 255 becomes
                                // 0x00000000000000FF.
                                string QWord = "0x" + l.ToString("X16");
                                if (!String.IsNullOrEmpty(QWord)  && QWord == RegistryValue)
                                    matchRegistryValue = true;
                                break;
                            case Microsoft.Win32.RegistryValueKind.MultiString:
                                // Builds hex(7): followed by each string's UTF-16 little-endian
                                // bytes in lowercase hex, with 00,00 after each string and a final
                                // 00,00; the single string A gives hex(7):41,00,00,00,00,00.
                                string MultiStr = "hex(7):";
                                string[] Items = (string[])o;
                                foreach (var s in Items)
                                {
                                    var b = System.Text.Encoding.Unicode.GetBytes(s);
                                    foreach (var b2 in b)
                                        MultiStr += b2.ToString("x2") + ",";
                                    MultiStr += "00,00,";
                                }
                                MultiStr += "00,00";
                                if (!String.IsNullOrEmpty(MultiStr) && MultiStr == RegistryValue)
                                    matchRegistryValue = true;
                                break;
                            case Microsoft.Win32.RegistryValueKind.ExpandString:
                                // Reads the value again without expanding environment variables,
                                // so stored text such as %SystemRoot% is compared rather than its
                                // expansion.
                                o = regValue.GetValue(lastReg, "", Microsoft.Win32.RegistryValueOptions.DoNotExpandEnvironmentNames);
                              
                                if (!String.IsNullOrEmpty(o.ToString()) && o.ToString() == RegistryValue)
                                    matchRegistryValue = true;
                                break;
                            case Microsoft.Win32.RegistryValueKind.String:
                                var strValue = o.ToString();
                                if (!String.IsNullOrEmpty(strValue) && strValue == RegistryValue)
                                    matchRegistryValue = true;
                                break;
                            case Microsoft.Win32.RegistryValueKind.Binary:
                                // Uppercase hex bytes joined by commas: bytes 01 and AB give
                                // 01,AB. An empty array leaves strBinary empty, Substring(0, -1)
                                // throws, and the catch returns false.
                                byte[] RegBinary = (byte[])o;
                                string strBinary = "";
                                foreach (byte b in RegBinary)
                                {
                                    strBinary += b.ToString("X2") + ",";
                                }
                                strBinary = strBinary.Substring(0, strBinary.Length - 1);
                                if (!String.IsNullOrEmpty(strBinary) && strBinary == RegistryValue)
                                    matchRegistryValue = true;
                                break;
                            case Microsoft.Win32.RegistryValueKind.None:
                                break;
                            case Microsoft.Win32.RegistryValueKind.Unknown:
                                break;
                        }

                        regValue.Close();

                        return matchRegistryValue;

                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                // A null RegistryPath, an unknown hive, a short path or a missing value all end
                // here, are logged and are reported as no match.
                UWPLog.WriteLog("CheckRegistry regValue = " + e.Message, "DraleRel");
                return false;
            }
        }

        /// <summary>
        /// Prints one tab-indented bracketed line per field; null fields print as empty.
        /// </summary>
        public override string ToString()
        {
            string strTemp;
            strTemp = "" +
                      "\t[RegistryPath: " + RegistryPath + "]\n" +
                      "\t[RegistryType: " + RegistryType + "]\n" +
                      "\t[RegistryValue: " + RegistryValue + "]\n";
            return strTemp;
        }
    }
}
