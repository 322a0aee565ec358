/*
 * Builds BulletinItem objects from a JSON array of announcement objects. Each array entry is
 * parsed in its own try block, so an entry that throws is logged and skipped while the rest are
 * still read. Title, SubTitle and Elements come only from the first entry of "AnnContexts", and
 * element parsing is handed to BulletElement.GetElementByJsonObject. An item is kept only if both
 * Title and SubTitle end up non-null. FilterReason and the read flag are set after parsing through
 * the internal setters.
 */
using DraleRel.Data;
using DraleRel.Utils;
using System;
using System.Collections.Generic;
using Windows.Data.Json;
using Windows.System.Profile;


namespace DraleRel
{
    public class BulletinItem
    {
        public enum CategoryType
        {
            ServerMaintenance,
            FeatureWithdrawal,
            ServiceChange,
            MktPromotion,
            ProductPromotion,
            Others
        }
        public int AnnBaseId { get; set; }
        public string Name { get; set; }
        public CategoryType Category { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime ModifiedDate { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public string Title { get; set; }
        public string SubTitle { get; set; }
        public bool IsRelease { get; set; }
        public string DataVersion { get; set; }
        /// <summary>
        /// This is a public field, not a property, and it stays null when the JSON has no
        /// "AnnRegionInfo" key.
        /// </summary>
        public RegionInfo AnnRegionInfo;
        public SupportInfo AnnSupportInfo { get; set; }
        /// <summary>
        /// Holds every context from the JSON, while Title, SubTitle and Elements are taken only
        /// from index 0 of it.
        /// </summary>
        public List<Context> AnnContexts = new List<Context>();
        /// <summary>
        /// Stays null when the item has no contexts or when the first context's "AnnElements" is
        /// JSON null.
        /// </summary>
        public List<BulletElement> Elements { get; set; }

        private bool _isRead = false;

        /// <summary>
        /// Read-only from outside; only SetReadProperty changes the value, and it is false until
        /// then.
        /// </summary>
        public bool IsRead { get { return _isRead; } }

        public string FilterReason { get; set; }

        /// <summary>
        /// Stores the reason and also writes it, together with AnnBaseId, to the log.
        /// </summary>
        internal void SetFilterReason(string filterReason)
        {
            this.FilterReason = filterReason;
            UWPLog.WriteLog(string.Format("Filter {0} for {1}", this.AnnBaseId, filterReason), "DraleRel");
        }

        internal void SetReadProperty(bool isRead)
        {
            _isRead = isRead;
        }

        /// <summary>
        /// Returns null only when the outer try fails, for example when jarray itself is null and
        /// reading Count throws. Failures inside a single entry are logged and only drop that
        /// entry, so the list may be shorter than the input.
        /// </summary>
        internal static List<BulletinItem> GetItemListByJsonObject(JsonArray jarray)
        {
            UWPLog.WriteLog("DraleRel.GetItemListByJsonObject start", "DraleRel");
            List<BulletinItem> biList = new List<BulletinItem>();
            try
            {
                for (uint i = 0; i < jarray.Count; i++)
                {
                    try
                    {
                        BulletinItem bi = new BulletinItem();
                        JsonObject annItem = jarray.GetObjectAt(i);
                        // A JSON null leaves IsRelease at its default of false.
                        if (annItem.GetNamedValue("IsRelease").ValueType != JsonValueType.Null)
                        {
                            bi.IsRelease = annItem.GetNamedBoolean("IsRelease");
                        }

                        #region filter

                        // AnnSupportInfo is built only when the value really is a JSON object; any
                        // other type leaves it null without an error.
                        if (annItem.GetNamedValue("AnnSupportInfo").ValueType == JsonValueType.Object)
                        {
                            JsonObject newJo = annItem.GetNamedObject("AnnSupportInfo");
                            bi.AnnSupportInfo = new SupportInfo(newJo);
                        }

                        #endregion

                        #region BulletItem key

                        if (annItem.GetNamedValue("AnnBaseId").ValueType != JsonValueType.Null)
                        {
                            // JSON numbers are doubles, and the cast truncates; for example, 12.9
                            // becomes 12.
                            bi.AnnBaseId = (int)annItem.GetNamedNumber("AnnBaseId");
                        }

                        if (annItem.GetNamedValue("Name").ValueType != JsonValueType.Null)
                        {
                            bi.Name = annItem.GetNamedString("Name").ToString();
                        }

                        if (annItem.GetNamedValue("DataVersion").ValueType != JsonValueType.Null)
                        {
                            bi.DataVersion = annItem.GetNamedString("DataVersion").ToString();
                        }

                        // Only a missing key is tolerated here. If the key is present but its
                        // value is not an object, GetNamedObject throws and the whole entry is
                        // dropped.
                        if (annItem.ContainsKey("AnnRegionInfo"))
                        {
                            JsonObject regionInfo = annItem.GetNamedObject("AnnRegionInfo");
                            bi.AnnRegionInfo = new RegionInfo(regionInfo);
                        }

                        // Matching is on the lowercased string, so "Server_Maintenance" and
                        // "server_maintenance" both map to ServerMaintenance. A JSON null skips
                        // the switch and leaves Category at its default, the first member
                        // ServerMaintenance, not Others.
                        if (annItem.GetNamedValue("Category").ValueType != JsonValueType.Null)
                            switch (annItem.GetNamedString("Category").ToLower())
                            {
                                case "server_maintenance":
                                    bi.Category = CategoryType.ServerMaintenance;
                                    break;
                                case "feature_withdrawal":
                                    bi.Category = CategoryType.FeatureWithdrawal;
                                    break;
                                case "service_change":
                                    bi.Category = CategoryType.ServiceChange;
                                    break;
                                case "mkt_promotion":
                                    bi.Category = CategoryType.MktPromotion;
                                    break;
                                case "product_promotion":
                                    bi.Category = CategoryType.ProductPromotion;
                                    break;
                                case "others":
                                    bi.Category = CategoryType.Others;
                                    break;

                                // Unknown category strings fall back to Others, the same result as
                                // an explicit "others".
                                default:
                                    bi.Category = CategoryType.Others;
                                    break;
                            }
                        if (annItem.GetNamedValue("CreateDate").ValueType != JsonValueType.Null)
                        {
                            // DateTime.Parse uses the current culture, and a string it cannot
                            // parse throws and drops the entry. A JSON null leaves the date at
                            // DateTime.MinValue.
                            bi.CreateDate = DateTime.Parse(annItem.GetNamedString("CreateDate"));
                        }
                        if (annItem.GetNamedValue("ModifiedDate").ValueType != JsonValueType.Null)
                        {
                            bi.ModifiedDate = DateTime.Parse(annItem.GetNamedString("ModifiedDate"));
                        }
                        if (annItem.GetNamedValue("StartDate").ValueType != JsonValueType.Null)
                        {
                            bi.StartDate = DateTime.Parse(annItem.GetNamedString("StartDate"));
                        }
                        if (annItem.GetNamedValue("EndDate").ValueType != JsonValueType.Null)
                        {
                            bi.EndDate = DateTime.Parse(annItem.GetNamedString("EndDate"));
                        }

                        #endregion

                        #region BulletItem value

                        // GetNamedArray throws when "AnnContexts" is absent or is not an array,
                        // which drops the entry. An empty array skips the block, so Title and
                        // SubTitle stay null and the item is not kept.
                        JsonArray ja = annItem.GetNamedArray("AnnContexts");
                        if (ja.Count > 0)
                        {
                            for (uint j = 0; j < ja.Count; j++)
                            {
                                bi.AnnContexts.Add(new Context(ja.GetObjectAt(j)));
                            }

                            // Only the first context supplies the summary fields; later contexts
                            // are stored in AnnContexts but not read here.
                            var element = ja.GetObjectAt(0);

                            if (element.GetNamedValue("Title").ValueType != JsonValueType.Null)
                            {
                                bi.Title = element.GetNamedString("Title");
                            }

                            if (element.GetNamedValue("SubTitle").ValueType != JsonValueType.Null)
                            {
                                bi.SubTitle = element.GetNamedString("SubTitle");
                            }

                            if (element.GetNamedValue("AnnElements").ValueType != JsonValueType.Null)
                            {
                                JsonArray elements = element.GetNamedArray("AnnElements");
                                bi.Elements = new List<BulletElement>();
                                for (uint el = 0; el < elements.Count; el++)
                                {
                                    // An element that failed to parse comes back as null and is
                                    // left out, so one bad element does not remove the whole item.
                                    BulletElement be = BulletElement.GetElementByJsonObject(elements.GetObjectAt(el));
                                    if (be != null)
                                    {
                                        bi.Elements.Add(be);
                                    }
                                }
                            }
                        }

                        // All items should be filled
                        if (bi.SubTitle != null && bi.Title != null)
                        {
                            // Items whose first context lacks a non-null Title or SubTitle are
                            // left out here without any log entry.
                            biList.Add(bi);
                        }

                        #endregion
                    }
                    catch (Exception e)
                    {
                        Utils.UWPLog.WriteLog("DraleRel.GetItemListByJsonObject Exception: " + e.Message, "DraleRel");
                        Utils.UWPLog.WriteLog(e.StackTrace, "DraleRel");
                    }
                }
            }
            catch (Exception e)
            {
                Utils.UWPLog.WriteLog("DraleRel.GetItemListByJsonObject Exception: " + e.Message, "DraleRel");
                Utils.UWPLog.WriteLog(e.StackTrace, "DraleRel");
                return null;
            }
            // The logged count is the number of items kept after skipping and the Title/SubTitle
            // check, not the input array length.
            Utils.UWPLog.WriteLog("DraleRel.GetItemListByJsonObject finished, items count: " + biList.Count.ToString(), "DraleRel");
            return biList;
        }

        /// <summary>
        /// Pairs a platform name with the lowest version string it supports; IsEqualOrNewer does
        /// the version comparison.
        /// </summary>
        internal class PlatformInfoOld
        {
            internal string Platform { get; set; }
            internal string SupportMinVersion { get; set; }
            internal PlatformInfoOld(string platform, string version)
            {
                this.Platform = platform;
                this.SupportMinVersion = version;
            }

            /// <summary>
            /// Compares dotted numeric versions part by part from the left, and the first part that
            /// differs decides. For example, "10.2.0" against "10.10.0" compares 2 with 10 and
            /// returns false. A null or empty minVersion always passes. Versions with a different
            /// number of parts return false, so "10.0" against "10.0.1" fails. A non-numeric part,
            /// or a null currentVersion with a non-empty minVersion, throws inside the try; the
            /// error is logged and false is returned.
            /// </summary>
            internal static bool IsEqualOrNewer(string currentVersion, string minVersion)
            {
                if (string.IsNullOrEmpty(minVersion))
                {
                    return true;
                }
                try
                {
                    string[] cv = currentVersion.Split('.');
                    string[] minV = minVersion.Split('.');

                    if (cv.Length != minV.Length)
                    {
                        return false;
                    }

                    for (int i = 0; i < cv.Length; i++)
                    {
                        int cvi = int.Parse(cv[i]);
                        int mivi = int.Parse(minV[i]);
                        if (cvi > mivi)
                        {
                            return true;
                        }
                        else if (cvi < mivi)
                        {
                            return false;
                        }
                    }

                    // major, minor, build, revision all equal
                    return true;
                }
                catch (Exception e)
                {
                    Utils.UWPLog.WriteLog("DraleRel.PlatformInfo.IsEqualOrNewer Exception: " + e.Message, "DraleRel");
                    Utils.UWPLog.WriteLog(e.StackTrace, "DraleRel");
                    return false;
                }
            }


        }
    }
}
