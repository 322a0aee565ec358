/*
 * Builds a type 3 message that has an Image and a link but leaves text unset.
 */
using Windows.Data.Json;

namespace CydaVia.Api.MessageCenter.Items
{
    public class MsgImgOnlyItem : BaseMsgDetailItem
    {
        public const int MSG_TYPE = 3;

        public MsgImgOnlyItem(JsonObject jsonObject) : base(jsonObject)
        {
            Image = jsonObject.GetNamedString("Image");
            link = jsonObject.GetNamedString("link");
        }
    }
}
