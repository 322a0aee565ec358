using System;
using System.Threading.Tasks;
using Windows.Data.Json;
using CydaVia;
using CydaVia.Api;
using CydaVia.Api.RepairProgress;
using CydaVia.Utils;
using CountryParams = CydaVia.Params.CountryParams;

namespace CustomerSupport.MaintenanceService.Api.RepairProgress
{
    /// <summary>
    /// Repair orders of one serial and/or RMA number (RMA list query for customers). The request is
    /// the one GetRmaListJObjectApi sends; the reply is read as Windows.Data.Json and GetData returns
    /// its txBody (applyItemList, repairItemList, closedItemList) for RepairResultParser.
    /// </summary>
    public class GetRmaListApi : BaseApi
    {
        private const string ClassName = "GetRmaListApi";
        private string Sn;
        private string RmaNo;
        private JsonObject ReturnData = new JsonObject();

        public GetRmaListApi(string Sn, string rmaNo)
        {
            this.Sn = Sn;
            this.RmaNo = rmaNo;
        }

        public override string GetApiUrl()
        {
            return CountryParams.RegionCode.CurrentRegion.RmaURL + URLGetter.GetURL("URL_RepairRMAListForCustomer");
        }

        public override object GetData()
        {
            return ReturnData;
        }

        public override async Task Start()
        {
            try
            {
                JsonObject result = await PostHttpResponseJsonObj(GetApiUrl(), "application/json", await GetBody(), 15);
                JsonObject json = result.GetNamedObject("txBody");

                // Neither list: unknown service type, no data.
                if (!json.ContainsKey("repairItemList") && !json.ContainsKey("closedItemList"))
                {
                    MetroEventSource.Log.FunctionException(ClassName, "throw a NoDataException", "0", "Start");
                    throw new NoDataException();
                }

                JsonObject v = json.GetNamedObject("repairItemList", new JsonObject());
                JsonObject clv = json.GetNamedObject("closedItemList", new JsonObject());
                if ((!v.ContainsKey("rmaItem") || v.GetNamedArray("rmaItem").Count == 0) &&
                    (!clv.ContainsKey("rmaItem") || clv.GetNamedArray("rmaItem").Count == 0))
                {
                    MetroEventSource.Log.FunctionException(ClassName, "throw a NoDataException", "1", "Start");
                    throw new NoDataException();
                }

                ReturnData = json;
            }
            catch (Exception e)
            {
                FileLogger3.WriteLog(FileLogger3.Module_CustomerSupport, "GetRmaListApi :" + e.Message + ", " + e.StackTrace);
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "Start");
                throw e;
            }
        }

        private async Task<string> GetBody()
        {
            // One token serves as both tokenId and sessionId.
            string tokenId = await ApiUtility.GetResults<string>(new ClientTokenQuery());
            JsonObject TxHeader = new JsonObject();
            TxHeader.Add("clientId", JsonValue.CreateStringValue("TaldeNo_SYS"));
            TxHeader.Add("tokenId", JsonValue.CreateStringValue(tokenId));
            TxHeader.Add("sessionId", JsonValue.CreateStringValue(tokenId));
            TxHeader.Add("funcId", JsonValue.CreateStringValue("WS-RmaListQuery-00002"));
            TxHeader.Add("requestTime", JsonValue.CreateStringValue(""));

            JsonObject TxBody = new JsonObject();
            TxBody.Add("targetServer", JsonValue.CreateStringValue("AS"));
            TxBody.Add("langCode", JsonValue.CreateStringValue(CountryParams.RegionCode.CurrentRegion.RmaLangCode));
            TxBody.Add("customerType", JsonValue.CreateStringValue(""));
            TxBody.Add("productSn", JsonValue.CreateStringValue(Sn));
            TxBody.Add("rmaNo", JsonValue.CreateStringValue(RmaNo));
            TxBody.Add("phoneNo", JsonValue.CreateStringValue(""));
            TxBody.Add("rmaCenter", JsonValue.CreateStringValue(""));
            TxBody.Add("region", JsonValue.CreateStringValue(CountryParams.RegionCode.CurrentRegion.RepairServer));

            JsonObject Jobj = new JsonObject();
            Jobj.Add("txHeader", TxHeader);
            Jobj.Add("txBody", TxBody);
            return Jobj.Stringify();
        }
    }
}
