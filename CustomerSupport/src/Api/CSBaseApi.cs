using System.Threading.Tasks;
using CydaVia.Api;

namespace CustomerSupport.Api
{
    /// <summary>
    /// Base of the customer-support API clients: CydaVia's BaseApi transport, plus GetResults,
    /// which runs one client and returns its data cast to T.
    /// </summary>
    public abstract class CSBaseApi : BaseApi
    {
        public static async Task<T> GetResults<T>(CSBaseApi api)
        {
            await api.Start();
            return (T)api.GetData();
        }
    }
}
