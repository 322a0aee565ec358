/*
 * Resolves a serial number to the response text of a remote lookup, caching answers in memory and
 * in a JSON file shared by all instances. The serial is Triple DES encrypted and URL-escaped, and
 * that form is both the query parameter and the cache key. Start calls GetApiUrl first, checks the
 * cache, fetches only when needed, then saves through CheckAndSave.
 */
using CydaVia;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace CustomerSupport.Api.Products
{
    public class GetModelBySN : CSBaseApi
    {
        /// <summary>
        /// Maps encrypted serial to raw response text; static, so all instances share it.
        /// </summary>
        static readonly Dictionary<string, string> SNCacheMap = new Dictionary<string, string>();
        /// <summary>
        /// Mirrors the cache file as an object whose data array holds SN/model pairs; saved whole
        /// each time.
        /// </summary>
        static JObject jsonMap;
        readonly static CacheFile cacheFile = new CacheFile("modelinfo");
        const string SumName = "data";

        string SN;
        string CryptSN;
        string Result;

        /// <summary>
        /// An empty cache file yields a fresh empty data array that is written back; otherwise
        /// entries are loaded, and a repeated key keeps its later value.
        /// </summary>
        static GetModelBySN()
        {
            string cachedJson = cacheFile.Load();
            if (string.IsNullOrEmpty(cachedJson))
            {
                try
                {
                    jsonMap = new JObject();
                    JArray j_array = new JArray();
                    jsonMap.Add(SumName, j_array);
                    cacheFile.Save(jsonMap.ToString());
                }
                catch (Exception) { }
            }
            else
            {
                try
                {
                    jsonMap = JObject.Parse(cachedJson);
                    foreach (JObject jo in (JArray)jsonMap[SumName])
                    {
                        string key = (string)jo["SN"];
                        string value = (string)jo["model"];
                        SNCacheMap[key] = value;
                    }
                }
                catch (Exception e)
                {
                    jsonMap = new JObject();
                    jsonMap.Add(SumName, new JArray());
                }
            }
        }

        public GetModelBySN(string sn)
        {
            SN = sn;
        }

        public static string BRIVERIA_encrypt(string original)
        {
            try
            {
                // The 16-byte MD5 digest serves as the key; with default PKCS7 padding, a
                // 10-character serial becomes 16 cipher bytes, then 24 Base64 characters.
                byte[] byteMd5 = new MD5CryptoServiceProvider().ComputeHash(Encoding.ASCII.GetBytes("YOUR_SERIAL_ENCRYPTION_KEY"));
                TripleDESCryptoServiceProvider newDES = new TripleDESCryptoServiceProvider();
                newDES.Key = byteMd5;
                newDES.Mode = CipherMode.ECB;
                var byteInput = Encoding.ASCII.GetBytes(original);
                var encrypted = newDES.CreateEncryptor().TransformFinalBlock(byteInput, 0, byteInput.Length);
                // Any failure returns an empty string.
                return Uri.EscapeDataString(Convert.ToBase64String(encrypted));
            }
            catch
            {
                return "";
            }
        }

        public static string BRIVERIA_decrypt(string original)
        {
            try
            {
                byte[] byteMd5 = new MD5CryptoServiceProvider().ComputeHash(Encoding.ASCII.GetBytes("YOUR_SERIAL_ENCRYPTION_KEY"));
                var newDES = new TripleDESCryptoServiceProvider();
                newDES.Key = byteMd5;
                newDES.Mode = CipherMode.ECB;
                // Expects unescaped Base64, so output of BRIVERIA_encrypt must be unescaped first.
                var byteInput = Convert.FromBase64String(original);
                var decry_rp = Encoding.ASCII.GetString(newDES.CreateDecryptor().TransformFinalBlock(byteInput, 0, byteInput.Length));
                newDES = null;
                return decry_rp;
            }
            catch
            {
                return "";
            }
        }

        public override string GetApiUrl()
        {
            // Sets CryptSN, which Start needs before the cache lookup.
            CryptSN = BRIVERIA_encrypt(SN);
            if (CydaVia.Params.CountryParams.RegionCode.CurrentRegion.Bcp47LangCode == "zh-Hans-CN")
            {
                return string.Format(@"https://vip-cn.vendor.example/webapps/getmodelbysn.aspx?psn={0}", CryptSN);
            }
            return string.Format(@"https://vip.vendor.example/webapps/getmodelbysn.aspx?psn={0}", CryptSN);
        }

        public override object GetData()
        {
            return Result;
        }

        public override async Task Start()
        {
            string api_url = GetApiUrl();
            CustomerSupportRoot.LogS("Param " + api_url);
            if (SNCacheMap.ContainsKey(CryptSN))
            {
                Result = SNCacheMap[CryptSN];
                CustomerSupportRoot.LogS("Use Cahce " + Result);
                // A cached answer without SUCCESS falls through to a new request.
                if (Result.Contains("SUCCESS")) return;
            }
            var ret = await GetHttpString(api_url, GetHeaderParam());
            CustomerSupportRoot.LogS("https get " + ret);
            Result = ret;
            CheckAndSave();
        }

        Dictionary<string, string> GetHeaderParam()
        {
            return new Dictionary<string, string>()
            {
                {"Content-Type", "application/json"},
            };
        }

        /// <summary>
        /// A changed answer appends another array entry instead of replacing the old one.
        /// </summary>
        void CheckAndSave()
        {
            if (SNCacheMap.ContainsKey(CryptSN))
            {
                if (SNCacheMap[CryptSN] == Result)
                {
                    return;
                }
            }
            SNCacheMap[CryptSN] = Result;
            JArray j_array = (JArray)jsonMap[SumName];
            JObject jsonItem = new JObject();
            jsonItem["SN"] = CryptSN;
            jsonItem["model"] = Result;
            j_array.Add(jsonItem);
            cacheFile.Save(jsonMap.ToString());
        }
    }
}
