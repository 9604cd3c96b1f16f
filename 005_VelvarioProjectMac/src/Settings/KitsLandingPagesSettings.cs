/*
 * Persists the last kit version shown to the user and the last stable kit received (version,
 * landing page and location) in the standard NSUserDefaults, one string key each. Every getter
 * first stores an empty string under a missing key, so an absent key reads back as an empty string
 * and exists afterwards. The received kit is read and written as a whole through a KitModel.
 */
using Foundation;
using Velvario.ProjectMac.Settings;
using SolroTro.Models;

namespace Velvario.ProjectMac.Settings
{
    public static class KitsLandingPagesSettings
    {
        /// <summary>
        /// Keys for the four stored strings; changing one leaves any value already saved under the
        /// old key unread.
        /// </summary>
        private const string LAST_STABLE_KIT_VERSION_PRESENTED = "lastStableKitVersionPresented";
        private const string LAST_STABLE_KIT_VERSION_RECEIVED = "lastStableKitVersionReceived";
        private const string LAST_STABLE_KIT_LOCATION_RECEIVED = "lastStableKitLocationReceived";
        private const string LAST_STABLE_KIT_LANDING_PAGE_RECEIVED = "lastStableKitLandingPageReceived";

        /// <summary>
        /// Public, so callers can record which version they have presented.
        /// </summary>
        public static string LastStableKitVersionPresented
        {
            get
            {
                if (NSUserDefaults.StandardUserDefaults[LAST_STABLE_KIT_VERSION_PRESENTED] == null)
                {
                    NSUserDefaults.StandardUserDefaults.SetString(string.Empty, LAST_STABLE_KIT_VERSION_PRESENTED);
                }
                return NSUserDefaults.StandardUserDefaults.StringForKey(LAST_STABLE_KIT_VERSION_PRESENTED);
            }
            set
            {
                NSUserDefaults.StandardUserDefaults.SetString(value, LAST_STABLE_KIT_VERSION_PRESENTED);
            }
        }

        /// <summary>
        /// The three received values are private, so outside code reaches them only together
        /// through LastStableKitReceived.
        /// </summary>
        private static string LastStableKitVersionReceived
        {
            get
            {
                if (NSUserDefaults.StandardUserDefaults[LAST_STABLE_KIT_VERSION_RECEIVED] == null)
                {
                    NSUserDefaults.StandardUserDefaults.SetString(string.Empty, LAST_STABLE_KIT_VERSION_RECEIVED);
                }
                return NSUserDefaults.StandardUserDefaults.StringForKey(LAST_STABLE_KIT_VERSION_RECEIVED);
            }
            set
            {
                NSUserDefaults.StandardUserDefaults.SetString(value, LAST_STABLE_KIT_VERSION_RECEIVED);
            }
        }

        private static string LastStableKitLocationReceived
        {
            get
            {
                if (NSUserDefaults.StandardUserDefaults[LAST_STABLE_KIT_LOCATION_RECEIVED] == null)
                {
                    NSUserDefaults.StandardUserDefaults.SetString(string.Empty, LAST_STABLE_KIT_LOCATION_RECEIVED);
                }
                return NSUserDefaults.StandardUserDefaults.StringForKey(LAST_STABLE_KIT_LOCATION_RECEIVED);
            }
            set
            {
                NSUserDefaults.StandardUserDefaults.SetString(value, LAST_STABLE_KIT_LOCATION_RECEIVED);
            }
        }

        private static string LastStableKitLandingPageReceived
        {
            get
            {
                if (NSUserDefaults.StandardUserDefaults[LAST_STABLE_KIT_LANDING_PAGE_RECEIVED] == null)
                {
                    NSUserDefaults.StandardUserDefaults.SetString(string.Empty, LAST_STABLE_KIT_LANDING_PAGE_RECEIVED);
                }
                return NSUserDefaults.StandardUserDefaults.StringForKey(LAST_STABLE_KIT_LANDING_PAGE_RECEIVED);
            }
            set
            {
                NSUserDefaults.StandardUserDefaults.SetString(value, LAST_STABLE_KIT_LANDING_PAGE_RECEIVED);
            }
        }

        /// <summary>
        /// The getter builds a new KitModel on each read, so changing its properties saves nothing;
        /// assign a whole model instead. The setter reads all three properties, so the value must
        /// not be null.
        /// </summary>
        public static KitModel LastStableKitReceived
        {
            get
            {
                return new KitModel
                {
                    Number = LastStableKitVersionReceived,
                    LandingPage = LastStableKitLandingPageReceived,
                    Location = LastStableKitLocationReceived
                };
            }
            set
            {
                LastStableKitVersionReceived = value.Number;
                LastStableKitLandingPageReceived = value.LandingPage;
                LastStableKitLocationReceived = value.Location;
            }
        }
    }
}
