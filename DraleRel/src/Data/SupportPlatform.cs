/*
 * Holds one platform entry of a support record: platform name, minimum version, S mode flag and
 * the list of supported editions, all kept as strings exactly as read from JSON. Each field is set
 * only when its key exists and is not null, and ToString prints them on one line.
 */
using System;
using System.Collections.Generic;
using Windows.Data.Json;

namespace DraleRel.Data
{
        public class SupportPlatform
        {
            public string Platform { set; get; }
            public string SupportMinVersion { set; get; }
            public string IsSmode { set; get; }
            /// <summary>
            /// Filled in array order; stays empty when the key is absent.
            /// </summary>
            public List<string> SupportEdition = new List<string>();

            public SupportPlatform(JsonObject jo)
            {
                if (jo.ContainsKey("Platform"))
                {
                    if (jo.GetNamedValue("Platform").ValueType != JsonValueType.Null)
                        Platform = jo.GetNamedString("Platform");
                }

                if (jo.ContainsKey("SupportMinVersion"))
                {
                    // A null SupportMinVersion is skipped, as with the other fields.
                    if (jo.GetNamedValue("SupportMinVersion").ValueType != JsonValueType.Null)
                        SupportMinVersion = jo.GetNamedString("SupportMinVersion");
                }

                if (jo.ContainsKey("IsSmode"))
                {
                    if (jo.GetNamedValue("IsSmode").ValueType != JsonValueType.Null)
                        IsSmode = jo.GetNamedString("IsSmode");
                }

                if (jo.ContainsKey("SupportEdition"))
                {
                    // GetStringAt requires every element of this array to be a string.
                    JsonArray ItemEdition = jo.GetNamedArray("SupportEdition");
                    for (uint i = 0; i < ItemEdition.Count; i++)
                    {
                        var s = ItemEdition.GetStringAt(i);
                        SupportEdition.Add(s);
                    }
                }
            }


            public override string ToString()
            {
                string strTemp;
                // Starts from Platform, which adds nothing to the text when null.
                strTemp = Platform;
                strTemp += " [SupportMinVersion: " + SupportMinVersion + "] ";
                strTemp += " [IsSmode: " + IsSmode + "] ";
                foreach (var version in SupportEdition)
                {
                    strTemp += version.ToString() + ", ";
                }
                return strTemp;
            }

        }
}
