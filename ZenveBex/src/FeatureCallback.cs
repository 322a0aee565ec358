/*
 * Receives error, event and success notifications from the client library and turns each one into
 * log records; nothing is returned to the caller or changed. Each of the three handlers first
 * writes a general record through MetroEventSource.Log.FunctionInner and a second through
 * Program.WriteCVFLog, then switches on the error, event, feature or response type to add at most
 * one more specific FunctionInner record. The class keeps no state besides the constant tag below.
 * Every handler wraps its body in a try/catch that logs the exception message to both sinks
 * instead of letting it escape to the caller.
 */
using System;
using Intel.Cst.Client;
using static Intel.Cst.Client.ErrorType;
using static Intel.Cst.Client.FeatureType;
using static Intel.Cst.Client.ResponseType;
using System.Threading;

namespace ZenveBex
{

    /// <summary>
    /// FeatureCallback class handles all notifications from service via IpcClientForCST.
    /// *********This class must extends IFeatureCallback.**********
    /// </summary>
    public class FeatureCallback : IFeatureCallback
    {
        /// <summary>
        /// Tag passed as the first argument of every FunctionInner call here, so all records from
        /// these handlers share one class name; the function name is always passed explicitly as
        /// the third argument rather than left to CallerMemberName.
        /// </summary>
        private const string ClassName = "NorteBex_FeatureCallback";

        /// <summary>
        /// This function will be called by IpcClientForCST when service or IpcClientForCST notifies an error.
        /// </summary>
        /// <param name="featureType">Feature related to the error.</param>
        /// <param name="state">Contains the error type and description</param>
        /// <seealso cref="FeatureType"/>
        /// <seealso cref="Error"/>
        public void OnError(FeatureType featureType, Error state)
        {
            // A null state or a throw from any logging call is caught below, so an error
            // notification does not raise an exception back into the client that delivered it.
            try
            {
                MetroEventSource.Log.FunctionInner(ClassName, "OnError - Received error [" + state.Description + "] from service", "OnError");
                MetroEventSource.Log.FunctionInner(ClassName, string.Format("ErrorType= {0}, State = {1}, ErrorType = {2}", state.ErrorType, state.ToString(), state.ErrorType.ToString()), "OnError");

                // The second sink gets the feature name, description and error type in one line,
                // which the FunctionInner records above split across two calls.
                Program.WriteCVFLog(string.Format("OnError - feature [" + featureType + "] received error [" + state.Description + "] from service, ErrorType= {0}, State = {1}, ErrorType = {2}", state.ErrorType, state.ToString(), state.ErrorType.ToString()));

                // Only three error types get a dedicated record; every other error type falls to
                // the default branch, which logs per feature instead.
                switch(state.ErrorType)
                {
                    // ServiceUnavailable resolves through the static import of ErrorType, as do
                    // SettingError and IPFNotAvailable below.
                    case ServiceUnavailable:
                        MetroEventSource.Log.FunctionInner(ClassName, "ErrorType.ServiceStopped/Unavailable [" + state.ErrorType.ToString() + "]", "OnError");
                        break;

                    case SettingError:
                        MetroEventSource.Log.FunctionInner(ClassName, "Setting Option for [" + featureType + "] Failed", "OnError");
                        break;

                    case IPFNotAvailable:
                        MetroEventSource.Log.FunctionInner(ClassName, "CST service lost IPF connection.", "OnError");
                        break;

                    default:
                        // Feature types not listed here add no record beyond the general ones
                        // written above.
                        switch(featureType)
                        {
                            case LOCK:
                                MetroEventSource.Log.FunctionInner(ClassName, "default - FeatureType.LOCK [" + state.ErrorType.ToString() + "]", "OnError");
                                break;

                            case WAKE:
                                MetroEventSource.Log.FunctionInner(ClassName, "default - FeatureType.WAKE [" + state.ErrorType.ToString() + "]", "OnError");
                                break;

                            case APPLICATION:
                                MetroEventSource.Log.FunctionInner(ClassName, "default - FeatureType.APPLICATION [" + state.ErrorType.ToString() + "]", "OnError");
                                break;

                            case FeatureType.NOLOCKONPRESENCE:
                                MetroEventSource.Log.FunctionInner(ClassName, "default - FeatureType.NOLOCKONPRESENCE [" + state.ErrorType.ToString() + "]", "OnError");
                                break;

                            case FeatureType.ADAPTIVEDIMMING:
                                MetroEventSource.Log.FunctionInner(ClassName, "default - FeatureType.ADAPTIVEDIMMING [" + state.ErrorType.ToString() + "]", "OnError");
                                break;

                            case FeatureType.ONLOOKERDETECTION:
                                MetroEventSource.Log.FunctionInner(ClassName, "default - FeatureType.ONLOOKERDETECTION [" + state.ErrorType.ToString() + "]", "OnError");
                                break;
                        }
                        // Ends the outer default section; the breaks inside the nested switch only
                        // leave that nested switch.
                        break;
                }
            }
            catch (Exception ex)
            {
                // Only ex.Message reaches both sinks, so the stack trace is not recorded.
                MetroEventSource.Log.FunctionInner(ClassName, "Exception Thrown in WAL OnError [" + ex.Message + "]", "OnError");
                Program.WriteCVFLog("Exception Thrown in WAL OnError [" + ex.Message + "]");
            }
        }

        /// <summary>
        /// This function will be called by IpcClientForCST when service or IpcClientForCST notifies an event.
        /// </summary>
        /// <param name="featureType">Feature related to the event.</param>
        /// <param name="eventType">Type of the event.</param>
        /// <param name="eventPayload">Payload of the event.</param>
        /// <seealso cref="FeatureType"/>
        /// <seealso cref="EventType"/>
        public void OnEvent(FeatureType featureType, EventType eventType, Object eventPayload)
        {
            // The payload casts below unbox without type checks: a null payload, or one boxed as
            // another type, throws, and the catch turns that into a log record instead.
            try
            {
                // eventPayload is concatenated as is, so a null payload shows as empty brackets
                // and a boxed bool as True or False.
                MetroEventSource.Log.FunctionInner(ClassName, "OnEvent - Event [" + eventType + "] for feature [" + featureType + "] received from service. Event payload [" + eventPayload + "]", "OnEvent");
                Program.WriteCVFLog("OnEvent - Event [" + eventType + "] for feature [" + featureType + "] received from service. Event payload [" + eventPayload + "]");

                // EventType is not statically imported, so its members are qualified; a bare LOCK
                // in this file means FeatureType.LOCK. Event types not listed here only get the
                // two general records.
                switch (eventType)
                {
                    case EventType.MONITOR_CHANGE:
                        {
                            // For monitor, onlooker, dimming and biometric sensor events the
                            // payload is expected to be a boxed bool; for example true gives
                            // "connected" here.
                            var monitorState = (bool)eventPayload ? "connected" : "disconnected";
                            MetroEventSource.Log.FunctionInner(ClassName, "OnEvent - External Monitor " + monitorState, "OnEvent");
                            break;
                        }
                    case EventType.LOCK:
                        MetroEventSource.Log.FunctionInner(ClassName, "OnEvent - WAL in action - " + eventType.ToString(), "OnEvent");
                        break;

                    case EventType.WAKE:
                        MetroEventSource.Log.FunctionInner(ClassName, "OnEvent - WOA in action - " + eventType.ToString(), "OnEvent");
                        break;

                    case EventType.PROXIMITY:
                        {
                            // Unboxing needs an exact float; a boxed double or int throws
                            // InvalidCastException rather than converting.
                            var proximity = (float)eventPayload;
                            MetroEventSource.Log.FunctionInner(ClassName, "OnEvent - PROXIMITY - " + proximity, "OnEvent");
                            break;
                        }

                    case EventType.EVENT_SERVICE_RECOVERED:
                        MetroEventSource.Log.FunctionInner(ClassName, "OnEvent - EVENT_SERVICE_RECOVERED", "OnEvent");
                        break;

                    case EventType.EVENT_ONLOOKER_DETECTED:
                        {
                            var onlookerState = (bool)eventPayload ? "detected" : "clear";
                            MetroEventSource.Log.FunctionInner(ClassName, "OnEvent - EVENT_ONLOOKER_DETECTED " + onlookerState, "OnEvent");
                            break;
                        }
                    case EventType.EVENT_ADAPTIVE_DIMMING:
                        {
                            var dimmingState = (bool)eventPayload ? "started" : "stopped";
                            MetroEventSource.Log.FunctionInner(ClassName, "OnEvent - EVENT_ADAPTIVE_DIMMING " + dimmingState, "OnEvent");
                            break;
                        }
                    case EventType.EVENT_CST_CAPABILITY_CHANGED:
                        MetroEventSource.Log.FunctionInner(ClassName, "OnEvent - EVENT_CST_CAPABILITY_CHANGED", "OnEvent");
                        break;

                    case EventType.EVENT_CST_EXTENDED_CAPABILITY_CHANGED:
                        MetroEventSource.Log.FunctionInner(ClassName, "OnEvent - EVENT_CST_EXTENDED_CAPABILITY_CHANGED", "OnEvent");
                        break;

                    case EventType.EVENT_IPF_STARTED:
                        MetroEventSource.Log.FunctionInner(ClassName, "OnEvent - EVENT_IPF_STARTED", "OnEvent");
                        break;

                    case EventType.EVENT_SNOOZE_COMPLETE:

                        MetroEventSource.Log.FunctionInner(ClassName, "OnEvent - EVENT_SNOOZE_COMPLETE", "OnEvent");

                        break;

                    case EventType.EVENT_BIOMETRIC_SENSOR_STATUS_CHANGED:
                        {
                            // Same bool payload rule as the monitor case: true logs "ready", false
                            // logs "not ready".
                            var sensorState = (bool)eventPayload ? "ready" : "not ready";
                            MetroEventSource.Log.FunctionInner(ClassName, "OnEvent - EVENT_BIOMETRIC_SENSOR_STATUS_CHANGED " + sensorState, "OnEvent");
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                MetroEventSource.Log.FunctionInner(ClassName, "Exception on handling OnEvent [" + ex.Message + "]", "OnEvent");
                Program.WriteCVFLog("Exception on handling OnEvent [" + ex.Message + "]");
            }
        }

        /// <summary>
        /// This function will be called by IpcClientForCST when an request is successful.
        /// </summary>
        /// <param name="featureType">Related feature of the call.</param>
        /// <param name="responseType">Status of the call.</param>
        /// <seealso cref="FeatureType"/>
        /// <seealso cref="ResponseType"/>
        public void OnSuccess(FeatureType featureType, ResponseType responseType)
        {
            // As in the other handlers, any exception is logged by the catch below instead of
            // propagating.
            try
            {
                MetroEventSource.Log.FunctionInner(ClassName, "OnSuccess with response [" + responseType.ToString() + "] from service", "OnSuccess");
                // Unlike the FunctionInner record above, this line also carries the feature name.
                Program.WriteCVFLog("OnSuccess with response [" + responseType.ToString() + "], feature [" + featureType.ToString() + "] from service");

                // Only APPLICATION looks at responseType; the other listed features log the
                // feature name alone, and features not listed add nothing beyond the general
                // records.
                switch (featureType)
                {
                    case LOCK:
                        MetroEventSource.Log.FunctionInner(ClassName, "OnSuccess FeatureType.LOCK", "OnSuccess");
                        break;

                    case WAKE:
                        MetroEventSource.Log.FunctionInner(ClassName, "OnSuccess FeatureType.WAKE", "OnSuccess");
                        break;

                    case NOLOCKONPRESENCE:
                        MetroEventSource.Log.FunctionInner(ClassName, "OnSuccess FeatureType.NOLOCKONPRESENCE", "OnSuccess");
                        break;

                    case ADAPTIVEDIMMING:
                        MetroEventSource.Log.FunctionInner(ClassName, "OnSuccess FeatureType.ADAPTIVEDIMMING", "OnSuccess");
                        break;

                    case ONLOOKERDETECTION:
                        MetroEventSource.Log.FunctionInner(ClassName, "OnSuccess FeatureType.ONLOOKERDETECTION", "OnSuccess");
                        break;

                    case APPLICATION:
                        // Stays empty for any response other than the three cases below, so the
                        // record then ends in "[]".
                        var result = "";
                        switch (responseType)
                        {
                            // FaceDetectionSensorNotFound, Enable and Disable come from the static
                            // import of ResponseType.
                            case FaceDetectionSensorNotFound:
                                result = "No face detection sensor found on the system. Sensor switch did not occur.";
                                break;
                            case Enable:
                                result = "Enabled privacy";
                                break;
                            case Disable:
                                result = "Disabled privacy";
                                break;
                        }
                        // For example, Enable produces "Enable/Disable success for Privacy
                        // [Enable], [Enabled privacy]".
                        MetroEventSource.Log.FunctionInner(ClassName, "OnSuccess FeatureType.APPLICATION, Enable/Disable success for Privacy [" + responseType.ToString() + "], [" + result + "]", "OnSuccess");
                        break;
                }
            }
            catch (Exception ex)
            {
                MetroEventSource.Log.FunctionInner(ClassName, "Exception on handling OnSuccess [" + ex.Message + "]", "OnSuccess");
                Program.WriteCVFLog("Exception on handling OnSuccess [" + ex.Message + "]");
            }
        }
    }
}
