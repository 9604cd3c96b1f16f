// Stands in for Microsoft.AppCenter.Crashes.Crashes: an error tracked is kept in memory for the run and sent nowhere.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Microsoft.AppCenter.Crashes
{
    public class ErrorReport
    {
        public Exception Exception { get; internal set; }
        public IDictionary<string, string> Properties { get; internal set; }
        public ErrorAttachmentLog[] Attachments { get; internal set; }
        public DateTimeOffset AppErrorTime { get; internal set; }
    }

    public static class Crashes
    {
        static readonly List<ErrorReport> trackedErrors = new List<ErrorReport>();
        static bool enabled = true;

        /// <summary>
        /// This member is not part of the App Center Crashes API. It lets the run read back the
        /// reports TrackError kept.
        /// </summary>
        public static IReadOnlyList<ErrorReport> TrackedErrors
        {
            get { return trackedErrors; }
        }

        public static void TrackError(Exception exception, IDictionary<string, string> properties = null, params ErrorAttachmentLog[] attachments)
        {
            if (!enabled || !AppCenter.IsStarted(typeof(Crashes)))
                return;
            lock (trackedErrors)
                trackedErrors.Add(new ErrorReport
                {
                    Exception = exception,
                    Properties = properties == null ? null : new Dictionary<string, string>(properties),
                    Attachments = attachments,
                    AppErrorTime = DateTimeOffset.Now
                });
        }

        public static Task SetEnabledAsync(bool enabled)
        {
            Crashes.enabled = enabled;
            return Task.CompletedTask;
        }
    }
}
