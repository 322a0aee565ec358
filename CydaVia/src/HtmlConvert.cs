using System.Text.RegularExpressions;
using System.Web;

namespace CydaVia
{
    public class HtmlConvert
    {
        public static string StripHTML(string HTMLText, bool decode = true)
        {
            // Removes anything from '<' to the next '>', so text containing a lone '<' followed
            // later by '>' is lost as well.
            var reg = new Regex("<[^>]+>", RegexOptions.IgnoreCase);
            var strOutput = reg.Replace(HTMLText, "");
            if (!decode)
                return strOutput;
            // Decoding comes after stripping, so encoded text such as &lt;b&gt; becomes literal
            // "<b>" and is not removed.
            return HttpUtility.HtmlDecode(strOutput);
        }

        public static string HtmlStringConvert( string htmlString)
        {
            // Only lowercase or uppercase </p> becomes a newline, not mixed case, and trailing
            // newlines are trimmed. A null input throws NullReferenceException.
            return StripHTML(htmlString.Replace("</p>", "\n").Replace("</P>", "\n")).TrimEnd('\n');

        }
    }
}
