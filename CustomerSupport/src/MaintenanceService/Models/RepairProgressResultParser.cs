/*
 * Turns the repair-query response body into view items and computes what each item shows.
 * RepairResultParser reads the repairItemList and closedItemList objects, plus applyItemList for
 * single-item lookups. It builds a RepairResultItem for each JSON object in each rmaItem array and
 * tags it with the list it came from. For list display it wraps the items between a header item
 * carrying the first RMA number and an empty footer item. Each RepairResultItem derives its
 * progress step, step visibilities, background color and localized labels at construction or on
 * each property read.
 */
using CydaVia;
using CustomerSupport.Utils;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Imaging;
using Windows.Data.Json;
using System.Text;
using System;
using System.Windows.Media;

namespace CustomerSupport.MaintenanceService.Models
{
    /// <summary>
    /// One row of the repair-status list; ItemType decides whether it is a header, a footer or an
    /// RMA entry, and most derived properties branch on it.
    /// </summary>
    public class RepairResultItem
    {
        public string _RmaNo ;
        private string _ProductSn ;
        private string _LineNo;
        /// <summary>
        /// Progress step in which 1 to 5 match the five bar labels; the JSON constructor fills it
        /// from generalStatus or, failing that, from HeaderStatus.
        /// </summary>
        public int RepaireStatusNumber;
        public string RepaireStatusName;
        public string RmaNo
        {
            get { return _RmaNo; }
        }
        public string ProductSn
        {
            get { return _ProductSn; }
        }
        public string PhoneNo { get; set; }
        public string Name { get; set; }
        public string Memo { get; set; }
        public string ApplyNo { get; set; }
        public string RmaCenter { get; set; }
        public string Status { get; set; }
        public string ItemStatus { get; set; }
        public string HeaderStatus { get; set; }
        public string ReceiveDate { get; set; }
        public string ClosedDate { get; set; }
        public string ApplyDate { get; set; }
        public string KeyinDate { get; set; }
        public string ShipDate { get; set; }
        public string EntryDate { get; set; }
        public string Flag { get; set; }
        public string Forwarder { get; set; }
        public BitmapImage ProductImage { get; set; }
        public string TrackNo { get; set; }
        public string ItemForwarder { get; set; }
        public string ItemTrackNo { get; set; }
        public string WorkingDay { get; set; }
        public string EtdLangFlag { get; set; }
        public string EstimatedDate { get; set; }
        public string EstimatedOver7Day { get; set; }
        public string EstimatedMemo { get; set; }
        /// <summary>
        /// Private auto-properties, set only by the JSON constructor and surfaced through
        /// ProductType and ProductDetail.
        /// </summary>
        private string _ProductType { get; set; }
        private string _ProductPnDesc { get; set; }
        public string CSRFlag { get; set; }
        public string Model { get; set; }

        /// <summary>
        /// Joins type and part description with one space; StringBuilder appends a null as nothing,
        /// so header and footer items, which never set these, yield a single space.
        /// </summary>
        public string ProductDetail
        {
            get
            {
                var sb = new StringBuilder();
                sb.Append(_ProductType);
                sb.Append(" ");
                sb.Append(_ProductPnDesc);
                return sb.ToString();
            }
        }
        public string ProductType { get { return _ProductType; } }
        /// <summary>
        /// Closed items report their actual closed date, and every other item type falls back to
        /// the estimated date.
        /// </summary>
        public string FinishDate
        {
            get
            {
                if (ItemType == RepairResultItemType.Closed)
                {

                    return ClosedDate;
                }
                else
                {
                    return EstimatedDate;
                }
            }
        }

        public Visibility IsRepairedProgressBarVisible
        {
            get
            {
                if (ItemType == RepairResultItemType.Repair)
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
        }

        public Visibility IsRepairClosedProgressBarVisible
        {
            get
            {
                if (ItemType == RepairResultItemType.Closed)
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
        }

        public RepairResultItemType ItemType { get; set; }

        /// <summary>
        /// Builds the footer row, leaving every data field unset.
        /// </summary>
        public RepairResultItem()
        {
            ItemType = RepairResultItemType.Footer;
        }

        /// <summary>
        /// Builds the header row, carrying only the RMA number.
        /// </summary>
        public RepairResultItem(string rmaNo)
        {
            ItemType = RepairResultItemType.Header;
            _RmaNo = rmaNo;
        }

        /// <summary>
        /// Reads every field from one rmaItem JSON object. Keys read without a default are required
        /// by the Windows.Data.Json accessor, which throws when one is missing or not a string,
        /// while the two-argument calls fall back to the given default.
        /// </summary>
        public RepairResultItem(JsonObject jsonObject, RepairResultItemType itemType)
        {
            ItemType = itemType;

            _RmaNo = jsonObject.GetNamedString("rmaNo");
            _ProductSn = jsonObject.GetNamedString("productSn");
            PhoneNo = jsonObject.GetNamedString("phoneNo");
            Name = jsonObject.GetNamedString("name");
            Memo = jsonObject.GetNamedString("memo");
            ApplyNo = jsonObject.GetNamedString("applyNo");
            _LineNo = jsonObject.GetNamedString("lineNo");
            RmaCenter = jsonObject.GetNamedString("rmaCenter");
            Status = jsonObject.GetNamedString("status");
            ItemStatus = jsonObject.GetNamedString("itemStatus");
            HeaderStatus = jsonObject.GetNamedString("headerStatus");
            ReceiveDate = jsonObject.GetNamedString("receiveDate");
            ClosedDate = jsonObject.GetNamedString("closedDate");
            ApplyDate = jsonObject.GetNamedString("applyDate");
            KeyinDate = jsonObject.GetNamedString("keyinDate");
            ShipDate = jsonObject.GetNamedString("shipDate");
            EntryDate = jsonObject.GetNamedString("entryDate");
            Flag = jsonObject.GetNamedString("flag");
            Forwarder = jsonObject.GetNamedString("forwarder");
            TrackNo = jsonObject.GetNamedString("trackNo");
            EstimatedDate = jsonObject.GetNamedString("estimatedDate");
            EstimatedOver7Day = jsonObject.GetNamedString("estimatedOver7Day");
            EstimatedMemo = jsonObject.GetNamedString("estimatedMemo");
            _ProductType = jsonObject.GetNamedString("productType");
            _ProductPnDesc = jsonObject.GetNamedString("productPnDesc");
            CSRFlag = jsonObject.GetNamedString("csrFlag", "N");
            // The background depends on the JSON itemStatus text, not on ItemType. Closed entries
            // get a light grey when themeTheme is 0 and a dark tone otherwise, and everything else
            // gets a fixed blue.
            if(ItemStatus == "CLOSED")
            {
                if (CustomerSupportRoot.Instance().themeTheme == 0)
                {
                    BottomBG = new Color { A = 255, R = 242, G = 242, B = 242 };
            }else
                {
                    BottomBG = new Color { A = 255, R = 33, G = 51, B = 51 };
                }
            }
            else
            {
                BottomBG = new Color { A = 255, R = 0, G = 213, B = 255 };
            }
            // Labels of the five progress steps; the defaults apply only when the server omits the
            // key.
            generalProgressBar1 = jsonObject.GetNamedString("generalProgressBar1", "Create");
            generalProgressBar2 = jsonObject.GetNamedString("generalProgressBar2", "Receive");
            generalProgressBar3 = jsonObject.GetNamedString("generalProgressBar3", "Repair");
            generalProgressBar4 = jsonObject.GetNamedString("generalProgressBar4", "Ship");
            generalProgressBar5 = jsonObject.GetNamedString("generalProgressBar5", "Complete");

            // An empty string, which is also the default, skips the split entirely and leaves
            // RepaireStatusNumber at 0 for the fallback below.
            generalStatus = jsonObject.GetNamedString("generalStatus", "");
            //split output [number];[string]
            if (!string.IsNullOrEmpty(generalStatus))
            {
                //字串切割
                var generalArray = generalStatus.Split(';');

                // Split always returns at least one element, so this holds whenever the string is
                // non-empty; a value without a semicolon still sets the number but leaves
                // HeaderStatus untouched.
                if (generalArray.Length >= 1)
                {
                    //convert string to number
                    try
                    {
                        // A non-numeric or overflowing first part throws here and is caught,
                        // giving step 0.
                        RepaireStatusNumber = int.Parse(generalArray[0]);
                    }
                    catch (Exception)
                    {
                        //若 parse 失敗  直接走第一格
                        RepaireStatusNumber = 0;
                    }                    
                }

                // Index 0 keeps the server's HeaderStatus and indexes 1 to 5 are the step labels,
                // so the step number picks the label directly. With default labels, "2;Received"
                // sets HeaderStatus to "Receive", while "0;x" leaves it unchanged.
                var progressStatusArray = new string[]{HeaderStatus , generalProgressBar1,generalProgressBar2 ,generalProgressBar3 ,generalProgressBar4,generalProgressBar5 };
                if (generalArray.Length >= 2)
                {
                    RepaireStatusName = generalArray[1];
                    HeaderStatus = progressStatusArray[RepaireStatusNumber];
                }
            }

            // Fallback when no step was found or the step is 0: HeaderStatus "REPAIR" maps to step
            // 3 and "CLOSED" to step 5, any other value keeps step 0, and the comparison is
            // case-sensitive.
            if (RepaireStatusNumber == 0)
            {
                if (HeaderStatus == "REPAIR")
                {
                    RepaireStatusNumber = 3;
                }
                else if (HeaderStatus == "CLOSED")
                {
                    RepaireStatusNumber = 5;
                }
            }

            // Visibilities fill cumulatively: step 3 shows R1 to R3 and collapses R4 and R5, while
            // step 0 collapses all five.
            R1 = RepaireStatusNumber >= 1 ? Visibility.Visible : Visibility.Collapsed;
            R2 = RepaireStatusNumber >= 2 ? Visibility.Visible : Visibility.Collapsed;
            R3 = RepaireStatusNumber >= 3 ? Visibility.Visible : Visibility.Collapsed;
            R4 = RepaireStatusNumber >= 4 ? Visibility.Visible : Visibility.Collapsed;
            R5 = RepaireStatusNumber >= 5 ? Visibility.Visible : Visibility.Collapsed;
        }
        public Visibility R1 { get; set; }
        public Visibility R2 { get; set; }
        public Visibility R3 { get; set; }
        public Visibility R4 { get; set; }
        public Visibility R5 { get; set; }

        public string generalProgressBar1 { get; set; }
        public string generalProgressBar2 { get; set; }
        public string generalProgressBar3 { get; set; }
        public string generalProgressBar4 { get; set; }
        public string generalProgressBar5 { get; set; }
        public string generalStatus { get; set; }

        /// <summary>
        /// True only when ItemType is Repair, which the parser assigns to entries from
        /// repairItemList.
        /// </summary>
        public bool IsRepairing
        {
            get
            {
                if (ItemType == RepairResultItemType.Repair)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Set once in the JSON constructor; header and footer rows keep the default Color.
        /// </summary>
        public Color BottomBG { get; set; }

        /// <summary>
        /// Loads a fresh ResourceDictionary from a light-theme color file on every read, picking
        /// the repairing gradient for Repair items and the finished gradient for all others. The
        /// as-cast yields null if the entry is not a LinearGradientBrush.
        /// </summary>
        public LinearGradientBrush RepairStatusBG
        {
            get
            {
                ResourceDictionary myResourceDictionary = new ResourceDictionary();
                myResourceDictionary.Source = new System.Uri("/IxnoBex;component/Resources/CommonColorLight.xaml", System.UriKind.Relative);
                if (ItemType == RepairResultItemType.Repair)
                {
                    return myResourceDictionary["ResultRepairingBG"] as LinearGradientBrush;
                }
                else
                {
                    return myResourceDictionary["ResultRepairFinishedBG"] as LinearGradientBrush;
                }
            }
        }

        /// <summary>
        /// Creates a new BitmapImage on every read: a processing icon for Repair items and a
        /// finished icon for every other type.
        /// </summary>
        public BitmapImage RepairStatusImg
        {
            get
            {
                if (ItemType == RepairResultItemType.Repair)
                {
                    return new BitmapImage(new System.Uri("/IxnoBex;component/Resources/Images/briveria_taldeno_ic_processing.png", System.UriKind.Relative));
                }
                else
                {
                    return new BitmapImage(new System.Uri("/IxnoBex;component/Resources/Images/briveria_taldeno_ic_finished.png", System.UriKind.Relative));
                }
            }
        }

        /// <summary>
        /// Each label property below looks up its text through StringGetter using a key constant of
        /// RepairProgressResultModel. The record-number and tracking-number labels get " : "
        /// appended.
        /// </summary>
        public string RepairFormText
        {
            get
            {
                return StringGetter.GetString(RepairProgressResultModel.REPAIR_PROGRESS_RN_TEXT) + " : ";
            }
        }

        public string RepairDateText
        {
            get
            {
                return StringGetter.GetString(RepairProgressResultModel.REPAIR_RECEIVE_DATE_TEXT);
            }
        }

        public string CompletedDateText
        {
            get
            {
                return StringGetter.GetString(RepairProgressResultModel.REPAIR_CLOSED_DATE_TEXT);
            }
        }

        public string SerialNumberText
        {
            get
            {
                return StringGetter.GetString(RepairProgressResultModel.REGISTER_PRODUCT_SUB_TITLE_TEXT);
            }
        }

        public string ProductNameText
        {
            get
            {
                return StringGetter.GetString(RepairProgressResultModel.REPAIR_PRODUCT_TEXT);
            }
        }

        public string ShippingCompanyText
        {
            get
            {
                return StringGetter.GetString(RepairProgressResultModel.REPAIR_FORWARDER_TEXT);
            }
        }

        public string TrackingNumberText
        {
            get
            {
                return StringGetter.GetString(RepairProgressResultModel.REPAIR_TRACE_NO_TEXT) + " : ";
            }
        }

    }

    /// <summary>
    /// Converts the response body into RepairResultItem values; the serial number given at
    /// construction affects only GetListFromJobj.
    /// </summary>
    public class RepairResultParser
    {
        private string Sn;
        public RepairResultParser(string sn)
        {
            Sn = sn;
        }

        /// <summary>
        /// Collects apply, repair and closed entries in that order and returns the first, so an
        /// apply entry wins over any repair or closed one. The three list objects are read
        /// unconditionally, while their rmaItem arrays are optional. Throws NoDataException when
        /// the arrays are absent or hold no objects.
        /// </summary>
        public RepairResultItem GetFirstItemFromJobj(JsonObject txBodyJobj)
        {
            var list = new List<RepairResultItem>();

            var applyItemListObj = txBodyJobj.GetNamedObject("applyItemList");
            var repairItemListObj = txBodyJobj.GetNamedObject("repairItemList");
            var closedItemListObj = txBodyJobj.GetNamedObject("closedItemList");

            var finalList = new List<RepairResultItem>();


            if (applyItemListObj.ContainsKey("rmaItem"))
            {
                finalList.AddRange(ParseJsonArray(applyItemListObj.GetNamedArray("rmaItem"), RepairResultItemType.Apply));
            }

            if (repairItemListObj.ContainsKey("rmaItem"))
            {
                finalList.AddRange(ParseJsonArray(repairItemListObj.GetNamedArray("rmaItem"), RepairResultItemType.Repair));
            }

            if (closedItemListObj.ContainsKey("rmaItem"))
            {
                finalList.AddRange(ParseJsonArray(closedItemListObj.GetNamedArray("rmaItem"), RepairResultItemType.Closed));
            }

            if (finalList.Count == 0)
            {
                throw new NoDataException();
            }

            return finalList[0];
        }

        /// <summary>
        /// Builds the display list from repair entries followed by closed entries, leaving apply
        /// entries out, and throws NoDataException if neither yields an item.
        /// </summary>
        public List<RepairResultItem> GetListFromJobj(JsonObject txBodyJobj)               
        {

            var listResult = new List<RepairResultItem>();

            var repairItemListObj = txBodyJobj.GetNamedObject("repairItemList");
            var closedItemListObj = txBodyJobj.GetNamedObject("closedItemList");

            var finalList = new List<RepairResultItem>();
                       
            if (repairItemListObj.ContainsKey("rmaItem"))
            {
                finalList.AddRange(ParseJsonArray(repairItemListObj.GetNamedArray("rmaItem"), RepairResultItemType.Repair));

            }

            if (closedItemListObj.ContainsKey("rmaItem"))
            {
                finalList.AddRange(ParseJsonArray(closedItemListObj.GetNamedArray("rmaItem"), RepairResultItemType.Closed));
            }

            if (finalList.Count == 0)
            {
                throw new NoDataException();
            }
            // 第一個 固定Header

            var rmaNo = finalList[0]._RmaNo;
            // The header row takes its RMA number from the first repair entry, or from the first
            // closed entry if there are no repair entries.
            listResult.Add(new RepairResultItem(rmaNo));
            // 第二大項的內容

            // 舊版查維修進度會 SN + RMA NO
            // 有 SN 則 filter rma No 只有一組
            if (string.IsNullOrEmpty(Sn))
            {
                // 沒 SN 則塞全部
                listResult.AddRange(finalList);
            }
            else
            {
                // 有 SN 則塞第一個
                listResult.Add(finalList[0]);
            }
            // Example: two repair entries and one closed entry with no serial number give header,
            // three items and footer, five rows in all; with a serial number the result is header,
            // first item, footer.
            listResult.Add(new RepairResultItem());
            return listResult;
        }


        /// <summary>
        /// Elements that are not JSON objects, such as strings or nulls, are skipped, so the result
        /// can be shorter than the array or empty.
        /// </summary>
        private List<RepairResultItem> ParseJsonArray(JsonArray JArray, RepairResultItemType type)
        {
            var list = new List<RepairResultItem>();
            foreach (var item in JArray)
            {
                if (item.ValueType == JsonValueType.Object)
                {
                    list.Add(new RepairResultItem(item.GetObject(), type));
                }
            }

            return list;
        }
    }
}
