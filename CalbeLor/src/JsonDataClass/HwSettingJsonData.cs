/*
 * Defines the Newtonsoft.Json mapping for the hardware-settings data: a top-level object with two
 * integer statuses, an icon folder and a list of page items, each of which has string fields only.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace JsonDataClass
{
    public class HwSettingJsonData
    {
        [JsonProperty("FunctionStatue")]
        public int FunctionStatue { get; set; }

        [JsonProperty("RPCStatus")]
        public int RPCStatus { get; set; }

        [JsonProperty("IconFolderPath")]
        public string IconFolderPath { get; set; }

        /// <summary>
        /// Stays null when the JSON has no ItemList key, because no default list is assigned.
        /// </summary>
        [JsonProperty("ItemList")]
        public List<HwSetTestItem> ItemList { get; set; }
    }

    /// <summary>
    /// Structure definition for adjust HW page items
    /// </summary>
    public class HwSetTestItem
    {
        /// <summary>
        /// Each JsonProperty name equals its property name, so the JSON keys, including
        /// "FunctionStatue" above, must match exactly.
        /// </summary>
        [JsonProperty("ItemIconPath")]
        public string ItemIconPath { get; set; }

        [JsonProperty("ItemName")]
        public string ItemName { get; set; }

        [JsonProperty("ItemMode")]
        public string ItemMode { get; set; }

        [JsonProperty("ScrollTag")]
        public string ScrollTag { get; set; }

        [JsonProperty("BITag")]
        public string BITag { get; set; }

        [JsonProperty("GroupTag")]
        public string GroupTag { get; set; }
    }
}
