/*
 * Checks that a cell selection forms a grid usable for copy, cut or delete, and returns the
 * distinct selected column indexes; otherwise it throws SelectionException.
 */
using System.Collections.Generic;
using System.Linq;

namespace ValdeTra.support.CopyPasteCutDelete
{

    public class ValidatorBitMatrix
    {
        public static List<int> ValidateAndReturnColumns(BitMatrix bitMatrix)
        {
            if (bitMatrix.GetSelectedCells() == null || bitMatrix.GetSelectedCells().Count == 0)
                throw new SelectionException("At least one cell need to be selected");

            var listCols = bitMatrix.GetSelectedCells().Select(cell => cell.col).Distinct().ToList();
            HashSet<int> lastRowHasSelected = null;
            foreach (var col in listCols)
            {
                var rowHasSelected = bitMatrix.GetSelectedCellsInColumn(col);
                // Only the first column's rows are kept, so each column is compared with that one:
                // columns 2 and 5 both holding rows {1,3} pass, but column 5 holding only {1}
                // throws.
                if (lastRowHasSelected == null) lastRowHasSelected = new HashSet<int>(rowHasSelected);
                if (!lastRowHasSelected.SetEquals(rowHasSelected))
                    throw new SelectionException("Invalid selection");
            }

            return listCols;
        }
    }
}
