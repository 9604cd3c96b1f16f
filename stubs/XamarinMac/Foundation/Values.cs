// Stands in for Apple's Foundation framework (strings, numbers, dates, data, errors) on this host.
using System;
using System.Collections.Generic;
using System.Linq;
using ObjCRuntime;

namespace Foundation
{
	[Register ("NSString", true)]
	public class NSString : NSObject
	{
		readonly string value;

		public NSString () : this ("")
		{
		}

		public NSString (string str)
		{
			value = str;
		}

		public static IntPtr CreateNative (string str) => CreateNative (str, false);

		/// <summary>
		/// autorelease is ignored here: the string stays listed until ReleaseNative is called. On a
		/// Mac, an autoreleased handle is freed by its pool.
		/// </summary>
		public static IntPtr CreateNative (string str, bool autorelease)
		{
			if (str is null)
				return IntPtr.Zero;
			var native = new NSString (str);
			lock (natives)
				natives.Add (native);
			return native.Handle;
		}

		public static void ReleaseNative (IntPtr handle)
		{
			lock (natives)
				natives.RemoveAll (s => s.Handle == handle);
		}

		public static string FromHandle (IntPtr handle) => (Runtime.GetNSObject (handle) as NSString)?.value;

		public static NSString FromData (NSData data, NSStringEncoding encoding)
		{
			if (data is null)
				return null;
			try {
				// Only the UTF-8 decoder throws on bad bytes here. ASCII decoding turns bytes
				// above 127 into '?', where Foundation returns null for such data.
				return new NSString (NSData.GetEncoding (encoding).GetString (data.ToArray ()));
			} catch (System.Text.DecoderFallbackException) {
				return null;
			}
		}

		// Decodes each %XX escape as UTF-8; a stray '%' or bytes that are no UTF-8 give null, as Foundation answers.
		public NSString CreateStringByRemovingPercentEncoding ()
		{
			var bytes = new List<byte> ();
			int start = 0;
			for (int i = 0; i <= value.Length; i++) {
				if (i < value.Length && value [i] != '%')
					continue;
				bytes.AddRange (System.Text.Encoding.UTF8.GetBytes (value.Substring (start, i - start)));
				if (i == value.Length)
					break;
				if (i + 2 >= value.Length || !byte.TryParse (value.AsSpan (i + 1, 2), System.Globalization.NumberStyles.AllowHexSpecifier, null, out byte b))
					return null;
				bytes.Add (b);
				i += 2;
				start = i + 1;
			}
			try {
				return new NSString (new System.Text.UTF8Encoding (false, true).GetString (bytes.ToArray ()));
			} catch (System.Text.DecoderFallbackException) {
				return null;
			}
		}

		static readonly List<NSString> natives = new List<NSString> ();

		public nint Length => value?.Length ?? 0;

		public override string Description => value;

		public override string ToString () => value;

		public static implicit operator string (NSString str) => str?.value;

		public static explicit operator NSString (string str) => str is null ? null : new NSString (str);

		public override bool Equals (object obj) => obj is NSString other ? other.value == value : false;

		public override int GetHashCode () => value?.GetHashCode () ?? 0;
	}

	[Register ("NSMutableString", true)]
	public class NSMutableString : NSString
	{
		public NSMutableString (string str) : base (str)
		{
		}
	}

	[Register ("NSValue", true)]
	public class NSValue : NSObject
	{
	}

	[Register ("NSNumber", true)]
	public class NSNumber : NSValue
	{
		readonly object value;

		public NSNumber (bool value) => this.value = value;
		public NSNumber (int value) => this.value = value;
		public NSNumber (long value) => this.value = value;
		public NSNumber (double value) => this.value = value;
		public NSNumber (float value) => this.value = value;

		public static NSNumber FromBoolean (bool value) => new NSNumber (value);
		public static NSNumber FromInt32 (int value) => new NSNumber (value);
		public static NSNumber FromInt64 (long value) => new NSNumber (value);
		public static NSNumber FromDouble (double value) => new NSNumber (value);
		public static NSNumber FromFloat (float value) => new NSNumber (value);

		public bool BoolValue => Convert.ToBoolean (value);
		public int Int32Value => Convert.ToInt32 (value);
		public long Int64Value => Convert.ToInt64 (value);
		public double DoubleValue => Convert.ToDouble (value);
		public float FloatValue => Convert.ToSingle (value);

		/// <summary>
		/// A boolean prints as True or False here, where Foundation's description of a boolean
		/// NSNumber is 1 or 0.
		/// </summary>
		public override string Description => Convert.ToString (value, System.Globalization.CultureInfo.InvariantCulture);

		public static explicit operator bool (NSNumber source) => source.BoolValue;
		public static explicit operator int (NSNumber source) => source.Int32Value;
		public static explicit operator long (NSNumber source) => source.Int64Value;
		public static explicit operator double (NSNumber source) => source.DoubleValue;
		public static explicit operator float (NSNumber source) => source.FloatValue;

		public static implicit operator NSNumber (bool value) => new NSNumber (value);
		public static implicit operator NSNumber (int value) => new NSNumber (value);
		public static implicit operator NSNumber (long value) => new NSNumber (value);
		public static implicit operator NSNumber (double value) => new NSNumber (value);
		public static implicit operator NSNumber (float value) => new NSNumber (value);
	}

	[Register ("NSDate", true)]
	public class NSDate : NSObject
	{
		static readonly DateTime reference = new DateTime (2001, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		public NSDate ()
		{
			SecondsSinceReferenceDate = (DateTime.UtcNow - reference).TotalSeconds;
		}

		NSDate (double seconds)
		{
			SecondsSinceReferenceDate = seconds;
		}

		public double SecondsSinceReferenceDate { get; }

		public static NSDate Now => new NSDate ();

		public static NSDate DistantFuture { get; } = new NSDate (63113904000);

		public static NSDate DistantPast { get; } = new NSDate (-63114076800);

		public static NSDate FromTimeIntervalSinceNow (double secs) => new NSDate (Now.SecondsSinceReferenceDate + secs);

		public static NSDate FromTimeIntervalSinceReferenceDate (double secs) => new NSDate (secs);

		public static explicit operator DateTime (NSDate d) => reference.AddSeconds (d.SecondsSinceReferenceDate);

		public static explicit operator NSDate (DateTime dt) => new NSDate (((dt.Kind == DateTimeKind.Local ? dt.ToUniversalTime () : dt) - reference).TotalSeconds);
	}

	[Register ("NSData", true)]
	public class NSData : NSObject
	{
		readonly byte [] bytes;

		NSData (byte [] bytes)
		{
			this.bytes = bytes;
		}

		public NSData (string base64String, NSDataBase64DecodingOptions options)
		{
			if (options.HasFlag (NSDataBase64DecodingOptions.IgnoreUnknownCharacters))
				base64String = new string (base64String.Where (c => char.IsLetterOrDigit (c) || c == '+' || c == '/' || c == '=').ToArray ());
			bytes = Convert.FromBase64String (base64String);
		}

		public static NSData FromArray (byte [] buffer) => new NSData ((byte []) buffer.Clone ());

		public static NSData FromStream (System.IO.Stream stream)
		{
			using (var copy = new System.IO.MemoryStream ()) {
				stream.CopyTo (copy);
				return new NSData (copy.ToArray ());
			}
		}

		public static NSData FromString (string s, NSStringEncoding encoding) => s is null ? null : new NSData (GetEncoding (encoding).GetBytes (s));

		public static NSData FromString (string s) => FromString (s, NSStringEncoding.UTF8);

		// Reads file URLs; no other URL is fetched here.
		public static NSData FromUrl (NSUrl url) => url != null && url.IsFileUrl && System.IO.File.Exists (url.Path) ? new NSData (System.IO.File.ReadAllBytes (url.Path)) : null;

		public static NSData FromFile (string path) => System.IO.File.Exists (path) ? new NSData (System.IO.File.ReadAllBytes (path)) : null;

		public string GetBase64EncodedString (NSDataBase64EncodingOptions options) => Convert.ToBase64String (bytes);

		/// <summary>
		/// auxiliaryFile is ignored here and the bytes are written in place. Foundation writes
		/// through a temporary file and renames it when the flag is true. Only IOException becomes
		/// false here; an access-denied error still throws, where Foundation returns false.
		/// </summary>
		public bool Save (string file, bool auxiliaryFile)
		{
			try {
				System.IO.File.WriteAllBytes (file, bytes);
				return true;
			} catch (System.IO.IOException) {
				return false;
			}
		}

		public System.IO.Stream AsStream () => new System.IO.MemoryStream (bytes, false);

		internal static System.Text.Encoding GetEncoding (NSStringEncoding encoding)
		{
			switch (encoding) {
			case NSStringEncoding.ASCIIStringEncoding: return System.Text.Encoding.ASCII;
			case NSStringEncoding.Unicode: return System.Text.Encoding.Unicode;
			case NSStringEncoding.UTF16BigEndian: return System.Text.Encoding.BigEndianUnicode;
			case NSStringEncoding.UTF16LittleEndian: return System.Text.Encoding.Unicode;
			case NSStringEncoding.ISOLatin1: return System.Text.Encoding.Latin1;
			default: return new System.Text.UTF8Encoding (false, true);
			}
		}

		public nuint Length => (nuint) bytes.Length;

		public byte [] ToArray () => (byte []) bytes.Clone ();

		System.Runtime.InteropServices.GCHandle pin;

		public IntPtr Bytes {
			get {
				if (!pin.IsAllocated)
					pin = System.Runtime.InteropServices.GCHandle.Alloc (bytes, System.Runtime.InteropServices.GCHandleType.Pinned);
				return pin.AddrOfPinnedObject ();
			}
		}

		protected override void Dispose (bool disposing)
		{
			if (pin.IsAllocated)
				pin.Free ();
			base.Dispose (disposing);
		}
	}

	public enum NSStringEncoding : ulong
	{
		ASCIIStringEncoding = 1,
		UTF8 = 4,
		ISOLatin1 = 5,
		Unicode = 10,
		UTF16BigEndian = 0x90000100,
		UTF16LittleEndian = 0x94000100,
	}

	[Flags]
	public enum NSDataBase64DecodingOptions : ulong
	{
		None = 0,
		IgnoreUnknownCharacters = 1,
	}

	[Flags]
	public enum NSDataBase64EncodingOptions : ulong
	{
		None = 0,
	}

	[Register ("NSUUID", true)]
	public class NSUuid : NSObject
	{
		readonly Guid value;

		public NSUuid ()
		{
			value = Guid.NewGuid ();
		}

		public NSUuid (string str)
		{
			value = Guid.Parse (str);
		}

		public string AsString () => value.ToString ().ToUpperInvariant ();

		public override string Description => AsString ();
	}

	[Register ("NSNull", true)]
	public class NSNull : NSObject
	{
		public static NSNull Null { get; } = new NSNull ();
	}

	[Register ("NSError", true)]
	public class NSError : NSObject
	{
		public NSError (NSString domain, nint code, NSDictionary userInfo = null)
		{
			Domain = domain;
			Code = code;
			UserInfo = userInfo;
		}

		public static readonly NSString NSUrlErrorDomain = new NSString ("NSURLErrorDomain");

		public string Domain { get; }
		public nint Code { get; }
		public NSDictionary UserInfo { get; }
		/// <summary>
		/// Without NSLocalizedDescription, the fallback here is just the domain and the code.
		/// Foundation builds a sentence saying the operation could not be completed.
		/// </summary>
		public virtual string LocalizedDescription => UserInfo? [new NSString ("NSLocalizedDescription")]?.ToString () ?? Domain + " " + Code;
		public string DebugDescription => Description;
		public override string Description => "Error Domain=" + Domain + " Code=" + Code + " \"" + LocalizedDescription + "\"";
	}

	[Register ("NSCoder", true)]
	public class NSCoder : NSObject
	{
	}

	[Register ("NSUserActivity", true)]
	public class NSUserActivity : NSObject
	{
		public NSUserActivity (string activityType)
		{
			ActivityType = activityType;
		}

		public string ActivityType { get; }
	}
}

namespace CoreFoundation
{
	// Stands in for CFString: toll-free bridged with NSString here as on the Mac.
	public class CFString
	{
		public static IntPtr CreateNative (string value) => Foundation.NSString.CreateNative (value);

		public static void ReleaseNative (IntPtr handle) => Foundation.NSString.ReleaseNative (handle);

		public static string FromHandle (IntPtr handle) => Foundation.NSString.FromHandle (handle);
	}
}
