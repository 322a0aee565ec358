/*
 * Exception that carries an HTTP status as a Windows.Web.Http.HttpStatusCode. A second constructor
 * accepts a System.Net.HttpStatusCode and converts it, so callers on either HTTP stack can raise
 * it.
 */
using Windows.Web.Http;

namespace CydaVia
{
    public class HttpResponseException : System.Exception
    {
        public HttpStatusCode StatusCode { get; private set; }
        public HttpResponseException(HttpStatusCode statuscode, string message) : base(message)
        {
            MetroEventSource.Log.FunctionInAndOut("HttpResponseException", InAndOut.In, ".ctor");
            StatusCode = statuscode;
            MetroEventSource.Log.FunctionInAndOut("HttpResponseException", InAndOut.Out, ".ctor");
        }

        public HttpResponseException(System.Net.HttpStatusCode statuscode, string message)
            : base(message)
        {
            MetroEventSource.Log.FunctionInAndOut("HttpResponseException", InAndOut.In, ".ctor");
            // The cast keeps the numeric value, and both enums use the standard status numbers, so
            // System.Net's NotFound (404) becomes Windows.Web.Http's NotFound (404).
            StatusCode = (HttpStatusCode)statuscode;
            MetroEventSource.Log.FunctionInAndOut("HttpResponseException", InAndOut.Out, ".ctor");
        }
    }
}
