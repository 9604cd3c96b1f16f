// Stands in for Apple's CoreText framework (string attributes) on this host: attributes are kept in a dictionary.
using System;
using Foundation;

namespace CoreText
{
	public enum CTUnderlineStyle
	{
		None = 0x00,
		Single = 0x01,
		Thick = 0x02,
		Double = 0x09,
	}

	public static class CTStringAttributeKey
	{
		public static readonly NSString ForegroundColor = new NSString ("CTForegroundColor");
		public static readonly NSString UnderlineStyle = new NSString ("NSUnderline");
	}

	public class CTStringAttributes
	{
		public CTStringAttributes () : this (new NSMutableDictionary ())
		{
		}

		public CTStringAttributes (NSDictionary dictionary)
		{
			Dictionary = dictionary;
		}

		public NSDictionary Dictionary { get; }

		public CTUnderlineStyle? UnderlineStyle {
			get => Dictionary [CTStringAttributeKey.UnderlineStyle] is NSNumber n ? (CTUnderlineStyle) n.Int32Value : (CTUnderlineStyle?) null;
			// Null is stored as a value here; Xamarin removes the key instead.
			set => Dictionary [CTStringAttributeKey.UnderlineStyle] = value.HasValue ? new NSNumber ((int) value.Value) : null;
		}
	}
}
