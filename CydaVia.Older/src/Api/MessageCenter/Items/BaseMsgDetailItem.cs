/*
 * Turns one message-center JSON object into a typed message item. The static create reads the
 * numeric type field and picks a subclass. Each subclass constructor first runs the base
 * constructor for the shared fields, then reads its own fields such as Image, link or text.
 * GetNamedString and GetNamedNumber throw when a key is missing or holds another JSON type, so any
 * absent required field aborts the whole item.
 */
using System;
using Windows.Data.Json;

namespace CydaVia.Api.MessageCenter.Items
{
    public abstract class BaseMsgDetailItem
    {

        public string ShortMessages { get; set; }
        public string date { get; set; }
        public string sender { get; set; }
        public string sharelink { get; set; }
        public bool share { get; set; }
        public bool already_read { get; set; }
        public int type { get; set; }
        public int id { get; set; }
        public string Image { get; set; }
        public string text { get; set; }
        public string link { get; set; }

        public BaseMsgDetailItem(JsonObject jsonObject)
        {
            id = (int)jsonObject.GetNamedNumber("id");
            ShortMessages = jsonObject.GetNamedString("ShortMessages");
            date = jsonObject.GetNamedString("date");
            sender = jsonObject.GetNamedString("sender");
            // share arrives as a JSON number, and only exactly 1 gives true.
            share = jsonObject.GetNamedNumber("share") == 1;
            // already_read arrives as a string rather than a number, so "1" gives true and any
            // other text, such as "0", gives false.
            already_read = jsonObject.GetNamedString("already_read").Equals("1");
            if (share)
            {
                sharelink = jsonObject.GetNamedString("sharelink");
            }
            else
            {
                sharelink = "";
            }
            type = (int)jsonObject.GetNamedNumber("type");

        }

        /// <summary>
        /// Returns null for type 6 and for any unlisted type, so callers must check the result for
        /// null.
        /// </summary>
        public static BaseMsgDetailItem create(JsonObject jsonObject)
        {
            int type = (int)jsonObject.GetNamedNumber("type");
            switch (type)
            {
                case MsgTextOnlyItem.MSG_TYPE:
                    return new MsgTextOnlyItem(jsonObject);
                case MsgImgTextItem.MSG_TYPE:
                    return new MsgImgTextItem(jsonObject);
                case MsgImgOnlyItem.MSG_TYPE:
                    return new MsgImgOnlyItem(jsonObject);
                case MsgVideoItem.MSG_TYPE:
                    return new MsgVideoItem(jsonObject);
                case MsgAssembleImgItem.MSG_TYPE:
                    return null;
                case MsgSurveyItem.MSG_TYPE:
                    return new MsgSurveyItem(jsonObject);
                default:
                    return null;
            }
        }
    }
}
