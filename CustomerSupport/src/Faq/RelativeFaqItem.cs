/*
 * Wraps one related-FAQ entry as a Name and Url read from a JSON object, and turns a service
 * Result object into a list of these entries. The parser reads the Obj array, throws
 * NoDataException when the array is null or empty, and skips elements that are not JSON objects.
 */
using CydaVia;
using Windows.Data.Json;

namespace CustomerSupport.Faq
{
    public class RelativeFaqItem
    {
        public string Name { get; private set; }
        public string Url { get; private set; }

        /// <summary>
        /// GetNamedString throws when a key is missing or is not a string, and that ends the whole
        /// parse.
        /// </summary>
        public RelativeFaqItem(JsonObject json)
        {
            Name = json.GetNamedString("Name");
            Url = json.GetNamedString("Url");
        }

        public override string ToString()
        {
            return Name;
        }

        #region Json parser
        public static class RelativeFaqItemParser
        {
            public static System.Collections.ObjectModel.ObservableCollection<RelativeFaqItem> Execute(JsonObject jObj)
            {
                System.Collections.ObjectModel.ObservableCollection<RelativeFaqItem> list = new System.Collections.ObjectModel.ObservableCollection<RelativeFaqItem>();
                JsonArray jArr = jObj.GetNamedArray("Obj");

                if (jArr == null || jArr.Count == 0)
                    throw new NoDataException();
                
                foreach (var item in jArr)
                    if (item.ValueType == JsonValueType.Object)
                        list.Add(new RelativeFaqItem(item.GetObject()));
                
                return list;
            }
        }
        #endregion
    }
}
