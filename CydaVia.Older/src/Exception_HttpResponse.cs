/*
 * Defines the exception types the app throws for HTTP and service failures. HttpResponseException
 * carries a Windows.Web.Http status code, while the device-id and incorrect-status exceptions
 * carry the status as a string. Their constructors log entry and exit through MetroEventSource.
 */
using Windows.Web.Http;

namespace CydaVia
{
    public class HttpResponseException : System.Exception
    {
        public HttpStatusCode StatusCode { get; private set; }

        public HttpResponseException(HttpStatusCode statuscode, string message) : base(message)
        {
            MetroEventSource.Log.FunctionInAndOut(nameof(HttpResponseException), InAndOut.In);
            StatusCode = statuscode;
            MetroEventSource.Log.FunctionInAndOut(nameof(HttpResponseException), InAndOut.Out);
        }
    }
    public class IncorrectResponseStatusException : System.Exception
    {
        /// <summary>
        /// Stays null when the parameterless constructor is used.
        /// </summary>
        public string StatusCode { get; private set; }

        public IncorrectResponseStatusException()
        {
        }

        public IncorrectResponseStatusException(string statuscode, string message) : base(message)
        {
            MetroEventSource.Log.FunctionInAndOut(nameof(IncorrectResponseStatusException), InAndOut.In);
            StatusCode = statuscode;
            MetroEventSource.Log.FunctionInAndOut(nameof(IncorrectResponseStatusException), InAndOut.Out);
        }
    }

    public class SuspensionManagerException : System.Exception
    {
        public SuspensionManagerException() { }
        /// <summary>
        /// Keeps the failure as InnerException under a fixed message, so the original stack trace
        /// stays reachable.
        /// </summary>
        public SuspensionManagerException(System.Exception e): base("SuspensionManager failed", e)
        {

        }
    }
    public class DeviceIdNotFoundException : System.Exception
    {
        public string StatusCode { get; private set; }
        public DeviceIdNotFoundException(string statuscode, string message) : base(message)
        {
            MetroEventSource.Log.FunctionInAndOut(nameof(DeviceIdNotFoundException), InAndOut.In);
            StatusCode = statuscode;
            MetroEventSource.Log.FunctionInAndOut(nameof(DeviceIdNotFoundException), InAndOut.Out);
        }
    }
    public class DeviceIdAlreadyRegisteredException : System.Exception
    {
        public string StatusCode { get; private set; }
        public DeviceIdAlreadyRegisteredException(string statuscode, string message) : base(message)
        {
            MetroEventSource.Log.FunctionInAndOut(nameof(DeviceIdAlreadyRegisteredException), InAndOut.In);
            StatusCode = statuscode;
            MetroEventSource.Log.FunctionInAndOut(nameof(DeviceIdAlreadyRegisteredException), InAndOut.Out);
        }
    }
    /// <summary>
    /// Carries only a message and no status code.
    /// </summary>
    public class NoDataException : System.Exception
    {
        public NoDataException()
        {
        }

        public NoDataException(string message) : base(message)
        {
        }
    }
    /// <summary>
    /// No constructor sets the three public OpenId fields; whoever throws it has to assign them
    /// after construction, and otherwise they stay null.
    /// </summary>
    public class OpenIdIsNotExistException : System.Exception
    {
        public string OpenidUid;
        public string OpenidEmail;
        public string OpenidType;
        public OpenIdIsNotExistException()
        {
        }

        public OpenIdIsNotExistException(string message) : base(message)
        {
        }
    }
}
