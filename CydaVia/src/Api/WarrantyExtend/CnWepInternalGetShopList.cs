/*
 * Filters a fixed in-memory table of extended-warranty and service offers down to those that fit
 * one device, by its product type, warranty period and segment. The constructor stores the three
 * criteria and builds the shared static table on first use. Start walks that table once and
 * appends each matching entry to Products, which GetData hands back. No network call is made:
 * GetApiUrl returns an empty string and Start awaits nothing, so it finishes synchronously.
 * Matching relies on SqlLike, a LIKE that understands only % and is built on regular expressions.
 */
using CydaVia.Utils;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace CydaVia.Api.WarrantyExtend
{
    public class CnWepInternalGetShopList : BaseApi
    {
        private const string ClassName = "CnWepInternalGetShopList";

        /// <summary>
        /// Shared by every instance and built once, then reused. Several rows repeat one code with
        /// different type or segment patterns, so a single query can return more than one row with
        /// the same code.
        /// </summary>
        private static List<CnWepProduct> InternalProducts = null;
        private string ProductType = "";
        private string Warranty = "";
        private string Segment = "";
        /// <summary>
        /// Start only appends to this list and never clears it, so calling Start twice on one
        /// instance lists each match twice.
        /// </summary>
        private List<CnWepProduct> Products = new List<CnWepProduct>();
        /// <summary>
        /// The criteria are only read later, in Start. A null product type or segment is not caught
        /// here; it surfaces in Start, where Regex.IsMatch rejects a null input with
        /// ArgumentNullException.
        /// </summary>
        public CnWepInternalGetShopList(string productType, string warranty, string segment)
        {
            ProductType = productType;
            Warranty = warranty;
            Segment = segment;
            // The table is built only while the static field is still null, so later instances
            // reuse the first one's list.
            if (InternalProducts == null)
            {
                InternalProducts = new List<CnWepProduct>()
                {
                    new CnWepProduct("ACX11-012000NB","LWEP-12M;升级至三年整机保修服务(PICC承保·理赔上限5000或机器售价; STD 24M;Region China","示例笔记本延长至三年整机保修服务（PICC承保）","https://shop.example/store/product-1741142262.html","399","N","24","%","","WEP",""),
                    new CnWepProduct("ACX14-004700NB","Cleaning Service-2T-0M;保修期内2次深度清洁保养服务; STD 24M;Region China","示例笔记本两年标准保修期内1次清洁服务","https://shop.example/store/product-3821.html","199","N","24","%","","Upgrade Service",""),
                    new CnWepProduct("ACX14-010315NR","Pick up and return-24M；上门取送件服务; STD 24M;Region China","示例天选笔记本两年保修期内上门取送件服务","https://shop.example/store/product-5043.html","69","NR%","24","TUF%","","Upgrade Service",""),
                    new CnWepProduct("ACX13-015120NX","LOSS-36M;商用NB三年整机硬件上门服务；STD 36M;Region China","商用笔记本三年整机硬件上门服务","https://shop.example/store/product-5271.html","199","NX%","36","%","","Upgrade Service",""),
                    new CnWepProduct("ACX11-009700NR","LWEP-12M,ROG,升级至三年整机保修服务,STD24M,REGION CHINA","示例玩家国度笔记本延长至三年整机保修服务","https://shop.example/store/product-1691131725.html","899","NR%","24","ROG%","","WEP",""),
                    new CnWepProduct("ACX14-019400NB","Remote Service-3M; 3个月1次远程服务; STD 0M;CHINA","3个月1次远程服务","https://shop.example/store/product-5042.html","98","NX%","36","%","","Upgrade Service","58"),
                    new CnWepProduct("ACX14-019400NB","Remote Service-3M; 3个月1次远程服务; STD 0M;CHINA","3个月1次远程服务","https://shop.example/store/product-5042.html","98","NR%","24","TUF%","","Upgrade Service","58"),
                    new CnWepProduct("ACX14-015120NX","HDD RETENTION-36M;NB三年SSD不返还服务；STD 36M;Region China","商用笔记本三年硬件不返还","","","NX%","36","%","","Upgrade Service",""),
                    new CnWepProduct("ACX13-001210NB","LOSS-24M; 标准保修期内硬件上门服务(40KM); STD 24M; Region China","示例笔记本两年保修期内硬件上门服务（ 限40km）","https://shop.example/store/product-5044.html","159","N","24","%","","Upgrade Service",""),
                    new CnWepProduct("ACX13-015110NX","LOSS-24M;商用NB两年整机硬件上门服务；STD 24M;Region China","商用笔记本两年整机硬件上门服务","https://shop.example/store/product-5044.html","159","NX%","24","%","","Upgrade Service",""),
                    new CnWepProduct("ACX14-019400NB","Remote Service-3M; 3个月1次远程服务; STD 0M;CHINA","3个月1次远程服务","https://shop.example/store/product-5042.html","98","N","24","%","","Upgrade Service","58"),
                    new CnWepProduct("ACX13-007941NR","LOSS-24M; 标准保修期内硬件上门服务(40KM); STD 24M; Region China","示例天选笔记本两年保修期内硬件上门服务（ 限40km）","https://shop.example/store/product-5044.html","159","NR%","24","TUF%","","Upgrade Service",""),
                    new CnWepProduct("ACX13-008115NR","LOSS-36M; NB三年整机硬件故障上门服务(40KM); STD 36M;Region China","笔记本三年硬件故障上门服务","https://shop.example/store/product-5271.html","199","NR%","36","TUF%","","Upgrade Service",""),
                    new CnWepProduct("ACX11-004806NX","LWEP-12M;商用NB两年整机保修延长至三年整机保修(不含电池);STD 24M;Region China","示例商用笔记本两年保修延长至三年整机保修服务","https://shop.example/store/product-1586.html","399","NX%","24","%","","WEP",""),
                    new CnWepProduct("ACX14-010315NB","Pick up and return-24M；上门取送件服务; STD 24M;Region China","示例笔记本两年保修期内上门取送件服务","https://shop.example/store/product-5043.html","69","N","24","%","","Upgrade Service",""),
                    new CnWepProduct("ACX13-008115NR","LOSS-36M; NB三年整机硬件故障上门服务(40KM); STD 36M;Region China","笔记本三年硬件故障上门服务","https://shop.example/store/product-5271.html","199","NR%","36","ROG%","","Upgrade Service",""),
                    new CnWepProduct("ACX14-013033NB","Pick up and return-36M；三年上门取送件服务; STD 36M;Region China","示例笔记本三年保修期内上门取送件服务","https://shop.example/store/product-5402.html","99","N","36","%","","Upgrade Service",""),
                    new CnWepProduct("ACX14-013033NR","Pick up and return-36M；三年上门取送件服务; STD 36M;Region China","笔记本三年保修期内上门取送件服务","https://shop.example/store/product-5402.html","99","NR%","36","ROG%","","Upgrade Service",""),
                    new CnWepProduct("ACX11-004806NR","LWEP-12M,升级至三年整机保修服务,STD24M,REGION CHINA","示例天选笔记本延长至三年整机保修服务","https://shop.example/store/product-1585.html","499","NR%","24","TUF%","","WEP",""),
                    new CnWepProduct("ACX14-015100NX","HDD RETENTION-12M;NB一年SSD不返还服务；STD 24M;Region China","商用笔记本一年硬件不返还","","","NX%","24","%","","Upgrade Service",""),
                    new CnWepProduct("ACX14-019400NB","Remote Service-3M; 3个月1次远程服务; STD 0M;CHINA","3个月1次远程服务","https://shop.example/store/product-5042.html","98","NR%","24","ROG%","","Upgrade Service","58"),
                    new CnWepProduct("ACX13-008115NB","LOSS-36M; NB三年整机硬件故障上门服务(40KM); STD 36M;Region China","示例消费类笔记本三年硬件故障上门服务","https://shop.example/store/product-5271.html","199","N","36","%","","Upgrade Service",""),
                    new CnWepProduct("ACX14-015700NR","Pick up and return-24M；上门取送件服务; STD 24M;Region China","示例玩家国度笔记本两年保修期内上门取送件服务","https://shop.example/store/product-5043.html","69","NR%","24","ROG%","","Upgrade Service",""),
                    new CnWepProduct("ACX14-015110NX","HDD RETENTION-24M;NB两年SSD不返还服务；STD 24M;Region China","商用笔记本两年硬件不返还","","","NX%","24","%","","Upgrade Service",""),
                    new CnWepProduct("ACX14-004700NB","Cleaning Service-2T-0M;保修期内2次深度清洁保养服务; STD 24M;Region China","示例笔记本两年标准保修期内1次清洁服务","https://shop.example/store/product-3821.html","199","NR%","24","ROG%","","Upgrade Service",""),
                    new CnWepProduct("ACX13-009800NR","LOSS-24M; ROG笔记本标准保修期内硬件上门服务(40KM); STD 24M; Region China","示例玩家国度笔记本两年保修期内硬件上门服务（ 限40km）","https://shop.example/store/product-5044.html","159","NR%","24","ROG%","","Upgrade Service",""),
                    new CnWepProduct("ACX14-004700NB","Cleaning Service-2T-0M;保修期内2次深度清洁保养服务; STD 24M;Region China","示例笔记本两年标准保修期内1次清洁服务","https://shop.example/store/product-3821.html","199","NR%","24","TUF%","","Upgrade Service",""),
                    new CnWepProduct("ACX14-019400NB","Remote Service-3M; 3个月1次远程服务; STD 0M;CHINA","3个月1次远程服务","https://shop.example/store/product-5042.html","98","NX%","24","%","","Upgrade Service","58"),
                    new CnWepProduct("ACX14-013033NR","Pick up and return-36M；三年上门取送件服务; STD 36M;Region China","笔记本三年保修期内上门取送件服务","https://shop.example/store/product-5402.html","99","NR%","36","TUF%","","Upgrade Service",""),
                    new CnWepProduct("ACX14-025600NR","Clean Service-1T-24M; 玩家国度笔记本标准保修期内1次散热优化服务","玩家国度笔记本标准保修期内1次散热优化服务","https://shop.example/store/product-1051134515.html","399","NR%","24","ROG%","","Upgrade Service","299"),
                    new CnWepProduct("ACX14-025600NR","Clean Service-1T-24M; 玩家国度笔记本标准保修期内1次散热优化服务","玩家国度笔记本标准保修期内1次散热优化服务","https://shop.example/store/product-1051134515.html","399","NR%","36","ROG%","","Upgrade Service","299"),
                    new CnWepProduct("ACX15-032100NB","LOSS-B；电池上门换新1次;30D;Region China","电池上门换新服务","https://shop.example/store/product-1341137444.html","529","N","24","%","","Upgrade Service","")
                };
            }
        }
        public override string GetApiUrl()
        {
            return "";
        }
        /// <summary>
        /// Returns the live Products list, which stays empty until Start has run.
        /// </summary>
        public override object GetData()
        {
            return Products;
        }
        /// <summary>
        /// Start must run after construction and before GetData. Any exception is logged and
        /// rethrown, leaving in Products whatever matches were added before it.
        /// </summary>
        public async override Task Start()
        {
            FileLogger3.WriteApiDebugLog($"In", "Start");
            try
            {
                foreach (CnWepProduct item in InternalProducts)
                {
                    // An entry is kept only when all five tests pass, checked left to right with
                    // short-circuit. First, SHOP_URL is not blank. Second, the type matches
                    // PRODUCT_TYPE. Third, Warranty equals WARRANTY_PERIOD exactly, so "24" does
                    // not equal "24M". Fourth, the segment matches SEGMENT_INCLUDE. Fifth,
                    // SEGMENT_EXCLUDE does not contain the segment. Example: type "NR", warranty
                    // "24" and segment "TUF" pass an entry with "NR%", "24", "TUF%" and exclude
                    // "". An empty Segment turns the exclude pattern into ".*.*", which matches
                    // any text, so no entry passes.
                    if (!string.IsNullOrWhiteSpace(item.SHOP_URL) &&
                        SqlLike(ProductType, item.PRODUCT_TYPE) &&
                        item.WARRANTY_PERIOD == Warranty &&
                        SqlLike(Segment, item.SEGMENT_INCLUDE) &&
                        !SqlLike(item.SEGMENT_EXCLUDE, "%" + Segment + "%")
                        )
                        Products.Add(item);
                }
            }
            catch (Exception ex)
            {
                FileLogger3.WriteApiExceptionLog(ex, $"Exception", "Start");
                throw ex;
            }
            FileLogger3.WriteApiDebugLog($"Out", "Start");
        }

        /// <summary>
        /// Implementation of SQL LIKE command (only support %, not support _)
        /// </summary>
        /// <param name="s1"></param>
        /// <param name="s2wildcard"></param>
        /// <returns></returns>
        private bool SqlLike(string s1, string s2wildcard)
        {
            // Only % is translated, so "TUF%" becomes "TUF.*". Every other character, including _
            // and symbols such as . or (, keeps its regular-expression meaning.
            string s2 = s2wildcard.Replace("%", ".*");
            // IsMatch finds the pattern anywhere in s1 rather than requiring a whole-string match.
            // So "N" matches "NR" and "NX", and "TUF.*" also matches "XTUF".
            return Regex.IsMatch(s1, s2);
        }
    }
}
