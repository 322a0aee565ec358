/*
 * Reads a list of registry conditions from JSON into CRegistrys entries, in array order, together
 * with a declared RegistryCount. An entry whose path is DontCare is logged when the count is
 * positive but is still added. A non-zero count that differs from the number of entries is logged
 * along with the whole JSON object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.Data.Json;
using DraleRel.Utils;

namespace DraleRel.Data
{
    public class SupportRegistrys
    {
        public int RegistryCount;
        public List<CRegistrys> Registrys = new List<CRegistrys>();

        public SupportRegistrys(JsonObject jo)
        {
            if (jo.ContainsKey("RegistryCount"))
            {
                if (jo.GetNamedValue("RegistryCount").ValueType != JsonValueType.Null)
                    RegistryCount = (int)jo.GetNamedNumber("RegistryCount");
            }

            if (jo.ContainsKey("Registrys"))
            {
                JsonArray regs = jo.GetNamedArray("Registrys");
                for (uint i2 = 0; i2 < regs.Count; i2++)
                {
                    CRegistrys r = new CRegistrys(regs.GetObjectAt(i2));
                    // A DontCare path can never pass CheckRegistry, so it is reported, yet the
                    // entry is kept.
                    if (RegistryCount > 0 && r.RegistryPath == CRegistrys.DontCare)
                    {
                        UWPLog.WriteLog("Regiter Path does not meet the specification ", "DraleRel");
                    }

                    Registrys.Add(r);
                }
            }

            // A zero count skips this comparison.
            if (RegistryCount != 0 && RegistryCount != Registrys.Count)
            {
                UWPLog.WriteLog(String.Format("Warning Registrys: Registrys is {0} Registrys Array {1}", RegistryCount,Registrys.Count), "DraleRel");
                UWPLog.WriteLog(jo.ToString(), "DraleRel");
            }
        }

        public override string ToString()
        {
            string strTemp;
            strTemp = "";
            strTemp += "[RegistryCount: " + RegistryCount + "]\n";
            foreach (var reg in Registrys)
            {
                // Appends each entry followed by a comma and a space.
                strTemp += reg.ToString() + ", ";
            }
            return strTemp ?? "";
        }
    }
}
