/*
 * Holds two fixed GUID values exposed as properties, and a generic helper that swaps two variables
 * in place.
 */
using System;
using System.Runtime.CompilerServices;

namespace ValdeTra.src.util
{
	public static class Utils
	{
		public static Guid TeamMembersPlannerGuid { get; private set; } = new Guid("2de756bb-0f3f-4828-b68d-490f944aa3ba");
		public static Guid ReportDesignerScreenGuid { get; private set; } = new Guid("19a60502-a9d6-4cf1-86e4-a8b4b3b5d80a");


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void Swap<T>(ref T o1, ref T o2)
		{
			// The temporary keeps the first value: with o1=1 and o2=2, the result is o1=2 and
			// o2=1.
			var o = o1;
			o1 = o2;
			o2 = o;
		}
	}
}
