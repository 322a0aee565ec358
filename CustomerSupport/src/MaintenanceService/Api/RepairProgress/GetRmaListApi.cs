/*
 * Posts the RMA list query and keeps the reply's txBody as a Windows.Data.Json object, throwing
 * NoDataException when no repair or closed orders are present. Callers run Start before GetData.
 */
using System;
using System.Threading.Tasks;
using Windows.Data.Json;
using CydaVia;
using CydaVia.Utils;

namespace CustomerSupport.MaintenanceService.Api.RepairProgress
{
    /// <summary>
    /// Repair orders of one serial and/or RMA number (RMA list query for customers). URL and request
    /// are GetRmaListJObjectApi's; the reply is read as Windows.Data.Json and GetData returns its
    /// txBody (applyItemList, repairItemList, closedItemList) for RepairResultParser.
    /// </summary>
    public class GetRmaListApi : GetRmaListJObjectApi
    {
        private const string ClassName = "GetRmaListApi";
        /// <summary>
        /// Starts empty and is replaced only after both checks pass, so GetData returns an empty
        /// object until a successful Start.
        /// </summary>
        private JsonObject ReturnData = new JsonObject();

        public GetRmaListApi(string Sn, string rmaNo) : base(Sn, rmaNo)
        {
        }

        public override object GetData()
        {
            return ReturnData;
        }

        public override async Task Start()
        {
            try
            {
                // GetNamedObject without a default throws when the reply has no txBody; that error
                // is logged and rethrown below.
                JsonObject result = await PostHttpResponseJsonObj(GetApiUrl(), "application/json", await GetBody(), 15);
                JsonObject json = result.GetNamedObject("txBody");

                // Neither list: unknown service type, no data.
                if (!json.ContainsKey("repairItemList") && !json.ContainsKey("closedItemList"))
                {
                    MetroEventSource.Log.FunctionException(ClassName, "throw a NoDataException", "0", "Start");
                    throw new NoDataException();
                }

                // Missing lists default to empty objects, so the check below treats an absent list
                // like one with no rmaItem.
                JsonObject v = json.GetNamedObject("repairItemList", new JsonObject());
                JsonObject clv = json.GetNamedObject("closedItemList", new JsonObject());
                // applyItemList is not checked, so a reply that has only applied orders still
                // counts as no data.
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
                // Every failure, NoDataException included, is logged and passed on to the caller.
                throw e;
            }
        }
    }
}
