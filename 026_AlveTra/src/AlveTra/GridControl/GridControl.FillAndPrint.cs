/*
 * Paints the grid, fills values across a cell selection, prints the grid across pages, and resizes
 * columns by dragging. Draw paints the header and the rows inside the clip, starting at the scroll
 * positions, and records where the fill handle sits; IsMouseOnFillControl later tests clicks
 * against that spot. FillInGrid collects source and target entities from the selection and passes
 * them either to the collaboration manager or to FillManager. PrintStart resets PrintData, and
 * each page event then moves PrintData's row and column markers forward. Column resizing needs
 * CStartResize, then any number of CResize calls, then CEndResize, because the three share the
 * column, start, end and pos fields.
 */
using ValdeTra.support.CopyPasteCutDelete;
using System;
using System.Collections.Generic;
using System.Linq;
using ValdeTra.Mpp;
using ValdeTra.support.Fill;
using AlveTra.Collaborative_Gantt_Chart;
using AlveTra.PseudoDrawing;
using AlveTra.PseudoInteractions;
using AlveTra.Screens;
using static AlveTra.Common.DrawShape;
using ValdeTra.Support.Collections;
using CollaborationService.Shared.Models;
using ValdeTra;

namespace AlveTra.GridControl
{
    public partial class GridControl : Screens.UserControl, IDisposable
    {
        /// <summary>
        /// Column 0 stays fixed at the left edge, and scrolled columns start at index
        /// hScrollBar.Value + 1, placed right after column 0. For example, with column 0 at width
        /// 30 and hScrollBar.Value at 2, column 3 is drawn at x = 30.
        /// </summary>
        void Draw(Graphics g, Rectangle Clip)
        {
            g.Clear(Color.White);
            // Clearing the handle rectangle here means IsMouseOnFillControl reports false unless
            // the end of this pass draws the handle again.
            _fillRectangle = RectangleF.Empty;
            // Without any columns or template cells, only the white background is painted.
            if (TColumns.Count < 1)
                return;
            if (TRowEmpty.Cells.Count < 1)
                return;
            int ColumnIndex, RowIndex;
 
            int Width = 0;
            int Height = 0;
            int IndividualWidth = 0;
            int IndividualHeight = 0;
            // IndividualPlus is the running y position and starts just under the header row.
            int IndividualPlus = TColumns.Height;
            int IndividualOffsetLeft = TColumns[0].Width;
            // In the Team Planner's main grid, every unscheduled assignment has its drawing start,
            // finish, offset and height reset to zero before painting.
            if (mView != null && mView.ScreenType == ScreenTypes.Team_Planner && Parent.Name == "panelGrid")
            {
                foreach (Resource resource in mFile.AllResources)
                {
                    foreach (ResourceAssignment assignment in resource.ResourceAssignments)
                    {
                        if (assignment.IsUnscheduled)
                        {
                            assignment.DrawStart = 0;
                            assignment.DrawFinish = 0;
                            assignment.DrawOffset = new MPPPoint(0, 0);
                            assignment.DrawHeight = 0;
                        }
                    }
                }
            }
            // The unassigned panel draws no header, so its rows start at y = 0.
            if (mView != null && mView.ScreenType == ScreenTypes.Team_Planner && Parent.Name == "panelGridUnassigned")
            {
                IndividualPlus = 0;
            }
            else
            {
                // IndividualWidth is still 0 here, so this only checks whether column 0's right
                // edge reaches the left of the clip.
                if (IndividualOffsetLeft + IndividualWidth >= Clip.X)
                    TColumns[0].Draw(g, 0);
                // This first pass paints nothing. It hides the right-side buttons of columns that
                // are scrolled out of view or whose accumulated right edge passes the clip.
                for (ColumnIndex = 0; ColumnIndex < TColumns.Count; ColumnIndex++)
                {
                    IndividualWidth = TColumns[ColumnIndex].Width;
                    if (ColumnIndex < hScrollBar.Value + 1)
                        if (TColumns[ColumnIndex].RightButton != null && TColumns[ColumnIndex].RightButton.ButtonVisible)
                            TColumns[ColumnIndex].RightButton.ButtonVisible = false;
                    IndividualOffsetLeft += IndividualWidth;
                    if (IndividualOffsetLeft > Clip.X + Clip.Width)
                        if (TColumns[ColumnIndex].RightButton != null && TColumns[ColumnIndex].RightButton.ButtonVisible)
                        {
                            TColumns[ColumnIndex].RightButton.ButtonVisible = false;
                        }
                }
                // The offsets reset so the header pass starts again right after the fixed column.
                IndividualWidth = 0;
                IndividualOffsetLeft = TColumns[0].Width;
                for (ColumnIndex = hScrollBar.Value + 1; ColumnIndex < TColumns.Count; ColumnIndex++)
                {
                    IndividualWidth = TColumns[ColumnIndex].Width;
                    if (IndividualOffsetLeft + IndividualWidth >= Clip.X)
                    {
                        TColumns[ColumnIndex].Draw(g, IndividualOffsetLeft);
                    }
                    IndividualOffsetLeft += IndividualWidth;
                    // Columns past the clip's right edge are not drawn.
                    if (IndividualOffsetLeft > Clip.X + Clip.Width)
                        break;
                }
            }

            RowIndex = vScrollBar_Value;
            ColumnIndex = hScrollBar.Value;
            // InitialResize can change row heights, so it must run before any row height is read
            // below.
            InitialResize();
            if (RowIndex < 0)
                RowIndex = 0;
            // Indexes past TRows fall into TRowsEmpty, and indexes past both lists get the
            // TRowEmpty template. For example, with 10 rows and 5 empty rows, index 12 maps to
            // TRowsEmpty[2] and index 16 maps to TRowEmpty.
            TRow objTRow = RowIndex < TRows.Count ? TRows[RowIndex] : TRowEmpty;
            if (objTRow == TRowEmpty)
            {
                if (RowIndex < (TRows.Count + TRowsEmpty.Count))
                {
                    objTRow = TRowsEmpty[RowIndex - TRows.Count];
                }
            }

            Height = objTRow.Height;
            // Rows past both lists reuse TRowEmpty, so the space below the data is filled with
            // blank rows down to the clip's bottom.
            while (IndividualPlus < Clip.Y + Clip.Height)
            {
                objTRow = RowIndex < TRows.Count ? TRows[RowIndex] : TRowEmpty;
                if (objTRow == TRowEmpty)
                {
                    if (RowIndex < (TRows.Count + TRowsEmpty.Count))
                    {
                        objTRow = TRowsEmpty[RowIndex - TRows.Count];
                    }
                }
                // An invisible row takes no vertical space; only RowIndex moves on.
                if (objTRow.Visible)
                {
                    Height = objTRow.Height;
                    // Rows that end above the clip are not drawn, but their height still moves y
                    // down.
                    if (IndividualPlus + Height > Clip.Y)
                    {
                        Width = 0;
                        IndividualOffsetLeft = TColumns[0].Width;
                        // The Team Planner does not draw the first cell.
                        if (mView != null && mView.ScreenType == ScreenTypes.Team_Planner)
                        {
                            //do nothing
                        }
                        else
                        {
                            if (IndividualOffsetLeft + Width >= Clip.X)
                                objTRow.Cells[0].Draw(g, 0, IndividualPlus);
                        }
                        ColumnIndex = hScrollBar.Value;
                        if (ColumnIndex <= 0)
                            ColumnIndex = 0;
                        // Cells follow the same column layout as the header: column 0's width,
                        // then the columns from the first unscrolled one onward.
                        for (int i = hScrollBar.Value + 1; i < TColumns.Count; i++)
                        {
                            Width = TColumns[i].Width;
                            Pen hsonly = new Pen(Color.LightGray);
                            Pen vsonly = new Pen(Color.LightGray);
                            Pen pspe = null;
                            Pen tspe = null;
                            Pen psp = null;
                            // Only Gantt chart views take their pens from the gridline settings;
                            // other views keep the light gray pens.
                            if (mView != null && mView.ScreenType == ScreenTypes.Gantt_Chart)
                            {
                                if (mView.GGridlines.SheetRows.SInterval != 0)
                                {
                                    // Every SInterval-th row, counted from 1, gets the special
                                    // pen. For example, an interval of 3 marks row indexes 2, 5
                                    // and 8.
                                    if ((RowIndex + 1) % mView.GGridlines.SheetRows.SInterval == 0)
                                        hsonly = ScreenGantt.GetPen(mView.GGridlines.SheetRows.SColor, mView.GGridlines.SheetRows.SType, mView.GGridlines.ColorRGB);
                                    else
                                        hsonly = ScreenGantt.GetPen(mView.GGridlines.SheetRows.Color, mView.GGridlines.SheetRows.Type, mView.GGridlines.ColorRGB);
                                }
                                else
                                    hsonly = ScreenGantt.GetPen(mView.GGridlines.SheetRows.Color, mView.GGridlines.SheetRows.Type, mView.GGridlines.ColorRGB);

                                // The page-break pen is set only for rows whose tag is a task
                                // flagged with a page break.
                                if (objTRow.Tag != null && objTRow.Tag is Task && ((Task)objTRow.Tag).HasPageBreak)
                                    pspe = ScreenGantt.GetPen(mView.GGridlines.PageBreaks.Color, mView.GGridlines.PageBreaks.Type, mView.GGridlines.ColorRGB);

                                tspe = ScreenGantt.GetPen(mView.GGridlines.TitleHorizontal.Color, mView.GGridlines.TitleHorizontal.Type, mView.GGridlines.ColorRGB);
                                psp = ScreenGantt.GetPen(mView.GGridlines.TitleVertical.Color, mView.GGridlines.TitleVertical.Type, mView.GGridlines.ColorRGB);

                                if (mView.GGridlines.SheetColumns.SInterval != 0)
                                {
                                    // Columns use their zero-based index i. For example, an
                                    // interval of 3 marks columns 3, 6 and 9.
                                    if ((i % mView.GGridlines.SheetColumns.SInterval) == 0)
                                        vsonly = ScreenGantt.GetPen(mView.GGridlines.SheetColumns.SColor, mView.GGridlines.SheetColumns.SType, mView.GGridlines.ColorRGB);
                                    else
                                        vsonly = ScreenGantt.GetPen(mView.GGridlines.SheetColumns.Color, mView.GGridlines.SheetColumns.Type, mView.GGridlines.ColorRGB);
                                }
                                else
                                    vsonly = ScreenGantt.GetPen(mView.GGridlines.SheetColumns.Color, mView.GGridlines.SheetColumns.Type, mView.GGridlines.ColorRGB);
                            }
                            if (mView != null && mView.ScreenType == ScreenTypes.Team_Planner && Parent.Name == "panelGridUnassigned")
                            {
                                // In the unassigned panel, only column 2 is drawn, and only once
                                // per paint, because IndividualHeight is never reset inside the
                                // row loop.
                                if (IndividualOffsetLeft + Width >= Clip.X && i == 2 && IndividualHeight == 0)
                                {
                                    objTRow.Cells[i].Draw(g, IndividualOffsetLeft, IndividualPlus, vsonly, hsonly, useIdentation, usePlusMinus, null, null, null);
                                    IndividualHeight++;
                                }
                            }
                            else
                            {
                                if (IndividualOffsetLeft + Width >= Clip.X)
                                {
                                    // Rows past both lists have their individual borders cleared
                                    // before they are drawn.
                                    if (RowIndex >= (TRows.Count + TRowsEmpty.Count))
                                        objTRow.Cells[i].CleanIndividualBorders();
                                    objTRow.Cells[i].Draw(g, IndividualOffsetLeft, IndividualPlus, vsonly, hsonly, useIdentation, usePlusMinus, tspe, psp, pspe);
                                }
                            }
                            IndividualOffsetLeft += Width;
                            if (IndividualOffsetLeft > Clip.X + Clip.Width)
                                break;
                            // ColumnIndex ends at the last column reached, and the fill-handle
                            // visibility check below uses that value.
                            ColumnIndex++;
                        }
                    }
                    IndividualPlus += Height;
                }
                // After the loop, RowIndex is one past the last row considered, and it serves as
                // the lower bound of the fill-handle check.
                RowIndex++;
            }

            // The fill handle is drawn only on OSX, and only for a cell whose location is nonzero
            // on both axes.
            TCell activeCell = SelectedCells.GetCellWithFillRectangle();
            if (activeCell != null && activeCell.LocationX != 0 && activeCell.LocationY != 0 && Global.Platform == Platform.OSX)
            {
                //draw the fill square control only if the active cell is visible
                int actveCellRowIndex = activeCell.PRow.RowIndex;
                int actveCellColumnIndex = activeCell.PColumn.ColumnIndex;
                // The active cell counts as visible when its row lies between the first scrolled
                // row and RowIndex, and its column lies after hScrollBar.Value and at or before
                // ColumnIndex.
                bool visible = actveCellRowIndex >= vScrollBar_Value && actveCellRowIndex <= RowIndex
                    && actveCellColumnIndex > hScrollBar.Value && actveCellColumnIndex <= ColumnIndex;
                if (!visible) return;
                int size = 6;

                // The 6×6 square is centred on the cell's bottom-right pixel. For a cell at (100,
                // 40) of size 80×20, the corner is (179, 59) and the square is (176, 56, 6, 6).
                PointF clickLocation = new PointF(activeCell.LocationX + activeCell.Width - 1, activeCell.LocationY + activeCell.Height - 1);
                _fillRectangle = new RectangleF(clickLocation.X - (size / 2f), clickLocation.Y - (size / 2f), size, size);

                Pen border = new Pen(Color.White, 1);
                Brush fill = new SolidBrush(Color.FromArgb(255, 49, 117, 41));
                // During a fill action the rectangle is still recorded for hit testing but is not
                // painted.
                if (!_inFillAction)
                {
                    g.DrawRectangles(border, new[] { _fillRectangle });
                    // The green fill sits 1 pixel inside the white border.
                    g.FillRectangle(fill, _fillRectangle.X + 1, _fillRectangle.Y + 1, size - 1, size - 1);
                }
            }
        }

        /// <summary>
        /// The test uses the rectangle from the last Draw, which stays empty whenever no handle was
        /// shown.
        /// </summary>
        bool IsMouseOnFillControl(Point clickLocation)
        {
            return _fillRectangle.Contains(clickLocation.X, clickLocation.Y);
        }

        /// <summary>
        /// Only Left, Up and Down choose source entities here; with any other type the sources stay
        /// empty, so the local branch returns early.
        /// </summary>
        public void FillInGrid(FillType type)
        {
            if (SelectedCells.IsEmpty)
                return;
            try
            {
                // A selection that fails validation throws SelectionException, which is passed to
                // TreatSelectionException with false; the fill then stops.
                BitMatrix matrixSelection = GetSelectedCellsFromGrid();

                ValidatorBitMatrix.ValidateAndReturnColumns(matrixSelection);//do selection validations and return columns
            }
            catch (SelectionException selException)
            {
                TreatSelectionException?.Invoke(selException, false);
                return;
            }

            var columnSelected = new HashSet<int>();
            var tasksToFill = new HashSet<object>();
            var entitiesToFillFrom = new HashSet<object>();

            // Despite its name, this keeps the smallest row index among the Left-fill sources, and
            // it stays int.MaxValue when there are none.
            var maxRowIndex = int.MaxValue;

            if (type == FillType.Left)
            {
                // A Left fill takes every tagged cell in FillSelection as a source.
                foreach (TCell cell in SelectedCells.FillSelection)
                {
                    if (cell.Tag != null)
                    {
                        entitiesToFillFrom.Add(cell.Tag);
                        if (cell.PRow != null)
                            maxRowIndex = maxRowIndex < cell.PRow.RowIndex ? maxRowIndex : cell.PRow.RowIndex;
                    }
                }
            }
            else if (type == FillType.Up)
            {
                // An Up fill copies from the bottom-right cell's entity, and a Down fill from the
                // top-left cell's entity.
                if (SelectedCells.BottomRightCell?.Tag != null)
                    entitiesToFillFrom.Add(SelectedCells.BottomRightCell.Tag);
            }
            else if (type == FillType.Down)
            {
                if (SelectedCells.TopLeftCell?.Tag != null)
                    entitiesToFillFrom.Add(SelectedCells.TopLeftCell.Tag);
            }

            // In collaborative mode the fill is only described and sent to CollaborationManager;
            // nothing is changed locally here.
            if (IsCollaborative)
            {
                foreach (TCell cell in SelectedCells)
                {
                    if (cell.PColumn != null)
                        columnSelected.Add(cell.PColumn.FieldType);
                }
                var collaborationViewModel = GetCollaborationViewModel();
                // Sources are cast to Task for their unique IDs. Target rows come one per selected
                // cell, so a row with several selected cells appears more than once, and source
                // rows are left out.
                var fillViewModel = new FillViewModel
                {
                    FillFromUniqueIds = entitiesToFillFrom.Select(t => ((Task)t).UniqueID).ToList(),
                    FillToItemsRowIndex = SelectedCells.Select(c => c.PRow).Where(r => r.Tag == null || !entitiesToFillFrom.Contains(r.Tag)).Select(r => r.RowIndex).ToList(),
                    SelectedFieldType = columnSelected.ToList(),
                    Type = type
                };
                CollaborationManager.Instance.Fill(collaborationViewModel, fillViewModel);
            }
            else
            {
                // This id is passed both to InsertTask for rows created during the fill and to
                // FillManager.
                var fillManagerUniqueId = Guid.NewGuid();

                // The entity created for an empty row is cached per row, so the row's other
                // selected cells reuse it instead of inserting again.
                var customAssignmentRowObjs = new Dictionary<TRow, object>();
                var maxRowWithSelectedItems = int.MaxValue;
                foreach (TCell cell in SelectedCells)
                {
                    if (cell.PColumn != null)
                        columnSelected.Add(cell.PColumn.FieldType);
                    var tagEntity = cell.Tag;
                    var rowIndex = GetIndex(cell.PRow);

                    if (customAssignmentRowObjs.ContainsKey(cell.PRow))
                    {
                        tagEntity = customAssignmentRowObjs[cell.PRow];
                    }

                    // A cell with no entity gets a new task or resource inserted at its row, but
                    // only when no whole column is selected.
                    if (tagEntity == null && !SelectedColumns.Any())//the selection is made of cells from cloned rows and from cells in row
                    {
                        if (mView.ItemsType == ClassType.TASK)
                        {
                            tagEntity = mView.InsertTask(rowIndex, fillManagerUniqueId);
                        }
                        else if (mView.ItemsType == ClassType.RESOURCE)
                        {
                            tagEntity = mView.InsertResource(rowIndex);
                        }
                        customAssignmentRowObjs[cell.PRow] = tagEntity;//the tag entity can now always be added to the list
                    }

                    // Sources never become targets.
                    if (tagEntity != null)
                    {
                        if (!entitiesToFillFrom.Contains(tagEntity))
                        {
                            tasksToFill.Add(tagEntity);
                        }
                    }
                    // This keeps the smallest row index among all selected cells.
                    if (cell.PRow != null)
                        maxRowWithSelectedItems = maxRowWithSelectedItems < cell.PRow.RowIndex ? maxRowWithSelectedItems : cell.PRow.RowIndex;
                }

                // The fill needs at least one source, one target and one field.
                if (!(entitiesToFillFrom.Count != 0 && tasksToFill.Count != 0 && columnSelected.Count != 0))
                    return;

                // The selection is saved before the fill and the screen refresh, and restored
                // after them.
                SaveSelection();
                var items1 = tasksToFill.ToList();
                var items2 = entitiesToFillFrom.ToList();
                // A Left fill reverses both lists when the first source row lies below the first
                // selected row. For example, sources starting at row 8 with a selection starting
                // at row 5 get reversed.
                if (type == FillType.Left && (maxRowIndex > maxRowWithSelectedItems && maxRowIndex != int.MaxValue && maxRowWithSelectedItems != int.MaxValue))
                {
                    items1.Reverse();
                    items2.Reverse();
                }

                // The last argument is true only when the app is not in collaboration; the target
                // view is the app's active view, not mView.
                FillManager.FillForSelection(Global.app.activeView.View, items2, items1, columnSelected.ToList(), type, fillManagerUniqueId, !Global.app.InCollaboration);

                Global.app.activeView.RefreshScreen(false);
                Global.app.changesWereMade = true;
                RestoreSelection();
            }
        }

        /// <summary>
        /// Despite their names, offsetLeft holds the vertical position, starting from offset.Y, and
        /// YFinish holds the horizontal one, starting from offset.X. Zoom values are percentages,
        /// and RowIndexes index TRows directly.
        /// </summary>
        public SizeF Print(Graphics g, PointF offset, Point Zoom, ArrayList RowIndexes, ArrayList ColumnIndexes)
        {
			int startingColumnIndex = IndexOfNameColumn;
            float YFinish;
            float offsetLeft;
            TRow objRow;
            TCell objCell;

            // For example, a header of 20 at a vertical zoom of 150 becomes 30.
            var titleHeight = TColumns.Height * Zoom.Y / 100f;

            offsetLeft = offset.Y + titleHeight;
            float right = 0;
            // ZoomMin caps the pen width at 1, so lines thin out below 100% but never grow above
            // it.
            float ZoomMin = Zoom.Y / 100f < 1f ? Zoom.Y / 100f : 1;

            foreach (int RowIndex in RowIndexes)
              {
                objRow = TRows[RowIndex];
                YFinish = offset.X;
             
                foreach (int ColumnIndex in ColumnIndexes)
                { 
                    objCell = objRow.Cells[ColumnIndex];
                    Pen hsonly = new Pen(Color.LightGray, ZoomMin);
                    Pen vsonly = new Pen(Color.LightGray, ZoomMin);
                    Pen psp = new Pen(Color.LightGray, ZoomMin);
                    Pen tspe = new Pen(Color.LightGray, ZoomMin);
                    if (mView != null && mView.ScreenType == ScreenTypes.Gantt_Chart)
                    {
                        if (mView.GGridlines.SheetRows.SInterval != 0)
                        {
                            if ((RowIndex + 1) % mView.GGridlines.SheetRows.SInterval == 0)
                                hsonly = ScreenGantt.GetPen(mView.GGridlines.SheetRows.SColor, mView.GGridlines.SheetRows.SType, mView.GGridlines.ColorRGB);
                            else
                                hsonly = ScreenGantt.GetPen(mView.GGridlines.SheetRows.Color, mView.GGridlines.SheetRows.Type, mView.GGridlines.ColorRGB);
                        }
                        else
                            hsonly = ScreenGantt.GetPen(mView.GGridlines.SheetRows.Color, mView.GGridlines.SheetRows.Type, mView.GGridlines.ColorRGB);

                        if (mView.GGridlines.SheetColumns.SInterval != 0)
                        {
                            if ((ColumnIndex % mView.GGridlines.SheetColumns.SInterval) == 0)
                                vsonly = ScreenGantt.GetPen(mView.GGridlines.SheetColumns.SColor, mView.GGridlines.SheetColumns.SType, mView.GGridlines.ColorRGB);
                            else
                                vsonly = ScreenGantt.GetPen(mView.GGridlines.SheetColumns.Color, mView.GGridlines.SheetColumns.Type, mView.GGridlines.ColorRGB);
                        }
                        else
                            vsonly = ScreenGantt.GetPen(mView.GGridlines.SheetColumns.Color, mView.GGridlines.SheetColumns.Type, mView.GGridlines.ColorRGB);
                    }

                    // These title pens read mView outside the Gantt check, so this method needs a
                    // non-null mView.
                    tspe = ScreenGantt.GetPen(mView.GGridlines.TitleHorizontal.Color, mView.GGridlines.TitleHorizontal.Type, mView.GGridlines.ColorRGB);
                    psp = ScreenGantt.GetPen(mView.GGridlines.TitleVertical.Color, mView.GGridlines.TitleVertical.Type, mView.GGridlines.ColorRGB);
                    objCell.Draw(g, YFinish, offsetLeft, true, Zoom.X, Zoom.Y, vsonly, hsonly, true, true, tspe, psp);

                    // The vertical position equals its start value only during the first row, so
                    // each column header is drawn just once, above that row.
                    if (offsetLeft == offset.Y + titleHeight)
                    {
                        // This is overlap for intending columns on lower print range
                        objCell.PColumn.IsFromPrint = true;
                        objCell.PColumn.Draw(g, YFinish, offsetLeft - titleHeight, true, Zoom.X, Zoom.Y, tspe, psp);
                        objCell.PColumn.IsFromPrint = false;
                    }

                    // Width × Zoom.X / 100 is integer division. For example, width 75 at 50% adds
                    // 37.
                    YFinish = YFinish + objCell.PColumn.Width * Zoom.X / 100;
                    if (right < YFinish) right = YFinish;
                }
                offsetLeft += objRow.Height * Zoom.Y / 100;
            }
            // The width comes from the widest row, and the height includes the header.
            return new SizeF(right - offset.X, offsetLeft - offset.Y);
        }

        /// <summary>
        /// Every print run starts with fresh PrintData and is cancelled when there are no columns
        /// or rows.
        /// </summary>
        public virtual void PrintStart(System.Object sender, PrintEventArgs e, ScreenControl gridview)
        {
            PrintData = new ScreenControl.AditionalPrintData(gridview);

            if (TColumns.Count == 0 || TRows.Count == 0)
            {
                e.Cancel = true;
                return;
            }

            PrintData.FooterHeight = 30;
			// Printing starts at row 1 when the project summary task is shown, and at row 2
			// otherwise.
			PrintData.InformationRowStart = 1 + (Global.app.mFile.ProjectHeader.ShowProjectSummaryTask ? 0 : 1);
            // The -1 values are markers: a column finish of -1 makes the next page start a new
            // vertical strip.
            PrintData.InformationRowFinish = -1;
            PrintData.InformationColumnFinish = -1;
        }

        public virtual void PrintEnd(System.Object sender, PrintEventArgs e)
        {
            
        }

        /// <summary>
        /// A page is rendered repeatedly while a page range is set and the page counter is still
        /// below FromPage. Pages before the range are drawn onto the same graphics and cleared
        /// again.
        /// </summary>
        public virtual void Print(System.Object sender, PrintPageEventArgs e)
        {
            do 
            {
                e.Graphics.Clear(Color.White);
                PrintData.PrintDirection = PrintUtility.PrintDirection.Horizontal;

                // After a page that fit every remaining column, this marker switches the direction
                // to vertical and resets the column finish to 0.
                if (PrintData.InformationColumnFinish == -1)
                {
                    PrintData.PrintDirection = PrintUtility.PrintDirection.Vertical;
                    PrintData.InformationColumnFinish = 0;
                }

                RectangleF printableArea;
                // The printable area becomes the clip; the old clip is restored after the page.
                PrintData.StartNewPage(e, out printableArea);
                Rectangle oldClip = e.Graphics.Clip;
                e.Graphics.SetClip(printableArea);
                e.HasMorePages = false;
                // chk only records the stage reached; any exception in the block is caught and
                // ignored.
                int chk = 1;

                try
                {
                    var gridWidth = printableArea.Width;

                    //establish the amouns of rows or colums taking in consideration the zoom configuration - to point the extra columns/rows
                    var isFirstPageOfGrid = PrintData.PageColumn == 1;

                    chk = 2;
                    TColumnsCollection selColumns = TColumns;

                    // The zoom is chosen only while the page counter is 1; later pages keep ZoomX
                    // and ZoomY.
                    if (PrintData.TotalPages == 1)
                    {
                        //fit to the configured print area
                        switch (PrintData.View.PageSettings.Scaling)
                        {
                            case ScalingType.Default:
                                ZoomX = 100;
                                ZoomY = 100;
                                break;
                            case ScalingType.Adjust:
                                ZoomX = PrintData.View.PageSettings.AdjustTo;
                                ZoomY = PrintData.View.PageSettings.AdjustTo;
                                break;
                            case ScalingType.Fit:
                                RectangleF clip = new RectangleF(e.MarginBounds.Left, e.MarginBounds.Top, e.MarginBounds.Width, e.MarginBounds.Height - PrintData.LegendHeight - PrintData.HeaderHeight - PrintData.FooterHeight);
                                PseudoDrawing.Point pagesOccupied = new PseudoDrawing.Point();

                                ZoomX = 100;
                                ZoomY = 100;

                                // Each axis drops by 2 percent until the page count on that axis
                                // fits FitTo or the zoom reaches 25 or less. Starting from 100,
                                // the lowest value reached is 24.
                                while (ZoomX > 25 && (pagesOccupied = PrintPagesOccupiedAtZoom(clip.Size, ZoomX, ZoomY)).X > PrintData.View.PageSettings.FitTo.Width)
                                    ZoomX = ZoomX - 2;

                                while (ZoomY > 25 && (pagesOccupied = PrintPagesOccupiedAtZoom(clip.Size, ZoomX, ZoomY)).Y > PrintData.View.PageSettings.FitTo.Height)
                                    ZoomY = ZoomY - 2;

                                // The smaller of the two zooms is stored as the adjust value.
                                PrintData.View.PageSettings.AdjustTo = Math.Min(ZoomX, ZoomY);
                                break;
                        }
                    }

                    chk = 3;
                    int g, i, ti;

                    g = 0;
                    i = 1;
                    ti = 0;
                    ArrayList columns = new ArrayList();
                    bool stopCount = false;
                    // Columns are packed into pages by scaled width to skip those on earlier page
                    // columns, then collected until one no longer fits. For example, with a width
                    // of 500, four columns of 200 and PageColumn 2: page 1 holds two columns, the
                    // third overflows and starts page 2 at 0, and page 2 collects the third and
                    // fourth.
                    foreach (TColumn c in selColumns)
                    {
                        ti = c.Width * ZoomX / 100;
                        if (i < PrintData.PageColumn)
                        {
                            if (g + ti <= gridWidth)
                            {
                                g += ti;
                            }
                            else
                            {
                                i++;
                                g = i < PrintData.PageColumn ? ti : 0;
                            }
                        }
                        if (i == PrintData.PageColumn)
                        {
                            if (g + ti <= gridWidth)
                            {
                                g += ti;
                                columns.Add(c);
                            }
                            else
                            {
                                stopCount = true;
                                break;
                            }
                        }
                    }
                    chk = 4;
                    g = 0;
                    // Each column draws its header, then walks down its Cells from
                    // InformationRowStart. Invisible rows are skipped, and the walk stops at the
                    // first row that would not fit.
                    foreach (TColumn c in columns)
                    {
                        ti = 0;
                        c.Draw(e.Graphics, printableArea.Left + g, printableArea.Top + ti, true, ZoomX, ZoomY, null, null);
                        ti += c.Height * ZoomY / 100;
                        int r = PrintData.InformationRowStart;
                        int r1 = r;
                        int rows_visible_start = -1;

                        while (r >= 0 && r < c.Cells.Count && ti < printableArea.Height)
                        {
                            TCell cell = c.Cells[r];
							
							if (!cell.PRow.Visible)
							{
								r += 1;
								continue;
							}
							
                            if (ti + cell.PRow.Height * ZoomY / 100 <= printableArea.Height)
                            {
                                if (rows_visible_start == -1)
                                {
                                    // The visible index of the first printed row is recorded once
                                    // per column.
                                    PrintData.InformationRowVisibleStart = GetRowVisibleIndex(r);
                                    rows_visible_start = r;
                                }
                                cell.Draw(e.Graphics, printableArea.Left + g, printableArea.Top + ti, true, ZoomX, ZoomY);
                                ti += cell.PRow.Height * ZoomY / 100;
                                r1 = r;
                            }
                            else
                            {
                                break;
                            }
                            r += 1;
                        }
                        // Each column overwrites the row finish, so the last column's value is
                        // kept.
                        PrintData.InformationRowFinish = r1;
                        PrintData.InformationRowVisibleFinish = GetRowVisibleIndex(r1);
                        g = g + c.Width * ZoomX / 100;
                    }

                    // When a column did not fit, more pages follow, and the row range stays the
                    // same for the next column strip.
                    e.HasMorePages = true;

                    // When every column fit, the next page starts after the last printed row. More
                    // pages follow only if a visible row remains.
                    if (!stopCount)
                    {
                        PrintData.InformationColumnFinish = -1;
                        PrintData.InformationRowStart = PrintData.InformationRowFinish + 1;
                        e.HasMorePages = false;

                        for (int j = PrintData.InformationRowFinish + 1; j < TRows.Count; j++)
                            if (TRows[j].Visible) 
								e.HasMorePages = true;
                    }
                }
                catch (Exception) { }

                // Printing stops once the page counter reaches ToPage.
                if (e.PageSettings.PrinterSettings.PrintRange == PrintRange.SomePages && PrintData.TotalPages >= e.PageSettings.PrinterSettings.ToPage)
                    e.HasMorePages = false;

                e.Graphics.SetClip(oldClip, CombineMode.Replace);
            }
            while (e.PageSettings.PrinterSettings.PrintRange == PrintRange.SomePages && PrintData.TotalPages < e.PageSettings.PrinterSettings.FromPage);
 
            if (!e.HasMorePages)
            {
                // Copies is a static counter. While copies remain, PrintStart resets the state and
                // the whole run prints again.
                if (--ScreenControl.AditionalPrintData.Copies > 0)
                {
                    e.HasMorePages = true;
                    PrintStart(sender, new PrintEventArgs(), PrintData.View);
                }
            }
        }

        /// <summary>
        /// This runs once, until initialResize is cleared, and never for the Team Planner or
        /// without bar styles. It sets each row's line count to at least BarRows plus every marked
        /// text line. For example, BarRows 2 with TextTop [1, 0] and TextBottom [0, 1] gives 4.
        /// Every row's tag must be a Task.
        /// </summary>
        void InitialResize()
        {
            if (mView.BarStyles == null || mView.ScreenType == ScreenTypes.Team_Planner)
                return;

            if (!initialResize)
                return;

            foreach (BarStyleGanttChart barStyleRow in mView.BarStyles)
            {
                // UInt16.MaxValue means the style has no text at that position, so no extra line
                // is reserved.
                if (barStyleRow.Bar_Bottom != UInt16.MaxValue)
                    mView.TextBottom[barStyleRow.Style_Row] = 1;
                if (barStyleRow.Bar_Top != UInt16.MaxValue)
                    mView.TextTop[barStyleRow.Style_Row] = 1;
            }
            for (int i = 0; i < TRows.Count; i++)
            {
                TRow row = TRows[i];
                int x = mView.BarRows;
                for (int j = 0; j < mView.BarRows; j++)
                {
                    x = x + mView.TextTop[j] + mView.TextBottom[j];
                }

                Task t = (Task)TRows[i].Tag;
                int rows = 0;
                if (t.Styles.Contains(mView.Name))
                {
                    rows = ((Format)t.Styles[mView.Name]).Rows;
                }

                // Without a stored format row count, the table's row height is the floor;
                // otherwise the stored count is.
                var newHeight = rows == 0 ? Math.Max(x, mView.Table.RowHeight) : Math.Max(x, rows);

                if (newHeight != rows)
                {

                    row.Rows = newHeight;
                }
            }
            initialResize = false;
        }

        /// <summary>
        /// When the next column is narrower than 2, it is resized instead, which lets a collapsed
        /// column be widened again. Dragging is limited between the column's left edge and the
        /// control's width.
        /// </summary>
        public void CStartResize(int x)
        {
            pos = -1;
            Resizing = true;
            column = GetColumnAtForResize(x);
            if (column + 1 < TColumns.Count && TColumns[column + 1].Width < 2)
                column++;
            start = GetColumnStart(column);
            end = Width;
        }

        /// <summary>
        /// The guide line is drawn with reversible drawing, so drawing again at the old position
        /// erases it. A pos of -1 means nothing is drawn yet.
        /// </summary>
        public void CResize(int x)
        {
            if (x < start)
                x = start;
            if (x > end)
                x = end;
            if (pos != x)
            {
                if (pos != -1)
                    ControlPaint.DrawReversibleLine(PointToScreen(new PseudoDrawing.Point(pos, 0)), PointToScreen(new PseudoDrawing.Point(pos, Height)), SystemColors.Window);
                ControlPaint.DrawReversibleLine(PointToScreen(new PseudoDrawing.Point(x, 0)), PointToScreen(new PseudoDrawing.Point(x, Height)), SystemColors.Window);
                pos = x;
            }

        }

        /// <summary>
        /// The last guide line is erased and the width becomes pos - start. For example, start 120
        /// and pos 200 give 80. The other view in a split window is invalidated even if no drag
        /// happened.
        /// </summary>
        public void CEndResize()
        {
            Resizing = false;
            if (pos != -1)
            {
                ControlPaint.DrawReversibleLine(PointToScreen(new PseudoDrawing.Point(pos, 0)), PointToScreen(new PseudoDrawing.Point(pos, Height)), SystemColors.Window);
                TColumns[column].Width = pos - start;

                // A new task name column width changes how names wrap, so row line counts are
                // recomputed.
                if (TColumns[column].ColumnType == ClassType.TASK && TColumns[column].GetColumnBase().FieldType == Column.TASK_NAME)
                {
                    ResetNumberOfRowsForWrappedRows();
                }
                if (IsEditable())
                {
                    // Editable grids rebuild their placeholder to match the new column widths.
                    RemovePlaceHolder();
                    CreatePlaceHolder();
                    SetAndAddPlaceHolder();
                }
                ScreenControlParent.Invalidate(true);
            }
            if (Global.app.IsWindowSplit)
            {
                if (ScreenControlParent.IsLower)
                    Global.app.upperView.Invalidate(true);
                else
                    Global.app.lowerView.Invalidate(true);
            }
        }
    }
}
