/*
 * Looks up repair-progress items for a serial number and RMA number by posting a JSON envelope to
 * the current region's RMA service. Start gets the body from GetBody, which awaits a client token
 * in GetTxHeader and fills GetTxBody from the constructor values and region settings. It then
 * posts the body as application/json. Each entry of txBody.csrItemList.csrItem becomes a csrItem
 * in csrItemList, which GetData returns. A missing list, a missing csrItem key or an empty csrItem
 * array raises NoDataException, and that error is logged and rethrown like any other failure.
 */
using CydaVia;
using CydaVia.Api;
using CydaVia.Params;
using CountryParams = CydaVia.Params.CountryParams;
using CydaVia.Utils;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Data.Json;

namespace CustomerSupport.MaintenanceService.Api.RepairProgress
{
    public class GetRmaS27Api : BaseApi
    {
        string Sn;
        string RmaNo;
        private const string ClassName = "GetRmaListApi";
        /// <summary>
        /// Keeps the raw txBody of the last successful reply, assigned only after both data checks
        /// pass.
        /// </summary>
        JObject ReturnData = new JObject();
        /// <summary>
        /// Filled by Start; GetData hands back this same list instance.
        /// </summary>
        public List<csrItem> csrItemList = new List<csrItem>();

        public GetRmaS27Api(string Sn,string rmaNo)
        {
            this.Sn = Sn;
            this.RmaNo = rmaNo;
        }

        public override string GetApiUrl()
        {                 
            // RmaURL is joined directly to the path, so it must end with '/'.
            return CountryParams.RegionCode.CurrentRegion.RmaURL + "ls-wtx/rest/csr/v1/querycsritem";
        }

        public override object GetData()
        {
            return csrItemList;
        }

        public override async Task Start()
        {
            try
            {
                string url = GetApiUrl();

                string json_data = await GetBody();
                    // The result is dynamic, so txBody, csrItemList and csrItem are resolved at
                    // runtime against the returned object.
                    dynamic result = await this.PostHttpResponseJObject(url, "application/json",json_data, 15);
                    
                    if (result.txBody.ContainsKey("csrItemList") == false)
                    {
                        MetroEventSource.Log.FunctionException(ClassName, "throw a NoDataException", "0", "Start");
                        throw new NoDataException();
                    }

                    var argument_type1 = result.txBody.csrItemList;
                    // The || short-circuits, so csrItem.Count is read only when the csrItem key
                    // exists.
                    if (argument_type1.ContainsKey("csrItem") == false || argument_type1.csrItem.Count == 0)
                    {
                        MetroEventSource.Log.FunctionException(ClassName, "throw a NoDataException", "1", "Start");
                        throw new NoDataException();
                    }

                    ReturnData = result.txBody;
                    // Items are added only after the checks succeed, so a reply that throws leaves
                    // the list unchanged.
                    foreach (var list in argument_type1.csrItem)
                    {
                        csrItemList.Add(new csrItem(list));
                    }
            }
            catch (Exception ex)
            {
                FileLogger3.WriteLog(FileLogger3.Module_CustomerSupport, "GetRmaListApi :" + ex.Message + ", " + ex.StackTrace);
                MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "Start");
                throw ex;
            }
        }

        private async Task<Windows.Data.Json.JsonObject> GetTxHeader()
        {
            // A token is fetched on every call through ClientTokenQuery. The same value is sent as
            // both tokenId and sessionId.
            string token = await ApiUtility.GetResults<string>(new CydaVia.Api.RepairProgress.ClientTokenQuery());
            Windows.Data.Json.JsonObject tx_header = new Windows.Data.Json.JsonObject();           
            tx_header.Add("clientId", Windows.Data.Json.JsonValue.CreateStringValue("YOUR_CLIENT_ID"));
            tx_header.Add("tokenId", Windows.Data.Json.JsonValue.CreateStringValue(token));
            tx_header.Add("sessionId", Windows.Data.Json.JsonValue.CreateStringValue(token));
            // funcId selects the CSR item query operation on the server.
            tx_header.Add("funcId", Windows.Data.Json.JsonValue.CreateStringValue("WS-CsrItemQuery-00002"));
            tx_header.Add("requestTime", Windows.Data.Json.JsonValue.CreateStringValue(""));
            return tx_header;
        }
        /// <summary>
        /// Serial and RMA numbers come from the constructor, while language code and region come
        /// from the current region settings.
        /// </summary>
        private JsonObject GetTxBody()
        {
            JsonObject Data = new JsonObject();
            Data.Add("serialNo", JsonValue.CreateStringValue(this.Sn));
            Data.Add("rmaNo", JsonValue.CreateStringValue(this.RmaNo));
            Data.Add("langCode", JsonValue.CreateStringValue(CountryParams.RegionCode.CurrentRegion.RmaLangCode));
            Data.Add("region", JsonValue.CreateStringValue(CountryParams.RegionCode.CurrentRegion.RepairServer));
            Data.Add("phoneNo", JsonValue.CreateStringValue(""));
            Data.Add("name", JsonValue.CreateStringValue(""));

            return Data;
        }

        /// <summary>
        /// The header is awaited first because it needs the token round trip. Both parts are then
        /// serialized together by Stringify into the posted string.
        /// </summary>
        private async Task<string> GetBody()
        {
            JsonObject Jobj = new JsonObject();
            
            Jobj.Add("txHeader", await this.GetTxHeader());
            
            Jobj.Add("txBody", this.GetTxBody());

            return Jobj.Stringify();
        }
    }
}
