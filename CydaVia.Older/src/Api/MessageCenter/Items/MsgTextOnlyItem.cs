/*
 * Builds a type 1 message whose only extra field is text, converted from HTML to plain text. Image
 * and link stay unset.
 */
using Windows.Data.Html;
using Windows.Data.Json;

namespace CydaVia.Api.MessageCenter.Items
{
    public class MsgTextOnlyItem : BaseMsgDetailItem
    {
        public const int MSG_TYPE = 1;


        public MsgTextOnlyItem(JsonObject jsonObject) : base(jsonObject)
        {
            string StringToParse = jsonObject.GetNamedString("text");
            text = HtmlUtilities.ConvertToText(StringToParse);
        }


    }
}
