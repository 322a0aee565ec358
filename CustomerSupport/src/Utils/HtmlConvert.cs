/*
 * Reduces HTML to plain text by removing tags with a regex and decoding entities, first turning
 * paragraph ends and line breaks into newlines.
 */
using HtmlAgilityPack;
using System.Text.RegularExpressions;
using System.Web;

namespace CustomerSupport.Utils
{
    public class HtmlConvert
    {
        public static string StripHTML(string HTMLText, bool decode = true)
        {
            Regex reg = new Regex("<[^>]+>", RegexOptions.IgnoreCase);
            var stripped = reg.Replace(HTMLText, "");
            return decode ? HttpUtility.HtmlDecode(stripped) : stripped;
        }

        //Converts Html String To Plain Text String  
        public static string HtmlStringConvert(string htmlString)
        {
            // Only these exact spellings become newlines; "<p>Hi</p><p>Yo</p>" turns into
            // "Hi\nYo\n", and the final TrimEnd leaves "Hi\nYo".
            htmlString = htmlString.Replace("</p>", "\n").Replace("</P>", "\n").Replace("</BR>", "\n").Replace("</br>", "\n").Replace("<BR>", "\n").Replace("<br>", "\n");

            return StripHTML(htmlString, true).TrimEnd('\n');
        }
    }
}
