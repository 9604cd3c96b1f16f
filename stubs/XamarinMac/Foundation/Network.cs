// Stands in for Apple's Foundation URL loading types (requests, responses, cookies, hosts) on this host: nothing is fetched, cookies are kept for the run.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Foundation
{
	public enum NSUrlRequestCachePolicy : ulong
	{
		UseProtocolCachePolicy = 0,
		ReloadIgnoringLocalCacheData = 1,
		ReturnCacheDataElseLoad = 2,
		ReturnCacheDataDoNotLoad = 3,
	}

	public enum NSUrlError : long
	{
		Unknown = -1,
		Cancelled = -999,
		BadURL = -1000,
		TimedOut = -1001,
		UnsupportedURL = -1002,
		CannotFindHost = -1003,
		CannotConnectToHost = -1004,
		NetworkConnectionLost = -1005,
		ResourceUnavailable = -1008,
		NotConnectedToInternet = -1009,
		FileDoesNotExist = -1100,
		SecureConnectionFailed = -1200,
	}

	[Register ("NSURLRequest", true)]
	public class NSUrlRequest : NSObject
	{
		public NSUrlRequest ()
		{
		}

		public NSUrlRequest (NSUrl url)
		{
			Url = url;
		}

		public NSUrlRequest (NSUrl url, NSUrlRequestCachePolicy cachePolicy, double timeoutInterval) : this (url)
		{
			CachePolicy = cachePolicy;
			TimeoutInterval = timeoutInterval;
		}

		public static NSUrlRequest FromUrl (NSUrl url) => new NSUrlRequest (url);

		public virtual NSUrl Url { get; set; }
		public virtual string HttpMethod { get; set; } = "GET";
		public virtual NSDictionary Headers { get; set; } = new NSDictionary ();
		public virtual NSData Body { get; set; }
		public virtual NSUrlRequestCachePolicy CachePolicy { get; set; }
		public virtual double TimeoutInterval { get; set; } = 60;

		public string this [string key] => Headers [new NSString (key)]?.ToString ();
	}

	[Register ("NSMutableURLRequest", true)]
	public class NSMutableUrlRequest : NSUrlRequest
	{
		public NSMutableUrlRequest ()
		{
		}

		public NSMutableUrlRequest (NSUrl url) : base (url)
		{
		}

		public new string this [string key] {
			get => base [key];
			set {
				var headers = new NSMutableDictionary ();
				foreach (var entry in Headers)
					headers.Add (entry.Key, entry.Value);
				headers [key] = value is null ? null : new NSString (value);
				Headers = headers;
			}
		}
	}

	[Register ("NSURLResponse", true)]
	public class NSUrlResponse : NSObject
	{
		public NSUrlResponse (NSUrl url, string mimetype, nint expectedContentLength, string textEncodingName)
		{
			Url = url;
			MimeType = mimetype;
			ExpectedContentLength = expectedContentLength;
			TextEncodingName = textEncodingName;
		}

		public NSUrl Url { get; }
		public string MimeType { get; }
		public long ExpectedContentLength { get; }
		public string TextEncodingName { get; }
	}

	public enum NSHttpCookieAcceptPolicy : ulong
	{
		Always,
		Never,
		OnlyFromMainDocumentDomain,
	}

	[Register ("NSHTTPCookie", true)]
	public class NSHttpCookie : NSObject
	{
		public static readonly NSString KeyName = new NSString ("Name");
		public static readonly NSString KeyValue = new NSString ("Value");
		public static readonly NSString KeyOriginUrl = new NSString ("OriginURL");
		public static readonly NSString KeyVersion = new NSString ("Version");
		public static readonly NSString KeyDomain = new NSString ("Domain");
		public static readonly NSString KeyPath = new NSString ("Path");
		public static readonly NSString KeySecure = new NSString ("Secure");
		public static readonly NSString KeyExpires = new NSString ("Expires");
		public static readonly NSString KeyComment = new NSString ("Comment");
		public static readonly NSString KeyMaximumAge = new NSString ("Max-Age");

		public NSHttpCookie (string name, string value, string path, string domain)
		{
			Name = name;
			Value = value;
			Path = string.IsNullOrEmpty (path) ? "/" : path;
			Domain = domain;
		}

		public NSHttpCookie (NSDictionary properties) : this (properties [KeyName]?.ToString (), properties [KeyValue]?.ToString (), properties [KeyPath]?.ToString (), properties [KeyDomain]?.ToString ())
		{
			var secure = properties [KeySecure];
			IsSecure = secure is NSNumber n ? n.BoolValue : secure != null && secure.ToString () == "TRUE";
			ExpiresDate = properties [KeyExpires] as NSDate;
			Comment = properties [KeyComment]?.ToString ();
		}

		public static NSHttpCookie CookieFromProperties (NSDictionary properties) =>
			properties? [KeyName] is null || properties [KeyValue] is null || (properties [KeyDomain] is null && properties [KeyOriginUrl] is null) ? null : new NSHttpCookie (properties);

		public string Name { get; }
		public string Value { get; }
		public string Path { get; }
		public string Domain { get; }
		public string Comment { get; }
		public bool IsSecure { get; }
		/// <summary>
		/// Nothing sets this here, so it is always false; on a Mac it is true for a cookie that
		/// carries the HttpOnly attribute.
		/// </summary>
		public bool IsHttpOnly { get; }
		public bool IsSessionOnly => ExpiresDate is null;
		public NSDate ExpiresDate { get; }

		/// <summary>
		/// Only name, value, path, domain and expiry go into this dictionary here. Foundation's
		/// dictionary also carries attributes such as Secure and Comment when the cookie has them.
		/// </summary>
		public NSDictionary Properties {
			get {
				var properties = new NSMutableDictionary ();
				properties.Add (KeyName, new NSString (Name));
				properties.Add (KeyValue, new NSString (Value ?? ""));
				properties.Add (KeyPath, new NSString (Path));
				if (Domain != null)
					properties.Add (KeyDomain, new NSString (Domain));
				if (ExpiresDate != null)
					properties.Add (KeyExpires, ExpiresDate);
				return properties;
			}
		}

		internal bool Matches (NSUrl url)
		{
			var host = ((Uri) url)?.Host;
			if (string.IsNullOrEmpty (host) || string.IsNullOrEmpty (Domain))
				return false;
			var domain = Domain.TrimStart ('.');
			return string.Equals (host, domain, StringComparison.OrdinalIgnoreCase) || host.EndsWith ("." + domain, StringComparison.OrdinalIgnoreCase);
		}
	}

	[Register ("NSHTTPCookieStorage", true)]
	public class NSHttpCookieStorage : NSObject
	{
		readonly List<NSHttpCookie> cookies = new List<NSHttpCookie> ();

		public static NSHttpCookieStorage SharedStorage { get; } = new NSHttpCookieStorage ();

		public NSHttpCookieAcceptPolicy AcceptPolicy { get; set; }

		public NSHttpCookie [] Cookies {
			get {
				lock (cookies)
					return cookies.ToArray ();
			}
		}

		public void SetCookie (NSHttpCookie cookie)
		{
			if (cookie is null || AcceptPolicy == NSHttpCookieAcceptPolicy.Never)
				return;
			lock (cookies) {
				cookies.RemoveAll (c => c.Name == cookie.Name && c.Domain == cookie.Domain && c.Path == cookie.Path);
				cookies.Add (cookie);
			}
		}

		public void DeleteCookie (NSHttpCookie cookie)
		{
			lock (cookies)
				cookies.Remove (cookie);
		}

		/// <summary>
		/// Only the host is compared here. Foundation also matches the cookie path, leaves out
		/// secure-only cookies for URLs that are not https, and drops expired cookies.
		/// </summary>
		public NSHttpCookie [] CookiesForUrl (NSUrl url)
		{
			lock (cookies)
				return cookies.Where (c => c.Matches (url)).ToArray ();
		}
	}

	[Register ("NSHost", true)]
	public class NSHost : NSObject
	{
		public static NSHost Current { get; } = new NSHost ();

		public string LocalizedName => Environment.MachineName;

		public string Name => System.Net.Dns.GetHostName ();
	}
}
