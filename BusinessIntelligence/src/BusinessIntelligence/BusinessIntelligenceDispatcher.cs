using BusinessIntelligence.Collection;
using System;
using System.Windows;

namespace BusinessIntelligence
{
    /// <summary> 
    /// Start of public API for communication with Business Intelligence library.
    /// </summary>
    public sealed class BusinessIntelligenceDispatcher
    {
        /// <summary>
        /// Lazy gives one thread-safe instance that is built on first access.
        /// </summary>
        private static readonly Lazy<BusinessIntelligenceDispatcher> LazyInstance = new Lazy<BusinessIntelligenceDispatcher>(
            () => new BusinessIntelligenceDispatcher());

        public static BusinessIntelligenceDispatcher Context
        {
            get => LazyInstance.Value;
        }

        /// <summary>
        /// Holds the shared configuration singleton; SetUserConfig writes into it.
        /// </summary>
        internal UserConfiguration _userConfiguration = UserConfiguration.Context;
        private RecordDispatcher _recordDispatcher;

        private BusinessIntelligenceDispatcher()
        {
            _recordDispatcher = new RecordDispatcher();
        }

        //-----------------------------------------------------------------------------
        // Interfaces
        /// <summary>
        /// Get instance by specific ID.
        /// </summary>
        /// <param name="recorder">Types to indicate which instance is going to access.</param>
        /// <param name="appObj">Application object passed on to the record dispatcher.</param>
        /// <returns>Return instance or null object.</returns>
        public BITrackingManager GetInstance(TrackingManagerID recorder, Application appObj = null)
        {
            return _recordDispatcher.GetInstance(recorder, appObj);
        }

        /// <summary>
        /// Get instance(s) that already exists.
        /// </summary>
        /// <param name="id">Types to indicate which instance is going to access.</param>
        /// <returns>The instance found, or null object.</returns>
        public BITrackingManager GetTrackingManager(TrackingManagerID id)
        {
            return _recordDispatcher.GetTrackingManager(id);
        }

        /// <summary>
        /// Generic function to set the user configuration
        /// </summary>
        /// <typeparam name="T">Parameter type</typeparam>
        /// <param name="typeId">ConfigType ID</param>
        /// <param name="info">config info to be set</param>
        public void SetUserConfig<T>(ConfigType typeId, T info)
        {
            _userConfiguration.SetUserConfig(typeId, info);
        }

        /// <summary>
        /// Generate UUID
        /// </summary>
        /// <returns>The UUID string</returns>
        public string BIUUIDGenerator()
        {
            return new BIGUIDHelper().BIGuidGenerator();
        }
    }
}
