/*
 * Lets the user drag a cell sideways to change its outline level, with a vertical guide line drawn
 * while the mouse moves. CellStartOutline saves the cell, the focused cell and the cell's
 * location. CellOutline turns the pointer's X into a clamped level change and moves the guide.
 * CellEndOutline erases the guide and applies the change; if no guide was drawn, it treats the
 * gesture as a click that may open the editor. The shared field pos is -1 whenever no guide is on
 * screen.
 */
using System;

using ValdeTra.Mpp;

using AlveTra.PseudoInteractions;
using AlveTra.PseudoDrawing;

namespace AlveTra.GridControl
{
    public partial class GridControl : AlveTra.Screens.UserControl
    {// OutLine
        private void CellStartOutline(Point p, TCell cell)
        {
            outlineFocus = FocusedCell;
            outlineCell = cell;
            OutliningCell = true;
            pos = -1;

            outlineCellLocation = GetCellLocation(outlineCell);
            outlineLevelDelta = 0;
        }
        private void CellOutline(Point p)
        {
            Point cellLocation = outlineCellLocation;
            double dist = p.X - cellLocation.X - outlineCell.Indent;
            // The offset from the cell's indented left edge is rounded to whole indent steps. With
            // IndentStep 16 and an offset of 40, the quotient 2.5 rounds to 2, because Math.Round
            // rounds halves to even, so level 2 becomes 4 before clamping to 1..LevelMax.
            int newLevel = outlineCell.PRow.Level + (int)Math.Round(dist / (double)TRow.IndentStep);
            newLevel = Math.Min(Math.Max(1, newLevel), outlineCell.PRow.LevelMax);
            outlineLevelDelta = newLevel - outlineCell.PRow.Level;
            int newPos = cellLocation.X + outlineCell.Indent + (outlineLevelDelta * TRow.IndentStep);
            // Only task rows that are not subproject tasks draw a guide; for other rows pos stays
            // -1 and the release is handled as a click.
            if (outlineCell.PRow.Tag != null && outlineCell.PRow.Tag is Task && !((Task)outlineCell.PRow.Tag).IsSubprojectTask)
            {
                if (pos != newPos)
                {
                    // Reversible lines are drawn by inversion, so drawing the old line again
                    // erases it before the new one is drawn.
                    if (pos != -1)
                        ControlPaint.DrawReversibleLine(
                            PointToScreen(new Point(pos, TColumns.Height)),
                            PointToScreen(new Point(pos, Height)), SystemColors.Window);
                    pos = newPos;
                    ControlPaint.DrawReversibleLine(
                        PointToScreen(new Point(pos, TColumns.Height)),
                        PointToScreen(new Point(pos, Height)), SystemColors.Window);
                }
            }
        }
        private void CellEndOutline(Point p)
        {
            OutliningCell = false;
            if (pos != -1)
            {
                ControlPaint.DrawReversibleLine(
                        PointToScreen(new Point(pos, TColumns.Height)),
                        PointToScreen(new Point(pos, Height)), SystemColors.Window);
                OutlineSelected(outlineLevelDelta);
            }
            else
            {
                if (AlveTra.PseudoInteractions.Control.ReferenceEquals(outlineCell, outlineFocus) && SelectedCells.Count == 1)
                    if (IsEditable())
                    {
                        ShowEditControl(FocusedCell, 0);
                        if (EditControl != null)
                        {
                            EditControl.Focus();
                            _wasEnteredByMouse = true;
                        }
                    }

            }
        }
    }
}
