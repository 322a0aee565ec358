/*
 * Turns one JSON object that describes a piece of bulletin content into a BulletElement of kind
 * Text, Image or Url. The JSON key "ElementType" picks the kind and which string properties get
 * filled. BulletinItem.GetItemListByJsonObject calls GetElementByJsonObject once per entry and
 * keeps only the non-null results.
 */
using System;
using Windows.Data.Json;

namespace DraleRel
{
    public class BulletElement
    {
        public enum BulletElementType
        {
            Text,
            Image,
            Url
        }
        public BulletElementType Type { get; set; }
        public string Text { get; set; }
        public string ImageUrl { get; set; }
        public string Url { get; set; }
        public string InnerText { get; set; }
        /// <summary>
        /// Returns a new element, or null if any JSON accessor throws. For example, a missing or
        /// non-string "ElementType" throws, the error and stack trace are logged, and the caller
        /// then skips that entry.
        /// </summary>
        internal static BulletElement GetElementByJsonObject(JsonObject jo)
        {
            try
            {
                BulletElement be = new BulletElement();
                // Only the property matching the chosen kind is set; the others stay null, so a
                // Text element has a null ImageUrl and Url.
                switch (jo.GetNamedString("ElementType"))
                {
                    case "Text":
                        {
                            be.Type = BulletElementType.Text;
                            // A JSON null becomes an empty string rather than a null property; the
                            // same rule is used for ImageUrl, Url and InnerText below.
                            if (jo.GetNamedValue("Text").ValueType != JsonValueType.Null)
                            {
                                be.Text = jo.GetNamedString("Text");
                            }
                            else
                                be.Text = "";

                            break;
                        }
                    case "Image":
                        {
                            be.Type = BulletElementType.Image;
                            if (jo.GetNamedValue("ImageUrl").ValueType != JsonValueType.Null)
                            {
                                be.ImageUrl = jo.GetNamedString("ImageUrl");
                            }
                            else
                                be.ImageUrl = "";
                            break;
                        }
                    case "Url":
                        {
                            be.Type = BulletElementType.Url;
                            if (jo.GetNamedValue("Url").ValueType != JsonValueType.Null)
                            {
                                be.Url = jo.GetNamedString("Url");
                            }
                            else
                                be.Url = "";

                            // Url elements are the only kind that fill two properties: the link
                            // target in Url and its display text in InnerText.
                            if (jo.GetNamedValue("InnerText").ValueType != JsonValueType.Null)
                            {
                                be.InnerText = jo.GetNamedString("InnerText");
                            }
                            else
                                be.InnerText = "";
                            break;
                        }
                    // An unrecognised kind still yields a non-null element, an empty Text one, so
                    // the caller keeps it in the element list instead of dropping it.
                    default:
                        {
                            // 避免有其他類型導致app crash
                            be.Type = BulletElementType.Text;
                            be.Text = "";
                            break;
                        }
                }
                return be;
            }
            catch (Exception e)
            {
                Utils.UWPLog.WriteLog("BulletElement.GetElementByJsonObject Exception: " + e.Message, "DraleRel");
                Utils.UWPLog.WriteLog(e.StackTrace, "DraleRel");
                return null;
            }
        }
    }
}
