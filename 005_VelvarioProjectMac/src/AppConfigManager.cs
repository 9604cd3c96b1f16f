/*
 * Keeps one shared app configuration that starts as the default model and is replaced when a fetch
 * for the current platform completes. A fetch asks the client for that platform's config, then
 * stores the result, falling back to the default on null. Any exception is reported to tracking
 * and leaves the stored config as it was.
 */
using System;
using ValdeTra.src.support.Tracking;
using SolroTro.src;
using SolroTro.src.Models.AppConfig;

namespace Velvario.ProjectMac
{
    public sealed class AppConfigManager
    {
        /// <summary>
        /// Guards reads and writes of _appConfig made through the AppConfig property.
        /// </summary>
        private readonly object _lock = new object();
        private AppConfigModel _appConfig = AppConfigModel.GetDefault();

        private static AppConfigManager _instance;
        private AppConfigClient _appConfigClient;

        public static AppConfigManager Instance
        {
            get
            {
                // Created on first access to Instance.
                if (_instance == null)
                {
                    _instance = new AppConfigManager();
                }
                return _instance;
            }
        }

        public AppConfigModel AppConfig
        {
            get
            {
                lock (_lock)
                {
                    return _appConfig;
                }
            }
            private set
            {
                lock (_lock)
                {
                    _appConfig = value;
                }
            }
        }

        private AppConfigManager()
        {
            _appConfigClient = new AppConfigClient(TimeSpan.FromSeconds(5));
        }

        public void FetchAppConfig()
        {
            // Starts the fetch without awaiting it, so this returns before the config is stored.
            FetchAppConfigAsync();
        }

        public async System.Threading.Tasks.Task FetchAppConfigAsync()
        {
            try
            {
                var platform = UPSHelper.GetPlatform();
                var appConfig = await _appConfigClient.GetAppConfigAsync(platform);
                OnAppConfigReceived(appConfig);
            }
            catch (Exception ex)
            {
                // The previously stored config stays in place after a failure.
                Tracking.TrackError(ex, null);
            }
        }

        private void OnAppConfigReceived(AppConfigModel appConfig)
        {
            // A null response resets the config to the default rather than keeping the previous
            // value.
            if (appConfig == null)
            {
                AppConfig = AppConfigModel.GetDefault();
                return;
            }

            // Currently, we don't need to check if the AppVersion is above the minSupportAppVersion here
            // Since if there's a crash in the async operation above the client will not set any data and the default value will be returned
            AppConfig = appConfig;
        }
    }
}
