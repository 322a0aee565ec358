/*
 * Receives feature callbacks from the context-sensing service and only logs them through
 * MetroEventSource; none of the three handlers changes any state or returns anything. Each handler
 * writes a general line first and then picks a more specific line with a switch on the error type,
 * the event type or the feature type. Each handler body sits inside a try/catch that logs the
 * exception message, so no exception from a callback ever reaches the service that invoked it.
 */
using System;
using ContextSensingClient;
using WpfApp1.CydaVia;

namespace CalbeLor
{
    internal class FeatureCallback : IFeatureCallback
    {
        /// <summary>
        /// Passed as the first argument of every log call, so every entry from these callbacks
        /// carries the same source tag.
        /// </summary>
        private const string ClassName = "SysTrayContext_FeatureCallback";

        private Logger logger = new Logger();

        /// <summary>
        /// Logs the error description and its type, then adds one line chosen by the error type.
        /// Reading state.Description on a null state throws, and the catch below logs that.
        /// </summary>
        public void OnError(FeatureType featureType, Error state)
        {
            try
            {
                MetroEventSource.Log.FunctionInner(ClassName, "OnError - Received error [" + state.Description + "] from service", "OnError");
                MetroEventSource.Log.FunctionInner(ClassName, string.Format("ErrorType= {0}, State = {1}, ErrorType = {2}", state.ErrorType, state.ToString(), state.ErrorType.ToString()), "OnError");
                switch (state.ErrorType)
                {
                    // Both unavailable and not-responding errors fall into one branch and produce
                    // the same message.
                    case ErrorType.ServiceNotAvailable:
                    case ErrorType.ServiceNotRespond:
                        MetroEventSource.Log.FunctionInner(ClassName, "ErrorType.ServiceStopped/Unavailable [" + state.ErrorType.ToString() + "]", "OnError");
                        break;
                    case ErrorType.ServiceInProgress:
                        MetroEventSource.Log.FunctionInner(ClassName, "ErrorType.ServiceRecoveryInProgress [" + state.ErrorType.ToString() + "]", "OnError");
                        break;
                    case ErrorType.SetOptionFailed:
                        MetroEventSource.Log.FunctionInner(ClassName, "Setting Option for [" + featureType + "] Failed", "OnError");
                        break;
                    // Any other error type is logged by feature instead; a feature outside the
                    // four listed cases gets no second line.
                    default:
                        switch (featureType)
                        {
                            case FeatureType.LOCK:
                                MetroEventSource.Log.FunctionInner(ClassName, "default - FeatureType.LOCK [" + state.ErrorType.ToString() + "]", "OnError");
                                break;
                            case FeatureType.WAKE:
                                MetroEventSource.Log.FunctionInner(ClassName, "default - FeatureType.WAKE [" + state.ErrorType.ToString() + "]", "OnError");
                                break;
                            case FeatureType.NOLOCKONPRESENCE:
                                MetroEventSource.Log.FunctionInner(ClassName, "default - FeatureType.NOLOCKONPRESENCE [" + state.ErrorType.ToString() + "]", "OnError");
                                break;
                            case FeatureType.ADAPTIVEDIMMING:
                                MetroEventSource.Log.FunctionInner(ClassName, "default - FeatureType.ADAPTIVEDIMMING [" + state.ErrorType.ToString() + "]", "OnError");
                                break;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                MetroEventSource.Log.FunctionInner(ClassName, "Exception Thrown in WAL OnError [" + ex.Message + "]", "OnError");
            }
        }

        /// <summary>
        /// Logs every event with its payload, then adds a line for the five known event types. The
        /// payload's ToString runs before the switch, so a null payload throws here and only the
        /// catch's line is logged.
        /// </summary>
        public void OnEvent(FeatureType featureType, EventType eventType, object eventPayload)
        {
            try
            {
                MetroEventSource.Log.FunctionInner(ClassName, "OnEvent - Event [" + eventType + "] for feature [" + featureType + "] received from service. Event payload [" + eventPayload.ToString() + "]", "OnEvent");
                switch (eventType)
                {
                    case EventType.EXTERNAL_MONITOR:
                        MetroEventSource.Log.FunctionInner(ClassName, "OnEvent - External Monitor Connected", "OnEvent");
                        break;
                    case EventType.WAL_IN_ACTION:
                        MetroEventSource.Log.FunctionInner(ClassName, "OnEvent - WAL in action - " + eventType.ToString(), "OnEvent");
                        break;
                    case EventType.WOA_IN_ACTION:
                        MetroEventSource.Log.FunctionInner(ClassName, "OnEvent - WOA in action - " + eventType.ToString(), "OnEvent");
                        break;
                    case EventType.PROXIMITY:
                        // An unboxing cast needs a payload boxed as float exactly; a boxed double
                        // or int throws InvalidCastException, which the catch below logs.
                        float proxyDistance = (float)eventPayload;
                        MetroEventSource.Log.FunctionInner(ClassName, "OnEvent - PROXIMITY - " + proxyDistance.ToString(), "OnEvent");
                        break;
                    case EventType.EVENT_SERVICE_RECOVERED:
                        MetroEventSource.Log.FunctionInner(ClassName, "OnEvent - EVENT_SERVICE_RECOVERED", "OnEvent");
                        break;
                }
            }
            catch (Exception ex)
            {
                MetroEventSource.Log.FunctionInner(ClassName, "Exception on handling OnEvent [" + ex.Message + "]", "OnEvent");
            }
        }

        /// <summary>
        /// Logs the response type, then one line for each of the four listed features; other
        /// features get only the first line.
        /// </summary>
        public void OnSuccess(FeatureType featureType, ResponseType responseType)
        {
            try
            {
                MetroEventSource.Log.FunctionInner(ClassName, "OnSuccess with response [" + responseType.ToString() + "] from service", "OnSuccess");
                switch (featureType)
                {
                    case FeatureType.LOCK:
                        MetroEventSource.Log.FunctionInner(ClassName, "OnSuccess FeatureType.LOCK", "OnSuccess");
                        break;
                    case FeatureType.WAKE:
                        MetroEventSource.Log.FunctionInner(ClassName, "OnSuccess FeatureType.WAKE", "OnSuccess");
                        break;
                    case FeatureType.NOLOCKONPRESENCE:
                        MetroEventSource.Log.FunctionInner(ClassName, "OnSuccess FeatureType.NOLOCKONPRESENCE", "OnSuccess");
                        break;
                    case FeatureType.ADAPTIVEDIMMING:
                        MetroEventSource.Log.FunctionInner(ClassName, "OnSuccess FeatureType.ADAPTIVEDIMMING", "OnSuccess");
                        break;
                }
            }
            catch (Exception ex)
            {
                MetroEventSource.Log.FunctionInner(ClassName, "Exception on handling OnSuccess [" + ex.Message + "]", "OnSuccess");
            }
        }
    }
}
