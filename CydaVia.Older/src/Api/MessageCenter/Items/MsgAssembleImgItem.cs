/*
 * Holds a type 6 message that carries one Image, six assemble links A to F and a numeric
 * Assemble_type, all read after the base fields.
 */
using Windows.Data.Json;

namespace CydaVia.Api.MessageCenter.Items
{
    public class MsgAssembleImgItem : BaseMsgDetailItem
    {
        public const int MSG_TYPE = 6;
        public string Assemble_linkA { get; set; }
        public string Assemble_linkB { get; set; }
        public string Assemble_linkC { get; set; }
        public string Assemble_linkD { get; set; }
        public string Assemble_linkE { get; set; }
        public string Assemble_linkF { get; set; }
        public int Assemble_type { get; set; }

        /// <summary>
        /// Each of the seven extra keys must be present with the right JSON type, or the
        /// constructor throws. BaseMsgDetailItem.create returns null for type 6 and does not call
        /// this constructor.
        /// </summary>
        public MsgAssembleImgItem(JsonObject jsonObject) : base(jsonObject)
        {
            Image = jsonObject.GetNamedString("Image");
            Assemble_linkA = jsonObject.GetNamedString("Assemble_linkA");
            Assemble_linkB = jsonObject.GetNamedString("Assemble_linkB");
            Assemble_linkC = jsonObject.GetNamedString("Assemble_linkC");
            Assemble_linkD = jsonObject.GetNamedString("Assemble_linkD");
            Assemble_linkE = jsonObject.GetNamedString("Assemble_linkE");
            Assemble_linkF = jsonObject.GetNamedString("Assemble_linkF");
            Assemble_type = (int)jsonObject.GetNamedNumber("Assemble_type");
        }
    }
}
