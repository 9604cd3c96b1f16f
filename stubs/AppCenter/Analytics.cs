// Stands in for Microsoft.AppCenter.Analytics.Analytics: an event tracked is kept in memory for the run and sent nowhere.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        static readonly List<KeyValuePair<string, IDictionary<string, string>>> trackedEvents = new List<KeyValuePair<string, IDictionary<string, string>>>();
        static bool enabled = true;

        /// <summary>
        /// This member is not part of the App Center Analytics API.
        /// </summary>
        public static IReadOnlyList<KeyValuePair<string, IDictionary<string, string>>> TrackedEvents
        {
            get { return trackedEvents; }
        }

        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            if (!enabled || !AppCenter.IsStarted(typeof(Analytics)))
                return;
            lock (trackedEvents)
                trackedEvents.Add(new KeyValuePair<string, IDictionary<string, string>>(name, properties == null ? null : new Dictionary<string, string>(properties)));
        }

        public static Task SetEnabledAsync(bool enabled)
        {
            Analytics.enabled = enabled;
            return Task.CompletedTask;
        }
    }
}
