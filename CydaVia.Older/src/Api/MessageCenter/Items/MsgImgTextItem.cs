/*
 * Builds a type 2 message with Image and link, and turns the HTML in text into plain text with
 * HtmlUtilities.ConvertToText before storing it.
 */
using Windows.Data.Html;
using Windows.Data.Json;

namespace CydaVia.Api.MessageCenter.Items
{
    public class MsgImgTextItem : BaseMsgDetailItem
    {
        public const int MSG_TYPE = 2;

        public MsgImgTextItem(JsonObject jsonObject) : base(jsonObject)
        {
            Image = jsonObject.GetNamedString("Image");
            link = jsonObject.GetNamedString("link");
            string StringToParse = jsonObject.GetNamedString("text");
            text = HtmlUtilities.ConvertToText(StringToParse);
        }
    }
}
