/*
 * Fetches repair (RMA) records for one serial number and RMA number from the current region's
 * repair service. Start builds the request text through GetBody, which joins a header carrying a
 * freshly queried client token with a body of lookup fields. It posts that text and checks the
 * reply's txBody for a non-empty rmaItem array under repairItemList or closedItemList. Only when
 * that check passes does it keep the txBody in ReturnData, so GetData returns the reply only after
 * Start has finished without throwing.
 */
using System;
using System.Linq;
using Windows.Data.Json;
using CydaVia;
using CydaVia.Api;
using CydaVia.Api.RepairProgress;
using CydaVia.Params;
using CountryParams = CydaVia.Params.CountryParams;
using CydaVia.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CustomerSupport.MaintenanceService.Api.RepairProgress
{
    /// <summary>
    /// Getting Data from Maintenance API
    /// </summary>
    public class GetRmaListJObjectApi : BaseApi
    {
        #region Private Attribute

        /// <summary>
        /// Set once by the constructor and sent unchanged as productSn and rmaNo in the request
        /// body.
        /// </summary>
        private String         Sn       ;
        private String         RmaNo    ;
        /// <summary>
        /// Starts as an empty JObject, so GetData called before a successful Start returns an empty
        /// object rather than null.
        /// </summary>
        private JObject        ReturnData  = new JObject();

        /// <summary>
        /// Passed as the source name in every MetroEventSource log call in this class.
        /// </summary>
        private const string ClassName = "GetRmaListApi";    // print log用


        #endregion
        #region Public Method
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="Sn"></param>
        /// <param name="rmaNo"></param>
        public GetRmaListJObjectApi(String Sn,String rmaNo)
        {
            this.Sn = Sn;
            this.RmaNo = rmaNo;
        }


        /// <summary>
        /// Get Api URL
        /// </summary>
        /// <returns></returns>
        public override string GetApiUrl()
        {
            // The region's RmaURL base is joined with a path looked up by key, and both are read
            // at call time.
            return CountryParams.RegionCode.CurrentRegion.RmaURL + URLGetter.GetURL("URL_RepairRMAListForCustomer");
        }

        /// <summary>
        /// The repair list returned by the API
        /// </summary>
        /// <returns></returns>
        public override Object GetData()
        {
            return ReturnData;
        }


        /// <summary>
        /// Executed when call this API
        /// </summary>
        /// <returns></returns>
        public override async System.Threading.Tasks.Task Start()
        {
            try
            {
                string url = GetApiUrl();

                // result is dynamic, so txBody and the ContainsKey calls below are resolved at run
                // time, and a missing member throws into the catch block.
                dynamic result = await PostHttpResponseJObject(url, "application/json", await GetBody(), 15);

                var json = result.txBody;

                // The codes "0" here and "1" below tell the two no-data cases apart in the log.
                if (!json.ContainsKey("repairItemList") && !json.ContainsKey("closedItemList")) // 未知服務類型時
                {
                    MetroEventSource.Log.FunctionException(ClassName, "throw a NoDataException", "0", "Start");
                    throw new NoDataException();
                }
                
                // Once the check above passes, one list may still be absent, so each is checked
                // for null before it is read.
                var v = json.repairItemList;
                var clv = json.closedItemList;

                // Example: repairItemList holds an empty rmaItem array and closedItemList is
                // absent, so both sides are true and NoDataException is thrown. One item in either
                // list is enough to pass.
                if ((v == null || !v.ContainsKey("rmaItem") || v["rmaItem"].Count == 0) &&
                    (clv == null || !clv.ContainsKey("rmaItem") || clv["rmaItem"].Count == 0))
                {
                    MetroEventSource.Log.FunctionException(ClassName, "throw a NoDataException", "1", "Start");
                    throw new NoDataException();
                }

                // Only the txBody part of the reply is kept, not the whole response.
                this.ReturnData = json;
            }
            catch (Exception e)
            {
                // Every failure, including the NoDataExceptions above, is logged to both sinks and
                // rethrown, and ReturnData keeps its earlier value.
                FileLogger3.WriteLog(FileLogger3.Module_CustomerSupport, "GetRmaListApi :" + e.Message  + ", "+  e.StackTrace);
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "Start");
                throw e;
            }
        }
        #endregion

        #region Private Method

        private async System.Threading.Tasks.Task<JsonObject> GetTxHeader()
        {
            // A token is queried on each call, and the same value fills both tokenId and
            // sessionId.
            string tokenId =  await ApiUtility.GetResults<string>(new ClientTokenQuery());
            JsonObject TxHeader = new JsonObject();
            TxHeader.Add("clientId", JsonValue.CreateStringValue("TaldeNo_SYS"));
            TxHeader.Add("tokenId", JsonValue.CreateStringValue(tokenId));
            TxHeader.Add("sessionId", JsonValue.CreateStringValue(tokenId));
            TxHeader.Add("funcId", JsonValue.CreateStringValue("WS-RmaListQuery-00002"));
            TxHeader.Add("requestTime", JsonValue.CreateStringValue(""));
            return TxHeader;
        }

        // 裝修
        private JsonObject GetTxBody()
        {

            JsonObject TxBody = new JsonObject();
            TxBody.Add("targetServer", JsonValue.CreateStringValue("AS"));
            // langCode and region come from the current region when the body is built, so a region
            // change affects the next request.
            TxBody.Add("langCode", JsonValue.CreateStringValue(CountryParams.RegionCode.CurrentRegion.RmaLangCode));
            TxBody.Add("customerType", JsonValue.CreateStringValue(""));
            TxBody.Add("productSn", JsonValue.CreateStringValue(Sn));
            TxBody.Add("rmaNo", JsonValue.CreateStringValue(this.RmaNo));
            TxBody.Add("phoneNo", JsonValue.CreateStringValue(""));
            TxBody.Add("rmaCenter", JsonValue.CreateStringValue(""));
            TxBody.Add("region", JsonValue.CreateStringValue(CountryParams.RegionCode.CurrentRegion.RepairServer));
            return TxBody;
        }

        /// <summary>
        /// Request body with txHeader and txBody
        /// </summary>
        /// <returns></returns>
        protected async System.Threading.Tasks.Task<String> GetBody()
        {
            // The header is awaited before the body is added, and the result is JSON text with
            // txHeader and txBody at the top level.
            JsonObject Jobj = new JsonObject();
            Jobj.Add("txHeader", await GetTxHeader());
            Jobj.Add("txBody", GetTxBody());
            return Jobj.Stringify();
        }

        #endregion



    }



}
