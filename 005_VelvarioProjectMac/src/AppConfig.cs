/*
 * Reads app settings from a JSON list of key/value pairs in the container directory and exposes a
 * product key and a set of boolean enable flags. Initialise must run first: it resolves both
 * paths, renames any fresh config file to its "_Loaded" name, parses that file into
 * _configDictionary, then reads each flag through GetFlag. GetFlag falls back to true when a key
 * is missing or is not a boolean. ReadProductKey reads the same dictionary and keeps the key only
 * when the license check accepts it. Exceptions are swallowed: flags keep their current values and
 * the product key becomes null.
 */
using System;

namespace Velvario.ProjectMac
{
    using System.IO;
    using ValdeTra.Mpp;
    using ValdeTra.Support.License;

    using Newtonsoft.Json;
    using System.Collections.Generic;
    using System.Linq;

    public static class AppConfig
    {
        /// <summary>
        /// A path fragment; the leading slash becomes the separator once InitializeConfigFilePath
        /// prefixes the container directory.
        /// </summary>
        static string _configFilePath = "/ProjectAppConfig.json";
        static string _loadedConfigFilePath = "/ProjectAppConfig_Loaded.json";

        /// <summary>
        /// Stays empty until InitializeConfigFilePath fills it, so an earlier lookup throws
        /// KeyNotFoundException and the callers return their fallbacks.
        /// </summary>
        static Dictionary<string, string> _configDictionary = new Dictionary<string, string>();

        // Product key information
        public static string ProductKey { get; private set; }

        // Flags to indicate which cloud storages are enabled
        public static bool UrlEnabled { get; private set; } = true;
        public static bool BoxEnabled { get; private set; } = true;
        public static bool Drive365Enabled { get; private set; } = true;
        public static bool DropboxEnabled { get; private set; } = true;
        public static bool GoogleDriveEnabled { get; private set; } = true;
        public static bool ICloudEnabled { get; private set; } = true;
        public static bool OneDriveEnabled { get; private set; } = true;
        public static bool ProjectServerEnabled { get; private set; } = true;
        public static bool SharePointEnabled { get; private set; } = true;

        public static bool ErixEnabled { get; private set; } = true;

        public static void Initialise()
        {
            try
            {
                // If this throws, for example because no loaded file exists, the catch skips every
                // GetFlag call and each flag keeps its previous value, initially true.
                InitializeConfigFilePath();

                // Cleared on every initialisation; only ReadProductKey sets a non-null key.
                ProductKey = null;

                // Load information for flags to indicate which cloud storages are enabled
                UrlEnabled = GetFlag("CloudUrlEnabled", true);
                BoxEnabled = GetFlag("CloudBoxEnabled", true);
                Drive365Enabled = GetFlag("CloudDrive365Enabled", true);
                DropboxEnabled = GetFlag("CloudDropboxEnabled", true);
                GoogleDriveEnabled = GetFlag("CloudGoogleDriveEnabled", true);
                ICloudEnabled = GetFlag("CloudICloudEnabled", true);
                OneDriveEnabled = GetFlag("CloudOneDriveEnabled", true);
                ProjectServerEnabled = GetFlag("CloudProjectServerEnabled", true);
                SharePointEnabled = GetFlag("CloudSharePointEnabled", true);
                ErixEnabled = GetFlag("ErixEnabled", true);
            }
            catch (Exception e)
            {
                // Oops, mysteriously the action is failed                
            }
        }

        private static void InitializeConfigFilePath()
        {
            // Overwrites each field with the directory-prefixed path, so later reads use the full
            // paths.
            _configFilePath = GlobalMac.ContainerDirectory + _configFilePath;
            _loadedConfigFilePath = GlobalMac.ContainerDirectory + _loadedConfigFilePath;

            // A newly supplied file replaces the loaded copy; without one, the existing _Loaded
            // file is read again. The old copy is deleted first because File.Move(string, string)
            // throws when the destination exists.
            if (File.Exists(_configFilePath))
            {
                if (File.Exists(_loadedConfigFilePath))
                {
                    File.Delete(_loadedConfigFilePath);
                }
                File.Move(_configFilePath, _loadedConfigFilePath);
            }

            // Duplicate or null ConfigKey values make ToDictionary throw, and so does a JSON body
            // of null. Initialise catches all of these.
            _configDictionary = JsonConvert.DeserializeObject<List<ConfigKeyAndValue>>(File.ReadAllText(_loadedConfigFilePath))
                             .ToDictionary(config => config.ConfigKey, config => config.ConfigValue);
        }

        /// <summary>
        /// Load product key information.
        /// </summary>
        public static string ReadProductKey()
        {
            try
            {
                ProductKey = GetProductKey();
            }
            catch (Exception e)
            {
                // Oops, mysteriously the action is failed
                ProductKey = null;
            }

            return ProductKey;
        }

        /// <summary>
        /// Returns the configured key only when the license logic reports it valid. A missing key,
        /// a rejected key or any exception gives null.
        /// </summary>
        static string GetProductKey()
        {
            try
            {
                string key = _configDictionary["ProductKey"];

                // The product type follows HPPMode. The restriction is Corporate when Enterprise
                // or InStore is set and Personal otherwise; for example, InStore alone gives
                // Corporate.
                ValdeTra.Support.License.LicenseLogic.ProductType productType = AppDelegate.HPPMode ? LicenseLogic.ProductType.VelvarioProjectPlan : LicenseLogic.ProductType.Velvario;
                LicenseLogic.VersionType versionType = LicenseLogic.CurrentVersion;
                LicenseLogic.RestrictionType restrictionType = ((AppDelegate.Enterprise || AppDelegate.InStore) ? LicenseLogic.RestrictionType.Corporate : LicenseLogic.RestrictionType.Personal);

                bool isValid = AppDelegate.GetLicenseLogic(key, productType, versionType, restrictionType).IsValid();

                return isValid ? key : null;
            }
            catch (Exception e)
            {
                // Oops, mysteriously the action is failed
                return null;
            }
        }

        /// <summary>
        /// Get the flag from the general settings
        /// </summary>
        private static bool GetFlag(string key, bool defaultValue)
        {

            // A missing key throws KeyNotFoundException, which the catch turns into defaultValue.
            try
            {
                string value = _configDictionary[key];

                bool flag = defaultValue;
                // Boolean.TryParse accepts only "true" or "false", ignoring case and surrounding
                // spaces. For example, "False" gives false, but "0" or "no" fail and return
                // defaultValue.
                if (!Boolean.TryParse(value, out flag))
                {
                    return defaultValue;
                }

                return flag;
            }
            catch (Exception e)
            {
                // Oops, mysteriously the action is failed
                return defaultValue;
            }
        }
    }
}
