/*
 * Keeps per-sheet outline levels in static state that other code fills and AddRowsToModel reads.
 * IncrementSheet must run before a sheet's Add calls, because the index starts at -1 and Add
 * writes to the current sheet's list. Any level other than 1 marks that sheet, and the state as a
 * whole, as used. Reset clears everything after an import.
 */
using System.Collections.Generic;

namespace VelvaRa
{
    public static class VelvarioOutlineLevel
    {
        public static Dictionary<int, List<int>> OutlineLevels = new Dictionary<int, List<int>>();
        public static Dictionary<int, bool> IsUsedBySheet = new Dictionary<int, bool>();
        public static int CurrentSheetIndex = -1;

        public static bool IsUsed { get; private set; }

        public static void Add(int outlineLevel)
        {
            if (outlineLevel != 1)
            {
                IsUsedBySheet[CurrentSheetIndex] = true;
                IsUsed = true;
            }

            OutlineLevels[CurrentSheetIndex].Add(outlineLevel);
        }

        public static void IncrementSheet()
        {
            CurrentSheetIndex++;
            OutlineLevels[CurrentSheetIndex] = new List<int>();
            IsUsedBySheet[CurrentSheetIndex] = false;
        }

        public static void Reset()
        {
            OutlineLevels = new Dictionary<int, List<int>>();
            IsUsedBySheet = new Dictionary<int, bool>();
            CurrentSheetIndex = -1;
            IsUsed = false;
        }
    }
}
