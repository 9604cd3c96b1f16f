// Stands in for Apple's Foundation framework (NSLocale, NSFormatter) on this host: the locale is the process's culture.
using System;
using System.Globalization;

namespace Foundation
{
	[Register ("NSLocale", true)]
	public class NSLocale : NSObject
	{
		readonly CultureInfo culture;

		public NSLocale (string identifier)
		{
			culture = new CultureInfo (identifier.Replace ('_', '-'));
		}

		NSLocale (CultureInfo culture)
		{
			this.culture = culture;
		}

		public static NSLocale CurrentLocale => new NSLocale (CultureInfo.CurrentCulture);

		public static NSLocale SystemLocale => new NSLocale (CultureInfo.InvariantCulture);

		public static string [] PreferredLanguages => new [] { CultureInfo.CurrentUICulture.Name.Length > 0 ? CultureInfo.CurrentUICulture.Name : "en-US" };

		/// <summary>
		/// A culture with an empty name, such as SystemLocale's invariant culture, reports "en_US"
		/// here, and LanguageCode and CountryCode likewise fall back to "en" and "US".
		/// </summary>
		public string Identifier => culture.Name.Length > 0 ? culture.Name.Replace ('-', '_') : "en_US";

		public string LocaleIdentifier => Identifier;

		public string LanguageCode => culture.Name.Length > 0 ? culture.TwoLetterISOLanguageName : "en";

		public string CountryCode {
			get {
				try {
					return culture.Name.Length > 0 ? new RegionInfo (culture.Name).TwoLetterISORegionName : "US";
				} catch (ArgumentException) {
					return null;
				}
			}
		}

		public string CollatorIdentifier => Identifier;

		public string DecimalSeparator => culture.NumberFormat.NumberDecimalSeparator;

		public string GroupingSeparator => culture.NumberFormat.NumberGroupSeparator;

		public string CurrencySymbol => culture.NumberFormat.CurrencySymbol;

		public string CurrencyCode => culture.Name.Length > 0 ? new RegionInfo (culture.Name).ISOCurrencySymbol : "USD";
	}

	[Register ("NSFormatter", true)]
	public class NSFormatter : NSObject
	{
		public virtual string StringFor (NSObject value) => value?.ToString ();

		public virtual bool GetObjectValue (out NSObject obj, string str, out NSString error)
		{
			obj = str is null ? null : new NSString (str);
			error = null;
			return true;
		}

		public virtual bool IsPartialStringValid (string partialString, out string newString, out NSString error)
		{
			newString = null;
			error = null;
			return true;
		}
	}
}
