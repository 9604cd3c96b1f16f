/*
 * Converts a double to the long holding its exact IEEE 754 bit pattern and back, so no value is
 * rounded.
 */
using System;

namespace ValdeTra.Mpp
{
	/// <summary>
	/// Summary description for DoubleClass.
	/// </summary>
	public class DoubleClass
	{
		public static double longBitsToDouble(long mValue)
		{
			return BitConverter.Int64BitsToDouble(mValue);
		}

		public static long doubleToLongBits(double mValue)
		{
			return BitConverter.DoubleToInt64Bits(mValue);
		}
	}
}
