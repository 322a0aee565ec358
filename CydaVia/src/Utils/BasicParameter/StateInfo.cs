/*
 * Pairs a state identifier with its name. It is built either positionally or by FromJObject from a
 * JSON object carrying state_id and state_name. CityInfo carries a state_id field of the same
 * form.
 */
using System;
using Newtonsoft.Json.Linq;

namespace CydaVia.Utils.BasicParameter
{
    public class StateInfo
    {
        public StateInfo() { }
        public StateInfo(string sid, string sname)
        {
            state_id = sid;
            state_name = sname;
        }

        public string state_id = string.Empty;
        public string state_name = string.Empty;

        public static StateInfo FromJObject(JObject jo)
        {
            StateInfo item = new StateInfo();

            try
            {
                // Missing keys leave these fields null, not empty strings.
                item.state_id = jo.Value<string>("state_id");
                item.state_name = jo.Value<string>("state_name");
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return item;
        }
    }
}
