/*
 * Keeps one BITrackingManager per TrackingManagerID, keyed by the id's string form, and creates
 * each manager on its first request.
 */
using System;
using System.Collections.Generic;

using System.Windows;
using Windows.Storage;
using Windows.Storage.Search;
using Windows.System.Profile;
using Windows.Networking.Connectivity;

namespace BusinessIntelligence.Collection
{
    public sealed class RecordDispatcher 
    {
        Dictionary<string, BITrackingManager> _recorderContainer;

        internal RecordDispatcher()
        {
            _recorderContainer = new Dictionary<string, BITrackingManager>();
        }
        /// <summary>
        /// The first call for an id creates the manager with the given appObj; later calls return
        /// that same instance and ignore appObj.
        /// </summary>
        public BITrackingManager GetInstance(TrackingManagerID recorder, Application appObj)
        {
            if (!_recorderContainer.ContainsKey(String.Format("{0}", recorder)))
            {
                _recorderContainer.Add(string.Format("{0}", recorder), new BITrackingManager(recorder, appObj));
                return _recorderContainer[string.Format("{0}", recorder)];
            }
            return _recorderContainer[string.Format("{0}", recorder)];
        }

        /// <summary>
        /// Looks up without creating, and returns null if GetInstance has not yet been called for
        /// this id.
        /// </summary>
        public BITrackingManager GetTrackingManager(TrackingManagerID id)
        {
            if (!_recorderContainer.ContainsKey(String.Format("{0}", id)))
            {
                return null;
            }
            return _recorderContainer[string.Format("{0}", id)];
        }
    }
}
