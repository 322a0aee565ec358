/*
 * Async wrappers that hand request objects to ApiUtility: one sends a profile update built from a
 * JObject and returns no result, the other returns the region list as a JArray.
 */
using CydaVia.Api;
using CydaVia.Api.MemberCenter;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;

namespace Win32Utils
{
    public static partial class ApiUtils
    {
        public static async Task UppRegProfile(JObject obj)
        {
            await ApiUtility.Execute(new UpdRegProfile(obj));
        }

        public static async Task<JArray> GetRegionListFromBriveria()
        {
            return await ApiUtility.GetJArrayResults(new GetRegionListFromBriveria());
        }
    }
}
