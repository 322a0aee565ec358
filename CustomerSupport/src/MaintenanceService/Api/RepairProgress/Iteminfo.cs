/*
 * Copies eight named fields from a dynamically typed JSON object into string properties of one
 * item record; the other two classes declare no members.
 */
using Newtonsoft.Json;

namespace CustomerSupport.MaintenanceService.Api.RepairProgress
{
    public class Iteminfo
    {
        public string applyNo { get; set; }            /*!< 申请单号 */
        public string lineNo { get; set; }             /*!< 申请单行号 */
        public string rmaCenter { get; set; }          /*!< 送修中心，送修门店工号 */
        public string rmaNo { get; set; }              /*!< 送修单号 */
        public string serialNo { get; set; }           /*!< 产品序列号 */
        public string model { get; set; }              /*!< 产品型号 */
        public string taldeNoErrorCode { get; set; }    /*!< 故障代码 */
        public string taldeNoPartGroup { get; set; }    /*!< 配件组别 */
        /// <summary>
        /// Each field is looked up by its exact name at run time, so JSON keys must match these
        /// spellings. With a Newtonsoft JObject, each string cast uses JToken's explicit
        /// conversion. A null argument makes the first member access throw a runtime binder
        /// exception.
        /// </summary>
        public Iteminfo(dynamic jobject)
        {
            applyNo         = (string)jobject.applyNo;          /*!< 申请单号 */
            lineNo          = (string)jobject.lineNo;           /*!< 申请单行号 */
            rmaCenter       = (string)jobject.rmaCenter;        /*!< 送修中心，送修门店工号 */
            rmaNo           = (string)jobject.rmaNo;            /*!< 送修单号 */
            serialNo        = (string)jobject.serialNo;         /*!< 产品序列号 */
            model           = (string)jobject.model;            /*!< 产品型号 */
            taldeNoErrorCode = (string)jobject.taldeNoErrorCode;  /*!< 故障代码 */
            taldeNoPartGroup = (string)jobject.taldeNoPartGroup;  /*!< 配件组别 */
        }
    }

    public class Kboinfo
    {

    }

    public class Csrchargeinfo
    {

    }
}
