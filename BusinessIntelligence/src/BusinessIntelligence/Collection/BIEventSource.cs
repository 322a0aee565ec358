/*
 * Emits tracing events under the provider name BI.Collection through one shared EventSource
 * instance. The events record method entry and exit, return numbers, exceptions and inner
 * parameter values. Each method fills the caller's member name automatically through
 * CallerMemberName. Each Message template places that name as the method in the logged text.
 */
using System;
using System.Diagnostics.Tracing;
using System.Runtime.CompilerServices;

namespace BusinessIntelligence.Collection
{
    [EventSource(Name = "BI.Collection", Guid = "d5c464e9-1c60-45b8-a6d5-f460d2514fdf")]
    public class BIEventSource : EventSource
    {
        /// <summary>
        /// The default Lazy constructor creates the single EventSource on the first read of
        /// Instance.
        /// </summary>
        private static Lazy<BIEventSource> lazyObj = new Lazy<BIEventSource>();
        public static BIEventSource Instance { get { return lazyObj.Value; } }

        /// <summary>
        /// Each event ID here must equal the number passed to WriteEvent, and the WriteEvent
        /// arguments must follow the parameter order. Otherwise EventSource reports a mismatch. In
        /// this template {0} is the class, {2} the method and {1} the in/out value.
        /// </summary>
        [Event(3806, Message = "<{0}><{2}()><{1}>")]
        public void FunctionInAndOut(string ClassName, BIInAndOut inandout, [CallerMemberName] string FunctionName = null)
        {
            WriteEvent((int)3806, ClassName, inandout, FunctionName);
        }

        [Event(3807, Message = "<{0}><{2}()><Return{1}>")]
        public void FunctionReturn(string ClassName, int ReturnNum = 0, [CallerMemberName] string FunctionName = null)
        {
            WriteEvent((int)3807, ClassName, ReturnNum, FunctionName);
        }

        [Event(3808, Message = "<{0}><{3}()><Exception><{1}><{2}>")]
        public void FunctionException(string ClassName, string ErrorMessage, string ErrorStackTrace, [CallerMemberName] string FunctionName = null)
        {
            WriteEvent((int)3808, ClassName, ErrorMessage, ErrorStackTrace, FunctionName);
        }

        [Event(3809, Message = "<{0}><{2}()><{1}>")]
        public void FunctionInner(string ClassName, string ParameterValue, [CallerMemberName] string FunctionName = null)
        {
            WriteEvent((int)3809, ClassName, ParameterValue, FunctionName);
        }



    }
}
