/*
 * Signs a member in by account and password, by a one-time-password result, or by an open ID, and
 * keeps the session state in the shared LoginData singleton and the PropertyLocalSettings store.
 * Each login path runs in the same order: get a ticket and customer id from the server, load the
 * member's profile by that ticket, write the account to local settings, fetch the avatar stream,
 * then raise LoginSuccessEvent. Any failure is logged, usually raised through LoginFailEvent, and
 * rethrown to the caller. RefreshLogin renews the ticket, and Logout or a rejected refresh wipes
 * both LoginData and the stored settings.
 */
using CydaVia.Api.MessageCenter;
using CydaVia.Params.CountryParams;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Windows.ApplicationModel.Background;
using Windows.Data.Json;
using Windows.Storage.Streams;

namespace CydaVia.Api.MemberCenter
{
    public class BriveriaLoginManager
    {
        /// <summary>
        /// Tag passed to every MetroEventSource log call so the entries from this class can be
        /// grouped.
        /// </summary>
        private const String ClassName = "BriveriaLoginManager";
        /// <summary>
        /// Raised only after LoginData.isLogin is set to true, so handlers already see the
        /// logged-in state.
        /// </summary>
        public event OnLoginSuccess LoginSuccessEvent;
        /// <summary>
        /// Raised by NormalLogin and CnOtpLogin for any exception, and by OpenIdLogin for every
        /// exception except OpenIdIsNotExistException.
        /// </summary>
        public event OnLoginFail LoginFailEvent;
        /// <summary>
        /// Raised by Logout with a null argument, after local state has been cleared.
        /// </summary>
        public event OnLogout LogoutEvent;

        public delegate void OnLoginSuccess(Object sender, LoginSuccessEventArg e);
        public delegate void OnLoginFail(Object sender, Exception e);
        public delegate void OnLogout(Object sender, Object e);

        /// <summary>
        /// The recorded login_type setting uses 1 for account logins and 2 for every open ID login,
        /// whatever the platform, so these values do not line up one to one with what is stored.
        /// </summary>
        public const int NORNAL_LOGIN = 1;
        public const int GOOGLE_LOGIN = 2;
        public const int FB_LOGIN = 3;



        /// <summary>
        /// Norlam Login
        /// </summary>
        /// <param name="account"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public async Task NormalLogin(String account, String password)
        {
            try
            {
                JsonObject parameters = new JsonObject();
                // Account names without "@" are treated as possible phone numbers and given a
                // "+86" prefix, so the server gets one format. For example, "123" becomes "+86123"
                // and "86123" becomes "+86123". "+86123" and any name with a non-digit are left as
                // they are.
                if (!account.Contains("@"))
                {
                    Regex regexNum = new Regex(@"^\d+$");
                    if (!account.StartsWith("+86"))
                    {
                        if (account.StartsWith("86") && regexNum.IsMatch(account))
                        {
                            account = "+" + account;
                        }
                        else if (regexNum.IsMatch(account))
                        {
                            account = "+86" + account;
                        }
                    }
                }

                parameters.Add("login", JsonValue.CreateStringValue(account));
                parameters.Add("passwd", JsonValue.CreateStringValue(password));

                // The server must return both "ticket" and "cus_id", otherwise GetNamedString
                // throws and the catch reports a failed login.
                JsonObject response = await ApiUtility.GetResults<JsonObject>(new SSOLogin(parameters));
                String userticket = response.GetNamedString("ticket");
                String userid = response.GetNamedString("cus_id");
                // The profile has to be loaded before RecordAccount, because RecordAccount and
                // GetUserImageStream read NickName, UserImageUrl, Country and similar fields from
                // LoginData.
                await UpdateMemberInfo(userticket);
                RecordAccount(account, userid, userticket);
                String nickName = LoginData.GetInstance().NickName;
                // The stream may be null when the avatar could not be fetched within the time
                // limit; the login still counts as a success.
                IRandomAccessStream userImageStream = await GetUserImageStream();

                LoginSuccessEventArg arg = new LoginSuccessEventArg(nickName, userImageStream);
                LoginSuccess(arg);
            }
            catch (Exception e)
            {
                await FileLogger.WriteLogAsync(FileLogger.Module_Api, $"BriveriaLoginManager Normal:{e.Message}, {e.StackTrace}");
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "NormalLogin");
                LoginFail(e);
                // The exception goes back to the caller after LoginFailEvent, so the UI gets both
                // the event and the thrown error.
                throw e;
            }
        }

        /// <summary>
        /// CN OTP Login
        /// </summary>
        /// <param name="account"></param>
        /// <param name="OtpLoginResult">OtpLogin API response JsonObject</param>
        /// <returns></returns>
        public async Task CnOtpLogin(String account, JsonObject OtpLoginResult)
        {
            // The server call was already made by the caller, so this method only takes the ticket
            // and customer id from its JSON result and then follows the same steps as NormalLogin.
            try
            {
                String userticket = OtpLoginResult.GetNamedString("ticket");
                String userid = OtpLoginResult.GetNamedString("cus_id");
                await UpdateMemberInfo(userticket);
                // Uses the OTP variant, which records HasPassword as false and, unlike
                // RecordAccount, does not store country, birthdate or mobile.
                RecordValidateLoginAccount(account, userid, userticket); //記錄資料

                String nickName = LoginData.GetInstance().NickName;
                IRandomAccessStream userImageStream = await GetUserImageStream();

                LoginSuccessEventArg arg = new LoginSuccessEventArg(nickName, userImageStream);
                LoginSuccess(arg);
            }
            catch (Exception e)
            {
                await FileLogger.WriteLogAsync(FileLogger.Module_Api, $"BriveriaLoginManager Otp :{e.Message}, {e.StackTrace}");
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "CnOtpLogin");
                LoginFail(e);
                throw e;
            }
        }

        /// <summary>
        /// OpenIdLogin (Facebook & Google login)
        /// </summary>
        /// <param name="id"></param>
        /// <param name="email"></param>
        /// <param name="platform"></param>
        /// <returns></returns>
        public async Task OpenIdLogin(String id, String email, String platform)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "OpenIdLogin");
            try
            {
                // The server identifies the member by the platform name, the platform's user id
                // and the email.
                JsonObject parameters = new JsonObject();
                parameters.Add("openid_type", JsonValue.CreateStringValue(platform));
                parameters.Add("openid_uid", JsonValue.CreateStringValue(id));
                parameters.Add("openid_email", JsonValue.CreateStringValue(email));
                JsonObject response = await ApiUtility.GetResults<JsonObject>(new OpenIdLogin(parameters));

                String userticket = response.GetNamedString("ticket");
                String userid = response.GetNamedString("cus_id");
                await UpdateMemberInfo(userticket);
                RecordOpenIdAccount(id, email, platform, userid, userticket);

                String nickName = LoginData.GetInstance().NickName;
                IRandomAccessStream userImageStream = await GetUserImageStream();
                LoginSuccessEventArg arg = new LoginSuccessEventArg(nickName, userImageStream);
                LoginSuccess(arg);
            }
            catch (OpenIdIsNotExistException e)
            {
                await FileLogger.WriteLogAsync(FileLogger.Module_Api, $"BriveriaLoginManager OL OpenIdIsNotExist:{e.Message}, {e.StackTrace}");
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "OpenIdLogin");
                e.OpenidUid = id;
                e.OpenidEmail = email;
                e.OpenidType = platform;
                throw e;
            }
            catch (Exception e)
            {
                await FileLogger.WriteLogAsync(FileLogger.Module_Api, $"BriveriaLoginManager OL:{e.Message}, {e.StackTrace}");
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "OpenIdLogin");
                LoginFail(e);
                throw e;
            }
        }

        /// <summary>
        /// FB/Google Login & Norlam Login
        /// </summary>
        /// <returns></returns>
        public async Task<Boolean> RefreshLogin()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "RefreshLogin");
            // Up to three attempts. Any exception other than IncorrectResponseStatusException just
            // moves on to the next attempt. After three failures the method returns false.
            for (int i = 0; i < 3; i++)
            {
                try
                {
                    String NewTicket = await ApiUtility.GetResults<String>(new RefreshLogin());
                    await UpdateMemberInfo(NewTicket);
                    // The new ticket is stored only after the profile load succeeds, so a failed
                    // profile fetch leaves the previous ticket in place for the next attempt.
                    LoginData.GetInstance().Ticket = NewTicket;
                    LoginData.needRefresh = false;
                    return true;
                }
                catch (IncorrectResponseStatusException e)
                {
                    await FileLogger.WriteLogAsync(FileLogger.Module_Api, $"BriveriaLoginManager RL IncorrectResponseStatus:{e.Message}, {e.StackTrace}");
                    MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "RefreshLogin");
                    LoginData.GetInstance().ClearData();
                    LoginData.isLogin = false;
                    LoginData.needRefresh = false;
                    ClearLocalLoginData();
                }
                catch (Exception e)
                {
                    await FileLogger.WriteLogAsync(FileLogger.Module_Api, $"BriveriaLoginManager RL:{e.Message}, {e.StackTrace}");
                    MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "RefreshLogin");
                    continue;
                }
            }
            return false;
        }






        /// <summary>
        /// Logout  (Erase Ticket)
        /// </summary>
        /// <returns></returns>
        public async Task Logout()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "Logout");
            // A failure to erase the ticket on the server is only logged. Local logout goes ahead
            // regardless, so the user is always signed out on this device.
            try
            {
                await ApiUtility.Execute(new EraseTicket());
            }
            catch (Exception e)
            {
                await FileLogger.WriteLogAsync(FileLogger.Module_Api, $"BriveriaLoginManager LO:{e.Message}, {e.StackTrace}");
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "Logout");
            }
            LoginData.GetInstance().ClearData();
            LoginData.isLogin = false;
            ClearLocalLoginData();
            LogoutEvent?.Invoke(this, null);
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "Logout");
        }

        /// <summary>
        /// Clear Local Settings
        /// </summary>
        private void ClearLocalLoginData()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "ClearLocalLoginData");
            // Resets every key the Record methods write, with login_type returned to 0. A new key
            // added to a Record method should also be reset here.
            PropertyLocalSettings localSettings = PropertyLocalSettings.Instance;
            localSettings.Values["login_type"] = 0;
            localSettings.Values["openid_uid"] = String.Empty;
            localSettings.Values["openid_email"] = String.Empty;
            localSettings.Values["openid_type"] = String.Empty;
            localSettings.Values["HasPassword"] = false;
            localSettings.Values["Cus_id"] = String.Empty;
            localSettings.Values["ticket"] = String.Empty;
            localSettings.Values["Account"] = String.Empty;
            localSettings.Values["NickName"] = String.Empty;
            localSettings.Values["UserImageUrl"] = String.Empty;
            localSettings.Values["email"] = String.Empty;
            localSettings.Values["country"] = String.Empty;
            localSettings.Values["birthdate"] = String.Empty;
            localSettings.Values["mobile"] = String.Empty;
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "ClearLocalLoginData");
        }

        /// <summary>
        /// Local Settings
        /// </summary>
        /// <param name="Account"></param>
        /// <param name="Cus_id"></param>
        /// <param name="ticket"></param>
        public void RecordAccount(String Account, String Cus_id, String ticket)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "RecordAccount");
            PropertyLocalSettings localSettings = PropertyLocalSettings.Instance;
            // login_type 1 together with HasPassword true marks an account-and-password login.
            localSettings.Values["login_type"] = 1;
            localSettings.Values["Account"] = Account;
            localSettings.Values["HasPassword"] = true;
            localSettings.Values["Cus_id"] = Cus_id;
            localSettings.Values["ticket"] = ticket;
            localSettings.Values["NickName"] = LoginData.GetInstance().NickName;
            // Both values come from LoginData, so this must run after the profile has been loaded
            // by ticket.
            localSettings.Values["UserImageUrl"] = LoginData.GetInstance().UserImageUrl;

            // Copies email, country, birthdate and mobile from the loaded profile into settings.
            UpdateMemberInfo();
            LoginData.GetInstance().Ticket = ticket;
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "RecordAccount");
        }
        /// <summary>
        /// Local Settings
        /// </summary>
        /// <param name="Account"></param>
        /// <param name="Cus_id"></param>
        /// <param name="ticket"></param>
        public void RecordValidateLoginAccount(String Account, String Cus_id, String ticket)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "RecordValidateLoginAccount");
            PropertyLocalSettings localSettings = PropertyLocalSettings.Instance;
            // Same login_type as a password login, but HasPassword is false because the member
            // signed in with a one-time password.
            localSettings.Values["login_type"] = 1;
            localSettings.Values["Account"] = Account;
            localSettings.Values["HasPassword"] = false;
            localSettings.Values["Cus_id"] = Cus_id;
            localSettings.Values["ticket"] = ticket;
            localSettings.Values["NickName"] = LoginData.GetInstance().NickName;
            localSettings.Values["UserImageUrl"] = LoginData.GetInstance().UserImageUrl;
            // Email is written only when the profile has an "email" entry; otherwise any value
            // already stored is kept.
            if (LoginData.GetInstance().GetDictionary().ContainsKey("email"))
            {
                localSettings.Values["email"] = LoginData.GetInstance().GetDictionary()["email"];
            }

            LoginData.GetInstance().Ticket = ticket;
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "RecordValidateLoginAccount");
        }

        public void RecordOpenIdAccount(String id, String email, String platform, String Cus_id, String ticket)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "RecordOpenIdAccount");
            PropertyLocalSettings localSettings = PropertyLocalSettings.Instance;
            // Open ID logins store the platform's id, email and name so that login can be repeated
            // later, and no password is recorded.
            localSettings.Values["login_type"] = 2;
            localSettings.Values["openid_uid"] = id;
            localSettings.Values["openid_email"] = email;
            localSettings.Values["openid_type"] = platform;
            localSettings.Values["HasPassword"] = false;
            localSettings.Values["Cus_id"] = Cus_id;
            localSettings.Values["ticket"] = ticket;
            localSettings.Values["NickName"] = LoginData.GetInstance().NickName;
            localSettings.Values["UserImageUrl"] = LoginData.GetInstance().UserImageUrl;

            // For open ID logins the account comes from the loaded profile, because the caller
            // supplies no account name.
            localSettings.Values["Account"] = LoginData.GetInstance().Account;

            UpdateMemberInfo();
            LoginData.GetInstance().Ticket = ticket;
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "RecordOpenIdAccount");
        }

        /// <summary>
        /// Writes profile fields from LoginData into settings. Country, birthdate and mobile are
        /// always overwritten, while email is only updated when present.
        /// </summary>
        private void UpdateMemberInfo()
        {
            PropertyLocalSettings localSettings = PropertyLocalSettings.Instance;
            if (LoginData.GetInstance().GetDictionary().ContainsKey("email"))
            {
                localSettings.Values["email"] = LoginData.GetInstance().GetDictionary()["email"];
            }
            localSettings.Values["country"] = LoginData.GetInstance().Country;
            localSettings.Values["birthdate"] = LoginData.GetInstance().Birthday;
            localSettings.Values["mobile"] = LoginData.GetInstance().Mobile;
        }

        /// <summary>
        /// Replaces the whole profile dictionary in the LoginData singleton with the server's
        /// result for this ticket. An exception from the call leaves the old dictionary as it was.
        /// </summary>
        private async Task UpdateMemberInfo(String ticket)
        {
            LoginData data = LoginData.GetInstance();
            Dictionary<String, String> dictionary = await ApiUtility.GetResults<Dictionary<String, String>>(new GetUserDataByTicket(ticket));
            data.SetDictionary(dictionary);
        }

        private void LoginSuccess(LoginSuccessEventArg arg)
        {
            LoginData.isLogin = true;
            LoginSuccessEvent?.Invoke(this, arg);
        }

        /// <summary>
        /// If the registration call fails, a background task is scheduled with a 15-minute time
        /// trigger, set to repeat, so the message-center update is tried again later.
        /// </summary>
        private async void UpdateMessageCenter()
        {
            try
            {
                //登入成功後，用 AP 程式去更新讀取MessageCenter
                await ApiUtility.Execute(new RegisterAccountApi());
            }
            catch (Exception e)
            {
                await FileLogger.WriteLogAsync(FileLogger.Module_Api, $"BriveriaLoginManager UM:{e.Message}, {e.StackTrace}");
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "UpdateMessageCenter");
                BackgroundTaskManager manager = new BackgroundTaskManager();
                manager.AddUpdateMsgCenterTask(new TimeTrigger(15, false));
            }
        }

        private void LoginFail(Exception e)
        {
            LoginFailEvent?.Invoke(this, e);
        }


        /// <summary>
        /// Get User Image(Modify Member's Image,Not Use Image)
        /// </summary>
        /// <returns></returns>
        public async Task<IRandomAccessStream> GetUserImageStream()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "GetUserImageStream");
            // Sets a 15-second limit on the avatar fetch.
            using (var cts = new CancellationTokenSource(TimeSpan.FromSeconds(15)))
            {
                try
                {
                    Uri uri = new Uri(String.Format(Params.CountryParams.RegionCode.CurrentRegion.AccountURL, MSGSetting.MSG_isDev) + "/utilities/pic.ashx?s=medium&f=");
                    // The double await unwraps the Task<Task<IRandomAccessStream>> that StartNew
                    // returns for an async lambda. The token only stops the work if it is
                    // cancelled before it starts.
                    var resultStream = await await Task.Factory.StartNew(async () =>
                    {
                        return await CompareImageWithDedault(uri, LoginData.GetInstance().UserImageUrl);
                    }, cts.Token);
                    // If the fetch took longer than 15 seconds, the result is dropped here. The
                    // resulting exception is caught below and null is returned.
                    cts.Token.ThrowIfCancellationRequested();
                    MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "GetUserImageStream");
                    return resultStream;
                }
                catch (Exception e)
                {
                    await FileLogger.WriteLogAsync(FileLogger.Module_Api, $"BriveriaLoginManager UIm:{e.Message}, {e.StackTrace}");
                    MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "GetUserImageStream");
                    return null;
                }
            }
        }

        /// <summary>
        /// Get User Image(Modify Member's Image,Not Use Image)
        /// </summary>
        /// <returns></returns>
        public async Task<IRandomAccessStream> GetUserImageStream_Back()
        {
            // Same lookup as GetUserImageStream, but with no time limit and no separate task.
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "GetUserImageStream_Back");
            try
            {
                Uri uri = new Uri(String.Format(Params.CountryParams.RegionCode.CurrentRegion.AccountURL, MSGSetting.MSG_isDev) + "/utilities/pic.ashx?s=medium&f=");
                var resultStream = await CompareImageWithDedault(uri, LoginData.GetInstance().UserImageUrl);
                MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "GetUserImageStream_Back");
                return resultStream;
            }
            catch (Exception e)
            {
                await FileLogger.WriteLogAsync(FileLogger.Module_Api, $"BriveriaLoginManager UIm:{e.Message}, {e.StackTrace}");
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "GetUserImageStream_Back");
                return null;
            }
        }

        /// <summary>
        /// Downloads two images: the base URL with the id appended and the base URL alone, then
        /// compares them byte for byte through Base64. If they are identical, the stream from the
        /// bare URL is returned; otherwise the stream for the appended id is returned. Any download
        /// or read error gives null.
        /// </summary>
        private async Task<IRandomAccessStream> CompareImageWithDedault(Uri uri, String id)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "CompareImageWithDedault");
            try
            {
                // A null uri gives just the id as the URL string, which fails here and is handled
                // by the catch.
                IRandomAccessStreamWithContentType defaultStreamImage = await RandomAccessStreamReference.CreateFromUri(new Uri(uri?.ToString() + id)).OpenReadAsync();
                IRandomAccessStreamWithContentType streamImage = await RandomAccessStreamReference.CreateFromUri(uri).OpenReadAsync();
                byte[] dBytes = await StreamToByteArrayAsync(defaultStreamImage);
                String bs64String = Convert.ToBase64String(dBytes);
                byte[] bytes = await StreamToByteArrayAsync(streamImage);
                // Equal Base64 strings mean equal byte arrays, so this is a full content
                // comparison of the two images.
                if (bs64String.Equals(Convert.ToBase64String(bytes)))
                {
                    bs64String = null;
                    MetroEventSource.Log.FunctionReturn(ClassName, 0, "CompareImageWithDedault");
                    return streamImage;
                }
                MetroEventSource.Log.FunctionReturn(ClassName, 1, "CompareImageWithDedault");
                return defaultStreamImage;
            }
            catch (Exception e)
            {
                await FileLogger.WriteLogAsync(FileLogger.Module_Api, $"BriveriaLoginManager UIm:{e.Message}, {e.StackTrace}");
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "CompareImageWithDedault");
                MetroEventSource.Log.FunctionReturn(ClassName, -1, "CompareImageWithDedault");
                return null;
            }
        }

        private async Task<byte[]> StreamToByteArrayAsync(IRandomAccessStream stream)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "StreamToByteArrayAsync");
            // Reads from position 0 whatever the stream's current position, so a stream that was
            // already read can still be copied completely.
            using (DataReader reader = new DataReader(stream.GetInputStreamAt(0)))
            {
                // Loads the whole stream into the reader at once. Its size is cast to 32 bits, and
                // the array gets the same size so ReadBytes fills it exactly.
                await reader.LoadAsync((UInt32)stream.Size);
                var bytes = new byte[stream.Size];
                reader.ReadBytes(bytes);
                MetroEventSource.Log.FunctionReturn(ClassName, 0, "StreamToByteArrayAsync");
                return bytes;
            }
        }

        /// <summary>
        /// Builds a JSON snapshot of the current LoginData fields through dynamic JObject members.
        /// Some names differ from the source: Region holds Country, CusId holds CusID and
        /// Profession holds Professional.
        /// </summary>
        public JObject GetUserData()
        {
            dynamic result = new JObject();
            LoginData data = LoginData.GetInstance();
            result.Ticket = data.Ticket;
            result.Account = data.Account;
            result.NickName = data.NickName;
            result.FirstName = data.FirstName;
            result.LastName = data.LastName;
            result.EMail = data.EMail;
            result.UserImageUrl = data.UserImageUrl;
            result.Birthday = data.Birthday;
            result.Address = data.Address;
            result.City = data.City;
            result.StateId = data.StateId;
            result.Region = data.Country;
            result.CusId = data.CusID;
            result.Mobile = data.Mobile;
            result.Phone = data.Phone;
            result.Zipcode = data.Zipcode;
            result.Education = data.Education;
            result.Profession = data.Professional;
            return result;
        }
    }
}
