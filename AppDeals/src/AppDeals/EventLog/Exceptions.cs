using System;
using System.Diagnostics.Tracing;
using System.Runtime.CompilerServices;

namespace AppDeals.EventLog
{
	/// <summary>
	/// Carries the HTTP status of a failed Windows Runtime request along with the message.
	/// </summary>
	public class HttpResponseException : Exception
	{
		public Windows.Web.Http.HttpStatusCode StatusCode { get; private set; }

		public HttpResponseException(Windows.Web.Http.HttpStatusCode statuscode, string message)
			: base(message)
		{
			// Constructing the exception traces an entry and exit pair under event 6.
			MetroEventSource.Log.FunctionInAndOut("HttpResponseException", InAndOut.In);
			StatusCode = statuscode;
			MetroEventSource.Log.FunctionInAndOut("HttpResponseException", InAndOut.Out);
		}
	}

	public class IncorrectResponseStatusException : Exception
	{
		public string StatusCode { get; private set; }

		/// <summary>
		/// The constructor without arguments leaves StatusCode null.
		/// </summary>
		public IncorrectResponseStatusException()
			: base()
		{
			// no logging here, because in the catch block of main phase
		}

		public IncorrectResponseStatusException(string statuscode, string message)
			: base(message)
		{
			MetroEventSource.Log.FunctionInAndOut("IncorrectResponseStatusException", InAndOut.In);
			StatusCode = statuscode;
			MetroEventSource.Log.FunctionInAndOut("IncorrectResponseStatusException", InAndOut.Out);
		}
	}

	public class SuspensionManagerException : Exception
	{
		public SuspensionManagerException()
		{
			// no logging here, because in the catch block of main phase
		}

		/// <summary>
		/// Wraps the cause as the inner exception under a fixed message.
		/// </summary>
		public SuspensionManagerException(Exception e)
			: base("SuspensionManager failed", e)
		{
			// no logging here, because in the catch block of main phase
		}
	}

	/// <summary>
	/// An exception which is thrown when the Device ID is not found.
	/// </summary>
	public class DeviceIdNotFoundException : Exception
	{
		public string StatusCode { get; private set; }

		public DeviceIdNotFoundException(string statuscode, string message)
			: base(message)
		{
			MetroEventSource.Log.FunctionInAndOut("DeviceIdNotFoundException", InAndOut.In);
			StatusCode = statuscode;
			MetroEventSource.Log.FunctionInAndOut("DeviceIdNotFoundException", InAndOut.Out);
		}
	}

	/// <summary>
	/// An exception which is thrown when the Device ID has already registered.
	/// </summary>
	public class DeviceIdAlreadyRegisteredException : Exception
	{
		public string StatusCode { get; private set; }

		public DeviceIdAlreadyRegisteredException(string statuscode, string message)
			: base(message)
		{
			MetroEventSource.Log.FunctionInAndOut("DeviceIdAlreadyRegisteredException", InAndOut.In);
			StatusCode = statuscode;
			MetroEventSource.Log.FunctionInAndOut("DeviceIdAlreadyRegisteredException", InAndOut.Out);
		}
	}

	/// <summary>
	/// No response data exception.
	/// </summary>
	public class NoDataException : Exception
	{
		/// <summary>
		/// Thrown when a response has no data; it carries only a message.
		/// </summary>
		public NoDataException() : base() { }
		public NoDataException(string message) : base(message) { }
	}

	/// <summary>
	/// When OpenId is not existed but access token id relogin again successfully.
	/// </summary>
	public class OpenIdIsNotExistException : Exception
	{
		/// <summary>
		/// These fields are not set by either constructor and stay null until the thrower assigns
		/// them.
		/// </summary>
		public string OpenidUid;
		public string OpenidEmail;
		public string OpenidType;
		public OpenIdIsNotExistException() : base() { }
		public OpenIdIsNotExistException(string message) : base(message) { }
	}

}
