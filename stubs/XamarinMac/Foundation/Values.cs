// Stands in for Apple's Foundation framework (strings, numbers, dates, data, errors) on this host.
using System;
using System.Collections.Generic;
using ObjCRuntime;

namespace Foundation
{
	[Register ("NSString", true)]
	public class NSString : NSObject
	{
		readonly string value;

		public NSString (string str)
		{
			value = str;
		}

		public static IntPtr CreateNative (string str) => CreateNative (str, false);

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

		static readonly List<NSString> natives = new List<NSString> ();

		public override string Description => value;

		public override string ToString () => value;

		public static implicit operator string (NSString str) => str?.value;

		public static explicit operator NSString (string str) => str is null ? null : new NSString (str);

		public override bool Equals (object obj) => obj is NSString other ? other.value == value : false;

		public override int GetHashCode () => value?.GetHashCode () ?? 0;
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

		public override string Description => Convert.ToString (value, System.Globalization.CultureInfo.InvariantCulture);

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

		public static NSData FromArray (byte [] buffer) => new NSData ((byte []) buffer.Clone ());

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

	[Register ("NSError", true)]
	public class NSError : NSObject
	{
		public NSError (NSString domain, nint code, NSDictionary userInfo = null)
		{
			Domain = domain;
			Code = code;
			UserInfo = userInfo;
		}

		public string Domain { get; }
		public nint Code { get; }
		public NSDictionary UserInfo { get; }
		public virtual string LocalizedDescription => Domain + " " + Code;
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
