/*
 * Reads a region filter from JSON: a filter type string plus a list of region strings.
 */
using System;
using System.Collections.Generic;
using Windows.Data.Json;

namespace DraleRel
{
    public class RegionInfo
    {
        public string RegionFilterType;
        public List<string> Regions = new List<string>();
        public RegionInfo(JsonObject jo)
        {
            // When the JSON has no "RegionFilterType" key, the filter type falls back to
            // BulletinReceiver.DontCare.
            RegionFilterType = jo.GetNamedString("RegionFilterType", BulletinReceiver.DontCare);
            if (jo.ContainsKey("Regions"))
            {
                JsonArray ja = jo.GetNamedArray("Regions");
                foreach (var item in ja)
                {
                    // JsonValue.ToString returns JSON text, so a string comes back wrapped in
                    // quotes, and Trim removes them.
                    Regions.Add(item.ToString().Trim('"'));

                }
            }
        }

        /// <summary>
        /// Produces a string such as "T[a, b, ]": the filter type, then each region followed by ",
        /// ".
        /// </summary>
        public override string ToString()
        {
            string rt = RegionFilterType + "[";
            foreach (var item in Regions)
            {
                rt += item.ToString() + ", ";
            }
            rt += "]";
            return rt;
        }

    }
}
