// Stands in for Microsoft.AppCenter.AppCenter of the App Center SDK: services started and the SDK switch, kept for the run.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        static readonly List<Type> startedServices = new List<Type>();
        static bool enabled = true;

        public static string AppSecret { get; private set; }

        public static void Start(string appSecret, params Type[] services)
        {
            // Stores any secret unchecked, while the App Center SDK logs an error and starts
            // nothing when the secret is null or empty.
            AppSecret = appSecret;
            foreach (var service in services)
            {
                if (!startedServices.Contains(service))
                    startedServices.Add(service);
            }
        }

        internal static bool IsStarted(Type service)
        {
            return enabled && startedServices.Contains(service);
        }

        public static Task SetEnabledAsync(bool enabled)
        {
            AppCenter.enabled = enabled;
            return Task.CompletedTask;
        }
    }
}
