/*
 * Converts Unix-second timestamps to local DateTime values and returns the current language code,
 * falling back to "en". It also supplies two WPF value converters: one hides elements whose bound
 * value is null or "0", and one shows a total minus the critical count held by ALU_Service.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace LorneTor
{
    public class Converters
    {
        /// <summary>
        /// Reads Unix seconds, as the service reports its last check time, and returns local time.
        /// </summary>
        public static DateTime GetData(uint longT)
        {
            DateTime UTCTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // Example: longT 86400 gives 1970-01-02 00:00 UTC, which is then shifted into the
            // machine's time zone.
            return UTCTime.AddSeconds(longT).ToLocalTime();
        }


        public static DateTime GetLocalTime(string timeStamp)
        {
            DateTime UTCTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return UTCTime.AddSeconds(Convert.ToDouble(timeStamp)).ToLocalTime();
        }

        public static string GetTruLanguageStr()
        {
            if (!string.IsNullOrEmpty(LiveUpdateManager.Instance.currentLang))
                return LiveUpdateManager.Instance.currentLang;
            else
                return "en";
        }

    }

    public class VisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value whose text is "0", such as int 0 or the string "0", collapses the element.
            // "0.0" and false stay Visible.
            if (value == null || value.ToString().CompareTo("0") == 0)
                return Visibility.Collapsed;
            else
                return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return 0;
        }
    }

    public class NoCriticalTotalCountConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                // int.Parse throws on non-integer text. Example: a total of 7 with
                // m_LUCriticalCount 2 returns "5", and the result goes negative if the critical
                // count is larger.
                int tmp = int.Parse(value.ToString());
                tmp -= LorneTor.Service.ALU_Service.Instance.g_ALUInfo.m_LUCriticalCount;
                return tmp.ToString();
            }
            else
                return "0";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return "0";
        }
    }
}
