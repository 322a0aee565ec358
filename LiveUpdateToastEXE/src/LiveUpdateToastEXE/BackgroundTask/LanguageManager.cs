/*
 * Resolves localized strings from the embedded resource set by stringID, using the culture held in
 * currentCulture and falling back to en-US. One shared instance is exposed through Instance, so
 * callers set currentCulture on it and every later lookup reads that value at call time. Each
 * fallback and failure is appended to the SoftwareUpdate log through Utility.fileWrite.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Windows.ApplicationModel.Resources;

namespace LiveUpdateToastEXE.BackgroundTask
{
    public class LanguageManager
    {

        /// <summary>
        /// Lazy with the default constructor builds the instance on first access to Instance, and
        /// its default mode runs that construction once even across threads.
        /// </summary>
        private static readonly Lazy<LanguageManager> layzInstance =
            new Lazy<LanguageManager>();

        public static LanguageManager Instance { get { return layzInstance.Value; } }

        /// <summary>
        /// Public and unset until a caller assigns it; GetStringByCurrentCulture reads it on every
        /// call.
        /// </summary>
        public CultureInfo currentCulture;

        public LanguageManager()
        {
        }

        public string GetStringByCurrentCulture(string stringID)
        {
            string funcName = "GetStringByCurrentCulture";

            try
            {
                ResourceManager resManager = new ResourceManager("LiveUpdateToastEXE.Resources._ToastEXE_Resource", Assembly.GetExecutingAssembly());
                string stringByCurrentCulture = resManager.GetString(stringID, currentCulture);

                // A blank or missing entry triggers one retry in en-US; for example stringID
                // uid_1hour.Content with currentCulture fr-FR and no usable entry returns the
                // en-US text, or an empty string if that is blank too.
                if (string.IsNullOrWhiteSpace(stringByCurrentCulture))
                {
                    writeLog("LiveUpdateToastEXE", $"Use currentCulture failed. Try culture en-US. stringID=[{stringID}], currentCulture=[{currentCulture}]", funcName);
                    stringByCurrentCulture = resManager.GetString(stringID, new CultureInfo("en-US"));
                }

                if (string.IsNullOrWhiteSpace(stringByCurrentCulture))
                {
                    writeLog("LiveUpdateToastEXE", $"Use culture en-US failed. Return empty string.", funcName);
                    stringByCurrentCulture = string.Empty;
                }

                return stringByCurrentCulture;
            }
            catch (Exception ex)
            {
                // Failures while loading resources end here, and the method still returns an empty
                // string, so callers never receive null.
                writeLog("LiveUpdateToastEXE", $"Exception when stringID=[{stringID}], currentCulture=[{currentCulture}]", funcName);
                writeExceptionLog("LiveUpdpateToastEXE", ex.Message, ex.StackTrace, funcName);
            }

            return string.Empty;
        }

        private static void writeLog(string className, string message, string funcName)
        {
            try
            {
                string time = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
                Utility.fileWrite(string.Format("[{0}] className={1} | message={2} | funcName={3}", time, className, message, funcName), "SoftwareUpdate").Wait();
            }
            catch (Exception) { }
        }

        private static void writeExceptionLog(string className, string message, string stackTrace, string funcName)
        {
            try
            {
                string time = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
                Utility.fileWrite(string.Format("[{0}] className={1} | message={2} | stackTrace={3} | funcName={4}", time, className, message, stackTrace, funcName), "SoftwareUpdate").Wait();
            }
            catch (Exception) { }
        }
    }
}
