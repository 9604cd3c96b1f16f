using System;

namespace Velvario.ProjectMac
{
	/// <summary>
	/// Compares dotted version numbers ("1.10.2") part by part; a missing part counts as 0 and a
	/// part that is no number compares as text.
	/// </summary>
	public static class VersionUtils
	{
		public static bool IsVersionNewer(string version, string thanVersion)
		{
			return Compare(version, thanVersion) > 0;
		}

		public static bool AreVersionsEqual(string version, string otherVersion)
		{
			return Compare(version, otherVersion) == 0;
		}

		static int Compare(string a, string b)
		{
			var partsA = (a ?? "").Trim().Split('.');
			var partsB = (b ?? "").Trim().Split('.');
			for (int i = 0; i < Math.Max(partsA.Length, partsB.Length); i++)
			{
				var partA = i < partsA.Length ? partsA[i] : "0";
				var partB = i < partsB.Length ? partsB[i] : "0";
				int result = int.TryParse(partA, out int numberA) && int.TryParse(partB, out int numberB)
					? numberA.CompareTo(numberB)
					: string.CompareOrdinal(partA, partB);
				if (result != 0)
					return result;
			}
			return 0;
		}
	}
}
