/*
 * Rebuilds a predecessor string that has been split on single spaces. Runs of spaces leave empty
 * parts, and those are dropped. Each remaining part is then joined to the one before it with a
 * comma or a space, as ShouldCommaBeAdded decides. For example, "1  2FS 3" becomes "1,2FS,3" and
 * "5 FS" stays "5 FS". An empty or all-space input returns an empty string.
 */
using System.Text;
using System;
using ValdeTra;

namespace ValdeTra.Mpp
{
    public static class FieldValuesCorrector
    {
		#region predecessor
		// Parts separated by spaces are joined with a comma when a number follows a number or a letter, otherwise with a space.
		public static string GetCorrectPredecessorValue(string valueAsString)
		{
			string[] splitedValue = valueAsString.Split(new char[] { ' ' });
			StringBuilder returnedString = new StringBuilder();
			string previousData;
            int i = 0;
			while (i < splitedValue.Length && string.IsNullOrEmpty(splitedValue[i]))
            {
				i++;
            }

			// Every part was empty, as with "" or "   ", so there is nothing to join.
			if (i >= splitedValue.Length)
            {
				return string.Empty;
            }

			previousData = splitedValue[i];
			returnedString.Append(previousData);

            int j = i + 1;
			while (j < splitedValue.Length)
			{
				string currentSplittedDataPart = splitedValue[j];
				// Empty parts come from consecutive spaces. They are skipped, and previousData
				// keeps pointing at the last real part.
				if (string.IsNullOrEmpty(currentSplittedDataPart))
				{
					j++;
					continue;
				}

				if (ShouldCommaBeAdded(previousData, currentSplittedDataPart))
				{
					returnedString.Append(",");
				}
				else
				{
					returnedString.Append(" ");
				}

				returnedString.Append(currentSplittedDataPart);
				previousData = currentSplittedDataPart;
                
                j++;
			}

			return returnedString.ToString();
		}

		private static bool ShouldCommaBeAdded(string previousValue, string currentValue)
		{
			// Both parts are non-empty here, so the first and last indexes are in range. A comma
			// is added only when the current part starts with a digit. For example, "2FS" then "3"
			// gives a comma because 'S' is a letter, while "3" then "FS" gives a space.
			return (char.IsDigit(previousValue[previousValue.Length - 1]) && char.IsDigit(currentValue[0])) ||
				   (char.IsLetter(previousValue[previousValue.Length - 1]) && char.IsDigit(currentValue[0]));
		}
		#endregion
	}
}
