/*
 * Declares a second event source with a static Log instance. Its four events record entry and
 * exit, return codes, exceptions and free-form values for a class and member.
 */
using System;
using System.Runtime.CompilerServices;
using System.Diagnostics.Tracing;

namespace AppDeals.EventLog
{
	[EventSource(Name="Briveria Support")]
	public class MetroEventSource : EventSource
	{
		public static MetroEventSource Log = new MetroEventSource();

		/// <summary>
		/// In each Message template the numbers index the parameters in order, so {2} here is
		/// FunctionName. CallerMemberName fills it with the calling member's name when no value is
		/// passed.
		/// </summary>
		[Event(6, Message = "<{0}><{2}()><{1}>")]
		public void FunctionInAndOut(string ClassName, InAndOut inandout, [CallerMemberName] string FunctionName = null)
		{
			WriteEvent(6, ClassName, inandout, FunctionName);
		}

		[Event(7, Message = "<{0}><{2}()><Return{1}>")]
		public void FunctionReturn(string ClassName, int ReturnNum = 0, [CallerMemberName] string FunctionName = null)
		{
			WriteEvent(7, ClassName, ReturnNum, FunctionName);
		}

		[Event(8, Message = "<{0}><{3}()><Exception><{1}><{2}>")]
		public void FunctionException(string ClassName, string ErrorMessage, string ErrorStackTrace, [CallerMemberName] string FunctionName = null)
		{
			WriteEvent(8, ClassName, ErrorMessage, ErrorStackTrace, FunctionName);
		}

		[Event(9, Message = "<{0}><{2}()><{1}>")]
		public void FunctionInner(string ClassName, string ParameterValue, [CallerMemberName] string FunctionName = null)
		{
			WriteEvent(9, ClassName, ParameterValue, FunctionName);
		}
	}
}
