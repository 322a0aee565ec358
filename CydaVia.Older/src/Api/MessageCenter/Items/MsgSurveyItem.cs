/*
 * Builds a type 8 survey message. Its text is HTML converted to plain text, and link gets
 * "&Model=" appended, so "page?a=1" becomes "page?a=1&Model=".
 */
using Windows.Data.Html;
using Windows.Data.Json;

namespace CydaVia.Api.MessageCenter.Items
{
    public class MsgSurveyItem : BaseMsgDetailItem
    {
        public const int MSG_TYPE = 8;

        public MsgSurveyItem(JsonObject jsonObject) : base(jsonObject)
        {
            Image = jsonObject.GetNamedString("Image");
            link = jsonObject.GetNamedString("link") + "&Model=";
            string StringToParse = jsonObject.GetNamedString("text");
            text = HtmlUtilities.ConvertToText(StringToParse);
        }
    }
}
