/*
 * Turns a string containing a linked word into WPF inlines. GetHyperLinkStringXML escapes the
 * text, wraps each occurrence of the link word in an <a href> element, and encloses the result in
 * <root>. The XML overload of CreateParagraph then walks the root's children. It adds a
 * HyperlinkButton inside an InlineUIContainer for each element and a Run for each text node. The
 * string overload chains the two steps.
 */
using System;
using System.Xml;
using System.Security;
using System.Windows.Media;
using System.Windows.Documents;
using System.Windows;
using System.Windows.Controls;
using CydaVia;
using VelraLio.CustomControls.HyperlinkButton;

namespace NoLogin.Utils
{
    /// <summary>處理相關產生 HyperlinkTextBlock 邏輯工具
    /// </summary>
    public class HyperlinkTextBlockUtils
    {
        public static string ClassName = "HyperlinkTextBlockUtils";
        /// <summary>建立 Paragraph
        /// </summary>
        /// <param name="ph">要加入的 Paragraph</param>
        /// <param name="xmlString">將要解析的 xml 字串</param>
        /// <param name="style">Style</param>
        public static void CreateParagraph(ref Paragraph ph, string xmlString, Style style = null, SolidColorBrush normalTextColor = null)
        {
            try
            {
                // Clearing first makes each call replace the content. If a later step throws, the
                // paragraph is left empty or partly filled, and the exception is only logged.
                ph.Inlines.Clear();
                XmlDocument doc = new XmlDocument();
                // With no resolver, external DTDs and entities are not fetched during loading.
                doc.XmlResolver = null;
                doc.LoadXml(xmlString);
                var xmlNodeList = doc.DocumentElement.ChildNodes.GetEnumerator();
                while (xmlNodeList.MoveNext())
                {
                    var node = xmlNodeList.Current as XmlNode;
                    if (node.NodeType == XmlNodeType.Element)
                    {
                        InlineUIContainer ic = new InlineUIContainer();
                        // Every element child is taken as a link and needs an href attribute.
                        // Without one, GetNamedItem returns null and the resulting exception ends
                        // the loop in the catch.
                        ic.Child = CreateHyperlinkButton(node.InnerText, node.Attributes.GetNamedItem("href").Value, style);
                        ph.Inlines.Add(ic);
                    }
                    else if (node.NodeType == XmlNodeType.Text)
                    {
                        Run run = new Run();
                        // A space follows every text node. For "Visit site now" with link "site",
                        // the runs read "Visit  " and " now " around the button.
                        run.Text = node.InnerText + " ";
                        if (normalTextColor != null)
                        {
                            run.Foreground = normalTextColor;
                        }
                        ph.Inlines.Add(run);
                    }
                }
            }
            catch (Exception exception)
            {
                CydaVia.MetroEventSource.Log.FunctionException(ClassName, exception.Message, exception.StackTrace, "CreateParagraph");
            }
        }
        /// <summary>建立 Paragraph
        /// </summary>
        /// <param name="ph">要加入的 Paragraph</param>
        /// <param name="s">字串</param>
        /// <param name="linkWord">要轉換成連結的文字</param>
        /// <param name="linkUrl">連結文字的URL</param>
        /// <param name="style">連結TextBlock的Style</param>
        public static void CreateParagraph(ref Paragraph ph, string s, string linkWord, string linkUrl, Style style = null, SolidColorBrush normalTextColor = null)
        {
            CreateParagraph(ref ph, GetHyperLinkStringXML(s, linkWord, linkUrl), style, normalTextColor);
        }
        /// <summary>建立超連結按鈕
        /// </summary>
        /// <param name="text">顯示文字</param>
        /// <param name="url">連結網址</param>
        /// <returns>HyperlinkButton</returns>
        static Button CreateHyperlinkButton(string text, string url, Style style = null)
        {
            return new HyperlinkButton() { NavigateUri = url, Content = text, Style = style };
        }
        /// <summary>建立超連結標籤的字串
        /// </summary>
        /// <param name="word">要轉換成連結的文字</param>
        /// <param name="url">連結文字的URL</param>
        /// <returns>包含超連結標籤的字串</returns>
        static string CreateHyperLinkTagString(string word, string url)
        {
            string result;
            // Escape turns <, >, &, " and ' into entities inside the generated XML.
            string escapedWord = SecurityElement.Escape(word);
            // A blank url leaves the word as plain escaped text with no element.
            if (!string.IsNullOrWhiteSpace(url))
            {
                result = "<a href=\"" + SecurityElement.Escape(url) + "\">" + escapedWord + "</a>";
            }
            else
            {
                result = escapedWord;
            }
            return result;
        }
        /// <summary>取得字串內容的超連結 XML
        /// </summary>
        /// <param name="s">字串內容</param>
        /// <param name="linkWord">要轉換成連結的文字</param>
        /// <param name="linkUrl">連結文字的URL</param>
        /// <returns>字串內容的超連結 XML</returns>
        public static string GetHyperLinkStringXML(string s, string linkWord, string linkUrl)
        {
            s = SecurityElement.Escape(s);
            if (!string.IsNullOrWhiteSpace(linkWord))
            {
                // The search term is escaped too, because it must match inside text that is
                // already escaped. Replace is ordinal and case-sensitive, and it links every
                // occurrence.
                s = s.Replace(SecurityElement.Escape(linkWord), CreateHyperLinkTagString(linkWord, linkUrl));
            }

            // LoadXml needs a single document element, hence the <root> wrapper.
            return "<root>" + s + "</root>";
        }
    }
}
