/*
 * Holds one profession entry with a sort key, a language identifier and a numeric p_id.
 * FromJObject fills it from the matching JSON keys.
 */
using Newtonsoft.Json.Linq;
using System;

namespace CydaVia.Utils.BasicParameter
{
    public class ProfessionItem
    {
        public int sort;
        public int p_id;

        public static ProfessionItem FromJObject(JObject jo)
        {
            ProfessionItem item = new ProfessionItem();

            try
            {
                item.profession = jo.Value<string>("profession");
                // Missing sort or p_id keys give 0 and missing string keys give null. Values that
                // cannot convert throw out of the method.
                item.sort = jo.Value<int>("sort");
                item.lang_id = jo.Value<string>("lang_id");
                item.p_id = jo.Value<int>("p_id");
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return item;

        }

        public string profession = string.Empty;
        public string lang_id = string.Empty;
    }
}
