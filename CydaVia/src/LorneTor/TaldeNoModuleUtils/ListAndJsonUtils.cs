/*
 * Converts between JSON arrays and collections of string dictionaries. JsonArrayToList turns each
 * array element back into JSON text and deserializes it with Newtonsoft into a Dictionary<string,
 * string>. ObservableCollectionToList copies an observable collection into a plain List.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Windows.Data.Json;

namespace LorneTor.TaldeNoModuleUtils
{
    public class ListAndJsonUtils
    {
        private static string className = "ListAndJsonUtils";
        public static ObservableCollection<Dictionary<string, string>> JsonArrayToList(JsonArray array)
        {
            CydaVia.MetroEventSource.Log.FunctionInAndOut(className, CydaVia.InAndOut.In, "JsonArrayToList");
            try
            {
                var items = new ObservableCollection<Dictionary<string, string>>();
                for (int i = 0; i < array.Count(); i++)
                {
                    CydaVia.MetroEventSource.Log.FunctionInner(className, "SenderData[i]: " + array[i].ToString(), "JsonArrayToList");
                    // An element that is not a JSON object throws here. The catch then discards
                    // every item already converted.
                    Dictionary<string, string> map = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(array[i].ToString());
                    items.Add(map);
                }
                CydaVia.MetroEventSource.Log.FunctionReturn(className, 0, "JsonArrayToList");
                return items;
            }
            catch (Exception e)
            {
                CydaVia.MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "JsonArrayToList");
            }
            CydaVia.MetroEventSource.Log.FunctionReturn(className, 1, "JsonArrayToList");
            // Null rather than a partial collection signals that some element failed to convert.
            return null;
        }

        public static List<Dictionary<string, string>> ObservableCollectionToList(ObservableCollection<Dictionary<string, string>> obsColle)
        {
            CydaVia.MetroEventSource.Log.FunctionInAndOut(className, CydaVia.InAndOut.In, "ObservableCollectionToList");
            // Copies only the references. The dictionaries themselves stay shared with the source
            // collection.
            var list = new List<Dictionary<string, string>>(obsColle);
            CydaVia.MetroEventSource.Log.FunctionReturn(className, 0, "ObservableCollectionToList");
            return list;
        }

    }
}
