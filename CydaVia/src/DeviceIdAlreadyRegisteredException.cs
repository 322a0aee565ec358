/*
 * Exception that carries a string status code alongside its message. The constructor stores the
 * code in StatusCode and logs its entry and exit through MetroEventSource.
 */
using System;

namespace CydaVia
{
    public class DeviceIdAlreadyRegisteredException : Exception
    {
        public string StatusCode { get; private set; }
        public DeviceIdAlreadyRegisteredException(string statuscode, string message) : base(message)
        {
            MetroEventSource.Log.FunctionInAndOut("DeviceIdAlreadyRegisteredException", InAndOut.In, ".ctor");
            StatusCode = statuscode;
            MetroEventSource.Log.FunctionInAndOut("DeviceIdAlreadyRegisteredException", InAndOut.Out, ".ctor");
        }
    }

}
