/*
 * Exception carrying a string status code next to its message. Its constructor sets StatusCode and
 * logs entry and exit events.
 */
using System;

namespace CydaVia
{
    public class DeviceIdNotFoundException : Exception
    {
        public string StatusCode { get; private set; }
        public DeviceIdNotFoundException(string statuscode, string message) : base(message)
        {
            MetroEventSource.Log.FunctionInAndOut("DeviceIdNotFoundException", InAndOut.In, ".ctor");
            StatusCode = statuscode;
            MetroEventSource.Log.FunctionInAndOut("DeviceIdNotFoundException", InAndOut.Out, ".ctor");
        }
    }
}
