/*
 * Holds shared invariant-culture format objects and parse styles for numbers, currency and dates,
 * plus a boolean wrapper that renders as "1" or "0". The getInstance overloads map false or zero
 * to the shared FALSE instance and anything else to TRUE. String input goes through Int32.Parse
 * first.
 */
using System;
namespace ValdeTra.Mpp
{
	
	/// <summary> This class data stores numeric objects used throughout the library
	/// when rendering objects in textual form.
	/// </summary>
	
	internal class Number
	{
		
		/// <summary>
		/// These fields are static and assignable, so a new value applies to every caller that
		/// reads them.
		/// </summary>
		internal static System.Globalization.NumberFormatInfo NUMBER_FORMAT = System.Globalization.NumberFormatInfo.InvariantInfo;
		internal static System.Globalization.NumberFormatInfo CURRENCY_FORMAT = System.Globalization.NumberFormatInfo.InvariantInfo;
		internal static System.Globalization.DateTimeFormatInfo DATE_FORMAT = System.Globalization.DateTimeFormatInfo.InvariantInfo;
		
		internal const System.Globalization.NumberStyles NUMBER_STYLE = System.Globalization.NumberStyles.Number;
		internal const System.Globalization.NumberStyles CURRENCY_STYLE = System.Globalization.NumberStyles.Currency;
		internal const System.Globalization.DateTimeStyles DATE_STYLE = System.Globalization.DateTimeStyles.AllowWhiteSpaces;

		internal Number()
		{
		}
	}
	
	internal class NumericBoolean
	{
		
		internal static readonly NumericBoolean TRUE_Renamed = new NumericBoolean(true);
		internal static readonly NumericBoolean FALSE_Renamed = new NumericBoolean(false);
		
		internal bool m_value;
		
		/// <summary>
		/// The private constructor keeps outside code from creating instances, so getInstance hands
		/// out only the two shared objects.
		/// </summary>
		private NumericBoolean(bool value_Renamed)
		{
			m_value = value_Renamed;
		}
		
		internal static NumericBoolean getInstance(bool value_Renamed)
		{
			return (value_Renamed == false)?FALSE_Renamed:TRUE_Renamed;
		}
		
		internal static NumericBoolean getInstance(int value_Renamed)
		{
			// Any nonzero value, including a negative such as -1, yields TRUE.
			return (value_Renamed == 0)?FALSE_Renamed:TRUE_Renamed;
		}
		
		internal static NumericBoolean getInstance(System.String value_Renamed)
		{
			// Int32.Parse throws on null, empty or non-integer text such as "yes".
			return getInstance(System.Int32.Parse(value_Renamed));
		}
		
		internal bool booleanValue()
		{
			return m_value;
		}
		
		public override System.String ToString()
		{
			return ((m_value == true)?"1":"0");
		}
	}
}
