// Stand-in for Intel's CST client SDK (namespace Intel.Cst.Client), the newer client of the Intel context-sensing
// service that ZenveBex's FeatureCallback implements. Only the types and members 002 uses: the callback
// interface and the values it is given. There is no service behind it, so nothing calls the callback but its
// owner.
namespace Intel.Cst.Client
{
    /// <summary>Features of the service.</summary>
    public enum FeatureType
    {
        LOCK,
        WAKE,
        APPLICATION,
        NOLOCKONPRESENCE,
        ADAPTIVEDIMMING,
        ONLOOKERDETECTION
    }

    /// <summary>Events the service notifies.</summary>
    public enum EventType
    {
        MONITOR_CHANGE,
        LOCK,
        WAKE,
        PROXIMITY,
        EVENT_SERVICE_RECOVERED,
        EVENT_ONLOOKER_DETECTED,
        EVENT_ADAPTIVE_DIMMING,
        EVENT_CST_CAPABILITY_CHANGED,
        EVENT_CST_EXTENDED_CAPABILITY_CHANGED,
        EVENT_IPF_STARTED,
        EVENT_SNOOZE_COMPLETE,
        EVENT_BIOMETRIC_SENSOR_STATUS_CHANGED
    }

    /// <summary>Kinds of error the service or client reports.</summary>
    public enum ErrorType
    {
        ServiceUnavailable,
        SettingError,
        IPFNotAvailable
    }

    /// <summary>Result of a successful request.</summary>
    public enum ResponseType
    {
        FaceDetectionSensorNotFound,
        Enable,
        Disable
    }

    /// <summary>An error with its type and text.</summary>
    public class Error
    {
        public Error(ErrorType errorType, string description)
        {
            ErrorType = errorType;
            Description = description;
        }

        public ErrorType ErrorType { get; }

        public string Description { get; }
    }

    /// <summary>Notifications from the service.</summary>
    public interface IFeatureCallback
    {
        void OnError(FeatureType featureType, Error state);

        void OnEvent(FeatureType featureType, EventType eventType, object eventPayload);

        void OnSuccess(FeatureType featureType, ResponseType responseType);
    }
}
