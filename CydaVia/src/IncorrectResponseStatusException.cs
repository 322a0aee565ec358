/*
 * Exception with a string status code. The parameterless constructor leaves StatusCode null and
 * the default message, while the two-argument one sets both and logs.
 */
using System;

namespace CydaVia
{
    public class IncorrectResponseStatusException : Exception
    {
        public string StatusCode { get; private set; }

        public IncorrectResponseStatusException()
        {
        }

        public IncorrectResponseStatusException(string statuscode, string message)
            : base(message)
        {
            MetroEventSource.Log.FunctionInAndOut("IncorrectResponseStatusException", InAndOut.In, ".ctor");
            StatusCode = statuscode;
            MetroEventSource.Log.FunctionInAndOut("IncorrectResponseStatusException", InAndOut.Out, ".ctor");
        }
    }
}
