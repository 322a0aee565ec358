/*
 * Defines a trace EventSource with four events: method entry and exit, return codes, exceptions
 * and inner values. CallerMemberName fills in the calling method's name, and callers share the
 * single Log instance.
 */
using CydaVia.Params;
using System;
using System.Diagnostics.Tracing;
using System.Runtime.CompilerServices;

namespace CydaVia
{
    public enum InAndOut
    {
        In,
        Out
    }

    [EventSource(Name="Briveria Support")]
    public class MetroEventSource:EventSource
    {
        public static MetroEventSource Log = new MetroEventSource();

        /// <summary>
        /// The event id must match the first WriteEvent argument, and the placeholders index the
        /// parameters in order, so {2} is FunctionName and {1} is the In or Out value.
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

        [Event(8, Message="<{0}><{3}()><Exception><{1}><{2}>")]
        public void FunctionException(string ClassName, string ErrorMessage, string ErrorStackTrace, [CallerMemberName]string FunctionName = null)
        {
            WriteEvent(8, ClassName, ErrorMessage, ErrorStackTrace,FunctionName);
        }


        [Event(9, Message = "<{0}><{2}()><{1}>")]
        public void FunctionInner(string ClassName, string ParameterValue, [CallerMemberName] string FunctionName = null)
        {
            WriteEvent(9, ClassName, ParameterValue, FunctionName);
        }

    }

}
