/*
 * Fills a WPF Paragraph from text in which one word becomes a clickable link. A plain string is
 * first wrapped as XML, with the link word turned into an <a href> element. The XML overloads then
 * walk only the root's direct children: each element becomes a Button inside an InlineUIContainer,
 * each text node becomes a Run, and other node types are skipped. Each button keeps its URL in Tag
 * and opens it through the Windows launcher when clicked. Errors are logged and swallowed, leaving
 * whatever inlines were added before the failure.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Xml;
using System;
using Windows.System;
using System.Windows.Media;

namespace CustomerSupport.MaintenanceService.Utils
{
    public class HyperlinkTextBlockUtils
    {
        public static string ClassName = "HyperlinkTextBlockUtils";
        public static void CreateRichBox(ref Paragraph ph, string xmlString, System.Windows.Style style = null)
        {
            try
            {
                // Existing inlines are removed first, so a failed parse leaves the paragraph empty
                // or only partly filled.
                ph.Inlines.Clear();
                XmlDocument domTree = new XmlDocument();
                domTree.LoadXml(xmlString);
                IEnumerator myEnum = domTree.DocumentElement.ChildNodes.GetEnumerator();
                while (myEnum.MoveNext())
                {
                    XmlNode node = (XmlNode)myEnum.Current;
                    if (node.NodeType == XmlNodeType.Element)
                    {
                        InlineUIContainer container = new InlineUIContainer();
                        // Every child element becomes a button, whatever its tag. An element
                        // without an href makes GetNamedItem return null, and the resulting
                        // exception ends the loop through the catch.
                        container.Child = CreateHyperlinkButton(node.InnerText, node.Attributes.GetNamedItem("href").Value, style);
                        ph.Inlines.Add(container);
                    }
                    else if (node.NodeType == XmlNodeType.Text)
                    {
                        Run r = new Run();
                        // A space is appended to every text run, so the text "See " before a link
                        // is shown as "See  ".
                        r.Text = node.InnerText + " ";
                        ph.Inlines.Add(r);
                    }
                }
            }
            catch (Exception ex)
            {
                CydaVia.MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "CreateRichBox");
            }
        }

        public static void CreateRichBox(ref Paragraph ph, string s, string linkWord,string linkUrl, Style style = null)
        {
            string xmlString = GetHyperLinkStringXML(s, linkWord, linkUrl);
            CreateRichBox(ref ph, xmlString,style);
        }

        private static Button CreateHyperlinkButton(string text, string url, System.Windows.Style style = null)
        {
            var btn = new Button();
            if (style != null) btn.Style = style;
            btn.Tag = url;
            btn.Content = text;
            btn.Click += btn_Click;
            return btn;
        }

        /// <summary>
        /// The address comes from the Tag set in CreateHyperlinkButton, and the launcher opens it
        /// with the system's default handler.
        /// </summary>
        async private static void btn_Click(object sender, RoutedEventArgs e)
        {
            await Launcher.LaunchUriAsync(new Uri((sender as Button).Tag as string));
        }
        private static string CreateHyperLinkTagString(string word, string url)
        {
            return "<a href=\"" + url + "\">" + word + "</a>";
        }

        /// <summary>
        /// Replaces every occurrence of linkWord, without escaping. For example, s "Visit help
        /// now", linkWord "help" and url U give "&lt;root&gt;Visit &lt;a href="U"&gt;help&lt;/a&gt;
        /// now&lt;/root&gt;". A '&amp;' or '&lt;' in s, linkWord or url makes LoadXml fail, which
        /// the paragraph builders log before stopping.
        /// </summary>
        public static string GetHyperLinkStringXML(string s, string linkWord, string linkUrl)
        {
            s = s.Replace(linkWord, CreateHyperLinkTagString(linkWord, linkUrl));
            return "<root>" + s + "</root>";
        }

        public static void CreateParagraph(ref Paragraph ph, string s, string linkWord, string linkUrl, Style style = null,SolidColorBrush normalTextColor = null)
        {
            string xmlString = GetHyperLinkStringXML(s, linkWord, linkUrl);
            CreateParagraph(ref ph, xmlString, style, normalTextColor);
        }
        /// <summary>
        /// Walks the XML the same way as CreateRichBox, except that text runs take normalTextColor
        /// as their foreground when one is given. Link buttons are styled only through style.
        /// </summary>
        public static void CreateParagraph(ref Paragraph ph, string xmlString, Style style = null, SolidColorBrush normalTextColor = null)
        {
            try
            {
                ph.Inlines.Clear();
                XmlDocument domTree = new XmlDocument();
                domTree.LoadXml(xmlString);
                IEnumerator myEnum = domTree.DocumentElement.ChildNodes.GetEnumerator();
                while (myEnum.MoveNext())
                {
                    XmlNode node = (XmlNode)myEnum.Current;
                    if (node.NodeType == XmlNodeType.Element)
                    {
                        InlineUIContainer container = new InlineUIContainer();
                        container.Child = CreateHyperlinkButton(node.InnerText, node.Attributes.GetNamedItem("href").Value, style);
                        ph.Inlines.Add(container);
                    }
                    else if (node.NodeType == XmlNodeType.Text)
                    {
                        Run r = new Run();
                        r.Text = node.InnerText + " ";
                        if (normalTextColor != null)
                        {
                            r.Foreground = normalTextColor;
                        }
                        ph.Inlines.Add(r);
                    }
                }
            }
            catch (Exception ex)
            {
                CydaVia.MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "CreateParagraph");
            }
        }
    }
}
