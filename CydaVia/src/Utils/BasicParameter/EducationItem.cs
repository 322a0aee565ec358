/*
 * Holds one school entry with a sort key and a language identifier. FromJObject creates it from a
 * JSON object with school, sort and lang_id keys.
 */
using System;
using Newtonsoft.Json.Linq;

namespace CydaVia.Utils.BasicParameter
{
    public class EducationItem
    {
        public int sort;
        public static EducationItem FromJObject(JObject jo)
        {
            EducationItem item = new EducationItem();

            try
            {
                item.school = jo.Value<string>("school");
                // A missing sort key gives 0, so such entries share the lowest sort value.
                item.sort = jo.Value<int>("sort");
                item.lang_id = jo.Value<string>("lang_id");
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return item;
        }

        public string school = string.Empty;
        public string lang_id = string.Empty;
    }
}
