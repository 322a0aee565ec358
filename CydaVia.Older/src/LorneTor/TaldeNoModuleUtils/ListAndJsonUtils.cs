/*
 * Converts Windows JSON arrays into collections of string-to-string dictionaries and copies such
 * collections into plain lists, logging entry and exit of each call through MetroEventSource.
 */
using CydaVia;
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
        public static ObservableCollection<Dictionary<string,string>> JsonArrayToList(JsonArray array)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "JsonArrayToList");
            try
            {
                ObservableCollection<Dictionary<string, string>> result = new ObservableCollection<Dictionary<string,string>>();
                for (int i = 0; i < array.Count(); i++)
                {
                    MetroEventSource.Log.FunctionInner(className, "SenderData[i]: " + array[i].ToString(), "JsonArrayToList");
                    Dictionary<string, string> value = new Dictionary<string, string>();
                    // Each element is turned back into text and parsed by Json.NET, so it must be
                    // a JSON object whose values convert to strings; any other element throws and
                    // the whole batch is dropped.
                    value = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(array[i].ToString());
                    result.Add(value);
                }
                MetroEventSource.Log.FunctionReturn(className, 0, "JsonArrayToList");
                return result;
            }
            catch (Exception e)
            {
                // Any failure, including a null array, is logged and the method returns null
                // instead of a partial collection.
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "JsonArrayToList");
            }
            MetroEventSource.Log.FunctionReturn(className, 1, "JsonArrayToList");
            return null;
        }

        public static List<Dictionary<string, string>> ObservableCollectionToList(ObservableCollection<Dictionary<string, string>> obsColle)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "ObservableCollectionToList");
            // The list constructor copies element references, so the dictionaries stay shared with
            // the source collection; a null argument throws ArgumentNullException.
            List<Dictionary<string, string>> result = new List<Dictionary<string, string>>(obsColle);
            MetroEventSource.Log.FunctionReturn(className, 0, "ObservableCollectionToList");
            return result;
        }
    }
}
