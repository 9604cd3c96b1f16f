// Stands in for Apple's Foundation framework (NSFileManager, file attributes, bookmarks) on this host: the local file system.
using System;
using System.IO;

namespace Foundation
{
	public enum NSSearchPathDirectory : ulong
	{
		ApplicationDirectory = 1,
		LibraryDirectory = 5,
		UserDirectory = 7,
		DocumentDirectory = 9,
		DesktopDirectory = 12,
		CachesDirectory = 13,
		ApplicationSupportDirectory = 14,
		DownloadsDirectory = 15,
	}

	[Flags]
	public enum NSSearchPathDomain : ulong
	{
		None = 0,
		User = 1,
		Local = 2,
		Network = 4,
		System = 8,
		All = 0x0ffff,
	}

	public class NSFileAttributes
	{
		public NSDate CreationDate { get; set; }
		public NSDate ModificationDate { get; set; }
		public ulong? Size { get; set; }
	}

	[Register ("NSFileManager", true)]
	public class NSFileManager : NSObject
	{
		public static NSFileManager DefaultManager { get; } = new NSFileManager ();

		public bool FileExists (string path) => File.Exists (path) || Directory.Exists (path);

		/// <summary>
		/// The attributes argument is ignored, and a null data writes an empty file.
		/// </summary>
		public bool CreateFile (string path, NSData data, NSDictionary attr)
		{
			try {
				File.WriteAllBytes (path, data?.ToArray () ?? new byte [0]);
				return true;
			} catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) {
				return false;
			}
		}

		public NSFileAttributes GetAttributes (string path, out NSError error)
		{
			error = null;
			FileSystemInfo info = File.Exists (path) ? new FileInfo (path) : new DirectoryInfo (path);
			if (!info.Exists) {
				error = new NSError (new NSString ("NSCocoaErrorDomain"), 260);
				return null;
			}
			return new NSFileAttributes {
				CreationDate = (NSDate) info.CreationTimeUtc,
				ModificationDate = (NSDate) info.LastWriteTimeUtc,
				Size = info is FileInfo file ? (ulong) file.Length : 0,
			};
		}

		/// <summary>
		/// The domains argument is ignored, and the result always holds one URL under the user's
		/// home folder; ApplicationDirectory, UserDirectory and any other unlisted directory give
		/// the home folder itself.
		/// </summary>
		public NSUrl [] GetUrls (NSSearchPathDirectory directory, NSSearchPathDomain domains)
		{
			var home = Environment.GetFolderPath (Environment.SpecialFolder.UserProfile);
			string path;
			switch (directory) {
			case NSSearchPathDirectory.LibraryDirectory: path = Path.Combine (home, "Library"); break;
			case NSSearchPathDirectory.DocumentDirectory: path = Path.Combine (home, "Documents"); break;
			case NSSearchPathDirectory.DesktopDirectory: path = Path.Combine (home, "Desktop"); break;
			case NSSearchPathDirectory.DownloadsDirectory: path = Path.Combine (home, "Downloads"); break;
			case NSSearchPathDirectory.CachesDirectory: path = Path.Combine (home, "Library", "Caches"); break;
			case NSSearchPathDirectory.ApplicationSupportDirectory: path = Path.Combine (home, "Library", "Application Support"); break;
			default: path = home; break;
			}
			return new [] { new NSUrl (path, true) };
		}
	}

	[Flags]
	public enum NSUrlBookmarkCreationOptions : ulong
	{
		PreferFileIDResolution = 1 << 8,
		MinimalBookmark = 1 << 9,
		SuitableForBookmarkFile = 1 << 10,
		WithSecurityScope = 1 << 11,
		SecurityScopeAllowOnlyReadAccess = 1 << 12,
	}

	[Flags]
	public enum NSUrlBookmarkResolutionOptions : ulong
	{
		WithoutUI = 1 << 8,
		WithoutMounting = 1 << 9,
		WithSecurityScope = 1 << 10,
	}

	// A bookmark holds the URL it was made from; it never goes stale here.
	public partial class NSUrl
	{
		public NSUrl (string path, bool isDir) : this (new Uri (System.IO.Path.GetFullPath (path) + (isDir && !path.EndsWith ("/") ? "/" : "")).AbsoluteUri)
		{
		}

		public NSData CreateBookmarkData (NSUrlBookmarkCreationOptions options, string [] resourceValues, NSUrl relativeUrl, out NSError error)
		{
			error = null;
			return NSData.FromString (AbsoluteString, NSStringEncoding.UTF8);
		}

		public static NSUrl FromBookmarkData (NSData data, NSUrlBookmarkResolutionOptions options, NSUrl relativeToUrl, out bool isStale, out NSError error)
		{
			isStale = false;
			error = null;
			var url = data is null ? null : FromString (NSString.FromData (data, NSStringEncoding.UTF8));
			if (url is null)
				error = new NSError (new NSString ("NSCocoaErrorDomain"), 259);
			return url;
		}
	}
}
