namespace CydaVia.Api.MemberCenter
{
    /// <summary>
    /// GetSSOLoginURL for a China (CHN) account: the same call on the China account server.
    /// </summary>
    public class GetSSOLoginURLCN : GetSSOLoginURL
    {
        public GetSSOLoginURLCN(string ticket, string oldUrl) : base(ticket, oldUrl)
        {
        }

        public override string GetApiUrl()
        {
            return string.Format(URLGetter.GetURL("URL_ChinaAccountApiURL"), MSGSetting.MSG_isDev) + URLGetter.GetURL("URL_GetUserDataByTicket");
        }
    }
}
