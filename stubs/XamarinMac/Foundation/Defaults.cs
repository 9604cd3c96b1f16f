// Stands in for Apple's Foundation framework (NSUserDefaults, NSBundle, NSProcessInfo, NSUrl) on this host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Foundation
{
	public enum NSUserDefaultsType
	{
		UserName,
		SuiteName,
	}

	// Keeps its values for the run of the program; each suite keeps its own.
	[Register ("NSUserDefaults", true)]
	public class NSUserDefaults : NSObject
	{
		static readonly Dictionary<string, Dictionary<string, NSObject>> suites = new Dictionary<string, Dictionary<string, NSObject>> ();

		readonly Dictionary<string, NSObject> values;

		public static NSUserDefaults StandardUserDefaults { get; } = new NSUserDefaults ();

		public NSUserDefaults ()
		{
			// An instance made this way has its own empty store. It shares nothing with
			// StandardUserDefaults or with other instances, unlike a native NSUserDefaults made
			// with init, which reads and writes the current user's defaults.
			values = new Dictionary<string, NSObject> ();
		}

		public NSUserDefaults (string name, NSUserDefaultsType type)
		{
			lock (suites) {
				if (!suites.TryGetValue (type + ":" + name, out values))
					suites [type + ":" + name] = values = new Dictionary<string, NSObject> ();
			}
		}

		public NSObject this [string key] {
			get => Get (key);
			set => Set (key, value);
		}

		NSObject Get (string key)
		{
			lock (values)
				return key != null && values.TryGetValue (key, out var value) ? value : null;
		}

		void Set (string key, NSObject value)
		{
			lock (values)
				values [key] = value;
		}

		public string StringForKey (string defaultName) => Get (defaultName)?.ToString ();
		/// <summary>
		/// BoolForKey reads an NSNumber's bool value and otherwise counts only the strings "1",
		/// "YES" and "true", with case ignored for the last two; any other value or a missing key
		/// gives false.
		/// </summary>
		public bool BoolForKey (string defaultName) => Get (defaultName) is NSNumber n ? n.BoolValue : Get (defaultName) is NSString s && (s == "1" || string.Equals (s, "YES", StringComparison.OrdinalIgnoreCase) || string.Equals (s, "true", StringComparison.OrdinalIgnoreCase));
		public nint IntForKey (string defaultName) => Get (defaultName) is NSNumber n ? (nint) n.Int64Value : long.TryParse (StringForKey (defaultName), out var l) ? (nint) l : 0;
		public double DoubleForKey (string defaultName) => Get (defaultName) is NSNumber n ? n.DoubleValue : double.TryParse (StringForKey (defaultName), out var d) ? d : 0;
		public NSObject [] ArrayForKey (string defaultName) => (Get (defaultName) as NSArray)?.ToArray ();
		public override NSObject ValueForKey (NSString key) => Get (key);

		public void SetString (string value, string defaultName) => Set (defaultName, value is null ? null : new NSString (value));
		public void SetBool (bool value, string defaultName) => Set (defaultName, new NSNumber (value));
		public void SetInt (nint value, string defaultName) => Set (defaultName, new NSNumber ((long) value));
		public void SetDouble (double value, string defaultName) => Set (defaultName, new NSNumber (value));
		public void SetFloat (float value, string defaultName) => Set (defaultName, new NSNumber (value));
		public override void SetValueForKey (NSObject value, NSString key) => Set (key, value);

		public void RemoveObject (string defaultName)
		{
			lock (values)
				values.Remove (defaultName);
		}

		/// <summary>
		/// Nothing is written anywhere, so this always reports success.
		/// </summary>
		public bool Synchronize () => true;

		public NSDictionary ToDictionary ()
		{
			lock (values)
				return NSDictionary.FromObjectsAndKeys (values.Values.ToArray (), values.Keys.Select (k => (NSObject) new NSString (k)).ToArray ());
		}
	}

	[Register ("NSBundle", true)]
	public class NSBundle : NSObject
	{
		public static NSBundle MainBundle { get; } = new NSBundle ();

		/// <summary>
		/// BundlePath is the application's base directory, not a .app bundle, and ResourcePath is
		/// that same directory rather than the bundle's Contents/Resources folder.
		/// </summary>
		public string BundlePath => AppContext.BaseDirectory.TrimEnd (Path.DirectorySeparatorChar);

		public string ResourcePath => BundlePath;

		/// <summary>
		/// BundleIdentifier is the entry assembly's name rather than a CFBundleIdentifier from an
		/// Info.plist.
		/// </summary>
		public string BundleIdentifier => System.Reflection.Assembly.GetEntryAssembly ()?.GetName ().Name;

		/// <summary>
		/// InfoDictionary holds only CFBundleShortVersionString, built from the first three parts
		/// of the entry assembly's version or "1.0.0".
		/// </summary>
		public NSDictionary InfoDictionary => NSDictionary.FromObjectsAndKeys (
			new NSObject [] { new NSString (System.Reflection.Assembly.GetEntryAssembly ()?.GetName ().Version?.ToString (3) ?? "1.0.0") },
			new NSObject [] { new NSString ("CFBundleShortVersionString") });

		public NSUrl AppStoreReceiptUrl => NSUrl.FromFilename (Path.Combine (BundlePath, "_MASReceipt", "receipt"));

		public string PathForResource (string name, string ofType)
		{
			var path = Path.Combine (ResourcePath, string.IsNullOrEmpty (ofType) ? name : name + "." + ofType);
			return File.Exists (path) ? path : null;
		}

		// No nib files exist on this host.
		// No nib file exists here: a nib named after the class registered under its name gives one
		// object of that class, its outlets filled, as its top-level object.
		public bool LoadNibNamed (string nibName, NSObject owner, out NSArray topLevelObjects)
		{
			var made = AppKit.Nib.Make (AppKit.Nib.Registered (nibName));
			topLevelObjects = made == null ? new NSArray () : NSArray.FromNSObjects (made);
			if (made != null)
				AppKit.Nib.Load (made, made as AppKit.NSView);
			if (owner != null)
				AppKit.Nib.Load (owner, made as AppKit.NSView);
			return made != null || owner != null;
		}
	}

	public struct NSOperatingSystemVersion
	{
		public nint Major;
		public nint Minor;
		public nint PatchVersion;
	}

	[Register ("NSProcessInfo", true)]
	public class NSProcessInfo : NSObject
	{
		public static NSProcessInfo ProcessInfo { get; } = new NSProcessInfo ();

		public NSOperatingSystemVersion OperatingSystemVersion => new NSOperatingSystemVersion { Major = Environment.OSVersion.Version.Major, Minor = Environment.OSVersion.Version.Minor, PatchVersion = Environment.OSVersion.Version.Build };

		public string OperatingSystemVersionString => Environment.OSVersion.VersionString;
	}

	[Register ("NSUrl", true)]
	public partial class NSUrl : NSObject
	{
		readonly Uri uri;

		// As NSURL's initWithString: refuses (the native init returns nil, and the constructor throws) only a
		// string with a character a URL may not hold unescaped or a broken percent escape: "http://" is a URL.
		public NSUrl (string urlString)
		{
			if (!Uri.TryCreate (urlString, UriKind.RelativeOrAbsolute, out uri)) {
				if (urlString == null || urlString.Any (c => c <= ' ' || c > '~' || "\"<>\\^`{|}".IndexOf (c) >= 0) || System.Text.RegularExpressions.Regex.IsMatch (urlString, "%(?![0-9A-Fa-f]{2})"))
					throw new Exception ("Could not initialize an instance of the type 'Foundation.NSUrl': the native 'initWithString:' method returned nil.");
				uri = new Uri ("", UriKind.Relative);
				text = urlString;
			}
		}

		// The string of a URL that Uri parses none of (a scheme with no host yet).
		readonly string text;

		/// <summary>
		/// FromString gives null for any string that does not parse as an absolute URI, while the
		/// native URLWithString: also accepts relative strings.
		/// </summary>
		public static NSUrl FromString (string s) => Uri.TryCreate (s, UriKind.Absolute, out _) ? new NSUrl (s) : null;

		public static NSUrl FromFilename (string path) => new NSUrl (new Uri (System.IO.Path.GetFullPath (path)).AbsoluteUri);

		public static NSUrl CreateFileUrl (string [] pathComponents) => FromFilename (System.IO.Path.Combine (pathComponents));

		public static NSUrl CreateFileUrl (string path, NSUrl relativeToUrl) => FromFilename (relativeToUrl is null ? path : System.IO.Path.Combine (relativeToUrl.Path, path));

		public string AbsoluteString => text ?? (uri.IsAbsoluteUri ? uri.AbsoluteUri : uri.OriginalString);
		public bool IsFileUrl => uri.IsAbsoluteUri && uri.IsFile;
		public string Path => uri.IsAbsoluteUri ? Uri.UnescapeDataString (uri.AbsolutePath) : uri.OriginalString;
		public string RelativePath => Path;
		public string Scheme => uri.IsAbsoluteUri ? uri.Scheme : null;
		public string Query => uri.IsAbsoluteUri && uri.Query.Length > 0 ? uri.Query.Substring (1) : null;
		public string LastPathComponent => System.IO.Path.GetFileName (Path.TrimEnd ('/'));
		public string PathExtension => System.IO.Path.GetExtension (Path).TrimStart ('.');

		/// <summary>
		/// StartAccessingSecurityScopedResource always reports success, even for a URL that is not
		/// security-scoped.
		/// </summary>
		public bool StartAccessingSecurityScopedResource () => true;
		public void StopAccessingSecurityScopedResource ()
		{
		}

		public override string Description => AbsoluteString;

		public static implicit operator Uri (NSUrl url) => url?.uri;
		public static implicit operator NSUrl (Uri uri) => uri is null ? null : new NSUrl (uri.OriginalString);
	}
}
