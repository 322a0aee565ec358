/*
 * Builds a product line's contact details from a dynamic JSON-like object: Title and Hours are
 * cast to strings, and each element of Phones and Memo is wrapped by the item constructors, which
 * read Tel, or Title and Content passed through HtmlConvert.HtmlStringConvert.
 */
using CustomerSupport.Utils;
using System;
using System.Collections.Generic;

namespace CustomerSupport.NewServiceFlow.Api
{
    public class ExpressTelInfoItem
    {
        public string Tel { get; set; }
        public ExpressTelInfoItem(dynamic jobject)
        {
            Tel = (string)jobject.Tel;
        }
    }

    public class ExpressMemoInfoItem
    {
        public static char[] charsToTrim = { '\r', ' ', '\n' };

        /// <summary>
        /// Title相关信息可能会存在HTML，需要解析一下
        /// </summary>
        public string Title { get; set; }
        public string Content { get; set; }
        public string OriginContent { get; set; }

        public ExpressMemoInfoItem(dynamic jobject)
        {
            Title = (string)jobject.Title;
            Title = HtmlConvert.HtmlStringConvert(Title);

            // The raw Content is kept unconverted here, so the original text is still available
            // after conversion.
            OriginContent = (string)jobject.Content;
            Content = HtmlConvert.HtmlStringConvert(OriginContent);
            // This runs after conversion, so any "<br>" left in the converted text becomes a
            // newline, and Trim then removes whitespace at both ends.
            Content = Content.Replace("<br>", "\n");
            Content = Content.Trim();
        }
    }

    public class ProductLineExpressInfo
    {
        public string Title { get; set; }
        public string Hours { get; set; }
        public List<ExpressTelInfoItem> Phones = new List<ExpressTelInfoItem>();
        public List<ExpressMemoInfoItem> Memo = new List<ExpressMemoInfoItem>();

        public ProductLineExpressInfo(dynamic jobject)
        {
            Title = (string)jobject.Title;
            Hours = (string)jobject.Hours;
            // A null Phones leaves the list empty, and Memo below is handled the same way.
            if (jobject.Phones != null)
            {
                foreach (var item in jobject.Phones)
                {
                    Phones.Add(new ExpressTelInfoItem(item));
                }
            }

            if (jobject.Memo != null)
            {
                foreach (var item in jobject.Memo)
                {
                    Memo.Add(new ExpressMemoInfoItem(item));
                }
            }
        }
    }
}
