/*
 * Sends the offer-impression call to a local HttpListener that answers two requests in turn, and
 * checks both the query it sends and how it reads each reply body.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using RalraLor.Dropbox;
using Xunit;

namespace Tests.CalveVio
{
    [Collection("RalraLor")]
    public class DropboxApiTests
    {
        private static void SetStatic(string field, object value) =>
            typeof(DropboxAPI).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);

        private static object GetStatic(string field) =>
            typeof(DropboxAPI).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        [Fact]
        public async Task OfferImpressionCarriesTheDeviceUuidAndNeedsAnOkBody()
        {
            // A TcpListener bound to port 0 gets a free port from the OS; it is stopped so the
            // HttpListener can take that port.
            int port;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            using var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            string[] bodies = { "ok", "OK" };
            string[] queries = new string[2];
            // Serves exactly two requests, in order, and records the query string of each one.
            var server = Task.Run(async () =>
            {
                for (int i = 0; i < bodies.Length; i++)
                {
                    var ctx = await listener.GetContextAsync();
                    queries[i] = ctx.Request.Url.Query;
                    byte[] body = Encoding.UTF8.GetBytes(bodies[i]);
                    ctx.Response.OutputStream.Write(body, 0, body.Length);
                    ctx.Response.Close();
                }
            });

            // The URL and GUID are static, so their old values are saved here and put back in
            // finally, leaving the other tests in the collection unaffected.
            object url = GetStatic("_promoteUrl"), guid = GetStatic("_currentGUID");
            try
            {
                SetStatic("_promoteUrl", $"http://127.0.0.1:{port}/partners/log_offer_impression?event=hello_splash&ref=");
                SetStatic("_currentGUID", "3f2a9c1e-uuid");

                Assert.True(await DropboxAPI.SendOfferImpressionAPI(true));
                // The second reply is "OK", and the call returns false for it, so only the
                // lowercase body counts as success.
                Assert.False(await DropboxAPI.SendOfferImpressionAPI(true));
                await server.WaitAsync(TimeSpan.FromSeconds(10));
                Assert.Equal("?event=hello_splash&ref=3f2a9c1e-uuid", queries[0]);
            }
            finally
            {
                SetStatic("_promoteUrl", url);
                SetStatic("_currentGUID", guid);
            }
        }
    }
}
