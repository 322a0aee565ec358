/*
 * Defines an EventSource whose shared static Log instance is the logging sink used by the callback
 * handlers; each method writes one event whose message template combines class name, function name
 * and a value.
 */
using System;
using System.Runtime.CompilerServices;
using System.Diagnostics.Tracing;

namespace ZenveBex
{
    [EventSource(Name = "Briveria Support")]
    public class MetroEventSource : EventSource
    {
        public static MetroEventSource Log = new MetroEventSource();

        /// <summary>
        /// Placeholders index the method parameters, so {2} is FunctionName and {1} the InAndOut
        /// value.
        /// </summary>
        [Event(6, Message = "<{0}><{2}()><{1}>")]
        public void FunctionInAndOut(string ClassName, InAndOut inandout, [CallerMemberName] string FunctionName = null)
        {
            // The id and argument order passed to WriteEvent must match the Event attribute and
            // the parameter list, or the event's fields will not line up.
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

        /// <summary>
        /// For example FunctionInner("A", "x", "OnEvent") renders
        /// "&lt;A&gt;&lt;OnEvent()&gt;&lt;x&gt;"; when the name is omitted, CallerMemberName fills
        /// in the calling method.
        /// </summary>
        [Event(9, Message = "<{0}><{2}()><{1}>")]
        public void FunctionInner(string ClassName, string ParameterValue, [CallerMemberName] string FunctionName = null)
        {
            WriteEvent(9, ClassName, ParameterValue, FunctionName);
        }
    }
}
