/*
 * Opens an ICR session, optionally jumping to a given node. The constructors decide which tree is
 * requested and whether a gotoNode is sent. GetRequestJsonObject assembles the body from those
 * choices plus the region's country, language, tenant and root tree. Start POSTs the body, resends
 * it once on a systemException reply, and requires a successful _header_, and the stored reply is
 * what GetData returns afterwards.
 */
using CydaVia.Params.ICRParams;
using System;
using System.Threading.Tasks;
using Windows.Data.Json;

namespace CydaVia.Api.ICR
{
    public class StartICRApi : BaseApi
    {
        private ICRLocationInfo mICRLocationInfo = CydaVia.Params.CountryParams.RegionCode.CurrentRegion.ICRLocationParams;
        private JsonObject returnData = new JsonObject();
        private const string ClassName = "StartICRApi";

        /// <summary>
        /// treeId stays null with the parameterless constructor, and in that case the region's
        /// TreeId is sent instead.
        /// </summary>
        private string treeId;
        private string gotoNode;
        /// <summary>
        /// Only the (gotoNode, treeId) constructor sets this flag. It decides whether gotoNode is
        /// added to the request body at all.
        /// </summary>
        private bool isRestart;

        public StartICRApi() : base()
        {
        }

        public StartICRApi(string treeId) : base()
        {
            this.treeId = treeId;
        }

        /// <summary>
        /// Both parameters are strings, so passing them in the wrong order still compiles; gotoNode
        /// comes first.
        /// </summary>
        public StartICRApi(string gotoNode, string treeId) : base()
        {
            this.gotoNode = gotoNode;
            this.treeId = treeId;
            isRestart = true;
        }

        public override string GetApiUrl()
        {
            if (CydaVia.Params.LiveChatParams.LiveChat_ServiceParams.isICRDev)
            {
                return string.Format(URLGetter.GetURL("URL_StartICRApiURL"), "", "");
            }
            if (CydaVia.Params.CountryParams.RegionCode.Current == "zh-Hans-CN")
            {
                return string.Format(URLGetter.GetURL("URL_StartICRApiURL"), "-" + mICRLocationInfo.Server, ".cn");
            }
            return string.Format(URLGetter.GetURL("URL_StartICRApiURL"), "-" + mICRLocationInfo.Server, "");
        }

        public override object GetData()
        {
            return returnData;
        }

        public override async Task Start()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "Start");
            try
            {
                returnData = await PostHttpResponseJsonObj(GetApiUrl(), "application/json", GetRequestJsonObject().Stringify(), 30);
                // A missing dataType reads as empty and is not retried. A systemException reply is
                // resent once, and the second reply is kept whatever it holds.
                if (returnData.GetNamedString("dataType", string.Empty) == "systemException")
                {
                    returnData = await PostHttpResponseJsonObj(GetApiUrl(), "application/json", GetRequestJsonObject().Stringify(), 30);
                }
                if (!returnData.GetNamedObject("_header_").GetNamedBoolean("success"))
                {
                    MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException", "", "Start");
                    throw new IncorrectResponseStatusException();
                }
            }
            catch (Exception e)
            {
                await FileLogger.WriteLogAsync(FileLogger.Module_Api, "StartICRApi :" + e.Message + ", " + e.StackTrace);
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "Start");
                throw e;
            }
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "Start");
        }

        private JsonObject GetRequestJsonObject()
        {
            JsonObject JsonRootObject = new JsonObject();
            JsonRootObject.SetNamedValue("from", JsonValue.CreateStringValue("taldeno_windows"));//固定
            JsonRootObject.SetNamedValue("country", JsonValue.CreateStringValue(mICRLocationInfo.Country));
            JsonRootObject.SetNamedValue("language", JsonValue.CreateStringValue(mICRLocationInfo.Language));
            // A null or empty treeId falls back to the region's TreeId. For example, new
            // StartICRApi() sends treeId and rootTreeId with the same value.
            JsonRootObject.SetNamedValue("treeId", JsonValue.CreateStringValue(string.IsNullOrEmpty(treeId) ? mICRLocationInfo.TreeId : treeId));//這個會是多大的層級就填入多少
            if (isRestart)
            {
                JsonRootObject.SetNamedValue("gotoNode", JsonValue.CreateStringValue(gotoNode));
            }
            // Unlike treeId, this value always comes from the region settings, whichever
            // constructor was used.
            JsonRootObject.SetNamedValue("rootTreeId", JsonValue.CreateStringValue(mICRLocationInfo.TreeId));//這個永遠是總和機器人的第一層級
            JsonRootObject.SetNamedValue("tenantId", JsonValue.CreateStringValue(mICRLocationInfo.TenantId));
            // userId is always sent as an empty string, never omitted.
            JsonRootObject.SetNamedValue("userId", JsonValue.CreateStringValue(""));
            return JsonRootObject;
        }
    }
}
