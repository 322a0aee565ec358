using System.Diagnostics.Tracing;
using System.Runtime.CompilerServices;


namespace CydaVia
{
    /// <summary>
    /// This class defines the ETW events that are logged by this sample. 
    /// To learn more about defining events using the System.Diagnostics.Tracing.EventSource class see the MSDN documentation at 
    /// http://msdn.microsoft.com/en-us/library/system.diagnostics.tracing.eventsource.aspx
    /// </summary>
    [EventSource(Name = "Briveria Support")]
    public class MetroEventSource : EventSource
    {
        /// <summary>
        /// A single shared instance; EventSource instances should not be created once per use.
        /// </summary>
        public static MetroEventSource Log = new MetroEventSource();

        /// <summary>
        /// Log that the Function begin or out.
        /// </summary>
        /// <param name="FunctionName">Which function should be record, this parameter is set automatically by compiler.</param>
        [Event(6, Message = "<{0}><{2}()><{1}>")]
        public void FunctionInAndOut(string ClassName, InAndOut inandout, [CallerMemberName] string FunctionName = null)
        {
            // The enum argument goes through the object[] WriteEvent overload, which is slower
            // than the typed ones.
            WriteEvent(6, ClassName, inandout, FunctionName);
        }
        /// <summary>
        /// Log that the Function return a value.
        /// </summary>
        /// <param name="FunctionName">Which function should be record, this parameter is set automatically by compiler.</param>
        /// <param name="ReturnNum">Return value</param>
        [Event(7, Message = "<{0}><{2}()><Return{1}>")]
        public void FunctionReturn(string ClassName, int ReturnNum = 0, [CallerMemberName] string FunctionName = null)
        {
            WriteEvent(7, ClassName, ReturnNum, FunctionName);
        }

        /// <summary>
        /// Log that the Function catch a Exception.
        /// </summary>
        /// <param name="FunctionName">Which function should be record, this parameter is set automatically by compiler.</param>
        /// <param name="ErrorMessage">Exception message.</param>
        /// <param name="ErrorStackTrace">Exception StackTrace.</param>
        [Event(8, Message = "<{0}><{3}()><Exception><{1}><{2}>")]
        public void FunctionException(string ClassName, string ErrorMessage, string ErrorStackTrace, [CallerMemberName] string FunctionName = null)
        {
            WriteEvent(8, ClassName, ErrorMessage, ErrorStackTrace, FunctionName);
        }

        /// <summary>
        /// Log that the Function have a parameter.
        /// </summary>
        /// <param name="FunctionName">Which function should be record, this parameter is set automatically by compiler.</param>
        /// <param name="ParameterValue">The value of function parameter.</param>
        [Event(9, Message = "<{0}><{2}()><{1}>")]
        public void FunctionInner(string ClassName, string ParameterValue, [CallerMemberName] string FunctionName = null)
        {
            WriteEvent(9, ClassName, ParameterValue, FunctionName);
        }

        /// <summary>
        /// The name of the calling member, for the FunctionName argument of the events.
        /// </summary>
        public static string GetCaller([CallerMemberName] string caller = null)
        {
            return caller;
        }


    }
}
