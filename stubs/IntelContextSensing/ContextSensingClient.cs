// Stand-in for Intel's Context Sensing client SDK (namespace ContextSensingClient), the older client of the
// Intel context-sensing service (walk-away lock / wake on approach) that CalbeLor uses. Only the members
// 009 calls. There is no service behind it: the client is created, but every request fails with
// ErrorException(ServiceNotAvailable), as the real client does when the service does not answer.
using System;
using System.Threading.Tasks;

namespace ContextSensingClient
{
    /// <summary>Features of the service (both spellings the callers use).</summary>
    public enum FeatureType
    {
        LOCK,
        WAKE,
        NOLOCKONPRESENCE,
        ADAPTIVEDIMMING,
        GeneralSettings,
        Lock,
        Wake
    }

    /// <summary>Events the service notifies.</summary>
    public enum EventType
    {
        EXTERNAL_MONITOR,
        WAL_IN_ACTION,
        WOA_IN_ACTION,
        PROXIMITY,
        EVENT_SERVICE_RECOVERED
    }

    /// <summary>Kinds of error the service or client reports.</summary>
    public enum ErrorType
    {
        ServiceNotAvailable,
        ServiceNotRespond,
        ServiceInProgress,
        SetOptionFailed
    }

    /// <summary>Result of a successful request.</summary>
    public enum ResponseType
    {
        Success
    }

    /// <summary>Settings that SetOption writes.</summary>
    public enum FeatureProperty
    {
        AppName,
        PrivacyEnabled,
        MonitorApp
    }

    /// <summary>Whose settings a request reads or writes.</summary>
    public enum SettingsAccessType
    {
        None,
        Global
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

    /// <summary>Thrown by the client when a request fails.</summary>
    public class ErrorException : Exception
    {
        public Error errorObject;

        public ErrorException(Error error) : base(error.Description)
        {
            errorObject = error;
        }
    }

    /// <summary>Notifications from the service.</summary>
    public interface IFeatureCallback
    {
        void OnError(FeatureType featureType, Error state);

        void OnEvent(FeatureType featureType, EventType eventType, object eventPayload);

        void OnSuccess(FeatureType featureType, ResponseType responseType);
    }

    /// <summary>Settings of one feature, as GetOptions returns them.</summary>
    public abstract class FeatureSetting
    {
    }

    /// <summary>Walk-away lock settings (intervals in milliseconds).</summary>
    public class LockFeatures : FeatureSetting
    {
        public bool WALEnabled { get; set; }

        public int PreDimInterval { get; set; }

        public int LockAfterDimInterval { get; set; }
    }

    /// <summary>Wake-on-approach settings.</summary>
    public class WakeFeatures : FeatureSetting
    {
        public bool WOAEnabled { get; set; }
    }

    /// <summary>The SDK's own logger.</summary>
    public class Logger
    {
    }

    /// <summary>Client link to the context-sensing service.</summary>
    public class ClientBackendLink
    {
        private readonly IFeatureCallback callback;

        public ClientBackendLink(IFeatureCallback callback)
        {
            this.callback = callback;
        }

        public Task<FeatureSetting> GetOptions(FeatureType featureType, SettingsAccessType accessType)
        {
            return Task.FromException<FeatureSetting>(NoService());
        }

        public Task SetOption(FeatureType featureType, FeatureProperty property, object value, SettingsAccessType accessType)
        {
            return Task.FromException(NoService());
        }

        private static ErrorException NoService()
        {
            return new ErrorException(new Error(ErrorType.ServiceNotAvailable, "Context sensing service is not available."));
        }
    }
}
