using System;
namespace ValdeTra.Mpp
{
	/// <summary> <p>Title: Maintain Class MPXRate</p>
	/// <p>Description: This class represents a rate, e.g: $25.00 = per hour, or
	/// $15.00/hour</p>
	/// </summary>
	public class MPXRate
	{
		/// <summary> Retrieves the amount of the rate.</summary>
		/// <returns>The rate amount
		/// 
		/// </returns>
		internal virtual double Amount
		{
			get
			{
				return m_amount;
			}
			
		}
		
		
		/// <summary> Retrieves the time measurement for this rate</summary>
		/// <returns>The time measurement denoting this rate's time parameter
		/// 
		/// </returns>
		internal virtual int Time
		{
			get
			{
				return m_time;
			}
			
		}
		private double m_amount;
		private int m_time;
		
		/// <summary> Constructor to create an MPXRate from a string</summary>
		/// <param name="mFile">The file used to parse the time unit
		/// </param>
		/// <param name="rate">The string representing the rate
		/// 
		/// </param>
        /// <seealso cref="TimeUnit">
		/// </seealso>
		public MPXRate(MPPFile mFile, System.String rate)
		{
			// A rate without '/' is a bare amount per hour. Otherwise the text after the first '/'
			// is parsed as the unit. Example: "25" gives 25 per hour, and "15.5/d" gives 15.5 with
			// the unit parsed from "d".
			int pos = rate.IndexOf('/');
			if (pos == - 1)
			{
				// Double.Parse expects a plain number in the invariant culture. A currency symbol or
				// an empty amount throws FormatException.
				m_amount = System.Double.Parse(rate, System.Globalization.NumberFormatInfo.InvariantInfo);
				m_time = TimeUnits.HOUR;
			}
			else
			{
				m_amount = System.Double.Parse(rate.Substring(0, (pos) - (0)), System.Globalization.NumberFormatInfo.InvariantInfo);
				m_time = TimeUnit.parse(mFile, rate.Substring(pos + 1));
			}
		}
		
		/// <summary> Constructs a rate</summary>
		/// <param name="amount">The amount of the rate
		/// 
		/// </param>
		/// <param name="time">The time unit of the rate
		/// </param>
		public MPXRate(double amount, int time)
		{
			m_amount = amount;
			m_time = time;
		}
		
		/// <summary> A method to retrieve this MPXRate as a String</summary>
		/// <param name="format">A NumberFormatInfo instance which determines how the
		/// amount will be rendered textually
		/// 
		/// </param>
		internal System.String ToString(System.Globalization.NumberFormatInfo format)
		{
			// "C" adds the currency symbol and decimals taken from format. With the invariant info
			// held in Number.CURRENCY_FORMAT, 25 becomes "¤25.00".
			System.Text.StringBuilder buffer = new System.Text.StringBuilder(m_amount.ToString("C", format));
			buffer.Append("/");
			buffer.Append(TimeUnit.format(m_time));
			return buffer.ToString();
		}
	}
}
