// Stands in for Apple's Foundation framework (NSJSONSerialization) on this host.
using System;
using System.Linq;
using System.Text.Json;

namespace Foundation
{
	[Flags]
	public enum NSJsonReadingOptions : ulong
	{
		MutableContainers = 1,
		MutableLeaves = 2,
		FragmentsAllowed = 4,
	}

	[Flags]
	public enum NSJsonWritingOptions : ulong
	{
		PrettyPrinted = 1,
		SortedKeys = 2,
		FragmentsAllowed = 4,
	}

	[Register ("NSJSONSerialization", true)]
	public class NSJsonSerialization : NSObject
	{
		/// <summary>
		/// The options are ignored, so a top-level value that is not an array or object is accepted
		/// even without FragmentsAllowed.
		/// </summary>
		public static NSObject Deserialize (NSData data, NSJsonReadingOptions opt, out NSError error)
		{
			error = null;
			try {
				using (var document = JsonDocument.Parse (data.ToArray ()))
					return FromElement (document.RootElement);
			} catch (JsonException) {
				error = new NSError (new NSString ("NSCocoaErrorDomain"), 3840);
				return null;
			}
		}

		static NSObject FromElement (JsonElement element)
		{
			switch (element.ValueKind) {
			case JsonValueKind.Object:
				var dict = new NSMutableDictionary ();
				foreach (var property in element.EnumerateObject ())
					dict.Add (new NSString (property.Name), FromElement (property.Value));
				return dict;
			case JsonValueKind.Array:
				var array = new NSMutableArray ();
				foreach (var item in element.EnumerateArray ())
					array.Add (FromElement (item));
				return array;
			case JsonValueKind.String: return new NSString (element.GetString ());
			case JsonValueKind.Number: return element.TryGetInt64 (out var l) ? new NSNumber (l) : new NSNumber (element.GetDouble ());
			case JsonValueKind.True: return new NSNumber (true);
			case JsonValueKind.False: return new NSNumber (false);
			default: return NSNull.Null;
			}
		}

		public static NSData Serialize (NSObject obj, NSJsonWritingOptions opt, out NSError error)
		{
			error = null;
			using (var stream = new System.IO.MemoryStream ()) {
				// Only PrettyPrinted is honoured: SortedKeys is ignored, and a top-level string or
				// number is written without FragmentsAllowed.
				using (var writer = new Utf8JsonWriter (stream, new JsonWriterOptions { Indented = opt.HasFlag (NSJsonWritingOptions.PrettyPrinted) })) {
					if (!Write (writer, obj)) {
						error = new NSError (new NSString ("NSCocoaErrorDomain"), 3851);
						return null;
					}
				}
				return NSData.FromArray (stream.ToArray ());
			}
		}

		static bool Write (Utf8JsonWriter writer, NSObject obj)
		{
			switch (obj) {
			case NSDictionary dict:
				writer.WriteStartObject ();
				foreach (var entry in dict) {
					writer.WritePropertyName (entry.Key.ToString ());
					if (!Write (writer, entry.Value))
						return false;
				}
				writer.WriteEndObject ();
				return true;
			case NSArray array:
				writer.WriteStartArray ();
				foreach (var item in array)
					if (!Write (writer, item))
						return false;
				writer.WriteEndArray ();
				return true;
			case NSString s: writer.WriteStringValue (s.ToString ()); return true;
			case NSNumber n: writer.WriteRawValue (n.Description == "True" || n.Description == "False" ? n.Description.ToLowerInvariant () : n.Description); return true;
			case null:
			case NSNull _: writer.WriteNullValue (); return true;
			default: return false;
			}
		}
	}
}
