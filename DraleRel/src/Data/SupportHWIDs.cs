/*
 * Reads a hardware ID list from JSON into HWIDType entries, in array order, together with a
 * declared count. A non-zero count that differs from the array length is logged along with the
 * whole JSON object, but the entries are kept; a zero or missing count skips that check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.Data.Json;
using DraleRel.Utils;

namespace DraleRel.Data
{
    public class SupportHWIDs
    {
        public int HWIDCount { set; get; }
        public List<HWIDType> HWIDs = new List<HWIDType>();

        public SupportHWIDs(JsonObject jo)
        {
            if (jo.ContainsKey("HWIDCount"))
            {
                if (jo.GetNamedValue("HWIDCount").ValueType != JsonValueType.Null)
                    HWIDCount = (int)jo.GetNamedNumber("HWIDCount");
            }

            if (jo.ContainsKey("HWIDs"))
            {
                JsonArray hwids = jo.GetNamedArray("HWIDs");
                for (uint i = 0; i < hwids.Count; i++)
                {
                    HWIDs.Add(new HWIDType(hwids.GetObjectAt(i)));
                }
            }

            if (HWIDCount != 0 && HWIDCount != HWIDs.Count)
            {
                UWPLog.WriteLog(String.Format("Warning HWIDs: HWIDCount is {0} HWIDsArray {1}", HWIDCount, HWIDs.Count), "DraleRel");
                UWPLog.WriteLog(jo.ToString(), "DraleRel");
            }
        }

        /// <summary>
        /// Appends each entry followed by a comma and a space, including after the last one.
        /// </summary>
        public override string ToString()
        {
            string strTemp;
            strTemp = "";
            strTemp += "[HWIDCount: " + HWIDCount + "]\n";
            foreach (var hwid in HWIDs)
            {
                strTemp += hwid + ", ";
            }
            return strTemp ?? "";
        }
    }
}
