/*
 * Turns a JSON payload into an observable list of FAQ entries. The parser takes the array under
 * "Obj" and builds one entry from the title, update date and URL strings of each object element.
 * An empty array raises NoDataException instead of yielding an empty list.
 */
using CydaVia;
using System.Collections.ObjectModel;
using Windows.Data.Json;

namespace CustomerSupport
{
    public class FaqItem
    {
        public string Title { get; private set; }
        public string UpdateTime { get; private set; }
        public string Url { get; private set; }

        public FaqItem(JsonObject json)
        {
            this.Title = json.GetNamedString("Title");
            this.UpdateTime = json.GetNamedString("UpdateDate");
            this.Url = json.GetNamedString("Url");
        }
    }

    public static class FaqItemParser
    {
        public static ObservableCollection<FaqItem> Execute(JsonObject jObj)
        {
            ObservableCollection<FaqItem> result = new ObservableCollection<FaqItem>();
            JsonArray jArr = jObj.GetNamedArray("Obj");
            if ((jArr == null) || (jArr.Count == 0))
                throw new NoDataException();
            foreach (var item in jArr)
            {
                // Numbers, strings and nested arrays in the list are skipped silently, so the
                // result can hold fewer items than the array.
                if (item.ValueType == JsonValueType.Object)
                    result.Add(new FaqItem(item.GetObject()));
            }
            return result;
        }
    }
}
