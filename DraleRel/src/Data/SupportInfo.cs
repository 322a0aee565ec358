/*
 * Parses one product support record from JSON: product name, login flag, base ID, platform
 * entries, and optional nested sections for object info, hardware IDs, registry conditions and
 * connect objects. Each field is read only when its key exists and its value is not JSON null, so
 * missing parts stay null, zero or empty. Each nested section gets its own JSON object and is
 * parsed by its own constructor. ToString joins them and prints nothing for absent sections.
 */
using System;
using System.Collections.Generic;
using Windows.Data.Json;

namespace DraleRel.Data
{
    public class SupportInfo
    {
        internal ObjectInfoClass AnnObjectInfos;
        internal SupportConnectObjects AnnSupportConnectObjects;
        public SupportHWIDs AnnSupportHWIDs;
        public SupportRegistrys AnnSupportRegistrys;
        public string IsLogin;
        public string ProductName { set; get; }
        public int AnnBaseId;
        /// <summary>
        /// The constructor does not read this field from JSON, so it is 0 after construction.
        /// </summary>
        public int AnnSupportInfoId;
        public List<SupportPlatform> AnnSupportPlatforms = new List<SupportPlatform>();

        public SupportInfo(JsonObject jo)
        {
            if (jo.ContainsKey("ProductName"))
            {
                if (jo.GetNamedValue("ProductName").ValueType != JsonValueType.Null)
                    ProductName = jo.GetNamedString("ProductName");
            }

            if (jo.ContainsKey("IsLogin"))
            {
                // Like the other fields, a null IsLogin is skipped.
                if (jo.GetNamedValue("IsLogin").ValueType != JsonValueType.Null)
                    IsLogin = jo.GetNamedString("IsLogin");
            }

            if (jo.ContainsKey("AnnBaseId"))
            {
                if (jo.GetNamedValue("AnnBaseId").ValueType != JsonValueType.Null)
                    AnnBaseId = (int)jo.GetNamedNumber("AnnBaseId");
            }


            if (jo.ContainsKey("AnnSupportPlatforms"))
            {
                // Each element must be an object and becomes one SupportPlatform, in array order.
                JsonArray ItemSupportPlat = jo.GetNamedArray("AnnSupportPlatforms");
                for (uint i = 0; i < ItemSupportPlat.Count; i++)
                {
                    AnnSupportPlatforms.Add(new SupportPlatform(ItemSupportPlat.GetObjectAt(i)));
                }
            }

            if (jo.ContainsKey("AnnObjectInfos"))
            {
                JsonValueType t = jo.GetNamedValue("AnnObjectInfos").ValueType;

                // Array and object forms are both accepted; a non-null value of any other type
                // leaves AnnObjectInfos null.
                if (jo.GetNamedValue("AnnObjectInfos").ValueType != JsonValueType.Null)
                {
                    // An array value holds the rule as its first object.
                    if (t == JsonValueType.Array)
                        AnnObjectInfos = new ObjectInfoClass(jo.GetNamedArray("AnnObjectInfos").GetObjectAt(0));
                    else if (t == JsonValueType.Object)
                    {
                        AnnObjectInfos = new ObjectInfoClass(jo.GetNamedObject("AnnObjectInfos"));
                    }
                }
            }

            if (jo.ContainsKey("AnnSupportHWIDs"))
            {
                // A non-null value must be a JSON object, or GetNamedObject throws.
                if(jo.GetNamedValue("AnnSupportHWIDs").ValueType != JsonValueType.Null)
                    AnnSupportHWIDs = new SupportHWIDs(jo.GetNamedObject("AnnSupportHWIDs"));
            }

            if (jo.ContainsKey("AnnSupportRegistrys"))
            {
                if (jo.GetNamedValue("AnnSupportRegistrys").ValueType != JsonValueType.Null)
                    AnnSupportRegistrys = new SupportRegistrys(jo.GetNamedObject("AnnSupportRegistrys"));
            }

            if (jo.ContainsKey("AnnSupportConnectObjects"))
            {
                JsonValueType t = jo.GetNamedValue("AnnSupportConnectObjects").ValueType;

                if (t != JsonValueType.Null)
                {
                    // Only the object form is used; a non-null value of another type is ignored
                    // and the field stays null.
                    if (t == JsonValueType.Object)
                    {
                        AnnSupportConnectObjects = new SupportConnectObjects(jo.GetNamedObject("AnnSupportConnectObjects"));
                    }
                }
            }
        }

        public override string ToString()
        {
            string strTemp;
            strTemp = ProductName;
            strTemp += " [IsLogin: " + IsLogin + "] ";
            strTemp += " [AnnBaseId: " + AnnBaseId + "]\n";
            // Each platform is appended followed by a comma and a space.
            foreach (var version in AnnSupportPlatforms)
            {
                strTemp += version + ", ";
            }

            // The null-conditional call makes a missing section print as an empty bracket text
            // instead of throwing.
            strTemp += "\n\t[AnnObjectInfos: " + AnnObjectInfos?.ToString() + "\n";
            strTemp += "\n\t[ConnectObjects: " + AnnSupportConnectObjects?.ToString() + "\n";
            strTemp += "\t[AnnSupportHWIDs: " + AnnSupportHWIDs?.ToString() + "\n";
            strTemp += "\t[AnnSupportRegistrys: " + AnnSupportRegistrys?.ToString() + "\n";
            return strTemp;
        }

    }
}
