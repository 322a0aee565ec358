using CydaVia;
using CydaVia.Params.CountryParams;
using CydaVia.Utils;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;

namespace CustomerSupport.Api.ExpressCode
{
    /// <summary>
    /// Opens a call case for the express (access) code form.
    /// <para>SupportUrl POST /webapi/NewServiceFlow/CreateCallCase, body = the form as JSON. The repo names no
    /// endpoint for it: the path is inferred from the other NewServiceFlow web APIs.</para>
    /// GetData returns the reply text; ExpressCodeInfoPage parses it and looks for AccessCode and ValidTime.
    /// </summary>
    public class CreateCallCase : CSBaseApi
    {
        private const string ClassName = "CreateCallCase";

        private JObject CaseJObj;
        private string ResultStr;
        private Region region = RegionCode.CurrentRegion;

        public CreateCallCase(JObject caseJObj)
        {
            CaseJObj = caseJObj;
        }

        public override string GetApiUrl()
        {
            return region.SupportURL + "webapi/NewServiceFlow/CreateCallCase";
        }

        public override object GetData()
        {
            return ResultStr;
        }

        public override async Task Start()
        {
            try
            {
                string apiUrl = GetApiUrl();
                FileLogger3.WriteLog(FileLogger3.Module_CustomerSupport, "POST " + apiUrl + " ");
                ResultStr = await PostHttpResponseString(apiUrl, "application/json", CaseJObj.ToString(), 30);
                MetroEventSource.Log.FunctionInner(ClassName, "result = " + ResultStr, "Start");
            }
            catch (Exception ex)
            {
                FileLogger3.WriteLog(FileLogger3.Module_Api, "CreateCallCase :" + ex.Message + ", " + ex.StackTrace);
                MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "Start");
                throw ex;
            }
        }
    }
}
