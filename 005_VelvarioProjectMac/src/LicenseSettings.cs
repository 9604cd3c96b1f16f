/*
 * Reads and writes license-related values in the standard user defaults: an encrypted install date
 * and a license key.
 */
using AppKit;
using System;
using System.Security.Cryptography;
using Foundation;

namespace Velvario.ProjectMac
{
    public class LicenseSettings
    {
        /// <summary>
        /// Returns DateTime.MinValue when no value is stored or when the decrypted text is not a
        /// number. Otherwise the number is read as seconds added to DateTime.MinValue, parsed with
        /// the current culture.
        /// </summary>
        public static DateTime InstallDate()
        {
            var created = NSUserDefaults.StandardUserDefaults.StringForKey("InstallDateEnc");
            if (created == null)
            {
                return DateTime.MinValue;
            }
            var sda = AppDelegate.Decrypt(created);
            try
            {
                var d = Double.Parse(sda);
                return new DateTime().AddSeconds(d);
            }
            catch (Exception ex)
            {
                return DateTime.MinValue;
            }
        }
        /// <summary>
        /// Returns an empty string for Enterprise or store builds and null when no key is stored.
        /// Otherwise it returns the stored string.
        /// </summary>
        public static string ReadKey()
        {
            if (AppDelegate.Enterprise || AppDelegate.InStore) return "";
            NSObject keyobj = NSUserDefaults.StandardUserDefaults.ValueForKey(new NSString("LicenceKey"));
            if (keyobj == null) return null;
            return NSUserDefaults.StandardUserDefaults.StringForKey("LicenceKey");
        }
        public static void SaveKey(string key)
        {
            NSUserDefaults.StandardUserDefaults.SetString(key, "LicenceKey");
        }
    }

}
