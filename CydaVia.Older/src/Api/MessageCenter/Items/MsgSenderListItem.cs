/*
 * Maps one sender entry of a JSON list to a row object, renaming keys such as Sender_Cus_ID to
 * SenderID. It does not derive from BaseMsgDetailItem.
 */
using Windows.Data.Json;

namespace CydaVia.Api.MessageCenter.Items
{
    public class MsgSenderListItem
    {
        public string SenderID { get; set; }
        public bool briveria_member { get; set; }
        public string SenderName { get; set; }
        public string Sender_Icon { get; set; }
        /// <summary>
        /// Here already_read is an integer count, unlike the bool already_read of message items.
        /// </summary>
        public int already_read { get; set; }
        public int unread { get; set; }
        public string lastMessageId { get; set; }
        public string lastShortMessages { get; set; }
        public string date { get; set; }
        public bool isChecked { get; set; }

        public MsgSenderListItem(JsonObject jsonObject)
        {
            SenderID = (string)jsonObject.GetNamedString("Sender_Cus_ID");
            briveria_member = jsonObject.GetNamedNumber("briveria_member") == 1;
            SenderName = (string)jsonObject.GetNamedString("Sender_Name");
            Sender_Icon = (string)jsonObject.GetNamedString("Sender_Icon");
            already_read = (int)jsonObject.GetNamedNumber("already_read");
            unread = (int)jsonObject.GetNamedNumber("unread");
            // The server sends a number, and ToString turns it into text, so 123 becomes "123".
            lastMessageId = "" + jsonObject.GetNamedNumber("lastMessageId").ToString();
            lastShortMessages = (string)jsonObject.GetNamedString("lastShortMessages");
            date = (string)jsonObject.GetNamedString("date");
            // Selection state exists only on the client and always starts unchecked.
            isChecked = false;


        }
    }
}
