/*
 * Defines an EventSource provider with four trace events that record a method's entry and exit,
 * its return codes, its exceptions and its intermediate values, all reached through the shared Log
 * instance. Each method passes its arguments to WriteEvent under the same id as its Event
 * attribute, and CallerMemberName lets the compiler fill FunctionName with the calling member's
 * name.
 */
using System;
using System.Diagnostics.Tracing;
using System.Runtime.CompilerServices;

namespace WpfApp1.CydaVia
{
    /// <summary>
    /// Registers the event provider under this name, so trace listeners must subscribe to "Briveria
    /// Support" to receive these events.
    /// </summary>
    [EventSource(Name = "Briveria Support")]
    public class MetroEventSource : EventSource
    {
        /// <summary>
        /// Single shared instance that callers such as UWPLog write through.
        /// </summary>
        public static MetroEventSource Log = new MetroEventSource();

        /// <summary>
        /// The Message placeholders index the parameters in order, so {2} is FunctionName and {1}
        /// is the in or out marker.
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
