/*
 * Verifies a mobile number in two steps without posting anything itself. It requests an OTP
 * validation code using a freshly generated check code, then confirms that code with
 * VerifyMobileCode. The same Mobile, country abbreviation and CheckCode flow into both requests,
 * and the boolean outcome is kept for GetData. Server rejections arrive as
 * IncorrectResponseStatusException and other failures as general exceptions; both are logged under
 * different prefixes and rethrown.
 */
using CydaVia.Params;
using System;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Windows.Data.Json;

namespace CydaVia.Api.MemberCenter.VerifyMobile
{
    public class VerifyMobile : BaseApi
    {
        /// <summary>
        /// False by default, and stays false when the code request returns no ValidateCode field.
        /// </summary>
        private bool ReturnData;
        private const string ClassName = "VerifyMobile";

        private JsonObject mJson = new JsonObject();

        private string Mobile = string.Empty;
        private string CurrentRegion = string.Empty;

        public VerifyMobile(string Mobile, string CurrentRegion)
        {
            this.Mobile = Mobile;
            this.CurrentRegion = CurrentRegion;
        }

        public override string GetApiUrl()
        {
            // This class makes no request of its own. GetValidateCode and VerifyMobileCode build
            // their own URLs.
            throw new NotSupportedException();
        }

        public override object GetData()
        {
            return ReturnData;
        }

        /// <summary>
        /// Builds a pool from custom plus the selected character sets. Each character is picked by
        /// taking a uint from four random bytes modulo the pool length. Example: digits, lower and
        /// upper give a pool of 62, and a draw of 100 gives 100 % 62 = 38, which is C. A length of
        /// 0 returns null, and an empty pool makes the modulo throw.
        /// </summary>
        static string GetRandomString(int length, bool useNum, bool useLow, bool useUpp, bool useSpe, string custom)
        {
            byte[] b = new byte[4];
            RandomNumberGenerator rng = RandomNumberGenerator.Create();
            string s = null, str = custom;
            if (useNum == true) { str += "0123456789"; }
            if (useLow == true) { str += "abcdefghijklmnopqrstuvwxyz"; }
            if (useUpp == true) { str += "ABCDEFGHIJKLMNOPQRSTUVWXYZ"; }
            if (useSpe == true) { str += "!\"#$%&'()*+,-./:;<=>?@[\\]^_`{|}~"; }
            for (int i = 0; i < length; i++)
            {
                rng.GetBytes(b);
                s += str.Substring((int)(BitConverter.ToUInt32(b, 0) % (uint)str.Length), 1);
            }
            return s;
        }

        public override async Task Start()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "Start");

            try
            {
                String CheckCode = GetRandomString(6, true, true, true, false, string.Empty);

                String Countryabbr = string.Empty;
                // Only the two listed regions map to an abbreviation; any other value sends an
                // empty Countryabbr.
                switch (CurrentRegion)
                {
                    case "zh-Hans-CN":
                        Countryabbr = "CHN";
                        break;
                    case "zh-Hant-TW":
                        Countryabbr = "TWN";
                        break;
                }

                JsonObject returnCodeResult = await ApiUtility.GetResults<JsonObject>(new GetValidateCode(Mobile, Countryabbr, GetValidateCode.SMSTYPE_OTP, CheckCode));

                if (returnCodeResult.ContainsKey("ValidateCode"))
                {
                    String ValidateCode = returnCodeResult.GetNamedString("ValidateCode");
                    this.ReturnData = await ApiUtility.GetResults<bool>(new VerifyMobileCode(Mobile, Countryabbr, CheckCode, ValidateCode));
                }
            }
            catch (IncorrectResponseStatusException e)
            {
                await FileLogger.WriteLogAsync(FileLogger.Module_Api, "VerifyMobileIncorrectResponseStatus :" + e.Message + ", " + e.StackTrace);
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "Start");
                throw e;
            }
            catch (Exception e)
            {
                await FileLogger.WriteLogAsync(FileLogger.Module_Api, "VerifyMobile :" + e.Message + ", " + e.StackTrace);
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "Start");
                throw e;
            }

            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "Start");
        }
    }
}
