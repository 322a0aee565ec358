/*
 * Builds a type 4 message with Image, link and text. Unlike the text and survey types, text is
 * stored as received, without HTML conversion.
 */
using Windows.Data.Json;

namespace CydaVia.Api.MessageCenter.Items
{
    public class MsgVideoItem : BaseMsgDetailItem
    {
        public const int MSG_TYPE = 4;
        public MsgVideoItem(JsonObject jsonObject) : base(jsonObject)
        {
            Image = jsonObject.GetNamedString("Image");
            link = jsonObject.GetNamedString("link");
            text = jsonObject.GetNamedString("text");
        }

    }
}
