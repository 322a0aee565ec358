/*
 * Looks up localized text by key in the assembly's embedded Strings resources, using the culture
 * set on the Strings class, and logs the call, its return and any exception through
 * MetroEventSource. The ResourceManager is built on the first call and kept in a static field for
 * all later calls. Keys are normalized before lookup, and an exception gives an empty string
 * rather than propagating.
 */
using System;
using System.Linq;
using System.Text;
using System.Resources;
using System.Reflection;
using CustomerSupport.Resources.Strings;
using CydaVia;

namespace CustomerSupport.Utils
{
    public class StringGetter
    {
        private static string className = "CSUGetter";

        private static ResourceManager m_ResourceManager = null;
        public static string GetString(string uid)
        {
            MetroEventSource.Log.FunctionInner(className, uid, "GetString");
            try
            {
                string Result = null;
                if (m_ResourceManager == null)
                {
                    Assembly a = Assembly.GetExecutingAssembly();
                    m_ResourceManager = new ResourceManager("CustomerSupport.Resources.Strings.Strings", a); //資源檔名
                }
                if (m_ResourceManager != null)
                {
                    // Spaces, slashes and dots each become underscores, so "Log In/Out.txt" is
                    // looked up as "Log_In_Out_txt".
                    if (uid.Contains(" ") || uid.Contains("/") || uid.Contains("."))
                    {
                        uid = uid.Replace(" ", "_");
                        uid = uid.Replace("/", "_");
                        uid = uid.Replace(".", "_");                        
                    }
                    MetroEventSource.Log.FunctionReturn(className, 0, "GetString");
                    // A missing key makes ResourceManager.GetString return null, which is passed
                    // back as is, unlike the empty string returned on exceptions.
                    Result = m_ResourceManager.GetString(uid, Strings.Culture); //uiid為key
                    return Result;
                }
                MetroEventSource.Log.FunctionReturn(className, 1, "GetString");
                return "";
            }
            catch (Exception ex)
            {
                MetroEventSource.Log.FunctionException(className, ex.Message, ex.StackTrace, "GetString");
                MetroEventSource.Log.FunctionReturn(className, 1, "GetString");
                return string.Empty;
            }
        }
    }
}
