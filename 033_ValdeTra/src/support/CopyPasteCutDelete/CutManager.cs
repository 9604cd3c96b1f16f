/*
 * Cut is copy then delete: clipboard data is built from the selection before the selected rows and
 * cells are cleared, so it holds the content from before the delete.
 */
using ValdeTra.Mpp;

namespace ValdeTra.support.CopyPasteCutDelete
{
    public class CutManager
    {
        public static ClipboardData CutSelection(ViewData viewData, BitMatrix bitMatrix)
        {
            var clipboardData = CopyPasteManager.ClipboardDataForSelection(viewData, bitMatrix, true);
            DeleteManager.DeteleForSelection(viewData, bitMatrix);
            return clipboardData;
        }
    }
}
