/*
 * Converts an HTML fragment into a list of WPF Blocks. GenerateBlocksForHtml parses it with
 * HtmlAgilityPack and opens one Paragraph, and AddNodes walks the node tree recursively, adding
 * Runs, LineBreaks and Hyperlinks to that paragraph. At block-level tags it closes the paragraph
 * into the list. The open paragraph is passed by ref so nested calls can close it and hand back a
 * fresh one, and the static BoldTag carries bold state down the recursion.
 */
using HtmlAgilityPack;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Documents;

namespace CustomerSupport.ExpressCode
{
    /// <summary>
    /// Turns the HTML of an express-info memo into WPF blocks for a RichTextBox:
    /// p/div/li/h* start paragraphs, br breaks a line, b/strong is bold, a is a link opened in the browser.
    /// </summary>
    public static class CustomProperties
    {
        /// <summary>
        /// True while the text being added lies inside a b/strong element. Callers reset it before a parse.
        /// </summary>
        public static bool BoldTag = false;

        /// <summary>
        /// str is text put in front of the first paragraph.
        /// </summary>
        public static List<Block> GenerateBlocksForHtml(string xhtml, string str)
        {
            List<Block> blocks = new List<Block>();
            HtmlDocument doc = new HtmlDocument();
            // A null input parses as empty, which gives an empty list unless str is set.
            doc.LoadHtml(xhtml ?? "");

            Paragraph paragraph = new Paragraph();
            if (!string.IsNullOrEmpty(str))
            {
                paragraph.Inlines.Add(new Run(str));
            }
            // Block tags inside replace paragraph, so the by-ref argument lets this call see the
            // last open one.
            AddNodes(doc.DocumentNode.ChildNodes, blocks, ref paragraph);
            // Text after the last block tag, or str alone, is still open here; an empty trailing
            // paragraph is dropped.
            if (paragraph.Inlines.Count > 0)
            {
                blocks.Add(paragraph);
            }
            return blocks;
        }

        private static void AddNodes(HtmlNodeCollection nodes, List<Block> blocks, ref Paragraph paragraph)
        {
            foreach (HtmlNode node in nodes)
            {
                if (node.NodeType == HtmlNodeType.Text)
                {
                    // Source line breaks are removed rather than turned into spaces, so "a\nb"
                    // becomes "ab"; only br gives a visible break.
                    string text = HtmlEntity.DeEntitize(node.InnerText).Replace("\r", "").Replace("\n", "");
                    // Whitespace-only nodes between tags are skipped, but text with content keeps
                    // its own leading and trailing spaces.
                    if (text.Trim().Length > 0)
                    {
                        Run run = new Run(text);
                        if (BoldTag)
                        {
                            run.FontWeight = FontWeights.Bold;
                        }
                        paragraph.Inlines.Add(run);
                    }
                    continue;
                }
                // Comments and other non-element nodes are skipped together with their content.
                if (node.NodeType != HtmlNodeType.Element)
                {
                    continue;
                }

                switch (node.Name.ToLower())
                {
                    case "br":
                        paragraph.Inlines.Add(new LineBreak());
                        break;
                    case "b":
                    case "strong":
                        // Restoring the previous value, not setting false, keeps the text after an
                        // inner b bold when it sits inside strong.
                        bool wasBold = BoldTag;
                        BoldTag = true;
                        AddNodes(node.ChildNodes, blocks, ref paragraph);
                        BoldTag = wasBold;
                        break;
                    case "a":
                        string href = node.GetAttributeValue("href", "");
                        // The link shows only the anchor's flattened text; its child tags are not
                        // walked, so a br or b inside it is lost.
                        Hyperlink link = new Hyperlink(new Run(HtmlEntity.DeEntitize(node.InnerText)));
                        if (BoldTag)
                        {
                            link.FontWeight = FontWeights.Bold;
                        }
                        // A relative or malformed href leaves a link that does nothing when
                        // clicked.
                        if (Uri.TryCreate(href, UriKind.Absolute, out Uri uri))
                        {
                            link.NavigateUri = uri;
                            link.Click += (s, e) => Process.Start(new ProcessStartInfo(uri.AbsoluteUri) { UseShellExecute = true });
                        }
                        paragraph.Inlines.Add(link);
                        break;
                    case "p":
                    case "div":
                    case "li":
                    case "h1":
                    case "h2":
                    case "h3":
                    case "h4":
                    case "h5":
                    case "h6":
                        // Inline content gathered before the block tag is closed first, so
                        // "x<p>y</p>" gives two paragraphs, "x" and "y".
                        if (paragraph.Inlines.Count > 0)
                        {
                            blocks.Add(paragraph);
                            paragraph = new Paragraph();
                        }
                        AddNodes(node.ChildNodes, blocks, ref paragraph);
                        // Closing after the children keeps the text that follows out of this
                        // block; an empty <p></p> adds nothing.
                        if (paragraph.Inlines.Count > 0)
                        {
                            blocks.Add(paragraph);
                            paragraph = new Paragraph();
                        }
                        break;
                    default:
                        // Other tags, such as span or table, are transparent: their children are
                        // added in place.
                        AddNodes(node.ChildNodes, blocks, ref paragraph);
                        break;
                }
            }
        }
    }
}
