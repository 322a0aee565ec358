/*
 * Publishes trace events through a single shared EventSource instance. Each method writes one
 * event: entry or exit, a return value, an exception or an inner parameter value. Each carries the
 * class name and the caller's method name, which CallerMemberName fills in. Logger uses
 * FunctionException when a file write fails.
 */
using System;
using System.Diagnostics.Tracing;
using System.Runtime.CompilerServices;

namespace RalraLor
{
    namespace CydaVia
    {
        [EventSource(Name = "Briveria Support")]
        public class MetroEventSource : EventSource
        {
            public static MetroEventSource Log = new MetroEventSource();

            /// <summary>
            /// In the message template, {2} is the function name, so an entry event renders as
            /// "&lt;Class&gt;&lt;Func()&gt;&lt;In&gt;".
            /// </summary>
            [Event(6, Message = "<{0}><{2}()><{1}>")]
            public void FunctionInAndOut(String ClassName, InAndOut inandout, [CallerMemberName] String FunctionName = null)
            {
                // EventSource maps WriteEvent arguments by position, so the id must match the
                // Event attribute and the arguments must follow the parameter order.
                this.WriteEvent(6, ClassName, inandout, FunctionName);
            }

            /// <summary>
            /// ReturnNum defaults to 0, which renders as "Return0".
            /// </summary>
            [Event(7, Message = "<{0}><{2}()><Return{1}>")]
            public void FunctionReturn(String ClassName, int ReturnNum = 0, [CallerMemberName]String FunctionName = null)
            {
                this.WriteEvent(7, ClassName, ReturnNum, FunctionName);
            }

            /// <summary>
            /// Placeholder {3} is the function name, placed before the message {1} and the stack
            /// trace {2}.
            /// </summary>
            [Event(8, Message = "<{0}><{3}()><Exception><{1}><{2}>")]
            public void FunctionException(String ClassName, String ErrorMessage, String ErrorStackTrace, [CallerMemberName]String FunctionName = null)
            {
                this.WriteEvent(8, ClassName, ErrorMessage, ErrorStackTrace, FunctionName);
            }

            [Event(9, Message = "<{0}><{2}()><{1}>")]
            public void FunctionInner(String ClassName, String ParameterValue, [CallerMemberName]String FunctionName = null)
            {
                this.WriteEvent(9, ClassName, ParameterValue, FunctionName);
            }
        }
    }
}
