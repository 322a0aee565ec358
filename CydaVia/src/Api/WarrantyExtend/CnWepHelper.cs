using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CydaVia.Utils;

namespace CydaVia.Api.WarrantyExtend
{
    /// <summary>
    /// China warranty-extension shop helpers.
    /// </summary>
    public static class CnWepHelper
    {
        /// <summary>
        /// Picks the UAT token host in CnWepToken.
        /// </summary>
        public static bool Debug = false;

        /// <summary>
        /// Replaces the token call's app id and key with the pair KVBox decodes from the key given.
        /// On failure both stay as they were.
        /// </summary>
        public static void ResetTokenApi(ref string appId, ref string appKey)
        {
            try
            {
                KeyValuePair<string, string> pair = ApiUtility.GetApiSecret("CnWepToken", appKey);
                appId = pair.Key;
                appKey = pair.Value;
            }
            catch (Exception ex)
            {
                FileLogger3.WriteApiExceptionLog(ex, "CnWepHelper", "ResetTokenApi");
            }
        }

        public static async Task<List<CnWepProduct>> CnWepInternalGetShopList(string productType, string warranty, string segment)
        {
            return await ApiUtility.GetResults<List<CnWepProduct>>(new CnWepInternalGetShopList(productType, warranty, segment));
        }
    }
}
