using System;
using System.Linq;
using Foundation;
using AppKit;
using Velvario.CommonAppLogic;
using ObjCRuntime;
using CoreGraphics;
using Newtonsoft.Json;

namespace Velvario.ProjectMac
{
    [Register("UsageChartRow")]
    class UsageChartRow : NSView
    {
        public int row;
        public UsageChartViewModelPackage package;
        NSColor lightYellow = NSColor.FromCalibratedRgba(1, (nfloat)1, 0.5f, 1);

        public UsageChartRow() : base() { }
        public UsageChartRow(NativeHandle handle) : base(handle) { }

        //Called by Kit when the view needs to be drawn
        public override void DrawRect(CGRect dirtyRect) {
            //Let the base method do it's work
            base.DrawRect(dirtyRect);

            //Draw the cell edges
            //   The DirtyRect indicate what part of the view need to be redrawn
            //   that will help our perfomance for the forms that need to dray ot of view and can scroll out of screen
            var left = (int)(dirtyRect.Left / package.step);
            // Adding one column past the dirty rect's right edge makes the column that is only
            // partly inside it get drawn too. With step 20 and a dirty rect from 30 to 70, columns
            // 1 through 4 are drawn.
            var right = (int)(dirtyRect.Right / package.step) + 1;

            for (var i = left; i <= right; i++) {
                // The loop can run past the last column when the dirty rect reaches beyond the
                // data, so those indexes are skipped instead of drawn.
                if (i >= package.columnCount) {
                    continue;
                }
                //Lines
                var rect = new CGRect(i * package.step, 0, package.step, Frame.Height);
                // Non-working columns are shaded gray first, so they win over the yellow used for
                // rows that have no assignment.
                if (package.nonWorkingColumns.Contains((int)i)) {
                    NSColor.LightGray.SetFill();
                }else if(!package.asignmentsRows.Contains(row)) {
                    lightYellow.SetFill();
                } else {
                    NSColor.White.SetFill();
                }
                NSBezierPath.FillRect(rect);
                // Only columns that have an entry in this row's cell map get text. Any other
                // column keeps just its fill and its right border.
                if (package.usageChartCells[row].ContainsKey(i)) {
                    var cell = new NSTextFieldCell(package.usageChartCells[row][i].text);
                    cell.BackgroundStyle = NSBackgroundStyle.Normal;
                    cell.Bezeled = false;
                    cell.Bordered = false;
                    cell.CellType = NSCellType.Text;
                    cell.LineBreakMode = NSLineBreakMode.Clipping;
                    cell.UsesSingleLineMode = true;
                    cell.Editable = false;
                    // Over-allocated values are drawn in red and all other values in black.
                    cell.TextColor= package.usageChartCells[row][i].overallocated ? NSColor.Red : NSColor.Black;
                    cell.DrawWithFrame(rect, this);
                }
                NSColor.DarkGray.SetStroke();
                // Each column draws only its right edge, so the border between two columns is
                // drawn once.
                NSBezierPath.StrokeLine(new CGPoint(rect.Right,0), new CGPoint(rect.Right, rect.Bottom));
            }

        }

    }
}
